/*
 * Plain data holder for one cloud file's name, byte size and last-modified time.
 */
using System;

namespace COMMON.FUNCTION.CLOUD
{
    class CloudFileInfo
    {
        public string name { get; set; }

        public long size { get; set; }

        public DateTime lastModified { get; set; }
    }
}
