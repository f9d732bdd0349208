// Stand-in for Android.Database (part of Mono.Android).
using Android.Runtime;

namespace Android.Database
{
    [Register("android/database/Cursor", DoNotGenerateAcw = true)]
    public interface ICursor : IJavaObject
    {
    }
}
