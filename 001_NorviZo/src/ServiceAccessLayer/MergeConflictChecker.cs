using NorviZo.BusinessLogicLayer;
using System.Threading.Tasks;

namespace NorviZo.ServiceAccessLayer
{
    /// <summary>
    /// Compares the locally cached copy of a sample event with the server copy to decide whether
    /// the user must resolve a conflict.
    /// </summary>
    public class MergeConflictChecker : IMergeConflictChecker
    {
        private readonly SampleEventEntityManager _sampleEventEntityManager;
        public MergeConflictChecker()
        {
            // The entity manager is resolved once from the MvvmCross IoC container. Construction
            // fails if no factory is registered.
            DataAccessLayer.Interfaces.IEntityManagerFactory entityManagerfactory = MvvmCross.Mvx.IoCProvider.Resolve<DataAccessLayer.Interfaces.IEntityManagerFactory>();
            _sampleEventEntityManager = entityManagerfactory.Get().GetEntityManager<SampleEventEntityManager>();
        }
        public async Task<bool> ShouldShowConflictForSampleEvent(long sampleEventId, string projectId)
        {
            SampleEventService sampleEventService = new SampleEventService();
            // The cached event is read before the server call. If it is null, there is no local
            // copy to conflict with.
            BusinessLogicLayer.Models.SampleEvent cachedSampleEvent = _sampleEventEntityManager.GetSampleEventById(sampleEventId, projectId);
            BusinessLogicLayer.Models.SampleEvent serverSampleEvent = await sampleEventService.GetSampleEventDetails(sampleEventId);

            // A missing server event counts as "no conflict" rather than an error.
            if (serverSampleEvent == null || cachedSampleEvent == null)
                return false;

            for (int i = 0; i < serverSampleEvent.SamplePoints.Count; i++)
            {
                BusinessLogicLayer.Models.SamplePoint serverSamplePoint = serverSampleEvent.SamplePoints[i];
                // Matching depends on SamplePoint equality as IndexOf applies it. An unmatched
                // server point is skipped.
                int cachedSamplePointIndex = cachedSampleEvent.SamplePoints.IndexOf(serverSamplePoint);

                if (cachedSamplePointIndex >= 0)
                {
                    BusinessLogicLayer.Models.SamplePoint cachedSamplePoint = cachedSampleEvent.SamplePoints[cachedSamplePointIndex];

                    //If LastModifiedDateTime for both server and the app is available , check which one is latest
                    //If not, check the Modified field
                    //A conflict is only reported for unsynced cached sample points
                    if (((serverSamplePoint.LastModifiedDateTime != null && cachedSamplePoint.LastModifiedDateTime != null && serverSamplePoint.LastModifiedDateTime >= cachedSamplePoint.LastModifiedDateTime) ||
                        (serverSamplePoint.Modified >= cachedSamplePoint.Modified)) &&
                        !cachedSamplePoint.IsSynced)
                    {
                        // Returns on the first conflicting point, so later points are not
                        // examined.
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
