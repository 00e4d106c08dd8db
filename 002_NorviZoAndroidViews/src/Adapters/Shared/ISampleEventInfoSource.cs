/*
 * Gives the form item type at a section position, or null.
 */
using NorviZo.BusinessLogicLayer.DTO.Form;

namespace NorviZo.Android.Views.Adapters.Shared
{
    public interface ISampleEventInfoSource
    {
        SampleEventInfoFormItemType? GetItemTypeAt(int section, int position);
    }
}
