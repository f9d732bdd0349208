/*
 * Builds a raw HTTP/1.1 response as text headers plus an optional body and returns it as a
 * readable Stream. Callers first set content with addContent for text, setBinaryContent for bytes
 * or setStreamContent for a stream and its length, and may also add cookies, a content type or
 * contentDisposition. They then call one of the response methods. Each response method appends its
 * status line and headers to the shared headers builder and finishes through getBytes, which ends
 * the header block and attaches the body. Nothing is ever reset, so one instance serves one
 * response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Net;
using MusicReader5;
using MusicReader5_DB;
using COMMON.WEBSERVER;

namespace EmbeddedWebServer
{
    internal class Response
    {
        /// <summary>
        /// Header lines are separated by a bare "\n", and getBytes appends the blank line that ends
        /// the block.
        /// </summary>
        private StringBuilder headers;
        private StringBuilder body;
        private string contentType;
        /// <summary>
        /// When non-null, this takes precedence over both the stream and the text body in
        /// responseOk and in getBytes.
        /// </summary>
        private byte[] bytes = null;
        private List<string> cookies;
        private string dateheader;
        private string modheader;
        public string contentDisposition = null;
        private Stream stream = null;
        /// <summary>
        /// Sent unchanged as Content-Length, so it must equal the number of bytes the stream will
        /// yield.
        /// </summary>
        private long stream_size = 0;

        private string standardHeaders = "HTTP/1.1 200 OK\n" +
              "Server: RBserver Embedded\n" +
              "Accept-Ranges: bytes\n" +
              "Access-Control-Allow-Origin: https://www.webclient.example\n";

        /// <summary>
        /// Static and shared by every instance; a value of zero or less makes responseOk send
        /// Connection: close instead of keep-alive.
        /// </summary>
        public static int timeout = EmbeddedServer.timeOutSecondsShort;

        /// <summary>
        /// Built from timeout when the instance is constructed, while responseOk tests timeout
        /// again at send time.
        /// </summary>
        private string keepAliveHeader = "Connection: keep-alive\n" +
              "Keep-Alive: timeout=" + timeout.ToString() + "\n";

        private string connCloseHeader = "Connection: close\n";

        private static string noCacheHeaders = "Cache-Control: no-cache, no-store, must-revalidate\n" +
            "Pragma: no-cache\n" +
            "Expires: 0\n";

        private static string cacheHeaders = "Cache-Control: max-age=31536000, private\n";

        UTF8Encoding encoding = new UTF8Encoding();

        public Response()
        {
            headers = new StringBuilder();
            body = new StringBuilder();
            contentType = "text/html; charset=utf-8";

            cookies = new List<string>();

            var dt = new DateTime();
            dateheader = "Date: " + dt.ToLongDateString() + "\n";
            modheader = "Last-Modified: " + dt.ToLongDateString() + "\n";
        }
        public void setCookie(string name, string val)
        {
            // Each cookie becomes its own Set-Cookie line scoped to path "/", with name and value
            // inserted as given.
            cookies.Add("Set-Cookie: " + name + "=" + val + "; path=/\n");
        }

        public void addContent(string content)
        {
            body.Append(content);
        }

        /// <summary>
        /// Content-Length comes from the first content that is set, checked in order: binary bytes,
        /// then the stream, then the UTF-8 text body.
        /// </summary>
        public Stream responseOk(bool cache)
        {
            byte[] b = null;
            headers.Append(standardHeaders);

            if (timeout > 0)
            {
                headers.Append(keepAliveHeader);
            }
            else
            {
                headers.Append(connCloseHeader);
            }

            if (!cache)
            {
                headers.Append(noCacheHeaders);
            }
            else
            {
                headers.Append(cacheHeaders);
                // The tag is a new value from DatabaseAccess.generateUniqueID on every call, so it
                // differs between responses for the same content.
                headers.Append("ETag:" + DatabaseAccess.generateUniqueID() + "\n");
            }

            headers.Append(dateheader);
            headers.Append(modheader);
            headers.Append("Content-Type: "); headers.Append(contentType); headers.Append("\n");
            if (contentDisposition != null)
            {
                headers.Append("Content-Disposition:"); 
                headers.Append(contentDisposition);
                headers.Append("\n");
            }
            cookies.ForEach(cookie =>
            {
                headers.Append(cookie);
            });

            try
            {
                headers.Append("Content-Length: ");
                if (bytes != null)
                {
                    headers.Append(bytes.Length);
                }
                else if (stream!=null)
                {
                    headers.Append(stream_size);
                    // The headers are finished early and encoded on their own, so the header bytes
                    // are read before the caller's stream, which is added second.
                    CombinedStream combined = new CombinedStream();
                    // This ends the Content-Length line, and getBytes then adds the blank line.
                    headers.Append("\n");
                    combined.addStream(new MemoryStream(getBytes()));
                    combined.addStream(stream);
                    return combined;
                }
                else
                {
                    UTF8Encoding encoding = new UTF8Encoding();
                    // This counts bytes rather than characters, so a body of "é" gives a length of
                    // 2.
                    headers.Append(encoding.GetBytes(body.ToString()).Length);
                }

                headers.Append("\n");
                b = getBytes();
            }
            catch (Exception e)
            {
                DebugPrinter.printToConsole("Error getting bytes: " + e.ToString());
            }
            return new MemoryStream(b);

        }

        /// <summary>
        /// Appends the blank line that terminates the headers, so it must run once and only after
        /// every header is in place. It then joins the headers with whichever body is set.
        /// </summary>
        private byte[] getBytes()
        {
            byte[] bytes = null;
            headers.Append("\n");
            try
            {
                if (this.bytes!=null)
                {
                    byte[] headerBytes = encoding.GetBytes(headers.ToString());
                    var len1 = headerBytes.Length;
                    var len2 = this.bytes.Length;
                    // For example, 100 header bytes and 50 binary bytes give a 150-byte array with
                    // the binary data starting at index 100.
                    var combined = new byte[len1 + len2];
                    for (int i = 0; i < len1; i++)
                    {
                        combined[i] = headerBytes[i];
                    }
                    int len = headerBytes.Length;
                    for(int i = 0; i < len2; i++)
                    {
                        combined[len] = this.bytes[i];
                        len++;
                    }
                    bytes = combined;
                }
                else if (body != null && body.Length > 0)
                {
                    // The text body is appended to the same builder and the whole response is
                    // encoded once.
                    var x = headers.Append(body.ToString()).ToString();
                    bytes = encoding.GetBytes(x.ToString());
                }
                else
                {
                    bytes = encoding.GetBytes(headers.ToString());
                }
            }
            catch (Exception e)
            {
                DebugPrinter.printToConsole("Error getting bytes: " + e.ToString());
            }
            return bytes;
        }

        public Stream responseError(Exception e)
        {
            // Carriage returns and line feeds become spaces so the message cannot end the status
            // line early, and a null message becomes empty.
            headers.Append("HTTP/1.1 500 " + (e.Message ?? "").Replace("\r", " ").Replace("\n", " ") + "\n");
            headers.Append("Cache-Control: no-cache, no-store, must-revalidate\n" +
                "Pragma: no-cache\n");
            body.Append("<html><body><h1><p>500 Internal server error</p></h1>");
            // The message is HTML-encoded so markup in it is shown as text.
            body.Append(WebUtility.HtmlEncode(e.Message));
            body.Append("</body></html>");
            headers.Append("Content-Length: " + encoding.GetBytes(body.ToString()).Length + "\n");
            return new MemoryStream(getBytes());
        }

        public Stream responseNotFound(string url)
        {
            headers.Append("HTTP/1.1 404 Resource not found\n");
            headers.Append("Cache-Control: no-cache, no-store, must-revalidate\n" +
                "Pragma: no-cache\n");
            body.Append("<html><body><h1><p>404 Resource not found</p></h1>");
            body.Append(WebUtility.HtmlEncode(url));
            body.Append("</body></html>");
            headers.Append("Content-Length: " + encoding.GetBytes(body.ToString()).Length + "\n");

            return new MemoryStream(getBytes());
        }

        public Stream responseNotModified()
        {
            headers.Append("HTTP/1.1 304 Not Modified\n");
            // Sends only the status line and the terminating blank line, with no Content-Length.
            return new MemoryStream(getBytes());
        }

        public void setContentType(string contentType)
        {
            this.contentType = contentType;
        }

        public void setStreamContent(Stream str, long stream_size)
        {
            this.stream = str;
            this.stream_size = stream_size;
        }

        public void setBinaryContent(byte[] bytes)
        {
            this.bytes = bytes;
        }
    }
}
