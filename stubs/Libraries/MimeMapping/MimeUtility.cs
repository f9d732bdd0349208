// Stand-in for MimeMapping (package not served): the MIME type of a file name, from the served mime-db table of the MimeTypes package.
using System.IO;

namespace MimeMapping
{
    public static class MimeUtility
    {
        public static string GetMimeMapping(string file)
        {
            return Libraries.MimeTypes.GetMimeType(Path.GetFileName(file));
        }
    }
}
