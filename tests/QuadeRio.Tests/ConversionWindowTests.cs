using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using App.Strings;
using Xunit;

namespace QuadeRio.Tests
{
    /// <summary>Choosing target, format and mode on the conversion window.</summary>
    public class ConversionWindowTests
    {
        private static T Field<T>(frmMainControl form, string name) =>
            (T)typeof(frmMainControl).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        [Fact]
        public void SingleFileTargetSuggestsNameFromTheOnlySource()
        {
            using (var form = new frmMainControl())
            {
                form.srcMboxFiles.Add(@"C:\in\alice.nsf");
                form.Show();
                var list = Field<ComboBox>(form, "listComboBox");
                list.SelectedIndex = 1;
                list.SelectedIndex = 0;
                Assert.Equal(0, form.planCode);
                Assert.Equal(StringTable.LoadText614(), form.saveMode);
                Assert.EndsWith(StringTable.LoadText583() + "alice" + StringTable.LoadText616(), Field<TextBox>(form, "notesTextBox").Text);
                Assert.False(Field<ComboBox>(form, "formatComboBox").Visible);
                Assert.True(Field<CheckBox>(form, "enableSubOptionCheckBox").Visible);
            }
        }

        [Fact]
        public void DominoImapTargetShowsServerFieldsWithDefaults()
        {
            using (var form = new frmMainControl())
            {
                form.Show();
                Field<ComboBox>(form, "listComboBox").SelectedIndex = 36;
                Assert.Equal(StringTable.YN(), form.saveMode);
                Assert.True(Field<TextBox>(form, "hostTextBox").Visible);
                Assert.Equal(StringTable.yA(), Field<TextBox>(form, "hostTextBox").Text);
                Assert.False(Field<TextBox>(form, "notesTextBox").Visible);
            }
        }

        [Fact]
        public void FolderModeOffersATimestampedFolderAndFileModeGoesBackToTheFirstTarget()
        {
            using (var form = new frmMainControl())
            {
                form.Show();
                Field<ComboBox>(form, "listComboBox").SelectedIndex = 5;
                Field<RadioButton>(form, "folderModeRadioButton").Checked = true;
                Assert.Equal(StringTable.YN(), form.saveMode);
                Assert.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + StringTable.YO(), Field<TextBox>(form, "notesTextBox").Text);
                Assert.False(Field<ComboBox>(form, "listComboBox").Visible);
                Field<RadioButton>(form, "fileSaveModeRadioButton").Checked = true;
                Assert.Equal(0, form.planCode);
                Assert.Equal(StringTable.LoadText614(), form.saveMode);
            }
        }

        [Fact]
        public void AccountTargetsAskForThePasswordUnlessOAuthSignsIn()
        {
            using (var form = new frmMainControl())
            {
                form.Show();
                var list = Field<ComboBox>(form, "listComboBox");
                list.SelectedIndex = 30;
                Assert.True(Field<TextBox>(form, "PasswordTextBox").Visible);
                Assert.True(Field<TextBox>(form, "hostTextBox").Visible);
                list.SelectedIndex = 26;
                Assert.False(Field<TextBox>(form, "PasswordTextBox").Visible);
                Field<CheckBox>(form, "credentialsCheckBox").Checked = false;
                Assert.True(Field<TextBox>(form, "PasswordTextBox").Visible);
            }
        }

        /// <summary>A sign-in error path resets the form from a worker thread; the window's own thread does the reset.</summary>
        [Fact]
        public void ResetFromAWorkerThreadRunsOnTheWindowsThread()
        {
            using (var form = new frmMainControl())
            {
                form.Show();
                Control start = Field<Control>(form, "startPictureBox");
                start.Enabled = false;
                int resetOn = 0;
                start.EnabledChanged += (s, e) => resetOn = Thread.CurrentThread.ManagedThreadId;
                var worker = new Thread(() => typeof(frmMainControl).GetMethod("ResetForm", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null));
                worker.Start();
                for (int i = 0; i < 500 && worker.IsAlive; i++) { Application.DoEvents(); Thread.Sleep(10); }
                Assert.False(worker.IsAlive);
                Assert.True(start.Enabled);
                Assert.Equal(Thread.CurrentThread.ManagedThreadId, resetOn);
            }
        }

        [Fact]
        public void AFinishedExportGivesTheOutputChoicesBack()
        {
            string mail = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples", "mail.nsf");
            string target = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            using (var form = new frmMainControl())
            {
                form.srcMboxFiles.Add(mail);
                form.ListSelectedPath.Add(mail);
                form.ListSelectedTags.Add(string.Empty);
                form.Show();
                Field<TextBox>(form, "notesTextBox").Text = target;
                Field<Button>(form, "nextButton").PerformClick();
                Assert.False(Field<RadioButton>(form, "folderModeRadioButton").Enabled);
                for (int i = 0; i < 3000 && form.workerThread.IsAlive; i++) { Application.DoEvents(); Thread.Sleep(10); }
                Assert.True(File.Exists(target));
                Assert.True(Field<RadioButton>(form, "folderModeRadioButton").Enabled);
                Assert.True(Field<Button>(form, "browseButton").Enabled);
            }
            File.Delete(target);
        }
    }
}
