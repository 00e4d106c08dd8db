/*
 * Read-only user profile fields, plus flags for active state and the project manager and sampler
 * roles.
 */
namespace NorviZo.ServiceAccessLayer.User
{
    public interface IUser
    {
        string Email { get; }
        string FirstName { get; }
        string LastName { get; }
        string Mobile { get; }
        string Office { get; }
        bool IsActive { get; }
        bool IsProjectManager { get; }
        bool IsSampler { get; }
    }
}
