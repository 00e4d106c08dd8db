/*
 * Describes the extra data of a sample point: matrix and sub-matrix ids, a coordinate, notes, and
 * a SamplePointMeta whose Fields list holds the entered field values. All of it travels inside the
 * point's JSON.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SQLite;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// Matrix, position, notes and field data of a sample point.
    /// </summary>
    [DataContract]
    public class SamplePointAdditionalInfo : BusinessEntity
    {
        public SamplePointAdditionalInfo()
        {
        }

        /// <summary>
        /// Assigns each argument as given; MatrixId and SubMatrixId are bare ids and are not
        /// checked against any matrix here.
        /// </summary>
        public SamplePointAdditionalInfo(int? matrixId, int? subMatrixId, Coordinate coordinate, string notes, SamplePointMeta meta)
        {
            MatrixId = matrixId;
            SubMatrixId = subMatrixId;
            Coordinate = coordinate;
            Notes = notes;
            Meta = meta;
        }

        [DataMember(Name = "matrixId", EmitDefaultValue = false)]
        public int? MatrixId { get; set; }

        [DataMember(Name = "subMatrixId", EmitDefaultValue = false)]
        public int? SubMatrixId { get; set; }

        [DataMember(Name = "coordinate", EmitDefaultValue = false)]
        [Ignore]
        public Coordinate Coordinate { get; set; }

        [DataMember(Name = "notes", EmitDefaultValue = false)]
        public string Notes { get; set; }

        [DataMember(Name = "meta", EmitDefaultValue = false)]
        [Ignore]
        public SamplePointMeta Meta { get; set; }
    }

    /// <summary>
    /// The field data values entered for a sample point.
    /// </summary>
    [DataContract]
    public class SamplePointMeta
    {
        /// <summary>
        /// A null list is left out when serialized, while an empty list is still written.
        /// </summary>
        [DataMember(Name = "fields", EmitDefaultValue = false)]
        public List<MetaFieldValues> Fields { get; set; }
    }
}
