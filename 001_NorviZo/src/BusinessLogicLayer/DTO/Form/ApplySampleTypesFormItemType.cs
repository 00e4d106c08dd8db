/*
 * Row kinds for the form that applies default sample types: a default type row and Save.
 */
namespace NorviZo.BusinessLogicLayer.DTO.Form
{
    public enum ApplySampleTypesFormItemType
    {
        DefaultSampleType,
        Save
    }
}
