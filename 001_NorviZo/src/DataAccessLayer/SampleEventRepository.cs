/*
 * Stores sample events in SQLite by turning their object-valued properties into JSON strings held
 * in underscore-prefixed fields, and turning them back into objects after reading. It also looks
 * events up by Id or by GUID within one project. Synchronize and Deserialize form a pair.
 * Synchronize fills the string fields from the properties. Deserialize rebuilds the properties,
 * then empties the strings again. Deserialize also reads the current user's account through
 * AccountRepository to rebuild Matrices from MatrixIds. Because of that,
 * IdentityManager.Shared.UserId must name an account that is already stored.
 */
using System.Collections.Generic;
using System.Linq;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using Newtonsoft.Json;
using SQLite;
using static NorviZo.BusinessLogicLayer.Utilities.Constants;

namespace NorviZo.DataAccessLayer
{
    /// <summary>
    /// Repository for sample events.
    /// </summary>
    public class SampleEventRepository : ItemRepository
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SampleEventRepository"/> class.
        /// </summary>
        /// <param name="db">The database.</param>
        /// <param name="logger">The logger.</param>
        public SampleEventRepository(DL.Database db, ILogger logger) : base(db, logger)
        {
            // Each repository instance makes sure the SampleEvent table exists before any query
            // runs against it.
            db.CreateTable<SampleEvent>();
        }
        #region Serialize and deserialize 

        /// <summary>
        /// Synchronizes the specified entity, serialize the properties
        /// </summary>
        /// <param name="entity">The entity.</param>
        public override void Synchronize<TObject>(TObject entity)
        {
            // The entity must be a SampleEvent, because the `as` cast yields null for any other
            // type and the next line would throw.
            SampleEvent sampleEvent = entity as SampleEvent;
            // Resetting every string field first means a property that is now null leaves an empty
            // column, not JSON left over from an earlier call.
            sampleEvent._samplePointMeta = string.Empty;
            sampleEvent._displayAnalysisGroups = string.Empty;
            sampleEvent._samplePoints = string.Empty;
            sampleEvent._biohazard = string.Empty;
            sampleEvent._primarySampler = string.Empty;
            sampleEvent._secondarySampler = string.Empty;
            sampleEvent._matrixIds = string.Empty;
            sampleEvent._defaultMatrixInfoList = string.Empty;

            // Null properties keep the empty string, which Deserialize reads back as null, or as
            // an empty list for SamplePoints.
            if (sampleEvent.SamplePointMeta != null)
                sampleEvent._samplePointMeta = JsonConvert.SerializeObject(sampleEvent.SamplePointMeta);

            if (sampleEvent.DisplayAnalysisGroups != null)
                sampleEvent._displayAnalysisGroups = JsonConvert.SerializeObject(sampleEvent.DisplayAnalysisGroups);

            if (sampleEvent.SamplePoints != null)
                sampleEvent._samplePoints = JsonConvert.SerializeObject(sampleEvent.SamplePoints);

            if (sampleEvent.Biohazard != null)
                sampleEvent._biohazard = JsonConvert.SerializeObject(sampleEvent.Biohazard);

            if (sampleEvent.PrimarySampler != null)
                sampleEvent._primarySampler = JsonConvert.SerializeObject(sampleEvent.PrimarySampler);

            if (sampleEvent.SecondarySampler != null)
                sampleEvent._secondarySampler = JsonConvert.SerializeObject(sampleEvent.SecondarySampler);

            if (sampleEvent.MatrixIds != null)
                sampleEvent._matrixIds = JsonConvert.SerializeObject(sampleEvent.MatrixIds);

            if (sampleEvent.DefaultMatrixInfoList != null)
                sampleEvent._defaultMatrixInfoList = JsonConvert.SerializeObject(
                    sampleEvent.DefaultMatrixInfoList);
        }

        /// <summary>
        /// Deserializes the specified entity, deserialize the properties
        /// </summary>
        /// <param name="entity">The entity.</param>
        public override void Deserialize<TObject>(TObject entity)
        {
            SampleEvent sampleEvent = entity as SampleEvent;

            // An empty string means the value was null when saved. Anything else is parsed as JSON
            // of the matching type.
            sampleEvent.SamplePointMeta = string.IsNullOrEmpty(sampleEvent._samplePointMeta) ? null : JsonConvert.DeserializeObject<List<MetaMatrixFieldDefinition>>(sampleEvent._samplePointMeta);
            sampleEvent.DisplayAnalysisGroups = string.IsNullOrEmpty(sampleEvent._displayAnalysisGroups) ? null : JsonConvert.DeserializeObject<List<DisplayAnalysisGroup>>(sampleEvent._displayAnalysisGroups);
            // Unlike the other fields, SamplePoints comes back as an empty list rather than null.
            // A SamplePoints saved as null is stored as "" and so reads back as an empty list,
            // never null.
            sampleEvent.SamplePoints = string.IsNullOrEmpty(sampleEvent._samplePoints) ? new List<SamplePoint>() : JsonConvert.DeserializeObject<List<SamplePoint>>(sampleEvent._samplePoints);
            sampleEvent.Biohazard = string.IsNullOrEmpty(sampleEvent._biohazard) ? null : JsonConvert.DeserializeObject<SampleEventBiohazard>(sampleEvent._biohazard);
            sampleEvent.PrimarySampler = string.IsNullOrEmpty(sampleEvent._primarySampler) ? null : JsonConvert.DeserializeObject<User>(sampleEvent._primarySampler);
            sampleEvent.SecondarySampler = string.IsNullOrEmpty(sampleEvent._secondarySampler) ? null : JsonConvert.DeserializeObject<User>(sampleEvent._secondarySampler);
            sampleEvent.MatrixIds = string.IsNullOrEmpty(sampleEvent._matrixIds) ? null : JsonConvert.DeserializeObject<List<int>>(sampleEvent._matrixIds);
            sampleEvent.DefaultMatrixInfoList = string.IsNullOrEmpty(sampleEvent._defaultMatrixInfoList) ? null : JsonConvert.DeserializeObject<List<DefaultMatrixInfo>>(sampleEvent._defaultMatrixInfoList);

            // get account
            AccountRepository accountRepository = new AccountRepository(Database, Logger);
            // The rest of this method dereferences the result without a check. A missing account
            // for the current user, or a null Matrices list on it, makes the next statement throw.
            Account account = accountRepository.GetAccountByUser(IdentityManager.Shared.UserId);

            // Matrices is not stored itself; it is rebuilt from the account on each read. Only
            // account entries whose Matrix.Id is in MatrixIds are kept, in the account's order.
            // For example, MatrixIds [3, 5] against account matrices 5, 2, 3 gives [5, 3]. Ids the
            // account lacks are dropped, and a null MatrixIds gives an empty list.
            sampleEvent.Matrices = account.Matrices.
                Where(m => sampleEvent.MatrixIds != null && sampleEvent.MatrixIds.Any(i => i == m.Matrix.Id)).
                Select(m => m.Matrix).ToList();

            // clear
            sampleEvent._samplePointMeta =
            sampleEvent._displayAnalysisGroups =
            sampleEvent._samplePoints =
            sampleEvent._biohazard =
            sampleEvent._primarySampler =
            sampleEvent._secondarySampler =
            sampleEvent._matrixIds =
            sampleEvent._defaultMatrixInfoList = string.Empty;
        }
        #endregion Serialize and deserialize 

        /// <summary>
        /// Gets a sample event by the GUID and project id.
        /// </summary>
        /// <returns>A <see cref="SampleEvent"/> object</returns>
        public SampleEvent GetSampleEventByGuid(string guid, string projectId)
        {
            // Both the GUID and ProjectId must match, so the same GUID stored under another
            // project is not returned.
            return GetItem<SampleEvent>(x => x._guId == guid && x.ProjectId == projectId);            
        }

        /// <summary>
        /// Gets a sample event by id and project id.
        /// </summary>
        /// <returns>A <see cref="SampleEvent"/> object</returns>
        public SampleEvent GetSampleEventById(long sampleId, string projectId)
        {            
            // Matches on Id and ProjectId together, like the GUID lookup.
            return GetItem<SampleEvent>(x => x.Id == sampleId && x.ProjectId == projectId);           
        }

        /// <summary>
        /// Reload the sample event
        /// </summary>
        /// <param name="sampleEvent"></param>
        public void Reload(ref SampleEvent sampleEvent)
        {
            // Looks the event up by Id when it has one, and by GUID only when Id is null. Through
            // ref, the caller's variable is replaced by the freshly read object, so unsaved
            // changes on the old object are not carried over.
            if (sampleEvent.Id != null)
            {
                sampleEvent = GetSampleEventById((long)sampleEvent.Id, sampleEvent.ProjectId);
            }
            else
            {
                sampleEvent = GetSampleEventByGuid(sampleEvent._guId, sampleEvent.ProjectId);
            }
        }
    }
}
