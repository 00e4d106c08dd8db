/*
 * A latitude and longitude pair that goes into JSON as latitude and longitude.
 */
using System.Runtime.Serialization;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// A GPS position, kept as floats.
    /// </summary>
    [DataContract]
    public class Coordinate
    {
        public Coordinate()
        {
        }

        public Coordinate(float lat, float lng)
        {
            Lat = lat;
            Lng = lng;
        }

        /// <summary>
        /// Without EmitDefaultValue=false, a null latitude is written as null rather than omitted.
        /// </summary>
        [DataMember(Name = "latitude")]
        public float? Lat { get; set; }

        [DataMember(Name = "longitude")]
        public float? Lng { get; set; }
    }
}
