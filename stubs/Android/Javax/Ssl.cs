// Stand-in for Javax.Net.Ssl (part of Mono.Android): TLS is done by .NET; these types only carry the
// app's socket factory and trust manager, which make no sockets.
using Android.Runtime;
using Java.Net;
using Java.Security;
using Java.Security.Cert;

namespace Javax.Net.Ssl
{
    [Register("javax/net/ssl/SSLSocketFactory", DoNotGenerateAcw = true)]
    public class SSLSocketFactory : Java.Lang.Object
    {
        public virtual string[] GetDefaultCipherSuites() => new string[0];

        public virtual string[] GetSupportedCipherSuites() => new string[0];

        public virtual Socket CreateSocket(Socket s, string host, int port, bool autoClose) => null;

        public virtual Socket CreateSocket(InetAddress host, int port) => null;

        public virtual Socket CreateSocket(InetAddress address, int port, InetAddress localAddress, int localPort) => null;

        public virtual Socket CreateSocket(string host, int port) => null;

        public virtual Socket CreateSocket(string host, int port, InetAddress localHost, int localPort) => null;
    }

    [Register("javax/net/ssl/SSLContext", DoNotGenerateAcw = true)]
    public class SSLContext : Java.Lang.Object
    {
        SSLContext()
        {
        }

        /// <summary>
        /// Any protocol name gives a context here, while the real GetInstance throws for an unknown
        /// one.
        /// </summary>
        public static SSLContext GetInstance(string protocol) => new SSLContext();

        public SSLSocketFactory SocketFactory { get; } = new SSLSocketFactory();

        /// <summary>
        /// Ignores its arguments, while the real Init installs the given key and trust managers.
        /// </summary>
        public void Init(IKeyManager[] km, ITrustManager[] tm, SecureRandom random)
        {
        }
    }

    [Register("javax/net/ssl/HttpsURLConnection", DoNotGenerateAcw = true)]
    public abstract class HttpsURLConnection : Java.Lang.Object
    {
    }

    [Register("javax/net/ssl/KeyManager", DoNotGenerateAcw = true)]
    public interface IKeyManager : IJavaObject
    {
    }

    [Register("javax/net/ssl/TrustManager", DoNotGenerateAcw = true)]
    public interface ITrustManager : IJavaObject
    {
    }

    [Register("javax/net/ssl/X509TrustManager", DoNotGenerateAcw = true)]
    public interface IX509TrustManager : ITrustManager
    {
        void CheckClientTrusted(X509Certificate[] chain, string authType);

        void CheckServerTrusted(X509Certificate[] chain, string authType);

        X509Certificate[] GetAcceptedIssuers();
    }
}
