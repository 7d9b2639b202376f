using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using App.Strings;
using Xunit;

namespace QuadeRio.Tests
{
    /// <summary>Job 18: Exchange (plan 30) into the local store of the EWS stand-in (QUADERIO_EXCHANGE_DIR).</summary>
    public class ExchangeTests
    {
        private static T Field<T>(frmMainControl form, string name) =>
            (T)typeof(frmMainControl).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);

        [Fact]
        public void TickedFoldersEndUpInTheSignedInMailbox()
        {
            string store = Path.Combine(Path.GetTempPath(), "exchange-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("QUADERIO_EXCHANGE_DIR", store);
            string nsf = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".nsf");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples", "mail.nsf"), nsf);
            using (frmMainControl form = new frmMainControl())
            {
                form.planCode = 30;
                form.srcMboxFiles.Add(nsf);
                foreach (string folder in new[] { "Inbox", "Projects\\Archive" })
                {
                    form.ListSelectedPath.Add(nsf + Path.DirectorySeparatorChar + folder);
                    form.ListSelectedTags.Add(folder);
                }
                Field<TextBox>(form, "EmailTextBox").Text = "ann.lee@example.com";
                Field<TextBox>(form, "PasswordTextBox").Text = "secret";
                Field<TextBox>(form, "hostTextBox").Text = "127.0.0.1";
                form.ExchangeServerOption();
                Thread worker = Field<Thread>(form, "testThread");
                for (int waited = 0; !worker.Join(50) && waited < 120000; waited += 50) Application.DoEvents();
                Assert.False(worker.IsAlive);
            }
            // Each message with the name of the folder it landed in.
            string[] landed = Directory.GetFiles(Path.Combine(store, "ann.lee@example.com"), "*.eml", SearchOption.AllDirectories)
                .Select(f => Path.GetFileName(Path.GetDirectoryName(f)) + ": " + Aspose.Email.MailMessage.Load(f).Subject).OrderBy(s => s).ToArray();
            Assert.Equal(new[] { "Archive: Kick-off notes 2023", "Inbox: Quarterly figures", "Inbox: Team lunch on Friday" }, landed);
        }

        /// <summary>
        /// Job 19: admin mode lists the server's mailboxes in SearchUsersExchange; the pick fills the
        /// users grid, Proceed warns while the row has no address and then migrates into the mailbox
        /// chosen for the row.
        /// </summary>
        [Fact]
        public void AdminModePickedMailboxReceivesTheDatabase()
        {
            string store = Path.Combine(Path.GetTempPath(), "exchange-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(store);
            File.WriteAllText(Path.Combine(store, "mailboxes.txt"), "Bob Ray <bob.ray@example.com>\nDora Kim <dora.kim@example.com>\n");
            Environment.SetEnvironmentVariable("QUADERIO_EXCHANGE_DIR", store);
            using (frmMainControl form = ImapTests.NewForm(30, "Inbox"))
            {
                string nsf = form.srcMboxFiles[0].ToString();
                form.strSourceDirectory = Path.GetDirectoryName(nsf);
                form.MdaemonUsers.Add(Path.GetFileName(nsf));
                Field<CheckBox>(form, "AdminModeCheckBox").Checked = true;
                Field<TextBox>(form, "EmailTextBox").Text = "admin@example.com";
                Field<TextBox>(form, "PasswordTextBox").Text = "secret";
                Field<TextBox>(form, "hostTextBox").Text = "127.0.0.1";
                string[] listed = null;
                ImapTests.Dismissing(() => Answer("SearchUsersExchange", form.ExchangeServerOption, picker =>
                {
                    ListView list = (ListView)typeof(SearchUsersExchange).GetField("listView1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(picker);
                    listed = list.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray();
                    list.Items.Cast<ListViewItem>().Last().Checked = true;
                    ((Button)picker.AcceptButton).PerformClick();
                }));
                Assert.Contains("bob.ray@example.com", listed);
                DataGridView grid = Field<DataGridView>(form, "mailboxesGrid");
                Assert.Equal(Path.GetFileName(nsf), grid.Rows[0].Cells[0].Value);
                Assert.Equal(new[] { StringTable.yj() }, ImapTests.Dismissing(() => ImapTests.Call(form, "ValidateRowsAndProceed", null, EventArgs.Empty)));
                grid.Rows[0].Cells[1].Value = "dora.kim@example.com";
                ImapTests.Call(form, "ValidateRowsAndProceed", null, EventArgs.Empty);
                Thread worker = Field<Thread>(form, "testThread");
                for (int waited = 0; !worker.Join(50) && waited < 120000; waited += 50) Application.DoEvents();
                Assert.False(worker.IsAlive);
            }
            Assert.Equal(2, Directory.GetFiles(Path.Combine(store, "dora.kim@example.com"), "*.eml", SearchOption.AllDirectories).Length);
        }

        /// <summary>Runs open on this thread and hands the first form of the given type it shows to answer.</summary>
        private static void Answer(string typeName, Action open, Action<Form> answer)
        {
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    Form shown = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName && f.Visible);
                    if (shown == null) return;
                    timer.Stop();
                    answer(shown);
                };
                timer.Start();
                open();
            }
        }
    }
}
