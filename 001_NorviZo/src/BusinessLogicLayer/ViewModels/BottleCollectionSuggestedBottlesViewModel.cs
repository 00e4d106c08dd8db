/*
 * Shows the suggested bottles handed over on navigation, with a close command. Prepare copies the
 * passed list into SuggestedBottles, and Initialize then sets the inherited IsEmpty flag when that
 * list has no items.
 */
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class BottleCollectionSuggestedBottlesViewModel : ViewModelBase<List<SuggestedBottleItem>>
    {
        private IMvxNavigationService _navigationService;

        public MvxObservableCollection<SuggestedBottleItem> SuggestedBottles { get; private set; } = new MvxObservableCollection<SuggestedBottleItem>();

        public ICommand DoCloseCommand => new MvxCommand(() => _navigationService.Close(this));

        public BottleCollectionSuggestedBottlesViewModel(IMvxNavigationService navigationService, ILogger logger) : base(logger)
        {
            _navigationService = navigationService;
        }

        public override void Prepare(List<SuggestedBottleItem> parameter)
        {
            SuggestedBottles.AddRange(parameter);
        }

        public override Task Initialize()
        {
            // Runs after Prepare, so the count reflects the passed list and the view can show its
            // empty state.
            IsEmpty.Value = SuggestedBottles.Count <= 0;

            return base.Initialize();
        }
    }
}
