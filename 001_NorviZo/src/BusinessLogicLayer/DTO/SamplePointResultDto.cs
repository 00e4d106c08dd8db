using System.Collections.Generic;
using System.Runtime.Serialization;
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.BusinessLogicLayer.DTO
{
    /// <summary>
    /// One item of the answer to a create or update of sample points: the stored point, or the
    /// errors that kept it from being stored.
    /// </summary>
    [DataContract]
    public class SamplePointResultDto
    {
        [DataMember(Name = "samplePoint", EmitDefaultValue = false)]
        public SamplePoint samplePoint { get; set; }

        [DataMember(Name = "errors", EmitDefaultValue = false)]
        public List<APIError> Errors { get; set; }
    }

    /// <summary>
    /// One item of the body of a sample point delete.
    /// </summary>
    [DataContract]
    public class SamplePointIdDto
    {
        public SamplePointIdDto(long? samplePointId)
        {
            SamplePointId = samplePointId;
        }

        [DataMember(Name = "samplePointId", EmitDefaultValue = false)]
        public long? SamplePointId { get; set; }
    }

    /// <summary>
    /// One item of the answer to a sample point delete.
    /// </summary>
    [DataContract]
    public class SamplePointDeleteDto
    {
        [DataMember(Name = "samplePointId", EmitDefaultValue = false)]
        public long? samplePointId { get; set; }

        [DataMember(Name = "errors", EmitDefaultValue = false)]
        public List<APIError> Errors { get; set; }
    }
}
