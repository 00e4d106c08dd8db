/*
 * Answers whether a form section has a title at an index.
 */
using NorviZo.BusinessLogicLayer.DTO.Form;

namespace NorviZo.Android.Views.Adapters.Shared
{
    public interface IFormSource
    {
        bool HasSectionTitleAt(int section, int index);
    }
}
