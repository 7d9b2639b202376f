/*
 * Signs the user in to Exchange Web Services or to an IMAP or OAuth mail account, then starts a
 * background thread that continues the work. DispatchOptionWork picks the sign-in handler from
 * planCode. Each handler checks the form fields, connects, records the session in form fields such
 * as Client, Mailboxes, strimapounterhost and impimapouterport, and ends by starting a worker
 * thread or by calling ResetForm. The same partial class saves filter settings to a base64 file
 * and loads them back, reading the fields in exactly the order they were written. It also keeps
 * the option check boxes consistent with each other, and caches and throttles refreshes of the
 * client secret used to build the confidential client.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Aspose.Email.Clients.Imap;
using App.Icons;
using App.Strings;
using QuadeRio;

namespace QuadeRio
{
    public partial class frmMainControl : Form
    {
        /// <summary>
        /// Connects through EWS with the entered host and credentials. In admin mode it loads every
        /// mailbox and hands off to LoadSearchUsers(1) without starting a thread. Otherwise it
        /// starts LoadMailboxUsers on a worker thread. Every failure path shows or reports an error
        /// and then calls ResetForm, so the form is never left half-connected.
        /// </summary>
        public void ExchangeServerOption()
        {
            try
            {
                // The checks use trimmed text, so an entry made only of spaces counts as empty and
                // no connection is attempted.
                if (EmailTextBox.Text.Trim() == string.Empty || PasswordTextBox.Text.Trim() == string.Empty || hostTextBox.Text.Trim() == string.Empty)
                {
                    string strErrorMsg = StringTable.ExchangeFieldsRequiredText();
                    MessageBoxButtons buttons = MessageBoxButtons.OK;
                    MessageBox.Show(strErrorMsg, strMessageBoxCaption, buttons, MessageBoxIcon.Warning);
                    ResetForm();
                    return;
                }
                // These are declared before the inner try so its catch can pass whatever was
                // parsed so far to ReportConnectionError.
                string serverUrl = string.Empty;
                string userName = string.Empty;
                string domain = string.Empty;
                try
                {
                    // Admin mode calls LoadSearchUsers with 0 before connecting and with 1 once
                    // the mailbox list is loaded. Single-user mode calls ForwardAccountStatus(-1)
                    // instead.
                    if (AdminModeCheckBox.Checked) { LoadSearchUsers(0); }
                    else { ForwardAccountStatus(-1); }
                    // ServicePointManager is static, so this setting applies to the whole process.
                    // A non-zero protocol value is replaced by TLS 1.2 and a zero value is left as
                    // it is. A failure to set it is ignored.
                    var val = (int)System.Net.ServicePointManager.SecurityProtocol;
                    try
                    {
                        if (val != 0) { System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12; }
                    }
                    catch { }

                    // The URL is built from the raw host text without trimming, even though the
                    // emptiness check above used the trimmed text.
                    serverUrl = StringTable.ExchangeUrlPrefix() + hostTextBox.Text + StringTable.ExchangeServicePath();
                    // The entry is split at the first DomainSeparator, or at LoadText589 if that
                    // is absent. For example, with the separator at index 4 in a 9-character
                    // entry, characters 0–3 become domain and characters 5–8 become userName.
                    int emailIndex = EmailTextBox.Text.IndexOf(StringTable.DomainSeparator());
                    if (emailIndex == -1)
                    {
                        emailIndex = EmailTextBox.Text.IndexOf(StringTable.LoadText589());
                    }
                    if (emailIndex != -1)
                    {
                        domain = EmailTextBox.Text.Substring(0, emailIndex);
                        userName = EmailTextBox.Text.Substring(emailIndex + 1);
                    }
                    else
                    {
                        // With no separator, the whole entry is the user name and domain stays
                        // empty.
                        userName = EmailTextBox.Text;
                    }
                    try
                    {
                        // Trimming after the split removes spaces on both sides of the separator
                        // from each part.
                        domain = domain.Trim();
                        userName = userName.Trim();
                    }
                    catch { }
                    try
                    {
                        // The log line rejoins domain and user the way they were split, adds a
                        // suffix in admin mode, and does not include the password.
                        FileLogger.WriteLine(StringTable.ExchangeConnectLogPrefix() + serverUrl + StringTable.ExchangeConnectLogSeparator() + (string.IsNullOrEmpty(domain) ? userName : domain + StringTable.DomainSeparator() + userName) + (AdminModeCheckBox.Checked ? StringTable.AdminModeLogSuffix() : string.Empty));
                    }
                    catch { }
                    // Client is a form field, so the connection outlives this method. The catch
                    // below checks whether Client is null to choose between the connect-failed
                    // text and the mailbox-failed text.
                    Client = Aspose.Email.Clients.Exchange.WebService.EWSClient.GetEWSClient(serverUrl, userName, PasswordTextBox.Text, domain);
                    if (Client == null)
                    {
                        ReportConnectionError(null, serverUrl, userName, domain, StringTable.ExchangeConnectFailedText());

                        ResetForm();
                        return;
                    }
                    LogConnectionDetails(serverUrl, userName, PasswordTextBox.Text, domain);
                    // This is set before any mailbox or folder request on the new client.
                    Client.UseSlashAsFolderSeparator = true;
                    ShowMailboxInfo(Client.GetMailboxInfo());
                    // MailboxInfo comes from GetResolvedMailbox, not directly from the
                    // GetMailboxInfo result that was just displayed.
                    MailboxInfo = GetResolvedMailbox();
                    try
                    {
                        // A null resolved mailbox is logged as NotAvailableMarker, and a null
                        // MailboxUri is logged as EmptyMarker.
                        FileLogger.WriteLine(StringTable.MailboxUriLogPrefix() + (GetResolvedMailbox() == null ? StringTable.NotAvailableMarker() : GetResolvedMailbox().MailboxUri ?? StringTable.EmptyMarker()));
                    }
                    catch { }
                    if (AdminModeCheckBox.Checked)
                    {
                        try
                        {
                            // Mailboxes and MailboxesLoaded are set together. After logging,
                            // control goes to LoadSearchUsers(1) and the method returns, so admin
                            // mode never reaches StartWorkerThread.
                            Mailboxes = Client.GetMailboxes();
                            MailboxesLoaded = true;
                            try
                            {
                                // A null mailbox array is logged as ZeroText instead of a count.
                                FileLogger.WriteLine(StringTable.MailboxCountLogPrefix() + (Mailboxes == null ? StringTable.ZeroText() : Mailboxes.Length.ToString()) + StringTable.MailboxCountLogSuffix());
                            }
                            catch { }
                            LoadSearchUsers(1);
                            return;
                        }
                        catch (Exception e)
                        {
                            // A failure while listing mailboxes is reported with the admin-mode
                            // text, not the general connection text.
                            ReportConnectionError(e, serverUrl, userName, domain, StringTable.AdminModeFailedText());

                            ResetForm();
                            return;
                        }
                    }
                    // The single-user path clears the flag so no earlier mailbox list is treated
                    // as current, then falls through to StartWorkerThread.
                    MailboxesLoaded = false;
                }
                catch (Exception ex)
                {
                    // Client is null only if the failure happened before a client was created, so
                    // the message tells a failed sign-in apart from a failed mailbox query.
                    ReportConnectionError(ex, serverUrl, userName, domain, Client == null ? StringTable.ExchangeConnectFailedText() : StringTable.ExchangeMailboxFailedText());

                    ResetForm();
                    return;
                }
                // This is reached only in single-user mode after the connection and mailbox lookup
                // succeeded.
                StartWorkerThread();
            }
            catch (Exception)
            {
                // The outer catch handles only exceptions raised outside the inner try, such as
                // from the first warning or from the inner catch blocks, and shows the general
                // login-failed text.
                string strErrorMsg = StringTable.LoginFailedText();
                MessageBoxButtons buttons = MessageBoxButtons.OK;
                MessageBox.Show(strErrorMsg, strMessageBoxCaption, buttons, MessageBoxIcon.Warning);

                ResetForm();
            }
        }

        /// <summary>
        /// When called off the UI thread, it re-invokes itself on the UI thread through Invoke,
        /// which blocks until that call finishes. On the UI thread it creates testThread for
        /// LoadMailboxUsers, locks the mode panel and credential inputs, and starts the thread. Any
        /// exception resets the form.
        /// </summary>
        private void StartWorkerThread()
        {
            try
            {
                if (!mailboxesGrid.InvokeRequired)
                {
                    // No InvokeRequired necessary
                    progressLabel.Enabled = true;
                    // testThread is overwritten on each start, so the field refers only to the
                    // most recently started worker.
                    testThread = new Thread(new ThreadStart(LoadMailboxUsers));
                    if (testThread != null)
                    {
                        progressLabel.Text = StringTable.LoadingUserDetailsText();
                        // Only this starter disables tlpnlMode. The folder and mail starters
                        // disable the host and port boxes instead.
                        tlpnlMode.Enabled = false;
                        AdminModeCheckBox.Enabled = false;
                        EmailTextBox.Enabled = false;
                        PasswordTextBox.Enabled = false;
                    }
                    testThread.Start();
                }
                else
                {
                    // StartHandler wraps this same method, so the second pass runs the UI-thread
                    // branch above.
                    StartHandler d = new StartHandler(StartWorkerThread); this.Invoke(d, new object[] { });
                }
            }
            catch { ResetForm(); }
        }

        /// <summary>
        /// Signs in to Gmail or an IMAP server and starts the worker
        /// </summary>
        public void GmailOption()
        {
            // OAuth mode authorizes through GmailAuthorizer and always goes on to the folder
            // worker. Otherwise it either uses browser login or checks the IMAP account with the
            // entered password, making sure the target folder exists before starting the worker.
            if (IsOAuthMode())
            {
                try
                {
                    // The list is cleared on each attempt, so it holds at most the account from
                    // this sign-in.
                    oauthUserList.Clear();
                    if (EmailTextBox.Text.Trim() == string.Empty)
                    {
                        string strErrorMsg = string.Empty;
                        // Codes 26 and 32 each have their own required-field text.
                        if (planCode == 26) { strErrorMsg = StringTable.EmailRequiredText(); }
                        else if (planCode == 32) { strErrorMsg = StringTable.GmailRequiredText(); }
                        MessageBoxButtons buttons = MessageBoxButtons.OK;
                        MessageBox.Show(strErrorMsg, strMessageBoxCaption, buttons, MessageBoxIcon.Warning);

                        ResetForm();
                        return;
                    }
                    ForwardAccountStatus(-1);
                    string token = string.Empty;
                    // The token folder under the log directory is created before AuthorizeGmail,
                    // which receives that path.
                    if (!Directory.Exists(strLogDirectoryPath + StringTable.TokenSubfolder())) Directory.CreateDirectory(strLogDirectoryPath + StringTable.TokenSubfolder());
                    // AuthorizeGmail fills token and gmailCredential through ref parameters. Its
                    // return value is stored in gmailAuthorized.
                    gmailAuthorized = GmailAuthorizer.AuthorizeGmail(strPlanId, strCloneMode, strActivationMode, strLicenseKey, EmailTextBox.Text, strInstallationPath, strApplicationTitle, ref token, ref gmailCredential, strLogDirectoryPath + StringTable.TokenSubfolder());
                    // The principal and account are recorded only when a token came back. An entry
                    // with no '@' gets GmailDomainSuffix appended. For example, "abc" becomes
                    // "abc" followed by the suffix in both oauthUserList and the stored address.
                    if (token.Length > 0)
                    {
                        rememberedPrincipal = token;
                        if (EmailTextBox.Text.IndexOf('@') == -1) { oauthUserList.Add(EmailTextBox.Text + StringTable.GmailDomainSuffix()); SetEmailAddress(EmailTextBox.Text + StringTable.GmailDomainSuffix()); }
                        else { oauthUserList.Add(EmailTextBox.Text); SetEmailAddress(EmailTextBox.Text.Trim()); }
                    }
                }
                catch { }
                // The catch above swallows failures, so the session is logged and the folder
                // worker starts even if authorization threw.
                LogSessionState();
                StartFolderWorkerThread();
            }
            else
            {
                ShowStatusDetail(StringTable.EmptyText());

                // Code 36 never tries browser login. When launchLoginOnBrowser returns true, the
                // worker starts with no IMAP check here, and splitLabelState is set to 1 instead
                // of the 0 used on the password path.
                if (planCode != 36 && launchLoginOnBrowser())
                {
                    splitLabelState = 1;
                    LogSessionState();
                    StartFolderWorkerThread();
                }
                else
                {
                    // The client is declared outside the try so the fallback handlers below can
                    // dispose it and create a new one.
                    ImapClient remoteImap = null;
                    splitLabelState = 0;
                    try
                    {
                        if (EmailTextBox.Text.Trim() == string.Empty || PasswordTextBox.Text.Trim() == string.Empty)
                        {
                            string strErrorMsg = string.Empty;
                            if (planCode == 26) { strErrorMsg = StringTable.EmailRequiredText(); }
                            else if (planCode == 32) { strErrorMsg = StringTable.PasswordRequiredText(); }
                            else if (planCode == 28) { strErrorMsg = StringTable.YahooRequiredText(); }
                            else if (planCode == 33) { strErrorMsg = StringTable.OutlookRequiredText(); }
                            else if (planCode == 34) { strErrorMsg = StringTable.ICloudRequiredText(); }
                            else if (planCode == 35) { strErrorMsg = StringTable.ImapRequiredText(); }
                            else if (planCode == 36) { strErrorMsg = StringTable.DominoImapRequiredText(); }
                            MessageBoxButtons buttons = MessageBoxButtons.OK;
                            MessageBox.Show(strErrorMsg, strMessageBoxCaption, buttons, MessageBoxIcon.Warning);

                            ResetForm();
                            return;
                        }
                        // The folder name taken from notesTextBox is the folder that must exist,
                        // or be created, on the server.
                        string ltrFolderName = notesTextBox.Text;
                        try
                        {
                            ForwardAccountStatus(-1);
                            string ltrmailDomain = string.Empty;
                            string imapUserName;
                            // Each fixed-provider code sets a host and port 993. Only codes 26, 32
                            // and 28 also set a domain suffix, which is used below to complete a
                            // bare user name.
                            if (planCode == 26 || planCode == 32) { ltrmailDomain = StringTable.GmailDomainSuffix(); strimapounterhost = StringTable.GmailImapHost(); impimapouterport = 993; }
                            else if (planCode == 28) { ltrmailDomain = StringTable.YahooDomainSuffix(); strimapounterhost = StringTable.YahooImapHost(); impimapouterport = 993; }
                            else if (planCode == 33) { ltrmailDomain = StringTable.EmptyText(); strimapounterhost = StringTable.OutlookImapHost(); impimapouterport = 993; }
                            else if (planCode == 34) { ltrmailDomain = StringTable.EmptyText(); strimapounterhost = StringTable.ICloudImapHost(); impimapouterport = 993; }
                            else if (planCode == 35)
                            {
                                // Code 35 needs a user-entered host and port. A port that fails
                                // TryParse, such as "12a", leaves impimapouterport at 0.
                                if (hostTextBox.Text.Trim() == string.Empty || portTextBox.Text.Trim() == string.Empty)
                                {

                                    string strErrorMsg = string.Empty;
                                    if (hostTextBox.Text.Trim() == string.Empty) { strErrorMsg = StringTable.HostRequiredText(); }
                                    else { strErrorMsg = StringTable.PortRequiredText(); }
                                    MessageBoxButtons buttons = MessageBoxButtons.OK;
                                    MessageBox.Show(strErrorMsg, strMessageBoxCaption, buttons, MessageBoxIcon.Warning);

                                    ResetForm();
                                    return;
                                }
                                ltrmailDomain = StringTable.EmptyText();
                                // The host is used untrimmed for code 35, but it is trimmed for
                                // code 36 below.
                                strimapounterhost = hostTextBox.Text;
                                Int32.TryParse(portTextBox.Text, out impimapouterport);
                            }
                            else if (planCode == 36)
                            {
                                ltrmailDomain = StringTable.EmptyText();
                                strimapounterhost = hostTextBox.Text.Trim();
                                if (strimapounterhost.Length == 0) strimapounterhost = StringTable.DefaultDominoHost();
                                // Defaults for code 36: an empty host becomes DefaultDominoHost,
                                // and a port that cannot be parsed or is not positive, such as
                                // "abc" or "-5", becomes 1143.
                                if (!Int32.TryParse(portTextBox.Text.Trim(), out impimapouterport) || impimapouterport <= 0) impimapouterport = 1143;
                                // The reachability check runs before any IMAP call, so an
                                // unreachable host is logged and reported without waiting for a
                                // client timeout.
                                if (!FileHelpers.IsPortOpen(strimapounterhost, impimapouterport))
                                {
                                    FileLogger.WriteLine(StringTable.DominoImapLogPrefix() + StringTable.PortCheckLogText() + strimapounterhost + StringTable.LoadText582() + impimapouterport.ToString());
                                    MessageBox.Show(StringTable.PortUnreachablePrefix() + strimapounterhost + StringTable.LoadText582() + impimapouterport.ToString() + StringTable.PortUnreachableSuffix(), strMessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    ResetForm();
                                    return;
                                }
                            }

                            // The credentials are stored first. ApplySelectedUser then runs, and
                            // the user name is read back only after it, so any change it makes is
                            // used for the login.
                            SetEmailAddress(EmailTextBox.Text.Trim());
                            SetPassword(PasswordTextBox.Text.Trim());
                            ApplySelectedUser();
                            imapUserName = GetEmailAddress();
                            // Contains returns true for an empty string, so codes with an empty
                            // suffix never append anything. For example, with a non-empty suffix
                            // S, a stored address "abc" that lacks S logs in as "abc"+S, and
                            // imapUserName keeps that full form.
                            if (GetEmailAddress().ToLower().Trim().Contains(ltrmailDomain)) remoteImap = CreateImapClient(strimapounterhost, impimapouterport, imapUserName, GetPassword());
                            else
                            {
                                remoteImap = CreateImapClient(strimapounterhost, impimapouterport, imapUserName + ltrmailDomain, GetPassword()); imapUserName = imapUserName + ltrmailDomain;
                            }
                            // Reading a fixed folder proves the login works. Any failure goes to
                            // the fallback catch below, and the first attempt uses a longer
                            // timeout (40000) than the retries (15000).
                            remoteImap.Timeout = 40000; remoteImap.GetFolderInfo(StringTable.CachedString924());
                            if (planCode == 36)
                            {
                                // Only code 36 passes the folder name through ResolveCredential,
                                // with the same value as both arguments, and shows the result with
                                // SetStatusText.
                                ltrFolderName = ResolveCredential(ltrFolderName, ltrFolderName);
                                SetStatusText(ltrFolderName);
                            }
                            // The flag records that the folder was missing, and it stays true even
                            // if creating it then fails.
                            createdFolderLegacy = false;
                            if (!remoteImap.ExistFolder(ltrFolderName))
                            {
                                createdFolderLegacy = true;
                                // If creation fails, code 36 only logs it and continues. Other
                                // codes retry with LabelPrefix added to the name, and if that also
                                // throws, control moves to the fallback catch.
                                try { remoteImap.CreateFolder(ltrFolderName); }
                                catch (Exception ed)
                                {
                                    if (planCode == 36) FileLogger.WriteLine(StringTable.DominoFolderCreateFailedLog() + StringTable.QuoteText() + ltrFolderName + StringTable.QuoteSeparator() + ed.Message);
                                    else
                                    {
                                        ltrFolderName = StringTable.LabelPrefix() + ltrFolderName;
                                        remoteImap.CreateFolder(ltrFolderName);
                                        SetStatusText(ltrFolderName);
                                        enableDisable(true);
                                    }
                                }
                            }
                            // After the folder checks, the stored address is replaced by
                            // imapUserName, so later stages see the suffixed name when one was
                            // added.
                            remoteImap.Dispose();
                            SetEmailAddress(imapUserName);
                        }
                        catch (Exception ex)
                        {

                            // Code 36 stops here with a fatal error. Codes 33 and 34 switch to
                            // their fallback hosts, and every other code retries the same host and
                            // port.
                            if (planCode == 36)
                            {
                                ShowFatalError(ex);
                                ResetForm();
                                return;
                            }
                            else if (planCode == 33) { strimapounterhost = StringTable.OutlookImapFallbackHost(); impimapouterport = 993; }
                            else if (planCode == 34) { strimapounterhost = StringTable.ICloudImapFallbackHost(); impimapouterport = 993; }
                            try
                            {
                                // The retry starts again from the original folder text, dropping
                                // any LabelPrefix added during the first attempt.
                                ltrFolderName = notesTextBox.Text;
                                remoteImap.Dispose();
                                // The retry logs in with the address as stored: it holds the
                                // suffixed name only if the first attempt reached
                                // SetEmailAddress(imapUserName).
                                remoteImap = CreateImapClient(strimapounterhost, impimapouterport, GetEmailAddress(), GetPassword());
                                remoteImap.Timeout = 15000;
                                remoteImap.GetFolderInfo(StringTable.CachedString924());
                                if (!remoteImap.ExistFolder(ltrFolderName))
                                {
                                    try { remoteImap.CreateFolder(ltrFolderName); }
                                    catch
                                    {
                                        ltrFolderName = StringTable.LabelPrefix() + ltrFolderName;
                                        remoteImap.CreateFolder(ltrFolderName);
                                        SetStatusText(ltrFolderName);
                                        enableDisable(true);
                                    }
                                }
                                remoteImap.Dispose();
                            }
                            catch
                            {
                                // Code 29 gets a third attempt against AlternateImapHost on port
                                // 993. Other codes show a provider-specific warning and reset. For
                                // code 28, a help page is also opened.
                                if (planCode != 29)
                                {
                                    MessageBoxButtons buttons = MessageBoxButtons.OK;
                                    if (planCode == 26 || planCode == 32) MessageBox.Show(StringTable.GmailImapDisabledText(), strMessageBoxCaption, buttons, MessageBoxIcon.Warning);
                                    else if (planCode == 28) { MessageBox.Show(StringTable.YahooImapDisabledText(), strMessageBoxCaption, buttons, MessageBoxIcon.Warning); System.Diagnostics.Process.Start(StringTable.YahooHelpUrl()); }
                                    else if (planCode == 33 || planCode == 34 || planCode == 35) MessageBox.Show(StringTable.ImapCheckSettingsText(), strMessageBoxCaption, buttons, MessageBoxIcon.Warning);

                                    ResetForm();
                                    return;
                                }
                                else
                                {
                                    // This attempt repeats the retry sequence above with the
                                    // alternate host, and if it fails it shows the same
                                    // provider-specific warnings.
                                    strimapounterhost = StringTable.AlternateImapHost(); impimapouterport = 993;
                                    try
                                    {
                                        ltrFolderName = notesTextBox.Text;
                                        remoteImap.Dispose();
                                        remoteImap = CreateImapClient(strimapounterhost, impimapouterport, GetEmailAddress(), GetPassword());
                                        remoteImap.Timeout = 15000;
                                        remoteImap.GetFolderInfo(StringTable.CachedString924());
                                        if (!remoteImap.ExistFolder(ltrFolderName))
                                        {
                                            try { remoteImap.CreateFolder(ltrFolderName); }
                                            catch
                                            {
                                                ltrFolderName = StringTable.LabelPrefix() + ltrFolderName;
                                                remoteImap.CreateFolder(ltrFolderName);
                                                SetStatusText(ltrFolderName);
                                                enableDisable(true);
                                            }
                                        }
                                        remoteImap.Dispose();
                                    }
                                    catch
                                    {
                                        MessageBoxButtons buttons = MessageBoxButtons.OK;
                                        if (planCode == 26 || planCode == 32) MessageBox.Show(StringTable.GmailImapDisabledText(), strMessageBoxCaption, buttons, MessageBoxIcon.Warning);
                                        else if (planCode == 28) { MessageBox.Show(StringTable.YahooImapDisabledText(), strMessageBoxCaption, buttons, MessageBoxIcon.Warning); System.Diagnostics.Process.Start(StringTable.YahooHelpUrl()); }
                                        else if (planCode == 33 || planCode == 34 || planCode == 35) MessageBox.Show(StringTable.ImapCheckSettingsText(), strMessageBoxCaption, buttons, MessageBoxIcon.Warning);

                                        ResetForm();
                                        return;
                                    }
                                }
                            }
                        }
                        // This is reached after the first attempt succeeds or after a fallback
                        // attempt succeeds. Any path that failed has already returned.
                        LogSessionState();
                        StartFolderWorkerThread();
                    }
                    catch (Exception)
                    {
                        // This catches exceptions raised outside the inner handlers, including
                        // ones thrown by their own dialogs, and shows the general login-failed
                        // text.
                        string strErrorMsg = StringTable.LoginFailedText();
                        MessageBoxButtons buttons = MessageBoxButtons.OK;
                        MessageBox.Show(strErrorMsg, strMessageBoxCaption, buttons, MessageBoxIcon.Warning);

                        ResetForm();
                    }
                }
            }

        }

        /// <summary>
        /// This follows the same marshal-then-start pattern as StartWorkerThread, but it runs
        /// RunMailWorker and also locks the host and port boxes. Its Invoke re-entry uses the
        /// ResetHandler delegate type.
        /// </summary>
        private void StartMailWorkerThread()
        {
            try
            {
                if (!mailboxesGrid.InvokeRequired)
                {
                    // No InvokeRequired necessary
                    progressLabel.Enabled = true;
                    testThread = new Thread(new ThreadStart(RunMailWorker));
                    if (testThread != null)
                    {
                        progressLabel.Text = StringTable.LoadingUserDetailsText();
                        AdminModeCheckBox.Enabled = false;
                        EmailTextBox.Enabled = false;
                        PasswordTextBox.Enabled = false;
                        hostTextBox.Enabled = false;
                        portTextBox.Enabled = false;
                    }
                    testThread.Start();
                }
                else
                {
                    ResetHandler d = new ResetHandler(StartMailWorkerThread); this.Invoke(d, new object[] { });
                }
            }
            catch { ResetForm(); }
        }

        /// <summary>
        /// Copies the current address, password and access token into the in* fields before a
        /// worker starts. Only the user name is logged, with UnknownUserText if it is empty. A null
        /// TenantCredentials makes GetAccessToken receive null, and any failure is ignored.
        /// </summary>
        private void LogSessionState()
        {
            try
            {
                inUsername = GetEmailAddress();
                inPassword = GetPassword();
                inAccessToken = GetAccessToken(TenantCredentials == null ? null : TenantCredentials.TenantId);
                FileLogger.WriteLine(StringTable.SignInLogPrefix() + (string.IsNullOrEmpty(inUsername) ? StringTable.UnknownUserText() : inUsername));
            }
            catch { }
        }

        /// <summary>
        /// This is identical in effect to StartMailWorkerThread: it starts RunMailWorker after
        /// locking the credential, host and port inputs. It is the starter used by every path in
        /// GmailOption.
        /// </summary>
        private void StartFolderWorkerThread()
        {
            try
            {
                if (!mailboxesGrid.InvokeRequired)
                {
                    // No InvokeRequired necessary
                    progressLabel.Enabled = true;
                    testThread = new Thread(new ThreadStart(RunMailWorker));
                    if (testThread != null)
                    {
                        progressLabel.Text = StringTable.LoadingUserDetailsText();
                        AdminModeCheckBox.Enabled = false;
                        EmailTextBox.Enabled = false;
                        PasswordTextBox.Enabled = false;
                        hostTextBox.Enabled = false;
                        portTextBox.Enabled = false;
                    }
                    testThread.Start();
                }
                else
                {
                    StartFolderWorkerInvoker d = new StartFolderWorkerInvoker(StartFolderWorkerThread); this.Invoke(d, new object[] { });
                }
            }
            catch { ResetForm(); }
        }

        /// <summary>
        /// This has the DoWorkEventHandler signature. When it runs as a BackgroundWorker's DoWork
        /// it is off the UI thread, which is why the thread starters check InvokeRequired. Codes
        /// not listed do nothing, and exceptions are swallowed.
        /// </summary>
        private void DispatchOptionWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (planCode == 26 || planCode == 28 || planCode == 32 || planCode == 33 || planCode == 34 || planCode == 35 || planCode == 36) GmailOption();
                else if (planCode == 27 || planCode == 29) Office365Option();
                else if (planCode == 30 || planCode == 31) ExchangeServerOption();
            }
            catch { }
        }

        private void RefreshOptionState(object sender, EventArgs e)
        {
            // The status text reflects admin or single-user mode before the option controls are
            // refreshed.
            if (AdminModeCheckBox.Checked) progressLabel.Text = StringTable.AdminModeStatusText(); else progressLabel.Text = StringTable.SingleUserStatusText();
            disableImportBtns();
            // Each refresh step has its own try, so a failure in validation does not stop
            // RefreshView or the select-all visibility update.
            try
            {
                ValidateMigration();
                RefreshOptions();
            }
            catch { }
            try
            {
                RefreshView();
            }
            catch { }
            try
            {
                // While selectAllSuppressed is set, the select-all box keeps its current
                // visibility.
                if (selectAllCheckBox != null && !selectAllSuppressed) selectAllCheckBox.Visible = ShouldShowSelectAll();
            }
            catch { }
        }

        /// <summary>
        /// Shows or hides the 17 filter controls together according to the schedule box. Their
        /// checked state and text are not touched, so hidden filters keep their values and
        /// SaveSettingsFile still writes them.
        /// </summary>
        private void SetScheduleControlsVisible(object sender, EventArgs e)
        {
            if (scheduleCheckBox.Checked)
            {
                dateFilterCheckBox.Visible = true;
                senderFilterCheckBox.Visible = true;
                subjectFilterCheckBox.Visible = true;
                recipientFilterCheckBox.Visible = true;
                folderFilterCheckBox.Visible = true;
                keywordFilterCheckBox.Visible = true;
                lblDateFrom.Visible = true;
                startDatePicker.Visible = true;
                endDatePicker.Visible = true;
                dateSeparatorLabel.Visible = true;
                senderFilterTextBox.Visible = true;
                recipientFilterTextBox.Visible = true;
                subjectFilterTextBox.Visible = true;
                folderFilterTextBox.Visible = true;
                keywordFilterTextBox.Visible = true;
                skipCheckBox.Visible = true;
                skipLabel.Visible = true;
            }
            else
            {
                dateFilterCheckBox.Visible = false;
                senderFilterCheckBox.Visible = false;
                subjectFilterCheckBox.Visible = false;
                recipientFilterCheckBox.Visible = false;
                folderFilterCheckBox.Visible = false;
                keywordFilterCheckBox.Visible = false;
                lblDateFrom.Visible = false;
                startDatePicker.Visible = false;
                endDatePicker.Visible = false;
                dateSeparatorLabel.Visible = false;
                senderFilterTextBox.Visible = false;
                recipientFilterTextBox.Visible = false;
                subjectFilterTextBox.Visible = false;
                folderFilterTextBox.Visible = false;
                keywordFilterTextBox.Visible = false;
                skipCheckBox.Visible = false;
                skipLabel.Visible = false;
            }
        }

        private void OpenHelpLink(object sender, EventArgs e)
        {
            // The help address comes from StringTable and is opened by the system's default
            // handler through Process.Start.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(StringTable.HelpUrl()));
        }

        private void ClearNoteText(object sender, EventArgs e)
        {
            noteTextBox.Text = string.Empty;
        }

        /// <summary>
        /// button click event to Import User Settings
        /// </summary>
        private void LoadSettingsFile(object sender, EventArgs e)
        {
            if (settingsOpenFileDialog.ShowDialog() != DialogResult.Cancel)
            {
                try
                {

                    byte[] fileBytes = System.IO.File.ReadAllBytes(settingsOpenFileDialog.FileName);
                    // Content that is not valid base64 throws FormatException here. The catch
                    // below turns it into the invalid-file message.
                    byte[] decodeBS64 = Convert.FromBase64String(System.Text.Encoding.UTF8.GetString(fileBytes));
                    string plainInfo = System.Text.Encoding.UTF8.GetString(decodeBS64);

                    // The header may appear anywhere in the decoded text. A file without it is
                    // rejected before any control is changed.
                    if (plainInfo.IndexOf(StringTable.SettingsFileHeader(), 0) == -1)
                    {
                        MessageBox.Show(StringTable.InvalidSettingsFileText(), strMessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    string[] info = plainInfo.Split(new string[] { StringTable.LoadText568() }, StringSplitOptions.RemoveEmptyEntries);   // the whole separator, as SaveSettingsFile writes it; its single characters may occur in dates and names
                    // info[0] is the header. For example, if info[1] is true, the dates are
                    // info[2] and info[3] and the next marker is info[4]. If info[1] is false, the
                    // next marker is info[2].
                    int count = 1;
                    // If Save Date time is selected
                    if (info[count] == StringTable.TrueMarker())
                    {
                        count++;
                        dateFilterCheckBox.Checked = true;
                        // Convert.ToDateTime parses with the current culture, matching the
                        // culture-dependent DateTime.ToString() that SaveSettingsFile used. A file
                        // therefore reads back under the same culture settings it was written
                        // with.
                        DateTime fromDateLine = Convert.ToDateTime(info[count]);
                        count++;
                        DateTime fromdate = fromDateLine;
                        DateTime toDateLine = Convert.ToDateTime(info[count]);
                        count++;
                        DateTime todate = toDateLine;
                        startDatePicker.Value = fromdate;
                        endDatePicker.Value = todate;
                    }
                    else
                    {
                        count++;
                        dateFilterCheckBox.Checked = false;
                    }
                    // If include specific label is selected
                    if (info[count] == StringTable.TrueMarker())
                    {
                        count++;
                        senderFilterCheckBox.Checked = true;
                        // The sender filter section follows the date section. In every section,
                        // count moves past the marker and, only when the marker is true, past the
                        // value as well.
                        string label = info[count];
                        count++;
                        senderFilterTextBox.Text = label;
                    }
                    else
                    {
                        count++;
                        senderFilterCheckBox.Checked = false;
                    }

                    // If exclude specific label is selected
                    if (info[count] == StringTable.TrueMarker())
                    {
                        count++;
                        recipientFilterCheckBox.Checked = true;
                        string label = info[count];
                        count++;
                        recipientFilterTextBox.Text = label;
                    }
                    else
                    {
                        recipientFilterCheckBox.Checked = false;
                        count++;
                    }

                    // If include specific folder is selected
                    if (info[count] == StringTable.TrueMarker())
                    {
                        count++;
                        subjectFilterCheckBox.Checked = true;
                        string fname = info[count];
                        count++;
                        subjectFilterTextBox.Text = fname;
                    }
                    else
                    {
                        subjectFilterCheckBox.Checked = false;
                        count++;
                    }

                    // If exclude specific folder is selected
                    if (info[count] == StringTable.TrueMarker())
                    {
                        // The fifth section belongs to noteCheckBox and noteTextBox, which are not
                        // among the controls that the schedule box shows or hides.
                        count++;
                        noteCheckBox.Checked = true;
                        string fname = info[count];
                        count++;
                        noteTextBox.Text = fname;
                    }
                    else
                    {
                        noteCheckBox.Checked = false;
                        count++;
                    }

                    // If from email id save is selected
                    if (info[count] == StringTable.TrueMarker())
                    {
                        count++;
                        folderFilterCheckBox.Checked = true;
                        string frommailid = info[count];
                        count++;
                        folderFilterTextBox.Text = frommailid;
                    }
                    else
                    {
                        folderFilterCheckBox.Checked = false;
                        count++;
                    }

                    // If domain name is selected
                    if (info[count] == StringTable.TrueMarker())
                    {
                        count++;
                        keywordFilterCheckBox.Checked = true;
                        string domainName = info[count];
                        count++;
                        keywordFilterTextBox.Text = domainName;
                    }
                    else
                    {
                        keywordFilterCheckBox.Checked = false;
                        count++;
                    }

                    // The last four sections have a marker only and no value entry.
                    if (info[count] == StringTable.TrueMarker())
                    {
                        count++;
                        skipCheckBox.Checked = true;
                    }
                    else
                    {
                        count++;
                        skipCheckBox.Checked = false;
                    }

                    if (info[count] == StringTable.TrueMarker())
                    {
                        count++;
                        optionCheckBox.Checked = true;
                    }
                    else
                    {
                        count++;
                        optionCheckBox.Checked = false;
                    }

                    if (info[count] == StringTable.TrueMarker())
                    {
                        count++;
                        singleItemCheckBox.Checked = true;
                    }
                    else
                    {
                        count++;
                        singleItemCheckBox.Checked = false;
                    }

                    if (info[count] == StringTable.TrueMarker())
                    {
                        count++;
                        folderItemCheckBox.Checked = true;
                    }
                    else
                    {
                        count++;
                        folderItemCheckBox.Checked = false;
                    }

                    // Controls are set as each field is read. A file that ends early raises an
                    // index error after some controls have changed, and then the invalid-file
                    // message is shown.
                    MessageBox.Show(StringTable.SettingsLoadedText(), strMessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                catch
                {
                    MessageBox.Show(StringTable.InvalidSettingsFileText(), strMessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// button click event to Save User Settings
        /// </summary>
        private void SaveSettingsFile(object sender, EventArgs e)
        {
            try
            {
                // The default file name is the current time formatted with LoadText615, plus the
                // settings extension.
                string defultFilename = DateTime.Now.ToString(StringTable.LoadText615()) + StringTable.SettingsFileExtension();
                settingsSaveFileDialog.FileName = defultFilename;

                if (settingsSaveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string filePath = settingsSaveFileDialog.FileName;
                    string plainText = StringTable.SettingsFileHeader();
                    plainText += StringTable.LoadText568();
                    try
                    {
                        if (dateFilterCheckBox.Checked)
                        {
                            plainText += StringTable.TrueMarker(); plainText += StringTable.LoadText568();
                            DateTime fromdatetime = startDatePicker.Value;
                            DateTime todatetime = endDatePicker.Value;
                            // Dates use the default DateTime.ToString() of the current culture,
                            // which Convert.ToDateTime reads back on load.
                            plainText += fromdatetime.ToString(); plainText += StringTable.LoadText568();
                            plainText += todatetime.ToString(); plainText += StringTable.LoadText568();
                        }
                        else { plainText += StringTable.FalseMarker(); plainText += StringTable.LoadText568(); }
                    }
                    catch { }
                    // Insert Include specific label as true
                    try
                    {
                        // The text value is written only when the box is checked, so an unchecked
                        // filter's text is not saved.
                        if (senderFilterCheckBox.Checked)
                        {
                            plainText += StringTable.TrueMarker(); plainText += StringTable.LoadText568();
                            string getIncludedLabel = senderFilterTextBox.Text.ToString();
                            plainText += getIncludedLabel.ToString();
                            plainText += StringTable.LoadText568();
                        }
                        else { plainText += StringTable.FalseMarker(); plainText += StringTable.LoadText568(); }

                    }
                    catch { }
                    // Insert Exclude specific label as true
                    try
                    {
                        if (recipientFilterCheckBox.Checked)
                        {
                            plainText += StringTable.TrueMarker(); plainText += StringTable.LoadText568();
                            string getexcludelabel = recipientFilterTextBox.Text.ToString();
                            plainText += getexcludelabel.ToString();
                            plainText += StringTable.LoadText568();
                        }
                        else { plainText += StringTable.FalseMarker(); plainText += StringTable.LoadText568(); }

                    }
                    catch { }
                    // Insert Include specific folder as true
                    try
                    {
                        if (subjectFilterCheckBox.Checked)
                        {
                            plainText += StringTable.TrueMarker(); plainText += StringTable.LoadText568();
                            string getInclspcfolder = subjectFilterTextBox.Text.ToString();
                            plainText += getInclspcfolder.ToString();
                            plainText += StringTable.LoadText568();
                        }
                        else { plainText += StringTable.FalseMarker(); plainText += StringTable.LoadText568(); }

                    }
                    catch { }
                    // Insert Exclude specific folder as true
                    try
                    {
                        if (noteCheckBox.Checked)
                        {
                            plainText += StringTable.TrueMarker(); plainText += StringTable.LoadText568();
                            string getExclfolder = noteTextBox.Text.ToString();
                            plainText += getExclfolder.ToString();
                            plainText += StringTable.LoadText568();
                        }
                        else { plainText += StringTable.FalseMarker(); plainText += StringTable.LoadText568(); }

                    }
                    catch { }
                    // Insert From Email Address as true
                    try
                    {
                        if (folderFilterCheckBox.Checked)
                        {
                            plainText += StringTable.TrueMarker(); plainText += StringTable.LoadText568();
                            string getFrommailId = folderFilterTextBox.Text.ToString();
                            plainText += getFrommailId.ToString();
                            plainText += StringTable.LoadText568();
                        }
                        else { plainText += StringTable.FalseMarker(); plainText += StringTable.LoadText568(); }
                    }
                    catch { }


                    // Insert domain name as true
                    try
                    {
                        if (keywordFilterCheckBox.Checked)
                        {
                            plainText += StringTable.TrueMarker(); plainText += StringTable.LoadText568();
                            string getdomainnme = keywordFilterTextBox.Text.ToString();
                            plainText += getdomainnme.ToString();
                            plainText += StringTable.LoadText568();
                        }
                        else { plainText += StringTable.FalseMarker(); plainText += StringTable.LoadText568(); }
                    }
                    catch { }
                    try
                    {
                        // The last four options write a marker and separator only, matching the
                        // four marker-only reads in LoadSettingsFile.
                        if (skipCheckBox.Checked) { plainText += StringTable.TrueMarker(); plainText += StringTable.LoadText568(); }
                        else { plainText += StringTable.FalseMarker(); plainText += StringTable.LoadText568(); }
                    }
                    catch { }
                    try
                    {
                        if (optionCheckBox.Checked) { plainText += StringTable.TrueMarker(); plainText += StringTable.LoadText568(); }
                        else { plainText += StringTable.FalseMarker(); plainText += StringTable.LoadText568(); }
                    }
                    catch { }
                    try
                    {
                        if (singleItemCheckBox.Checked) { plainText += StringTable.TrueMarker(); plainText += StringTable.LoadText568(); }
                        else { plainText += StringTable.FalseMarker(); plainText += StringTable.LoadText568(); }
                    }
                    catch { }
                    try
                    {
                        if (folderItemCheckBox.Checked) { plainText += StringTable.TrueMarker(); plainText += StringTable.LoadText568(); }
                        else { plainText += StringTable.FalseMarker(); plainText += StringTable.LoadText568(); }
                    }
                    catch { }

                    // Encoding
                    try
                    {
                        // Base64 output is ASCII, so its UTF-8 bytes are one byte per character.
                        // For example, 3 bytes of plain text become 4 characters and 4 bytes on
                        // disk.
                        plainText = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(plainText));
                        System.IO.File.WriteAllBytes(filePath, System.Text.Encoding.UTF8.GetBytes(plainText));
                        MessageBox.Show(StringTable.SettingsSavedText(), strMessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    catch (Exception ex)
                    {
                        // Encoding or write errors are shown with the exception message. Errors
                        // raised by the dialog itself are swallowed by the outer catch.
                        MessageBox.Show(ex.Message, strMessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Together with ToggleDetailsPanelReverse, this keeps exactly one of detailsCheckBox and
        /// detailsReverseCheckBox checked. Clearing forward while skip is clear checks forward again.
        /// </summary>
        private void ToggleDetailsPanel(object sender, EventArgs e)
        {
            // Setting Checked on the other box raises its change event only when the value
            // actually changes, so clearing an already clear reverse box does nothing further.
            if (detailsCheckBox.Checked)
            {
                detailsReverseCheckBox.Checked = false;
            }
            else
            {
                // This branch runs only when both boxes would be clear. Checking forward again
                // brings back its extra option.
                if (!detailsReverseCheckBox.Checked)
                {
                    detailsCheckBox.Checked = true;
                    extraOptionCheckBox.Visible = true;
                }
            }
        }

        private void ToggleDetailsPanelReverse(object sender, EventArgs e)
        {
            // extraOptionCheckBox is also cleared when it is hidden, so a hidden forward option
            // never stays selected.
            if (detailsReverseCheckBox.Checked)
            {
                detailsCheckBox.Checked = false;
                extraOptionCheckBox.Visible = false;
                extraOptionCheckBox.Checked = false;
            }
            else
            {
                // Clearing reverse always re-checks forward and shows the extra option again, so
                // the pair never ends with both clear.
                detailsCheckBox.Checked = true;
                extraOptionCheckBox.Visible = true;
            }
        }

        private void OpenProviderHelp(object sender, EventArgs e)
        {
            // Code 28 opens its help page and returns. Codes 26 and 32 open the Gmail page, and
            // any other code opens nothing.
            if (planCode == 28)
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(StringTable.YahooHelpUrl()));
                return;
            }
            if (planCode == 26 || planCode == 32) System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(StringTable.GmailHelpUrl()));
        }

        /// <summary>
        /// Hides the password inputs, help label and notice when credentialsCheckBox is checked,
        /// and shows them again otherwise. The refresh calls share one try, so a failure in one
        /// skips the ones after it.
        /// </summary>
        private void ToggleCredentialFields(object sender, EventArgs e)
        {
            if (credentialsCheckBox.Checked)
            {
                passwordLabel.Visible = false;
                PasswordTextBox.Visible = false;
                providerHelpLabel.Visible = false;
                noticeLabel.Visible = false;
            }
            else
            {
                passwordLabel.Visible = true;
                PasswordTextBox.Visible = true;
                // The password label text is reset every time the fields reappear.
                passwordLabel.Text = StringTable.LoadText428();
                providerHelpLabel.Visible = true;
                noticeLabel.Visible = true;
            }
            try
            {
                RefreshOptions();
                UpdateLayout();
                RefreshControls();
                UpdateButtons();
                UpdateStatusLabel();
            }
            catch { }
        }

        /// <summary>
        /// Copies the box state into mailboxChecked unless mailboxCheckLocked is set. For code 29
        /// it also shows or hides the details pair.
        /// </summary>
        private void UpdateMailboxCheckState(object sender, EventArgs e)
        {
            try
            {
                if (!mailboxCheckLocked && mailboxCheckBox != null) mailboxChecked = mailboxCheckBox.Checked;
            }
            catch { }
            disableImportBtns();
            if (planCode == 29)
            {
                if (!mailboxCheckBox.Checked)
                {
                    // With the mailbox box clear, both detail boxes are shown with forward checked
                    // and reverse clear.
                    detailsCheckBox.Visible = true;
                    detailsReverseCheckBox.Visible = true;
                    detailsCheckBox.Checked = true;
                    detailsReverseCheckBox.Checked = false;
                }
                else
                {
                    // With the mailbox box checked, both detail boxes are hidden and cleared.
                    detailsCheckBox.Visible = false;
                    detailsReverseCheckBox.Visible = false;
                    detailsCheckBox.Checked = false;
                    detailsReverseCheckBox.Checked = false;
                }
            }
        }

        private static void WriteLogEntry(string message)
        {
        }

        /// <summary>
        /// Passes the message to WriteLogEntry and writes it to FileLogger with a prefix. A logging
        /// failure is ignored.
        /// </summary>
        private void LogMessage(string message)
        {
            WriteLogEntry(message);
            try
            {
                FileLogger.WriteLine(StringTable.LogMessagePrefix() + message);
            }
            catch { }
        }

        /// <summary>
        /// Builds a per-user path under LocalApplicationData from two folder names in StringTable.
        /// It does not create the directory.
        /// </summary>
        private static string GetCacheDirectory()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), StringTable.CacheFolderName(), StringTable.CacheSubfolderName());
        }

        /// <summary>
        /// Returns the secret for key and id, using a cache file younger than one hour unless
        /// forceRefresh is set. Otherwise it fetches with FetchSecret, or FetchSecretDirect when
        /// useSecretSource is false. A valid fetched value is cached. An invalid one falls back to
        /// the cache file of any age, and if that fails too the result is an empty string.
        /// </summary>
        private string ReadCachedToken(string key, string id, bool forceRefresh = false, bool useSecretSource = true)
        {
            string cachePath = null;
            string value;
            try
            {
                // A null id becomes empty, and each character not allowed in a file name becomes
                // '_', so "a/b" gives the file segment "a_b".
                string safeId = id ?? string.Empty;
                foreach (char c in Path.GetInvalidFileNameChars()) safeId = safeId.Replace(c, '_');
                cachePath = Path.Combine(GetCacheDirectory(), StringTable.TokenFilePrefix() + key + StringTable.LoadText583() + safeId + StringTable.TokenFileExtension());
                // For example, a file written 30 minutes ago (0.5 hours) is returned without
                // fetching. A file written 90 minutes ago (1.5 hours) is fetched again, but it can
                // still be returned below if the fetch is not valid.
                if (!forceRefresh && File.Exists(cachePath) && (DateTime.UtcNow - File.GetLastWriteTimeUtc(cachePath)).TotalHours < 1d)
                {
                    string cached = ReadCacheFile(cachePath);
                    if (IsValidSecret(cached)) return cached;
                }
            }
            catch
            {
                // If the cache path cannot be built, cachePath is null, so the cache write and the
                // stale-cache fallback are both skipped.
                cachePath = null;
            }
            value = useSecretSource ? FetchSecret(key, id) : FetchSecretDirect(key, id);
            if (IsValidSecret(value))
            {
                if (cachePath != null)
                {
                    try
                    {
                        WriteCacheFile(cachePath, value);
                    }
                    catch { }
                }
                return value;
            }
            if (value != null && value.Length > 0)
            {
                // Only the key and the length of a rejected value go to the log entry, not the
                // value itself.
                WriteLogEntry(string.Concat(StringTable.TokenRejectedPrefix(), key, StringTable.TokenLengthText(), value.Length.ToString(), StringTable.TokenRejectedSuffix()));
            }
            try
            {
                // This fallback ignores the one-hour age limit, so an older cached secret is
                // preferred to returning nothing.
                if (cachePath != null && File.Exists(cachePath))
                {
                    string cached = ReadCacheFile(cachePath);
                    if (IsValidSecret(cached)) return cached;
                }
            }
            catch { }
            return string.Empty;
        }

        /// <summary>
        /// This does nothing without online activation or an app registration. It uses the normal
        /// cached read and replaces ClientSecret only with a non-empty value that differs from the
        /// current one.
        /// </summary>
        private void RefreshClientSecret()
        {
            try
            {
                if (!blOnlineActivation || AppRegistration == null) return;
                string secret = ReadCachedToken(StringTable.ClientSecretKey(), AppRegistration.ClientId, false, true);
                if (!string.IsNullOrEmpty(secret) && AppRegistration.ClientSecret != secret) AppRegistration.ClientSecret = secret;
            }
            catch { }
        }

        private static bool IsTransientError(Exception ex)
        {
            try
            {
                // ToString covers the exception type, message, inner exceptions and stack trace.
                // Both markers are searched case-insensitively, and a null exception yields false.
                string text = ex == null ? string.Empty : ex.ToString();
                return text.IndexOf(StringTable.TransientErrorMarker1(), StringComparison.OrdinalIgnoreCase) >= 0 || text.IndexOf(StringTable.TransientErrorMarker2(), StringComparison.OrdinalIgnoreCase) >= 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// This is the forced path: it bypasses the cache age and uses FetchSecretDirect. It
        /// returns true only when a valid secret that differs from the current one was installed.
        /// </summary>
        private bool TryRefreshClientSecret()
        {
            if (!blOnlineActivation || AppRegistration == null) return false;
            // The lock allows one refresh per 10 minutes across all threads. For example, calls at
            // minute 0 and minute 10 proceed, while a call at minute 4 returns false.
            lock (secretRefreshLock)
            {
                if (DateTime.UtcNow - lastSecretRefresh < TimeSpan.FromMinutes(10d)) return false;
                // The timestamp is updated before the fetch, so a failed fetch still uses up the
                // 10-minute window.
                lastSecretRefresh = DateTime.UtcNow;
            }
            string secret = string.Empty;
            try
            {
                secret = ReadCachedToken(StringTable.ClientSecretKey(), AppRegistration.ClientId, true, false);
            }
            catch { }
            bool changed = IsValidSecret(secret) && secret != AppRegistration.ClientSecret;
            LogMessage(StringTable.SecretRefreshLogPrefix() + (changed ? StringTable.RefreshedText() : StringTable.UnchangedText()));
            if (changed) AppRegistration.ClientSecret = secret;
            return changed;
        }

        /// <summary>
        /// Builds an MSAL confidential client for the given authority with authority validation on.
        /// It reads ClientSecret when it is built, so a secret refreshed later only affects clients
        /// built after that.
        /// </summary>
        private Microsoft.Identity.Client.IConfidentialClientApplication BuildConfidentialClient(string authority)
        {
            return Microsoft.Identity.Client.ConfidentialClientApplicationBuilder.Create(AppRegistration.ClientId)
                .WithAuthority(new Uri(authority), true)
                .WithRedirectUri(Constants.RedirectUri)
                .WithClientSecret(AppRegistration.ClientSecret)
                .Build();
        }
    }
}
