/*
 * Project screen text: the list title, empty messages by role and by search, the recipient and
 * sampler headings, and form labels, placeholders and button text.
 */
namespace NorviZo.Strings
{
    public static class Project
    {
        public const string NavTitle = "My Projects";
        /// <summary>
        /// Project managers get a prompt to create one with the plus button; samplers get the plain
        /// message on the next constant.
        /// </summary>
        public const string EmptyMessageProjectManager =
            "To get started, simply create your first Job by tapping on the “+” button.";
        public const string EmptyMessageSampler = "There are no projects available.";
        public const string EmptyMessageSearching = "Project not found. Try searching for a different project.";

        public const string SendResultsToLabel = "Send results to";
        public const string SendInvoicesToLabel = "Send invoices to";
        public const string AssignedSamplersLabel = "Assigned Samplers";

        public const string QuoteLabel = "Quote";
        public const string QuoteId = "Quote ID";
        public const string QuoteNumberLabel = "CALDEVIK Quote Number";
        public const string ProjectNameLabel = "Project Name";
        /// <summary>
        /// Labels ending in an asterisk mark required fields; most have a plain twin without it for
        /// display.
        /// </summary>
        public const string ProjectNameRequiredLabel = "Project Name *";
        public const string ProjectNamePlaceholder = "CALDEVIK Quote project name";

        public const string ProjectManagerRequiredLabel = "Project Manager *";
        public const string ProjectManagerLabel = "Project Manager";

        public const string OfficeLabel = "Office";
        public const string OfficePlaceholder = "Office";

        public const string LaboratoryRequiredLabel = "Lab *";
        public const string LaboratoryLabel = "Lab";
        public const string LaboratoryPlaceholder = "Select Lab";

        public const string PurchaseOrderLabel = "PO";
        public const string PurchaseOrderPlaceholder = "Purchase Order";

        /// <summary>
        /// Label for the flag that turns on review of the COC.
        /// </summary>
        public const string ReviewCocRequiredLabel = "Review of COC required";

        /// <summary>
        /// Button text differs between creating a project and saving an existing one.
        /// </summary>
        public const string CreateProjectLabel = "Create Project";
        public const string SaveProjectLabel = "Save Project";
    }
}
