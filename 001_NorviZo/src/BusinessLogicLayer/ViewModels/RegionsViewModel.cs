/*
 * Lets the user pick a region, starting from one passed in and returning the chosen one on Done.
 * The list is filled from the local region store right away. It is refreshed after Initialize
 * downloads regions from the service and syncs them into that store. Search text filters the local
 * list.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.ServiceAccessLayer;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class RegionsViewModel : ViewModelBase<Region, Region>
    {
        /// <summary>
        /// Public field set to the incoming region by Prepare and replaced by each tap.
        /// </summary>
        public ObservableProperty<Region> SelectedRegion = new ObservableProperty<Region>();

        public MvxObservableCollection<Region> Regions { get; set; } = new MvxObservableCollection<Region>();
        public ObservableProperty<string> SearchText { get; private set; } = new ObservableProperty<string>();

        readonly IMvxNavigationService _navigationService;
        RegionService _regionService;
        readonly RegionEntityManager _regionItemManager;

        public int SelectedIndex
        {
            get
            {
                try
                {
                    // IndexOf gives -1 when the selection is null or not in the list, and the
                    // catch also maps any exception to -1.
                    return Regions.IndexOf(SelectedRegion.Value);
                }
                catch (Exception)
                {
                    return -1;
                }
            }
        }


        public RegionsViewModel(IMvxNavigationService navigationService, ILogger logger) : base(logger)
        {
            var entityManagerFactory = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();
            _regionItemManager = entityManagerFactory.Get().GetEntityManager<RegionEntityManager>();

            _navigationService = navigationService;
            _regionService = new RegionService();
            SearchText.PropertyChanged += SearchTextDidChange;
            // Fills the list from local data before any network fetch, so the screen has content
            // while Initialize runs.
            ReloadRegionList();
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            IsBusy.Value = true;
            // IsEmpty is forced true during the fetch and recomputed by ReloadRegionList
            // afterwards.
            IsEmpty.Value = true;

            try
            {
                var response = await _regionService.GetRegions();
                _regionItemManager.SyncRegions(response.Regions);
            }
            catch (Exception ex)
            {
                // A failed fetch is only logged; the list is still rebuilt below from the regions
                // already stored locally.
                Logger.Error("Failed to fetch regions", ex);
            }
            finally
            {
                IsBusy.Value = false;
            }

            // Runs after the finally block, so the list is rebuilt whether or not the fetch
            // succeeded.
            ReloadRegionList();
        }

        public override void Prepare(Region region)
        {
            SelectedRegion.Value = region;
        }

        public ICommand DoRegionSelectionCommand => new MvxCommand<Region>(DidSelectRegion);

        void ReloadRegionList(string searchString = null)
        {
            // ReplaceWith swaps the whole collection contents at once; RegionsOrdered supplies
            // filtering and order.
            Regions.ReplaceWith(_regionItemManager.RegionsOrdered(searchString));
            IsEmpty.Value = Regions.Count <= 0;
        }

        void DidSelectRegion(Region region)
        {
            SelectedRegion.Value = region;
        }

        void SearchTextDidChange(object sender, PropertyChangedEventArgs e)
        {
            ReloadRegionList(SearchText.Value);
        }

        public bool IsSearching
        {
            get { return !string.IsNullOrEmpty(SearchText.Value); }
        }

        public async Task Done()
        {
            // Returns the current selection, which may still be the region given to Prepare, or
            // null if none was given. Cancel closes with no result.
            await _navigationService.Close(this, SelectedRegion.Value);
        }

        public async Task Cancel()
        {
            await _navigationService.Close(this);
        }
    }
}
