/*
 * Section kinds and row kinds for the team screen: invites, current users and pending users.
 */
namespace NorviZo.BusinessLogicLayer.DTO.Form
{
    public enum ManageTeamFormSectionType
    {
        InviteNewUser,
        UserDesplay,
        Pending
    }

    public enum ManageTeamFormItemType
    {
        InviteUser,
        UserDetail,
        PendingUser

    }
}
