using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public partial class BottleCollectionViewModel
    {
        /// <summary>
        /// Copies the form into the point and stores it with the sample event through the sync
        /// helpers; offline, or when the upload fails, the point is marked for the next sync. A
        /// conflict with the server copy opens the conflicts screen. Returns the stored point.
        /// </summary>
        private async Task<SamplePoint> SaveSamplePoint()
        {
            _samplePoint.CollectionDate = CollectionDateTime.ToUniversalTime();
            _samplePoint.Contamination ??= new SamplePointContamination();
            _samplePoint.Contamination.IsHighlyContaminated = IsContaminated.Value;
            _samplePoint.Contamination.Reason = IsContaminated.Value ? ReasonForContamination.Value : null;
            _samplePoint.Additional ??= new SamplePointAdditionalInfo();
            _samplePoint.Additional.Coordinate = Position.Value;
            _samplePoint.Additional.Notes = Notes.Value;
            _samplePoint.Additional.Meta ??= new SamplePointMeta();
            _samplePoint.Additional.Meta.Fields = FieldsData.ToList();
            // Removed bottles stay with their Delete status, so the server drops them too.
            _samplePoint.BottleCollections = _collectedBottles.Select(b => b.BottleCollectionInfo).ToList();
            _samplePoint.UnknownCollections = NonCaldevikBottleCount.Value;
            _samplePoint.LastModifiedDateTime = DateTime.UtcNow;

            List<SamplePoint> syncedSamplePoints = null;
            try
            {
                BusyState.Value = Models.BusyState.Update;
                if (_sampleEvent.Id.HasValue && _samplePoint.Id.HasValue)
                {
                    syncedSamplePoints = await _samplePointSyncHelper.SyncSamplePointsForSampleEvent(new List<SamplePoint> { _samplePoint }, _sampleEvent);
                }
                else
                {
                    SampleEventHelper.MarkForSync(_sampleEvent, _samplePoint);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Failed to save sample point", e);
                SampleEventHelper.MarkForSync(_sampleEvent, _samplePoint);
                await SampleEventHelper.ShowConflict(e, _sampleEvent, _mergeConflictChecker, _navigationService);
            }
            finally
            {
                BusyState.Value = Models.BusyState.Idle;
            }

            SampleEventHelper.CacheSampleEventAndSamplePoints(_sampleEvent, syncedSamplePoints, _sampleEventManager, Logger);
            var index = _sampleEvent.SamplePoints.IndexOf(_samplePoint);
            return index >= 0 ? _sampleEvent.SamplePoints[index] : _samplePoint;
        }
    }
}
