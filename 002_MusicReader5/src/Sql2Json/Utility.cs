// Unix time conversions of the sync wire format: issue 5 fills them.
using System;

namespace Sql2Json
{
    public static class Utility
    {
        public static long DateTimeToUnixTimestamp(DateTime dateTime)
        {
            throw new NotImplementedException("issue 5: Utility.DateTimeToUnixTimestamp");
        }

        public static DateTime UnixTimeStampToDateTime(long unixTimeStamp)
        {
            throw new NotImplementedException("issue 5: Utility.UnixTimeStampToDateTime");
        }
    }
}
