/*
 * Receives the current search text each time it changes.
 */
namespace NorviZo.Android.Views.Contracts
{
    public interface ISearchListener
    {
        void SearchChanged(string searchText);
    }
}
