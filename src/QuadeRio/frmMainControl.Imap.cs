using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Aspose.Email;
using Aspose.Email.Clients.Imap;
using Domino;
using GM = Google.Apis.Gmail.v1;
using App.Icons;
using App.Strings;

namespace QuadeRio
{
    public partial class frmMainControl : Form
    {
        // The IMAP connection of a running RunMailWorker; null on the Gmail API way.
        private ImapClient mailTarget;

        // Gmail label ids by label name, looked up once per run.
        private readonly Dictionary<string, string> gmailLabelIds = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Worker of the mail account plans (26, 28, 32–36), started by StartFolderWorkerThread once
        /// GmailOption or CanConnect has signed in. The Gmail plans signed in through OAuth or the
        /// browser import through the Gmail API; all others open one IMAP connection with the
        /// account GmailOption kept. Each source database then goes through the per-file loop,
        /// and the run ends with the store summary and the report.
        /// </summary>
        private void RunMailWorker()
        {
            try
            {
                gmailLabelIds.Clear();
                abortRequested = false;
                if (IsOAuthMode() || splitLabelState == 1)
                {
                    // A failed authorization still starts the worker, so it stops here.
                    if (gmailAuthorized == null) throw new InvalidOperationException(StringTable.LoginFailedText());
                }
                else
                {
                    // The first round trip signs in, so a refused sign-in ends the run here.
                    mailTarget = CreateImapClient(strimapounterhost, impimapouterport, GetEmailAddress(), GetPassword());
                    mailTarget.ExistFolder(notesTextBox.Text.Trim());
                }
                MboxWorkerLoop loop = OpenAccountRun();
                MailTarget target = new MailTarget();
                target.Owner = this;
                target.OutputRoot = notesTextBox.Text.Trim();
                loop.Processor = delegate (int index)
                {
                    CurrentFilePath = srcMboxFiles[index].ToString();
                    ExportSourceFile(target, CurrentFilePath);
                };
                loop.RunWorkerLoop();
            }
            catch (Exception ex)
            {
                try { FileLogger.WriteLine(StringTable.SignInLogPrefix() + ex.GetType().Name + StringTable.Ce() + ex.Message); } catch { }
                ReportProblem(StringTable.LoginFailedText());
            }
            finally
            {
                try { if (mailTarget != null) mailTarget.Dispose(); } catch { }
                mailTarget = null;
                FinishRun();
            }
        }

        /// <summary>
        /// The mail account side of the shared walk: each Notes folder goes to the IMAP folder
        /// (or Gmail label) of the same name below the folder named in the output box, created
        /// when missing.
        /// </summary>
        private sealed class MailTarget : ExportWriter
        {
            private NotesSessionContext context;
            private string labelId;

            internal override string BeginFolder(string folderName)
            {
                string folder = (OutputRoot.Length > 0 ? OutputRoot + "/" : string.Empty) + folderName.Replace('\\', '/');
                context = new NotesSessionContext();
                context.Owner = Owner;
                context.ImapClient = Owner.mailTarget;
                context.FolderName = folder;
                context.NotesSession = Session;
                context.NotesDatabase = Database;
                if (Owner.mailTarget == null) labelId = Owner.GetGmailLabelId(folder);
                else if (!Owner.mailTarget.ExistFolder(folder)) Owner.mailTarget.CreateFolder(folder);
                return Owner.GetEmailAddress() + "/" + folder;
            }

            internal override string Write(NotesDocument doc, MailMessage message)
            {
                MessageContext upload = new MessageContext();
                upload.Message = message;
                upload.Context = context;
                if (Owner.mailTarget != null) upload.SaveAndAppend();
                else Owner.ImportGmailMessage(message, labelId);
                return string.Empty;
            }
        }

        /// <summary>
        /// The message of one document. A document stored as MIME keeps its MIME source, read as
        /// ExportEntryCore reads it; any other is built from its address, date and body items and
        /// its attachments.
        /// </summary>
        private MailMessage CreateMailMessage(NotesSession session, NotesDocument doc)
        {
            string work = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(work);
            try
            {
                string mime = string.Empty;
                NotesItem body = doc.GetFirstItem("Body");
                bool convertMime = session.ConvertMime;
                try
                {
                    session.ConvertMime = false;
                    NotesMIMEEntity entity = body == null ? null : body.GetMIMEEntity();
                    if (entity != null)
                    {
                        NotesStream stream = session.CreateStream();
                        object unused = string.Empty;
                        entity.GetEntityAsText(stream, ref unused, false);
                        stream.Position = 0;
                        mime = stream.ReadText((STMREAD_LEN)(-1), EOL_TYPE.EOL_CRLF);
                        stream.Close();
                    }
                }
                finally { session.ConvertMime = convertMime; }
                if (!string.IsNullOrEmpty(mime))
                {
                    string path = Path.Combine(work, "message.eml");
                    File.WriteAllText(path, mime, System.Text.Encoding.UTF8);
                    return MailMessage.Load(path);
                }

                MailMessage message = new MailMessage();
                message.Subject = GetItemText(doc, "Subject");
                message.Body = GetItemText(doc, "Body");
                try { message.From = new MailAddress(StripAfterSemicolon(GetFirstNonEmptyField(doc, "InetFrom", "From"))); } catch { }
                try { message.To = GetItemText(doc, "SendTo"); } catch { }
                try { message.CC = GetItemText(doc, "CopyTo"); } catch { }
                try { message.Bcc = GetItemText(doc, "BlindCopyTo"); } catch { }
                DateTime date;
                if (DateTime.TryParse(StripAfterSemicolon(GetFirstNonEmptyField(doc, "PostedDate", "DeliveredDate")), out date)) message.Date = date;
                foreach (string name in NotesDocumentHelper.GetEmbeddedNames(session, doc))
                {
                    string file = Path.Combine(work, Path.GetFileName(name));
                    if (NotesDocumentHelper.TryExtractAttachment(doc, name, file)) message.Attachments.Add(new Attachment(file));
                }
                return message;
            }
            finally
            {
                try { Directory.Delete(work, true); } catch { }
            }
        }

        /// <summary>
        /// Folder filters of the filter settings: with "include folder" only the listed folders
        /// go, and "exclude folder" leaves the listed ones out. A name matches the whole Notes
        /// folder path or its last part.
        /// </summary>
        private bool IsFolderSelected(string folderName)
        {
            if (!scheduleCheckBox.Checked) return true;
            if (subjectFilterCheckBox.Checked && !IsListed(subjectFilterTextBox.Text, folderName)) return false;
            return !(noteCheckBox.Checked && IsListed(noteTextBox.Text, folderName));
        }

        /// <summary>
        /// Message filters of the filter settings: the date range (both days included), and only
        /// mail from the particular senders or sender domains when those are set.
        /// </summary>
        private bool IsMessageSelected(MailMessage message)
        {
            if (!scheduleCheckBox.Checked) return true;
            if (dateFilterCheckBox.Checked && (message.Date < startDatePicker.Value.Date || message.Date >= endDatePicker.Value.Date.AddDays(1))) return false;
            string sender = message.From == null || message.From.Address == null ? string.Empty : message.From.Address.Trim();
            if (folderFilterCheckBox.Checked && !IsListed(folderFilterTextBox.Text, sender)) return false;
            return !keywordFilterCheckBox.Checked || IsListed(keywordFilterTextBox.Text, sender.Substring(sender.IndexOf('@') + 1));
        }

        /// <summary>
        /// True when value, or the part after its last backslash, is one of the comma or
        /// semicolon separated entries of list (ignoring case).
        /// </summary>
        private static bool IsListed(string list, string value)
        {
            foreach (string item in (list ?? string.Empty).Split(',', ';'))
            {
                string name = item.Trim();
                if (name.Length > 0 && (string.Equals(name, value, StringComparison.OrdinalIgnoreCase) || string.Equals(name, value.Substring(value.LastIndexOf('\\') + 1), StringComparison.OrdinalIgnoreCase))) return true;
            }
            return false;
        }

        /// <summary>
        /// Id of the Gmail label for a target folder: an existing label of that name, or a new one.
        /// </summary>
        private string GetGmailLabelId(string labelName)
        {
            string id;
            if (gmailLabelIds.TryGetValue(labelName, out id)) return id;
            GM.Data.ListLabelsResponse labels = gmailAuthorized.Users.Labels.List("me").Execute();
            if (labels.Labels != null)
                foreach (GM.Data.Label label in labels.Labels)
                    if (string.Equals(label.Name, labelName, StringComparison.OrdinalIgnoreCase)) id = label.Id;
            if (id == null) id = gmailAuthorized.Users.Labels.Create(new GM.Data.Label { Name = labelName }, "me").Execute().Id;
            gmailLabelIds[labelName] = id;
            return id;
        }

        /// <summary>
        /// Imports one message into the signed-in Gmail account with its folder's label: the
        /// message goes as its EML source, base64url encoded, through GmailImportExecutor.
        /// </summary>
        private void ImportGmailMessage(MailMessage message, string labelId)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".eml");
            try
            {
                message.Save(path, SaveOptions.DefaultEml);
                GM.Data.Message body = new GM.Data.Message();
                body.Raw = Convert.ToBase64String(File.ReadAllBytes(path)).Replace('+', '-').Replace('/', '_');
                body.LabelIds = new List<string> { labelId };
                GmailImportExecutor executor = new GmailImportExecutor();
                executor.ImportRequest = gmailAuthorized.Users.Messages.Import(body, "me");
                executor.ExecuteImport();
            }
            finally
            {
                try { File.Delete(path); } catch { }
            }
        }

        /// <summary>
        /// Proceed on the mailboxes tab: before StartImport, signs in once with the account of the
        /// form. The Gmail API way needs the authorized service; the IMAP way a server round trip,
        /// which also creates the folder named in the output box when it is missing. On failure
        /// the sign-in message of GmailOption is shown, the form is reset and false returned.
        /// </summary>
        private bool CanConnect()
        {
            try
            {
                if (IsOAuthMode() || splitLabelState == 1)
                {
                    if (gmailAuthorized != null) return true;
                }
                else
                {
                    ImapClient imap = CreateImapClient(strimapounterhost, impimapouterport, GetEmailAddress(), GetPassword());
                    try
                    {
                        imap.Timeout = 15000;
                        string root = notesTextBox.Text.Trim();
                        if (!imap.ExistFolder(root) && root.Length > 0) imap.CreateFolder(root);
                        return true;
                    }
                    finally { imap.Dispose(); }
                }
            }
            catch (Exception ex)
            {
                try { FileLogger.WriteLine(StringTable.SignInLogPrefix() + ex.GetType().Name + StringTable.Ce() + ex.Message); } catch { }
            }
            MessageBox.Show(StringTable.LoginFailedText(), strMessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            ResetForm();
            return false;
        }

        /// <summary>
        /// Browser sign-in of the Gmail plans (26, 32) when no password was typed: GmailAuthorizer
        /// opens Google's sign-in and the service it returns carries the import. The other
        /// providers have no browser sign-in, and a typed password always takes the IMAP way.
        /// </summary>
        private bool launchLoginOnBrowser()
        {
            if ((planCode != 26 && planCode != 32) || PasswordTextBox.Text.Trim().Length > 0 || EmailTextBox.Text.Trim().Length == 0) return false;
            try
            {
                string token = string.Empty;
                string store = strLogDirectoryPath + StringTable.TokenSubfolder();
                if (!Directory.Exists(store)) Directory.CreateDirectory(store);
                gmailAuthorized = GmailAuthorizer.AuthorizeGmail(strPlanId, strCloneMode, strActivationMode, strLicenseKey, EmailTextBox.Text, strInstallationPath, strApplicationTitle, ref token, ref gmailCredential, store);
                if (gmailAuthorized == null || token.Length == 0) return false;
                rememberedPrincipal = token;
                SetEmailAddress(EmailTextBox.Text.Trim());
                return true;
            }
            catch { return false; }
        }
    }
}
