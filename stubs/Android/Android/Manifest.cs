// Stand-in for Android.Manifest and Android.Resource (part of Mono.Android): the platform's names and ids.
namespace Android
{
    public sealed class Manifest
    {
        /// <summary>
        /// Only five permission names here; Mono.Android's Manifest.Permission defines many more.
        /// </summary>
        public sealed class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string RecordAudio = "android.permission.RECORD_AUDIO";
            public const string ModifyAudioSettings = "android.permission.MODIFY_AUDIO_SETTINGS";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    public sealed class Resource
    {
        public sealed class Color
        {
            public const int Transparent = 17170445;
        }
    }
}
