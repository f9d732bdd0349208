// Stand-in for Java.Net (part of Mono.Android): the socket types the app's SSL factory names.
using Android.Runtime;

namespace Java.Net
{
    [Register("java/net/Socket", DoNotGenerateAcw = true)]
    public class Socket : Java.Lang.Object
    {
    }

    [Register("java/net/InetAddress", DoNotGenerateAcw = true)]
    public class InetAddress : Java.Lang.Object
    {
        InetAddress()
        {
        }
    }
}
