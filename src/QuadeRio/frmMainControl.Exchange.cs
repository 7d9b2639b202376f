using System;
using System.Collections.Generic;
using System.IO;
using Aspose.Email;
using Aspose.Email.Clients.Exchange;
using Domino;
using App.Icons;
using App.Strings;

namespace QuadeRio
{
    /// <summary>
    /// Partial class with the Exchange side of the conversion window (plans 30 and 31): the mailbox
    /// the client resolved, the user picker of admin mode and the upload of the ticked folders.
    /// </summary>
    public partial class frmMainControl
    {
        /// <summary>The signed-in user's mailbox, as ShowMailboxInfo received it.</summary>
        private ExchangeMailboxInfo resolvedMailbox;

        /// <summary>Per-file state of the worker loop, static like bij: a non-empty value marks the file as skipped.</summary>
        internal static string bfm, senderAddress;

        /// <summary>Keeps the mailbox the client resolved and shows its address under the progress bar.</summary>
        private void ShowMailboxInfo(ExchangeMailboxInfo info)
        {
            resolvedMailbox = info;
            if (info != null) ShowStatusDetail(info.MailboxUri);
        }

        private ExchangeMailboxInfo GetResolvedMailbox() => resolvedMailbox;

        /// <summary>Shows in the on-screen log which mailbox the current source user goes to.</summary>
        private void A(ExchangeMailboxInfo info, string mailbox) => AddLogLine(StringTable.ala() + StringTable.Br() + mailbox + (info == null || string.IsNullOrEmpty(info.MailboxUri) ? string.Empty : StringTable.Ce() + info.MailboxUri));

        // The MIME scratch of the main window's converter (Wizard.GetMultipartMime and the image
        // loops), shared by every worker; the worker loop releases it after each file.
        private static void A(byte[] data) => Wizard.imageBytes = data;

        private static void A(Stream stream) => Wizard.imageStream = stream;

        private static void A(LinkedResource resource) => Wizard.imgLink = resource;

        private static void A(AlternateView view) => Wizard.htmlView = view;

        private static void b(string html) => Wizard.extractedHtml = html;

        private static List<string> E() => Wizard.contentTexts;

        private static List<string> e() => Wizard.boundaries;

        private static List<string> F() => Wizard.mimeHeaders;

        /// <summary>
        /// Admin mode. Step 0, before signing in, empties the picks of an earlier sign-in and shows
        /// that users are being read. Step 1, once the mailboxes are known, lets the user pick the
        /// accounts in SearchUsersExchange (the directory's mailboxes, else the tenant's addresses);
        /// the picks are offered in the users grid, one row per source user. A cancelled picker
        /// resets the form.
        /// </summary>
        private void LoadSearchUsers(int step)
        {
            try
            {
                if (InvokeRequired) { Invoke(new Action<int>(LoadSearchUsers), step); return; }
                if (step == 0)
                {
                    targetAddresses.Clear();
                    rowMailboxes.Clear();
                    ForwardAccountStatus(-1);
                    ShowStatusDetail(StringTable.LoadingUserDetailsText());
                    return;
                }
                SearchUsersExchange picker = new SearchUsersExchange(Mailboxes, planCode, MailAddresses, DisplayNames);
                picker.strMessageBoxCaption = strMessageBoxCaption;
                picker.ShowDialog(this);
                // Only 2 means accepted with at least one account.
                if (picker.iButtonPressed != 2)
                {
                    ResetForm();
                    return;
                }
                targetAddresses.Clear();
                targetAddresses.AddRange(picker.strAccountsSelected);
                ForwardAccountStatus(targetAddresses.Count);
                LoadUsersGrid();
            }
            catch (Exception ex)
            {
                FileLogger.WriteLine(StringTable.AdminModeFailedText() + StringTable.Ce() + ex.Message);
                ResetForm();
            }
        }

        /// <summary>
        /// Worker of plans 30 and 31, started by StartWorkerThread. In admin mode the target mailbox
        /// of each source user is the address of its grid row (rowMailboxes runs in step with MdaemonUsers).
        /// The per-file loop then takes the source files, through ImportMboxForUsers in admin mode
        /// or ImportMbox for the signed-in mailbox, and the run ends with the store summary and the
        /// report, also after STOP or a failure.
        /// </summary>
        private void LoadMailboxUsers()
        {
            try
            {
                if (AdminModeCheckBox.Checked)
                {
                    rowMailboxes.Clear();
                    rowMailboxes.AddRange(userAddresses);
                }
                SetCancelled(false);
                abortRequested = false;
                MboxWorkerLoop loop = OpenAccountRun();
                if (AdminModeCheckBox.Checked)
                {
                    MboxUserImporter importer = new MboxUserImporter();
                    importer.Owner = this;
                    importer.StartIndex = strSourceDirectory.Length;
                    loop.Processor = importer.ImportMboxForUsers;
                }
                else
                {
                    MboxImporter importer = new MboxImporter();
                    importer.Owner = this;
                    importer.StartIndex = strSourceDirectory.Length;
                    loop.Processor = importer.ImportMbox;
                }
                loop.RunWorkerLoop();
            }
            catch (Exception ex)
            {
                AddLogLine(StringTable.aaG() + GetTargetName() + StringTable.aN() + ex.Message);
            }
            finally
            {
                FinishRun();
            }
        }

        /// <summary>
        /// Copies the ticked folders of one source database through the shared walk (WalkSource).
        /// The callers give the file alone (no folder, session or database) and take a failure
        /// of it. Each folder is found below parent (targetFolderInfo when null), each level reused or
        /// created, and every document the message filters let through is uploaded with
        /// AppendMessageChunked (modes 11 and 24); mode 22 saves them as .eml files below
        /// targetDir instead.
        /// </summary>
        internal void ReadFolderStructure(int mode, ExchangeFolderInfo parent, string targetDir, string sourcePath, string folderPath, NotesSession session, NotesDatabase database)
        {
            ExchangeTarget target = new ExchangeTarget();
            target.Owner = this;
            target.Mode = mode;
            target.Parent = parent;
            target.OutputRoot = targetDir;
            WalkSource(target, sourcePath);
        }

        /// <summary>The Exchange side of the shared walk: calendar entries and contacts are appended through their contexts (MessageUriReader, ContactUriReader).</summary>
        private sealed class ExchangeTarget : ExportWriter
        {
            public int Mode;
            public ExchangeFolderInfo Parent;
            private ExchangeFolderInfo folder;
            private string directory;

            internal override string BeginFolder(string folderName)
            {
                folder = Parent ?? Owner.targetFolderInfo;
                directory = OutputRoot;
                // "Projects\Archive" is the folder Archive inside Projects.
                foreach (string name in folderName.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (Mode == 22)
                    {
                        directory = Path.Combine(directory, name);
                        Directory.CreateDirectory(directory);
                        continue;
                    }
                    ExchangeFolderInfo child = null;
                    Owner.Client.FolderExists(folder.Uri, name, out child);
                    folder = child ?? Owner.Client.CreateFolder(folder.Uri, name);
                }
                return Mode == 22 ? directory : folder.Uri;
            }

            internal override string Write(NotesDocument doc, MailMessage message)
            {
                NotesSessionContext context = new NotesSessionContext { Owner = Owner, ExchangeFolder = folder };
                if (Mode == 22) message.Save(Path.Combine(directory, doc.UniversalID + ".eml"), SaveOptions.DefaultEml);
                else if (Calendar != null) new MessageUriReader { Message = message, Context = new CalendarContext { Calendar = Calendar, Context = context } }.ReadMessageAsText();
                else if (Contact != null) new ContactUriReader { Message = message, Context = new ContactContext { Contact = Contact, Context = context } }.ReadMessageAsText();
                else Owner.AppendMessageChunked(folder.Uri, message);
                return string.Empty;
            }
        }
    }
}
