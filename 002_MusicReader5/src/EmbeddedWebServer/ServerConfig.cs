/*
 * Maps file extensions, including the leading dot, to MIME type strings and returns an empty
 * string for any extension not listed.
 */
using System.Collections.Generic;

namespace EmbeddedWebServer
{
    class ServerConfig
    {
        private Dictionary<string, string> mimes = new Dictionary<string, string>();

        public ServerConfig()
        {
            mimes.Add(".png", "image/png");
            mimes.Add(".jpg", "image/jpeg");
            mimes.Add(".gif", "image/gif");
            mimes.Add(".xml", "text/xml");
            mimes.Add(".css", "text/css");
            mimes.Add(".bmp", "image/bmp");
            mimes.Add(".js", "text/javascript");
            mimes.Add(".html", "text/html");
            mimes.Add(".ico", "image/vnd-microsoft-ico");
            mimes.Add(".svg", "image/svg+xml");
            mimes.Add(".htm", "text/html");
        }

        public string getMime(string mime)
        {
            // The lookup is case-sensitive, so ".PNG" does not match ".png" and returns "".
            if (mimes.ContainsKey(mime))
            {
                return mimes[mime];
            }
            else
            {
                return "";
            }
        }
    }
}
