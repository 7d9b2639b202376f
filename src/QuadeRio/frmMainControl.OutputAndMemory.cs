/*
 * Builds and lays out the output panel of the main form: the output folder, two megabyte limits
 * and the log file settings, plus their event handlers. It also guards a run through disk space
 * and memory checks, and it adds database views to the shared selection lists. The numeric boxes
 * write limitMb and secondLimitMb, which the disk checks read. CheckDiskSpaceBeforeStart clears
 * prunePending, sets watchedPath and calls ResetMemoryCounters, and CheckDiskSpaceDuringRun and
 * CheckMemoryPressure rely on that state as the run goes on. Every selection access copies or
 * appends ListSelectedPath and ListSelectedTags under syncRoot. The run checks set abortRequested
 * and the memory checks share static counters across threads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Domino;
using App.Icons;
using App.Strings;

namespace QuadeRio
{
    public partial class frmMainControl : Form
    {
        /// <summary>Adds every view of the database to the selection, unless an entry below the database path is already selected.</summary>
        private void CollectDatabaseViews(string databasePath, NotesDatabase database)
        {
            // Any exception ends the method silently, so views added before the failure stay in
            // the lists.
            try
            {
                if (database == null || string.IsNullOrEmpty(databasePath) || ListSelectedPath == null || ListSelectedTags == null)
                    return;

                // The list is copied under syncRoot so the scan below holds no lock and isn't
                // disturbed by other threads adding entries meanwhile.
                List<string> enc;
                lock (this.syncRoot)
                {
                    enc = new List<string>((System.Collections.Generic.IEnumerable<string>)this.ListSelectedPath);
                }
                for (int i = 0; i < enc.Count; i++)
                {
                    string x = enc[i];
                    // An entry counts as a child only when it is longer than databasePath and
                    // starts with it, ignoring case. For "C:\a.nsf", the entry "C:\a.nsf" + "x"
                    // matches, but an entry equal to the path itself does not, so a selected
                    // database alone doesn't block its views.
                    if (!string.IsNullOrEmpty(x) && x.Length > databasePath.Length && x.IndexOf(databasePath, 0, StringComparison.OrdinalIgnoreCase) == 0)
                        return; // at least one child selected
                }

                FileLogger.WriteLine(StringTable.uq() + databasePath + StringTable.uR());
                // A null result returns before the count line is logged, so nothing is added.
                object[] aobj = ViewCollector.GetViews(database);
                if (aobj == null)
                    return;

                // Counts only the views actually appended, which the closing log line reports.
                int hh = 0;
                for (int i = 0; i < aobj.Length; i++)
                {
                    NotesView notesView = null;
                    try
                    {
                        // The as cast yields null for items that aren't views, and those items are
                        // passed over.
                        notesView = (aobj[i] as NotesView);
                    }
                    catch
                    {
                    }
                    if (notesView != null)
                    {
                        try
                        {
                            // Unless blIncludeAllDocuments is set, the view whose name equals
                            // StringTable.ur(), ignoring case, is left out.
                            if (!blIncludeAllDocuments && string.Equals(notesView.Name, StringTable.ur(), StringComparison.OrdinalIgnoreCase))
                            {
                                continue;
                            }

                            // Views without a resolvable path are skipped rather than added with
                            // an incomplete entry.
                            string strFolderTag = GetViewPath(notesView);
                            if (strFolderTag == null)
                            {
                                continue;
                            }

                            // Path and tag are appended under one lock so the two lists grow
                            // together and index i in one matches index i in the other. The path
                            // is databasePath, the StringTable.BQ() separator and the view path.
                            lock (this.syncRoot)
                            {
                                this.ListSelectedPath.Add(databasePath + StringTable.BQ() + strFolderTag);
                                this.ListSelectedTags.Add(notesView.Name);
                            }
                            // An exception from one view is swallowed by the inner catch, so the
                            // remaining views are still processed.
                            hh++;
                        }
                        catch
                        {
                        }
                    }
                }
                // Logs how many views were added from this database.
                FileLogger.WriteLine(StringTable.uS() + hh.ToString() + StringTable.us());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds the output box: the output folder, the two free space limits (MB) and the log file settings.
        /// </summary>
        private void BuildOutputSection(TabPage page)
        {
            try
            {
                // A second call finds pathTextBox already set and returns, so the controls are
                // built only once per form.
                if (page == null || this.pathTextBox != null)
                    return;

                const int leftInset = 14;
                // The smaller font copies the family of optionCheckBox at 8.25 pt. If that fails,
                // smallFont stays null and is still assigned below.
                Font smallFont = null;
                try
                {
                    smallFont = new Font(this.optionCheckBox.Font.FontFamily, 8.25f);
                }
                catch
                {
                }

                // ===== Output folder =====
                this.pathLabel = new Label();
                this.pathLabel.Name = StringTable.uT();
                this.pathLabel.AutoSize = true;
                this.pathLabel.Text = StringTable.ut();
                // Only the first label gets a fixed spot here; LayoutOutputSection places and
                // sizes all the rest.
                this.pathLabel.Location = new Point(leftInset, 14);

                this.pathStatusLabel = new Label();
                this.pathStatusLabel.Name = StringTable.uU();
                this.pathStatusLabel.AutoSize = false;
                // AutoSize is off so the label keeps the width layout gives it and its text can
                // wrap within the panel.
                this.pathStatusLabel.Text = StringTable.uu();

                this.pathTextBox = new TextBox();
                this.pathTextBox.Name = StringTable.uV();
                this.pathTextBox.ReadOnly = true;

                this.pathBrowseButton = new Button();
                this.pathBrowseButton.Name = StringTable.uv();
                this.pathBrowseButton.Text = StringTable.uW();
                // The fixed width of 90 is what LayoutOutputSection subtracts to right-align the
                // button.
                this.pathBrowseButton.Width = 90;
                this.pathBrowseButton.Click += new EventHandler(OnBrowseOutputFolder);

                // ===== Free space limits (MB) =====
                this.sizeLabel = new Label();
                this.sizeLabel.Name = StringTable.uw();
                this.sizeLabel.AutoSize = true;
                this.sizeLabel.Text = StringTable.uX();

                this.limitLabel = new Label();
                this.limitLabel.Name = StringTable.ux();
                this.limitLabel.AutoSize = true;
                this.limitLabel.Text = StringTable.LoadText475();

                this.limitNumeric = new NumericUpDown();
                this.limitNumeric.Name = StringTable.uY();
                // The box accepts 0 to 1024000 megabytes in steps of 128. limitMb must lie in that
                // range, since NumericUpDown throws when Value is set outside Minimum and Maximum.
                this.limitNumeric.Minimum = 0;
                this.limitNumeric.Maximum = 1024000;
                this.limitNumeric.Increment = 128;
                this.limitNumeric.Value = this.limitMb;
                this.limitNumeric.Width = 82;
                this.limitNumeric.TextAlign = HorizontalAlignment.Right;
                // Both numeric boxes share OnLimitChanged, which reads both values on every
                // change.
                this.limitNumeric.ValueChanged += new EventHandler(this.OnLimitChanged);

                this.limitUnitLabel = new Label();
                this.limitUnitLabel.Name = StringTable.uy();
                this.limitUnitLabel.AutoSize = true;
                this.limitUnitLabel.Text = StringTable.uZ();

                this.secondLimitLabel = new Label();
                this.secondLimitLabel.Name = StringTable.uz();
                this.secondLimitLabel.AutoSize = true;
                this.secondLimitLabel.Text = StringTable.LoadText477();

                this.secondLimitNumeric = new NumericUpDown();
                this.secondLimitNumeric.Name = StringTable.VA();
                this.secondLimitNumeric.Minimum = 0;
                this.secondLimitNumeric.Maximum = 1024000;
                // The second limit steps by 64 MB, half the step of the first.
                this.secondLimitNumeric.Increment = 64;
                this.secondLimitNumeric.Value = this.secondLimitMb;
                this.secondLimitNumeric.Width = 82;
                this.secondLimitNumeric.TextAlign = HorizontalAlignment.Right;
                this.secondLimitNumeric.ValueChanged += new EventHandler(this.OnLimitChanged);

                this.secondLimitUnitLabel = new Label();
                this.secondLimitUnitLabel.Name = StringTable.Va();
                this.secondLimitUnitLabel.AutoSize = true;
                // Both unit labels take their text from StringTable.uZ().
                this.secondLimitUnitLabel.Text = StringTable.uZ();

                this.statusLabel = new Label();
                this.statusLabel.Name = StringTable.VB();
                this.statusLabel.AutoSize = false;
                this.statusLabel.Text = StringTable.Vb();

                // Styling failures only leave the default look. The controls are still added.
                try
                {
                    this.pathLabel.Font = optionCheckBox.Font;
                    this.pathLabel.ForeColor = optionCheckBox.ForeColor;
                    this.sizeLabel.Font = optionCheckBox.Font;
                    this.sizeLabel.ForeColor = optionCheckBox.ForeColor;
                    this.pathStatusLabel.Font = smallFont;
                    this.pathStatusLabel.ForeColor = FormTheme.SecondaryTextColor;
                    this.statusLabel.Font = smallFont;
                    this.statusLabel.ForeColor = FormTheme.SecondaryTextColor;
                    this.limitLabel.Font = smallFont;
                    this.secondLimitLabel.Font = smallFont;
                    this.limitUnitLabel.Font = smallFont;
                    this.secondLimitUnitLabel.Font = smallFont;
                    this.pathTextBox.Font = smallFont;
                    this.pathBrowseButton.Font = smallFont;
                }
                catch
                {
                }

                // The controls are parented to the page before layout runs, because
                // LayoutOutputSection returns early while pathTextBox has no parent.
                page.Controls.Add(this.pathLabel);
                page.Controls.Add(this.pathStatusLabel);
                page.Controls.Add(this.pathTextBox);
                page.Controls.Add(this.pathBrowseButton);
                page.Controls.Add(this.sizeLabel);
                page.Controls.Add(this.limitLabel);
                page.Controls.Add(this.limitNumeric);
                page.Controls.Add(this.limitUnitLabel);
                page.Controls.Add(this.secondLimitLabel);
                page.Controls.Add(this.secondLimitNumeric);
                page.Controls.Add(this.secondLimitUnitLabel);

                // the output folder row and the info line stretch to the panel width
                this.pathTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                // The browse button is anchored top-right only, so it moves with the right edge
                // while the text box to its left stretches.
                this.pathBrowseButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                this.pathStatusLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                this.statusLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

                // The info line is added after its anchor is set and is positioned later by
                // LayoutOutputSection.
                page.Controls.Add(this.statusLabel);

                // ===== Log file =====
                this.logPathLabel = new Label();
                this.logPathLabel.Name = StringTable.VC();
                this.logPathLabel.AutoSize = true;
                this.logPathLabel.Text = StringTable.Vc();

                this.logPathTextBox = new TextBox();
                this.logPathTextBox.Name = StringTable.VD();
                this.logPathTextBox.ReadOnly = true;
                // Click and Enter both select the whole read-only path so it can be copied in one
                // step.
                this.logPathTextBox.Click += new EventHandler(OnLogPathFocused);
                this.logPathTextBox.Enter += new EventHandler(OnLogPathFocused);

                this.openLogButton = new Button();
                this.openLogButton.Name = StringTable.Vd();
                this.openLogButton.Text = StringTable.uB();
                this.openLogButton.Width = 90;
                this.openLogButton.Click += new EventHandler(this.OnOpenLogClicked);

                this.logEnabledCheckBox = new CheckBox();
                this.logEnabledCheckBox.Name = StringTable.VE();
                this.logEnabledCheckBox.AutoSize = true;
                this.logEnabledCheckBox.Text = StringTable.Ve();
                // Checked is set before CheckedChanged is attached, so the initial value does not
                // call OnLogEnabledChanged or write a log line.
                this.logEnabledCheckBox.Checked = FileLogger.tracingEnabled;
                this.logEnabledCheckBox.CheckedChanged += new EventHandler(OnLogEnabledChanged);

                this.logNoteLabel = new Label();
                this.logNoteLabel.Name = StringTable.VF();
                this.logNoteLabel.AutoSize = false;
                this.logNoteLabel.Text = StringTable.Vf();

                try
                {
                    this.logPathLabel.Font = optionCheckBox.Font;
                    this.logPathLabel.ForeColor = optionCheckBox.ForeColor;
                    this.logNoteLabel.Font = smallFont;
                    this.logNoteLabel.ForeColor = FormTheme.SecondaryTextColor;
                    this.logPathTextBox.Font = smallFont;
                    this.openLogButton.Font = smallFont;
                    this.logEnabledCheckBox.Font = smallFont;
                }
                catch
                {
                }

                this.logPathTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                this.openLogButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                this.logNoteLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

                page.Controls.Add(this.logPathLabel);
                page.Controls.Add(this.logPathTextBox);
                page.Controls.Add(this.openLogButton);
                page.Controls.Add(this.logEnabledCheckBox);
                page.Controls.Add(this.logNoteLabel);

                // keep the controls inside the panel as it is resized
                page.Resize += new EventHandler(OnOutputPanelResize);
                page.ClientSizeChanged += new EventHandler(OnOutputPanelResize);

                // The folder text is filled before the first layout pass, which sizes the controls
                // around it.
                RefreshOutputFolderText();
                LayoutOutputSection();
            }
            catch
            {
            }
        }

        /// <summary>Shows the output folder, i.e. the temporary path without its trailing cache part.</summary>
        private void RefreshOutputFolderText()
        {
            try
            {
                if (this.pathTextBox == null)
                    return;

                // A null temporary path is shown as empty text.
                string target = (this.strTemporaryPath ?? string.Empty).Trim();
                string parent = target;
                try
                {
                    // Cuts the path at the first occurrence of the StringTable.od() marker,
                    // ignoring case. If the marker starts at index 7, the first 7 characters are
                    // shown. When the marker is at index 0 or absent, the whole path is shown.
                    int iCacheAt = target.IndexOf(StringTable.od(), System.StringComparison.OrdinalIgnoreCase);
                    if (iCacheAt > 0)
                        parent = target.Substring(0, iCacheAt);
                }
                catch
                {
                }

                // The box is read-only, so this text changes only through this method.
                this.pathTextBox.Text = parent;
            }
            catch
            {
            }
        }

        /// <summary>Chooses the output folder and creates a dated temporary folder inside it.</summary>
        private void OnBrowseOutputFolder(object sender, EventArgs e)
        {
            try
            {
                // The using block disposes the dialog on every exit path, including the early
                // returns.
                using (FolderBrowserDialog cc = new FolderBrowserDialog())
                {
                    cc.Description = StringTable.VG();
                    cc.ShowNewFolderButton = true;
                    try
                    {
                        // The dialog opens at the folder shown now, when there is one.
                        if (this.pathTextBox != null && this.pathTextBox.Text.Length > 0)
                            cc.SelectedPath = this.pathTextBox.Text;
                    }
                    catch
                    {
                    }

                    // Cancelling leaves strTemporaryPath and the shown folder unchanged.
                    if (cc.ShowDialog(this) != DialogResult.OK)
                        return;

                    string cmdSelFolder = cc.SelectedPath;
                    // A separator is appended first so the subfolder name at the next step is
                    // joined as a child rather than glued onto the folder name.
                    if (!cmdSelFolder.EndsWith(StringTable.BQ()))
                        cmdSelFolder += StringTable.BQ();

                    // the folder gets a date-time suffix so that two runs don't mix up
                    string dateStamp = DateTime.Now.ToString(StringTable.LoadText615());
                    // The new folder name is the StringTable.Vg() prefix plus the current time in
                    // the StringTable.LoadText615() format, created inside the chosen folder.
                    string strMailCacheParent = cmdSelFolder + StringTable.Vg() + dateStamp;

                    try
                    {
                        // Creation is skipped when the folder already exists, for example when the
                        // same stamp comes up twice.
                        if (!Directory.Exists(strMailCacheParent))
                            Directory.CreateDirectory(strMailCacheParent);
                    }
                    catch (Exception x)
                    {
                        // On failure the user sees the exception message and the previous
                        // temporary path stays in effect.
                        TopMostMessageBox.Show(StringTable.VH()
                            + System.Environment.NewLine + System.Environment.NewLine
                            + x.Message, this.strMessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    // The stored path ends with a separator, and lastTargetPath is cleared
                    // whenever a new folder is chosen.
                    this.strTemporaryPath = strMailCacheParent + StringTable.BQ();
                    this.lastTargetPath = string.Empty;
                    FileLogger.WriteLine(StringTable.Vh() + this.strTemporaryPath);
                    this.RefreshOutputFolderText();
                }
            }
            catch
            {
            }
        }

        /// <summary>Switches the log tracing on or off.</summary>
        private void OnLogEnabledChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.logEnabledCheckBox == null)
                    return;
                // FileLogger.tracingEnabled is static, so the change applies to all logging in the
                // process at once.
                FileLogger.tracingEnabled = this.logEnabledCheckBox.Checked;
                FileLogger.WriteLine(this.logEnabledCheckBox.Checked
                    ? StringTable.Vi()
                    : StringTable.VI());
            }
            catch
            {
            }
        }

        /// <summary>Starts the opener process with the given argument and logs the result.</summary>
        private bool TryOpenInExplorer(string argument, string title)
        {
            try
            {
                // Success means only that Process.Start did not throw. The title appears only in
                // the log line.
                System.Diagnostics.Process.Start(StringTable.VJ(), argument);
                FileLogger.WriteLine(StringTable.Vj() + title);
                return true;
            }
            catch (Exception ex)
            {
                // Failures are logged with the exception type and message and reported as false,
                // so the caller can try its next option.
                FileLogger.WriteLine(StringTable.VK() + title + StringTable.Ce()
                    + ex.GetType().Name + StringTable.Br() + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Selecting all on click and on focus makes the read-only path easy to copy.
        /// </summary>
        private void OnLogPathFocused(object sender, EventArgs e)
        {
            try
            {
                if (this.logPathTextBox != null)
                    this.logPathTextBox.SelectAll();
            }
            catch
            {
            }
        }

        /// <summary>Opens the log file, else its containing folder, else shows its path and copies it to the clipboard.</summary>
        private void OnOpenLogClicked(object sender, EventArgs e)
        {
            // Without a resolvable path, the user gets the StringTable.Vk() message and nothing is
            // opened.
            string strLogFile = string.Empty;
            try
            {
                try
                {
                    strLogFile = FileLogger.ResolveLogPath();
                }
                catch
                {
                }

                if (string.IsNullOrEmpty(strLogFile))
                {
                    TopMostMessageBox.Show(StringTable.Vk(), this.strMessageBoxCaption);
                    return;
                }

                string strContainingFolder = string.Empty;
                try
                {
                    // An invalid path leaves the folder empty, which skips the folder creation and
                    // the folder step below.
                    strContainingFolder = Path.GetDirectoryName(strLogFile);
                }
                catch
                {
                }
                try
                {
                    // The folder is created ahead of time so step 2 can still open it when the log
                    // file doesn't exist yet.
                    if (!string.IsNullOrEmpty(strContainingFolder) && !Directory.Exists(strContainingFolder))
                        Directory.CreateDirectory(strContainingFolder);
                }
                catch
                {
                }

                bool blLogFileExists = false;
                try
                {
                    blLogFileExists = File.Exists(strLogFile);
                }
                catch
                {
                }
                // The log records the path and whether the file exists, before any opening is
                // tried.
                FileLogger.WriteLine(StringTable.VL() + strLogFile + (blLogFileExists ? StringTable.VM() : StringTable.Vl()));

                // 1) the log file itself
                if (blLogFileExists && this.TryOpenInExplorer(StringTable.BZ() + strLogFile + StringTable.Bz(), StringTable.Vm()))
                    return;

                // 2) the containing folder
                if (!string.IsNullOrEmpty(strContainingFolder) && Directory.Exists(strContainingFolder)
                    && this.TryOpenInExplorer(strContainingFolder, StringTable.VN()))
                    return;

                // 3) show the path (and copy it to the clipboard when possible)
                bool blClipboardSet = false;
                // If the clipboard can't be set, only the clipboard note at the end of the message
                // is left out.
                try
                {
                    Clipboard.SetText(strLogFile);
                    blClipboardSet = true;
                }
                catch
                {
                }
                TopMostMessageBox.Show(StringTable.Vn()
                    + System.Environment.NewLine + System.Environment.NewLine
                    + strLogFile + System.Environment.NewLine + System.Environment.NewLine
                    + StringTable.VO()
                    + (blClipboardSet ? StringTable.Vo() : string.Empty), this.strMessageBoxCaption);
            }
            catch (Exception ex)
            {
                // Unexpected errors are only logged, and the logging itself may fail silently.
                try
                {
                    FileLogger.WriteLine(StringTable.VP() + ex.GetType().Name + StringTable.Br() + ex.Message);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// LayoutOutputSection moves and resizes controls, which can raise Resize or
        /// ClientSizeChanged again. layoutBusy makes those nested calls return at once.
        /// </summary>
        private void OnOutputPanelResize(object sender, EventArgs e)
        {
            if (this.layoutBusy)
                return;
            this.layoutBusy = true;
            try
            {
                LayoutOutputSection();
            }
            finally
            {
                // The finally block clears the flag even if layout throws, so later resizes still
                // lay out.
                this.layoutBusy = false;
            }
        }

        /// <summary>The numeric boxes show megabytes.</summary>
        private void OnLimitChanged(object sender, EventArgs e)
        {
            try
            {
                // Both fields are refreshed whichever box changed. The decimal value fits in int
                // because the boxes stop at 1024000.
                if (this.limitNumeric != null)
                    this.limitMb = (int)this.limitNumeric.Value;
                if (this.secondLimitNumeric != null)
                    this.secondLimitMb = (int)this.secondLimitNumeric.Value;
            }
            catch
            {
            }
        }

        /// <summary>Lays out the rows of the output panel from the current control sizes and panel width.</summary>
        private void LayoutOutputSection()
        {
            try
            {
                // A null text box means BuildOutputSection hasn't run, so there is nothing to
                // place.
                if (this.pathTextBox == null)
                    return;

                Control pf = this.pathTextBox.Parent;
                if (pf == null)
                    return; // not added yet

                // All offsets and sizes are passed through g before use.
                int gap = g(14);        // left margin
                int pos = g(34);        // input control left edge
                int gapSmall = g(6);
                int gapExtra = g(22);   // extra space between the output folder block and the limits block

                int pfw = pf.ClientSize.Width;

                // hidden tabs may report a too small ClientSize at layout time; fall back to the host width
                try
                {
                    // Applies only when the panel reports less than g(300) while mainTabControl is
                    // wider than g(200). The tab control width minus g(30) is then used.
                    if (pfw < g(300) && this.mainTabControl != null && this.mainTabControl.Width > g(200))
                        pfw = this.mainTabControl.Width - g(30);
                }
                catch
                {
                }

                // This is the width available to the input rows from pos to the right margin of
                // g(16). It never drops below g(260), so a narrow panel lets rows run past its
                // edge instead of shrinking them. If g returns its input, a width of 500 gives 500
                // - 34 - 16 = 450, and a width of 250 gives 200, which is raised to 260.
                int innerRightHard = pfw - pos - g(16);
                if (innerRightHard < g(260))
                    innerRightHard = g(260);

                int curTop = this.g(14);

                // --- Output folder block ---
                this.pathLabel.Location = new Point(gap, curTop);
                curTop = this.pathLabel.Bottom + gapSmall;

                // The button's right edge sits at pos + innerRightHard, and it is centred on the
                // text box. With a 20 px box and a 26 px button the offset is (20 - 26) / 2 = -3.
                this.pathBrowseButton.Location = new Point(pos + innerRightHard - this.pathBrowseButton.Width, curTop + (this.pathTextBox.Height - this.pathBrowseButton.Height) / 2);
                this.pathTextBox.Location = new Point(pos, curTop);
                // The text box fills the space up to g(8) before the button. With pos 34, width
                // 450 and a 90 px button, the button's left edge is 394 and the box is 394 - 34 -
                // 8 = 352 wide.
                this.pathTextBox.Width = this.pathBrowseButton.Left - pos - this.g(8);

                // The next row starts below whichever of the two controls reaches lower.
                curTop = Math.Max(this.pathTextBox.Bottom, this.pathBrowseButton.Bottom) + this.g(4);
                // The value returned by PlaceControl becomes the running top, then gapExtra
                // separates the folder block from the limits block.
                curTop = this.PlaceControl(this.pathStatusLabel, pos, curTop, innerRightHard) + gapExtra;

                // --- Limits block (two numeric rows) ---
                this.sizeLabel.Location = new Point(gap, curTop);
                curTop = this.sizeLabel.Bottom + gapSmall + this.g(2);

                // The label column takes the wider of the two limit labels so both numeric boxes
                // start at the same x. Widths of 120 and 150 put fieldLeftPos at 34 + 150 + 12 =
                // 196.
                int iLabelColumnWidth = this.limitLabel.Width;
                if (this.secondLimitLabel.Width > iLabelColumnWidth)
                    iLabelColumnWidth = this.secondLimitLabel.Width;
                int fieldLeftPos = pos + iLabelColumnWidth + this.g(12);

                // Each label and unit text is centred vertically on its numeric box. Unit labels
                // sit g(6) to the right of the box.
                this.limitLabel.Location = new Point(pos, curTop + (this.limitNumeric.Height - this.limitLabel.Height) / 2);
                this.limitNumeric.Location = new Point(fieldLeftPos, curTop);
                this.limitUnitLabel.Location = new Point(this.limitNumeric.Right + this.g(6), curTop + (this.limitNumeric.Height - this.limitUnitLabel.Height) / 2);

                curTop = this.limitNumeric.Bottom + gapSmall;
                this.secondLimitLabel.Location = new Point(pos, curTop + (this.secondLimitNumeric.Height - this.secondLimitLabel.Height) / 2);
                this.secondLimitNumeric.Location = new Point(fieldLeftPos, curTop);
                this.secondLimitUnitLabel.Location = new Point(this.secondLimitNumeric.Right + this.g(6), curTop + (this.secondLimitNumeric.Height - this.secondLimitUnitLabel.Height) / 2);

                curTop = this.secondLimitNumeric.Bottom + this.g(8);
                // The info line follows g(8) below the second limit row. Its placement sets the
                // top for the log block.
                curTop = this.PlaceControl(this.statusLabel, pos, curTop, innerRightHard);

                // --- Log file block ---
                if (this.logPathLabel != null)
                {
                    curTop += this.g(18);
                    this.logPathLabel.Location = new Point(gap, curTop);
                    curTop = this.logPathLabel.Bottom + gapSmall;

                    try
                    {
                        // The path is resolved again on every layout pass. It is assigned only
                        // when it differs, so an unchanged box isn't rewritten.
                        string strLogFile = FileLogger.ResolveLogPath();
                        if (this.logPathTextBox.Text != strLogFile)
                            this.logPathTextBox.Text = strLogFile;
                    }
                    catch
                    {
                    }

                    int iOpenButtonWidth = this.openLogButton.Width;
                    this.logPathTextBox.Location = new Point(pos, curTop);
                    // This row is computed from the left, with the same result as the folder row.
                    // With width 450 and a 90 px button, the box is 352 wide, ends at 386, and the
                    // button starts at 394.
                    this.logPathTextBox.Width = innerRightHard - iOpenButtonWidth - this.g(8);
                    this.openLogButton.Location = new Point(this.logPathTextBox.Right + this.g(8), curTop + (this.logPathTextBox.Height - this.openLogButton.Height) / 2);

                    // The check box row starts g(8) below the lower of the text box and the
                    // button.
                    int iMaxBottom = this.logPathTextBox.Bottom;
                    if (this.openLogButton.Bottom > iMaxBottom)
                        iMaxBottom = this.openLogButton.Bottom;

                    curTop = iMaxBottom + this.g(8);
                    this.logEnabledCheckBox.Location = new Point(pos, curTop);
                    curTop = this.logEnabledCheckBox.Bottom + this.g(6);
                    curTop = this.PlaceControl(this.logNoteLabel, pos, curTop, innerRightHard);
                }

                // footerLabel sits g(18) below the last placed row, whether or not the log block
                // ran.
                if (this.footerLabel != null)
                    this.footerLabel.Location = new Point(gap, curTop + this.g(18));
            }
            catch
            {
            }
        }

        /// <summary>Resets all space and memory warning counters.</summary>
        private static void ResetMemoryCounters()
        {
            // These fields are static, so the reset applies to every thread and every form
            // instance. CheckDiskSpaceBeforeStart calls it so each run starts with zeroed counters
            // and low memory mode off.
            try
            {
                // The owner slot is cleared atomically because worker threads compete for it
                // through Interlocked calls.
                Interlocked.Exchange(ref memoryOwnerThread, 0);
                warningStreak = 0;
                warnGuard = 0;
                rejectedEntries = 0;
                waitCount = 0;
                maxPrivateBytes = 0L;
                lastManagedBytes = 0L;
                lowMemoryMode = false;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Free space, in bytes, on the drive holding the path (a file or a folder, existing or not), or -1 when it can't be determined.
        /// </summary>
        private static long GetDiskFreeBytes(string strPath)
        {
            try
            {
                // Every failure path returns -1, which callers read as unknown and do not warn on.
                if (string.IsNullOrEmpty(strPath))
                    return -1;

                string strProbe = strPath.Trim();
                ulong ulFreeBytesAvailable, ulTotalNumberOfBytes, ulTotalNumberOfFreeBytes;
                try
                {
                    // A path that isn't an existing folder is replaced by its parent, one level
                    // only. "D:\data\box.mbx" is probed as "D:\data".
                    if (!Directory.Exists(strProbe))
                    {
                        string strParent = Path.GetDirectoryName(strProbe);
                        if (!string.IsNullOrEmpty(strParent))
                            strProbe = strParent;
                    }
                }
                catch
                {
                }

                // The probe is empty only when the original path was whitespace.
                if (strProbe.Length == 0)
                    return -1;

                // The probe always ends with the StringTable.BQ() separator before it is handed to
                // A.
                if (!strProbe.EndsWith(StringTable.BQ()))
                    strProbe += StringTable.BQ();

                // When A fails, the result is -1. Otherwise only the first of its three out values
                // is returned, cast to long.
                if (!A(strProbe, out ulFreeBytesAvailable, out ulTotalNumberOfBytes, out ulTotalNumberOfFreeBytes))
                    return -1;

                return (long)ulFreeBytesAvailable;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Values of at least 1 GiB are divided by 1024^3 and formatted with StringTable.Vp(), plus
        /// the StringTable.VQ() suffix. Smaller values are shown as whole megabytes, truncated,
        /// with the StringTable.dl() suffix. 5,000,000 bytes shows as 4, and 1,610,612,736 bytes as
        /// 1.5 in the gigabyte format.
        /// </summary>
        private static string FormatBytes(long lBytes)
        {
            if (lBytes >= 1024L * 1024L * 1024L)
                return (lBytes / (1024.0 * 1024.0 * 1024.0)).ToString(StringTable.Vp()) + StringTable.VQ();
            return (lBytes / (1024L * 1024L)).ToString(StringTable.CachedString976()) + StringTable.dl();
        }

        /// <summary>Checks the free space on the source drive (and the temporary drive) before the run; asks the user whether to go on when it is low.</summary>
        private bool CheckDiskSpaceBeforeStart()
        {
            try
            {
                // prunePending and watchedPath are cleared first, so any early return below leaves
                // CheckDiskSpaceDuringRun with no path to watch.
                this.prunePending = 0;
                this.watchedPath = string.Empty;
                ResetMemoryCounters();
                // In the legacy format, the run starts without any space check and watchedPath
                // stays empty.
                if (IsLegacyFormat())
                    return true;

                string strSource = string.Empty;
                try
                {
                    strSource = this.notesTextBox == null ? string.Empty : this.notesTextBox.Text.Trim();
                }
                catch
                {
                }
                if (strSource.Length == 0)
                    return true;

                // watchedPath is set before free space is read, so the path is watched during the
                // run even when this lookup gives -1.
                this.watchedPath = strSource;
                long lFreeBytes = GetDiskFreeBytes(strSource);
                if (lFreeBytes < 0L)
                    return true;

                // Sums the sizes of the source files that exist. Missing or unreadable files add
                // nothing, and an empty list leaves 0, which disables the size test.
                long lSourceBytes = 0L;
                try
                {
                    for (int i = 0; i < srcMboxFiles.Count; i++)
                    {
                        try
                        {
                            FileInfo fileInfo = new FileInfo(srcMboxFiles[i].ToString());
                            if (fileInfo.Exists)
                                lSourceBytes += fileInfo.Length;
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }

                // The multiplication is done in long so the largest limit, 1024000 MB, gives
                // 1,073,741,824,000 bytes without int overflow.
                long lLimitBytes = this.limitMb * 1048576L;
                string strTemp = string.Empty;
                long lTempFreeBytes = -1L;
                try
                {
                    strTemp = (this.strTemporaryPath ?? string.Empty).Trim();
                    // The temporary drive is checked only when its root differs from the source
                    // root, ignoring case. On the same drive, lTempFreeBytes stays -1 and the
                    // source check covers it.
                    if (strTemp.Length > 0 && !string.Equals(Path.GetPathRoot(strTemp), Path.GetPathRoot(strSource), StringComparison.OrdinalIgnoreCase))
                        lTempFreeBytes = GetDiskFreeBytes(strTemp);
                }
                catch
                {
                }

                // A limit of 0 turns off both limit tests. With 2 GB free and a 4096 MB limit, the
                // first test is true. With 10 GB free and 12 GB of source files, only the second
                // is.
                bool blBelowLimit = lLimitBytes > 0L && lFreeBytes < lLimitBytes;
                bool blBelowSource = lSourceBytes > 0L && lFreeBytes < lSourceBytes;
                bool blTempBelowLimit = lLimitBytes > 0L && lTempFreeBytes >= 0L && lTempFreeBytes < lLimitBytes;
                // When no test fires, the run starts without a prompt or log line.
                if (!blBelowLimit && !blBelowSource && !blTempBelowLimit)
                    return true;

                FileLogger.WriteLine(StringTable.Vq() + strSource + StringTable.VR() + FormatBytes(lFreeBytes) + StringTable.Vr()
                    + (lSourceBytes > 0L ? FormatBytes(lSourceBytes) : StringTable.CH())
                    + (lTempFreeBytes >= 0L ? StringTable.Vs() + strTemp + StringTable.VT() + FormatBytes(lTempFreeBytes) : StringTable.VS()));

                // The temporary drive paragraph is added only when that drive is below the limit.
                StringBuilder message = new StringBuilder();
                message.Append(StringTable.Vt()).Append(FormatBytes(lFreeBytes)).Append(StringTable.VU())
                    .Append(System.Environment.NewLine).Append(System.Environment.NewLine)
                    .Append(StringTable.CachedString969()).Append(strSource).Append(System.Environment.NewLine);
                if (lSourceBytes > 0L)
                    message.Append(System.Environment.NewLine).Append(StringTable.Vu()).Append(FormatBytes(lSourceBytes)).Append(StringTable.VV());
                if (blTempBelowLimit)
                    message.Append(System.Environment.NewLine).Append(System.Environment.NewLine)
                        .Append(StringTable.Vv()).Append(StringTable.VW()).Append(FormatBytes(lTempFreeBytes)).Append(StringTable.Vw())
                        .Append(System.Environment.NewLine).Append(StringTable.CachedString969()).Append(strTemp)
                        .Append(System.Environment.NewLine).Append(StringTable.VX());
                message.Append(System.Environment.NewLine).Append(System.Environment.NewLine)
                    .Append(StringTable.Vx()).Append(StringTable.VY())
                    .Append(System.Environment.NewLine).Append(System.Environment.NewLine)
                    .Append(StringTable.Vy());
                // Yes starts the run. No returns false so the caller doesn't start.
                return TopMostMessageBox.Show(message.ToString(), this.strMessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes;
            }
            catch
            {
                // Unexpected errors let the run start rather than block it.
                return true;
            }
        }

        /// <summary>During the run: asks once whether to go on when the free space on the source drive drops below the second limit.</summary>
        private void CheckDiskSpaceDuringRun()
        {
            string prompt = null;
            try
            {
                string strPath = this.watchedPath;
                // The path is empty when the start check returned early, so no check runs.
                if (string.IsNullOrEmpty(strPath))
                    return;
                // A nonzero value means the prompt was already shown this run. Only
                // CheckDiskSpaceBeforeStart clears it, so the user is asked at most once per run.
                if (this.prunePending != 0)
                    return;
                // A second limit of 0 disables the check during the run.
                long lLimitBytes = this.secondLimitMb * 1048576L;
                if (lLimitBytes <= 0L)
                    return;
                long lFreeBytes = GetDiskFreeBytes(strPath);
                // Unknown free space (-1) and enough free space both end the check quietly.
                if (lFreeBytes < 0L || lFreeBytes >= lLimitBytes)
                    return;
                // Only the thread that switches prunePending from 0 to 1 goes on to prompt. The
                // plain test above is a cheap early exit before this atomic claim.
                if (Interlocked.CompareExchange(ref this.prunePending, 1, 0) != 0)
                    return;

                FileLogger.WriteLine(StringTable.VZ() + FormatBytes(lFreeBytes) + StringTable.Vz() + strPath + StringTable.vA());
                prompt = StringTable.UO() + FormatBytes(lFreeBytes) + StringTable.va()
                    + System.Environment.NewLine + System.Environment.NewLine
                    + StringTable.CachedString969() + strPath
                    + System.Environment.NewLine + System.Environment.NewLine
                    + StringTable.vB() + StringTable.vb()
                    + System.Environment.NewLine + System.Environment.NewLine
                    + StringTable.vC();

                // The default answer is Yes, so the run goes on if the prompt can't be shown.
                DialogResult answer = DialogResult.Yes;
                try
                {
                    // From a worker thread the dialog is marshalled with Invoke, and the worker
                    // waits there until the user answers.
                    if (this.InvokeRequired)
                        answer = (DialogResult)this.Invoke(new Func<DialogResult>(() => TopMostMessageBox.Show(prompt, this.strMessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation)));
                    else
                        answer = TopMostMessageBox.Show(prompt, this.strMessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                }
                catch
                {
                }

                // Any answer other than Yes is logged and sets abortRequested.
                if (answer != DialogResult.Yes)
                {
                    FileLogger.WriteLine(StringTable.vc());
                    this.abortRequested = true;
                }
                else
                    FileLogger.WriteLine(StringTable.vD());
            }
            catch
            {
            }
        }

        /// <summary>In low memory mode lets only one thread at a time go on while managed memory is high; waits at most two minutes.</summary>
        private void WaitForMemoryTurn()
        {
            try
            {
                // Low memory mode is set by CheckMemoryPressure. Outside it, every thread proceeds
                // at once.
                if (!lowMemoryMode)
                    return;
                int iThreadId = Thread.CurrentThread.ManagedThreadId;
                int iWaitedMs = 0;
                while (true)
                {
                    // An abort or stop request returns without taking ownership.
                    if (this.abortRequested || this.IsStopRequested())
                        return;
                    long lManagedBytes = GC.GetTotalMemory(false);
                    // The soft limit is 768 MB in a 64-bit process and 256 MB otherwise. The base
                    // threshold is two thirds of it: 512 MB, or 178,956,970 bytes in 32-bit.
                    long lSoftLimit = (Environment.Is64BitProcess ? 768L : 256L) * 1048576L;
                    long lThreshold = lSoftLimit * 2L / 3L;
                    long lLast = lastManagedBytes;
                    // After a collection, lastManagedBytes can raise the threshold to last +
                    // soft/8, capped at soft - soft/16. In 64-bit, last = 450 MB gives 546 MB,
                    // last = 700 MB is capped at 720 MB, and last = 300 MB gives 396 MB, which
                    // leaves the base 512 MB.
                    if (lLast > 0L)
                    {
                        long lRaised = lLast + lSoftLimit / 8L;
                        long lCap = lSoftLimit - lSoftLimit / 16L;
                        if (lRaised > lCap)
                            lRaised = lCap;
                        if (lRaised > lThreshold)
                            lThreshold = lRaised;
                    }
                    // Below the threshold, the owner slot is cleared whoever holds it, and the
                    // caller proceeds.
                    if (lManagedBytes < lThreshold)
                    {
                        Interlocked.Exchange(ref memoryOwnerThread, 0);
                        return;
                    }

                    // The caller proceeds if it takes the free slot or already holds it. Otherwise
                    // it waits for the owner.
                    int iOwner = Interlocked.CompareExchange(ref memoryOwnerThread, iThreadId, 0);
                    if (iOwner == 0 || iOwner == iThreadId)
                        return;

                    // waitCount rises and a line is logged once per waiting call, on the first
                    // pass only.
                    if (iWaitedMs == 0)
                    {
                        waitCount++;
                        FileLogger.WriteLine(StringTable.vd() + (lManagedBytes / 1048576L).ToString(StringTable.CachedString976()) + StringTable.vE() + waitCount.ToString() + StringTable.ve());
                    }
                    // After 120,000 ms, or 480 sleeps of 250 ms, the thread tries once to take the
                    // slot from the owner it saw, then proceeds whether or not that succeeds.
                    if (iWaitedMs >= 120000)
                    {
                        Interlocked.CompareExchange(ref memoryOwnerThread, iThreadId, iOwner);
                        FileLogger.WriteLine(StringTable.vF());
                        return;
                    }
                    // Memory is read again after each 250 ms sleep, so a drop below the threshold
                    // ends the wait.
                    Thread.Sleep(250);
                    iWaitedMs += 250;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The slot is cleared only if the calling thread holds it, so a release by another thread
        /// has no effect.
        /// </summary>
        private static void ReleaseMemoryTurn()
        {
            try
            {
                Interlocked.CompareExchange(ref memoryOwnerThread, 0, Thread.CurrentThread.ManagedThreadId);
            }
            catch
            {
            }
        }

        /// <summary>Returns true when a large document can't get the memory it needs and has to be skipped.</summary>
        private bool ShouldSkipLargeEntry(NotesViewEntry entry)
        {
            try
            {
                if (entry == null)
                    return false;
                // A 64-bit process checks only in low memory mode. A 32-bit process always checks.
                if (Environment.Is64BitProcess && !lowMemoryMode)
                    return false;

                int iSize = 0;
                try
                {
                    // A missing document, or one whose size can't be read, is never skipped.
                    NotesDocument document = entry.Document;
                    if (document == null)
                        return false;
                    iSize = document.Size;
                }
                catch
                {
                    return false;
                }

                // Documents under 96 MB in 64-bit, or 24 MB in 32-bit, always pass. Sizes are
                // truncated to whole megabytes, so 25,000,000 bytes counts as 23 MB.
                int iMinMb = Environment.Is64BitProcess ? 96 : 24;
                int iSizeMb = (int)(iSize / 1048576L);
                if (iSizeMb < iMinMb)
                    return false;

                // Three times the document size is requested, capped at 1900 MB. A 100 MB document
                // asks for 300 MB. A 700 MB one would need 2100 MB and asks for 1900 MB.
                int iNeededMb = iSizeMb * 3;
                if (iNeededMb > 1900)
                    iNeededMb = 1900;
                // On failure, Bh is called and the reservation is tried once more before the entry
                // is rejected.
                bool blAvailable = CanReserveMemory(iNeededMb);
                if (!blAvailable)
                {
                    Bh();
                    blAvailable = CanReserveMemory(iNeededMb);
                }
                if (blAvailable)
                    return false;

                // rejectedEntries is static, counts skips across threads, and is cleared by
                // ResetMemoryCounters.
                rejectedEntries++;
                FileLogger.WriteLine(StringTable.vf() + iSizeMb.ToString(StringTable.CachedString976()) + StringTable.vG()
                    + iNeededMb.ToString(StringTable.CachedString976()) + StringTable.vg() + rejectedEntries.ToString() + StringTable.ve());
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// MemoryFailPoint throws InsufficientMemoryException when the amount isn't available. It
        /// is disposed at once, so this only tests availability and reserves nothing afterwards.
        /// </summary>
        private static bool CanReserveMemory(int iMegabytes)
        {
            try
            {
                using (new MemoryFailPoint(iMegabytes))
                {
                }
                return true;
            }
            catch (InsufficientMemoryException)
            {
                return false;
            }
            catch
            {
                // Any other exception reports the memory as available.
                return true;
            }
        }

        /// <summary>Called per processed item: checks disk space and memory use, collects garbage when needed and stops the run after repeated high memory use.</summary>
        private void CheckMemoryPressure()
        {
            string warning = null;
            try
            {
                // Both fields are cleared on every call, before the interval test.
                this.firstSubject = null;
                this.compactRequested = false;
                this.checkCounter++;
                FileLogger.RecordThreadCall();
                // Full checks run every 50th call in low memory mode and every 200th otherwise.
                // Call 150 is checked only in low memory mode.
                int iInterval = lowMemoryMode ? 50 : 200;
                if (this.checkCounter % iInterval != 0)
                    return;

                // The disk space check during the run shares this interval.
                CheckDiskSpaceDuringRun();
                // GetTotalMemory(false) reads the managed heap without forcing a collection.
                long lManagedBytes = GC.GetTotalMemory(false);
                long lPrivateBytes = -1L;
                try
                {
                    using (Process process = Process.GetCurrentProcess())
                    {
                        // If the process can't be queried, private bytes stay -1, and the tests
                        // below ignore that value.
                        lPrivateBytes = process.PrivateMemorySize64;
                    }
                }
                catch
                {
                }

                // The managed limit is 768 or 256 MB, and the private limit is 1280 or 512 MB,
                // depending on the process bitness.
                long lManagedLimit = (Environment.Is64BitProcess ? 768L : 256L) * 1048576L;
                long lPrivateLimit = (Environment.Is64BitProcess ? 1280L : 512L) * 1048576L;
                bool blManagedHigh = lManagedBytes > lManagedLimit;
                bool blPrivateHigh = lPrivateBytes > 0L && lPrivateBytes > lPrivateLimit;
                // Low memory mode follows each check. It turns on above half of either limit (384
                // MB managed or 640 MB private in 64-bit) and turns off again when both drop
                // below.
                lowMemoryMode = lManagedBytes > lManagedLimit / 2L || lPrivateBytes > 0L && lPrivateBytes > lPrivateLimit / 2L;
                // Every 5000th call also takes the collection and log path. 5000 is a multiple of
                // both 50 and 200, so that call is always a checked one.
                bool blPeriodic = this.checkCounter % 5000 == 0;
                if (!blManagedHigh && !blPrivateHigh && !blPeriodic)
                    return;

                long lBefore = lManagedBytes;
                // Managed memory is read again after Bh, and the log shows both values.
                Bh();
                long lAfter = GC.GetTotalMemory(false);
                // maxManagedBytes is an instance field and is not among the fields
                // ResetMemoryCounters clears. maxPrivateBytes is static and is cleared there.
                if (lBefore > this.maxManagedBytes)
                    this.maxManagedBytes = lBefore;
                long lPrivateAfter = -1L;
                try
                {
                    using (Process process = Process.GetCurrentProcess())
                    {
                        lPrivateAfter = process.PrivateMemorySize64;
                    }
                }
                catch
                {
                }
                if (lPrivateBytes > maxPrivateBytes)
                    maxPrivateBytes = lPrivateBytes;

                // Managed memory takes precedence in the logged reason, then private memory, then
                // the periodic check.
                string strReason = blManagedHigh ? StringTable.vI() : blPrivateHigh ? StringTable.vh() : StringTable.vH();
                FileLogger.WriteLine(StringTable.vi() + this.checkCounter.ToString(StringTable.CachedString976()) + StringTable.vJ() + strReason + StringTable.vj()
                    + (lBefore / 1048576L).ToString(StringTable.CachedString976()) + StringTable.LoadText462() + (lAfter / 1048576L).ToString(StringTable.CachedString976()) + StringTable.dl()
                    + StringTable.vK() + (lPrivateBytes > 0L ? (lPrivateBytes / 1048576L).ToString(StringTable.CachedString976()) : StringTable.P())
                    + StringTable.LoadText462() + (lPrivateAfter > 0L ? (lPrivateAfter / 1048576L).ToString(StringTable.CachedString976()) : StringTable.P()) + StringTable.dl()
                    + StringTable.vk() + (this.maxManagedBytes / 1048576L).ToString(StringTable.CachedString976())
                    + StringTable.vL() + (maxPrivateBytes / 1048576L).ToString(StringTable.CachedString976()) + StringTable.dl());

                // If managed memory is at or below the limit after Bh, the streak resets. The
                // value is saved for WaitForMemoryTurn's threshold.
                if (!(lAfter > lManagedLimit))
                {
                    warningStreak = 0;
                    lastManagedBytes = lAfter;
                    return;
                }

                // The warning fires only after three checks in a row reach this point with managed
                // memory still over the limit after Bh. Checks that return early above don't reset
                // the streak.
                warningStreak++;
                FileLogger.WriteLine(StringTable.vl() + warningStreak.ToString() + StringTable.vM());
                if (warningStreak < 3)
                    return;
                // warnGuard lets only one thread warn and abort. It stays set until
                // ResetMemoryCounters clears it for the next run.
                if (Interlocked.CompareExchange(ref warnGuard, 1, 0) != 0)
                    return;

                FileLogger.WriteLine(StringTable.vm() + (lAfter / 1048576L).ToString(StringTable.CachedString976()) + StringTable.vN()
                    + (lManagedLimit / 1048576L).ToString(StringTable.CachedString976()) + StringTable.vn());
                // An extra line is added when a 32-bit process runs on a 64-bit operating system.
                warning = StringTable.vO() + System.Environment.NewLine + System.Environment.NewLine
                    + StringTable.vo() + (lAfter / 1048576L).ToString(StringTable.CachedString976()) + StringTable.vP()
                    + System.Environment.NewLine + System.Environment.NewLine
                    + StringTable.vp() + System.Environment.NewLine
                    + StringTable.vQ() + System.Environment.NewLine
                    + StringTable.vq()
                    + (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess ? System.Environment.NewLine + StringTable.vR() : string.Empty);
                try
                {
                    // From a worker thread the message is shown on the UI thread through Invoke,
                    // and the worker waits until it is closed.
                    if (this.InvokeRequired)
                        this.Invoke(new MethodInvoker(() => TopMostMessageBox.Show(warning, this.strMessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation)));
                    else
                        TopMostMessageBox.Show(warning, this.strMessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                catch
                {
                }
                // The abort is requested after the message, even if showing it failed.
                this.abortRequested = true;
            }
            catch
            {
            }
        }

        /// <summary>Reports the summed item counts of the selected entries below the given path.</summary>
        private void ReportSelectedCount(string strPath)
        {
            try
            {
                // Without a progress tracker or a path, nothing is reported.
                if (this.progressTracker == null || string.IsNullOrEmpty(strPath) || ListSelectedPath == null)
                    return;

                List<string> selectedPaths;
                // The selection is copied under syncRoot so the sum runs without holding the lock.
                lock (this.syncRoot)
                {
                    selectedPaths = new List<string>((System.Collections.Generic.IEnumerable<string>)ListSelectedPath);
                }
                int iTotal = 0;
                for (int i = 0; i < selectedPaths.Count; i++)
                {
                    string x = selectedPaths[i];
                    // This is the same child test as in CollectDatabaseViews: longer than strPath
                    // and starting with it, ignoring case.
                    if (!string.IsNullOrEmpty(x) && x.Length > strPath.Length && x.IndexOf(strPath, 0, StringComparison.OrdinalIgnoreCase) == 0)
                        iTotal += ParseTrailingCount(x);
                }
                // Only a positive sum is passed on, together with the last segment of strPath.
                if (iTotal > 0)
                    this.progressTracker.A(Path.GetFileName(strPath), iTotal);
            }
            catch
            {
            }
        }

        /// <summary>Reads the count at the end of an entry, or 0.</summary>
        private static int ParseTrailingCount(string strEntry)
        {
            try
            {
                // The entry must contain the StringTable.di() marker and end with
                // StringTable.Cu(). Otherwise the count is 0.
                int iStart = strEntry.LastIndexOf(StringTable.di());
                if (iStart == -1 || !strEntry.EndsWith(StringTable.Cu()))
                    return 0;
                int iCount;
                // The number is read from two characters after the marker's start up to one
                // character before the end. For a 20-character entry with the marker at 14, that
                // is Substring(16, 3). Text that isn't a number, or is not above zero, gives 0,
                // and a negative length throws and is caught.
                if (int.TryParse(strEntry.Substring(iStart + 2, strEntry.Length - iStart - 3), out iCount) && iCount > 0)
                    return iCount;
            }
            catch
            {
            }
            return 0;
        }
    }
}
