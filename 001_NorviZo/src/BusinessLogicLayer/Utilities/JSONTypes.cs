/*
 * Literal JSON text for an empty object and an empty array.
 */
namespace NorviZo.BusinessLogicLayer.Utilities
{
    public static class JSONTypes
    {
        public const string JsonEmptyBrackets = "{}";
        public const string JsonEmptyArray = "[]";
    }
}
