/*
 * Holds a settable flag for whether an object is valid.
 */
namespace NorviZo.Validations
{
	public interface IValidity
	{
		bool IsValid { get; set; }
	}
}
