/*
 * Section kinds and row kinds for the create-project form; e-mail lists use two row kinds,
 * AddEmail and RemovableEmail.
 */
namespace NorviZo.BusinessLogicLayer.DTO.Form
{
    public enum CreateProjectFormSectionType
    {
        Header,
        ProjectInfo,
        SendResultsTo,
        SendInvoicesTo,
        AssignSamplers,
        OtherInformation
    }

    public enum CreateProjectFormItemType
    {
        /// <summary>
        /// Empty is member zero, so it is the default value of this enum.
        /// </summary>
        Empty,
        QuoteNumber,
        ProjectName,
        ProjectManager,
        Office,
        Lab,
        PurchaseOrder,
        AddEmail,
        RemovableEmail,
        SelectSampler,
        ReviewRequired,
        Submit
    }
}
