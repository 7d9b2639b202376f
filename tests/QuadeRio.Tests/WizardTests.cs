using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Icons;
using App.Strings;
using Domino;
using Xunit;

// Windows Forms under Mono is not safe to drive from several test threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuadeRio.Tests
{
    /// <summary>Jobs 1-13: the main window, driven through its own handlers on a shown window.</summary>
    public class WizardTests : IDisposable
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        private static readonly string Sample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples", "mail.nsf");
        private readonly Wizard wizard = new Wizard();

        public WizardTests()
        {
            wizard.Show();
            Application.DoEvents();
        }

        public void Dispose() => wizard.Dispose();

        private T Get<T>(string name) => (T)typeof(Wizard).GetField(name, Members).GetValue(wizard);

        private object Call(string name, params object[] args) => typeof(Wizard).GetMethod(name, Members).Invoke(wizard, args);

        private static IEnumerable<TreeNode> All(TreeNodeCollection nodes) => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));

        private static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        /// <summary>Runs open, which shows a modal window of the named type; answer gets it, then it is closed.</summary>
        private static void Modal(string typeName, Action open, Action<Form> answer)
        {
            bool seen = false;
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    Form modal = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName);
                    if (modal == null) return;
                    timer.Stop();
                    seen = true;
                    answer(modal);
                    if (!modal.IsDisposed) modal.Close();
                };
                timer.Start();
                open();
            }
            Assert.True(seen);
        }

        /// <summary>
        /// Adds the sample through the worker behind "add files", with the cross-thread check that
        /// .NET makes under a debugger, so a tree change off the windows thread fails.
        /// </summary>
        private TreeNode AddSample()
        {
            Get<OpenFileDialog>("openFileDialog").FileName = Sample;
            typeof(Wizard).GetField("isComplete", Members).SetValue(wizard, true);
            BackgroundWorker worker = Get<BackgroundWorker>("scanWorker");
            bool check = Control.CheckForIllegalCrossThreadCalls;
            Control.CheckForIllegalCrossThreadCalls = true;
            try
            {
                worker.RunWorkerAsync();
                for (int i = 0; i < 400 && worker.IsBusy; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(25); }
            }
            finally { Control.CheckForIllegalCrossThreadCalls = check; }
            return Get<TreeView>("treeViewLeftMenu").Nodes[0];
        }

        /// <summary>
        /// Reads the sample's folders as a ticked database node does (LoadNodeFile runs OpenDatabase),
        /// with the database as root: its path then resolves without the joining separator, whose
        /// stand-in text names no file. defaultFolder is what adding the file sets.
        /// </summary>
        private TreeNode OpenSample()
        {
            Call("Add1", null, Sample, 19, 20);
            typeof(Wizard).GetField("defaultFolder", Members).SetValue(wizard, Sample);
            TreeNode database = Get<TreeView>("treeViewLeftMenu").Nodes[0];
            Call("OpenDatabase", Sample, database);
            return database;
        }

        /// <summary>Selects the first counted folder, waits until its items are listed and gives its entry count.</summary>
        private int SelectFolder()
        {
            TreeNode folder = All(OpenSample().Nodes).First(n => n.Tag != null && n.Tag.ToString().Length > 0);
            int entries = Get<NotesDatabase>("dbLOTUS").GetView(folder.Tag.ToString()).EntryCount;
            Get<TreeView>("treeViewLeftMenu").SelectedNode = folder;
            for (int i = 0; i < 400 && Get<System.Threading.Thread>("searchThread") != null && Get<System.Threading.Thread>("searchThread").IsAlive; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(25);
            }
            Application.DoEvents();
            return entries;
        }

        [Fact]
        public void StartsInDemoModeWithTheSearchPanelAndConvertDisabled()
        {
            Assert.True(Get<bool>("demoMode"));
            Assert.Equal(AppInfo.GetVersionTag() + StringTable.uD(), wizard.Text);
            Assert.False(Get<ToolStripLabel>("aboutLabel").Enabled);
            Assert.Single(Get<TreeView>("treeViewLeftMenu").Parent.Controls.OfType<TreeSearchPanel>());
        }

        [Fact]
        public void AddedDatabaseIsListedUnderItsFolderUntilItIsRead()
        {
            TreeNode root = AddSample();
            Assert.Equal(Path.GetDirectoryName(Sample), root.Text);
            Assert.Equal(Path.GetFileName(Sample), root.Nodes[0].Text);
            Assert.Equal(StringTable.CachedString3266(), root.Nodes[0].Nodes[0].Text);
        }

        [Fact]
        public void OpenedDatabaseShowsItsFoldersWithEntryCounts()
        {
            TreeNode database = OpenSample();
            NotesDatabase notes = Get<NotesDatabase>("dbLOTUS");
            List<TreeNode> counted = All(database.Nodes).Where(n => n.Tag != null && n.Tag.ToString().Length > 0).ToList();
            Assert.NotEmpty(counted);
            foreach (TreeNode folder in counted)
                Assert.EndsWith(StringTable.CachedString381() + notes.GetView(folder.Tag.ToString()).EntryCount + StringTable.CachedString249(), folder.Text);
        }

        [Fact]
        public void SelectedFolderListsOneRowPerItem()
        {
            Assert.Equal(SelectFolder(), Get<DataGridView>("gridTasks").Rows.Count);
        }

        [Fact]
        public void ClickedItemIsShownInThePreview()
        {
            SelectFolder();
            DataGridView grid = Get<DataGridView>("gridTasks");
            string page = Get<string>("tempFolder") + StringTable.od() + StringTable.BQ() + "0" + StringTable.Ql();
            File.Delete(page);
            Call("OnPageCellClick", grid, new DataGridViewCellEventArgs(0, 0));
            Assert.True(File.Exists(page));
            Assert.Equal(Convert.ToString(grid.Rows[0].Cells[StringTable.Cg()].Value), Get<Label>("pageLabel").Text);
        }

        [Fact]
        public void SearchPanelFindsNodesAndTicksTheWholeTree()
        {
            TreeNode database = AddSample().Nodes[0];
            TreeSearchPanel panel = Get<TreeView>("treeViewLeftMenu").Parent.Controls.OfType<TreeSearchPanel>().Single();
            panel.Controls.OfType<TextBox>().Single().Text = database.Text;
            Assert.Equal(FormTheme.SelectionColor, database.BackColor);
            panel.Controls.OfType<Button>().ElementAt(2).PerformClick();
            Assert.True(All(Get<TreeView>("treeViewLeftMenu").Nodes).All(n => n.Checked));
            Assert.True(Get<ToolStripLabel>("aboutLabel").Enabled);
            panel.Controls.OfType<Button>().ElementAt(3).PerformClick();
            Assert.False(Get<ToolStripLabel>("aboutLabel").Enabled);
        }

        [Fact]
        public void ReportsBrowseTheSavedRuns()
        {
            string run = Path.Combine(StoragePaths.GetDataFolder(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(run);
            File.WriteAllText(Path.Combine(run, StringTable.ais()), "3 items");
            try
            {
                Modal(nameof(ReplayBrowserForm), () => Get<ToolStripLabel>("printLabel").PerformClick(),
                    f => Assert.Equal("3 items", f.Controls.OfType<TextBox>().Single().Text));
            }
            finally { Directory.Delete(run, true); }
        }

        [Fact]
        public void AboutShowsTheNotesClient()
        {
            Modal(nameof(About), () => Get<ToolStripLabel>("clearLabel").PerformClick(),
                f => Assert.Contains(All(f), c => c is Label && c.Text == MailboxValidator.A()));
        }

        [Fact]
        public void ActivateRunsTheHelperAndTheLicenceStaysDemo()
        {
            string helper = Path.Combine(Environment.CurrentDirectory, StringTable.edmimport());
            File.WriteAllText(helper, "#!/bin/sh\necho \"$@\" > \"$0.ran\"\nexit 1\n");
            Process.Start("chmod", "+x \"" + helper + "\"").WaitForExit();
            try
            {
                Get<ToolStripLabel>("refreshLabel").PerformClick();
                Assert.True(File.Exists(helper + ".ran"));
                Assert.True(Get<bool>("demoMode"));
                Assert.Equal(AppInfo.GetVersionTag() + StringTable.uD(), wizard.Text);
            }
            finally { File.Delete(helper); File.Delete(helper + ".ran"); }
        }

        [Fact]
        public void CompactToggleHidesTheCaptionsAndIsSaved()
        {
            bool compact = Get<bool>("isCompact");
            Get<Button>("startButton").PerformClick();
            Assert.Equal(compact, Get<Label>("captionLabel1").Visible);
            Assert.Contains(StringTable.aCs() + (compact ? StringTable.SI() : StringTable.aCr()), File.ReadAllLines((string)Call("GetSettingsPath")));
            Get<Button>("startButton").PerformClick();
        }

        [Fact]
        public void ExitAsksFirstAndNoKeepsTheWindow()
        {
            Modal("MessageBoxForm", () => wizard.Close(), f => f.DialogResult = DialogResult.No);
            Assert.False(wizard.IsDisposed);
            Assert.True(wizard.Visible);
        }

        [Fact]
        public void ConvertOpensTheConversionWindowWithTheTickedDatabase()
        {
            AddSample().Nodes[0].Checked = true;
            Modal(nameof(frmMainControl), () => Get<ToolStripLabel>("aboutLabel").PerformClick(), f =>
            {
                Assert.Equal(new[] { Sample }, ((frmMainControl)f).srcMboxFiles.Cast<object>().Select(o => o.ToString()));
                Assert.Equal(new[] { Sample }, ((frmMainControl)f).ListSelectedPath);
                typeof(frmMainControl).GetField("closeConfirmed", Members).SetValue(f, true);
            });
        }
    }
}
