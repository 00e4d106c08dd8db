/*
 * Wraps the project endpoints of the shared TorviTra client: listing, creating and updating
 * projects. Create and update both send an EditableProject and return the Project the server sends
 * back. Listing and creating share the API_Project route and differ only in HTTP verb.
 */
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.Models;
using System.Threading.Tasks;

namespace NorviZo.ServiceAccessLayer
{
    public class ProjectService
    {
        public ProjectService()
        {
        }

        public async Task<ProjectsResponseDto> GetProjects()
        {
            var client = TorviTra.Shared;
            var apiEndpoint = client.Cfg.API_Project;

            return await client.GetResponseAsync<ProjectsResponseDto>(apiEndpoint);
        }

        public async Task<Project> CreateNewProject(EditableProject editableProject)
        {
            var client = TorviTra.Shared;
            var apiEndpoint = client.Cfg.API_Project;

            return await client.PostDataAsync<Project, EditableProject>(apiEndpoint, true, editableProject);
        }

        public async Task<Project> UpdateProject(EditableProject editableProject, string projectId)
        {
            var client = TorviTra.Shared;
            // The project id fills the {0} placeholder of the configured update route, and the
            // body is sent with PUT rather than POST.
            var apiEndpoint = string.Format(client.Cfg.API_Project_Update, projectId);

            return await client.PutDataAsync<Project, EditableProject>(apiEndpoint, true, editableProject);
        }
    }
}
