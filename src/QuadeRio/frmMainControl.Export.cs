using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using Domino;
using App.Icons;
using App.Strings;
using QuadeRio.SyveTraModules.m7;

namespace QuadeRio
{
    public partial class frmMainControl : Form
    {
        // ----- The export workers StartExport and StartBatchExport start, one per target -----

        /// <summary>Plans 2 and 3: one .eml file per message in a folder tree like the Notes folders; calendar entries are written as .vcs and contacts as .vcf.</summary>
        private void exportMailboxFolders() => RunFileExport(new ItemFileWriter { Extension = ".eml" });

        /// <summary>Plan 8: the same folder tree with one Outlook .msg file per message.</summary>
        private void mbox_msg() => RunFileExport(new ItemFileWriter { Extension = ".msg", AsMsg = true });

        /// <summary>Plan 9: the Thunderbird layout, an mbox file per folder with its subfolders in the .sbd folder beside it.</summary>
        private void mbox_thunderbird() => RunFileExport(new MboxWriter { Thunderbird = true });

        /// <summary>Plan 10: one PST file per source database.</summary>
        private void mbox_pst() => RunFileExport(new PstWriter());

        /// <summary>Plan 11: one .mbox file per folder, in a folder tree like the Notes folders.</summary>
        private void mbox_mbox() => RunFileExport(new MboxWriter());

        /// <summary>Plan 12 (StartBatchExport only): the source is a Notes database here too, so it writes what mbox_mbox writes.</summary>
        private void tbirdMbox_mbox() => RunFileExport(new MboxWriter());

        /// <summary>File mode: every source goes into the one PST file named in the output box, split into parts by size when that is switched on.</summary>
        private void exportToFile() => RunFileExport(new PstWriter { SingleFile = true });

        // Plans 1, 4, 5, 6 and 7: neither the worker's name nor the code names the file format these
        // write, so they end the run with a note and write nothing.
        private void checkExportNotes() => RunFileExport(null);
        private void checkExportOutlook() => RunFileExport(null);
        private void checkExportddb() => RunFileExport(null);
        private void checkExportnsf() => RunFileExport(null);

        /// <summary>
        /// The file export run (StartExport has opened it): checks the free space, then walks
        /// every source database through the writer. Stop (IsStopRequested(), cancelRequested) and an abort from the memory
        /// or disk checks end it between two documents; FinishRun writes the summary and the report
        /// either way.
        /// </summary>
        private void RunFileExport(ExportWriter writer)
        {
            try
            {
                this.SetCancelled(false);
                abortRequested = false;
                if (writer == null)
                {
                    AddLogLine("No file format is known for this target; nothing was exported.");
                    return;
                }
                string target = string.Empty;
                bool goOn = false;
                MethodInvoker check = delegate
                {
                    target = notesTextBox.Text.Trim();
                    goOn = CheckDiskSpaceBeforeStart();
                };
                if (InvokeRequired) Invoke(check);
                else check();
                // A No to the low disk space question ends the run as stopped.
                abortRequested = !goOn;
                writer.Owner = this;
                writer.OutputRoot = target;
                for (int i = 0; i < srcMboxFiles.Count && !(cancelRequested || abortRequested); i++)
                {
                    string fileName = Path.GetFileName(srcMboxFiles[i].ToString());
                    bij = fileName;
                    if (ExportSourceFile(writer, srcMboxFiles[i].ToString()))
                    {
                        try
                        {
                            if (progressTracker != null) progressTracker.F(fileName);
                            if (activityLog != null) activityLog.SetPageState(fileName, cancelRequested || abortRequested ? StringTable.uN() : StringTable.um());
                        }
                        catch { }
                    }
                    bij = null;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    FileLogger.WriteLine(StringTable.alC() + ex.GetType().Name + StringTable.Ce() + ex.Message);
                    AddLogLine(StringTable.aaG() + ex.Message);
                }
                catch { }
            }
            finally
            {
                if (writer != null) writer.Close();
                FinishRun();
            }
        }

        /// <summary>
        /// Opens an account run on the UI thread (its session, report and progress), marks it
        /// running and gives the per-file loop over the source files, as the IMAP/Gmail, Office 365
        /// and Exchange workers start it. RunWorkerLoop increments before reading, so -1 starts at
        /// the first file.
        /// </summary>
        private MboxWorkerLoop OpenAccountRun()
        {
            if (InvokeRequired) Invoke(new Action(StartImport)); else StartImport();
            SetRunning(true);
            MboxWorkerLoop loop = new MboxWorkerLoop();
            loop.Owner = this;
            loop.Index = -1;
            loop.Count = srcMboxFiles.Count;
            return loop;
        }

        /// <summary>
        /// One source database through the target, for the file export, the mail account and the
        /// Office 365 workers. A database that fails is logged and counted as failed for its user
        /// and false returned, so that the run goes on with the next one.
        /// </summary>
        private bool ExportSourceFile(ExportWriter target, string sourcePath)
        {
            string fileName = Path.GetFileName(sourcePath);
            try
            {
                FileLogger.BeginThreadContext(fileName);
                SetSourceFile(fileName);
                WalkSource(target, sourcePath);
                return true;
            }
            catch (Exception ex)
            {
                try
                {
                    FileLogger.WriteLine(StringTable.cg() + fileName + StringTable.Nm() + ex.GetType().Name + StringTable.Ce() + ex.Message);
                    AddLogLine(StringTable.aaG() + fileName + StringTable.aN() + ex.Message);
                    if (progressTracker != null) progressTracker.d(fileName);
                    if (activityLog != null) activityLog.A(fileName, sourcePath, fileName, ex.Message);
                }
                catch { }
                return false;
            }
            finally
            {
                FileLogger.EndThreadContext();
            }
        }

        /// <summary>
        /// The walk every target shares: opens a source database and hands each ticked folder of
        /// it that the folder filters let through to ExportFolder (a ticked database without
        /// ticked folders stands for all of its views). Stop ends it between two folders (a pause
        /// holds only at the documents); a database that can't be opened, or a target folder that
        /// can't be made, throws.
        /// </summary>
        private void WalkSource(ExportWriter target, string sourcePath)
        {
            NotesSession session = new NotesSession();
            session.Initialize(string.Empty);
            NotesDatabase database = session.GetDatabase(string.Empty, sourcePath, false);
            if (!database.IsOpen) database.Open();
            CollectDatabaseViews(sourcePath, database);
            ReportSelectedCount(sourcePath);
            List<string> paths, tags;
            lock (this.syncRoot)
            {
                paths = new List<string>(ListSelectedPath);
                tags = new List<string>(ListSelectedTags);
            }
            target.Session = session;
            target.Database = database;
            target.SourceName = Path.GetFileName(sourcePath);
            target.BeginSource(sourcePath);
            // The run's incremental store is opened on demand by its first source; FinishRun closes it.
            if (activeStore == null) activeStore = new IncrementalStore(L(), true);
            for (int i = 0; i < paths.Count && i < tags.Count && !(cancelRequested || abortRequested); i++)
            {
                // Only entries below this database count, by the prefix rule of CollectDatabaseViews.
                // Tree nodes that only group folders carry an empty tag and have no view of their
                // own; the tag is the view name.
                if (paths[i].Length <= sourcePath.Length || paths[i].IndexOf(sourcePath, 0, StringComparison.OrdinalIgnoreCase) != 0 || string.IsNullOrEmpty(tags[i]) || !IsFolderSelected(tags[i]))
                    continue;
                NotesView view = database.GetView(tags[i]);
                if (view == null) FileLogger.WriteLine(StringTable.ViewNotFoundPrefix() + tags[i]);
                else ExportFolder(target, view, tags[i]);
            }
        }

        /// <summary>
        /// Hands every document of one view to the target, with the memory, resume and filter
        /// checks, and logs one line for the folder, also when the run was stopped in it. A
        /// document that fails is logged and counted for its user; the next one still goes.
        /// </summary>
        private void ExportFolder(ExportWriter target, NotesView view, string folderName)
        {
            string targetName = GetTargetName();
            int written = 0;
            FileLogger.SetThreadDetail(folderName);
            string storeKey = target.BeginFolder(folderName);
            NotesViewNavigator navigator = view.CreateViewNav(0);
            NotesViewEntry entry = navigator == null ? null : navigator.GetFirstDocument();
            while (entry != null && !(IsStopRequested() || abortRequested))
            {
                WaitForMemoryTurn();
                NotesDocument doc = null;
                MailMessage message = null;
                try
                {
                    string noteKey = storeKey == null ? null : GetEntryNoteKey(entry, storeKey);
                    if (!ShouldSkipLargeEntry(entry) && !HandleAlreadyProcessed(noteKey, folderName, entry))
                    {
                        doc = entry.Document;
                        message = target.Read(doc);
                        string saved = message == null || IsMessageSelected(message) ? target.Write(doc, message) : null;
                        if (saved != null)
                        {
                            written++;
                            MarkDone(noteKey, folderName, written, null);
                            if (progressTracker != null) progressTracker.c(targetName);
                            if (activityLog != null) activityLog.RecordHit(targetName);
                            if (saved.Length > 0) ReportExportedFile(saved);
                        }
                    }
                }
                catch (Exception ex)
                {
                    string subject = message == null ? GetItemText(doc, "Subject") : message.Subject;
                    LogError(StringTable.Co(), subject, ex);
                    SaveDiagnosticEml(message, ex.Message);
                    StoragePaths.AppendDetailedLog(targetName, folderName, target.OutputRoot, target.SourceName, subject, 0L, ex.Message, false);
                    if (activityLog != null) activityLog.RecordError(targetName);
                }
                finally
                {
                    ReleaseMemoryTurn();
                    if (message != null) message.Dispose();
                }
                CheckMemoryPressure();
                // A failed step to the next document ends the folder instead of retrying the same
                // entry forever.
                try { entry = navigator.GetNextDocument(entry); }
                catch { break; }
            }
            AddLogLine(folderName + StringTable.aN() + written.ToString() + StringTable.aN() + target.OutputRoot);
            if (written > 0) StoragePaths.AppendMetricsLog(target.SourceName, folderName, targetName, target.OutputRoot, written.ToString(), 0L, string.Empty);
        }

        /// <summary>The folder names of a view: its name split at the backslashes of nested folders, each made fit for a file name.</summary>
        private static string[] GetExportFolderParts(string viewName)
        {
            string[] parts = viewName.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length; i++) parts[i] = StoragePaths.SanitizeFileName(parts[i]);
            return parts;
        }

        /// <summary>
        /// The tree path under its database that the main window gives a view, or null for views
        /// it does not list: folders (special folders under their own name, others under the
        /// folders branch, hidden ones not at all) and a few named views.
        /// </summary>
        private string GetViewPath(NotesView notesView)
        {
            try
            {
                string name = notesView.Name;
                bool special = name == StringTable.GetText2271() || name == StringTable.GetText2272() || name == StringTable.GetText2273();
                if (notesView.IsFolder)
                {
                    if (notesView.IsDefaultView || special || name == StringTable.GetText2274()) return name;
                    if (name.IndexOf(StringTable.GetText2275(), 0) == 0) return null;
                    return StringTable.GetText2276() + name;
                }
                if (special || name == StringTable.GetText2277() || name == StringTable.GetText2167() || name == StringTable.GetText2278() || name == StringTable.GetText2279())
                    return name;
                // This view is listed only when its documents are of the type its name stands for.
                if (name == StringTable.GetText2280() && GetItemText(notesView.GetFirstDocument(), StringTable.CachedString220()) == StringTable.GetString1481())
                    return name;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// The message of a calendar entry or a contact, made as the main window's preview makes
        /// it: the .vcs or .vcf that TrySaveAppointment / TrySaveContact write, read into a
        /// MapiCalendar or MapiContact, saved from it and loaded as a message. Null, with neither
        /// item, for any other document.
        /// </summary>
        private static MailMessage CreateItemMessage(NotesDocument doc, out MapiCalendar calendar, out MapiContact contact)
        {
            calendar = null;
            contact = null;
            string basePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string saved = string.Empty;
            try
            {
                if (TrySaveAppointment(doc, basePath, GetItemText(doc, "Subject"), ref saved))
                {
                    Aspose.Email.Calendar.Appointment appointment = Aspose.Email.Calendar.Appointment.Load(saved);
                    calendar = new MapiCalendar(appointment.Location, appointment.Summary, appointment.Description, appointment.StartDate, appointment.EndDate);
                    calendar.Save(saved, Aspose.Email.Calendar.AppointmentSaveFormat.Ics);
                }
                else if (TrySaveContact(doc, basePath, ref saved))
                {
                    contact = MapiContact.FromVCard(saved);
                    contact.Save(saved, ContactSaveFormat.VCard);
                }
                else return null;
                return MailMessage.Load(saved);
            }
            finally
            {
                try { if (saved.Length > 0) File.Delete(saved); } catch { }
            }
        }

        /// <summary>File name of an item without its extension: the subject, cut to 60 characters, then "~" and the head of its UniversalID.</summary>
        private static string GetItemFileName(NotesDocument doc)
        {
            string universalId = doc.UniversalID ?? string.Empty;
            string idHead = universalId.Length >= 8 ? universalId.Substring(0, 8) : StringTable.CH();
            string subject = GetItemText(doc, "Subject");
            if (subject.Length == 0) subject = GetItemText(doc, "Fullname");
            if (subject.Length > 60) subject = subject.Substring(0, 60);
            return StoragePaths.SanitizeFileName(subject.Length > 0 ? subject : StringTable.Ch()).TrimEnd() + "~" + idHead;
        }

        // ----- One writer per output format -----

        /// <summary>
        /// A target of the shared walk (a file format, a mail account, Exchange or Office 365): it
        /// gets each source, each folder and each document in turn.
        /// </summary>
        private abstract class ExportWriter
        {
            public frmMainControl Owner;
            /// <summary>Where the items go (the output folder, the output file in file mode, the root folder or the mailbox), named in each folder's log line.</summary>
            public string OutputRoot;
            /// <summary>The source database the walk is in and its file name, set by WalkSource.</summary>
            public NotesSession Session;
            public NotesDatabase Database;
            public string SourceName;

            internal virtual void BeginSource(string sourcePath) { }

            /// <summary>
            /// Opens the target folder of a Notes folder (its view name) and returns the key of
            /// its documents in the incremental store (named by the target: plan, output and folder),
            /// or null to keep them out of it. The file formats make a folder of the names fit for a
            /// file name.
            /// </summary>
            internal virtual string BeginFolder(string folderName)
            {
                string[] folder = GetExportFolderParts(folderName);
                OpenFolder(folder);
                return Owner.planCode.ToString() + ":" + OutputRoot + "\\" + SourceName + "\\" + string.Join("\\", folder);
            }

            internal virtual void OpenFolder(string[] folder) { }

            /// <summary>The calendar entry or contact of the document Read took last; null for any other.</summary>
            protected MapiCalendar Calendar;
            protected MapiContact Contact;

            /// <summary>The message of a document (of its calendar entry or contact, else its memo), which the message filters then check; null leaves both to Write.</summary>
            internal virtual MailMessage Read(NotesDocument doc) => CreateItemMessage(doc, out Calendar, out Contact) ?? Owner.CreateMailMessage(Session, doc);

            /// <summary>Writes one document and returns the file it went to, empty when it went to no file, or null when it was left out.</summary>
            internal abstract string Write(NotesDocument doc, MailMessage message);

            internal virtual void Close() { }
        }

        /// <summary>One file per document in a folder per Notes folder: messages as .eml or .msg, calendar entries as .vcs, contacts as .vcf.</summary>
        private sealed class ItemFileWriter : ExportWriter
        {
            public string Extension;
            public bool AsMsg;
            private string folderPath;

            internal override void OpenFolder(string[] folder)
            {
                folderPath = Path.Combine(OutputRoot, StoragePaths.SanitizeFileName(SourceName));
                foreach (string part in folder) folderPath = Path.Combine(folderPath, part);
                Directory.CreateDirectory(folderPath);
            }

            internal override string Write(NotesDocument doc, MailMessage message)
            {
                string basePath = Path.Combine(folderPath, GetItemFileName(doc));
                string saved = string.Empty;
                // A document with a start time is a calendar entry and one with a person's name a
                // contact; everything else, and an entry that can't be written so, is a message.
                if (TrySaveAppointment(doc, basePath, GetItemText(doc, "Subject"), ref saved)) return saved;
                if (TrySaveContact(doc, basePath, ref saved)) return saved;
                saved = basePath + Extension;
                if (AsMsg) MapiMessage.FromMailMessage(message, MapiConversionOptions.UnicodeFormat).Save(saved);
                else message.Save(saved, SaveOptions.DefaultEml);
                return saved;
            }
        }

        /// <summary>
        /// One mailbox file per folder. Plain: "name.mbox" in a folder tree. Thunderbird: a file
        /// "name" without extension, its subfolders in "name.sbd" beside it.
        /// </summary>
        private sealed class MboxWriter : ExportWriter
        {
            public bool Thunderbird;
            private string mailboxPath;

            internal override void OpenFolder(string[] folder)
            {
                List<string> parts = new List<string>();
                parts.Add(StoragePaths.SanitizeFileName(SourceName));
                parts.AddRange(folder);
                string dir = OutputRoot;
                for (int i = 0; i < parts.Count - 1; i++)
                {
                    dir = Path.Combine(dir, parts[i] + (Thunderbird ? StringTable.oS() : string.Empty));
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                        if (Thunderbird) RGE.WriteOPIM(dir, OPIMType.Directory);
                    }
                }
                Directory.CreateDirectory(dir);
                mailboxPath = Path.Combine(dir, parts[parts.Count - 1] + (Thunderbird ? string.Empty : ".mbox"));
                if (!File.Exists(mailboxPath)) File.WriteAllBytes(mailboxPath, new byte[0]);
            }

            internal override string Write(NotesDocument doc, MailMessage message)
            {
                string eml = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".eml");
                try
                {
                    message.Save(eml, SaveOptions.DefaultEml);
                    AppendToMbox(mailboxPath, File.ReadAllBytes(eml), message.Date);
                }
                finally
                {
                    File.Delete(eml);
                }
                return mailboxPath;
            }
        }

        /// <summary>
        /// Appends one message to an mbox file (mboxrd): a "From " separator line, the message with
        /// every line that starts with "&gt;*From " quoted once more, and a blank line.
        /// </summary>
        private static void AppendToMbox(string mailboxPath, byte[] message, DateTime date)
        {
            Encoding latin1 = Encoding.GetEncoding(28591);
            string text = Regex.Replace(latin1.GetString(message), "^(>*From )", ">$1", RegexOptions.Multiline);
            if (!text.EndsWith("\n")) text += "\r\n";
            string separator = "From - " + (date == DateTime.MinValue ? DateTime.Now : date).ToString("ddd MMM dd HH:mm:ss yyyy", System.Globalization.CultureInfo.InvariantCulture) + "\r\n";
            using (FileStream stream = new FileStream(mailboxPath, FileMode.Append, FileAccess.Write))
            {
                byte[] bytes = latin1.GetBytes(separator + text + "\r\n");
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// PST output: one file per source database in the output folder, or in file mode the one
        /// file named in the output box (each source in a subfolder of its own name when there
        /// are several), rolled over to the next part by RollOverFileIfNeeded.
        /// </summary>
        private sealed class PstWriter : ExportWriter
        {
            public bool SingleFile;
            private FolderInfo root;
            private FolderInfo target;

            internal override void BeginSource(string sourcePath)
            {
                string name = Path.GetFileNameWithoutExtension(sourcePath);
                if (!SingleFile)
                {
                    Close();
                    Open(Path.Combine(OutputRoot, StoragePaths.SanitizeFileName(name) + StringTable.LoadText616()), name);
                    return;
                }
                if (aue == null)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(OutputRoot)));
                    Open(OutputRoot, Path.GetFileNameWithoutExtension(OutputRoot));
                }
                // The subfolder is kept in SubFolderName so that a new part gets it again.
                SubFolderName = Owner.srcMboxFiles.Count > 1 ? StoragePaths.SanitizeFileName(name) : string.Empty;
                root = aue.RootFolder;
                if (SubFolderName.Length > 0)
                {
                    FolderInfo sub = null;
                    try { sub = root.GetSubFolder(SubFolderName, true); } catch { }
                    root = sub ?? root.AddSubFolder(SubFolderName);
                }
            }

            private void Open(string path, string displayName)
            {
                Owner.InitializeOutputTarget(path, displayName, string.Empty);
                // A file of an earlier run is added to, as the incremental store skips what it holds.
                aue = File.Exists(path) ? PersonalStorage.FromFile(path) : PersonalStorage.Create(path, FileFormatVersion.Unicode);
                try { aue.Store.ChangeDisplayName(displayName); } catch { }
                root = aue.RootFolder;
            }

            internal override void OpenFolder(string[] folder)
            {
                // Each level is recorded, so that GetOrCreateTargetFolder can build the same path
                // in the next part file.
                ResetFolderList();
                target = root;
                foreach (string part in folder)
                {
                    FolderInfo child = null;
                    try { child = target.GetSubFolder(part, true); } catch { }
                    target = child ?? target.AddSubFolder(part);
                    AddFolderEntry(target);
                }
            }

            internal override string Write(NotesDocument doc, MailMessage message)
            {
                target.AddMessage(MapiMessage.FromMailMessage(message, MapiConversionOptions.UnicodeFormat));
                Owner.RollOverFileIfNeeded(ref target, ref root);
                return CurrentFilePath;
            }

            internal override void Close()
            {
                try { if (aue != null) aue.Dispose(); } catch { }
                aue = null;
            }
        }
    }
}

namespace QuadeRio.SyveTraModules.m7
{
    /// <summary>Kinds of entries in a mail client's folder store.</summary>
    internal enum OPIMType
    {
        Directory
    }

    /// <summary>Entries of a mail client's folder store (the Thunderbird layout: a mailbox file per folder, its subfolders in a folder of the same name with the .sbd suffix).</summary>
    internal static class RGE
    {
        /// <summary>
        /// Registers a newly made entry. A subfolder directory is listed by the client only with
        /// the mailbox file of its folder beside it, so that file is created empty when missing.
        /// </summary>
        internal static void WriteOPIM(string path, OPIMType type)
        {
            if (type != OPIMType.Directory || string.IsNullOrEmpty(path)) return;
            string suffix = StringTable.oS();
            string trimmed = path.TrimEnd('\\', '/');
            if (!trimmed.EndsWith(suffix, StringComparison.OrdinalIgnoreCase)) return;
            string mailbox = trimmed.Substring(0, trimmed.Length - suffix.Length);
            if (mailbox.Length > 0 && !File.Exists(mailbox)) File.WriteAllBytes(mailbox, new byte[0]);
        }
    }
}
