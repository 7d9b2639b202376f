using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Icons;
using App.Strings;
using Xunit;

namespace QuadeRio.Tests
{
    public class ReportTests
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        private static object Get(object o, string name)
        {
            FieldInfo field = o.GetType().GetField(name, All);
            return field != null ? field.GetValue(o) : o.GetType().GetProperty(name, All).GetValue(o);
        }

        private static T Get<T>(object o, string name) => (T)Get(o, name);

        private static void Set(object o, string name, object value)
        {
            FieldInfo field = o.GetType().GetField(name, All);
            if (field != null) field.SetValue(o, value); else o.GetType().GetProperty(name, All).SetValue(o, value);
        }

        private static object Call(object o, string name, params object[] args) =>
            o.GetType().GetMethods(All).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(o, args);

        /// <summary>
        /// Answers each modal dialog the handlers open: file dialogs accept, message boxes close
        /// and their texts go to shown.
        /// </summary>
        private static Timer AnswerDialogs(List<string> shown = null)
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms)
                    if (form.Modal)
                    {
                        if (form.GetType().Name == "MessageBoxForm") shown?.Add((string)Get(form, "msgbox_text"));
                        if (form.AcceptButton != null) form.AcceptButton.PerformClick(); else form.Close();
                        break;
                    }
            };
            timer.Start();
            return timer;
        }

        private static string NewTempFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "report-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void SavedFilterSettingsLoadBackIntoTheSameFields()
        {
            string dir = NewTempFolder();
            string[] flags = { "dateFilterCheckBox", "senderFilterCheckBox", "recipientFilterCheckBox", "subjectFilterCheckBox", "noteCheckBox", "folderFilterCheckBox", "keywordFilterCheckBox", "skipCheckBox", "optionCheckBox", "singleItemCheckBox", "folderItemCheckBox" };
            bool[] saved = { true, true, false, true, true, false, true, true, false, false, true };
            string[] texts = { "senderFilterTextBox", "subjectFilterTextBox", "noteTextBox", "keywordFilterTextBox" };
            string[] values = { "Inbox", "Projects 2024", "Trash", "example.org" };
            DateTime from = new DateTime(2023, 5, 6, 8, 15, 0), to = new DateTime(2024, 8, 16, 18, 5, 56);
            try
            {
                List<string> shown = new List<string>();
                using (frmMainControl form = new frmMainControl())
                using (AnswerDialogs(shown))
                {
                    for (int i = 0; i < flags.Length; i++) Get<CheckBox>(form, flags[i]).Checked = saved[i];
                    for (int i = 0; i < texts.Length; i++) Get<Control>(form, texts[i]).Text = values[i];
                    Get<DateTimePicker>(form, "startDatePicker").Value = from;
                    Get<DateTimePicker>(form, "endDatePicker").Value = to;
                    SaveFileDialog save = Get<SaveFileDialog>(form, "settingsSaveFileDialog");
                    save.InitialDirectory = dir;
                    Call(form, "SaveSettingsFile", null, EventArgs.Empty);
                    string file = Directory.GetFiles(dir).Single();
                    Assert.Equal(new[] { StringTable.SettingsSavedText() }, shown);

                    for (int i = 0; i < flags.Length; i++) Get<CheckBox>(form, flags[i]).Checked = !saved[i];
                    for (int i = 0; i < texts.Length; i++) Get<Control>(form, texts[i]).Text = "x";
                    Get<DateTimePicker>(form, "startDatePicker").Value = to;
                    Get<FileDialog>(form, "settingsOpenFileDialog").FileName = file;
                    Call(form, "LoadSettingsFile", null, EventArgs.Empty);

                    for (int i = 0; i < flags.Length; i++) Assert.True(saved[i] == Get<CheckBox>(form, flags[i]).Checked, flags[i]);
                    for (int i = 0; i < texts.Length; i++) Assert.Equal(values[i], Get<Control>(form, texts[i]).Text);
                    Assert.Equal(from, Get<DateTimePicker>(form, "startDatePicker").Value);
                    Assert.Equal(to, Get<DateTimePicker>(form, "endDatePicker").Value);

                    // A save onto a file that another program holds open is not reported as saved.
                    save.OverwritePrompt = false;
                    shown.Clear();
                    using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None))
                        Call(form, "SaveSettingsFile", null, EventArgs.Empty);
                    Assert.NotEqual(StringTable.SettingsSavedText(), Assert.Single(shown));
                }
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public void StartButtonRunShowsItsLogLeavesItsReportAndFreesTheInputs()
        {
            string dir = NewTempFolder();
            string report = null;
            try
            {
                using (frmMainControl form = new frmMainControl())
                {
                    form.srcMboxFiles.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples", "mail.nsf"));
                    form.Show();
                    Get<ComboBox>(form, "listComboBox").SelectedIndex = 11;
                    Get<TextBox>(form, "notesTextBox").Text = dir;
                    Get<Button>(form, "nextButton").PerformClick();
                    System.Threading.Thread worker = form.workerThread;
                    for (int i = 0; i < 3000 && (worker.IsAlive || Get<string>(form, "bhx").Length == 0); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
                    report = Get<string>(form, "bhx");
                    Assert.True(Get<RadioButton>(form, "folderModeRadioButton").Enabled);
                    Assert.True(Get<TextBox>(form, "logTextBox").Bottom <= Get<Control>(form, "footerPanel").Top);
                }
                Assert.Contains(StringTable.aiv() + "13", File.ReadAllLines(Path.Combine(report, StringTable.ais())));
            }
            finally
            {
                Directory.Delete(dir, true);
                if (report != null && Directory.Exists(report)) Directory.Delete(report, true);
            }
        }

        /// <summary>
        /// With several sources, the report titles each file with the address of the grid user
        /// whose name the file name starts with; a longer such name wins over a shorter one above.
        /// </summary>
        [Fact]
        public void SourceFileIsTitledWithItsOwnUsersAddress()
        {
            using (frmMainControl form = new frmMainControl())
            {
                DataGridView grid = Get<DataGridView>(form, "mailboxesGrid");
                grid.Rows.Add("bob", "bob@example.com");
                grid.Rows.Add("bobby", "bobby@example.com");
                Set(form, "multiSourceMode", true);
                Assert.Equal("bobby@example.com", Call(form, "ResolveFileTitle", "/mail/bobby_2023.nsf"));
            }
        }

        [Fact]
        public void RecordedRunLeavesReportWithItsCounts()
        {
            string dir = NewTempFolder();
            string report = null;
            try
            {
                string mapping = Path.Combine(dir, "mail.map");
                string doneKey = IncrementalStore.ComposeNotesKey("0123456789ABCDEF0123456789ABCDEF", "Inbox");
                File.WriteAllText(mapping + ".done", doneKey + "\tInbox\t\t1\n");
                using (frmMainControl form = new frmMainControl())
                {
                    IList files = Get<IList>(form, "srcMboxFiles");
                    files.Add(Path.Combine(dir, "mail.nsf"));
                    files.Add(Path.Combine(dir, "bad.nsf"));
                    Call(form, "StartImport");

                    // What a worker does for its sources: one item already done by an earlier run
                    // is skipped and counted, one new item is marked done, the other source fails.
                    Set(form, "bij", "mail.nsf");
                    Call(form, "SetSourceFile", "mail.nsf");
                    SessionRecorder log = Get<SessionRecorder>(form, "activityLog");
                    Set(form, "activeStore", new IncrementalStore(mapping, true));
                    Assert.True((bool)Call(form, "HandleAlreadyProcessed", doneKey, "Inbox", null));
                    Call(form, "MarkDone", IncrementalStore.ComposeNotesKey("FEDCBA9876543210FEDCBA9876543210", "Inbox"), "Inbox", 2, string.Empty);
                    log.A("bad.nsf", Path.Combine(dir, "bad.nsf"), "bad.nsf", "unreadable");
                    Call(form, "FinishRun");
                    report = Get<string>(form, "bhx");
                }
                Assert.True(File.Exists(Path.Combine(report, StringTable.XO())));
                // Two pages, the index, two CSVs and the summary.
                Assert.Equal(6, Directory.GetFiles(report).Length);
                Assert.Equal(3, File.ReadAllLines(Path.Combine(report, StringTable.air())).Length);
                Assert.Contains("unreadable", File.ReadAllText(Path.Combine(report, StringTable.aiS())));
                string[] summary = File.ReadAllLines(Path.Combine(report, StringTable.ais()));
                Assert.Contains(StringTable.aiu() + "2", summary);
                Assert.Contains(StringTable.aiv() + "1", summary);
                Assert.Contains(StringTable.aiW() + "1", summary);
                Assert.Contains(StringTable.aix() + StringTable.SI(), summary);
                // The store kept the new item for the next run.
                Assert.Equal(2, File.ReadAllLines(mapping + ".done").Length);
            }
            finally
            {
                frmMainControl.bij = null;
                Directory.Delete(dir, true);
                if (report != null && Directory.Exists(report)) Directory.Delete(report, true);
            }
        }
    }
}
