// Stand-in for Android.Content.ISharedPreferences (part of Mono.Android): string values kept in a JSON
// file per name, in shared_prefs under the documents folder (which follows HOME).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Android.Runtime;

namespace Android.Content
{
    [Register("android/content/SharedPreferences", DoNotGenerateAcw = true)]
    public interface ISharedPreferences : IJavaObject
    {
        string GetString(string key, string defValue);

        ISharedPreferencesEditor Edit();
    }

    [Register("android/content/SharedPreferences$Editor", DoNotGenerateAcw = true)]
    public interface ISharedPreferencesEditor : IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);

        bool Commit();
    }

    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
    {
        static readonly Dictionary<string, SharedPreferences> opened = new Dictionary<string, SharedPreferences>();

        readonly string path;
        readonly Dictionary<string, string> values;

        SharedPreferences(string path)
        {
            this.path = path;
            values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        internal static SharedPreferences Open(string name)
        {
            lock (opened)
            {
                if (!opened.TryGetValue(name, out var prefs))
                {
                    string documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify);
                    opened[name] = prefs = new SharedPreferences(Path.Combine(documents, "shared_prefs", name + ".json"));
                }
                return prefs;
            }
        }

        public string GetString(string key, string defValue)
        {
            lock (values)
                return values.TryGetValue(key, out var value) ? value : defValue;
        }

        /// <summary>
        /// Edit gives back the preferences themselves, so a PutString shows in GetString at once,
        /// before Commit; on Android the editor's changes stay hidden until commit or apply.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            lock (values)
                values[key] = value;
            return this;
        }

        public bool Commit()
        {
            lock (values)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // A failed write throws here, where Android's commit returns false.
                File.WriteAllText(path, JsonSerializer.Serialize(values));
            }
            return true;
        }
    }
}
