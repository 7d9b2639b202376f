using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using App.Strings;
using MailKit;
using MailKit.Security;
using Xunit;

namespace QuadeRio.Tests
{
    /// <summary>
    /// Plan 35 against the local dovecot of stubs/imap/start.sh (host and port from
    /// QUADERIO_IMAP_HOST / QUADERIO_IMAP_PORT, as start.sh; account test@localhost / secret).
    /// </summary>
    public class ImapTests
    {
        internal static readonly string Host = Environment.GetEnvironmentVariable("QUADERIO_IMAP_HOST") ?? "127.0.0.1";
        internal static readonly int Port = int.Parse(Environment.GetEnvironmentVariable("QUADERIO_IMAP_PORT") ?? "10143");

        [Fact]
        public void TickedFoldersEndUpInTheImapAccount()
        {
            string root = "Run" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (frmMainControl form = NewImapForm("secret", root, "Inbox", "Projects\\Archive"))
            {
                // What GmailOption leaves after signing in to plan 35: host and port of the form,
                // the account that signed in.
                form.strimapounterhost = Host;
                form.impimapouterport = Port;
                Call(form, "SetEmailAddress", "test@localhost");
                Call(form, "SetPassword", "secret");
                Assert.Empty(Dismissing(() => Call(form, "RunMailWorker")));
            }
            using (MailKit.Net.Imap.ImapClient imap = OpenAccount())
            {
                Assert.Equal(new[] { "Quarterly figures", "Team lunch on Friday" }, Subjects(imap, root + "/Inbox"));
                Assert.Equal(new[] { "Kick-off notes 2023" }, Subjects(imap, root + "/Projects/Archive"));
                Assert.Equal(new[] { "Inbox", "Projects" }, imap.GetFolder(root).GetSubfolders().Select(f => f.Name).OrderBy(n => n).ToArray());
            }
        }

        [Fact]
        public void WrongPasswordShowsTheCheckSettingsMessageAndStartsNoWorker()
        {
            string root = "Run" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (frmMainControl form = NewImapForm("wrong", root, "Inbox"))
            {
                List<string> boxes = Dismissing(() => form.GmailOption());
                Assert.Equal(new[] { StringTable.ImapCheckSettingsText() }, boxes);
                Assert.Null(Get<Thread>(form, "testThread"));
            }
            using (MailKit.Net.Imap.ImapClient imap = OpenAccount())
                Assert.Throws<FolderNotFoundException>(() => imap.GetFolder(root));
        }

        /// <summary>A conversion window for plan 35 with folders of the sample database ticked.</summary>
        internal static frmMainControl NewImapForm(string password, string root, params string[] folders)
        {
            frmMainControl form = NewForm(35, folders);
            Get<TextBox>(form, "EmailTextBox").Text = "test@localhost";
            Get<TextBox>(form, "PasswordTextBox").Text = password;
            Get<TextBox>(form, "hostTextBox").Text = Host;
            Get<TextBox>(form, "portTextBox").Text = Port.ToString();
            Get<TextBox>(form, "notesTextBox").Text = root;
            return form;
        }

        internal static frmMainControl NewForm(int plan, params string[] folders)
        {
            string nsf = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".nsf");
            File.Copy(Sample(), nsf);
            frmMainControl form = new frmMainControl();
            form.planCode = plan;
            form.strMessageBoxCaption = "QuadeRio";
            form.srcMboxFiles.Add(nsf);
            // The main window's tree joins its paths with the system's separator.
            foreach (string folder in folders)
            {
                form.ListSelectedPath.Add(nsf + Path.DirectorySeparatorChar + folder);
                form.ListSelectedTags.Add(folder);
            }
            return form;
        }

        static string Sample()
        {
            for (DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
                foreach (string candidate in new[] { Path.Combine(dir.FullName, "samples", "mail.nsf"), Path.Combine(dir.FullName, "stubs", "samples", "mail.nsf") })
                    if (File.Exists(candidate)) return candidate;
            throw new FileNotFoundException("mail.nsf");
        }

        internal static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        internal static void Call(object target, string name, params object[] args)
        {
            target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        /// <summary>Runs action on this thread and closes every message box it shows, returning their texts.</summary>
        internal static List<string> Dismissing(Action action)
        {
            List<string> texts = new List<string>();
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
            {
                timer.Interval = 200;
                timer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                        texts.Add(text == null ? box.Text : (string)text.GetValue(box));
                        box.Close();
                    }
                };
                timer.Start();
                action();
            }
            return texts;
        }

        static MailKit.Net.Imap.ImapClient OpenAccount()
        {
            MailKit.Net.Imap.ImapClient imap = new MailKit.Net.Imap.ImapClient();
            imap.Connect(Host, Port, SecureSocketOptions.None);
            imap.Authenticate("test@localhost", "secret");
            return imap;
        }

        static string[] Subjects(MailKit.Net.Imap.ImapClient imap, string folder)
        {
            IMailFolder box = imap.GetFolder(folder);
            box.Open(FolderAccess.ReadOnly);
            return box.Fetch(0, -1, MessageSummaryItems.Envelope).Select(m => m.Envelope.Subject).OrderBy(s => s).ToArray();
        }
    }
}
