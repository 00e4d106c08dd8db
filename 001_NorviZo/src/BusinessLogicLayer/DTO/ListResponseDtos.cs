using System.Collections.Generic;
using System.Runtime.Serialization;
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.BusinessLogicLayer.DTO
{
    /// <summary>
    /// The projects of the signed-in user.
    /// </summary>
    [DataContract]
    public class ProjectsResponseDto
    {
        [DataMember(Name = "projects", EmitDefaultValue = false)]
        public List<Project> Projects { get; set; }
    }

    /// <summary>
    /// The quotes of the client account.
    /// </summary>
    [DataContract]
    public class QuotesResponseDto
    {
        [DataMember(Name = "quotes", EmitDefaultValue = false)]
        public List<Quote> Quotes { get; set; }
    }

    /// <summary>
    /// The regions a user can sign in to.
    /// </summary>
    [DataContract]
    public class RegionsResponseDto
    {
        [DataMember(Name = "regions", EmitDefaultValue = false)]
        public List<Region> Regions { get; set; }
    }

    /// <summary>
    /// Bottle types changed since the timestamp sent, with the timestamp to send next time.
    /// </summary>
    [DataContract]
    public class BottleTypesDto
    {
        [DataMember(Name = "bottleTypes", EmitDefaultValue = false)]
        public List<BottleType> BottleTypes { get; set; }

        [DataMember(Name = "timestamp", EmitDefaultValue = false)]
        public string Timestamp { get; set; }
    }

    /// <summary>
    /// Where a quote's PDF can be fetched.
    /// </summary>
    [DataContract]
    public class QuotePdfResponse
    {
        [DataMember(Name = "pdfUri", EmitDefaultValue = false)]
        public string PdfUri { get; set; }
    }

    /// <summary>
    /// The photos of a sample point.
    /// </summary>
    [DataContract]
    public class SamplePointGetPhotosResponse
    {
        [DataMember(Name = "images", EmitDefaultValue = false)]
        public List<SamplePointImage> Images { get; set; }
    }
}
