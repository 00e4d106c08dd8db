/*
 * Asks the user about location access, then moves on. Both the enable path and the skip path end
 * in DoNextNavigation, which opens NotificationPermissionViewModel.
 */
using System;
using System.Windows.Input;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.Interfaces;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
	public class LocationServicesPermissionViewModel : ViewModelBase
	{
		private IMvxNavigationService _navigationService { get; }

		private ILocationPermissionHelper _locationServicesHelper;

		public ICommand DoEnableLocationServicesCommand
		{
			get
			{
				return new MvxCommand(new Action(this.DoEnableLocationServices));
			}
		}

		public ICommand DoSkipCommand
		{
			get
			{
				return new MvxCommand(new Action(this.DoSkip));
			}
		}

		public LocationServicesPermissionViewModel(IMvxNavigationService navigationService, ILocationPermissionHelper locationServicesHelper, ILogger logger) : base(logger)
		{
			this._navigationService = navigationService;
			this._locationServicesHelper = locationServicesHelper;
		}

		private async void DoEnableLocationServices()
		{
			// Navigation waits for the authorization request's task to complete. The outcome of
			// that request does not change where navigation goes.
			await this._locationServicesHelper.RequestAuthorizationAsync();
			this.DoNextNavigation();
		}

		private void DoSkip()
		{
			// Skipping moves on without requesting authorization.
			this.DoNextNavigation();
		}

		private void DoNextNavigation()
		{
			this._navigationService.Navigate<NotificationPermissionViewModel>((IMvxBundle)null, new System.Threading.CancellationToken());
		}
	}
}
