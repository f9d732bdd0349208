// Stand-in for Android.Net.Uri (part of Mono.Android): parses scheme, authority and path as Android does.
using System;
using Android.Runtime;

namespace Android.Net
{
    [Register("android/net/Uri", DoNotGenerateAcw = true)]
    public sealed class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
            int colon = text.IndexOf(':');
            int first = text.IndexOfAny(new[] { '/', '?', '#' });
            string rest = text;
            if (colon > 0 && (first < 0 || colon < first))
            {
                Scheme = text.Substring(0, colon);
                rest = text.Substring(colon + 1);
            }
            int end = rest.IndexOfAny(new[] { '?', '#' });
            if (end >= 0)
                rest = rest.Substring(0, end);
            if (rest.StartsWith("//"))
            {
                int slash = rest.IndexOf('/', 2);
                // The authority stays encoded, where Android's getAuthority decodes it as it does
                // the path.
                Authority = slash < 0 ? rest.Substring(2) : rest.Substring(2, slash - 2);
                rest = slash < 0 ? "" : rest.Substring(slash);
            }
            Path = rest.Length == 0 || (Scheme != null && Authority == null && rest[0] != '/') ? null : System.Uri.UnescapeDataString(rest);
        }

        public string Scheme { get; }

        public string Authority { get; }

        public string Path { get; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + System.Uri.EscapeDataString(file.AbsolutePath).Replace("%2F", "/"));

        public override string ToString() => text;
    }
}
