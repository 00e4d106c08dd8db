using System.Runtime.Serialization;
using SQLite;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// A laboratory of the account. The server sends its reference as an object; the _LabRef
    /// columns keep that reference's id, code and description, since LabRepository stores no JSON.
    /// </summary>
    [DataContract]
    public class Laboratory : BusinessEntity
    {
        private int? _labRefId;
        private string _labRefCode;
        private string _labRefDescription;

        [DataMember(Name = "ref", EmitDefaultValue = false)]
        [Ignore]
        public LabReference _Ref { get; set; }

        [DataMember(Name = "legalEntityRef", EmitDefaultValue = false)]
        [Ignore]
        public LabReference LegalEntityRef { get; set; }

        [DataMember(Name = "address", EmitDefaultValue = false)]
        public string Address { get; set; }

        /// <summary>
        /// The lab id used everywhere: _Ref.Id when the reference is loaded, else the stored column.
        /// </summary>
        public int? _LabRefId
        {
            get { return _Ref != null ? _Ref.Id : _labRefId; }
            set { _labRefId = value; }
        }

        public string _LabRefCode
        {
            get { return _Ref != null ? _Ref.Code : _labRefCode; }
            set { _labRefCode = value; }
        }

        public string _LabRefDescription
        {
            get { return _Ref != null ? _Ref.Description : _labRefDescription; }
            set { _labRefDescription = value; }
        }
    }
}
