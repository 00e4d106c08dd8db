/*
 * Persists Project rows, keeping the project manager, samplers, lab reference and both
 * notification lists as JSON in five string columns. Synchronize resets and refills the columns
 * before ItemRepository writes a row. Deserialize rebuilds the objects after each fetch and blanks
 * the columns, so a fetched project must pass through Synchronize again before it is saved.
 * Queries cover one project, all projects, and the active projects of a quote.
 */
using System;
using System.Collections.Generic;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.DL;
using Newtonsoft.Json;

namespace NorviZo.DataAccessLayer
{    
    public class ProjectRepository: ItemRepository
    {

        public ProjectRepository(Database db, ILogger logger) : base(db,logger)
        {            
            db.CreateTable<Project>();
        }

        public override void Synchronize<TObject>(TObject entity)
        {           
            var project = entity as Project;
            // Every column is blanked first, so a property set to null is saved as an empty string
            // rather than keeping old JSON.
            project._projectManager = string.Empty;
            project._samplers = string.Empty;
            project._lab = string.Empty;
            project._notificationResults = string.Empty;
            project._notificationInvoices = string.Empty;

            if (project.ProjectManager != null) {
                project._projectManager = JsonConvert.SerializeObject(project.ProjectManager);
            }
            if (project.Samplers != null) {
                project._samplers = JsonConvert.SerializeObject(project.Samplers);
            }
            if (project.Lab != null) {
                project._lab = JsonConvert.SerializeObject(project.Lab);
            }
            if (project.NotificationResults != null) {
                project._notificationResults = JsonConvert.SerializeObject(project.NotificationResults);
            }
            if (project.NotificationInvoices != null) {
                project._notificationInvoices = JsonConvert.SerializeObject(project.NotificationInvoices);
            }
        }

        public override void Deserialize<TObject>(TObject entity)
        {
            var project = entity as Project;
            // ProjectManager is a single User object while Samplers is a list; an empty column
            // gives null for either.
            project.ProjectManager= string.IsNullOrEmpty(project._projectManager)
                ? null
                : JsonConvert.DeserializeObject<User>(project._projectManager);
            project.Samplers = string.IsNullOrEmpty(project._samplers)
                ? null
                : JsonConvert.DeserializeObject<List<User>>(project._samplers);
            project.Lab = string.IsNullOrEmpty(project._lab)
                ? null
                : JsonConvert.DeserializeObject<LabReference>(project._lab);
            project.NotificationResults = string.IsNullOrEmpty(project._notificationResults)
                ? null
                : JsonConvert.DeserializeObject<List<string>>(project._notificationResults);
            project.NotificationInvoices = string.IsNullOrEmpty(project._notificationInvoices)
                ? null
                : JsonConvert.DeserializeObject<List<string>>(project._notificationInvoices);
            // Cleared once read, so the entity carries only the rebuilt objects.
            project._projectManager = string.Empty;
            project._samplers = string.Empty;
            project._lab = string.Empty;
            project._notificationResults = string.Empty;
            project._notificationInvoices = string.Empty;

        }

        public Project GetProjectById(string id)
        {
            // Compares Id with Equals against the given string and returns null when no project
            // matches.
            return GetItem<Project>(x => x.Id.Equals(id));
            
        }

        public List<Project> GetAllProjects()
        {
            return GetAllItems<Project>();
        }

        public List<Project> GetActiveProjectsByQuoteId(int? quoteId)
        {
            // Both sides are cast to int?, so ProjectStatus is compared by the numeric value of
            // Project.ProjectStatusEnum.Active. A project with another status or another QuoteId
            // is left out.
            return GetItems<Project>(p => p.QuoteId == quoteId && (int?)p.ProjectStatus == (int?)Project.ProjectStatusEnum.Active);
        }
    }
}
