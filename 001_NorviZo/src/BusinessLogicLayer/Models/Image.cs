using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// A photo uploaded for a sample point: its bytes as a JSON array of ints, one a byte.
    /// </summary>
    [DataContract]
    public class Image
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum ImageTypeEnum
        {
            [EnumMember(Value = "png")]
            Png
        }

        public Image(int[] data, ImageTypeEnum imageType)
        {
            Data = data;
            ImageType = imageType;
        }

        [DataMember(Name = "data", EmitDefaultValue = false)]
        public int[] Data { get; set; }

        [DataMember(Name = "imageType")]
        public ImageTypeEnum ImageType { get; set; }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
