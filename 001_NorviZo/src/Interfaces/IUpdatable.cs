/*
 * For objects that persist their pending changes through SaveChanges.
 */
namespace NorviZo.Interfaces
{
	public interface IUpdatable
	{
		void SaveChanges();
	}
}
