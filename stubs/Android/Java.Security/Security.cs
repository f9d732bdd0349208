// Stand-in for Java.Security (part of Mono.Android): the types the app's SSL classes name.
using Android.Runtime;

namespace Java.Security
{
    [Register("java/security/SecureRandom", DoNotGenerateAcw = true)]
    public class SecureRandom : Java.Lang.Object
    {
    }
}

namespace Java.Security.Cert
{
    [Register("java/security/cert/X509Certificate", DoNotGenerateAcw = true)]
    public abstract class X509Certificate : Java.Lang.Object
    {
    }
}
