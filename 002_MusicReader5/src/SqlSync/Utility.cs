/*
 * Maps a null or DBNull database value to a caller-given default and casts anything else to T.
 */
using System;


namespace SqlSync
{
    class Utility
    {
        public static T Default<T>(object a, T defaultValue)
        {
            if (a == null)
            {
                return defaultValue;
            }
            else if (a.GetType() == typeof(DBNull))
            {
                return defaultValue;
            }
            else
            {
                return (T)a;
            }
        }

    }
}
