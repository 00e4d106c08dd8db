/*
 * Lists the states of a sample event, each mapped to the lowercase, hyphenated string used for it
 * in JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// StringEnumConverter reads and writes these members by their EnumMember values, so
    /// PendingApproval becomes "pending-approval" rather than the number 4.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SampleEventStatus
    {
        [EnumMember(Value = "unassigned")]
        Unassigned,
        [EnumMember(Value = "active")]
        Active,
        [EnumMember(Value = "completed")]
        Completed,
        [EnumMember(Value = "approved")]
        Approved,
        [EnumMember(Value = "pending-approval")]
        PendingApproval,
        [EnumMember(Value = "pending-lims-import")]
        PendingLimsImport,
        [EnumMember(Value = "workorder-in-lims")]
        WorkorderInLims,
        [EnumMember(Value = "workorder-received-lims")]
        WorkorderReceivedLims,
    }
}
