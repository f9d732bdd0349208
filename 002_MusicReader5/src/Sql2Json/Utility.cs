using System;

namespace Sql2Json
{
    /// <summary>
    /// Unix time (whole seconds) conversions of the sync wire format.
    /// </summary>
    public static class Utility
    {
        private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long DateTimeToUnixTimestamp(DateTime dateTime)
        {
            return (long)Math.Floor((dateTime.ToUniversalTime() - epoch).TotalSeconds);
        }

        public static DateTime UnixTimeStampToDateTime(long unixTimeStamp)
        {
            return epoch.AddSeconds(unixTimeStamp).ToLocalTime();
        }
    }
}
