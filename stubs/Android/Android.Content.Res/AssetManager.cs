// Stand-in for Android.Content.Res (part of Mono.Android).
using System;
using Android.Runtime;

namespace Android.Content.Res
{
    [Register("android/content/res/AssetManager", DoNotGenerateAcw = true)]
    public sealed class AssetManager : Java.Lang.Object
    {
        public AssetManager()
        {
        }
    }
}
