/*
 * Shows the image at the path given as the navigation parameter and closes with a bool. Cancel
 * returns false and Delete returns true, and this screen removes nothing itself.
 */
using System.Threading.Tasks;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using MvvmCross.Navigation;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
	public class ImageDisplayViewModel : ViewModelBase<string, bool>
	{
		private IMvxNavigationService _navigationService;

		public string ImagePath { get; private set; }

		public ImageDisplayViewModel(IMvxNavigationService navigationService, ILogger logger) : base(logger)
		{
			this._navigationService = navigationService;
		}

		public override void Prepare(string parameter)
		{
			this.ImagePath = parameter;
		}

		/// <summary>
		/// This override adds nothing to the base initialization.
		/// </summary>
		public override Task Initialize()
		{
			return base.Initialize();
		}

		public void Cancel()
		{
			this._navigationService.Close<bool>(this, false, new System.Threading.CancellationToken());
		}

		public void Delete()
		{
			this._navigationService.Close<bool>(this, true, new System.Threading.CancellationToken());
		}
	}
}
