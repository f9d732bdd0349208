/*
 * Plain profile data object for Newtonsoft.Json. Each property maps to the snake_case key named in
 * its attribute, for example verified_email to VerifiedEmail. It holds no logic; unset fields keep
 * their defaults.
 */
using System.Net.Http;
using MusicReader5;
using MusicReader5_DB;
using Android.Content;
using Android.OS;
using Java.Util;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace MusicReader5
{
    [JsonObject]
    public class User
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("verified_email")]
        public bool VerifiedEmail { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("given_name")]
        public string GivenName { get; set; }

        [JsonProperty("family_name")]
        public string FamilyName { get; set; }

        [JsonProperty("link")]
        public string Link { get; set; }

        [JsonProperty("picture")]
        public string Picture { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; }
    }
}
