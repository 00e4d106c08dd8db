/*
 * A rule that checks a value and carries the message to show.
 */
namespace NorviZo.Validations
{
    public interface IValidationRule<T>
	{
		string ValidationMessage { get; set;}

		bool Check(T value);
	}
}
