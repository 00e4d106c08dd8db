/*
 * Quote list text: the title, messages for no quotes or no search match, and the section header.
 */
namespace NorviZo.Strings
{
    public static class Quotes
    {
        public const string NavTitle = "Quotes";

        public const string EmptyMessage = "There are no quotes available.";
        public const string EmptyMessageSearching = "Quote not found. Try searching for a different quote.";

        public const string ListSectionHeaderTitle = "Which quote would you like to use for the new project?";

    }
}
