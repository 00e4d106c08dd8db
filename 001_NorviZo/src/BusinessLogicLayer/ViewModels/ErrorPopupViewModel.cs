/*
 * Shows an error message passed in as the navigation parameter and closes with a result of true
 * when dismissed. FinishSampleEventViewModel awaits that bool before it carries on. Prepare stores
 * the text in Message for binding, and DoCloseCommand runs Dismiss.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.Utilities;
using MvvmCross.Commands;
using MvvmCross.Navigation;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
	public class ErrorPopupViewModel : NorviZo.BusinessLogicLayer.ViewModels.Base.ViewModelBase<string, bool>
	{
		private readonly IMvxNavigationService _navigationService;

		public ICommand DoCloseCommand
		{
			get
			{
				// Each read of this property builds a new command.
				return new MvxAsyncCommand(new Func<Task>(Dismiss), (Func<bool>)null, false);
			}
		}

		public ObservableProperty<string> Message { get; private set; } = new ObservableProperty<string>();

		public ErrorPopupViewModel(IMvxNavigationService navigationService, ILogger logger) : base(logger)
		{
			_navigationService = navigationService;
		}

		public override void Prepare(string parameter)
		{
			Message.Value = parameter;
		}

		private async Task Dismiss()
		{
			bool flag = await _navigationService.Close<bool>(this, true, new System.Threading.CancellationToken());
		}
	}
}
