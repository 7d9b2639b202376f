using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using App.Strings;
using Xunit;

namespace QuadeRio.Tests
{
    /// <summary>Office 365 (plan 27) through the sign-in stand-in into the loopback Graph service (stubs/Office365).</summary>
    public class Office365Tests
    {
        [Fact]
        public void SignInMovesMailCalendarAndContactsIntoTheMailbox()
        {
            string store = StartService();
            using (frmMainControl form = NewForm())
            {
                Assert.Empty(ImapTests.Dismissing(() => ImapTests.Call(form, "Office365Option")));
                Assert.True(ImapTests.Get<Thread>(form, "testThread").Join(120000));
            }
            string mailbox = Path.Combine(store, "ann.lee@example.com");
            JavaScriptSerializer json = new JavaScriptSerializer();
            Func<string, string, string[]> read = (kind, field) => Directory.GetFiles(Path.Combine(mailbox, kind))
                .Select(f => json.Deserialize<System.Collections.Generic.Dictionary<string, object>>(File.ReadAllText(f))[field] as string).OrderBy(s => s).ToArray();
            Assert.Equal(new[] { "Quarterly figures", "Team lunch on Friday" }, read("messages", "subject"));
            Assert.Equal(3, read("events", "subject").Length);
            Assert.Equal(3, read("contacts", "displayName").Length);
            Assert.Equal(new[] { "Inbox", "Run1" }, read("mailFolders", "displayName").Where(n => char.IsUpper(n[0])).ToArray());
        }

        [Fact]
        public void FailedSignInShowsTheCodesMessageAndStartsNoWorker()
        {
            StartService();
            using (frmMainControl form = NewForm())
            {
                ImapTests.Get<frmMainControl.AccessParameters>(form, "TenantCredentials").ClientId = string.Empty;
                string shown = ImapTests.Dismissing(() => ImapTests.Call(form, "Office365Option")).Single();
                Assert.StartsWith(StringTable.aMq(), shown);
                Assert.Null(ImapTests.Get<Thread>(form, "testThread"));
            }
        }

        /// <summary>Starts the Office 365 stand-in on a free loopback port for this test and returns its folder.</summary>
        private static string StartService()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string store = Path.Combine(Path.GetTempPath(), "o365-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("QUADERIO_GRAPH_URL", "http://127.0.0.1:" + port + "/v1.0");
            Environment.SetEnvironmentVariable("QUADERIO_SIGNIN_USER", "ann.lee@example.com");
            new Office365.GraphService(null, store);
            return store;
        }

        /// <summary>Plan 27 with the Inbox, calendar and contacts of the sample ticked; no UI thread context, as in DispatchOptionWork.</summary>
        private static frmMainControl NewForm()
        {
            frmMainControl form = ImapTests.NewForm(27, "Inbox", "Calendar", "Contacts");
            // The typed address holds the text CheckAccount looks for (a stand-in text here).
            ImapTests.Get<TextBox>(form, "EmailTextBox").Text = "ann.lee@example.com" + StringTable.aLa();
            ImapTests.Call(form, "InitializeAccessParameters");
            ImapTests.Get<TextBox>(form, "notesTextBox").Text = "Run1";
            SynchronizationContext.SetSynchronizationContext(null);
            return form;
        }
    }
}
