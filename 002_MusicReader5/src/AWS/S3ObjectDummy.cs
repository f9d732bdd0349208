/*
 * Plain holder for one stored object's key, last-modified time and size in bytes, all set once by
 * the constructor.
 */
using System;
namespace AWS {
    public class S3ObjectDummy {
        public S3ObjectDummy(string key, DateTime dateModified, long fsize) {
            Key = key;
            LastModified = dateModified;
            Size = fsize;
        }
        public string Key;
        public DateTime LastModified;
        public long Size;
    }
}
