// Stand-in for Android.Provider (part of Mono.Android).
using Android.Runtime;

namespace Android.Provider
{
    public static class OpenableColumns
    {
        public const string DisplayName = "_display_name";
        public const string Size = "_size";
    }

    /// <summary>
    /// Unlike Android's class, this stub offers no members.
    /// </summary>
    [Register("android/provider/DocumentsContract", DoNotGenerateAcw = true)]
    public sealed class DocumentsContract : Java.Lang.Object
    {
        DocumentsContract()
        {
        }
    }
}
