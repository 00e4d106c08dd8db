/*
 * Side menu entries, from projects through to the account screen.
 */
namespace NorviZo.PresentationAttributes
{
    public enum SideMenuItemType
    {
        Projects,
        Quotes,
        CompletedSampleEvents,
        ManageTeam,
        PocketGuide,
        MyAccount
    }
}
