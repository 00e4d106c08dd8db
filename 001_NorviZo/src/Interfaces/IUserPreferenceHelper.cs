/*
 * Gets and sets user preference values by string key, with a get and set pair each for bool,
 * string and int values.
 */
namespace NorviZo.Interfaces
{
	public interface IUserPreferenceHelper
	{
        bool GetBoolValueFor(string key);

        void SetBoolValueFor(string key, bool value);

        string GetStringValueFor(string key);

        void SetStringValueFor(string key, string value);

        int GetIntValueFor(string key);

        void SetIntValueFor(string key, int value);

    }
}
