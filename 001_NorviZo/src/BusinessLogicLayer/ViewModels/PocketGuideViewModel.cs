/*
 * Works out the bottle-guide PDF URL for the user's saved region. The region name is read from
 * preferences and looked up through the region entity manager.
 */
using System;
using NorviZo.BusinessLogicLayer.Utilities;
using MvvmCross;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.Interfaces;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class PocketGuideViewModel : ViewModelBase
    {
        public string BottleGuidePdfUrl { get; private set; }

        public PocketGuideViewModel(ILogger logger) : base(logger)
        {
            var entityManager = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();
            var preferenceHelper = Mvx.IoCProvider.Resolve<IUserPreferenceHelper>();
            // The value stored under the "RegionId" key is used as the region name in the lookup
            // below.
            var regionName = preferenceHelper.GetStringValueFor("RegionId");

            if (!String.IsNullOrEmpty(regionName))
            {
                var region = entityManager
                    .Get()
                    .GetEntityManager<RegionEntityManager>()
                    .GetRegionByName(regionName);
                // The URL stays null when no region is stored or the lookup finds none.
                BottleGuidePdfUrl = region?.BottleGuidePdfUrl;
            }
        }
    }
}
