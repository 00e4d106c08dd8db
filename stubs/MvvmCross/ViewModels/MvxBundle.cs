// Stands in for MvvmCross 7.1's IMvxBundle and MvxBundle.
using System.Collections.Generic;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// String values passed along a navigation, e.g. presentation values such as "ViewHost".
    /// </summary>
    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
    }

    public class MvxBundle : IMvxBundle
    {
        public MvxBundle(IDictionary<string, string> data = null)
        {
            Data = data == null ? new Dictionary<string, string>() : new Dictionary<string, string>(data);
        }

        public IDictionary<string, string> Data { get; }
    }
}
