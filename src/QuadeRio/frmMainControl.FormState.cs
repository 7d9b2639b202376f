using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using App.Icons;
using App.Strings;

namespace QuadeRio
{
    /// <summary>
    /// Partial class with the page handlers and the run-state helpers of the conversion window.
    /// </summary>
    public partial class frmMainControl
    {
        /// <summary>Set while the user answers the stop question; IsStopRequested() waits until it is cleared.</summary>
        private volatile bool pauseRequested;
        /// <summary>Account and secret the workers sign in with (see LogSessionState).</summary>
        private string currentAccount = string.Empty, currentSecret = string.Empty;
        private float dpiScale;

        // ----- Designer handlers -----

        /// <summary>
        /// Lays out the first page for the selection the main window handed over: the first target
        /// of the list, the output section, the users tab removed until it is filled.
        /// </summary>
        private void OnFormLoad(object sender, EventArgs e)
        {
            try { FormTheme.ApplyTheme(this); } catch { }
            try { InitializeAccessParameters(); } catch { }
            try
            {
                TabPage outputPage = new TabPage(StringTable.ut());
                outputPage.UseVisualStyleBackColor = true;
                mainTabControl.TabPages.Insert(mainTabControl.TabPages.IndexOf(aboutTabPage), outputPage);
                BuildOutputSection(outputPage);
            }
            catch { }
            mainTabControl.TabPages.Remove(mailboxesTabPage);
            ResetMemoryCounters();
            AddSelectAllCheckBox();
            if (listComboBox.Items.Count > 0) listComboBox.SelectedIndex = 0;
            OnModeChanged(listComboBox, EventArgs.Empty);
            RefreshControls();
            UpdateStatusLabel();
        }

        /// <summary>
        /// Starts the chosen job. Account targets (plans 26 to 36) sign in on optionWorker, whose
        /// DoWork is DispatchOptionWork; in admin mode the mailbox list comes first. Every other
        /// target exports to the output path.
        /// </summary>
        private void OnNextClicked(object sender, EventArgs e)
        {
            if (planCode >= 26 && planCode <= 36 && fileSaveModeRadioButton.Checked && startPictureBox.Text != StringTable.wR())
            {
                if (optionWorker.IsBusy) return;
                if (!ConfirmMultipleSources()) return;
                SetCancelled(false);
                nextButton.Enabled = false;
                progressBar.Visible = true;
                progressLabel.Visible = true;
                optionWorker.RunWorkerAsync();
                return;
            }
            StartBatchExport(sender, e);
        }

        /// <summary>Asks to stop a running job; otherwise closes the window.</summary>
        private void OnBackClicked(object sender, EventArgs e)
        {
            if (startPictureBox.Text == StringTable.wR())
            {
                ConfirmCancel(sender, e);
                return;
            }
            Close();
        }

        private void OnAboutTabClicked(object sender, EventArgs e) => new About().ShowDialog(this);

        private void OnContactLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) => OpenLinkText(contactLinkLabel.Text, true);

        private void OnSiteLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) => OpenLinkText(siteLinkLabel.Text, false);

        private void OnAltContactLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) => OpenLinkText(altContactLinkLabel.Text, true);

        /// <summary>Opens a link text in the shell: an address as a new mail, anything else as is.</summary>
        private static void OpenLinkText(string text, bool mail)
        {
            try
            {
                if (string.IsNullOrEmpty(text)) return;
                Process.Start(mail && text.IndexOf('@') > 0 && !text.Contains(":") ? "mailto:" + text : text);
            }
            catch { }
        }

        // ----- Run state -----

        /// <summary>Holds the workers at their next IsStopRequested() check while the stop question is open.</summary>
        private void SetPaused(bool paused) => pauseRequested = paused;

        /// <summary>Records the stop answer; workers read it through IsStopRequested() and cancelRequested.</summary>
        private void SetCancelled(bool cancelled) => cancelRequested = cancelled;

        /// <summary>True when the user asked to stop. A paused worker waits here first.</summary>
        private bool IsStopRequested()
        {
            while (pauseRequested && !cancelRequested) Thread.Sleep(100);
            return cancelRequested;
        }

        /// <summary>Shows the running state: the start caption becomes the stop caption and the inputs are locked; idle unlocks them.</summary>
        private void SetRunning(bool running)
        {
            if (InvokeRequired) { Invoke(new Action<bool>(SetRunning), running); return; }
            isRunning = running;
            startPictureBox.Text = running ? StringTable.wR() : (AdminModeCheckBox.Checked && planCode >= 29 && planCode <= 31 ? StringTable.Ym() : StringTable.ED());
            nextButton.Enabled = !running;
            backButton.Enabled = true;
            listComboBox.Enabled = !running;
            tlpnlMode.Enabled = !running;
            if (!running)
            {
                // The start handlers lock the output box, Browse, the modes and the format and
                // split choices; the choices the target shows are given back.
                notesTextBox.Enabled = browseButton.Enabled = true;
                fileSaveModeRadioButton.Enabled = folderModeRadioButton.Enabled = singleModeRadioButton.Enabled = true;
                formatComboBox.Enabled = formatComboBox.Visible;
                enableSubOptionCheckBox.Enabled = enableSubOptionCheckBox.Visible;
                subOptionComboBox.Enabled = enableSubOptionCheckBox.Enabled && enableSubOptionCheckBox.Checked;
            }
            SetBusyIndicators(running);
        }

        /// <summary>Shows or hides the marquee bar and its label.</summary>
        private void SetBusyIndicators(bool busy)
        {
            if (InvokeRequired) { Invoke(new Action<bool>(SetBusyIndicators), busy); return; }
            progressBar.Style = ProgressBarStyle.Marquee;
            progressBar.Visible = busy;
            progressLabel.Visible = busy;
        }

        /// <summary>Same as SetBusyIndicators; kept for the finish path in Program.cs.</summary>
        private void C(bool busy) => SetBusyIndicators(busy);

        /// <summary>
        /// Moves the bar to the share of files done. progressTracker.A gives the running, queued,
        /// finished and total counts; with no total the bar stays a marquee.
        /// </summary>
        private void RefreshProgressBar()
        {
            try
            {
                if (InvokeRequired) { BeginInvoke(new Action(RefreshProgressBar)); return; }
                if (progressTracker == null) return;
                int running, queued, done, total;
                progressTracker.A(out running, out queued, out done, out total);
                if (total <= 0) { progressBar.Style = ProgressBarStyle.Marquee; return; }
                progressBar.Style = ProgressBarStyle.Continuous;
                progressBar.Maximum = total;
                progressBar.Value = Math.Max(0, Math.Min(total, done));
                progressLabel.Text = done.ToString() + StringTable.ad() + total.ToString();
            }
            catch { }
        }

        /// <summary>Turns the inputs of the account page on or off.</summary>
        private void enableDisable(bool enabled)
        {
            if (InvokeRequired) { Invoke(new Action<bool>(enableDisable), enabled); return; }
            EmailTextBox.Enabled = enabled;
            PasswordTextBox.Enabled = enabled;
            hostTextBox.Enabled = enabled;
            portTextBox.Enabled = enabled;
            AdminModeCheckBox.Enabled = enabled;
            tlpnlMode.Enabled = enabled;
            nextButton.Enabled = enabled;
        }

        /// <summary>Proceed waits for a fresh mailbox list after any change of mode or mailbox choice.</summary>
        private void disableImportBtns() => proceedButton.Enabled = false;

        /// <summary>Admin mode needs an account target that has a mailbox list (plans 26 and 29 to 32).</summary>
        private void ValidateMigration()
        {
            bool allowed = planCode == 26 || (planCode >= 29 && planCode <= 32);
            if (!allowed && AdminModeCheckBox.Checked) AdminModeCheckBox.Checked = false;
        }

        /// <summary>Shows the password and OAuth choices that fit the target and the admin mode.</summary>
        private void RefreshOptions()
        {
            bool admin = AdminModeCheckBox.Checked;
            bool oauth = (planCode == 26 || planCode == 32) && !admin;
            credentialsCheckBox.Visible = oauth;
            if (!oauth) credentialsCheckBox.Checked = false;
            bool password = !IsPasswordNotNeeded() && !multiSourceMode && planCode != 27 && planCode != 29;
            passwordLabel.Visible = password;
            PasswordTextBox.Visible = password;
            subOptionComboBox.Enabled = enableSubOptionCheckBox.Enabled && enableSubOptionCheckBox.Checked;
        }

        /// <summary>The start caption and the users tab follow the admin mode.</summary>
        private void RefreshView()
        {
            if (startPictureBox.Text == StringTable.wR()) return;
            startPictureBox.Text = AdminModeCheckBox.Checked ? StringTable.Ym() : StringTable.ED();
            if (!AdminModeCheckBox.Checked) mainTabControl.TabPages.Remove(mailboxesTabPage);
        }

        /// <summary>Lays the account fields out again after a field was shown or hidden.</summary>
        private void UpdateLayout()
        {
            if (selectAllCheckBox != null) selectAllCheckBox.Visible = ShouldShowSelectAll();
            LayoutControls();
        }

        /// <summary>Next is offered while no job runs and a target is chosen.</summary>
        private void UpdateButtons() => nextButton.Enabled = startPictureBox.Text != StringTable.wR() && listComboBox.SelectedIndex >= 0;

        /// <summary>Back to the idle layout of the current plan after a reset.</summary>
        private void UpdateLayoutState()
        {
            RefreshOptions();
            UpdateButtons();
            RefreshControls();
        }

        /// <summary>Shows one line of detail under the progress bar.</summary>
        private void ShowStatusDetail(string text)
        {
            if (InvokeRequired) { BeginInvoke(new Action<string>(ShowStatusDetail), text); return; }
            progressLabel.Text = text ?? string.Empty;
        }

        /// <summary>OAuth sign-in (Gmail with the credentials box ticked) needs no password.</summary>
        private bool IsPasswordNotNeeded() => IsOAuthMode() || planCode == 27 || planCode == 29;

        private bool IsOAuthMode() => (planCode == 26 || planCode == 32) && credentialsCheckBox.Checked && !AdminModeCheckBox.Checked;

        /// <summary>The legacy store choice applies to single-file output (plan 0).</summary>
        private bool IsLegacyFormat() => planCode == 0 && saveMode == StringTable.LoadText614();

        /// <summary>Keeps the storage choice on a valid entry.</summary>
        private void UpdateStorageOptions()
        {
            if (storageModeComboBox != null && storageModeComboBox.Items.Count > 0 && storageModeComboBox.SelectedIndex < 0) storageModeComboBox.SelectedIndex = 0;
        }

        /// <summary>Puts the select-all box under the password box it belongs to.</summary>
        private void LayoutControls()
        {
            if (selectAllCheckBox == null || PasswordTextBox == null) return;
            selectAllCheckBox.Location = new Point(PasswordTextBox.Left, PasswordTextBox.Bottom + g(10));
        }

        /// <summary>Height of one text line in the font.</summary>
        private static int MeasureLineHeight(Font font) => TextRenderer.MeasureText("Ag", font ?? Control.DefaultFont).Height;

        /// <summary>Scales a 96-dpi pixel size to the screen.</summary>
        private int g(int pixels)
        {
            if (dpiScale <= 0f)
            {
                dpiScale = 1f;
                try { using (Graphics graphics = CreateGraphics()) dpiScale = graphics.DpiX / 96f; } catch { }
            }
            return (int)Math.Round(pixels * dpiScale);
        }

        private ToolTip toolTip;

        private void SetToolTipText(Control control, string text)
        {
            if (control == null) return;
            if (toolTip == null) toolTip = new ToolTip(components);
            toolTip.SetToolTip(control, text);
        }

        /// <summary>Writes the chosen address into the row the menu was opened on (its Tag).</summary>
        private void OnAddressMenuItemClick(object sender, EventArgs e)
        {
            try
            {
                ToolStripItem item = sender as ToolStripItem;
                if (item == null || !(rowContextMenu.Tag is int)) return;
                int row = (int)rowContextMenu.Tag;
                if (row < 0 || row >= mailboxesGrid.Rows.Count) return;
                mailboxesGrid.Rows[row].Cells[1].Value = item.Text;
                UpdateSummaryText();
            }
            catch { }
        }

        /// <summary>Lists the users whose mailbox is still unresolved.</summary>
        private void OnDetailsButtonClick(object sender, EventArgs e)
        {
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            foreach (DataGridViewRow row in mailboxesGrid.Rows)
                if (!row.IsNewRow && IsBlankValue(row.Cells[1].Value) && row.Cells[0].Value != null) text.AppendLine(row.Cells[0].Value.ToString());
            MessageBox.Show(this, text.Length > 0 ? text.ToString() : StringTable.YB(), strMessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void SetTargetAccount(string address) => SetEmailAddress(address);

        private void SetTargetValue(string value) => SetPassword(value);

        private void SetEmailAddress(string address) => currentAccount = address ?? string.Empty;

        private string GetEmailAddress() => currentAccount ?? string.Empty;

        private void SetPassword(string secret) => currentSecret = secret ?? string.Empty;

        private string GetPassword() => currentSecret ?? string.Empty;

        /// <summary>Shows the account step: -1 while signing in; a count once the mailboxes are known.</summary>
        private void ForwardAccountStatus(int count)
        {
            if (InvokeRequired) { BeginInvoke(new Action<int>(ForwardAccountStatus), count); return; }
            SetBusyIndicators(count < 0);
            if (count >= 0) progressLabel.Text = count.ToString();
        }

        /// <summary>Applies the captions of the current plan; the start caption stays as set.</summary>
        private void loadLanguage()
        {
            emailLabel.Text = emailLabel.Text ?? string.Empty;
            refreshLanguage();
        }

        /// <summary>Lays the labels out again after their texts changed.</summary>
        private void refreshLanguage()
        {
            try { FormTheme.FixLabelSizes(settingsPanel); } catch { }
            UpdateLayout();
        }

        /// <summary>Logs the failed sign-in and tells the user.</summary>
        private void ReportConnectionError(Exception error, string serverUrl, string userName, string domain, string text)
        {
            try { FileLogger.WriteLine(StringTable.ExchangeConnectLogPrefix() + serverUrl + StringTable.ExchangeConnectLogSeparator() + (string.IsNullOrEmpty(domain) ? userName : domain + StringTable.DomainSeparator() + userName) + (error == null ? string.Empty : StringTable.XY() + error.Message)); } catch { }
            A(text + (error == null ? string.Empty : StringTable.xB() + error.Message), MessageBoxIcon.Warning);
        }

        /// <summary>Logs the identity of a successful sign-in; the password only by its length.</summary>
        private void LogConnectionDetails(string serverUrl, string userName, string password, string domain)
        {
            try { FileLogger.WriteLine(StringTable.SignInLogPrefix() + serverUrl + StringTable.ExchangeConnectLogSeparator() + (string.IsNullOrEmpty(domain) ? userName : domain + StringTable.DomainSeparator() + userName) + StringTable.TokenLengthText() + (password ?? string.Empty).Length.ToString()); } catch { }
        }

        private static string ReadCacheFile(string path) => File.ReadAllText(path, System.Text.Encoding.UTF8).Trim();

        private static void WriteCacheFile(string path, string value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, value, System.Text.Encoding.UTF8);
        }

        /// <summary>A usable secret is one line of at least 8 printable characters.</summary>
        private static bool IsValidSecret(string value)
        {
            if (string.IsNullOrEmpty(value) || value.Length < 8) return false;
            foreach (char c in value) if (char.IsControl(c) || char.IsWhiteSpace(c)) return false;
            return true;
        }

        /// <summary>
        /// The secret of the app registration as configured for this installation: the file named
        /// after key and id in the installation folder. Empty when there is none.
        /// </summary>
        private string FetchSecret(string key, string id)
        {
            try
            {
                string path = Path.Combine(strInstallationPath ?? string.Empty, key + StringTable.LoadText583() + id + StringTable.TokenFileExtension());
                return File.Exists(path) ? ReadCacheFile(path) : FetchSecretDirect(key, id);
            }
            catch { return string.Empty; }
        }

        /// <summary>The secret from the environment of the process (variable named key), or empty.</summary>
        private string FetchSecretDirect(string key, string id)
        {
            try { return (Environment.GetEnvironmentVariable(key) ?? string.Empty).Trim(); }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Places a wrapping label at left/top with the given width and the height its text needs;
        /// returns its bottom.
        /// </summary>
        private int PlaceControl(Control control, int left, int top, int width)
        {
            if (control == null) return top;
            Size size = TextRenderer.MeasureText(control.Text ?? string.Empty, control.Font, new Size(width, 0), TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl);
            control.SetBounds(left, top, width, Math.Max(size.Height, MeasureLineHeight(control.Font)) + g(2));
            return control.Bottom;
        }

        /// <summary>A memory limit counts as set once its input holds a value above zero.</summary>
        private void SyncMemoryLimitControl()
        {
            NumericUpDown input = memoryLimitInput as NumericUpDown;
            if (input != null) memoryLimitSet = input.Value > 0;
        }

        // ----- On-screen log and messages -----

        /// <summary>Adds a line to the on-screen log and to the log file.</summary>
        private void AddLogLine(string text)
        {
            try { FileLogger.WriteLine(text); } catch { }
            try
            {
                if (logTextBox == null || logTextBox.IsDisposed) return;
                if (logTextBox.InvokeRequired) { logTextBox.BeginInvoke(new Action<string>(AppendLogLine), text); return; }
                AppendLogLine(text);
            }
            catch { }
        }

        private void AppendLogLine(string text)
        {
            logTextBox.AppendText((logTextBox.TextLength > 0 ? Environment.NewLine : string.Empty) + text);
            // The first line docks the box just above the footer, which covered its place (Mono gives the box a height of
            // its own, so a zero height is no sign of a first line) and grows as the run adds its links.
            if (logTextBox.Dock == DockStyle.Bottom) return;
            logTextBox.Height = MeasureLineHeight(logTextBox.Font) + 6;
            logTextBox.Dock = DockStyle.Bottom;
            footerPanel.SendToBack();
        }

        /// <summary>Logs a problem and shows it to the user once, on top of the window.</summary>
        private void ReportProblem(string text)
        {
            AddLogLine(text);
            A(text, MessageBoxIcon.Exclamation);
        }

        /// <summary>Shows a message box on the UI thread and waits for it.</summary>
        private void A(string text, MessageBoxIcon icon)
        {
            if (InvokeRequired) { Invoke(new Action<string, MessageBoxIcon>(A), text, icon); return; }
            TopMostMessageBox.Show(text, strMessageBoxCaption, MessageBoxButtons.OK, icon);
        }

        // ----- Per-file state of the account workers (MboxWorkerLoop and its importers) -----

        /// <summary>
        /// Office 365 (plans 27 and 29) is reached through Microsoft Graph, which signs in without a
        /// password; the Exchange plans go through EWS.
        /// </summary>
        private bool IsGraphPlan() => planCode == 27 || planCode == 29;

        /// <summary>The admin sign-in holds a client and read the server's mailboxes, so it may act for the users.</summary>
        private bool c() => Client != null && MailboxesLoaded;

        /// <summary>Folder ids this worker thread found or created; a new file starts without them.</summary>
        private System.Collections.Generic.Dictionary<string, string> ap() => FolderIdCache ?? (FolderIdCache = new System.Collections.Generic.Dictionary<string, string>(StringComparer.Ordinal));

        /// <summary>Names the server was given for source names; a new file reports its own.</summary>
        private System.Collections.Generic.Dictionary<string, string> aQ() => bir;

        /// <summary>Runs once per worker thread as it leaves the loop: drops the thread's folder ids.</summary>
        private static void BN() => FolderIdCache = null;

        /// <summary>
        /// Name of the server folder a source file's items go to: the file's name, or the run's
        /// folder (for account targets the output box holds the run's time stamp) when the file
        /// gave none.
        /// </summary>
        private string Q(string name) => string.IsNullOrWhiteSpace(name) ? notesTextBox.Text.Trim() : name.Trim();

        /// <summary>The mailbox the current file goes to; the uploads name it in their log lines.</summary>
        private void N(string mailbox)
        {
            beh = mailbox ?? string.Empty;
            ShowStatusDetail(beh);
        }

        /// <summary>The Graph id of the tenant user the current file goes to (admin mode).</summary>
        private void p(string userId) => graphUserId = userId ?? string.Empty;

        private string aP() => graphUserId;

        /// <summary>
        /// Signs in to the Exchange server again with the typed account, as ExchangeServerOption
        /// did, and puts the new client in place of the old one.
        /// </summary>
        private void aJ()
        {
            string user = EmailTextBox.Text, domain = string.Empty;
            int separator = user.IndexOf(StringTable.DomainSeparator());
            if (separator == -1) separator = user.IndexOf(StringTable.LoadText589());
            if (separator != -1)
            {
                domain = user.Substring(0, separator).Trim();
                user = user.Substring(separator + 1);
            }
            Aspose.Email.Clients.Exchange.WebService.IEWSClient client = Aspose.Email.Clients.Exchange.WebService.EWSClient.GetEWSClient(StringTable.ExchangeUrlPrefix() + hostTextBox.Text + StringTable.ExchangeServicePath(), user.Trim(), PasswordTextBox.Text, domain);
            client.UseSlashAsFolderSeparator = true;
            Client = client;
        }

        /// <summary>After each file: lets go of the native item kept for the export and of the parsed tasks.</summary>
        private void D()
        {
            pendingItem = null;
            lock (parsedTasks) parsedTasks.Clear();
        }

        /// <summary>
        /// Records a file the worker skipped (bfm says why): done for the progress bar, and a
        /// warning on its page of the report, with the file's path.
        /// </summary>
        private void g(string fileName, string filePath)
        {
            AddLogLine(fileName + StringTable.Ce() + bfm);
            if (progressTracker != null) progressTracker.F(fileName);
            if (activityLog != null)
            {
                activityLog.A(fileName, filePath);
                activityLog.AddWarning(fileName, fileName, bfm, filePath);
            }
        }

        /// <summary>Frees memory before a large item: a full collection with finalizers.</summary>
        private static void Bh()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>Free, total and total-free bytes of the drive holding the path.</summary>
        private static bool A(string path, out ulong freeBytesAvailable, out ulong totalBytes, out ulong totalFreeBytes)
        {
            freeBytesAvailable = totalBytes = totalFreeBytes = 0UL;
            try
            {
                DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path)));
                if (!drive.IsReady) return false;
                freeBytesAvailable = (ulong)drive.AvailableFreeSpace;
                totalBytes = (ulong)drive.TotalSize;
                totalFreeBytes = (ulong)drive.TotalFreeSpace;
                return true;
            }
            catch { return false; }
        }
    }

    /// <summary>Gives run-time built controls the look of the themed window.</summary>
    internal static class FormStyler
    {
        public static void Apply(Control control)
        {
            if (control == null) return;
            Button button = control as Button;
            if (button != null)
            {
                button.FlatStyle = FlatStyle.Flat;
                button.FlatAppearance.BorderColor = FormTheme.BorderColor;
                button.BackColor = FormTheme.AltBackground;
                button.ForeColor = FormTheme.DarkAccentColor;
                return;
            }
            control.BackColor = FormTheme.BaseBackground;
            control.ForeColor = FormTheme.PrimaryTextColor;
        }
    }
}

namespace QuadeRio
{
    public partial class frmMainControl
    {
        public static partial class ConnectionWaitDialog
        {
            /// <summary>
            /// Counts down before a new connection attempt: text and detail above a bar that fills
            /// once a second for the given seconds. Closes with Retry when the time is up, Cancel
            /// when the user closes it.
            /// </summary>
            public static DialogResult Show(string caption, string text, int seconds, string detail, int attempt, int totalAttempts)
            {
                WaitDialogState state = new WaitDialogState();
                using (Form dialog = new Form())
                using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
                {
                    dialog.Text = caption;
                    dialog.ClientSize = new Size(420, 130);
                    dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                    dialog.StartPosition = FormStartPosition.CenterScreen;
                    dialog.MinimizeBox = dialog.MaximizeBox = false;
                    dialog.TopMost = true;
                    Label textLabel = new Label { Text = text, AutoSize = false, Bounds = new Rectangle(12, 10, 396, 40) };
                    Label statusLabel = new Label { Text = detail, AutoSize = false, Bounds = new Rectangle(12, 54, 396, 20) };
                    ProgressBar bar = new ProgressBar { Bounds = new Rectangle(12, 84, 396, 18), Minimum = 0, Maximum = Math.Max(1, seconds) };
                    dialog.Controls.AddRange(new Control[] { textLabel, statusLabel, bar });
                    state.Dialog = dialog;
                    state.StatusLabel = statusLabel;
                    state.ProgressBar = bar;
                    state.Timer = timer;
                    state.TotalTicks = Math.Max(1, seconds);
                    state.RemainingTicks[0] = state.TotalTicks;
                    state.TotalAttempts = totalAttempts > 0 ? totalAttempts : attempt;
                    timer.Interval = 1000;
                    timer.Tick += new EventHandler(state.OnTick);
                    timer.Start();
                    DialogResult result = dialog.ShowDialog();
                    timer.Stop();
                    return result;
                }
            }

            private sealed partial class WaitDialogState
            {
                /// <summary>Set by the connecting side once it is done; closes the dialog on the next tick.</summary>
                internal readonly bool[] Completed = new bool[1];
                internal readonly int[] RemainingTicks = new int[1];
                internal int TotalTicks;
                internal int TotalAttempts;
                internal Form Dialog;
                internal Label StatusLabel;
                internal ProgressBar ProgressBar;
                internal System.Windows.Forms.Timer Timer;
            }
        }
    }
}
