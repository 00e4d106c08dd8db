/*
 * Reads and stores a timestamp string for each data kind, either quotes or bottle types.
 */
namespace NorviZo
{
    public interface ITimestampHelper
    {
        string GetTimestampFor(TimestampTypeEnum timestampType);

        void SetTimestampFor(TimestampTypeEnum timestampType, string timestamp);
    }

    public enum TimestampTypeEnum
    {
        Quote,
        BottleType
    }
}
