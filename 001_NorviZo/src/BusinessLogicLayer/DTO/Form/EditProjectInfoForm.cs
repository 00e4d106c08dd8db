/*
 * Section kinds and row kinds for editing a project's info: the create-project sections without
 * Header, and rows that end in Save rather than Submit.
 */
namespace NorviZo.BusinessLogicLayer.DTO.Form
{
    public enum EditProjectInfoFormSectionType
    {
        ProjectInfo,
        SendResultsTo,
        SendInvoicesTo,
        AssignSamplers,
        OtherInformation
    }

    public enum EditProjectInfoFormItemType
    {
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
        Save
    }
}
