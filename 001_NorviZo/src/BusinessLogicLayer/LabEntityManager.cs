/*
 * Upserts laboratories using two different keys. SyncLaboratories matches each lab on _Ref.Id and
 * copies the stored _guId before updating, while Save matches on the lab's own _guId.
 */
using System.Collections.Generic;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.DataAccessLayer;
using NorviZo.DL;

namespace NorviZo.BusinessLogicLayer
{
	public class LabEntityManager : LabRepository
	{
		public LabEntityManager(Database db, ILogger logger) : base(db, logger)
		{
		}

		public void SyncLaboratories(List<Laboratory> labs)
        {
			foreach (var item in labs)
			{
				// A lab with a null _Ref, or an Id with no value, throws here.
				var dbItem = GetLabById(item._Ref.Id.Value);
				if (dbItem == null)
				{
					Add(item);
				}
				else
				{
					item._guId = dbItem._guId;
					Update(item);
				}
			}
		}

        public void Save(Laboratory item)
        {
            var dbItem = GetLabByGuid(item._guId);
            if (dbItem == null)
                Add(item);
            else
            {
				item._guId = dbItem._guId;
                Update(item);
            }
        }

        public void DeleteAll()
        {
            DeleteAll<Laboratory>();
        }
    }
}
