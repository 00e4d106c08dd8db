/*
 * Keeps locally stored bottle types in step with an incoming list and finds which bottle types
 * still need their image fetched, using the repository's generic add, update, query and delete
 * calls. Checking for and saving images goes through a file helper taken from the MvvmCross IoC
 * container when the manager is built, so an IFileHelper must already be registered there before
 * construction.
 */
using System;
using System.Collections.Generic;
using NorviZo.DataAccessLayer;
using NorviZo.BusinessLogicLayer.Models;
using MvvmCross;
using NorviZo.Business_Logic_Layer.Utilities;

namespace NorviZo.BusinessLogicLayer
{
    public class BottleTypeEntityManager : BottleTypeRepository
    {
        private IFileHelper fileHelper;
        public BottleTypeEntityManager(DL.Database db, ILogger logger) : base(db, logger)
        {
            // The field has no initializer, so this check always passes and each new manager
            // resolves its own helper from the container.
            if(fileHelper == null)
            {
                fileHelper = Mvx.IoCProvider.Resolve<IFileHelper>();
            } 
        }

        /// <summary>
        /// Syncs the bottle types.
        /// </summary>
        /// <param name="bottleTypes">The bottle types.</param>
        public void SyncBottleTypes(List<BottleType> bottleTypes)
        {
            foreach (BottleType bottleType in bottleTypes)
            {
                // Id.Value throws on a null Id, so every incoming bottle type must carry an Id.
                var currentBottleType = GetBottleTypeById(bottleType.Id.Value);
                if(currentBottleType == null)
                {
                    Add(bottleType);
                }
                else
                {
                    // Carries the stored record's _guId over to the incoming object before Update,
                    // so the updated object keeps the local identifier rather than the incoming
                    // one.
                    bottleType._guId = currentBottleType._guId;
                    Update(bottleType);
                }
            }
        }

        public List<BottleType> GetAllBottleTypes() {
            // Only rows whose Id is greater than zero are returned.
            return GetItems<BottleType>(x => x.Id > 0);
        }

        public List<BottleType> GetUndownloadBottles()
        {
            var allBottleTypes = GetAllBottleTypes();
            List<BottleType> undownloadBottles = new List<BottleType>();
            // A bottle is included only when no image exists under its Id's string form (Id 7 is
            // looked up as "7") and it has a non-empty ImageUrl to download from.
            foreach (var bottle in allBottleTypes) {
                //Only add undownloaded and valid bottles;
                if (
                    !fileHelper.BottleImageExists(bottle.Id.Value.ToString()) 
                    && !String.IsNullOrEmpty(bottle.ImageUrl))
                {
                    undownloadBottles.Add(bottle);
                }
            }
            return undownloadBottles;
        }

        public void SaveBottleImage(string name, byte[] data)
        {
            fileHelper.SaveBottleImage(name, data);
        }

        /// <summary>
        /// Deletes all items.
        /// </summary>
        public void DeleteAll()
        {
            DeleteAll<BottleType>();
        }
    }
}
