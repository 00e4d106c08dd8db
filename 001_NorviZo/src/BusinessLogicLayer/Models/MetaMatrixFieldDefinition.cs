using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// The field data a quote asks for at sample points of one matrix.
    /// </summary>
    [DataContract]
    public class MetaMatrixFieldDefinition
    {
        /// <summary>
        /// The matrix id as text.
        /// </summary>
        [DataMember(Name = "matrixId", EmitDefaultValue = false)]
        public string MatrixId { get; set; }

        [DataMember(Name = "fields", EmitDefaultValue = false)]
        public List<MetaFieldDefinition> Fields { get; set; }
    }

    /// <summary>
    /// One field of a matrix's field data.
    /// </summary>
    [DataContract]
    public class MetaFieldDefinition
    {
        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }
    }

    /// <summary>
    /// A field data value entered at a sample point.
    /// </summary>
    [DataContract]
    public class MetaFieldValues
    {
        public MetaFieldValues()
        {
        }

        public MetaFieldValues(string value, string name)
        {
            Value = value;
            Name = name;
        }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "value", EmitDefaultValue = false)]
        public string Value { get; set; }
    }
}
