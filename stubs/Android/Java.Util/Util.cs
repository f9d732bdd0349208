// Stand-in for Java.Util (part of Mono.Android).
using Android.Runtime;

namespace Java.Util
{
    [Register("java/util/Iterator", DoNotGenerateAcw = true)]
    public interface IIterator : IJavaObject
    {
        bool HasNext { get; }

        Java.Lang.Object Next();
    }
}
