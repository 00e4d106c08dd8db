/*
 * Shows a confirmation after a project is created and reports a bool result to whichever screen
 * opened it.
 */
using System;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.DataAccessLayer.Interfaces;
using MvvmCross.Commands;
using MvvmCross.Navigation;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class ProjectCreatedViewModel : ViewModelBaseResult<bool>
    {
        readonly IMvxNavigationService _navigationService;

        public ProjectCreatedViewModel(IMvxNavigationService navigationService, ILogger logger) : base(logger)
        {
            _navigationService = navigationService;
        }

        public async void Dismiss()
        {
            // Always closes with true, which tells the caller the confirmation was dismissed.
            await _navigationService.Close<bool>(this, true);
        }
    }
}
