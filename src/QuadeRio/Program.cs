/*
 * Runs one import on the main form: it locks the page's inputs, starts a session report and hands
 * the source files to progressTracker, then appends messages through Client.AppendMessage or
 * writes them into PST files through Aspose.Email, rolling over to a numbered new file once the
 * current one passes a chosen size. Messages over 3 MiB are appended one at a time under the
 * semaphore bie. Memory failures get a single retry per run, while authentication and access
 * errors are rethrown at once. The footer gains links and a status line with a cancel button, each
 * created on first use. FinishRun, on the UI thread, marks the run finished, saves the report and
 * unlocks the page, and a 1500 ms timer polls progressTracker counts to unlock it earlier.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Aspose.Email;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Storage.Pst;
using App.Icons;
using App.Strings;

namespace QuadeRio
{
    public partial class frmMainControl
    {
        /// <summary>
        /// Ignores a null page and swallows any error raised while setting the text, so callers
        /// need no checks of their own.
        /// </summary>
        private static void SetTabToolTip(TabPage page, string text)
        {
            try
            {
                if (page != null)
                    page.ToolTipText = text;
            }
            catch { }
        }

        /// <summary>
        /// Locking disables each enabled editable control under mainTabControl and records it in
        /// bht. Unlocking re-enables only the recorded controls, so a control that was already
        /// disabled before the lock stays disabled afterwards. Both directions swallow errors.
        /// </summary>
        private void SetInputLocked(bool locked)
        {
            try
            {
                if (locked)
                {
                    // Clears any earlier record so that unlocking restores only what this lock
                    // disabled.
                    bht.Clear();
                    DisableEditableControls(mainTabControl);
                    // bfg false marks the run as not finished, so Be() below offers the cancel
                    // button once bht holds at least one control.
                    bfg = false;
                    Be();
                    if (startPictureBox != null)
                    {
                        // The start control's own text is kept in bhu and replaced by the
                        // StringTable.wR() text. OnStatusTimerTick does nothing while this text is
                        // shown.
                        bhu = startPictureBox.Text;
                        startPictureBox.Text = StringTable.wR();
                    }
                    StartTimer();
                }
                else
                {
                    // Stopping the timer first ends the polling before the controls come back.
                    StopTimer();
                    for (var inx = 0; inx < bht.Count; inx++)
                    {
                        try { bht[inx].Enabled = true; } catch { }
                    }
                    bht.Clear();
                    // The text is restored only when something was saved, and bhu is then emptied
                    // so a second unlock leaves the text alone.
                    if (startPictureBox != null && bhu.Length > 0)
                    {
                        startPictureBox.Text = bhu;
                        bhu = string.Empty;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Creates the WinForms timer once and reuses it on later locks. Its Tick runs on the UI
        /// thread every 1500 ms, so OnStatusTimerTick may touch controls directly.
        /// </summary>
        private void StartTimer()
        {
            try
            {
                if (bhw == null)
                {
                    bhw = new System.Windows.Forms.Timer();
                    bhw.Interval = 1500;
                    bhw.Tick += new EventHandler(OnStatusTimerTick);
                }
                bhw.Start();
            }
            catch { }
        }

        private void StopTimer()
        {
            try { if (bhw != null) bhw.Stop(); } catch { }
        }

        /// <summary>
        /// Polls while inputs are locked. It stops itself when nothing is locked and bhf is false,
        /// and it does nothing while the start control still shows the StringTable.wR() text.
        /// Otherwise it reads four counts from progressTracker.A. When the first, second and fourth
        /// are all zero (the third is not consulted), the page is fully reset through
        /// ResetAfterExport; otherwise only the lock is lifted and the timer stopped.
        /// </summary>
        private void OnStatusTimerTick(object sender, EventArgs e)
        {
            try
            {
                if (bht.Count == 0 && !bhf)
                {
                    StopTimer();
                    return;
                }

                if (startPictureBox == null) return;
                if (startPictureBox.Text == StringTable.wR()) return;

                var first = 0;
                var second = 0;
                var third = 0;
                var fourth = 0;
                try
                {
                    // If progressTracker is null, all four counts stay zero and the reset branch
                    // below is taken.
                    if (progressTracker != null) progressTracker.A(out first, out second, out third, out fourth);
                }
                catch { }

                // Example: counts 0, 5, 0, 0 still choose the reset, because the third value is
                // ignored; counts 1, 0, 0, 0 lead to the plain unlock.
                if (first == 0 && second == 0 && fourth == 0)
                {
                    FileLogger.WriteLine(StringTable.wr());
                    ResetAfterExport(StringTable.wS());
                    return;
                }

                FileLogger.WriteLine(StringTable.ws());
                SetInputLocked(false);
                C(false);
                Be();
                StopTimer();
            }
            catch { }
        }

        /// <summary>
        /// Walks the control tree recursively. Containers are descended into rather than disabled,
        /// so each leaf can be re-enabled on its own later. A protected control is skipped together
        /// with all of its children.
        /// </summary>
        private void DisableEditableControls(Control parent)
        {
            if (parent == null) return;
            foreach (Control child in parent.Controls)
            {
                try
                {
                    if (IsProtectedControl(child)) continue;
                    if (child is TabControl || child is TabPage || child is Panel || child is GroupBox || child is SplitContainer || child is SplitterPanel)
                    {
                        DisableEditableControls(child);
                        continue;
                    }
                    if (!IsEditableControl(child)) continue;
                    // Already-disabled controls are not recorded, which keeps them disabled after
                    // unlocking.
                    if (!child.Enabled) continue;
                    child.Enabled = false;
                    bht.Add(child);
                }
                catch { }
            }
        }

        /// <summary>
        /// Labels, link labels, progress bars and containers are not in this set, so locking leaves
        /// their state unchanged.
        /// </summary>
        private static bool IsEditableControl(Control control)
        {
            return control is TextBoxBase || control is ComboBox || control is CheckBox || control is RadioButton
                || control is Button || control is DateTimePicker || control is NumericUpDown || control is ListView
                || control is DataGridView || control is TreeView || control is ListBox || control is TrackBar;
        }

        /// <summary>
        /// A control is protected when its Name equals any of eight names from StringTable. A null
        /// Name is compared as an empty string, and any error counts as not protected.
        /// </summary>
        private static bool IsProtectedControl(Control control)
        {
            try
            {
                var name = control.Name == null ? string.Empty : control.Name;
                if (name == StringTable.rW() || name == StringTable.TQ() || name == StringTable.SF() || name == StringTable.rh()
                    || name == StringTable.rg() || name == StringTable.vx() || name == StringTable.vX() || name == StringTable.SE())
                    return true;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// A hidden AdminModeCheckBox counts as unchecked even when its Checked is true.
        /// </summary>
        private bool IsOptionChecked()
        {
            try
            {
                return AdminModeCheckBox != null && AdminModeCheckBox.Visible && AdminModeCheckBox.Checked;
            }
            catch { return false; }
        }

        /// <summary>
        /// Prepares and starts a run, returning at once when progressTracker or srcMboxFiles is
        /// null. The order matters: per-run state (BB, counters, caches, cancel flags) is reset
        /// before the session report and log start, inputs are locked before the file list reaches
        /// progressTracker, and the progress layout is shown last.
        /// </summary>
        private void StartImport()
        {
            try
            {
                if (progressTracker == null || srcMboxFiles == null) return;
                var files = new List<string>();
                // Null entries become empty strings, so the list keeps one entry per source file,
                // in order.
                foreach (object item in srcMboxFiles) files.Add(item == null ? string.Empty : item.ToString());
                bik = string.Empty;
                ResetSelection();
                isRunning = false;
                HideExportLayout();
                BB();
                // Each run gets a fresh SessionRecorder; ShowResultLink later saves its report.
                activityLog = new SessionRecorder();
                activityLog.StartSession(GetListName(), GetSourceDisplayName(), bfj);
                StoragePaths.SetSessionStamp(DateTime.Now);
                // bih counts exported files and bii holds the folder of the latest one;
                // ReportExportedFile updates both.
                bih = 0;
                bii = string.Empty;
                try
                {
                    // biq is true only in legacy format with the second storage mode chosen. It
                    // switches the wording of the exported-files link and makes that link open the
                    // report folder instead.
                    biq = storageModeComboBox != null && IsLegacyFormat() && storageModeComboBox.SelectedIndex == 1;
                }
                catch { biq = false; }
                try { bi(); } catch { }
                try
                {
                    bhs = GetStatusHint();
                }
                catch { bhs = string.Empty; }
                try { w(); } catch { }
                try { Y(); } catch { }
                try
                {
                    // ave and avf record whether the biv and ayy check boxes were ticked at start;
                    // a null box counts as unticked.
                    ave = A(biv);
                    avf = A(ayy);
                }
                catch
                {
                    ave = false;
                    avf = false;
                }
                try
                {
                    FileLogger.WriteLine(StringTable.wT() + (biq ? StringTable.wU() : StringTable.wt()));
                }
                catch { }
                try { if (big != null) big.Visible = false; } catch { }
                // Any code reading auw from another thread must hold aux as well, or it can see
                // the list while it is being cleared.
                lock (aux)
                {
                    auw.Clear();
                }
                FileLogger.WriteLine(StringTable.wu() + bfj.ToString() + StringTable.uo());
                // ai() clears both cancel flags before any work can start.
                ai();
                try
                {
                    // fileList stays null when there are no source files, and the entry is still
                    // written.
                    string[] fileList = null;
                    string source;
                    try
                    {
                        if (srcMboxFiles != null && srcMboxFiles.Count > 0)
                        {
                            fileList = new string[srcMboxFiles.Count];
                            for (var inx = 0; inx < srcMboxFiles.Count; inx++)
                                fileList[inx] = srcMboxFiles[inx] == null ? string.Empty : srcMboxFiles[inx].ToString();
                        }
                    }
                    catch { }
                    source = string.Empty;
                    try { source = GetSourceDisplayName(); } catch { }
                    // Writes one header entry. It holds the version, the demo marker when blDemo
                    // is set, the target, the source, the file count with bfj appended when bfj is
                    // above 1, machine and user, and the system details from af().
                    FileLogger.WriteDetailedEntry(
                        StringTable.CachedString958() + StringTable.ao() + AppInfo.GetVersion() + (blDemo ? StringTable.CachedString959() : string.Empty),
                        new string[]
                        {
                            StringTable.wV() + GetListName(),
                            string.IsNullOrEmpty(source) ? string.Empty : StringTable.wv() + source,
                            StringTable.wW() + (srcMboxFiles == null ? 0 : srcMboxFiles.Count).ToString() + (bfj > 1 ? StringTable.dg() + bfj.ToString() + StringTable.uo() : string.Empty),
                            StringTable.ww() + Environment.MachineName + StringTable.vL() + Environment.UserName,
                            StringTable.wX() + af()
                        },
                        fileList);
                }
                catch { }
                try { FileLogger.StartHeartbeat(this); } catch { }
                // Locking here, before progressTracker receives the files, means the page is
                // already read-only when the work starts.
                SetInputLocked(true);
                // The tracker gets the admin option first, then the files together with
                // ResolveFileTitle as the function that names each file.
                try { progressTracker.a(IsOptionChecked()); } catch { }
                progressTracker.A(files, new Func<string, string>(ResolveFileTitle));
                try
                {
                    if (progressBar != null)
                    {
                        // Marquee style shows activity without needing a known total.
                        progressBar.Style = ProgressBarStyle.Marquee;
                        progressBar.MarqueeAnimationSpeed = 30;
                        progressBar.Maximum = 100;
                        progressBar.Visible = true;
                    }
                    if (progressLabel != null) progressLabel.Visible = true;
                    PositionStatusControls();
                }
                catch { }
                ShowExportLayout();
            }
            catch { }
        }

        /// <summary>
        /// Saves the session report and exposes it. Nothing happens without activityLog, and
        /// nothing happens after saving when SaveReport returns no folder. bhx keeps that folder
        /// for OpenResultFolder, and setting bho keeps the action button enabled through
        /// RefreshActionButton even after the page is unlocked.
        /// </summary>
        private void ShowResultLink(bool stopped)
        {
            try
            {
                if (activityLog == null) return;
                activityLog.MarkStopped(stopped);
                var reportFolder = activityLog.SaveReport();
                if (string.IsNullOrEmpty(reportFolder)) return;
                bhx = reportFolder;
                AddLogLine(StringTable.wx() + reportFolder);
                bho = true;
                if (progressTracker != null) progressTracker.cel = true;
                RefreshActionButton();
                if (footerPanel == null) return;
                // The link is created once and reused. The footer grows by one text line plus 6
                // pixels only on creation, so repeated runs do not keep growing it.
                if (bhy == null)
                {
                    bhy = new LinkLabel();
                    bhy.Name = StringTable.wY();
                    bhy.AutoSize = true;
                    bhy.Dock = DockStyle.Bottom;
                    bhy.Text = StringTable.wy();
                    bhy.LinkClicked += new LinkLabelLinkClickedEventHandler(OnDetailLinkClicked);
                    footerPanel.Controls.Add(bhy);
                    try
                    {
                        footerPanel.Height += MeasureLineHeight(footerPanel.Font) + 6;
                    }
                    catch { }
                }
                bhy.Visible = true;
            }
            catch { }
        }

        /// <summary>
        /// Takes the bie semaphore for a named task. It returns true at once when the semaphore is
        /// free. Otherwise it shows a waiting message and retries every 500 ms until IsStopRequested() returns
        /// true, then returns false. This blocks the calling thread while it waits.
        /// </summary>
        private bool TryBeginTask(string name)
        {
            // bif holds the name of the task that owns the semaphore. ShowProgressStatus shows it
            // as a prefix when several source files are loaded.
            try
            {
                if (bie.Wait(0))
                {
                    bif = name ?? string.Empty;
                    return true;
                }
                SetStatusMessage(StringTable.wZ(), false);
                // The stop check runs before each 500 ms wait, so a stop request is noticed within
                // about half a second.
                while (!IsStopRequested())
                {
                    if (bie.Wait(500))
                    {
                        bif = name ?? string.Empty;
                        return true;
                    }
                }
                return false;
            }
            catch { return false; }
        }

        /// <summary>
        /// Must be paired with a successful TryBeginTask; AppendMessageChunked releases only when
        /// the semaphore was actually acquired.
        /// </summary>
        private void EndTask()
        {
            try
            {
                // The name is cleared before releasing, so this call cannot erase the name that
                // the next owner sets right after its Wait succeeds.
                bif = string.Empty;
                bie.Release();
            }
            catch { }
        }

        /// <summary>
        /// Callable from worker threads: it re-posts itself with BeginInvoke, which does not wait,
        /// so the label may change after the call returns.
        /// </summary>
        private void SetStatusMessage(string text, bool hide)
        {
            try
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new StatusMessageHandler(SetStatusMessage), new object[] { text, hide });
                    return;
                }
                if (footerPanel == null) return;
                // The label, the cancel button and their flow panel are created on first use and
                // added to the footer. The footer then grows once, by a text line, the button's
                // preferred height and 14 pixels of spacing.
                if (bhz == null)
                {
                    bhz = new Label();
                    bhz.Name = StringTable.wz();
                    bhz.AutoSize = true;
                    bhz.Dock = DockStyle.Bottom;
                    bhz.Visible = false;
                    footerPanel.Controls.Add(bhz);
                    bia = new Button();
                    bia.Name = StringTable.XA();
                    bia.Text = StringTable.Xa();
                    bia.AutoSize = true;
                    bia.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                    bia.Margin = new Padding(0, 2, 0, 0);
                    bia.Click += new EventHandler(OnCancelClicked);
                    bib = new FlowLayoutPanel();
                    bib.Name = StringTable.XB();
                    bib.Dock = DockStyle.Bottom;
                    bib.AutoSize = true;
                    bib.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                    bib.FlowDirection = FlowDirection.LeftToRight;
                    bib.WrapContents = false;
                    bib.Margin = new Padding(0);
                    bib.Padding = new Padding(0);
                    bib.Visible = false;
                    bib.Controls.Add(bia);
                    footerPanel.Controls.Add(bib);
                    try
                    {
                        footerPanel.Height += MeasureLineHeight(footerPanel.Font) + 6 + bia.PreferredSize.Height + 8;
                    }
                    catch { }
                }
                if (hide)
                {
                    bhz.Visible = false;
                    bia.Enabled = false;
                    if (bib != null) bib.Visible = false;
                    return;
                }
                bhz.Text = text;
                bhz.Visible = true;
                // The cancel button is shown only when bid allows it, and it stays disabled once
                // cancel has been pressed (bic).
                var showCancel = bid;
                if (bib != null) bib.Visible = showCancel;
                bia.Visible = showCancel;
                bia.Enabled = showCancel && !bic;
            }
            catch { }
        }

        /// <summary>
        /// One-shot: bic blocks further clicks until ai() clears it for the next run. The button is
        /// disabled and the status text changed at once, so the click shows as taken.
        /// </summary>
        private void OnCancelClicked(object sender, EventArgs e)
        {
            try
            {
                if (bic) return;
                bic = true;
                if (bia != null) bia.Enabled = false;
                if (bhz != null) bhz.Text = StringTable.Xb();
                try { AddLogLine(StringTable.XC()); } catch { }
            }
            catch { }
        }

        /// <summary>
        /// Divides by 1024 until the value is below 1024 or the last of five units is reached, and
        /// a negative input gives the StringTable.P() text. Example: 1536 becomes 1.5 with the
        /// second unit, and 3145728 becomes 3 with the third unit, each formatted with
        /// StringTable.Xe().
        /// </summary>
        private static string FormatFileSize(long bytes)
        {
            try
            {
                if (bytes < 0L) return StringTable.P();
                double size = bytes;
                var units = new string[] { StringTable.Xc(), StringTable.XD(), StringTable.uZ(), StringTable.Xd(), StringTable.XE() };
                var unit = 0;
                while (size >= 1024d && unit < units.Length - 1)
                {
                    size /= 1024d;
                    unit++;
                }
                return size.ToString(StringTable.Xe()) + StringTable.aP() + units[unit];
            }
            catch { return StringTable.P(); }
        }

        private void ShowProgressStatus(string name, long done, long total)
        {
            try
            {
                var shown = name ?? string.Empty;
                // Long names keep only their last 37 characters, behind the StringTable.aK() text.
                // Example: a 52-character name keeps characters 16 to 52.
                if (shown.Length > 40) shown = StringTable.aK() + shown.Substring(shown.Length - 37);
                var prefix = string.Empty;
                try
                {
                    // The task prefix appears only when more than one source file is loaded.
                    if (srcMboxFiles != null && srcMboxFiles.Count > 1)
                    {
                        var task = bif;
                        if (!string.IsNullOrEmpty(task)) prefix = task + StringTable.Ce();
                    }
                }
                catch { }
                SetStatusMessage(StringTable.XF() + prefix + shown + StringTable.Xf() + FormatFileSize(done) + StringTable.ad() + FormatFileSize(total) + StringTable.dD(), false);
            }
            catch { }
        }

        /// <summary>
        /// Appends one message and logs every failure with subject, size and innermost error.
        /// Authentication or access errors are reported once per run and rethrown. Memory errors
        /// raise the memory cap and keep the first such error text in firstSubject. On the first
        /// memory error of the run, A(message, size) is tried, followed by one more append whose
        /// result or exception goes to the caller. Every other case rethrows the original
        /// exception.
        /// </summary>
        private string AppendMessageWithRetry(string folder, MailMessage message, long size)
        {
            try
            {
                return Client.AppendMessage(folder, message);
            }
            catch (Exception cException)
            {
                try
                {
                    FileLogger.WriteLine(StringTable.XG() + (message == null || string.IsNullOrEmpty(message.Subject) ? StringTable.Xg() : message.Subject) + StringTable.Xf() + FormatFileSize(size) + StringTable.XH() + A(cException));
                }
                catch { }
                if (B(cException))
                {
                    // bcw keeps the problem report to one per run; BB() clears it.
                    if (!bcw)
                    {
                        bcw = true;
                        ReportProblem(StringTable.Xh() + A(cException) + StringTable.XI());
                    }
                    throw;
                }
                if (A(cException, size))
                {
                    // The cap is raised before the retry decision, so the log line below can say
                    // whether it went up.
                    var capRaised = TryUpdateMemoryCap(size);
                    try
                    {
                        if (string.IsNullOrEmpty(firstSubject)) firstSubject = A(cException);
                    }
                    catch { }
                    // compactRequested allows a single memory retry per run, not per message, so
                    // later memory failures only log and rethrow.
                    if (!compactRequested)
                    {
                        compactRequested = true;
                        var prepared = false;
                        try
                        {
                            prepared = A(message, size);
                        }
                        catch { prepared = false; }
                        if (prepared)
                        {
                            try
                            {
                                FileLogger.WriteLine(StringTable.qH() + (message == null || string.IsNullOrEmpty(message.Subject) ? StringTable.br() : message.Subject));
                            }
                            catch { }
                            return Client.AppendMessage(folder, message);
                        }
                    }
                    try
                    {
                        AddLogLine(StringTable.bH() + (message == null || string.IsNullOrEmpty(message.Subject) ? StringTable.br() : message.Subject) + StringTable.aN() + FormatFileSize(size) + StringTable.Xi() + (capRaised ? StringTable.XJ() : string.Empty));
                    }
                    catch { }
                }
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// Messages up to 3145728 bytes (3 MiB, measured as EML) go straight to
        /// AppendMessageWithRetry. Larger ones are appended while holding the bie semaphore, with a
        /// status line naming target, subject and size. If measuring fails, the size stays 0 and
        /// the message takes the direct path.
        /// </summary>
        private string AppendMessageChunked(string folder, MailMessage message)
        {
            long size = 0L;
            try { size = A(message); } catch { }
            if (size <= 3145728L) return AppendMessageWithRetry(folder, message, size);
            var target = string.Empty;
            var subject = string.Empty;
            try
            {
                target = GetTargetName();
                subject = message != null ? message.Subject ?? string.Empty : string.Empty;
            }
            catch { }
            // Long subjects keep their first 37 characters, followed by the StringTable.aK() text.
            if (subject.Length > 40) subject = subject.Substring(0, 37) + StringTable.aK();
            // acquired is false when a stop was requested while waiting; the finally block
            // releases the semaphore only when it was taken.
            var acquired = TryBeginTask(target);
            try
            {
                // Setting bid to false hides the cancel button on the status line during this
                // append.
                bid = false;
                SetStatusMessage(StringTable.Xj() + (target.Length > 0 ? target + StringTable.Ce() : string.Empty) + (subject.Length > 0 ? subject : StringTable.br()) + StringTable.Xf() + FormatFileSize(size) + StringTable.XK(), false);
                return AppendMessageWithRetry(folder, message, size);
            }
            finally
            {
                // The status line is hidden even when the append throws.
                try { SetStatusMessage(string.Empty, true); } catch { }
                if (acquired) EndTask();
            }
        }

        /// <summary>
        /// Runs on the UI thread, using Invoke when called elsewhere, so the caller blocks until
        /// the link is updated. It counts the file, keeps its folder in bii for OpenOutputFolder,
        /// and creates the footer link once.
        /// </summary>
        private void ReportExportedFile(string path)
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new Action<string>(ReportExportedFile), new object[] { path });
                    return;
                }
                // StartImport sets bih back to 0 for each run.
                System.Threading.Interlocked.Increment(ref bih);
                try
                {
                    if (!string.IsNullOrEmpty(path)) bii = Path.GetDirectoryName(path);
                }
                catch { }
                if (footerPanel == null) return;
                if (big == null)
                {
                    big = new LinkLabel();
                    big.Name = StringTable.Xk();
                    big.AutoSize = true;
                    big.Dock = DockStyle.Bottom;
                    big.LinkColor = Color.FromArgb(176, 90, 20);
                    big.ActiveLinkColor = Color.FromArgb(176, 90, 20);
                    big.LinkBehavior = LinkBehavior.HoverUnderline;
                    big.LinkClicked += new LinkLabelLinkClickedEventHandler(OpenOutputFolder);
                    footerPanel.Controls.Add(big);
                    try
                    {
                        footerPanel.Height += MeasureLineHeight(footerPanel.Font) + 6;
                    }
                    catch { }
                }
                // The wording is singular for exactly one file and plural otherwise, and biq picks
                // the second pair of texts. Example: bih 1 with biq false uses XN(), and bih 3
                // uses Xm().
                if (biq)
                    big.Text = bih.ToString() + (bih == 1 ? StringTable.Xl() : StringTable.XL()) + StringTable.XM();
                else
                    big.Text = bih.ToString() + (bih == 1 ? StringTable.XN() : StringTable.Xm()) + StringTable.Xn();
                big.Visible = true;
            }
            catch { }
        }

        /// <summary>
        /// In biq mode the link opens the result folder. Otherwise it opens the folder of the last
        /// exported file, falling back to the history folder when that one is gone, and does
        /// nothing if neither exists.
        /// </summary>
        private void OpenOutputFolder(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (biq)
                {
                    OpenResultFolder();
                    return;
                }
                var folder = bii;
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) folder = StoragePaths.ResolveHistoryFolder(string.Empty, string.Empty);
                // The folder is wrapped in double quotes, so a path with spaces reaches the
                // started program as one argument.
                if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder)) Process.Start(StringTable.VJ(), "\"" + folder + "\"");
            }
            catch { }
        }

        private void OnDetailLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) => OpenResultFolder();

        /// <summary>
        /// Opens the report file StringTable.XO() in the saved report folder when that file exists,
        /// and the folder itself otherwise. Without a saved folder the data folder is used, and a
        /// missing folder does nothing.
        /// </summary>
        private void OpenResultFolder()
        {
            try
            {
                var folder = bhx;
                if (string.IsNullOrEmpty(folder)) folder = StoragePaths.GetDataFolder();
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) return;
                var report = Path.Combine(folder, StringTable.XO());
                Process.Start(File.Exists(report) ? report : folder);
            }
            catch { }
        }

        /// <summary>
        /// Returns the first non-empty source name in this order: the current output file; the
        /// visible notes text; in multi-source mode, bci or the address found for senderName; then
        /// bcx; the account address from I(); and last the email box text. The result is empty when
        /// none applies or an error occurs.
        /// </summary>
        private string GetSourceDisplayName()
        {
            try
            {
                var current = CurrentFilePath;
                if (!string.IsNullOrEmpty(current)) return current;
                if (notesTextBox != null && notesTextBox.Visible && !string.IsNullOrEmpty(notesTextBox.Text.Trim())) return notesTextBox.Text.Trim();
                if (x())
                {
                    if (!string.IsNullOrEmpty(bci)) return bci;
                    var resolved = I(senderName);
                    if (!string.IsNullOrEmpty(resolved)) return resolved;
                }
                if (!string.IsNullOrEmpty(bcx)) return bcx;
                if (!string.IsNullOrEmpty(I())) return I();
                if (EmailTextBox != null && !string.IsNullOrEmpty(EmailTextBox.Text)) return EmailTextBox.Text.Trim();
            }
            catch { }
            return string.Empty;
        }

        /// <summary>
        /// Gives the title for one source file: the address found for its name without extension,
        /// else the StringTable.Xo() text when the notes box is visible, else the email box text,
        /// else empty.
        /// </summary>
        private string ResolveFileTitle(string path)
        {
            try
            {
                var name = Path.GetFileNameWithoutExtension(path ?? string.Empty);
                var address = FindUserAddress(name);
                if (!string.IsNullOrEmpty(address)) return address;
                if (notesTextBox != null && notesTextBox.Visible) return StringTable.Xo();
                if (EmailTextBox != null && !string.IsNullOrEmpty(EmailTextBox.Text)) return EmailTextBox.Text.Trim();
            }
            catch { }
            return string.Empty;
        }

        /// <summary>
        /// bij overrides senderName whenever it is set.
        /// </summary>
        private string GetTargetName()
        {
            var name = bij;
            if (!string.IsNullOrEmpty(name)) return name;
            return senderName;
        }

        private void SetSourceFile(string name)
        {
            try
            {
                if (progressTracker == null || string.IsNullOrEmpty(name)) return;
                // The file name is tracked in bik only while bij is empty. When the name changes
                // (ignoring case), the previous name goes to progressTracker.F before bik moves
                // on.
                if (string.IsNullOrEmpty(bij))
                {
                    if (!string.IsNullOrEmpty(bik) && !string.Equals(bik, name, StringComparison.OrdinalIgnoreCase)) progressTracker.F(bik);
                    bik = name;
                }
                progressTracker.a(name);
                if (activityLog != null) activityLog.A(string.IsNullOrEmpty(GetTargetName()) ? name : GetTargetName(), CurrentFilePath ?? string.Empty);   // the source's page in the report
                RefreshProgressBar();
            }
            catch { }
        }

        /// <summary>
        /// Ends a run. The heartbeat is stopped on the calling thread first, and the rest reruns on
        /// the UI thread through Invoke, which waits. On the UI thread, bfg is set so Be() no
        /// longer offers cancel; then the tracker and the bar are updated, the result links are
        /// shown, and b() unlocks the page and logs the outcome.
        /// </summary>
        private void FinishRun(bool stopped)
        {
            try { FileLogger.StopHeartbeat(); } catch { }
            try
            {
                if (InvokeRequired)
                {
                    try
                    {
                        Invoke(new Action<bool>(FinishRun), new object[] { stopped });
                    }
                    catch { }
                    return;
                }
                bfg = true;
                C(false);
                if (progressTracker != null)
                {
                    progressTracker.B(stopped);
                    RefreshProgressBar();
                }
                RevealResultsLink();
                ShowResultLink(stopped);
                b(stopped);
            }
            catch { }
        }

        /// <summary>
        /// Only planCode 36 forces implicit SSL; every other value leaves the choice to Auto.
        /// </summary>
        private SecurityOptions GetSecurityOptions()
        {
            try
            {
                if (planCode == 36) return SecurityOptions.SSLImplicit;
            }
            catch { }
            return SecurityOptions.Auto;
        }

        /// <summary>
        /// Security options are set after construction, and if setting them throws, the client
        /// keeps its default.
        /// </summary>
        private ImapClient CreateImapClient(string host, int port, string userName, string password)
        {
            var client = new ImapClient(host, port, userName, password);
            try
            {
                client.SecurityOptions = GetSecurityOptions();
            }
            catch { }
            return client;
        }

        /// <summary>
        /// Applies only when planCode is 36. The value is then mapped through
        /// FileHelpers.ResolveTargetPath with the server host and the ayy check box, and a changed
        /// value is logged once through RememberResolvedValue. Any error returns the value
        /// unchanged.
        /// </summary>
        private string ResolveCredential(string value, string context)
        {
            try
            {
                if (planCode != 36) return value;
                var option = false;
                try
                {
                    option = ayy != null && ayy.Checked;
                }
                catch { }
                var resolved = FileHelpers.ResolveTargetPath(value, context, A(), option);
                if (!string.Equals(resolved, value)) RememberResolvedValue(value, resolved);
                return resolved;
            }
            catch { return value; }
        }

        /// <summary>
        /// The first mapping for each original value wins and is logged once; later calls for the
        /// same value do nothing. bir is locked here and in Y(), and the log line is written
        /// outside the lock.
        /// </summary>
        private void RememberResolvedValue(string original, string resolved)
        {
            try
            {
                lock (bir)
                {
                    if (bir.ContainsKey(original)) return;
                    bir[original] = resolved;
                }
                AddLogLine(StringTable.XP() + original + StringTable.Xp() + resolved + StringTable.Bz());
            }
            catch { }
        }

        /// <summary>
        /// Applies only when planCode is 36. It fills a missing From address, a Date equal to
        /// DateTime.MinValue and an empty Message-ID, adding a marker for each fix. The first
        /// message needing fixes in a run is reported in the on-screen log (bis, cleared by BB),
        /// and every fix is written to the file log.
        /// </summary>
        private void EnsureMessageHeaders(MailMessage message)
        {
            try
            {
                if (planCode != 36) return;
                if (message == null) return;
                var fixes = string.Empty;
                try
                {
                    var missingFrom = true;
                    try
                    {
                        missingFrom = message.From == null || message.From.Address == null || message.From.Address.Trim().Length == 0;
                    }
                    catch { missingFrom = true; }
                    if (missingFrom)
                    {
                        var address = I();
                        // The account address is used only if it contains '@'; otherwise the
                        // StringTable.XQ() address is used.
                        if (string.IsNullOrEmpty(address) || address.IndexOf('@') < 0) address = StringTable.XQ();
                        message.From = new MailAddress(address);
                        fixes += StringTable.Xq();
                    }
                }
                catch { }
                try
                {
                    if (message.Date == DateTime.MinValue)
                    {
                        message.Date = DateTime.Now;
                        fixes += StringTable.XR();
                    }
                }
                catch { }
                try
                {
                    if (string.IsNullOrEmpty(message.MessageId))
                    {
                        // The new ID is a fresh GUID between the Mn() and Xr() texts, so every
                        // filled message gets a different ID.
                        message.MessageId = StringTable.Mn() + Guid.NewGuid().ToString(StringTable.LoadText564()) + StringTable.Xr();
                        fixes += StringTable.XS();
                    }
                }
                catch { }
                if (fixes.Length > 0)
                {
                    if (!bis)
                    {
                        bis = true;
                        try
                        {
                            AddLogLine(StringTable.Xs() + StringTable.XT() + fixes.Trim() + StringTable.Xt() + StringTable.XU());
                        }
                        catch { }
                    }
                    try
                    {
                        FileLogger.WriteLine(StringTable.Xu() + fixes.Trim());
                    }
                    catch { }
                }
            }
            catch { }
        }

        /// <summary>
        /// Applies only when planCode is 36 and the error text contains StringTable.XV(), ignoring
        /// case. It saves the message as EML into the history folder, at most five per run. bit
        /// counts the saved files, BB resets it, and file names run from 1 to 5.
        /// </summary>
        private void SaveDiagnosticEml(MailMessage message, string error)
        {
            try
            {
                if (planCode != 36) return;
                if (message == null || string.IsNullOrEmpty(error)) return;
                if (error.IndexOf(StringTable.XV(), StringComparison.OrdinalIgnoreCase) < 0) return;
                if (bit >= 5) return;
                // bit is incremented before saving, so a failed save still uses up one of the five
                // slots.
                bit++;
                var folder = StoragePaths.ResolveHistoryFolder(StringTable.Xv(), string.Empty);
                if (string.IsNullOrEmpty(folder)) return;
                var path = Path.Combine(folder, StringTable.XW() + bit.ToString() + StringTable.Ci());
                message.Save(path, SaveOptions.DefaultEml);
                try
                {
                    AddLogLine(StringTable.Xw() + StringTable.XX() + path);
                }
                catch { }
                try
                {
                    FileLogger.WriteLine(StringTable.Xx() + path + StringTable.XY() + error);
                }
                catch { }
            }
            catch { }
        }

        /// <summary>
        /// Reports the innermost exception. The message text depends on
        /// FileHelpers.IsPortOpen(strimapounterhost, impimapouterport), which runs before the box is
        /// shown.
        /// </summary>
        private void ShowFatalError(Exception exception)
        {
            var detail = string.Empty;
            string text;
            try
            {
                // Builds the same innermost-exception text as A(Exception), here in place.
                var inner = exception;
                while (inner != null && inner.InnerException != null) inner = inner.InnerException;
                if (inner != null) detail = inner.GetType().Name + StringTable.Ce() + inner.Message;
            }
            catch { }
            try
            {
                FileLogger.WriteLine(StringTable.Xy() + strimapounterhost + StringTable.LoadText582() + impimapouterport.ToString() + StringTable.XY() + detail);
            }
            catch { }
            try
            {
                AddLogLine(StringTable.XZ());
            }
            catch { }
            // A reachable port gives the general text; an unreachable one names the host and port.
            if (FileHelpers.IsPortOpen(strimapounterhost, impimapouterport))
                text = StringTable.Xz();
            else
                text = StringTable.xA() + strimapounterhost + StringTable.LoadText582() + impimapouterport.ToString() + StringTable.xa();
            if (detail.Length > 0) text = text + StringTable.xB() + detail;
            A(text, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// These static properties wrap fields that may be null and return an empty string instead.
        /// Because they are static, their values are shared by every instance of the form.
        /// </summary>
        private static string BaseFilePath
        {
            get { return bjb ?? string.Empty; }
            set { bjb = value; }
        }

        private static string CurrentFilePath
        {
            get { return bjc ?? string.Empty; }
            set { bjc = value; }
        }

        private static string StoreDisplayName
        {
            get { return bjd ?? string.Empty; }
            set { bjd = value; }
        }

        /// <summary>
        /// Replaces the list instead of clearing it, so a caller still holding the old list keeps
        /// its entries.
        /// </summary>
        private static void ResetFolderList() => bjh = new List<string[]>();

        /// <summary>
        /// Appends one level of the folder path that GetOrCreateTargetFolder rebuilds: the display
        /// name and the container class, with the class empty when it is not set. The order of
        /// calls gives the nesting order.
        /// </summary>
        private static void AddFolderEntry(FolderInfo folder)
        {
            try
            {
                if (folder == null) return;
                if (bjh == null) bjh = new List<string[]>();
                var containerClass = string.Empty;
                try
                {
                    if (folder.ContainerClass != null) containerClass = folder.ContainerClass;
                }
                catch { }
                bjh.Add(new string[] { folder.DisplayName, containerClass });
            }
            catch { }
        }

        private static string SubFolderName
        {
            get { return bje ?? string.Empty; }
            set { bje = value; }
        }

        /// <summary>
        /// Chooses the split size from the subOptionComboBox index: 0 is 2 GiB, 1 is 5 GiB, 3 is 20
        /// GiB and 4 is 30 GiB. Index 2, no selection, any other index or an error give 10 GiB.
        /// </summary>
        private long GetMaxFileSize()
        {
            try
            {
                var index = 2;
                if (subOptionComboBox != null && subOptionComboBox.SelectedIndex >= 0) index = subOptionComboBox.SelectedIndex;
                if (index == 0) return 2147483648L;
                if (index == 1) return 5368709120L;
                if (index == 3) return 21474836480L;
                if (index == 4) return 32212254720L;
                return 10737418240L;
            }
            catch { return 10737418240L; }
        }

        private bool IsSplitEnabled()
        {
            try
            {
                // Only planCode 0 with enableSubOptionCheckBox checked splits output.
                return planCode == 0 && enableSubOptionCheckBox != null && enableSubOptionCheckBox.Checked;
            }
            catch { return false; }
        }

        /// <summary>
        /// Must run before RollOverFileIfNeeded. The base and current paths start equal, bjf
        /// numbers the current part starting at 1, and bjg counts calls since the last size check.
        /// </summary>
        private void InitializeOutputTarget(string path, string displayName, string subFolder)
        {
            try
            {
                BaseFilePath = (path ?? string.Empty).Trim();
                CurrentFilePath = BaseFilePath;
                StoreDisplayName = displayName ?? string.Empty;
                SubFolderName = subFolder ?? string.Empty;
                bjf = 1;
                bjg = 0;
            }
            catch { }
        }

        /// <summary>
        /// Each call counts one step, and only every 20th call reads the file size. When the
        /// current PST is larger than GetMaxFileSize(), the open storage is disposed and a new
        /// Unicode PST is created, named after the base path plus the part number. The folder path
        /// is then rebuilt in it, and both ref folders point into the new file.
        /// </summary>
        private void RollOverFileIfNeeded(ref FolderInfo targetFolder, ref FolderInfo rootFolder)
        {
            try
            {
                if (!IsSplitEnabled()) return;
                if (aue == null || CurrentFilePath.Length == 0) return;
                bjg++;
                // Example: calls 1 to 19 return here; the 20th resets bjg to 0 and checks the
                // size.
                if (bjg < 20) return;
                bjg = 0;
                long length = 0L;
                try
                {
                    var info = new FileInfo(CurrentFilePath);
                    if (!info.Exists) return;
                    length = info.Length;
                }
                catch { return; }
                if (length <= GetMaxFileSize()) return;
                var basePath = BaseFilePath;
                // When the base path ends with the StringTable.LoadText616() suffix, its last four
                // characters are removed before the part number is added, so the suffix appears
                // only once.
                if (basePath.EndsWith(StringTable.LoadText616(), StringComparison.OrdinalIgnoreCase)) basePath = basePath.Substring(0, basePath.Length - 4);
                // The first rollover makes part 2, since bjf starts at 1.
                bjf++;
                var nextPath = basePath + StringTable.LoadText583() + bjf.ToString() + StringTable.LoadText616();
                // The old storage is closed before the new one replaces it in aue.
                try { aue.Dispose(); } catch { }
                aue = PersonalStorage.Create(nextPath, FileFormatVersion.Unicode);
                CurrentFilePath = nextPath;
                try
                {
                    if (activityLog != null) activityLog.SetPageTitle(GetTargetName(), BaseFilePath + StringTable.xb() + nextPath + StringTable.Cu());
                }
                catch { }
                try
                {
                    aue.Store.ChangeDisplayName(StoreDisplayName + StringTable.LoadText583() + bjf.ToString());
                }
                catch { }
                try
                {
                    // The size is logged in whole MiB; for example, 10737418241 bytes logs as
                    // 10240.
                    AddLogLine(StringTable.xC() + (length / 1024L / 1024L).ToString() + StringTable.xc() + nextPath);
                }
                catch { }
                var folder = aue.RootFolder;
                // The optional subfolder is added under the new root; if that fails, the root is
                // used.
                if (SubFolderName.Length > 0)
                {
                    try
                    {
                        folder = aue.RootFolder.AddSubFolder(SubFolderName);
                    }
                    catch { folder = aue.RootFolder; }
                }
                rootFolder = folder;
                targetFolder = GetOrCreateTargetFolder(folder);
            }
            catch (Exception cException)
            {
                try { FileLogger.WriteLine(StringTable.xD() + cException.Message); } catch { }
            }
        }

        /// <summary>
        /// Walks the recorded folder path from root, opening or creating each level by name. If a
        /// level cannot be created even without its container class, the walk stays at the current
        /// folder, so later levels go under it. Empty names are skipped, and with no recorded path
        /// the root itself is returned.
        /// </summary>
        private FolderInfo GetOrCreateTargetFolder(FolderInfo root)
        {
            var current = root;
            try
            {
                var entries = bjh;
                if (entries == null || entries.Count == 0) return current;
                for (var inx = 0; inx < entries.Count; inx++)
                {
                    var name = entries[inx][0] ?? string.Empty;
                    var containerClass = entries[inx][1] ?? string.Empty;
                    if (name.Length == 0) continue;
                    FolderInfo child = null;
                    try
                    {
                        child = current.GetSubFolder(name, true);
                    }
                    catch { }
                    if (child == null)
                    {
                        try
                        {
                            // The container class is passed only when it is set and does not equal
                            // StringTable.oM(); otherwise a plain folder is added.
                            if (containerClass.Length > 0 && !string.Equals(containerClass, StringTable.oM(), StringComparison.OrdinalIgnoreCase))
                                child = current.AddSubFolder(name, containerClass);
                            else
                                child = current.AddSubFolder(name);
                        }
                        catch
                        {
                            try
                            {
                                child = current.AddSubFolder(name);
                            }
                            catch { child = current; }
                        }
                    }
                    current = child;
                }
            }
            catch { }
            return current;
        }

        /// <summary>
        /// A check box counts when it exists and is ticked.
        /// </summary>
        private static bool A(CheckBox box) => box != null && box.Checked;

        /// <summary>
        /// Type and message of the innermost exception, for the log and the on-screen messages.
        /// </summary>
        private static string A(Exception exception)
        {
            var inner = exception;
            while (inner != null && inner.InnerException != null) inner = inner.InnerException;
            // Example: an Exception wrapping an IOException gives "IOException", then the
            // StringTable.Ce() text, then the IOException's message. A null exception gives an
            // empty string.
            return inner == null ? string.Empty : inner.GetType().Name + StringTable.Ce() + inner.Message;
        }

        /// <summary>
        /// An append that ran out of memory (anywhere in the exception chain) may succeed after
        /// memory is freed; the size is not needed to tell.
        /// </summary>
        private static bool A(Exception exception, long size)
        {
            for (var inner = exception; inner != null; inner = inner.InnerException)
                if (inner is OutOfMemoryException || inner is InsufficientMemoryException) return true;
            return false;
        }

        /// <summary>
        /// Prepares one retry of a large message: frees memory and checks that three times its size
        /// can be reserved.
        /// </summary>
        private static bool A(MailMessage message, long size)
        {
            Bh();
            // Example: a 10 MiB message passes 10485760 * 3 / 1048576 + 1 = 31. Any size above
            // about 633 MiB is capped at 1900, which also keeps the int cast in range.
            return message != null && CanReserveMemory((int)Math.Min(1900L, size * 3L / 1048576L + 1L));
        }

        /// <summary>
        /// Size in bytes of the message as it is sent (its EML form).
        /// </summary>
        private static long A(MailMessage message)
        {
            if (message == null) return 0L;
            using (var stream = new MemoryStream())
            {
                // The whole EML is built in memory, so measuring a large message costs about its
                // own size in memory.
                message.Save(stream, SaveOptions.DefaultEml);
                return stream.Length;
            }
        }

        /// <summary>
        /// Host of the account server, which FileHelpers.ResolveTargetPath names the folders for.
        /// </summary>
        private string A() => strimapounterhost ?? string.Empty;

        /// <summary>
        /// Errors that fail every time (sign-in refused, no right to write): retrying is useless.
        /// </summary>
        private static bool B(Exception exception)
        {
            for (var inner = exception; inner != null; inner = inner.InnerException)
                if (inner is System.Security.Authentication.AuthenticationException || inner is UnauthorizedAccessException) return true;
            return false;
        }

        /// <summary>
        /// Shows the folder of the current file as the running task.
        /// </summary>
        private void B(string name)
        {
            bif = name ?? string.Empty;
            ShowStatusDetail(bif);
        }

        /// <summary>
        /// Clears the results of the previous run.
        /// </summary>
        private void BB()
        {
            // bih and bii are not reset here; StartImport resets them separately.
            infoCount = skippedCount = errorCount = noticeCount = failedCount = invalidCount = savedCount = activityCount = 0;
            duplicateNoticeCount = skipNoticeCount = bit = 0;
            bcw = bis = bic = compactRequested = false;
            firstSubject = string.Empty;
            bhx = string.Empty;
            bho = false;
        }

        /// <summary>
        /// The cancel button of the status line is offered while inputs are locked and the run is
        /// not finished.
        /// </summary>
        private void Be()
        {
            // Example: three locked controls with bfg false offer cancel. After FinishRun sets
            // bfg, or once bht is empty, cancel is withdrawn.
            bid = bht.Count > 0 && !bfg;
            if (bia != null) bia.Enabled = bid && !bic;
            RefreshActionButton();
        }

        /// <summary>
        /// Part of the per-run reset in StartImport, which catches any error it throws.
        /// </summary>
        private void bi() => ResetMemoryCounters();

        private void w() => ResetFolderList();

        /// <summary>
        /// Forgets the previous run's resolved values under the same lock RememberResolvedValue
        /// uses, so each run logs its mappings anew.
        /// </summary>
        private void Y()
        {
            lock (bir) bir.Clear();
        }

        /// <summary>
        /// Clears both the external cancel state and bic, so the cancel button works again in a new
        /// run.
        /// </summary>
        private void ai()
        {
            SetCancelled(false);
            bic = false;
        }

        /// <summary>
        /// Back to the idle page once a run has finished or was stopped.
        /// </summary>
        private void b(bool stopped)
        {
            // Order: SetRunning(false), then unlock, then the log line that stopped selects.
            SetRunning(false);
            SetInputLocked(false);
            AddLogLine(stopped ? StringTable.uN() : StringTable.um());
        }

        /// <summary>
        /// Name of the chosen target: the list entry, or the folder/single option in those modes.
        /// </summary>
        private string GetListName() => fileSaveModeRadioButton.Checked ? listComboBox.Text : optionComboBox.Text;

        /// <summary>
        /// The chosen storage mode, when that choice is offered.
        /// </summary>
        private string GetStatusHint() => storageModeComboBox != null && storageModeComboBox.Visible ? storageModeComboBox.Text : string.Empty;

        /// <summary>
        /// Several source accounts are mapped to their own targets.
        /// </summary>
        private bool x() => multiSourceMode;

        private string I() => GetEmailAddress();

        /// <summary>
        /// Returns an empty string instead of null when no address is found for the name.
        /// </summary>
        private string I(string name) => FindUserAddress(name) ?? string.Empty;

        /// <summary>
        /// System and runtime, for the first lines of the run log.
        /// </summary>
        private static string af() => Environment.OSVersion.VersionString + StringTable.vL() + Environment.Version.ToString();

        /// <summary>
        /// Hides the links and status line of the previous run.
        /// </summary>
        private void HideExportLayout()
        {
            if (bhy != null) bhy.Visible = false;
            if (big != null) big.Visible = false;
            SetStatusMessage(string.Empty, true);
        }

        /// <summary>
        /// Shows the progress of the run under the account fields.
        /// </summary>
        private void ShowExportLayout()
        {
            progressBar.Visible = true;
            progressLabel.Visible = true;
            SetRunning(true);
        }

        /// <summary>
        /// Keeps the progress bar and its label above the other controls of the page.
        /// </summary>
        private void PositionStatusControls()
        {
            progressLabel.BringToFront();
            progressBar.BringToFront();
        }

        /// <summary>
        /// The action button stops a run, or opens the report once one was saved.
        /// </summary>
        private void RefreshActionButton()
        {
            if (actionButton == null) return;
            // Re-posts itself to the UI thread. The button is enabled while a report exists (bho)
            // or while inputs are locked.
            if (InvokeRequired) { BeginInvoke(new Action(RefreshActionButton)); return; }
            actionButton.Enabled = bho || bht.Count > 0;
        }

        /// <summary>
        /// Unlocks the page when the tracker reports nothing running any more.
        /// </summary>
        private void ResetAfterExport(string reason)
        {
            // Unlike the timer tick's other branch, this path also calls ResetForm() after
            // unlocking.
            FileLogger.WriteLine(reason);
            SetInputLocked(false);
            C(false);
            Be();
            ResetForm();
        }

        /// <summary>
        /// Raises the memory cap for a message larger than the last one that fitted. Returns true
        /// when the cap went up.
        /// </summary>
        private bool TryUpdateMemoryCap(long size)
        {
            // lastManagedBytes only grows. Example: a 5 MiB failure after an 8 MiB one returns
            // false and leaves the cap at 8 MiB. lowMemoryMode is set whenever the cap rises.
            if (size <= lastManagedBytes) return false;
            lastManagedBytes = size;
            lowMemoryMode = true;
            return true;
        }
    }
}
