// Stand-in for Xamarin.Android.Net.AndroidClientHandler (part of Mono.Android): .NET's own HTTP handler
// with its default certificate checks; a custom socket factory has no effect here.
using System.Net.Http;
using Javax.Net.Ssl;

namespace Xamarin.Android.Net
{
    public class AndroidClientHandler : HttpClientHandler
    {
        protected virtual SSLSocketFactory ConfigureCustomSSLSocketFactory(HttpsURLConnection connection) => null;
    }
}
