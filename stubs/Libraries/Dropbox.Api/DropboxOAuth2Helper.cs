// Stand-in for Dropbox.Api (Dropbox .NET SDK): the OAuth 2 code flow with PKCE, its code exchanged at the Dropbox token endpoint (at MUSICREADER_SERVERS when set).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Dropbox.Api
{
    public enum OAuthResponseType { Token, Code }

    public enum TokenAccessType { Legacy, Online, Offline }

    public enum IncludeGrantedScopes { None, User, Team }

    /// <summary>
    /// Only the access token, refresh token and expiry are held in this stub; the SDK's response
    /// also carries the uid, account id and token type.
    /// </summary>
    public class OAuth2Response
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public DateTime? ExpiresAt { get; set; }
    }

    public static class DropboxOAuth2Helper
    {
        public static string GeneratePKCECodeVerifier()
        {
            return Base64Url(RandomNumberGenerator.GetBytes(96));
        }

        public static string GeneratePKCECodeChallenge(string codeVerifier)
        {
            return Base64Url(SHA256.HashData(Encoding.ASCII.GetBytes(codeVerifier)));
        }

        public static Uri GetAuthorizeUri(OAuthResponseType oauthResponseType, string clientId, string redirectUri = null,
            string state = null, bool forceReapprove = false, bool disableSignup = false, string requireRole = null,
            bool forceReauthentication = false, TokenAccessType tokenAccessType = TokenAccessType.Legacy,
            string[] scopeList = null, IncludeGrantedScopes includeGrantedScopes = IncludeGrantedScopes.None,
            string codeChallenge = null)
        {
            var q = new StringBuilder("https://www.dropbox.com/oauth2/authorize?response_type=")
                .Append(oauthResponseType == OAuthResponseType.Code ? "code" : "token")
                .Append("&client_id=").Append(Uri.EscapeDataString(clientId));
            void add(string name, string value)
            {
                if (value != null)
                    q.Append('&').Append(name).Append('=').Append(Uri.EscapeDataString(value));
            }
            add("redirect_uri", redirectUri);
            add("state", state);
            add("force_reapprove", forceReapprove ? "true" : null);
            add("disable_signup", disableSignup ? "true" : null);
            add("require_role", requireRole);
            add("force_reauthentication", forceReauthentication ? "true" : null);
            add("token_access_type", tokenAccessType == TokenAccessType.Legacy ? null : tokenAccessType.ToString().ToLowerInvariant());
            add("scope", scopeList == null ? null : string.Join(" ", scopeList));
            add("include_granted_scopes", includeGrantedScopes == IncludeGrantedScopes.None ? null : includeGrantedScopes.ToString().ToLowerInvariant());
            add("code_challenge", codeChallenge);
            add("code_challenge_method", codeChallenge == null ? null : "S256");
            return new Uri(q.ToString());
        }

        public static async Task<OAuth2Response> ProcessCodeFlowAsync(string code, string appKey, string appSecret = null,
            string redirectUri = null, HttpClient client = null, string codeVerifier = null)
        {
            var form = new Dictionary<string, string> { ["code"] = code, ["grant_type"] = "authorization_code", ["client_id"] = appKey,
                ["client_secret"] = appSecret, ["redirect_uri"] = redirectUri, ["code_verifier"] = codeVerifier };
            // A refused exchange throws HttpRequestException here, where the SDK throws
            // OAuth2Exception.
            HttpResponseMessage response = await DropboxClient.Check(await (client ?? new HttpClient()).PostAsync(DropboxClient.Outside("https://api.dropboxapi.com/oauth2/token"),
                new FormUrlEncodedContent(form.Where(p => p.Value != null))));
            JsonElement json = await response.Content.ReadFromJsonAsync<JsonElement>();
            return new OAuth2Response
            {
                AccessToken = json.GetProperty("access_token").GetString(),
                RefreshToken = json.TryGetProperty("refresh_token", out JsonElement refresh) ? refresh.GetString() : null,
                ExpiresAt = json.TryGetProperty("expires_in", out JsonElement seconds) ? DateTime.Now.AddSeconds(seconds.GetInt32()) : null,
            };
        }

        private static string Base64Url(byte[] data)
        {
            return Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}
