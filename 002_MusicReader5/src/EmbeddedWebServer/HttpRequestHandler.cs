/*
 * Answers a web request from its type, URL, parameters and cookies with a response stream.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.IO;
namespace EmbeddedWebServer
{
    interface HttpRequestHandler
    {
        Stream handleRequest(string type, string url, Dictionary<string, string> parameters,
            Dictionary<string, string> cookies);
    }
}
