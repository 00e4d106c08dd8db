/*
 * Labels, placeholders, a title and an empty message for the bottle order form.
 */
namespace NorviZo.Strings
{
    public static class OrderBottles
    {
        public const string AddressLabel = "Address";
        public const string AddressPlaceholder = "Delivery Address";

        /// <summary>
        /// The trailing asterisk marks a required field, as on other required labels.
        /// </summary>
        public const string DeliveryDateRequiredLabel = "When are they required? *";
        public const string DeliveryDatePlaceholder = "Enter days";

        public const string NotesLabel = "Notes";
        public const string NotesPlaceholder = "Add Notes";

        public const string OrderBottlesLabel = "Order Bottles";

        public const string EmptyMessageOrderBottles = "There are no bottles available.";
    }
}
