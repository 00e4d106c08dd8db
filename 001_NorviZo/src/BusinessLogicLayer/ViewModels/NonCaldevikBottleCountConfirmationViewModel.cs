/*
 * A modal counter screen that takes an optional starting bottle count. The user raises or lowers
 * it, and the result goes back to the caller when the screen closes. Prepare seeds Count before
 * Initialize computes CanRemove, and each add or remove recomputes it. Done returns the current
 * count, while Cancel returns null.
 */
using System;
using System.Threading.Tasks;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.Business_Logic_Layer.Utilities;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using System.Windows.Input;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class NonCaldevikBottleCountConfirmationViewModel : ViewModelBase<int?, int?>
    {
        #region Properties 

        IMvxNavigationService _navigationService;
        
        public ObservableProperty<int> Count { get; private set; } = new ObservableProperty<int>();
        public ObservableProperty<bool> CanRemove { get; private set; } = new ObservableProperty<bool>();
        #endregion


        #region ICommands

        public ICommand DoRemoveCommand
        {
            get
            {
                return new MvxCommand(HandleRemoveCommand);
            }
        }

        public ICommand DoAddCommand
        {
            get
            {
                return new MvxCommand(HandleAddCommand);
            }
        }

        public ICommand DoDoneCommand
        {
            get
            {
                return new MvxCommand(HandleDoneCommand);
            }
        }

        public ICommand DoCancelCommand
        {
            get
            {
                return new MvxCommand(HandleCancelCommand);
            }
        }

        #endregion

        #region Constructor


        public NonCaldevikBottleCountConfirmationViewModel(IMvxNavigationService navigationService, ILogger logger):base(logger)
        {
            this._navigationService = navigationService;
        }

        #endregion

        #region MVX Lifecycle

        public override void Prepare(int? parameter)
        {
            // A null parameter starts the count at 1; for example Prepare(null) gives Count 1, and
            // Prepare(3) gives 3.
            Count.Value = parameter ?? 1;
        }

        public override Task Initialize()
        {
            UpdateCanRemoveProperty();
            return base.Initialize();
        }

        #endregion


        #region Helpers

        private void HandleAddCommand()
        {
            Count.Value++;
            UpdateCanRemoveProperty();
        } 

        private void HandleRemoveCommand()
        {
            // CanRemove is recomputed after the decrement so that it keeps following Count.
            Count.Value--;
            UpdateCanRemoveProperty();
        }

        private async void HandleDoneCommand()
        {
            // The count is boxed as int? so that the caller receives a value distinct from the
            // cancel result.
            await _navigationService.Close(this, (int?)Count.Value);
        }

        private void HandleCancelCommand()
        {
            // Closing with null lets the caller tell a cancel apart from a confirmed count.
            _navigationService.Close(this, (int?)null);
        }

        private void UpdateCanRemoveProperty()
        {
            // For example, Count 2 gives true and Count 1 gives false, so CanRemove signals
            // removal only while more than one bottle remains.
            CanRemove.Value = Count.Value > 1;
        }

        #endregion
    }
}
