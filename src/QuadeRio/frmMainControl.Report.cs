using System;
using System.Collections.Generic;
using System.IO;
using App.Icons;

namespace QuadeRio
{
    public partial class frmMainControl
    {
        /// <summary>
        /// The report of the current run. StartImport opens a new one for every run, the workers
        /// record their sources in it, and FinishRun saves it.
        /// </summary>
        private SessionRecorder activityLog;

        /// <summary>
        /// The files of the current run. StartImport hands them over and the workers report on
        /// them; StartImport returns at once without it.
        /// </summary>
        private RunProgress progressTracker = new RunProgress();

        /// <summary>
        /// StartImport hides the link to the exported files; at the end of the run it is shown
        /// again when files were exported, together with the panel that holds the links.
        /// </summary>
        private void RevealResultsLink()
        {
            try
            {
                if (footerPanel == null) return;
                footerPanel.Visible = true;
                if (big != null && bih > 0) big.Visible = true;
            }
            catch { }
        }

        /// <summary>
        /// Runs after an outside program had the report: its link stays only while the report
        /// folder still exists.
        /// </summary>
        private void refreshReport()
        {
            try
            {
                if (bhy != null) bhy.Visible = !string.IsNullOrEmpty(bhx) && Directory.Exists(bhx);
                RevealResultsLink();
            }
            catch { }
        }

        /// <summary>
        /// Follows the files of one run: the one being worked on, the finished and failed ones, and
        /// the items counted against the item totals the selection announced. Files are known by
        /// name; the progress bar and the status timer read the counts.
        /// </summary>
        private sealed class RunProgress
        {
            private readonly object sync = new object();
            private readonly List<string> files = new List<string>();
            private readonly List<string> titles = new List<string>();
            private readonly HashSet<string> finished = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            private readonly Dictionary<string, int> items = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            private readonly Dictionary<string, int> totals = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            private string current = string.Empty;
            private bool perUser;
            /// <summary>Set once the report of the run is saved; the next run clears it.</summary>
            public bool cel;

            /// <summary>
            /// In admin mode every file is one user's mailbox, so a target may name a file by its
            /// title (the user's address).
            /// </summary>
            public void a(bool adminMode)
            {
                lock (sync) perUser = adminMode;
            }

            /// <summary>Starts a run with these files; the callback gives each file its title.</summary>
            public void A(List<string> paths, Func<string, string> title)
            {
                lock (sync)
                {
                    files.Clear(); titles.Clear(); finished.Clear(); items.Clear(); totals.Clear();
                    current = string.Empty;
                    cel = false;
                    foreach (string path in paths)
                    {
                        files.Add(Path.GetFileName(path ?? string.Empty));
                        titles.Add(title == null ? string.Empty : title(path) ?? string.Empty);
                    }
                }
            }

            /// <summary>The file now being worked on.</summary>
            public void a(string name)
            {
                lock (sync) current = name ?? string.Empty;
            }

            public void F(string name)
            {
                lock (sync) finished.Add(name ?? string.Empty);
            }

            /// <summary>A failed file is done as far as the run is concerned.</summary>
            public void d(string name) => F(name);

            /// <summary>The number of items the selection holds for a file.</summary>
            public void A(string name, int total)
            {
                lock (sync) totals[name ?? string.Empty] = total;
            }

            /// <summary>
            /// Counts one item for the file the target names: by file name, in admin mode also by
            /// title, otherwise the current file. A file is finished once all its announced items
            /// are counted.
            /// </summary>
            public void c(string target)
            {
                lock (sync)
                {
                    string name = target ?? string.Empty;
                    int index = perUser ? titles.IndexOf(name) : -1;
                    if (!files.Contains(name)) name = index >= 0 ? files[index] : (current.Length > 0 ? current : name);
                    int count, total;
                    items.TryGetValue(name, out count);
                    items[name] = ++count;
                    if (totals.TryGetValue(name, out total) && total > 0 && count >= total) finished.Add(name);
                }
            }

            /// <summary>
            /// Ends the run. The last file is finished here, since no next file closes it; a stopped
            /// run leaves it unfinished.
            /// </summary>
            public void B(bool stopped)
            {
                lock (sync)
                {
                    if (!stopped && current.Length > 0) finished.Add(current);
                    current = string.Empty;
                }
            }

            /// <summary>Files being worked on, still waiting, done (finished or failed) and in all.</summary>
            public void A(out int running, out int queued, out int done, out int total)
            {
                lock (sync)
                {
                    total = files.Count;
                    done = 0;
                    foreach (string name in files) if (finished.Contains(name)) done++;
                    running = current.Length > 0 && !finished.Contains(current) ? 1 : 0;
                    queued = Math.Max(0, total - done - running);
                }
            }
        }
    }
}
