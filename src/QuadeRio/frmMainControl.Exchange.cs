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
                loop.RunWorkerLoop();
            }
            catch (Exception ex)
            {
                k(StringTable.aaG() + GetTargetName() + StringTable.aN() + ex.Message);
            }
            finally
            {
                FinishRun();
            }
        }

        /// <summary>
        /// Copies the ticked folders of one source database. Called with the file alone, it opens a
        /// Notes session and the database and calls itself once for each ticked folder of that file
        /// that the folder filters let through (a ticked database brings all its views). A call for
        /// one folder finds its path below parent (att when null), each level reused or created, and
        /// uploads every document of the view the message filters let through with
        /// AppendMessageChunked (modes 11 and 24); mode 22 saves them as .eml files below targetDir
        /// instead. A failing document is logged and counted and the next one follows; STOP ends the
        /// walk between documents.
        /// </summary>
        internal void ReadFolderStructure(int mode, ExchangeFolderInfo parent, string targetDir, string sourcePath, string folderPath, NotesSession session, NotesDatabase database)
        {
            if (session == null)
            {
                session = new NotesSessionClass();
                session.Initialize(StringTable.Eb());
                database = session.GetDatabase(StringTable.Eb(), sourcePath, false);
                if (!database.IsOpen) database.Open();
                CollectDatabaseViews(sourcePath, database);
                List<string> paths, tags;
                lock (syncRoot)
                {
                    paths = new List<string>(ListSelectedPath);
                    tags = new List<string>(ListSelectedTags);
                }
                for (int i = 0; i < paths.Count && i < tags.Count; i++)
                    if (paths[i].Length > sourcePath.Length && paths[i].StartsWith(sourcePath, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(tags[i]) && IsFolderSelected(tags[i]))
                        ReadFolderStructure(mode, parent, targetDir, sourcePath, tags[i], session, database);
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
            NotesViewNavigator navigator = view.CreateViewNav(0);
            for (NotesViewEntry entry = navigator.GetFirstDocument(); entry != null && !j(); entry = navigator.GetNextDocument(entry))
            {
                MailMessage message = null;
                try
                {
                    message = CreateMailMessage(session, entry.Document);
                    if (!IsMessageSelected(message)) continue;
                    if (mode == 22)
                        message.Save(Path.Combine(directory, entry.Document.UniversalID + ".eml"), SaveOptions.DefaultEml);
                    else
                        AppendMessageChunked(folder.Uri, message);
                    if (progressTracker != null) progressTracker.c(targetName);
                    if (activityLog != null) activityLog.RecordHit(targetName);
                }
                catch (Exception ex)
                {
                    LogError(StringTable.Co(), message == null ? null : message.Subject, ex);
                    if (activityLog != null) activityLog.RecordError(targetName);
                }
                finally
                {
                    if (message != null) message.Dispose();
                }
            }
        }
    }
}
