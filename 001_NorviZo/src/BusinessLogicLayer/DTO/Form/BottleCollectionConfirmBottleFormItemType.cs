/*
 * Row kinds of a form that confirms one collected bottle, ending in Done.
 */
namespace NorviZo.BusinessLogicLayer.DTO.Form
{
    public enum BottleCollectionConfirmBottleFormItemType
    {
        Volume,
        Name,
        Filtered,
        Reason,
        Done
    }
}
