/*
 * Empty class that only a subclass can construct.
 */
namespace NorviZo.DL
{
    public class ProjectItemDatabase
    {
        protected ProjectItemDatabase()
        {

        }
    }
}
