// Stand-in for Javax.Microedition.Khronos.Opengles (part of Mono.Android).
using Android.Runtime;

namespace Javax.Microedition.Khronos.Opengles
{
    [Register("javax/microedition/khronos/opengles/GL10", DoNotGenerateAcw = true)]
    public interface IGL10 : IJavaObject
    {
    }
}
