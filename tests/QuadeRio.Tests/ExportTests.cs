using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using App.Strings;
using Aspose.Email.Storage.Pst;
using MimeKit;
using Xunit;

namespace QuadeRio.Tests
{
    /// <summary>Exporting the ticked folders of a sample database to files through StartExport.</summary>
    public class ExportTests : IDisposable
    {
        private static readonly string Samples = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples");
        private static readonly string Mail = Path.Combine(Samples, "mail.nsf");

        private static T Field<T>(frmMainControl form, string name) =>
            (T)typeof(frmMainControl).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        private static void Call(frmMainControl form, string name, params object[] args) =>
            typeof(frmMainControl).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);

        private readonly string output = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));

        public ExportTests() => Directory.CreateDirectory(output);

        public void Dispose() => Directory.Delete(output, true);

        /// <summary>The window with the plan chosen, the output set as Browse sets it, and whole databases ticked.</summary>
        private static frmMainControl Open(int plan, string target, params string[] databases)
        {
            var form = new frmMainControl();
            foreach (string database in databases)
            {
                form.srcMboxFiles.Add(database);
                form.ListSelectedPath.Add(database);
                form.ListSelectedTags.Add(string.Empty);
            }
            form.Show();
            var list = Field<ComboBox>(form, "listComboBox");
            list.SelectedIndex = plan == 0 ? 1 : 0;
            list.SelectedIndex = plan;
            Field<TextBox>(form, "notesTextBox").Text = target;
            return form;
        }

        private static void Until(Func<bool> done)
        {
            for (int i = 0; i < 3000 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(done());
        }

        private static void Run(frmMainControl form)
        {
            Call(form, "StartExport", form, EventArgs.Empty);
            Thread worker = form.workerThread;
            Until(() => !worker.IsAlive);
            DropReport(form);
        }

        /// <summary>Removes the run's report: the report folders share one name and its numbered clashes run out.</summary>
        private static void DropReport(frmMainControl form)
        {
            string report = Field<string>(form, "bhx");
            if (report.Length > 0) Directory.Delete(report, true);
        }

        [Fact]
        public void FolderTreeHoldsOneFilePerItem()
        {
            using (var form = Open(2, output, Mail)) Run(form);
            string root = Path.Combine(output, "mail.nsf");
            var subjects = Directory.GetFiles(Path.Combine(root, "Inbox"), "*.eml").Select(f => MimeMessage.Load(f).Subject).OrderBy(s => s);
            Assert.Equal(new[] { "Quarterly figures", "Team lunch on Friday" }, subjects);
            Assert.Single(Directory.GetFiles(Path.Combine(root, "Projects", "Archive"), "*.eml"));
            Assert.Equal(3, Directory.GetFiles(Path.Combine(root, "Calendar"), "*.vcs").Length);
            Assert.Equal(3, Directory.GetFiles(Path.Combine(root, "Contacts"), "*.vcf").Length);
        }

        [Fact]
        public void MboxFilesParseBack()
        {
            using (var form = Open(11, output, Mail)) Run(form);
            using (var stream = File.OpenRead(Path.Combine(output, "mail.nsf", "Inbox.mbox")))
            {
                var parser = new MimeParser(stream, MimeFormat.Mbox);
                var subjects = new[] { parser.ParseMessage().Subject, parser.ParseMessage().Subject };
                Assert.Contains("Team lunch on Friday", subjects);
                Assert.True(parser.IsEndOfStream);
            }
        }

        /// <summary>A second run into the same target skips what the first one wrote and says so; another target still gets everything.</summary>
        [Fact]
        public void SecondRunIntoTheSameTargetSkipsWhatIsDone()
        {
            using (var form = Open(11, output, Mail)) Run(form);
            string log;
            using (var form = Open(11, output, Mail))
            {
                Run(form);
                log = Field<TextBox>(form, "logTextBox").Text;
            }
            Assert.Contains("Skipped (already done): ", log);
            Assert.Contains("migrated 0 mails; skipped ", log);
            using (var stream = File.OpenRead(Path.Combine(output, "mail.nsf", "Inbox.mbox")))
            {
                var parser = new MimeParser(stream, MimeFormat.Mbox);
                parser.ParseMessage();
                parser.ParseMessage();
                Assert.True(parser.IsEndOfStream);
            }
            using (var form = Open(2, output, Mail)) Run(form);
            Assert.Equal(2, Directory.GetFiles(Path.Combine(output, "mail.nsf", "Inbox"), "*.eml").Length);
        }

        [Fact]
        public void ThunderbirdKeepsSubfoldersBesideTheirMailbox()
        {
            using (var form = Open(9, output, Mail)) Run(form);
            string sbd = StringTable.oS();
            Assert.True(File.Exists(Path.Combine(output, "mail.nsf")));
            Assert.True(File.Exists(Path.Combine(output, "mail.nsf" + sbd, "Projects")));
            Assert.Contains("Kick-off notes 2023", File.ReadAllText(Path.Combine(output, "mail.nsf" + sbd, "Projects" + sbd, "Archive")));
        }

        [Fact]
        public void FileModeWritesOnePstWithASubfolderPerDatabase()
        {
            string pst = Path.Combine(output, "all" + StringTable.LoadText616());
            using (var form = Open(0, pst, Mail, Path.Combine(Samples, "archive", "archive-2019.nsf"))) Run(form);
            using (var store = PersonalStorage.FromFile(pst))
            {
                Assert.Equal(new[] { "archive-2019", "mail" }, store.RootFolder.GetSubFolders().Select(f => f.DisplayName).OrderBy(n => n));
                Assert.Equal(2, store.RootFolder.GetSubFolder("mail", false).GetSubFolder("Inbox", false).ContentCount);
            }
        }

        [Fact]
        public void ExcludedFolderIsNotExported()
        {
            using (var form = Open(2, output, Mail))
            {
                Field<CheckBox>(form, "scheduleCheckBox").Checked = true;
                Field<CheckBox>(form, "noteCheckBox").Checked = true;
                Field<TextBox>(form, "noteTextBox").Text = "calendar";
                Run(form);
            }
            Assert.False(Directory.Exists(Path.Combine(output, "mail.nsf", "Calendar")));
            Assert.True(Directory.Exists(Path.Combine(output, "mail.nsf", "Contacts")));
        }

        [Fact]
        public void DatabaseThatFailsToOpenDoesNotStopTheOthers()
        {
            using (var form = Open(2, output, Path.Combine(output, "missing.nsf"), Mail)) Run(form);
            Assert.Equal(2, Directory.GetFiles(Path.Combine(output, "mail.nsf", "Inbox")).Length);
        }

        [Fact]
        public void StopEndsTheRunBeforeTheNextItem()
        {
            using (var form = Open(2, output, Mail))
            {
                // The stop question pauses the worker at its next check; Yes records the stop.
                Call(form, "SetPaused", true);
                Call(form, "StartExport", form, EventArgs.Empty);
                Thread worker = form.workerThread;
                Until(() => Directory.Exists(Path.Combine(output, "mail.nsf")));
                Call(form, "SetCancelled", true);
                Call(form, "SetPaused", false);
                Until(() => !worker.IsAlive);
                DropReport(form);
                Assert.Equal(StringTable.ED(), Field<Control>(form, "startPictureBox").Text);
            }
            Assert.Empty(Directory.GetFiles(output, "*", SearchOption.AllDirectories));
        }

        [Fact]
        public void TargetWithoutKnownFormatWritesNothing()
        {
            using (var form = Open(1, output, Mail)) Run(form);
            Assert.Empty(Directory.GetFileSystemEntries(output));
        }
    }
}
