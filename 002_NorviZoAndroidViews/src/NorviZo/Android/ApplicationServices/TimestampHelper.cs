/*
 * Stores and reads timestamp strings per timestamp type through PreferenceStorage: Quote uses the
 * key QuoteTimestamp and BottleType uses BottleTypeTimestamp. Reading returns null when nothing is
 * stored, and setting null removes the entry.
 */
using NorviZo.Android.ApplicationServices.Shared.Helpers;


namespace NorviZo.Android.ApplicationServices
{
    public class TimestampHelper : ITimestampHelper
    {
        public TimestampHelper()
        {
        }


        public string GetTimestampFor(TimestampTypeEnum timestampType)
        {
            string timestampTypeKey = GetKeyForTimestampType(timestampType);
            return PreferenceStorage.Instance.GetValue(timestampTypeKey);
        }


        public void SetTimestampFor(TimestampTypeEnum timestampType, string timestamp)
        {
            string timestampTypeKey = GetKeyForTimestampType(timestampType);
            PreferenceStorage.Instance.SetValue(timestampTypeKey, timestamp);
        }


        /// <summary>
        /// Maps each timestamp type to its preference key; only Quote and BottleType have a named
        /// key.
        /// </summary>
        private string GetKeyForTimestampType(TimestampTypeEnum timestampType)
        {
            var key = "";
            switch (timestampType)
            {
                case TimestampTypeEnum.Quote:
                    key = "QuoteTimestamp";
                    break;
                case TimestampTypeEnum.BottleType:
                    key = "BottleTypeTimestamp";
                    break;
                default:
                    break;
            }
            return key;
        }
    }
}
