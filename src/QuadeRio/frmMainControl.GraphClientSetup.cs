/*
 * Holds the query-parameter callbacks and TLS check used when listing contact folders, mail
 * folders, their child folders and users through the Microsoft Graph SDK. The static
 * Action<RequestConfiguration<...>> fields have the shape Kiota request builders take to configure
 * a GET call. The instance methods below have matching signatures, so they can be bound through
 * the shared Instance and stored in those fields. Every helper here sets QueryParameters.Top to
 * 25, which caps each page of a Graph folder listing at 25 entries. The fields are static, so one
 * assignment is seen by every caller in the process, and they hold null until something assigns
 * them.
 */
using System;

namespace QuadeRio
{
    /// <summary>
    /// Partial class containing helper methods from frmMainControl.cs
    /// </summary>
    public partial class frmMainControl
    {
        [System.Serializable]
        private sealed partial class GraphClientSetup
        {
            /// <summary>
            /// Single shared object, created when the type is first used; the helpers are instance
            /// methods, so turning one into a delegate needs an object, for example new
            /// Action&lt;...&gt;(Instance.SetChildFolderTop).
            /// </summary>
            public static readonly GraphClientSetup Instance = new GraphClientSetup();
            /// <summary>
            /// Has the same signature as ValidateServerCertificate, so
            /// Instance.ValidateServerCertificate can be stored here; until then it holds null.
            /// </summary>
            public static System.Net.Security.RemoteCertificateValidationCallback CertificateValidator;
            /// <summary>
            /// Configures the GET for one user's top-level contact folders; any overload taking the
            /// Users ContactFoldersRequestBuilder query type fits, whether named
            /// SetMeChildFoldersTop, LimitMeChildFoldersTop or SetChildFolderTop.
            /// </summary>
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Users.Item.ContactFolders.ContactFoldersRequestBuilder.ContactFoldersRequestBuilderGetQueryParameters>> ConfigureUserContactFolders;
            /// <summary>
            /// Same role for the signed-in account's top-level contact folders, reached through the
            /// Me request builder; only the overloads typed for the Me query parameters convert to
            /// this delegate.
            /// </summary>
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Me.ContactFolders.ContactFoldersRequestBuilder.ContactFoldersRequestBuilderGetQueryParameters>> ConfigureMeContactFolders;
            /// <summary>
            /// Second slot with the same delegate type as ConfigureUserContactFolders; the Second
            /// and Third fields share their base field's type, so any helper that fits one fits all
            /// three.
            /// </summary>
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Users.Item.ContactFolders.ContactFoldersRequestBuilder.ContactFoldersRequestBuilderGetQueryParameters>> ConfigureUserContactFoldersSecond;
            /// <summary>
            /// Second slot for the signed-in account's top-level contact-folder query.
            /// </summary>
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Me.ContactFolders.ContactFoldersRequestBuilder.ContactFoldersRequestBuilderGetQueryParameters>> ConfigureMeContactFoldersSecond;

            /// <summary>
            /// Configures the GET for the child folders of one contact folder of a given user; the
            /// ChildFolders query-parameter type differs from the top-level one, so only the
            /// ChildFolders overloads fit here.
            /// </summary>
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Users.Item.ContactFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters>> ConfigureUserChildContactFolders;
            /// <summary>
            /// Child contact folders of the signed-in account, through the Me request builder.
            /// </summary>
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Me.ContactFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters>> ConfigureMeChildContactFolders;
            /// <summary>
            /// Second slot for a user's child contact folders.
            /// </summary>
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Users.Item.ContactFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters>> ConfigureUserChildContactFoldersSecond;
            /// <summary>
            /// Second slot for the signed-in account's child contact folders.
            /// </summary>
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Me.ContactFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters>> ConfigureMeChildContactFoldersSecond;
            /// <summary>
            /// Third slot for a user's top-level contact folders.
            /// </summary>
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Users.Item.ContactFolders.ContactFoldersRequestBuilder.ContactFoldersRequestBuilderGetQueryParameters>> ConfigureUserContactFoldersThird;
            /// <summary>
            /// Third slot for the signed-in account's top-level contact folders.
            /// </summary>
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Me.ContactFolders.ContactFoldersRequestBuilder.ContactFoldersRequestBuilderGetQueryParameters>> ConfigureMeContactFoldersThird;
            /// <summary>
            /// Third slot for a user's child contact folders.
            /// </summary>
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Users.Item.ContactFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters>> ConfigureUserChildContactFoldersThird;
            /// <summary>
            /// Third slot for the signed-in account's child contact folders.
            /// </summary>
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Me.ContactFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters>> ConfigureMeChildContactFoldersThird;

            /// <summary>
            /// Mail-folder counterpart of the contact-folder fields: configures the GET for one
            /// user's top-level mail folders; the Second and Third fields below reuse this delegate
            /// type.
            /// </summary>
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Users.Item.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters>> ConfigureUserMailFolders;
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Users.Item.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters>> ConfigureUserMailFoldersSecond;
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Users.Item.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters>> ConfigureUserMailFoldersThird;
            /// <summary>
            /// Configures the GET for the child folders under one mail folder of a given user.
            /// </summary>
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Users.Item.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters>> ConfigureUserMailChildFolders;
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Users.Item.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters>> ConfigureUserMailChildFoldersSecond;
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Users.Item.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters>> ConfigureUserMailChildFoldersThird;
            /// <summary>
            /// Top-level mail folders of the signed-in account, through the Me request builder.
            /// </summary>
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Me.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters>> ConfigureMeMailFolders;
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Me.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters>> ConfigureMeMailFoldersSecond;
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Me.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters>> ConfigureMeMailFoldersThird;
            /// <summary>
            /// Child mail folders of the signed-in account.
            /// </summary>
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Me.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters>> ConfigureMeMailChildFolders;
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Me.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters>> ConfigureMeMailChildFoldersSecond;
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Me.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters>> ConfigureMeMailChildFoldersThird;

            /// <summary>
            /// Configures the GET on the users collection; no helper in this class takes
            /// UsersRequestBuilderGetQueryParameters, so none of them converts to this delegate
            /// type.
            /// </summary>
            public static System.Action <
                        Microsoft.Kiota.Abstractions.RequestConfiguration <
                            Microsoft.Graph.Users.UsersRequestBuilder.UsersRequestBuilderGetQueryParameters>> ConfigureUsers;

            /// <summary>
            /// Matches RemoteCertificateValidationCallback; sender, certificate and chain are not
            /// inspected, only the combined error flags decide the result.
            /// </summary>
            internal bool ValidateServerCertificate(
                                                    object sender,
                                                    System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                                                    System.Security.Cryptography.X509Certificates.X509Chain chain,
                                                    System.Net.Security.SslPolicyErrors sslPolicyErrors)
            {
                // Accepts the server only when the TLS stack reported no policy error; a host-name
                // mismatch (RemoteCertificateNameMismatch) or an untrusted chain
                // (RemoteCertificateChainErrors) makes the flags non-zero, the method returns
                // false and the handshake is rejected.
                return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
            }

            /// <summary>
            /// Overload for a user's top-level contact-folder query; with Top at 25, a user with 60
            /// contact folders gets 25 in the first response and the rest through next-page links,
            /// 25 and then 10.
            /// </summary>
            internal void SetMeChildFoldersTop(
                          Microsoft.Kiota.Abstractions.RequestConfiguration <
                              Microsoft.Graph.Users.Item.ContactFolders.ContactFoldersRequestBuilder.ContactFoldersRequestBuilderGetQueryParameters> config)
            {
                // Top is int?; assigning a value adds $top=25 to the request URL, while leaving it
                // null omits the parameter and lets the service pick the page size.
                config.QueryParameters.Top = new int?(25);
            }

            /// <summary>
            /// Same 25-entry cap for the signed-in account's contact folders; C# picks this
            /// overload from the Me query-parameter type when the method group is converted to a
            /// delegate.
            /// </summary>
            internal void SetMeChildFoldersTop(
                          Microsoft.Kiota.Abstractions.RequestConfiguration <
                              Microsoft.Graph.Me.ContactFolders.ContactFoldersRequestBuilder.ContactFoldersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = new int?(25);
            }

            /// <summary>
            /// Sets the same value as the SetMeChildFoldersTop overload for this type, so binding
            /// either name produces the same request.
            /// </summary>
            internal void LimitMeChildFoldersTop(
                          Microsoft.Kiota.Abstractions.RequestConfiguration <
                              Microsoft.Graph.Users.Item.ContactFolders.ContactFoldersRequestBuilder.ContactFoldersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = new int?(25);
            }

            /// <summary>
            /// Same as the SetMeChildFoldersTop overload for the Me contact-folder type.
            /// </summary>
            internal void LimitMeChildFoldersTop(
                          Microsoft.Kiota.Abstractions.RequestConfiguration <
                              Microsoft.Graph.Me.ContactFolders.ContactFoldersRequestBuilder.ContactFoldersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = new int?(25);
            }

            /// <summary>
            /// Overload for a user's child contact folders: a contact folder with 30 subfolders
            /// comes back as 25, then 5 on the next page.
            /// </summary>
            internal void SetMeChildFoldersTop(
                          Microsoft.Kiota.Abstractions.RequestConfiguration <
                              Microsoft.Graph.Users.Item.ContactFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = new int?(25);
            }

            /// <summary>
            /// Caps the signed-in account's child contact folders at 25 per page.
            /// </summary>
            internal void SetMeChildFoldersTop(
                          Microsoft.Kiota.Abstractions.RequestConfiguration <
                              Microsoft.Graph.Me.ContactFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = new int?(25);
            }

            /// <summary>
            /// Same effect as the SetMeChildFoldersTop overload taking this child-folder type.
            /// </summary>
            internal void LimitMeChildFoldersTop(
                          Microsoft.Kiota.Abstractions.RequestConfiguration <
                              Microsoft.Graph.Users.Item.ContactFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = new int?(25);
            }

            /// <summary>
            /// Same effect as the SetMeChildFoldersTop overload for the Me child-folder type.
            /// </summary>
            internal void LimitMeChildFoldersTop(
                          Microsoft.Kiota.Abstractions.RequestConfiguration <
                              Microsoft.Graph.Me.ContactFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = new int?(25);
            }

            /// <summary>
            /// SetChildFolderTop has an overload for each of the four contact-folder query types
            /// (user or Me, top-level or child), and each one sets Top to 25.
            /// </summary>
            internal void SetChildFolderTop(
                          Microsoft.Kiota.Abstractions.RequestConfiguration <
                              Microsoft.Graph.Users.Item.ContactFolders.ContactFoldersRequestBuilder.ContactFoldersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = new int?(25);
            }

            /// <summary>
            /// Variant for the Me top-level contact-folder query.
            /// </summary>
            internal void SetChildFolderTop(
                          Microsoft.Kiota.Abstractions.RequestConfiguration <
                              Microsoft.Graph.Me.ContactFolders.ContactFoldersRequestBuilder.ContactFoldersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = new int?(25);
            }

            /// <summary>
            /// Variant for a user's child contact folders.
            /// </summary>
            internal void SetChildFolderTop(
                          Microsoft.Kiota.Abstractions.RequestConfiguration <
                              Microsoft.Graph.Users.Item.ContactFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = new int?(25);
            }

            /// <summary>
            /// Variant for the signed-in account's child contact folders.
            /// </summary>
            internal void SetChildFolderTop(
                          Microsoft.Kiota.Abstractions.RequestConfiguration <
                              Microsoft.Graph.Me.ContactFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = new int?(25);
            }

            /// <summary>
            /// Mail-folder overloads start here; this one caps a user's top-level mail folders at
            /// 25 per page, so 40 folders arrive as 25 and 15.
            /// </summary>
            internal void SetMeChildFoldersTop(
                          Microsoft.Kiota.Abstractions.RequestConfiguration <
                              Microsoft.Graph.Users.Item.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = new int?(25);
            }

            /// <summary>
            /// Caps the signed-in account's top-level mail folders at 25 per page.
            /// </summary>
            internal void SetMeChildFoldersTop(
                          Microsoft.Kiota.Abstractions.RequestConfiguration <
                              Microsoft.Graph.Me.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = new int?(25);
            }

            /// <summary>
            /// Same value as the SetMeChildFoldersTop overload for a user's mail folders.
            /// </summary>
            internal void LimitMeChildFoldersTop(
                          Microsoft.Kiota.Abstractions.RequestConfiguration <
                              Microsoft.Graph.Users.Item.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = new int?(25);
            }

            /// <summary>
            /// Same value as the SetMeChildFoldersTop overload for the Me mail folders.
            /// </summary>
            internal void LimitMeChildFoldersTop(
                          Microsoft.Kiota.Abstractions.RequestConfiguration <
                              Microsoft.Graph.Me.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = new int?(25);
            }

            /// <summary>
            /// Caps the child folders of one of a user's mail folders at 25 per page.
            /// </summary>
            internal void SetMeChildFoldersTop(
                          Microsoft.Kiota.Abstractions.RequestConfiguration <
                              Microsoft.Graph.Users.Item.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = new int?(25);
            }

            /// <summary>
            /// Caps the child folders of one of the signed-in account's mail folders at 25 per
            /// page.
            /// </summary>
            internal void SetMeChildFoldersTop(
                          Microsoft.Kiota.Abstractions.RequestConfiguration <
                              Microsoft.Graph.Me.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = new int?(25);
            }

            /// <summary>
            /// Same value as the SetMeChildFoldersTop overload for a user's child mail folders.
            /// </summary>
            internal void LimitMeChildFoldersTop(
                          Microsoft.Kiota.Abstractions.RequestConfiguration <
                              Microsoft.Graph.Users.Item.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = new int?(25);
            }

            /// <summary>
            /// Same value as the SetMeChildFoldersTop overload for the Me child mail folders.
            /// </summary>
            internal void LimitMeChildFoldersTop(
                          Microsoft.Kiota.Abstractions.RequestConfiguration <
                              Microsoft.Graph.Me.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = new int?(25);
            }
        }
    }
}
