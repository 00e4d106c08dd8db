/*
 * MIME type strings for JSON and BSON bodies.
 */
namespace NorviZo.BusinessLogicLayer.Utilities
{
    public static class HTMLMimeTypes
    {
        public const string JsonContentType = "application/json";
        public const string BsonContentType = "application/bson";
    }
}
