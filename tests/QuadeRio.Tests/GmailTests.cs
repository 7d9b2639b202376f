using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace QuadeRio.Tests
{
    /// <summary>Plan 26 with OAuth: sign-in and import through the Gmail stand-in (stubs/Google).</summary>
    public class GmailTests
    {
        [Fact]
        public void TickedFoldersEndUpInGmailWithTheirLabels()
        {
            string store = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("QUADERIO_GMAIL_DIR", store);
            string user = "ann.lee@example.com";
            using (frmMainControl form = ImapTests.NewForm(26, "Inbox", "Projects\\Archive"))
            {
                ImapTests.Get<CheckBox>(form, "credentialsCheckBox").Checked = true;
                ImapTests.Get<TextBox>(form, "EmailTextBox").Text = user;
                ImapTests.Get<TextBox>(form, "notesTextBox").Text = "Notes";
                Assert.Empty(ImapTests.Dismissing(() => form.GmailOption()));
                Assert.True(ImapTests.Get<Thread>(form, "testThread").Join(120000));
            }
            string mailbox = Path.Combine(store, user);
            var labels = File.ReadAllLines(Path.Combine(mailbox, "labels.tsv")).Select(l => l.Split('\t')).ToDictionary(p => p[1], p => p[0]);
            Assert.Equal(new[] { "Notes/Inbox", "Notes/Projects/Archive" }, labels.Keys.OrderBy(n => n).ToArray());
            var imported = Directory.GetFiles(mailbox, "*.eml").Select(f => new
            {
                Label = File.ReadAllLines(Path.ChangeExtension(f, ".labels")).Single(),
                Subject = File.ReadAllLines(f).First(l => l.StartsWith("Subject: ")).Substring(9)
            }).ToList();
            Assert.Equal(new[] { "Quarterly figures", "Team lunch on Friday" }, imported.Where(m => m.Label == labels["Notes/Inbox"]).Select(m => m.Subject).OrderBy(s => s).ToArray());
            Assert.Equal(new[] { "Kick-off notes 2023" }, imported.Where(m => m.Label == labels["Notes/Projects/Archive"]).Select(m => m.Subject).ToArray());
        }
    }
}
