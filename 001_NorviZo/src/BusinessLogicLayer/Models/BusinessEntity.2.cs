namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// The operation a view model is running, or Idle when none is.
    /// </summary>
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

    /// <summary>
    /// Entities that carry a client-side identifier.
    /// </summary>
    public interface IBusinessEntity
    {
        string _guId { get; set; }
    }
}
