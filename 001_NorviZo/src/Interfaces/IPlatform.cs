/*
 * Gives the name of the platform the app is running on.
 */
namespace NorviZo.Interfaces
{
    public interface IPlatform
    {
        string Name { get; }
    }
}
