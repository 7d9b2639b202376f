// Stands in for Google's OAuth broker (Google.Apis.Auth: GoogleWebAuthorizationBroker,
// UserCredential, ClientSecrets, TokenResponse), with only the members QuadeRio calls. No browser
// and no network: a sign-in succeeds with a token made locally, kept in the caller's data store
// (the served Google.Apis FileDataStore) under the user's name and reused while it is valid.
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Http;
using Google.Apis.Util.Store;

namespace Google.Apis.Auth.OAuth2.Responses
{
    public class TokenResponse
    {
        public string AccessToken { get; set; }
        public string Scope { get; set; }
        public DateTime IssuedUtc { get; set; }
        public long? ExpiresInSeconds { get; set; }
    }
}

namespace Google.Apis.Auth.OAuth2
{
    public sealed class ClientSecrets
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
    }

    /// <summary>Receives the authorization code in the real broker; unused here (no browser).</summary>
    public interface ICodeReceiver { }

    /// <summary>A signed-in user; sets the bearer token on the clients of the services it initializes.</summary>
    public class UserCredential : IConfigurableHttpClientInitializer
    {
        public string UserId { get; }
        public TokenResponse Token { get; }

        public UserCredential(string userId, TokenResponse token) { UserId = userId; Token = token; }

        public void Initialize(ConfigurableHttpClient httpClient)
            => httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token.AccessToken);
    }

    public static class GoogleWebAuthorizationBroker
    {
        public static async Task<UserCredential> AuthorizeAsync(ClientSecrets clientSecrets, IEnumerable<string> scopes, string user, CancellationToken taskCancellationToken, IDataStore dataStore = null, ICodeReceiver codeReceiver = null)
        {
            // No client id is asked for: the form's OAuth client fields (strCloneMode ...) have no
            // value in the files, so refusing an empty one would fail every Gmail sign-in.
            string scope = string.Join(" ", scopes);
            TokenResponse token = dataStore == null ? null : await dataStore.GetAsync<TokenResponse>(user).ConfigureAwait(false);
            // A stored token is reused only while it is unexpired and covers the same scopes.
            if (token == null || token.Scope != scope || token.IssuedUtc.AddSeconds(token.ExpiresInSeconds ?? 0) <= DateTime.UtcNow)
            {
                token = new TokenResponse { AccessToken = "local." + Guid.NewGuid().ToString("N"), Scope = scope, IssuedUtc = DateTime.UtcNow, ExpiresInSeconds = 3600 };
                if (dataStore != null)
                    await dataStore.StoreAsync(user, token).ConfigureAwait(false);
            }
            return new UserCredential(user, token);
        }
    }
}
