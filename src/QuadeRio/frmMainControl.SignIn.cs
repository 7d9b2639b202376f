/*
 * Runs the sign-in to the form's target mailbox and the Graph calls that depend on it, written as
 * explicit IAsyncStateMachine structs whose State field records which awaited call to resume.
 * SignInStateMachine checks the typed address and then connects in one of three ways: through
 * Exchange Web Services with a password or an interactive Microsoft token, through an admin tenant
 * whose users are listed with Microsoft Graph, or through a Graph target built from the tenant
 * credentials. CountFolderStateMachine reads a mail folder's item count, and on recognised errors
 * it renews the connection and tries once more. InitGraphClientStateMachine rebuilds the shared
 * Graph client from a fresh tenant token. The machines share connection objects through static
 * fields on Constants and report problems through the form's logging, message boxes and ResetForm.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Graph;
using Microsoft.Win32;
using App.Icons;
using App.Strings;

namespace QuadeRio
{
    public partial class frmMainControl : System.Windows.Forms.Form
    {
        private partial struct ContactImportStateMachine : IAsyncStateMachine
        {
            /// <summary>
            /// Gives the builder the boxed copy of this struct, so continuations resume that copy
            /// and not a stale value.
            /// </summary>
            [DebuggerHidden]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine asyncStateMachine)
            {
                this.Builder.SetStateMachine(asyncStateMachine);
            }
        }

        public delegate void CloseDelagate();

        private delegate void StatusMessageHandler(string message, bool flag);
        private delegate void IndexHandler(int index);
        private delegate void CountHandler(int count);
        private delegate void CompletedHandler();
        private delegate void RefreshHandler();
        private delegate void TextHandler(string text);
        private delegate void ResetHandler();
        private delegate void ProgressUpdateCallback(int value);
        private delegate void AccountStatusCallback(string account, string status, int code);
        private delegate void ActivateCallback();
        private delegate void LevelHandler(int level);
        private delegate void StartHandler();
        private delegate void StartFolderWorkerInvoker();

        /// <summary>
        /// Produces a folder's TotalItemCount. Any State outside 0 to 3 starts a fresh run. States
        /// 0 and 1 mean the first request is pending, 2 and 3 mean the single retry is pending, and
        /// -2 means finished. The result is 0 when the request fails, when token renewal is
        /// refused, or when the retry also fails.
        /// </summary>
        private struct CountFolderStateMachine : IAsyncStateMachine
        {
            public int State;
            public AsyncTaskMethodBuilder<int> CountBuilder;
            public frmMainControl Owner;
            public GraphServiceClient GraphClient;
            public string UserId4;
            public string FolderId;
            public string StatusLabel;
            /// <summary>
            /// Used only by own-mailbox recovery, to log the client on again and to set the shared
            /// target's ResourceId.
            /// </summary>
            public string ResourceId;

            /// <summary>
            /// Stays 0 unless a request succeeds, which is why every failure path ends with a count
            /// of 0.
            /// </summary>
            private int TotalCount;
            /// <summary>
            /// CaughtException and ExceptionState carry the first failure out of the inner catch,
            /// so the recovery work runs outside that handler.
            /// </summary>
            private object CaughtException;
            private int ExceptionState;
            /// <summary>
            /// Holds the pending request between suspension and resumption, and is reset to default
            /// once it is taken back.
            /// </summary>
            private TaskAwaiter<Microsoft.Graph.Models.MailFolder> FolderAwaiter;

            /// <summary>
            /// In admin mode the folder is addressed under Users[UserId4]; otherwise it is
            /// addressed under Me, the account behind GraphClient.
            /// </summary>
            private TaskAwaiter<Microsoft.Graph.Models.MailFolder> RequestFolder(bool admin)
            {
                if (admin)
                {
                    return this.GraphClient.Users[this.UserId4].MailFolders[this.FolderId].GetAsync(null, default(CancellationToken)).GetAwaiter();
                }
                return this.GraphClient.Me.MailFolders[this.FolderId].GetAsync(null, default(CancellationToken)).GetAwaiter();
            }

            void IAsyncStateMachine.MoveNext()
            {
                int state = this.State;
                frmMainControl owner = this.Owner;
                int result;
                try
                {
                    // In states 2 and 3 the retry request was pending, so resumption skips error
                    // handling and goes straight to the retry block.
                    bool retry = state == 2 || state == 3;
                    bool gaveUp = false;
                    if (!retry)
                    {
                        // Only a fresh run resets the counters, because resuming from 0 or 1 must
                        // keep them.
                        if (state != 0 && state != 1)
                        {
                            this.TotalCount = 0;
                            this.ExceptionState = 0;
                        }
                        try
                        {
                            TaskAwaiter<Microsoft.Graph.Models.MailFolder> taskAwaiter;
                            if (state == 0 || state == 1)
                            {
                                // Takes back the stored awaiter and marks the machine running
                                // before GetResult, so a throw lands in the catch below.
                                taskAwaiter = this.FolderAwaiter;
                                this.FolderAwaiter = default(TaskAwaiter<Microsoft.Graph.Models.MailFolder>);
                                state = -1;
                                this.State = state;
                            }
                            else
                            {
                                bool admin = owner.AdminModeCheckBox.Checked;
                                taskAwaiter = this.RequestFolder(admin);
                                if (!taskAwaiter.IsCompleted)
                                {
                                    // States 0 and 1 only record which mode issued the request;
                                    // both resume the same way, through the stored awaiter.
                                    this.State = admin ? 0 : 1;
                                    this.FolderAwaiter = taskAwaiter;
                                    // The builder calls MoveNext again when the request completes.
                                    // Returning here leaves the count task incomplete.
                                    this.CountBuilder.AwaitUnsafeOnCompleted(ref taskAwaiter, ref this);
                                    return;
                                }
                            }
                            // A null TotalItemCount makes .Value throw InvalidOperationException,
                            // which is handled like a failed request.
                            this.TotalCount = taskAwaiter.GetResult().TotalItemCount.Value;
                        }
                        catch (Exception value)
                        {
                            this.CaughtException = value;
                            this.ExceptionState = 1;
                        }
                        if (this.ExceptionState == 1)
                        {
                            Exception ex = (Exception)this.CaughtException;
                            string text = string.Format(Constants.ErrorTextFormat, ex);
                            owner.LogMigrationError(StringTable.aP() + text + StringTable.alv(), this.StatusLabel);
                            // Only messages that contain one of seven StringTable fragments lead
                            // to reconnecting. Any other failure falls through with retry false
                            // and returns TotalCount, which is still 0.
                            if (ex.Message.IndexOf(StringTable.ne(), 0) != -1 || ex.Message.IndexOf(StringTable.nF(), 0) != -1 || ex.Message.IndexOf(StringTable.nf(), 0) != -1 || ex.Message.IndexOf(StringTable.nG(), 0) != -1 || ex.Message.IndexOf(StringTable.ng(), 0) != -1 || ex.Message.IndexOf(StringTable.nH(), 0) != -1 || ex.Message.IndexOf(StringTable.nh(), 0) != -1)
                            {
                                if (owner.AdminModeCheckBox.Checked)
                                {
                                    // If the admin token cannot be renewed, the failure is logged
                                    // again and the result is forced to 0 without a retry.
                                    if (owner.RefreshAdminTargetTok())
                                    {
                                        retry = true;
                                    }
                                    else
                                    {
                                        owner.LogMigrationError(StringTable.alW(), this.StatusLabel);
                                        gaveUp = true;
                                    }
                                }
                                else
                                {
                                    // Repeats ConnectTarget's connection steps for this
                                    // ResourceId, then points both the shared target and this
                                    // machine's GraphClient at the new client so the retry uses
                                    // it.
                                    owner.LogOnToClient(this.ResourceId);
                                    Constants.clientTarget.ResourceId = this.ResourceId;
                                    Constants.clientTarget.ListFolders();
                                    Constants.graphClientTarget = NewGraphClient(Constants.resultTarget.AccessToken);
                                    this.GraphClient = Constants.graphClientTarget;
                                    retry = true;
                                }
                            }
                        }
                    }
                    if (gaveUp)
                    {
                        result = 0;
                    }
                    else
                    {
                        // retry is true either after a recovery above or on resumption in state 2
                        // or 3.
                        if (retry)
                        {
                            try
                            {
                                TaskAwaiter<Microsoft.Graph.Models.MailFolder> taskAwaiter;
                                if (state == 2 || state == 3)
                                {
                                    taskAwaiter = this.FolderAwaiter;
                                    this.FolderAwaiter = default(TaskAwaiter<Microsoft.Graph.Models.MailFolder>);
                                    state = -1;
                                    this.State = state;
                                }
                                else
                                {
                                    // The admin flag is read again here, so the retry follows the
                                    // checkbox as it is now and not as it was at the first
                                    // request.
                                    bool admin = owner.AdminModeCheckBox.Checked;
                                    taskAwaiter = this.RequestFolder(admin);
                                    if (!taskAwaiter.IsCompleted)
                                    {
                                        this.State = admin ? 2 : 3;
                                        this.FolderAwaiter = taskAwaiter;
                                        this.CountBuilder.AwaitUnsafeOnCompleted(ref taskAwaiter, ref this);
                                        return;
                                    }
                                }
                                this.TotalCount = taskAwaiter.GetResult().TotalItemCount.Value;
                            }
                            catch (Exception ex2)
                            {
                                // A second failure is logged with a different suffix and is not
                                // retried, so TotalCount stays 0.
                                string text2 = string.Format(Constants.ErrorTextFormat, ex2);
                                owner.LogMigrationError(StringTable.aP() + text2 + StringTable.alw(), this.StatusLabel);
                            }
                        }
                        // Drops the stored exception so the finished machine keeps no reference to
                        // it.
                        this.CaughtException = null;
                        result = this.TotalCount;
                    }
                }
                catch (Exception exception)
                {
                    // Exceptions raised outside the handled blocks, such as from LogMigrationError
                    // or the recovery calls, fault the returned task.
                    this.State = -2;
                    this.CountBuilder.SetException(exception);
                    return;
                }
                this.State = -2;
                this.CountBuilder.SetResult(result);
            }

            [DebuggerHidden]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine asyncStateMachine)
            {
                this.CountBuilder.SetStateMachine(asyncStateMachine);
            }
        }

        /// <summary>
        /// Runs sign-in as an async void operation. State 0 means ConnectExchange is awaiting an
        /// interactive token, 1 means ConnectAdminTenant is awaiting a tenant token, and any other
        /// value starts fresh by checking input and picking a path. Most failures are shown to the
        /// user and end with ResetForm instead of reaching the builder.
        /// </summary>
        private struct SignInStateMachine : IAsyncStateMachine
        {
            /// <summary>
            /// Return codes of the helper methods, separate from State. Continue lets MoveNext call
            /// owner.bV(), Finished skips that call, and Suspended means an await is pending and
            /// MoveNext must return at once.
            /// </summary>
            private const int Continue = 0;
            private const int Finished = 1;
            private const int Suspended = 2;

            public int State;

            public AsyncVoidMethodBuilder Builder;

            public frmMainControl Owner;

            /// <summary>
            /// Password credential for plan codes other than 29. ConnectExchange clears it only on
            /// its continuing path.
            /// </summary>
            private NetworkCredential Credential;

            /// <summary>
            /// Holds the public client app while its interactive token is pending, and is then
            /// moved to owner.ClientApplication.
            /// </summary>
            private Microsoft.Identity.Client.IPublicClientApplication ClientApp;

            private TaskAwaiter<Microsoft.Identity.Client.AuthenticationResult> AuthAwaiter;

            void IAsyncStateMachine.MoveNext()
            {
                int state = this.State;
                frmMainControl owner = this.Owner;
                try
                {
                    try
                    {
                        // A blank address is rejected only on a fresh start and only for plan
                        // codes 27 and 29, and plan 27 shows its own message.
                        if (state != 0 && state != 1 && (owner.planCode == 27 || owner.planCode == 29) && owner.EmailTextBox.Text.Trim() == string.Empty)
                        {
                            string text = StringTable.aMD();
                            if (owner.planCode == 27)
                            {
                                text = StringTable.aMd();
                            }
                            MessageBoxButtons buttons = MessageBoxButtons.OK;
                            MessageBox.Show(text, owner.strMessageBoxCaption, buttons, MessageBoxIcon.Exclamation);
                            owner.ResetForm();
                        }
                        else
                        {
                            int step = Continue;
                            try
                            {
                                // Resumption goes straight back into the helper that suspended,
                                // passing the state so that helper takes its stored awaiter.
                                if (state == 0)
                                {
                                    step = this.ConnectExchange(owner, state);
                                }
                                else if (state == 1)
                                {
                                    step = this.ConnectAdminTenant(owner, state);
                                }
                                else
                                {
                                    step = this.CheckAccount(owner);
                                    if (step == Continue)
                                    {
                                        // Path order: without IsGraphPlan() the mailbox is reached through
                                        // EWS. With it, admin mode under plan 29 loads the
                                        // tenant's users, and every other case connects the Graph
                                        // target.
                                        if (!owner.IsGraphPlan())
                                        {
                                            step = this.ConnectExchange(owner, state);
                                        }
                                        else if (owner.IsGraphPlan() && owner.AdminModeCheckBox.Checked && owner.planCode == 29)
                                        {
                                            step = this.ConnectAdminTenant(owner, state);
                                        }
                                        else
                                        {
                                            step = this.ConnectTarget(owner);
                                        }
                                    }
                                }
                                // Returning without SetResult keeps the operation pending until
                                // the builder calls MoveNext again with State 0 or 1.
                                if (step == Suspended)
                                {
                                    return;
                                }
                            }
                            catch (Exception ex3)
                            {
                                // A helper's exception is reported and ends sign-in only while no
                                // Exchange client exists. Otherwise step keeps its last value,
                                // Continue, and owner.bV() still runs.
                                if (owner.Client == null)
                                {
                                    owner.A(ex3, StringTable.aMR());
                                    owner.ResetForm();
                                    step = Finished;
                                }
                            }
                            if (step != Finished)
                            {
                                owner.bV();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Exceptions from the handling above, including from ResetForm or
                        // owner.bV(), end here with a general message and another reset.
                        string text12 = StringTable.zz();
                        MessageBoxButtons buttons3 = MessageBoxButtons.OK;
                        MessageBox.Show(text12, owner.strMessageBoxCaption, buttons3, MessageBoxIcon.Exclamation);
                        owner.ResetForm();
                    }
                }
                catch (Exception exception)
                {
                    // Only an exception thrown inside the handler above reaches the builder.
                    this.State = -2;
                    this.Builder.SetException(exception);
                    return;
                }
                this.State = -2;
                this.Builder.SetResult();
            }

            /// <summary>
            /// For plan codes 27 and 29, when IsGraphPlan() holds outside admin mode, checks the typed
            /// address. It then starts the user list or the status display. Returns Finished after
            /// showing a message and resetting the form.
            /// </summary>
            private int CheckAccount(frmMainControl owner)
            {
                if ((owner.planCode == 27 || owner.planCode == 29) && owner.IsGraphPlan() && !owner.AdminModeCheckBox.Checked)
                {
                    string text2 = owner.EmailTextBox.Text;
                    if (text2.Contains(StringTable.aLa()))
                    {
                        // The domain keeps the '@': with '@' at index 4, Substring(4) takes the
                        // '@' and everything after it. If the Contains check passes but no '@' is
                        // found, EmailDomain is left unchanged.
                        int num = text2.IndexOf('@');
                        if (num != -1)
                        {
                            owner.EmailDomain = text2.Substring(num);
                        }
                    }
                    else
                    {
                        string text3 = StringTable.aME();
                        MessageBoxButtons buttons2 = MessageBoxButtons.OK;
                        MessageBox.Show(text3, owner.strMessageBoxCaption, buttons2, MessageBoxIcon.Exclamation);
                        owner.ResetForm();
                        return Finished;
                    }
                }
                // This runs for every plan once the address check passes, before any connection is
                // attempted.
                if (owner.AdminModeCheckBox.Checked)
                {
                    owner.LoadSearchUsers(0);
                }
                else
                {
                    owner.ForwardAccountStatus(-1);
                }
                return Continue;
            }

            /// <summary>
            /// Wraps the token for Aspose OAuth use and moves the client app to the form, clearing
            /// the field. GetResult rethrows an authentication failure into MoveNext.
            /// </summary>
            private void ApplyInteractiveToken(frmMainControl owner, TaskAwaiter<Microsoft.Identity.Client.AuthenticationResult> taskAwaiter)
            {
                string accessToken = taskAwaiter.GetResult().AccessToken;
                owner.OAuthCredential = new Aspose.Email.Clients.OAuthNetworkCredential(accessToken);
                owner.ClientApplication = this.ClientApp;
                this.ClientApp = null;
            }

            /// <summary>
            /// Connects the mailbox through EWS. With state 0 it resumes after the interactive
            /// token. Otherwise plan 29 acquires a token interactively and may suspend, and other
            /// plans build a password credential from the text boxes.
            /// </summary>
            private int ConnectExchange(frmMainControl owner, int state)
            {
                if (state == 0)
                {
                    TaskAwaiter<Microsoft.Identity.Client.AuthenticationResult> taskAwaiter = this.AuthAwaiter;
                    this.AuthAwaiter = default(TaskAwaiter<Microsoft.Identity.Client.AuthenticationResult>);
                    this.State = -1;
                    this.ApplyInteractiveToken(owner, taskAwaiter);
                }
                else
                {
                    this.Credential = null;
                    if (owner.planCode == 29)
                    {
                        // TLS 1.2 is forced unless the process already uses the system default
                        // protocol.
                        if (ServicePointManager.SecurityProtocol != SecurityProtocolType.SystemDefault)
                        {
                            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                        }
                        this.ClientApp = Microsoft.Identity.Client.PublicClientApplicationBuilder.Create(owner.ClientId2).WithRedirectUri(StringTable.aMe()).WithAuthority(Microsoft.Identity.Client.AzureCloudInstance.AzurePublic, StringTable.YK(), true).Build();
                        TaskAwaiter<Microsoft.Identity.Client.AuthenticationResult> taskAwaiter = this.ClientApp.AcquireTokenInteractive(new string[]
                        {
                            StringTable.Nh()
                        }).ExecuteAsync().GetAwaiter();
                        if (!taskAwaiter.IsCompleted)
                        {
                            // State 0 marks this await, so MoveNext calls ConnectExchange again
                            // and it continues in the top branch.
                            this.State = 0;
                            this.AuthAwaiter = taskAwaiter;
                            this.Builder.AwaitUnsafeOnCompleted(ref taskAwaiter, ref this);
                            return Suspended;
                        }
                        this.ApplyInteractiveToken(owner, taskAwaiter);
                    }
                    else
                    {
                        this.Credential = new NetworkCredential(owner.EmailTextBox.Text, owner.PasswordTextBox.Text, StringTable.Eb());
                    }
                }
                // Candidate service URLs are tried in list order. The first one for which
                // GetEWSClient does not throw becomes owner.Client and ServiceUrl, and a candidate
                // that throws is skipped silently.
                List<string> list = new List<string>();
                list.Add(StringTable.cK());
                list.Add(StringTable.aMF());
                list.Add(StringTable.aMf());
                list.Add(StringTable.aMG());
                list.Add(StringTable.aMg());
                list.Add(StringTable.aMH());
                for (int i = 0; i < list.Count; i++)
                {
                    try
                    {
                        if (owner.planCode == 29)
                        {
                            owner.Client = Aspose.Email.Clients.Exchange.WebService.EWSClient.GetEWSClient(list[i], owner.OAuthCredential);
                        }
                        else
                        {
                            owner.Client = Aspose.Email.Clients.Exchange.WebService.EWSClient.GetEWSClient(list[i], this.Credential);
                        }
                        owner.ServiceUrl = list[i];
                        break;
                    }
                    catch
                    {
                    }
                }
                if (owner.Client != null)
                {
                    owner.Client.UseSlashAsFolderSeparator = true;
                }
                // With no client, the user is told, the form is reset, and returning Finished
                // keeps owner.bV() from running.
                if (owner.Client == null)
                {
                    FileLogger.WriteLine(StringTable.aMh());
                    owner.A(StringTable.aMI() + Environment.NewLine + Environment.NewLine + StringTable.aMi(), MessageBoxIcon.Exclamation);
                    owner.ResetForm();
                    return Finished;
                }
                // GetMailboxInfo has no local handler, so a failure here reaches MoveNext. There
                // it is not reported, because owner.Client is set, and owner.bV() still runs.
                owner.ShowMailboxInfo(owner.Client.GetMailboxInfo(owner.EmailTextBox.Text));
                owner.MailboxInfo = owner.GetResolvedMailbox();
                // In admin mode a successful mailbox listing ends sign-in here. If GetMailboxes
                // throws, the error is dropped and sign-in continues as for a single mailbox, with
                // MailboxesLoaded left unchanged.
                if (owner.AdminModeCheckBox.Checked)
                {
                    try
                    {
                        owner.Mailboxes = owner.Client.GetMailboxes();
                        owner.MailboxesLoaded = true;
                        owner.LoadSearchUsers(1);
                        return Finished;
                    }
                    catch
                    {
                    }
                }
                else
                {
                    owner.MailboxesLoaded = false;
                }
                this.Credential = null;
                return Continue;
            }

            /// <summary>
            /// Signs in to an admin tenant and loads its users into the parallel lists
            /// DisplayNames, MailAddresses and UserIds. A fresh call looks for the tenant ID in the
            /// current user's registry and runs an external registration program when none is found
            /// or it cannot be used. It then requests a token and may suspend with State 1. It
            /// always returns Finished or Suspended.
            /// </summary>
            private int ConnectAdminTenant(frmMainControl owner, int state)
            {
                try
                {
                    TaskAwaiter<Microsoft.Identity.Client.AuthenticationResult> taskAwaiter;
                    if (state != 1)
                    {
                        // The lists and tenant ID are reset only on a fresh call, so a resumed
                        // call adds users to lists that this call has already cleared.
                        owner.DisplayNames.Clear();
                        owner.MailAddresses.Clear();
                        owner.UserIds.Clear();
                        Constants.AdminTenantTargetID = string.Empty;
                        // The key name combines StringTable parts with the typed address, so each
                        // typed address has its own stored tenant ID.
                        string name = StringTable.aMJ() + StringTable.BQ() + owner.EmailTextBox.Text;
                        RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(name);
                        if (registryKey != null)
                        {
                            try
                            {
                                object value = registryKey.GetValue(StringTable.aMj());
                                if (value != null && value.ToString() != StringTable.Eb())
                                {
                                    Constants.AdminTenantTargetID = value.ToString();
                                }
                            }
                            catch
                            {
                            }
                        }
                        bool flag = false;
                        if (Constants.AdminTenantTargetID != string.Empty)
                        {
                            try
                            {
                                string requestUriString = Constants.DefaultCacheKey + Constants.AdminTenantTargetID;
                                // The built app is thrown away. Building it only tests that the
                                // authority and app settings are accepted, and any throw sends the
                                // flow to the registration program.
                                Microsoft.Identity.Client.ConfidentialClientApplicationBuilder.Create(owner.AppRegistration.ClientId).WithAuthority(new Uri(requestUriString), true).WithRedirectUri(Constants.RedirectUri).WithClientSecret(owner.AppRegistration.ClientSecret).Build();
                                flag = true;
                            }
                            catch
                            {
                                flag = false;
                            }
                        }
                        if (!flag)
                        {
                            string text4 = StringTable.aMK();
                            string text5 = string.Empty;
                            string text6 = owner.strRegisteredEmailAddress;
                            // With no registered address, or in demo mode, a StringTable value
                            // replaces both the query value and the program argument.
                            if (owner.strRegisteredEmailAddress == string.Empty || owner.blDemo)
                            {
                                text5 = StringTable.aMk();
                                text6 = text5;
                            }
                            else
                            {
                                text5 = owner.strRegisteredEmailAddress;
                            }
                            string str2 = text4;
                            string str3 = StringTable.aML();
                            // Both addresses are escaped with Uri.EscapeDataString before they are
                            // joined into the text9 query string.
                            string text7 = Uri.EscapeDataString(text5);
                            string str4 = StringTable.aMl();
                            string text8 = Uri.EscapeDataString(owner.EmailTextBox.Text);
                            string text9 = str2 + str3 + text7 + str4 + text8;
                            try
                            {
                                string fileName = owner.strInstallationPath + StringTable.BQ() + StringTable.aAs();
                                System.Diagnostics.Process process = new System.Diagnostics.Process();
                                process.StartInfo.FileName = fileName;
                                process.StartInfo.Arguments = StringTable.aMM() + StringTable.aP() + text9 + StringTable.aP() + text6 + StringTable.aP() + owner.EmailTextBox.Text;
                                process.Start();
                                // The form waits for the program to exit. Only exit code 0 leads
                                // to reading the registry value again, and a failure to start the
                                // program is ignored.
                                process.WaitForExit();
                                if (process.ExitCode == 0)
                                {
                                    registryKey = Registry.CurrentUser.OpenSubKey(name);
                                    if (registryKey != null)
                                    {
                                        try
                                        {
                                            object value2 = registryKey.GetValue(StringTable.aMj());
                                            if (value2 != null && value2.ToString() != StringTable.Eb())
                                            {
                                                Constants.AdminTenantTargetID = value2.ToString();
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                            // Brings the form forward after the external program, whether or not
                            // it succeeded.
                            owner.ActivateWindow();
                        }
                        string text10 = Constants.DefaultCacheKey + Constants.AdminTenantTargetID;
                        taskAwaiter = owner.GetAccessToken(text10).GetAwaiter();
                        if (!taskAwaiter.IsCompleted)
                        {
                            // State 1 makes MoveNext call back into this method, which then goes
                            // straight to the stored awaiter.
                            this.State = 1;
                            this.AuthAwaiter = taskAwaiter;
                            this.Builder.AwaitUnsafeOnCompleted(ref taskAwaiter, ref this);
                            return Suspended;
                        }
                    }
                    else
                    {
                        taskAwaiter = this.AuthAwaiter;
                        this.AuthAwaiter = default(TaskAwaiter<Microsoft.Identity.Client.AuthenticationResult>);
                        this.State = -1;
                    }
                    Constants.graphClientTarget = NewGraphClient(taskAwaiter.GetResult().AccessToken);
                    // The request configuration delegate is created once and cached in
                    // GraphClientSetup.ConfigureUsers. Because .Result is used, a failure arrives
                    // wrapped in AggregateException.
                    Microsoft.Graph.Models.UserCollectionResponse result = Constants.graphClientTarget.Users.GetAsync(GraphClientSetup.ConfigureUsers ?? (GraphClientSetup.ConfigureUsers = new Action<Microsoft.Kiota.Abstractions.RequestConfiguration<Microsoft.Graph.Users.UsersRequestBuilder.UsersRequestBuilderGetQueryParameters>>(GraphClientSetup.Instance.SetMeChildFoldersTop)), default(CancellationToken)).Result;
                    // Pages are followed through OdataNextLink until a page has no next link or no
                    // Value.
                    while (result.Value != null)
                    {
                        foreach (Microsoft.Graph.Models.User user in result.Value)
                        {
                            try
                            {
                                // Users without mail and addresses already listed are skipped. All
                                // three lists grow together, so index i refers to the same user in
                                // each, and a null display name is stored as StringTable.Eb().
                                if (user.Mail != null && !owner.MailAddresses.Contains(user.Mail))
                                {
                                    if (user.DisplayName == null)
                                    {
                                        owner.DisplayNames.Add(StringTable.Eb());
                                    }
                                    else
                                    {
                                        owner.DisplayNames.Add(user.DisplayName);
                                    }
                                    owner.MailAddresses.Add(user.Mail);
                                    owner.UserIds.Add(user.Id);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        if (string.IsNullOrEmpty(result.OdataNextLink))
                        {
                            break;
                        }
                        result = Constants.graphClientTarget.Users.WithUrl(result.OdataNextLink).GetAsync(null, default(CancellationToken)).Result;
                    }
                    FileLogger.WriteLine(StringTable.aMm() + owner.MailAddresses.Count.ToString() + StringTable.aMN());
                    // An empty user list only shows an information message; sign-in still marks
                    // mailboxes loaded and opens the user search.
                    if (owner.MailAddresses.Count == 0)
                    {
                        owner.A(StringTable.aMn() + Environment.NewLine + Environment.NewLine + StringTable.aMO() + Environment.NewLine + Environment.NewLine + StringTable.aMo(), MessageBoxIcon.Asterisk);
                    }
                    owner.MailboxesLoaded = true;
                    owner.LoadSearchUsers(1);
                    return Finished;
                }
                catch (Exception ex)
                {
                    // Unwrapping to the innermost exception logs and shows the root cause instead
                    // of the AggregateException wrapper from .Result.
                    while (ex.InnerException != null)
                    {
                        ex = ex.InnerException;
                    }
                    FileLogger.WriteLine(StringTable.aMP() + ex.GetType().Name + StringTable.Ce() + ex.Message);
                    string text11 = ex.Message;
                    // Messages longer than 400 characters are cut to their first 400 plus a
                    // StringTable suffix, so a 1000-character message shows 400.
                    if (text11 != null && text11.Length > 400)
                    {
                        text11 = text11.Substring(0, 400) + StringTable.aK();
                    }
                    owner.A(StringTable.aMp() + Environment.NewLine + Environment.NewLine + text11 + Environment.NewLine + Environment.NewLine + StringTable.aMQ() + Environment.NewLine + Environment.NewLine + StringTable.aMo(), MessageBoxIcon.Exclamation);
                    owner.ResetForm();
                    return Finished;
                }
            }

            /// <summary>
            /// Builds the shared Aspose Graph target from TenantCredentials, tests it with
            /// ListFolders, then creates the Graph SDK client from Constants.resultTarget's access
            /// token. Failures inside the try are shown, reset the form and return Finished.
            /// Failures while creating the provider or client reach MoveNext.
            /// </summary>
            private int ConnectTarget(frmMainControl owner)
            {
                Constants.tokenProviderTarget = new GraphTokenProviderTarget(owner.TenantCredentials);
                Constants.clientTarget = Aspose.Email.Clients.Graph.GraphClient.GetClient(Constants.tokenProviderTarget, owner.TenantCredentials.TenantId);
                try
                {
                    Constants.clientTarget.ResourceId = StringTable.Eb();
                    Constants.clientTarget.ListFolders();
                    Constants.graphClientTarget = NewGraphClient(Constants.resultTarget.AccessToken);
                }
                catch (Exception ex2)
                {
                    owner.A(ex2, StringTable.aMq());
                    owner.ResetForm();
                    return Finished;
                }
                return Continue;
            }

            [DebuggerHidden]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine asyncStateMachine)
            {
                this.Builder.SetStateMachine(asyncStateMachine);
            }
        }

        /// <summary>
        /// Returns 0 after replacing Constants.graphClientTarget with a client for a fresh tenant
        /// token and setting Constants.iAsyncThreadRet to 1. Any failure returns 1 and leaves both
        /// unchanged. State 0 means the token request is pending.
        /// </summary>
        private struct InitGraphClientStateMachine : IAsyncStateMachine
        {
            public int State;

            public AsyncTaskMethodBuilder<int> Builder;

            public frmMainControl Owner;

            private TaskAwaiter<Microsoft.Identity.Client.AuthenticationResult> Awaiter;

            void IAsyncStateMachine.MoveNext()
            {
                int state = this.State;
                frmMainControl owner = this.Owner;
                int result;
                try
                {
                    try
                    {
                        TaskAwaiter<Microsoft.Identity.Client.AuthenticationResult> taskAwaiter;
                        if (state != 0)
                        {
                            // The authority is Constants.DefaultCacheKey joined with the stored
                            // AdminTenantTargetID, the same form ConnectAdminTenant uses.
                            string aDCGroupTarget = Constants.DefaultCacheKey + Constants.AdminTenantTargetID;
                            taskAwaiter = owner.GetAccessToken(aDCGroupTarget).GetAwaiter();
                            if (!taskAwaiter.IsCompleted)
                            {
                                this.State = 0;
                                this.Awaiter = taskAwaiter;
                                this.Builder.AwaitUnsafeOnCompleted(ref taskAwaiter, ref this);
                                return;
                            }
                        }
                        else
                        {
                            taskAwaiter = this.Awaiter;
                            this.Awaiter = default(TaskAwaiter<Microsoft.Identity.Client.AuthenticationResult>);
                            this.State = -1;
                        }
                        Constants.graphClientTarget = NewGraphClient(taskAwaiter.GetResult().AccessToken);
                        Constants.iAsyncThreadRet = 1;
                        result = 0;
                    }
                    catch (Exception)
                    {
                        // Exceptions become result 1 instead of faulting the task, so callers must
                        // check the returned value.
                        result = 1;
                    }
                }
                catch (Exception exception)
                {
                    this.State = -2;
                    this.Builder.SetException(exception);
                    return;
                }
                this.State = -2;
                this.Builder.SetResult(result);
            }

            [DebuggerHidden]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine asyncStateMachine)
            {
                this.Builder.SetStateMachine(asyncStateMachine);
            }
        }
    }
}
