/*
 * Repository for BottleType rows, which have no JSON columns, so Synchronize and Deserialize do
 * nothing.
 */
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.DL;
using Newtonsoft.Json;

namespace NorviZo.DataAccessLayer
{    
    public class BottleTypeRepository: ItemRepository
    {

        public BottleTypeRepository(Database db, ILogger logger) : base(db,logger)
        {            
            db.CreateTable<BottleType>();
        }

        public override void Synchronize<TObject>(TObject entity)
        {           
        }

        public override void Deserialize<TObject>(TObject entity)
        {
        }

        public BottleType GetBottleTypeById(int id)
        {
            return GetItem<BottleType>(x => x.Id == id);
        }

        /// <summary>
        /// Removes the row by its primary key; the deleted-row count from Delete is discarded.
        /// </summary>
        public void DeleteBottleType(BottleType bottleType) {

            Delete(bottleType);        
        }
    }
}
