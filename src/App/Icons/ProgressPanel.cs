/*
 * A status strip docked at the top of its parent shows a message, a percentage bar and an optional
 * cancel button that the caller supplies. Worker threads drive it through ShowProgress, Advance,
 * UpdateMessage and HideProgress. These update counters shared under counterLock and pass the
 * display work to the UI thread with BeginInvoke. ShowProgress must come before the Advance calls
 * of a run, because it zeroes the counters and the repaint throttle. AppInfo builds a version
 * string from the executing assembly. FolderPicker shows the shell's COM folder dialog, falls back
 * to FolderBrowserDialog, and keeps the last chosen folder under HKEY_CURRENT_USER.
 */
using App.Strings;
using System.Drawing;
using System;
using System.Windows.Forms;
namespace App.Icons
{
    /// <summary>
    /// Inline status panel shown at the top of a workspace while a long operation
    /// runs: a message, an item counter and a progress bar, with an optional Cancel
    /// button. It lives on the UI thread and is driven from worker threads through
    /// the simple methods below.
    /// </summary>
    sealed class ProgressPanel : System.Windows.Forms.Panel
    {
        private readonly System.Windows.Forms.Label messageLabel;
        private readonly System.Windows.Forms.ProgressBar progressBar;
        private readonly System.Windows.Forms.Button cancelButton;
        /// <summary>
        /// Label for the current run, set by ShowProgress after NormalizeOperationName;
        /// UpdateDisplay uses it as the prefix, and an empty value selects the generic prefix
        /// instead.
        /// </summary>
        private string operationName = string.Empty;
        /// <summary>
        /// total and done form the counter that lastPercent and lastRefresh throttle; ShowProgress
        /// and Advance change them only inside counterLock, and total 0 means an uncounted
        /// (marquee) run.
        /// </summary>
        private int total;
        private int done;
        private readonly object counterLock = new object();
        /// <summary>
        /// -1 and DateTime.MinValue both make the next Advance repaint, because no real percentage
        /// equals -1 and every clock reading is at least 250 ms after MinValue.
        /// </summary>
        private int lastPercent = -1;
        private System.DateTime lastRefresh = System.DateTime.MinValue;
        /// <summary>
        /// cancel may be null; when given, the panel resizes it, sets its font and adds it as a
        /// child, while its Click handler stays with the caller.
        /// </summary>
        public ProgressPanel(System.Windows.Forms.Button cancel)
        {
            cancelButton = cancel;
            BackColor = FormTheme.AltBackground;
            // Hidden until ShowProgress or ShowMarquee makes it visible.
            Visible = false;

            messageLabel = new System.Windows.Forms.Label();
            messageLabel.AutoSize = false;
            messageLabel.Font = new System.Drawing.Font(StringTable.UiFontName(), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            messageLabel.ForeColor = FormTheme.PrimaryTextColor;
            messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            messageLabel.Location = new System.Drawing.Point(12, 12);
            messageLabel.Size = new System.Drawing.Size(320, 22);

            progressBar = new System.Windows.Forms.ProgressBar();
            progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            progressBar.Location = new System.Drawing.Point(340, 14);
            progressBar.Size = new System.Drawing.Size(260, 18);
            progressBar.Minimum = 0;
            // The bar works in whole percent, matching GetPercent's clamped 0..100 result.
            progressBar.Maximum = 100;

            Controls.Add(messageLabel);
            Controls.Add(progressBar);
            if (cancelButton != null)
            {
                cancelButton.Size = new System.Drawing.Size(96, 26);
                cancelButton.Font = new System.Drawing.Font(StringTable.UiFontName(), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
                Controls.Add(cancelButton);
            }

            Height = 46;
            Dock = System.Windows.Forms.DockStyle.Top;
        }

        /// <summary>
        /// Lays out from the right edge: button 12 px from the edge, then the bar, with the label
        /// taking what is left; e.g. width 800 and a 96 px button put the button at 692, the bar
        /// 320 px wide at 358 and the label 334 px wide.
        /// </summary>
        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            try
            {
                // Returns when a resize arrives before both child controls have been created.
                if (progressBar == null || messageLabel == null) return;
                int right = ClientSize.Width - 12;
                if (cancelButton != null)
                {
                    cancelButton.Location = new System.Drawing.Point(right - cancelButton.Width, 10);
                    right = cancelButton.Left - 14;
                }
                // Bar width is the space left after 352 px for the label side, clamped to
                // 120..320.
                int barW = System.Math.Max(120, System.Math.Min(320, right - 352));
                progressBar.Location = new System.Drawing.Point(right - barW, 14);
                progressBar.Width = barW;
                // The 120 px floor holds even when that makes the label run under the bar on very
                // narrow panels.
                messageLabel.Width = System.Math.Max(120, progressBar.Left - 24);
            }
            catch { }
        }

        /// <summary>
        /// Draws a one-pixel border line in the theme colour along the bottom edge; the pen is
        /// created and disposed on every paint.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            try
            {
                using (System.Drawing.Pen pen = new System.Drawing.Pen(FormTheme.BorderColor))
                    e.Graphics.DrawLine(pen, 0, Height - 1, Width, Height - 1);
            }
            catch { }
        }

        /// <summary>Starts a counted operation: a done/total counter driving the bar. Thread-safe.</summary>
        public void ShowProgress(string operation, int count)
        {
            try
            {
                // The counters are reset on the calling thread. From a worker thread the display
                // work is posted to the UI thread. BeginInvoke does not wait, so the panel may not
                // be visible yet when this returns.
                operationName = NormalizeOperationName(operation);
                // The lock stops a concurrent Advance from seeing a half-reset counter or
                // throttle.
                lock (counterLock)
                {
                    // A zero or negative count becomes 0, which makes ShowProgressUi choose the
                    // marquee style and UpdateDisplay show only the done count.
                    total = count > 0 ? count : 0;
                    done = 0;
                    lastPercent = -1;
                    lastRefresh = System.DateTime.MinValue;
                }
                if (InvokeRequired) { BeginInvoke((System.Windows.Forms.MethodInvoker)this.ShowProgressUi); return; }
                ShowProgressUi();
            }
            catch { }
        }

        /// <summary>
        /// UI-thread part of ShowProgress; it reads total, which was set before this was posted.
        /// </summary>
        private void ShowProgressUi()
        {
            try
            {
                progressBar.Style = total > 0 ? System.Windows.Forms.ProgressBarStyle.Continuous : System.Windows.Forms.ProgressBarStyle.Marquee;
                // Clears the previous run's percentage before the first Advance arrives.
                progressBar.Value = 0;
                if (cancelButton != null) cancelButton.Visible = true;
                Visible = true;
                // Writes the initial text at once, e.g. a zero count out of the total.
                UpdateDisplay();
            }
            catch { }
        }

        /// <summary>Starts an open-ended operation (a spinning bar, no counter). Thread-safe.</summary>
        public void ShowMarquee(string message)
        {
            try
            {
                // Re-posts itself with the same message, so everything below runs on the UI
                // thread; total 0 leaves counted mode, so later UpdateMessage calls are accepted.
                if (InvokeRequired) { BeginInvoke(new System.Action<string>(this.ShowMarquee), message); return; }
                operationName = string.Empty;
                total = 0;
                done = 0;
                progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
                messageLabel.Text = message == null ? string.Empty : message;
                if (cancelButton != null) cancelButton.Visible = true;
                Visible = true;
                // Refresh repaints right away, so the message appears even if the UI thread is
                // busy right after this call.
                Refresh();
            }
            catch { }
        }

        /// <summary>Updates the message mid-operation. Thread-safe; ignored when the panel is hidden or counting.</summary>
        public void UpdateMessage(string message)
        {
            try
            {
                // Checked on the calling thread before marshalling; in counted mode the label text
                // belongs to UpdateDisplay, which would replace any message on the next Advance.
                if (!Visible || total > 0) return;
                if (InvokeRequired) { BeginInvoke(new System.Action<string>(this.UpdateMessage), message); return; }
                messageLabel.Text = message == null ? string.Empty : message;
            }
            catch { }
        }

        /// <summary>Increments the counter by one unit and refreshes the display when the percentage changes or 250 ms have passed. Thread-safe.</summary>
        public void Advance()
        {
            try
            {
                // The increment and the throttle decision happen together, so two workers cannot
                // both skip or both post for the same step.
                lock (counterLock)
                {
                    done++;
                    int pct = GetPercent();
                    System.DateTime now = System.DateTime.Now;
                    bool pctChanged = pct != lastPercent;
                    // With 1000 items one percent is 10 items, so a repaint is posted at most
                    // every 10 calls unless 250 ms have passed since the last one.
                    bool dueToRepaint = now - lastRefresh >= System.TimeSpan.FromMilliseconds(250);
                    if (!pctChanged && !dueToRepaint) return;
                    lastPercent = pct;
                    lastRefresh = now;
                }
                // BeginInvoke queues the repaint without blocking the worker; each queued
                // UpdateDisplay reads the counters as they stand when it runs.
                if (InvokeRequired) BeginInvoke((System.Windows.Forms.MethodInvoker)this.UpdateDisplay); else this.UpdateDisplay();
            }
            catch { }
        }

        /// <summary>Hides the panel (operation finished or was cancelled).</summary>
        public void HideProgress()
        {
            try
            {
                // Returns the bar to Continuous at 0 so the next run starts clean; the counters
                // are left for ShowProgress to reset.
                if (InvokeRequired) { BeginInvoke((System.Windows.Forms.MethodInvoker)this.HideProgress); return; }
                Visible = false;
                progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
                progressBar.Value = 0;
                if (cancelButton != null) cancelButton.Visible = false;
            }
            catch { }
        }

        /// <summary>
        /// Trims the name and, when it carries one of the two known prefixes together with the
        /// suffix, cuts off the first two characters and the last one, or else the first and the
        /// last. It then compares the lower-cased result with known keys and returns the matching
        /// display text. Unmatched names come back trimmed and unwrapped in their own case, and
        /// empty or failing input gives an empty string.
        /// </summary>
        private static string NormalizeOperationName(string operation)
        {
            try
            {
                if (string.IsNullOrEmpty(operation)) return string.Empty;
                string p = operation.Trim();
                // The Length checks keep at least one character between the wrapper characters.
                if (p.StartsWith(StringTable.WrapPrefixLong()) && p.EndsWith(StringTable.WrapSuffix()) && p.Length > 3) p = p.Substring(2, p.Length - 3);
                else if (p.StartsWith(StringTable.LoadText585()) && p.EndsWith(StringTable.WrapSuffix()) && p.Length > 2) p = p.Substring(1, p.Length - 2);

                // ToLower uses the current culture, so keys are compared after culture-specific
                // lowering.
                string key = p.ToLower();
                if (key == StringTable.CachedString924()) return StringTable.FirstStatusText();
                if (key == StringTable.CachedString933()) return StringTable.SecondStatusText();
                if (key == StringTable.CachedString926()) return StringTable.ThirdStatusText();
                if (key == StringTable.CachedString3399() || key == StringTable.StatusKeyAlt()) return StringTable.CachedString3404();
                if (key == StringTable.CachedString3400()) return StringTable.CachedString3405();
                if (key == StringTable.StatusKeyLong()) return StringTable.LoadText552();
                if (key == StringTable.LoadText483() || key == StringTable.CachedString928()) return StringTable.CachedString890();
                if (key == StringTable.CachedString930() || key == StringTable.CachedString3398()) return StringTable.LoadText551();
                if (key == StringTable.CachedString3401()) return StringTable.CachedString3407();
                if (key == StringTable.StatusKeyShort() || key == StringTable.CachedString3403()) return StringTable.CachedString3406();
                if (key == StringTable.CachedString3402()) return StringTable.CachedString3408();
                // Names that match no key pass through unchanged.
                return p;
            }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Whole percent of done over total, clamped to 0..100, and 0 when there is no total; e.g.
        /// done 7 of 9 gives 700 / 9 = 77.
        /// </summary>
        private int GetPercent()
        {
            if (total <= 0) return 0;
            // The long multiply keeps done * 100 from overflowing once done passes about 21
            // million.
            int p = (int)(done * 100L / total);
            if (p < 0) return 0;
            // Caps at 100 when Advance runs more times than the announced count.
            if (p > 100) return 100;
            return p;
        }

        /// <summary>
        /// Must run on the UI thread; it rebuilds the label from the prefix and the counters using
        /// StringTable's format string, and leaves the bar alone in uncounted mode so the marquee
        /// keeps running.
        /// </summary>
        private void UpdateDisplay()
        {
            try
            {
                string prefix = operationName.Length > 0 ? StringTable.CachedString3410() + operationName : StringTable.CachedString3409();
                if (total > 0)
                {
                    progressBar.Value = GetPercent();
                    messageLabel.Text = prefix + StringTable.CounterLead() + done.ToString(StringTable.CachedString976()) + StringTable.CountSeparator() + total.ToString(StringTable.CachedString976()) + StringTable.CachedString3411();
                }
                else
                {
                    messageLabel.Text = prefix + StringTable.CounterLead() + done.ToString(StringTable.CachedString976()) + StringTable.CachedString3412();
                }
            }
            catch { }
        }
    }

    /// <summary>Product information.</summary>
    static class AppInfo
    {
        public const string ProductName = "SyriRa nMigrator";
        public const string CompanyName = "SyriRa";
        public const string Description = "Migrate Lotus Notes Mailboxes";
        /// <summary>
        /// Prefers the file version resource of the executing assembly and falls back to the
        /// assembly version; any exception returns StringTable's fallback text.
        /// </summary>
        public static string GetVersion()
        {
            try
            {
                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
                System.Diagnostics.FileVersionInfo info = System.Diagnostics.FileVersionInfo.GetVersionInfo(assembly.Location);
                if (!string.IsNullOrEmpty(info.FileVersion)) return info.FileVersion;
                return assembly.GetName().Version.ToString();
            }
            catch { return StringTable.CachedString3413(); }
        }

        public static string GetVersionTag()
        {
            try
            {
                string version = GetVersion();
                string[] parts = version.Split('.');
                if (parts.Length >= 2) version = parts[0] + StringTable.VersionSeparator() + parts[1];
                return StringTable.CachedString958() + StringTable.CachedString3414() + version;
            }
            catch { return StringTable.CachedString958(); }
        }
        public static readonly System.Drawing.Color AccentColor = System.Drawing.Color.FromArgb(70, 130, 180);
    }

    /// <summary>
    /// Folder picker helper.
    /// </summary>
    static partial class FolderPicker
    {
        private const string LastFolderValueName = "LastSourceFolder";
        /// <summary>
        /// Shell dialog option bits ORed into the dialog's own options in ShowVistaDialog;
        /// SIGDN_FILESYSPATH asks GetDisplayName for a plain file-system path.
        /// </summary>
        private const uint FOS_PICKFOLDERS = 0x00000020;
        private const uint FOS_FORCEFILESYSTEM = 0x00000040;
        private const uint FOS_PATHMUSTEXIST = 0x00000800;
        private const uint SIGDN_FILESYSPATH = 0x80058000;

        /// <summary>
        /// Turns a path into a shell item for SetFolder; it returns an HRESULT, with 0 meaning
        /// success.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("shell32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern int SHCreateItemFromParsingName([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string path, System.IntPtr bindContext, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStruct)] System.Guid riid, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] out object item);

        /// <summary>
        /// COM interop binds these methods by position in declaration order, so the order must not
        /// change; the members without parameters fill slots this code never calls. Show keeps
        /// PreserveSig so that a cancel comes back as an HRESULT, while the other members throw
        /// COMException on failure.
        /// </summary>
        [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown), System.Runtime.InteropServices.Guid("42f85136-db7e-439c-85f1-e4075d135fc8")]
        private interface IFolderDialog
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            int Show(System.IntPtr owner);

            void SetFileTypes();

            void SetFileTypeIndex();

            void GetFileTypeIndex();

            void Advise();

            void Unadvise();

            void SetOptions(uint options);

            void GetOptions(out uint options);

            void SetDefaultFolder(IFolderItem item);

            void SetFolder(IFolderItem item);

            void GetFolder(out IFolderItem item);

            void GetCurrentSelection(out IFolderItem item);

            void SetFileName([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string name);

            void GetFileName([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] out string name);

            void SetTitle([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string title);

            void SetOkButtonLabel([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string text);

            void SetFileNameLabel([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string label);

            void GetResult(out IFolderItem item);

            void AddPlace(IFolderItem item, int place);

            void SetDefaultExtension([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string extension);

            void CloseDialog(int result);

            void ClearClientData();

            void SetFilter();

            void SetClientData([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object data);

            void GetClientData([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object data);

            void GetCreationData([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object data);
        }

        /// <summary>
        /// Bound by slot order like IFolderDialog; this code uses only GetDisplayName.
        /// </summary>
        [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown), System.Runtime.InteropServices.Guid("43826D1E-E718-42EE-BC55-A1E261C37BFE")]
        private interface IFolderItem
        {
            void BindToHandler(System.IntPtr bindContext, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStruct)] System.Guid handler, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStruct)] System.Guid riid, out System.IntPtr result);

            void GetParent(out IFolderItem parent);

            void GetDisplayName(uint nameType, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] out string name);

            void GetAttributes(uint mask, out uint attributes);

            void Compare(IFolderItem other, uint hint, out int order);
        }

        /// <summary>
        /// Shows a folder picker. On Vista+ it uses the Explorer IFileDialog, falling
        /// back to the classic folder browser; the last pick is remembered per user.
        /// </summary>
        public static string PickFolder(System.Windows.Forms.IWin32Window owner, string title, string initialFolder)
        {
            // An explicit initialFolder wins; otherwise the remembered folder, which
            // LoadLastFolder returns only while it still exists.
            string initial = initialFolder;
            if (string.IsNullOrEmpty(initial)) initial = LoadLastFolder();
            bool shown = false;
            string vistaResult = null;
            // Any exception from the COM path counts as not shown and leads to the classic dialog.
            try { vistaResult = ShowVistaDialog(owner, title, initial, out shown); }
            catch { shown = false; }

            // shown is true even when the user cancelled, so a cancel returns null without falling
            // back; SaveLastFolder ignores null.
            if (shown) { SaveLastFolder(vistaResult); return vistaResult; }
            return ShowBrowserDialog(owner, title, initial);
        }

        /// <summary>
        /// Returns the chosen path and remembers it, or null on cancel or on any exception.
        /// </summary>
        public static string ShowBrowserDialog(System.Windows.Forms.IWin32Window owner, string title, string initialFolder)
        {
            try
            {
                using (System.Windows.Forms.FolderBrowserDialog b = new System.Windows.Forms.FolderBrowserDialog())
                {
                    b.Description = title;
                    b.ShowNewFolderButton = false;
                    // SelectedPath is set only for a folder that exists.
                    if (!string.IsNullOrEmpty(initialFolder) && System.IO.Directory.Exists(initialFolder)) b.SelectedPath = initialFolder;
                    if (b.ShowDialog(owner) == System.Windows.Forms.DialogResult.OK)
                    {
                        SaveLastFolder(b.SelectedPath);
                        return b.SelectedPath;
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// shown becomes true only after Show returns, so a failure while creating or setting up
        /// the dialog leaves it false and PickFolder falls back.
        /// </summary>
        private static string ShowVistaDialog(System.Windows.Forms.IWin32Window owner, string title, string initialFolder, out bool shown)
        {
            shown = false;
            IFolderDialog dialog = null;
            try
            {
                dialog = (IFolderDialog)(object)new FolderDialogClass();

                uint options;
                // Existing options are read first so the dialog keeps its defaults and only adds
                // the three bits.
                dialog.GetOptions(out options);
                dialog.SetOptions(options | FOS_PICKFOLDERS | FOS_FORCEFILESYSTEM | FOS_PATHMUSTEXIST);

                if (!string.IsNullOrEmpty(title)) dialog.SetTitle(title);

                if (!string.IsNullOrEmpty(initialFolder) && System.IO.Directory.Exists(initialFolder))
                {
                    try
                    {
                        object so;
                        // If the path cannot become a shell item, the dialog opens at its default
                        // folder.
                        if (SHCreateItemFromParsingName(initialFolder, System.IntPtr.Zero, typeof(IFolderItem).GUID, out so) == 0 && so != null)
                            dialog.SetFolder((IFolderItem)so);
                    }
                    catch { }
                }

                // With no owner the dialog opens unowned.
                System.IntPtr ownerHandle = (owner == null) ? System.IntPtr.Zero : owner.Handle;
                int hr = dialog.Show(ownerHandle);
                shown = true;
                if (hr == unchecked((int)0x800704C7)) return null; // ERROR_CANCELLED
                // Any other failing HRESULT also gives null, and because shown is already true
                // there is no fallback.
                if (hr != 0) return null;

                IFolderItem item;
                dialog.GetResult(out item);
                if (item == null) return null;
                string path;
                item.GetDisplayName(SIGDN_FILESYSPATH, out path);
                return path;
            }
            finally
            {
                // The finally block releases the dialog's COM wrapper on every path, including
                // exceptions.
                if (dialog != null) { try { System.Runtime.InteropServices.Marshal.ReleaseComObject(dialog); } catch { } }
            }
        }

        /// <summary>
        /// Returns null when the key or value is missing, when the stored folder no longer exists,
        /// or on any registry error.
        /// </summary>
        private static string LoadLastFolder()
        {
            try
            {
                using (Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(StringTable.CachedString3415()))
                {
                    if (k == null) return null;
                    object x = k.GetValue(StringTable.CachedString3416());
                    if (x == null) return null;
                    string p = x.ToString();
                    return System.IO.Directory.Exists(p) ? p : null;
                }
            }
            catch { return null; }
        }

        /// <summary>
        /// CreateSubKey creates the key on first use; empty paths and registry errors are skipped
        /// silently.
        /// </summary>
        private static void SaveLastFolder(string folder)
        {
            try
            {
                if (string.IsNullOrEmpty(folder)) return;
                using (Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(StringTable.CachedString3415()))
                    if (k != null) k.SetValue(StringTable.CachedString3416(), folder);
            }
            catch { }
        }
    }
}
