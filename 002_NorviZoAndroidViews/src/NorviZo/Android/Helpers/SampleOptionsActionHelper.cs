using System.Collections.Generic;
using NorviZo.Android.Views.Adapters;

namespace NorviZo.Android.Helpers
{
    /// <summary>
    /// Holds option adapters by key for SampleEventOptionActivity, because an adapter cannot
    /// travel in an Intent. Adding under a key already held replaces the adapter.
    /// </summary>
    public class SampleOptionsActionHelper
    {
        public static SampleOptionsActionHelper Instance { get; } = new SampleOptionsActionHelper();

        private readonly Dictionary<string, SampleEventOptionsAdapter> _adapters = new Dictionary<string, SampleEventOptionsAdapter>();

        public void AddAdapter(string key, SampleEventOptionsAdapter adapter)
        {
            _adapters[key] = adapter;
        }

        /// <summary>
        /// Null when no adapter was added under the key.
        /// </summary>
        public SampleEventOptionsAdapter GetAdapter(string key)
        {
            return _adapters.TryGetValue(key, out var adapter) ? adapter : null;
        }
    }
}
