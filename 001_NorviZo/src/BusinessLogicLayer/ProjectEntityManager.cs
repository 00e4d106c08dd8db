/*
 * Keeps stored projects in line with a given list and serves the active ones. SyncProjects upserts
 * each project by Id, then deletes stored projects the list lacks, so the list acts as the full
 * set. Save upserts a single project, and ActiveProjectsOrdered filters by status and name.
 */
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.DataAccessLayer;
using NorviZo.DL;
using NorviZo.Extensions;

namespace NorviZo.BusinessLogicLayer
{
	public class ProjectEntityManager : ProjectRepository
	{
		public ProjectEntityManager(Database db, ILogger logger) : base(db, logger)
		{
		}

        public void SyncProjects(List<Project> projects)
        {
            foreach (var item in projects)
            {
                var dbItem = GetProjectById(item.Id);
                if (dbItem != null)
                {
                    item._guId = dbItem._guId;
                    Update(item);
                }
                else
                {
                    Add(item);
                }
            }

            // ToList gathers every project to remove before the first Delete runs; whether a
            // project is removed depends on how Project answers Contains.
            foreach (var prj in GetAllItems<Project>().Where(prj => !projects.Contains(prj)).ToList())
            {
                Delete(prj);
            }
        }

        public List<Project> ActiveProjectsOrdered(string searchQuery = null)
        {
            // A null or empty query returns every active project; otherwise the name must contain
            // the query under OrdinalIgnoreCase, so "ash" matches "Ashford". Results come newest
            // Modified first.
            return (string.IsNullOrEmpty(searchQuery)
                        ? GetItems<Project>(x => x.ProjectStatus == (int)Project.ProjectStatusEnum.Active)
                        : GetItems<Project>(x => x.ProjectStatus == (int)Project.ProjectStatusEnum.Active && x.Name.Contains(searchQuery, System.StringComparison.OrdinalIgnoreCase)))
                        .OrderByDescending(x => x.Modified).ToList();
        }

        public void Save(Project item)
        {
            var dbItem = GetProjectById(item.Id);

            if (dbItem != null)
            {
                item._guId = dbItem._guId;
                Update(item);
            }
            else
            {
                Add(item);
            }
        }

        public void DeleteAll()
        {
            DeleteAll<Project>();
        }
    }
}
