/*
 * Empty class with a public parameterless constructor and no members.
 */
namespace NorviZo.DL
{
    public class QuoteItemDatabase
    {
        public QuoteItemDatabase() {
        }
    }
}
