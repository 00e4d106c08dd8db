/*
 * Repository for Region rows with no JSON columns. It also creates the Region table, which
 * Database's creation sequence does not list.
 */
using System.Collections.Generic;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.DL;
using Newtonsoft.Json;

namespace NorviZo.DataAccessLayer
{    
    public class RegionRepository: ItemRepository
    {

        public RegionRepository(Database db, ILogger logger) : base(db,logger)
        {            
            db.CreateTable<Region>();
        }

        public override void Synchronize<TObject>(TObject entity)
        {
        }

        public override void Deserialize<TObject>(TObject entity)
        {
        }

        public Region GetRegionByName(string name)
        {
            // Exact name match; returns null when no region has this name.
            return GetItem<Region>(x => x.Name == name);
        }

        public List<Region> GetAllRegions() {

            return GetAllItems<Region>();
        }


        public void DeleteRegion(Region region) {

            Delete(region);        
        }
    }
}
