// Stand-in for the Android.App manifest attributes (part of Mono.Android): they only describe.
using System;
using Android.Content.PM;

namespace Android.App
{
    /// <summary>
    /// Mono.Android's build turns these attributes into manifest entries; in this stub they are
    /// plain attributes, which the activity host reads by reflection.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public bool HardwareAccelerated { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public bool ExcludeFromRecents { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public bool SupportsPictureInPicture { get; set; }
        public bool ResizeableActivity { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public string Value { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string[] DataSchemes { get; set; }
        public string DataMimeType { get; set; }
        public string DataPath { get; set; }
    }
}
