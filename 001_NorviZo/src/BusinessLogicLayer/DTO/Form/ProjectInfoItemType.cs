/*
 * Row kinds for showing a project's info, including its recipients, samplers, quote and review
 * flag.
 */
namespace NorviZo.BusinessLogicLayer.DTO.Form
{
    public enum ProjectInfoItemType
    {
        ProjectName,
        Lab,
        Office,
        ProjectManager,
        PurchaseOrder,
        SendResultsTo,
        SendInvoicesTo,
        AssignSamplers,
        Quote,
        ReviewRequired
    }
}
