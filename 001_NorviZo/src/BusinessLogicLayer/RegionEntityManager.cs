/*
 * Keeps stored regions in step with a supplied list and lists them, using Name as the matching
 * key. SyncRegions and Save update a stored region with the same name under its _guId, or add a
 * new one. SyncRegions then deletes stored regions not contained in the input.
 */
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.DataAccessLayer;
using NorviZo.DL;
using NorviZo.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorviZo.BusinessLogicLayer
{
    public class RegionEntityManager : RegionRepository
    {
        public RegionEntityManager(Database db, ILogger logger) : base(db, logger)
        {
        }

        public void SyncRegions(List<Region> regions)
        {
            foreach(Region r in regions) { 
                Region existing = GetRegionByName(r.Name);
                if(existing != null)
                {
                    r._guId = existing._guId;
                    Update(r);
                }
                else
                    Add(r);
            }

            // Whether a stored region is kept depends on the Region equality used by
            // List.Contains, not on the Name lookup above.
            var toDelete = GetAllItems<Region>().Where(r => !regions.Contains(r)).ToList();
            foreach (var item in toDelete)
            {
                Delete(item);
            }
        }

        public List<Region> RegionsOrdered(string searchQuery = null)
        {
            List<Region> retVal;
            if (string.IsNullOrEmpty(searchQuery))
                retVal = GetAllItems<Region>();
            else
                retVal = GetItems<Region>(x => x.Name.Contains(searchQuery, StringComparison.OrdinalIgnoreCase));

            // Sorting happens after filtering, so search results also come back ordered by Name
            // with the default string comparer.
            return retVal.OrderBy(x => x.Name).ToList();
        }

        public void Save(Region item)
        {
            Region region = GetRegionByName(item.Name);
            if (region != null)
            {
                item._guId = region._guId;
                Update(item);
            }
            else
                Add(item);
        }

        public void DeleteAll()
		{
			DeleteAll<Region>();
		}
    }
}
