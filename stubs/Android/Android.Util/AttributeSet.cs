// Stand-in for Android.Util (part of Mono.Android).
using Android.Runtime;

namespace Android.Util
{
    [Register("android/util/AttributeSet", DoNotGenerateAcw = true)]
    public interface IAttributeSet : IJavaObject
    {
    }

    [Register("android/util/DisplayMetrics", DoNotGenerateAcw = true)]
    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// Defaults to 1, not device density.
        /// </summary>
        public float Density { get; internal set; } = 1f;
    }
}
