/*
 * Wraps a project for a list row, together with a quote identifier and an active sample event
 * count that are both fixed at construction. Its info and view actions are routed to the projects
 * view model.
 */
using System.Windows.Input;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.ViewModels;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using MvvmCross.Commands;

namespace NorviZo.BusinessLogicLayer.ViewModelItemWrappers
{
	public class ProjectItemWrapper : ExtendedBindableObject
	{
		private ProjectsViewModel _viewModel;
		private Project _project;
		private string _quoteIdentifier;
		private int _activeSampleEventCount;

		public ProjectItemWrapper(ProjectsViewModel viewModel, string quoteIdentifier, Project project, int activeSampleEventCount)
		{
			_viewModel = viewModel;
			_project = project;
			_quoteIdentifier = quoteIdentifier;
			_activeSampleEventCount = activeSampleEventCount;
		}

		public Project Project
		{
			get
			{
				return _project;
			}
			set
			{
				_project = value;
				// The project is the only value that can be replaced after construction, so it is
				// the only one that raises a change notification.
				RaisePropertyChanged(() => Project);
			}
		}

		public string QuoteIdentifier
		{
			get
			{
				return _quoteIdentifier;
			}
		}

		public int ActiveSampleEventCount
		{
			get
			{
				return _activeSampleEventCount;
			}
		}

		public ICommand DoProjectInfoCommand
		{
			get
			{
				return new MvxCommand(() => ViewProjectInfo());
			}
		}

		public ICommand DoViewCommand
		{
			get
			{
				return new MvxCommand(() => ViewProject());
			}
		}

		void ViewProjectInfo()
		{
			// Reads the Project property when the command runs, so a project set after the command
			// was built is the one passed.
			_viewModel.DoViewProjectInfoCommand.Execute(Project);
		}

		void ViewProject()
		{
			_viewModel.DoViewProjectCommand.Execute(Project);
		}
	}
}
