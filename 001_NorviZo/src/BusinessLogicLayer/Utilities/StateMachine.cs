/*
 * Declares an empty StateMachine class with only a parameterless constructor.
 */
namespace NorviZo.BusinessLogicLayer.Utilities
{
    public class StateMachine
    {
		public StateMachine()
		{
		}

	}
}
