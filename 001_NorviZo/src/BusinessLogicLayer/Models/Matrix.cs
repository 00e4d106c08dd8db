using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// A sample type (water, soil, ...). Its MatrixType is read from the description.
    /// </summary>
    [DataContract]
    public class Matrix
    {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public int? Id { get; set; }

        [DataMember(Name = "code", EmitDefaultValue = false)]
        public string Code { get; set; }

        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }
    }

    /// <summary>
    /// A matrix of the account with the sub-matrices that can be chosen under it.
    /// </summary>
    [DataContract]
    public class Matrice
    {
        [DataMember(Name = "matrix", EmitDefaultValue = false)]
        public Matrix Matrix { get; set; }

        [DataMember(Name = "subMatrices", EmitDefaultValue = false)]
        public List<SubMatrixInfo> Submatrices { get; set; }
    }

    /// <summary>
    /// A sub-matrix of a matrix.
    /// </summary>
    [DataContract]
    public class SubMatrixInfo
    {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public int? Id { get; set; }

        [DataMember(Name = "code", EmitDefaultValue = false)]
        public string Code { get; set; }

        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }
    }

    /// <summary>
    /// The default sub-matrix of one of a sample event's matrices.
    /// </summary>
    [DataContract]
    public class DefaultMatrixInfo
    {
        public DefaultMatrixInfo()
        {
        }

        public DefaultMatrixInfo(int matrixId, int? subMatrixId)
        {
            MatrixId = matrixId;
            SubMatrixId = subMatrixId;
        }

        [DataMember(Name = "matrixId", EmitDefaultValue = false)]
        public int? MatrixId { get; set; }

        [DataMember(Name = "subMatrixId", EmitDefaultValue = false)]
        public int? SubMatrixId { get; set; }
    }
}
