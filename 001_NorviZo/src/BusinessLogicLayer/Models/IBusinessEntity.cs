/*
 * Contract for entities that expose a readable and writable _guId string.
 */
namespace NorviZo.BusinessLogicLayer.Models
{
    public interface IBusinessEntity
    {
        string _guId { get; set; }
    }
}
