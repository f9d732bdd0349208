// Stand-in for Android.Util (part of Mono.Android).
using Android.Runtime;

namespace Android.Util
{
    [Register("android/util/AttributeSet", DoNotGenerateAcw = true)]
    public interface IAttributeSet : IJavaObject
    {
    }
}
