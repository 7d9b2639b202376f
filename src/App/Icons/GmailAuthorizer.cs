/*
 * Gets a Gmail API client for one user through Google's installed-app OAuth flow, asking for
 * read-only mail, label, insert and contacts scopes. The credential and its access token go back
 * through ref parameters, and the token is cached in a file data store at dataStorePath. Any
 * exception makes the method return null, and the ref values keep whatever was assigned before the
 * failure.
 */
using System.Threading;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Gmail.v1;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using Google.Apis.PeopleService.v1;

namespace App.Icons
{
    internal class GmailAuthorizer
    {
        public static GmailService AuthorizeGmail(string applicationName, string clientId, string clientSecret, string reserved1, string userName, string reserved2, string reserved3, ref string accessToken, ref UserCredential credential, string dataStorePath)
        {
            GmailService result;
            try
            {
                string[] scopes = new[]
                {
                    GmailService.Scope.GmailReadonly,
                    GmailService.Scope.GmailLabels,
                    GmailService.Scope.GmailInsert,
                    PeopleServiceService.Scope.Contacts
                };
                ClientSecrets clientSecrets = new ClientSecrets
                {
                    ClientId = clientId,
                    ClientSecret = clientSecret
                };
                // Passing true to FileDataStore makes dataStorePath a full path. The stored token
                // is keyed by userName, and .Result blocks until authorization finishes.
                credential = GoogleWebAuthorizationBroker.AuthorizeAsync(clientSecrets, scopes, userName, CancellationToken.None, new FileDataStore(dataStorePath, true), null).Result;
                // accessToken holds the token current at this moment and does not follow later
                // refreshes made inside credential.
                accessToken = credential.Token.AccessToken;
                GmailService service = new GmailService(new BaseClientService.Initializer
                {
                    HttpClientInitializer = credential,
                    ApplicationName = applicationName
                });
                result = service;
            }
            catch
            {
                result = null;
            }
            return result;
        }
    }
}
