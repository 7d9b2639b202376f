// Stands in for Microsoft's MSAL (Microsoft.Identity.Client): the public and confidential client
// builders, token requests, AuthenticationResult and IAccount, with only the members QuadeRio
// calls. No sign-in service is reached: a sign-in succeeds with a token made locally (see
// LocalToken), which the loopback Office 365 stand-in (stubs/Office365) reads.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace Microsoft.Identity.Client
{
    public enum AzureCloudInstance { None, AzurePublic, AzureChina, AzureGermany, AzureUsGovernment }

    public interface IAccount
    {
        string Username { get; }
    }

    internal sealed class Account : IAccount
    {
        public string Username { get; set; }
    }

    public class AuthenticationResult
    {
        public string AccessToken { get; internal set; }
        public IAccount Account { get; internal set; }
    }

    public class MsalException : Exception
    {
        public string ErrorCode { get; }
        public MsalException(string errorCode, string message) : base(message) { ErrorCode = errorCode; }
    }

    public class MsalClientException : MsalException
    {
        public MsalClientException(string errorCode, string message) : base(errorCode, message) { }
    }

    public class MsalServiceException : MsalException
    {
        public MsalServiceException(string errorCode, string message) : base(errorCode, message) { }
    }

    /// <summary>Settings shared by both application kinds.</summary>
    public abstract class ClientApplicationBase
    {
        internal string ClientId, Tenant, RedirectUri, ClientSecret;

        /// <summary>Silent request: a fresh token for an account signed in before.</summary>
        public AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account)
            => new AcquireTokenSilentParameterBuilder(this, scopes, account);

        internal AuthenticationResult Issue(IEnumerable<string> scopes, string tenant, string user)
        {
            if (string.IsNullOrEmpty(ClientId))
                throw new MsalClientException("client_id_missing", "No client id was given.");
            return LocalToken.Issue(ClientId, tenant ?? Tenant, user, scopes);
        }
    }

    public interface IPublicClientApplication
    {
        AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes);
        AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account);
    }

    public interface IConfidentialClientApplication
    {
        AcquireTokenForClientParameterBuilder AcquireTokenForClient(IEnumerable<string> scopes);
    }

    internal sealed class PublicClientApplication : ClientApplicationBase, IPublicClientApplication
    {
        public AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes)
            => new AcquireTokenInteractiveParameterBuilder(this, scopes);
    }

    internal sealed class ConfidentialClientApplication : ClientApplicationBase, IConfidentialClientApplication
    {
        public AcquireTokenForClientParameterBuilder AcquireTokenForClient(IEnumerable<string> scopes)
            => new AcquireTokenForClientParameterBuilder(this, scopes);
    }

    public sealed class PublicClientApplicationBuilder
    {
        private readonly PublicClientApplication app = new PublicClientApplication();

        public static PublicClientApplicationBuilder Create(string clientId)
        {
            var b = new PublicClientApplicationBuilder();
            b.app.ClientId = clientId;
            return b;
        }

        public PublicClientApplicationBuilder WithRedirectUri(string redirectUri) { app.RedirectUri = redirectUri; return this; }

        public PublicClientApplicationBuilder WithAuthority(AzureCloudInstance cloud, string tenant, bool validateAuthority = true)
        {
            app.Tenant = tenant;
            return this;
        }

        public IPublicClientApplication Build() => app;
    }

    public sealed class ConfidentialClientApplicationBuilder
    {
        private readonly ConfidentialClientApplication app = new ConfidentialClientApplication();

        public static ConfidentialClientApplicationBuilder Create(string clientId)
        {
            var b = new ConfidentialClientApplicationBuilder();
            b.app.ClientId = clientId;
            return b;
        }

        /// <summary>The tenant is the authority's last path segment (…/{tenant}).</summary>
        public ConfidentialClientApplicationBuilder WithAuthority(Uri authorityUri, bool validateAuthority = true)
        {
            app.Tenant = authorityUri.AbsolutePath.Trim('/');
            return this;
        }

        public ConfidentialClientApplicationBuilder WithRedirectUri(string redirectUri) { app.RedirectUri = redirectUri; return this; }

        public ConfidentialClientApplicationBuilder WithClientSecret(string clientSecret) { app.ClientSecret = clientSecret; return this; }

        public IConfidentialClientApplication Build()
        {
            if (string.IsNullOrEmpty(app.ClientSecret))
                throw new MsalClientException("client_credential_missing", "A confidential client needs a client secret.");
            return app;
        }
    }

    /// <summary>
    /// Interactive sign-in. There is no browser here: the account signing in is the one named by
    /// the QUADERIO_SIGNIN_USER setting (environment), or the local user name.
    /// </summary>
    public sealed class AcquireTokenInteractiveParameterBuilder
    {
        private readonly ClientApplicationBase app;
        private readonly IEnumerable<string> scopes;
        private string tenant;

        internal AcquireTokenInteractiveParameterBuilder(ClientApplicationBase app, IEnumerable<string> scopes) { this.app = app; this.scopes = scopes; }

        public AcquireTokenInteractiveParameterBuilder WithTenantId(string tenantId) { tenant = tenantId; return this; }

        public Task<AuthenticationResult> ExecuteAsync()
            => Task.Run(() => app.Issue(scopes, tenant, System.Environment.GetEnvironmentVariable("QUADERIO_SIGNIN_USER") ?? System.Environment.UserName));
    }

    public sealed class AcquireTokenSilentParameterBuilder
    {
        private readonly ClientApplicationBase app;
        private readonly IEnumerable<string> scopes;
        private readonly IAccount account;

        internal AcquireTokenSilentParameterBuilder(ClientApplicationBase app, IEnumerable<string> scopes, IAccount account) { this.app = app; this.scopes = scopes; this.account = account; }

        /// <summary>Every silent request here makes a new token, so forcing a refresh changes nothing.</summary>
        public AcquireTokenSilentParameterBuilder WithForceRefresh(bool forceRefresh) => this;

        public Task<AuthenticationResult> ExecuteAsync()
        {
            if (account == null)
                throw new MsalUiRequiredException("user_null", "No account was given for a silent request.");
            return Task.Run(() => app.Issue(scopes, null, account.Username));
        }
    }

    public class MsalUiRequiredException : MsalServiceException
    {
        public MsalUiRequiredException(string errorCode, string message) : base(errorCode, message) { }
    }

    /// <summary>App-only request: the token names the application, not a user.</summary>
    public sealed class AcquireTokenForClientParameterBuilder
    {
        private readonly ClientApplicationBase app;
        private readonly IEnumerable<string> scopes;

        internal AcquireTokenForClientParameterBuilder(ClientApplicationBase app, IEnumerable<string> scopes) { this.app = app; this.scopes = scopes; }

        public Task<AuthenticationResult> ExecuteAsync() => Task.Run(() => app.Issue(scopes, null, null));
    }

    /// <summary>
    /// Makes the local token: an unsigned JWT (alg "none") whose claims name the tenant (tid),
    /// application (appid), user (upn, absent for app-only tokens), scopes (scp) and expiry (exp).
    /// </summary>
    internal static class LocalToken
    {
        internal static AuthenticationResult Issue(string clientId, string tenant, string user, IEnumerable<string> scopes)
        {
            DateTimeOffset expires = DateTimeOffset.UtcNow.AddHours(1);
            var claims = new StringBuilder("{\"tid\":\"" + Esc(tenant) + "\",\"appid\":\"" + Esc(clientId) + "\"");
            if (user != null) claims.Append(",\"upn\":\"" + Esc(user) + "\"");
            claims.Append(",\"scp\":\"" + Esc(string.Join(" ", scopes ?? new string[0])) + "\",\"exp\":" + expires.ToUnixTimeSeconds() + ",\"jti\":\"" + Guid.NewGuid().ToString("N") + "\"}");
            return new AuthenticationResult
            {
                AccessToken = B64("{\"alg\":\"none\",\"typ\":\"JWT\"}") + "." + B64(claims.ToString()) + ".",
                Account = user == null ? null : new Account { Username = user }
            };
        }

        private static string Esc(string s) => (s ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"");

        private static string B64(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
    }
}
