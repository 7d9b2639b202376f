using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using App.Icons;
using App.Strings;

namespace QuadeRio
{
    /// <summary>
    /// Browses the run reports SessionRecorder saves, one folder per run under the data folder:
    /// the runs are listed newest first, the chosen run's summary is shown, and a double click
    /// opens its report page.
    /// </summary>
    internal sealed class ReplayBrowserForm : Form
    {
        private readonly ListBox runList = new ListBox();
        private readonly TextBox summaryBox = new TextBox();
        private readonly List<string> runFolders = new List<string>();

        public ReplayBrowserForm()
        {
            Text = StringTable.LoadText590();
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            ClientSize = new Size(780, 460);

            runList.Dock = DockStyle.Left;
            runList.Width = 240;
            runList.IntegralHeight = false;
            runList.SelectedIndexChanged += new EventHandler(ShowSummary);
            runList.DoubleClick += new EventHandler(OpenReport);

            summaryBox.Dock = DockStyle.Fill;
            summaryBox.Multiline = true;
            summaryBox.ReadOnly = true;
            summaryBox.WordWrap = false;
            summaryBox.ScrollBars = ScrollBars.Both;
            summaryBox.BackColor = FormTheme.BaseBackground;

            Controls.Add(summaryBox);
            Controls.Add(runList);
            LoadRuns();
        }

        private void LoadRuns()
        {
            try
            {
                string data = StoragePaths.GetDataFolder();
                if (string.IsNullOrEmpty(data) || !Directory.Exists(data)) return;
                runFolders.AddRange(Directory.GetDirectories(data));
                // Newest run first, whatever its folder is called.
                runFolders.Sort((a, b) => Directory.GetLastWriteTime(b).CompareTo(Directory.GetLastWriteTime(a)));
                foreach (string folder in runFolders) runList.Items.Add(Path.GetFileName(folder));
                if (runList.Items.Count > 0) runList.SelectedIndex = 0;
            }
            catch { }
        }

        private string SelectedRunFile(string fileName)
        {
            int index = runList.SelectedIndex;
            if (index < 0 || index >= runFolders.Count) return string.Empty;
            return Path.Combine(runFolders[index], fileName);
        }

        private void ShowSummary(object sender, EventArgs e)
        {
            try
            {
                string summary = SelectedRunFile(StringTable.ais());
                summaryBox.Text = File.Exists(summary) ? File.ReadAllText(summary) : string.Empty;
            }
            catch
            {
                summaryBox.Text = string.Empty;
            }
        }

        private void OpenReport(object sender, EventArgs e)
        {
            try
            {
                string page = SelectedRunFile(StringTable.XO());
                if (File.Exists(page)) Process.Start(page);
            }
            catch { }
        }
    }
}
