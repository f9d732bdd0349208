// Stand-in for Android.Database (part of Mono.Android): a cursor, and one over a single row.
using System;
using Android.Runtime;

namespace Android.Database
{
    [Register("android/database/Cursor", DoNotGenerateAcw = true)]
    public interface ICursor : IJavaObject
    {
        bool MoveToFirst();

        int GetColumnIndex(string columnName);

        string GetString(int columnIndex);

        long GetLong(int columnIndex);

        void Close();
    }

    sealed class RowCursor : Java.Lang.Object, ICursor
    {
        readonly string[] columns;
        readonly object[] row;

        internal RowCursor(string[] columns, object[] row)
        {
            this.columns = columns;
            this.row = row;
        }

        public bool MoveToFirst() => true;

        public int GetColumnIndex(string columnName) => Array.IndexOf(columns, columnName);

        public string GetString(int columnIndex) => row[columnIndex]?.ToString();

        public long GetLong(int columnIndex) => Convert.ToInt64(row[columnIndex]);

        /// <summary>
        /// Close does nothing here, so reads still work after it, where an Android cursor becomes
        /// invalid.
        /// </summary>
        public void Close()
        {
        }
    }
}
