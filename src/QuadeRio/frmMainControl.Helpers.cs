/*
 * Supports the main form's Graph connection flow: the tick handler of a countdown wait dialog, a
 * record describing an attachment, and the credential and token providers that Azure.Core, Aspose
 * and Microsoft Graph clients draw tokens from. GraphTokenProvider and GraphTokenProviderTarget
 * work the same way. Each builds an MSAL public client from AccessParameters.ClientId, signs in
 * interactively on the first GetAccessToken call, keeps the token, and stores its
 * AuthenticationResult in its own static Constants field (result or resultTarget).
 * GetRefreshAccessTokenAsync reads the account back from that field, so an interactive sign-in
 * must have succeeded first. AccessTokenCredential serves one fixed token and records the last
 * non-empty one in a static field.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Graph;
using Microsoft.Identity.Client;
using App.Strings;

namespace QuadeRio
{
    /// <summary>
    /// Partial class containing helper methods from frmMainControl.cs
    /// </summary>
    public partial class frmMainControl
    {
        public static partial class ConnectionWaitDialog
        {
            private sealed partial class WaitDialogState
            {
                /// <summary>
                /// Runs on every timer tick; closes the dialog with DialogResult.Retry when
                /// Completed[0] is set or when the countdown reaches zero, and otherwise refreshes
                /// the status text and progress bar.
                /// </summary>
                internal void OnTick(object sender, EventArgs e)
                {
                    try
                    {
                        // Completion is checked before the decrement, so a finished connection
                        // closes the dialog on the next tick without using up a tick.
                        if (Completed[0])
                        {
                            StatusLabel.Text = StringTable.aMW();
                            // Stopping the timer before Close keeps further ticks from running
                            // against the closing dialog.
                            Timer.Stop();
                            Dialog.DialogResult = System.Windows.Forms.DialogResult.Retry;
                            Dialog.Close();
                            return;
                        }
                        // With 3 ticks left this gives 2 and the label is updated below; with 1
                        // left it gives 0 and the dialog closes.
                        RemainingTicks[0]--;
                        if (RemainingTicks[0] <= 0)
                        {
                            Timer.Stop();
                            Dialog.DialogResult = System.Windows.Forms.DialogResult.Retry;
                            Dialog.Close();
                            return;
                        }

                        // Builds the label from StringTable pieces around the remaining count and
                        // TotalAttempts; the text after the count differs when exactly one tick
                        // remains.
                        StatusLabel.Text = StringTable.aLK() + RemainingTicks[0].ToString() + (RemainingTicks[0] == 1
                                                                                                   ? StringTable.aMw()
                                                                                                   : StringTable.aLk())
                                           + StringTable.aMX() + TotalAttempts.ToString() + StringTable.Cu();
                        // Ticks used so far: with TotalTicks 30 and 26 remaining, elapsed is 4.
                        int elapsed = TotalTicks - RemainingTicks[0];
                        // Clamped because ProgressBar.Value throws ArgumentOutOfRangeException
                        // outside Minimum..Maximum; elapsed 35 with a Maximum of 30 is shown as
                        // 30.
                        ProgressBar.Value = elapsed < ProgressBar.Minimum
                                                ? ProgressBar.Minimum
                                                : (
                                                  elapsed > ProgressBar.Maximum
                                                      ? ProgressBar.Maximum
                                                      : elapsed
                                              );
                    } catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Immutable description of one attachment; every field is readonly and set once in the
        /// constructor.
        /// </summary>
        internal sealed class AttachmentEntry
        {
            public readonly string Name;
            public readonly string Url;
            public readonly bool   IsEnabled;
            public readonly string UserName;
            public readonly byte[] Payload;

            public AttachmentEntry(string name, string url, bool isEnabled, string userName, byte[] payload)
            {
                // A null or empty name is replaced by StringTable.cd(); the other values are
                // stored as passed, null included, and Payload keeps a reference to the caller's
                // array rather than a copy.
                this.Name      = string.IsNullOrEmpty(name) ? StringTable.cd() : name;
                this.Url       = url;
                this.IsEnabled = isEnabled;
                this.UserName  = userName;
                this.Payload   = payload;
            }
        }

        /// <summary>
        /// TokenCredential that hands back the token it was built with, whatever scopes or
        /// cancellation token the caller supplies.
        /// </summary>
        internal class AccessTokenCredential : Azure.Core.TokenCredential
        {
            /// <summary>
            /// Last non-empty token given to any instance's constructor; volatile, so a read on
            /// another thread sees the latest write. Starts as string.Empty.
            /// </summary>
            private static volatile string lastToken = string.Empty;
            private readonly        Azure.Core.AccessToken credentialToken;
            /// <summary>
            /// Wraps a raw token string with ExpiresOn set to DateTimeOffset.MinValue, so the
            /// credential carries no usable expiry time.
            /// </summary>
            public AccessTokenCredential(string ca) : this(new Azure.Core.AccessToken(ca, DateTimeOffset.MinValue))
            {
            }

            /// <summary>
            /// Returns string.Empty until some credential has been built with a non-empty token.
            /// </summary>
            internal static string GetCachedToken()
            {
                return lastToken;
            }

            public AccessTokenCredential(Azure.Core.AccessToken ca)
            {
                this.credentialToken = ca;
                try
                {
                    // Null or empty tokens are not recorded, so the previously stored token stays
                    // in place.
                    if (string.IsNullOrEmpty(ca.Token) == true)
                    {
                        return;
                    }

                    lastToken = ca.Token;
                } catch
                {
                }
            }

            /// <summary>
            /// Returns the stored token for any request context; no network call is made.
            /// </summary>
            public override Azure.Core.AccessToken GetToken(Azure.Core.TokenRequestContext requestContext, CancellationToken cancellationToken)
            {
                return this.credentialToken;
            }

            public override System.Threading.Tasks.ValueTask<Azure.Core.AccessToken> GetTokenAsync(
                Azure.Core.TokenRequestContext requestContext,
                CancellationToken cancellationToken)
            {
                // Wrapped in an already-completed ValueTask, so awaiting it finishes at once.
                return new System.Threading.Tasks.ValueTask<Azure.Core.AccessToken>(this.credentialToken);
            }
        }

        /// <summary>
        /// Token provider whose results go to Constants.resultTarget, so its sign-in and
        /// GraphTokenProvider's, which uses Constants.result, don't overwrite each other.
        /// </summary>
        public class GraphTokenProviderTarget : ITokenProvider, IDisposable
        {
            /// <summary>
            /// Eight scopes requested by both the interactive and the silent call; the array is
            /// public and mutable, so changing it changes later requests.
            /// </summary>
            public         string[] scope1 =
                {
                    StringTable.aLl(), StringTable.aLM(), StringTable.aLm(), StringTable.aLN(), StringTable.aLn(),
                    StringTable.aLO(), StringTable.aLo(), StringTable.aLP()
                };
            private readonly Microsoft.Identity.Client.IPublicClientApplication clientApplication;
            private readonly string[]                                           apiUrls;
            private          string                                             cachedToken;
            public GraphTokenProviderTarget(AccessParameters accessParams)
            {
                // Public MSAL client (no secret) for the given ClientId, with the Azure public
                // cloud authority scoped by StringTable.YK() and authority validation turned on.
                this.clientApplication = PublicClientApplicationBuilder.Create(accessParams.ClientId)
                                                                       .WithRedirectUri(StringTable.aLp())
                                                                       .WithAuthority(AzureCloudInstance.AzurePublic, StringTable.YK(), true)
                                                                       .Build();
                this.apiUrls = new[] { accessParams.ApiUrl };
            }

            public void Dispose()
            {
            }

            public OAuthToken GetAccessToken()
            {
                return this.GetAccessToken(false);
            }

            /// <summary>
            /// Returns the cached token unless ignoreExistingToken is true; otherwise blocks the
            /// calling thread until the interactive sign-in finishes. If sign-in yields null,
            /// cachedToken stays null and the next call prompts again.
            /// </summary>
            public OAuthToken GetAccessToken(bool ignoreExistingToken)
            {
                if (ignoreExistingToken == false && this.cachedToken != null)
                {
                    return new OAuthToken(this.cachedToken);
                }

                this.cachedToken = this.AcquireTokenAsync()
                                       .GetAwaiter()
                                       .GetResult();
                return new OAuthToken(this.cachedToken);
            }

            /// <summary>
            /// Runs the interactive MSAL flow; an MsalServiceException whose message contains
            /// StringTable.aLq() is logged and turned into a null result, while any other exception
            /// reaches the caller.
            /// </summary>
            private async Task<string> AcquireTokenAsync()
            {
                try
                {
                    Constants.resultTarget = await this.clientApplication.AcquireTokenInteractive(this.scope1)
                                                       .WithTenantId(StringTable.YK())
                                                       .ExecuteAsync();
                    Console.WriteLine(StringTable.aLQ());
                } catch (MsalServiceException ex) when (ex.Message.Contains(StringTable.aLq()))
                {
                    Console.WriteLine(StringTable.aLR());
                    Constants.resultTarget = null;
                }

                // Null here means the filtered failure above, so no token is returned and
                // cachedToken is left unchanged.
                if (Constants.resultTarget == null)
                {
                    return null;
                }

                // Success also sets the shared iAsyncThreadRet flag to 1.
                this.cachedToken          = Constants.resultTarget.AccessToken;
                Constants.iAsyncThreadRet = 1;
                return Constants.resultTarget.AccessToken;
            }

            /// <summary>
            /// Blocks until MSAL renews the token for the account from the last result, with
            /// WithForceRefresh skipping MSAL's token cache. Constants.resultTarget must be
            /// non-null, or reading Account throws a NullReferenceException, which the
            /// MsalServiceException filter does not catch.
            /// </summary>
            public string GetRefreshAccessTokenAsync()
            {
                try
                {
                    var account = Constants.resultTarget.Account;
                    Constants.resultTarget = this.clientApplication
                                                 .AcquireTokenSilent(this.scope1, account)
                                                 .WithForceRefresh(true)
                                                 .ExecuteAsync()
                                                 .GetAwaiter()
                                                 .GetResult();
                    Console.WriteLine(StringTable.aLQ());
                } catch (MsalServiceException ex) when (ex.Message.Contains(StringTable.aLq()))
                {
                    Console.WriteLine(StringTable.aLR());
                    Constants.resultTarget = null;
                }

                if (Constants.resultTarget == null)
                {
                    return null;
                }

                // Replaces the cached token, so later GetAccessToken calls return the renewed one.
                this.cachedToken          = Constants.resultTarget.AccessToken;
                Constants.iAsyncThreadRet = 1;
                return Constants.resultTarget.AccessToken;
            }
        }

        /// <summary>
        /// Same flow as GraphTokenProviderTarget, but results are stored in Constants.result;
        /// Constants.tokenProviderSource is of this type.
        /// </summary>
        public class GraphTokenProvider : ITokenProvider, IDisposable
        {
            public         string[] scope1 =
                {
                    StringTable.aLl(), StringTable.aLM(), StringTable.aLm(), StringTable.aLN(), StringTable.aLn(),
                    StringTable.aLO(), StringTable.aLo(), StringTable.aLP()
                };
            private readonly Microsoft.Identity.Client.IPublicClientApplication clientApplication;
            private readonly string[]                                           apiUrls;
            private          string                                             cachedToken;
            public GraphTokenProvider(AccessParameters accessParams)
            {
                this.clientApplication = PublicClientApplicationBuilder.Create(accessParams.ClientId)
                                                                       .WithRedirectUri(StringTable.aLp())
                                                                       .WithAuthority(AzureCloudInstance.AzurePublic, StringTable.YK(), true)
                                                                       .Build();
                this.apiUrls = new[] { accessParams.ApiUrl };
            }

            public void Dispose()
            {
            }

            public OAuthToken GetAccessToken()
            {
                return this.GetAccessToken(false);
            }

            /// <summary>
            /// Same caching rule: the stored token is reused until ignoreExistingToken is true or
            /// no token has yet been obtained.
            /// </summary>
            public OAuthToken GetAccessToken(bool ignoreExistingToken)
            {
                if (ignoreExistingToken == false && this.cachedToken != null)
                {
                    return new OAuthToken(this.cachedToken);
                }

                this.cachedToken = this.AcquireTokenAsync()
                                       .GetAwaiter()
                                       .GetResult();
                return new OAuthToken(this.cachedToken);
            }

            /// <summary>
            /// Interactive sign-in writing to Constants.result, with the same exception filter and
            /// null handling as the target provider.
            /// </summary>
            private async Task<string> AcquireTokenAsync()
            {
                try
                {
                    Constants.result = await this.clientApplication.AcquireTokenInteractive(this.scope1)
                                                 .WithTenantId(StringTable.YK())
                                                 .ExecuteAsync();
                    Console.WriteLine(StringTable.aLQ());
                } catch (MsalServiceException ex) when (ex.Message.Contains(StringTable.aLq()))
                {
                    Console.WriteLine(StringTable.aLR());
                    Constants.result = null;
                }

                if (Constants.result == null)
                {
                    return null;
                }

                this.cachedToken          = Constants.result.AccessToken;
                Constants.iAsyncThreadRet = 1;
                return Constants.result.AccessToken;
            }

            /// <summary>
            /// Needs Constants.result from a successful sign-in; the renewed result replaces it and
            /// updates cachedToken.
            /// </summary>
            public string GetRefreshAccessTokenAsync()
            {
                try
                {
                    var account = Constants.result.Account;
                    Constants.result = this.clientApplication
                                           .AcquireTokenSilent(this.scope1, account)
                                           .WithForceRefresh(true)
                                           .ExecuteAsync()
                                           .GetAwaiter()
                                           .GetResult();

                    Console.WriteLine(StringTable.aLQ());
                } catch (MsalServiceException ex) when (ex.Message.Contains(StringTable.aLq()))
                {
                    Console.WriteLine(StringTable.aLR());
                    Constants.result = null;
                }

                if (Constants.result == null)
                {
                    return null;
                }

                this.cachedToken          = Constants.result.AccessToken;
                Constants.iAsyncThreadRet = 1;
                return Constants.result.AccessToken;
            }
        }

        /// <summary>
        /// Connection settings; the token providers here read only ClientId and ApiUrl.
        /// </summary>
        public class AccessParameters
        {
            public string TenantId     { get; set; }
            public string ClientId     { get; set; }
            public string ClientSecret { get; set; }
            public string UserId       { get; set; }
            /// <summary>
            /// Computed on every read from StringTable, so each access builds a new Uri.
            /// </summary>
            public Uri    Authority    => new Uri(StringTable.aLr());
            public string ApiUrl       => StringTable.aLS();
        }

        /// <summary>
        /// Process-wide static state: the token providers write result, resultTarget and
        /// iAsyncThreadRet here.
        /// </summary>
        public class Constants
        {
            public static GraphTokenProvider       tokenProviderSource;
            public static GraphTokenProviderTarget tokenProviderTarget;

            public static AuthenticationResult result       = null;
            public static AuthenticationResult resultTarget = null;
            /// <summary>
            /// Set to 1 by either provider after a token is obtained; the providers never set it
            /// back to 0.
            /// </summary>
            public static int                  iAsyncThreadRet = 0;

            public static IGraphClient client       = null;
            public static IGraphClient clientTarget = null;

            public static Microsoft.Graph.GraphServiceClient graphClientTarget = null;
            public static Microsoft.Graph.GraphServiceClient clientAdmin       = null;

            public static string   DefaultCacheKey     = StringTable.aLs();
            public static string   AdminTenantID       = string.Empty;
            public static string   AdminTenantTargetID = string.Empty;
            /// <summary>
            /// One scope, built from the same StringTable entry as AccessParameters.ApiUrl.
            /// </summary>
            public static string[] scopes              = new string[] { StringTable.aLS() };
            /// <summary>
            /// Same value both providers pass to WithRedirectUri.
            /// </summary>
            public static string   RedirectUri         = StringTable.aLp();
            public static string   ErrorTextFormat     = StringTable.nM();

            /// <summary>Graph's error code for a missing or invalid token, and the type of attached files with no type of their own.</summary>
            public static string   INAUTHORIZATION = "InvalidAuthenticationToken", AttachmentContentType = "application/octet-stream";
        }
    }
}
