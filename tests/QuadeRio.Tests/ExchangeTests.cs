using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using App.Strings;
using MimeKit;
using Xunit;

namespace QuadeRio.Tests
{
    /// <summary>Exchange (plan 30) into the local store of the EWS stand-in (QUADERIO_EXCHANGE_DIR).</summary>
    public class ExchangeTests
    {
        private static T Field<T>(frmMainControl form, string name) =>
            (T)typeof(frmMainControl).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);

        [Fact]
        public void TickedFoldersEndUpInTheSignedInMailbox()
        {
            string mailbox = RunSignedIn("Inbox", "Projects\\Archive");
            // Each message with the name of the folder it landed in.
            string[] landed = Directory.GetFiles(mailbox, "*.eml", SearchOption.AllDirectories)
                .Select(f => Path.GetFileName(Path.GetDirectoryName(f)) + ": " + Aspose.Email.MailMessage.Load(f).Subject).OrderBy(s => s).ToArray();
            Assert.Equal(new[] { "Archive: Kick-off notes 2023", "Inbox: Quarterly figures", "Inbox: Team lunch on Friday" }, landed);
        }

        /// <summary>Calendar entries keep start, end and location; contacts their name and address.</summary>
        [Fact]
        public void CalendarEntriesAndContactsKeepTheirData()
        {
            string mailbox = RunSignedIn("Calendar", "Contacts");
            MimeMessage[] landed = Directory.GetFiles(mailbox, "*.eml", SearchOption.AllDirectories).Select(f => MimeMessage.Load(f)).ToArray();
            MimeMessage review = landed.Single(m => m.Subject == "Quarterly review");
            Assert.Equal(new DateTime(2024, 3, 7, 10, 0, 0), review.Date.LocalDateTime);
            string ics = review.BodyParts.OfType<TextPart>().Single().Text;
            Assert.Contains("LOCATION:Room 2.14", ics);
            Assert.Contains("DTEND:" + new DateTime(2024, 3, 7, 11, 0, 0).ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'"), ics);
            MimeMessage bob = landed.Single(m => m.Subject == "Bob Stone");
            Assert.Contains("EMAIL;TYPE=INTERNET:bob.stone@example.com", bob.BodyParts.OfType<TextPart>().Single().Text);
        }

        /// <summary>Plan 30 signed in as ann.lee@example.com with the given folders of the sample ticked; returns the mailbox's folder in the stand-in's store.</summary>
        private static string RunSignedIn(params string[] folders)
        {
            string store = Path.Combine(Path.GetTempPath(), "exchange-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("QUADERIO_EXCHANGE_DIR", store);
            using (frmMainControl form = ImapTests.NewForm(30, folders))
            {
                Field<TextBox>(form, "EmailTextBox").Text = "ann.lee@example.com";
                Field<TextBox>(form, "PasswordTextBox").Text = "secret";
                Field<TextBox>(form, "hostTextBox").Text = "127.0.0.1";
                form.ExchangeServerOption();
                Thread worker = Field<Thread>(form, "testThread");
                for (int waited = 0; !worker.Join(50) && waited < 120000; waited += 50) Application.DoEvents();
                Assert.False(worker.IsAlive);
            }
            return Path.Combine(store, "ann.lee@example.com");
        }

        /// <summary>
        /// Admin mode lists the server's mailboxes in SearchUsersExchange; the pick fills the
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
                    // A filter that hides the checked row keeps it picked.
                    ((TextBox)typeof(SearchUsersExchange).GetField("txtFilter", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(picker)).Text = listed[0];
                    ((Button)picker.AcceptButton).PerformClick();
                    if (picker.Visible) picker.Close();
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
