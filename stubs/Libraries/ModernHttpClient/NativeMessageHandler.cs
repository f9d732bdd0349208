// Stand-in for ModernHttpClient: the platform-native HTTP handler, here the .NET one.
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
    }
}
