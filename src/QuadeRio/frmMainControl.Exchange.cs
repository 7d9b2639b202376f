using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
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
        private void A(ExchangeMailboxInfo info, string mailbox) => k(StringTable.ala() + StringTable.Br() + mailbox + (info == null || string.IsNullOrEmpty(info.MailboxUri) ? string.Empty : StringTable.Ce() + info.MailboxUri));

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
                    atv.Clear();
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
        /// of each source user is the address of its grid row (atv runs in step with MdaemonUsers).
        /// bfj threads of MboxWorkerLoop then take the source files, through ImportMboxForUsers in
        /// admin mode or ImportMbox for the signed-in mailbox, and the run is finished with its
        /// report, also after STOP or a failure.
        /// </summary>
        private void LoadMailboxUsers()
        {
            try
            {
                if (AdminModeCheckBox.Checked)
                {
                    atv.Clear();
                    atv.AddRange(userAddresses);
                }
                SetCancelled(false);
                if (InvokeRequired) Invoke(new Action(StartImport)); else StartImport();
                SetRunning(true);

                MboxWorkerLoop loop = new MboxWorkerLoop();
                loop.Owner = this;
                // RunWorkerLoop increments before reading, so -1 starts at the first file.
                loop.Index = -1;
                loop.Count = srcMboxFiles.Count;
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
                loop.ThreadBody = loop.RunWorkerLoop;
                List<Thread> workers = new List<Thread>();
                for (int i = 0; i < Math.Max(1, bfj); i++)
                {
                    Thread worker = new Thread(loop.ThreadBody);
                    worker.IsBackground = true;
                    worker.Start();
                    workers.Add(worker);
                }
                foreach (Thread worker in workers) worker.Join();
            }
            catch (Exception ex)
            {
                k(StringTable.aaG() + GetTargetName() + StringTable.aN() + ex.Message);
            }
            SetRunning(false);
            FinishRun(auu);
        }

        /// <summary>
        /// Copies the ticked folders of one source database. Called with the file alone, it opens a
        /// Notes session and the database and calls itself once for each ticked folder of that file
        /// (the ListSelectedPath entries below it, with the view in ListSelectedTags). A call for one
        /// folder finds its path below parent (att when null), each level reused or created, and
        /// uploads every document of the view through AppendMessageChunked (modes 11 and 24); mode
        /// 22 saves them as .eml files below targetDir instead. A failing document is logged and
        /// counted and the next one follows; STOP ends the walk between documents.
        /// </summary>
        internal void ReadFolderStructure(int mode, ExchangeFolderInfo parent, string targetDir, string sourcePath, string folderPath, NotesSession session, NotesDatabase database)
        {
            if (session == null)
            {
                session = new NotesSessionClass();
                session.Initialize(StringTable.Eb());
                // Bodies are read as the MIME they were stored in, not converted to rich text.
                session.ConvertMime = false;
                database = session.GetDatabase(StringTable.Eb(), sourcePath, false);
                if (!database.IsOpen) database.Open();
                for (int i = 0; i < ListSelectedPath.Count && i < ListSelectedTags.Count; i++)
                    if (ListSelectedPath[i].StartsWith(sourcePath + "\\", StringComparison.OrdinalIgnoreCase))
                        ReadFolderStructure(mode, parent, targetDir, sourcePath, ListSelectedTags[i], session, database);
                return;
            }

            NotesView view = database.GetView(folderPath);
            if (view == null)
            {
                FileLogger.WriteLine(StringTable.ViewNotFoundPrefix() + folderPath);
                return;
            }
            ExchangeFolderInfo folder = parent ?? att;
            string directory = targetDir;
            // "Projects\Archive" is the folder Archive inside Projects.
            foreach (string name in folderPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (mode == 22)
                {
                    directory = Path.Combine(directory, name);
                    Directory.CreateDirectory(directory);
                    continue;
                }
                ExchangeFolderInfo child = null;
                Client.FolderExists(folder.Uri, name, out child);
                folder = child ?? Client.CreateFolder(folder.Uri, name);
            }

            string targetName = GetTargetName();
            string workFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(workFolder);
            try
            {
                NotesViewNavigator navigator = view.CreateViewNav(0);
                for (NotesViewEntry entry = navigator.GetFirstDocument(); entry != null && !j(); entry = navigator.GetNextDocument(entry))
                {
                    MailMessage message = null;
                    try
                    {
                        message = CreateDocumentMessage(session, entry.Document, workFolder);
                        if (mode == 22)
                            message.Save(Path.Combine(directory, entry.Document.UniversalID + ".eml"), SaveOptions.DefaultEml);
                        else
                            AppendMessageChunked(folder.Uri, message);
                        if (progressTracker != null) progressTracker.c(targetName);
                        if (activityLog != null) activityLog.RecordHit(targetName);
                    }
                    catch (Exception ex)
                    {
                        errorCount++;
                        k(StringTable.aaG() + folderPath + StringTable.aN() + ex.Message);
                    }
                    finally
                    {
                        if (message != null) message.Dispose();
                    }
                }
            }
            finally
            {
                try { Directory.Delete(workFolder, true); } catch { }
            }
        }

        /// <summary>
        /// A MIME body is taken as stored, through a .eml in workFolder. Other documents are built
        /// from their items; their attachments are the ones the document's DXL names.
        /// </summary>
        private static MailMessage CreateDocumentMessage(NotesSession session, NotesDocument doc, string workFolder)
        {
            MailMessage message;
            NotesItem body = doc.GetFirstItem("Body");
            NotesMIMEEntity mime = body == null ? null : body.GetMIMEEntity();
            if (mime != null)
            {
                string emlPath = Path.Combine(workFolder, doc.UniversalID + ".eml");
                NotesStream stream = session.CreateStream();
                try
                {
                    object noFilter = string.Empty;
                    mime.GetEntityAsText(stream, ref noFilter, false);
                    stream.Position = 0;
                    File.WriteAllText(emlPath, stream.ReadText((STMREAD_LEN)(-1), EOL_TYPE.EOL_CRLF), Encoding.UTF8);
                }
                finally
                {
                    stream.Close();
                }
                message = MailMessage.Load(emlPath);
            }
            else
            {
                message = new MailMessage();
                message.Body = GetItemText(doc, "Body");
                message.To = GetItemText(doc, "SendTo");
                message.CC = GetItemText(doc, "CopyTo");
                message.Bcc = GetItemText(doc, "BlindCopyTo");
                foreach (string name in NotesDocumentHelper.GetEmbeddedNames(session, doc))
                {
                    string attachmentPath = Path.Combine(workFolder, Path.GetFileName(name));
                    if (NotesDocumentHelper.TryExtractAttachment(doc, name, attachmentPath))
                        message.Attachments.Add(new Attachment(attachmentPath));
                }
            }
            // Stored MIME may lack the envelope the document's items keep.
            if (string.IsNullOrEmpty(message.Subject)) message.Subject = GetItemText(doc, "Subject");
            string from = StripAfterSemicolon(GetFirstNonEmptyField(doc, "FROM_ADDR", "from"));
            if (message.From == null && from.Length > 0) message.From = new MailAddress(from, true);
            DateTime posted;
            if (message.Date == DateTime.MinValue && DateTime.TryParse(StripAfterSemicolon(GetFirstNonEmptyField(doc, "PostedDate", "SENT_DATE")), out posted))
                message.Date = posted;
            return message;
        }
    }
}
