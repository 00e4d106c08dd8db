/*
 * Repository for Laboratory rows, which have no JSON columns, with lookups by GUID or by lab
 * reference id.
 */
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.DL;
using Newtonsoft.Json;

namespace NorviZo.DataAccessLayer
{    
    public class LabRepository: ItemRepository
    {

        public LabRepository(Database db, ILogger logger) : base(db,logger)
        {
            db.CreateTable<Laboratory>();
        }

        public override void Synchronize<TObject>(TObject entity)
        {
        }

        public override void Deserialize<TObject>(TObject entity)
        {
        }

        public Laboratory GetLabByGuid(string gid)
        {
            return GetItem<Laboratory>(x => x._guId == gid);
        }

        public Laboratory GetLabById(int id)
        {
            var _id = (int?)id;
            // Matches _LabRefId rather than the row's Id; the parameter is widened to int? for the
            // comparison.
            return GetItem<Laboratory>(x => x._LabRefId == _id);
        }

        public void DeleteLab(Laboratory lab) {

            // The deleted-row count is discarded.
            Delete(lab);        
        }
    }
}
