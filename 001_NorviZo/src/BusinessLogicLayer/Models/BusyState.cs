/*
 * Kinds of work a view model can be busy with; Idle is member zero and the default.
 */
namespace NorviZo.BusinessLogicLayer.Models
{
    public enum BusyState
    {
        Idle,
        Create,
        Load,
        Delete,
        Update,
        Upload,
        Request
    }
}
