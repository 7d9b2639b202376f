using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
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
    }
}
