using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Domino;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Message = Microsoft.Graph.Models.Message;
using App.Icons;
using App.Strings;

namespace QuadeRio
{
    public partial class frmMainControl : Form
    {
        // ----- Sign-in and the Office 365 worker (plans 27 and 29) -----

        /// <summary>
        /// Signs in to Office 365 through SignInStateMachine (async void). It runs on the calling
        /// thread up to its first pending await; the rest runs when that request finishes.
        /// </summary>
        private void Office365Option()
        {
            SignInStateMachine stateMachine = default(SignInStateMachine);
            stateMachine.Builder = AsyncVoidMethodBuilder.Create();
            stateMachine.Owner = this;
            stateMachine.State = -1;
            stateMachine.Builder.Start(ref stateMachine);
        }

        /// <summary>After a single-account sign-in the worker starts at once, as for Gmail.</summary>
        private void bV()
        {
            LogSessionState();
            ldapMigration();
        }

        /// <summary>
        /// Starts the Office 365 worker: Proceed of plan 29 in admin mode, once the users grid
        /// names the tenant user of each source file, and bV after a single-account sign-in.
        /// </summary>
        private void ldapMigration()
        {
            testThread = new Thread(new ThreadStart(RunOffice365Worker));
            testThread.Start();
        }

        /// <summary>
        /// A Graph client for an access token. Its address is the QUADERIO_GRAPH_URL setting (by
        /// default the loopback Office 365 service of the README), and the token goes to that
        /// host only.
        /// </summary>
        internal static GraphServiceClient NewGraphClient(string accessToken)
        {
            string url = Environment.GetEnvironmentVariable("QUADERIO_GRAPH_URL");
            url = (string.IsNullOrEmpty(url) ? "http://127.0.0.1:8765/v1.0" : url).TrimEnd('/');
            return new GraphServiceClient(new Microsoft.Graph.Authentication.AzureIdentityAuthenticationProvider(new AccessTokenCredential(accessToken), new[] { new Uri(url).Host }, null, true), url);
        }

        /// <summary>
        /// Worker of plans 27 and 29. Each source database goes through the per-file loop to the
        /// signed-in mailbox or, in admin mode, to the address of its row in the users grid; the
        /// run ends with the store summary and the report, also after STOP or a failure.
        /// </summary>
        private void RunOffice365Worker()
        {
            try
            {
                SetCancelled(false);
                abortRequested = false;
                MboxWorkerLoop loop = OpenAccountRun();
                // The uploads wait for their Graph requests, so the continuations of those requests
                // must not be posted back to this thread (StartImport may have given it a UI context).
                SynchronizationContext.SetSynchronizationContext(null);
                loop.Processor = delegate (int index)
                {
                    CurrentFilePath = srcMboxFiles[index].ToString();
                    ExportSourceFile(new GraphTarget { Owner = this, Index = index }, CurrentFilePath);
                };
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
        /// The Office 365 side of the shared walk: the documents of srcMboxFiles[Index] go to the
        /// signed-in mailbox or, in admin mode, to the address of its row in the users grid.
        /// </summary>
        private sealed class GraphTarget : ExportWriter
        {
            public int Index;
            private string folderName, folderId;

            internal override void BeginSource(string sourcePath)
            {
                OutputRoot = Owner.EmailTextBox.Text.Trim();
                if (Owner.AdminModeCheckBox.Checked)
                {
                    OutputRoot = Index < Owner.userAddresses.Count ? Owner.userAddresses[Index].Trim() : string.Empty;
                    if (OutputRoot.Length == 0) throw new InvalidOperationException(StringTable.yj());
                    int user = Owner.MailAddresses.IndexOf(OutputRoot);
                    Owner.p(user == -1 ? OutputRoot : Owner.UserIds[user]);
                }
                Owner.N(OutputRoot);
            }

            /// <summary>The mail folder is found or made on the first message of the folder.</summary>
            internal override string BeginFolder(string folderName)
            {
                this.folderName = folderName;
                folderId = null;
                return OutputRoot + "\\" + Owner.notesTextBox.Text.Trim() + "\\" + folderName;
            }

            /// <summary>UploadOffice365Item tells the items apart before it makes a message.</summary>
            internal override Aspose.Email.MailMessage Read(NotesDocument doc) => null;

            internal override string Write(NotesDocument doc, Aspose.Email.MailMessage message) => Owner.UploadOffice365Item(Session, doc, folderName, OutputRoot, ref folderId) ? string.Empty : null;
        }

        /// <summary>
        /// One document to Office 365. It is told apart as the file export does: a start time
        /// makes a calendar entry, a person's name a contact. Returns false for a message the
        /// filters leave out; a failed upload throws.
        /// </summary>
        private bool UploadOffice365Item(NotesSession session, NotesDocument doc, string folderName, string mailbox, ref string folderId)
        {
            string work = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(work);
            try
            {
                string saved = string.Empty;
                string basePath = Path.Combine(work, "item");
                string subject = GetItemText(doc, "Subject");
                object uploaded;
                if (TrySaveAppointment(doc, basePath, subject, ref saved))
                {
                    Aspose.Email.Calendar.Appointment appointment = Aspose.Email.Calendar.Appointment.Load(saved);
                    string organizer = ExtractSmtpAddress(StripAfterSemicolon(GetFirstNonEmptyField(doc, "Chair", "From")));
                    Event ev = new Event
                    {
                        Subject = appointment.Summary,
                        Body = new ItemBody { ContentType = BodyType.Text, Content = appointment.Description },
                        Start = new DateTimeTimeZone { DateTime = appointment.StartDate.ToUniversalTime().ToString("s"), TimeZone = "UTC" },
                        End = new DateTimeTimeZone { DateTime = appointment.EndDate.ToUniversalTime().ToString("s"), TimeZone = "UTC" },
                        Location = new Location { DisplayName = appointment.Location },
                        Organizer = new Recipient { EmailAddress = new EmailAddress { Address = organizer.Length > 0 ? organizer : mailbox, Name = StripAfterSemicolon(GetFirstNonEmptyField(doc, "Chair", "From")) } }
                    };
                    uploaded = CreateEventInTarget(ev, mailbox, beh, null, EmailTextBox.Text).Result;
                }
                else if (TrySaveContact(doc, basePath, ref saved))
                {
                    uploaded = CreateSingleContact(Aspose.Email.Mapi.MapiContact.FromVCard(saved), mailbox, AdminModeCheckBox.Checked, beh, null, EmailTextBox.Text).Result;
                }
                else
                {
                    Aspose.Email.MailMessage message = CreateMailMessage(session, doc);
                    if (!IsMessageSelected(message)) return false;
                    if (folderId == null)
                    {
                        List<string> path = new List<string>(folderName.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries));
                        string root = notesTextBox.Text.Trim();
                        if (root.Length > 0) path.Insert(0, root);
                        folderId = GetMailFolderId(mailbox, path);
                    }
                    uploaded = CreateGraphMessage(Constants.graphClientTarget, message, folderId, bbj, beh, mailbox, EmailTextBox.Text).Result;
                }
                if (uploaded == null) throw new InvalidOperationException(StringTable.ErrorPrefix() + subject);
                return true;
            }
            finally
            {
                try { Directory.Delete(work, true); } catch { }
            }
        }

        // ----- Tokens and the Graph client -----

        /// <summary>
        /// Admin mode: a new app-only token for the tenant found at sign-in and a new Graph client
        /// from it (InitGraphClientStateMachine). False when that fails. Called from worker
        /// threads, which wait for the result.
        /// </summary>
        private bool RefreshAdminTargetTok()
        {
            InitGraphClientStateMachine stateMachine = default(InitGraphClientStateMachine);
            stateMachine.Builder = AsyncTaskMethodBuilder<int>.Create();
            stateMachine.Owner = this;
            stateMachine.State = -1;
            stateMachine.Builder.Start(ref stateMachine);
            return stateMachine.Builder.Task.Result == 0;
        }

        /// <summary>
        /// Outside admin mode: a new token for the signed-in target account, silently (no sign-in
        /// window), and a new Graph client from it. False when that fails.
        /// </summary>
        private bool RefreshOTar(string account)
        {
            try
            {
                if (Constants.tokenProviderTarget == null || Constants.tokenProviderTarget.GetRefreshAccessTokenAsync() == null) return false;
                Constants.graphClientTarget = NewGraphClient(Constants.resultTarget.AccessToken);
                return true;
            }
            catch (Exception ex)
            {
                FileLogger.WriteLine(StringTable.SignInLogPrefix() + account + StringTable.Ce() + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Outside admin mode: prepares a new sign-in of the target account as ConnectTarget does.
        /// The caller's ListFolders signs in and leaves the result in Constants.resultTarget.
        /// </summary>
        private void LogOnToClient(string account)
        {
            FileLogger.WriteLine(StringTable.SignInLogPrefix() + account);
            Constants.tokenProviderTarget = new GraphTokenProviderTarget(TenantCredentials);
            Constants.clientTarget = Aspose.Email.Clients.Graph.GraphClient.GetClient(Constants.tokenProviderTarget, TenantCredentials.TenantId);
        }

        /// <summary>Shows a failed sign-in with the error's message, and logs it.</summary>
        private void A(Exception error, string text)
        {
            try { FileLogger.WriteLine(StringTable.SignInLogPrefix() + error.GetType().Name + StringTable.Ce() + error.Message); } catch { }
            A(text + StringTable.xB() + error.Message, MessageBoxIcon.Exclamation);
        }

        /// <summary>Brings the window back to the front, on the UI thread.</summary>
        private void ActivateWindow()
        {
            if (InvokeRequired) { Invoke(new Action(ActivateWindow)); return; }
            Activate();
            BringToFront();
        }

        /// <summary>Only exceptions the process can't go on after are passed on by the uploads.</summary>
        private static bool IsFatalException(Exception ex) => ex is OutOfMemoryException || ex is ThreadAbortException || ex is AccessViolationException;

        // ----- Folders -----

        /// <summary>The folder id cached for the path in this scope on this thread, or empty.</summary>
        private static string GetCachedFolderId(string scope, string path)
        {
            string id;
            return FolderIdCache != null && FolderIdCache.TryGetValue(scope + StringTable.np() + path, out id) ? id : string.Empty;
        }

        /// <summary>
        /// The id of a target folder: the id CreateFolderOut cached for that path on this thread,
        /// else the value itself (already an id, or a well-known folder name).
        /// </summary>
        private string GetTargetFolderId(string folder)
        {
            if (FolderIdCache != null && !string.IsNullOrEmpty(folder))
                foreach (KeyValuePair<string, string> cached in FolderIdCache)
                    if (cached.Key.EndsWith(StringTable.np() + folder, StringComparison.Ordinal)) return cached.Value;
            return folder;
        }

        /// <summary>
        /// Finds the folder named folderName below parentId (the mailbox root when empty) in the
        /// mailbox id (admin mode) or the signed-in one, following the next-page links. Null when
        /// there is none or the listing fails, which is reported.
        /// </summary>
        private MailFolder FindFolderOut(string folderName, string parentId, string strReportPath, string id, string strUserEmailAdd)
        {
            try
            {
                bool admin = AdminModeCheckBox.Checked;
                GraphServiceClient graph = Constants.graphClientTarget;
                MailFolderCollectionResponse page;
                if (string.IsNullOrEmpty(parentId))
                    page = admin ? graph.Users[id].MailFolders.GetAsync(GraphClientSetup.Instance.SetChildFolderTop).Result : graph.Me.MailFolders.GetAsync(GraphClientSetup.Instance.SetChildFolderTop).Result;
                else
                    page = admin ? graph.Users[id].MailFolders[parentId].ChildFolders.GetAsync(GraphClientSetup.Instance.SetChildFolderTop).Result : graph.Me.MailFolders[parentId].ChildFolders.GetAsync(GraphClientSetup.Instance.SetChildFolderTop).Result;
                while (page != null && page.Value != null)
                {
                    foreach (MailFolder folder in page.Value)
                        if (string.Equals(folder.DisplayName, folderName, StringComparison.OrdinalIgnoreCase)) return folder;
                    if (string.IsNullOrEmpty(page.OdataNextLink)) break;
                    page = graph.Me.MailFolders.WithUrl(page.OdataNextLink).GetAsync().Result;
                }
            }
            catch (Exception ex)
            {
                WriteReport(StringTable.aP() + string.Format(Constants.ErrorTextFormat, ex) + StringTable.nE(), strReportPath);
            }
            return null;
        }

        /// <summary>
        /// The id of a mail folder path in the target mailbox, each level found (FindFolderOut) or
        /// created below the one before. CreateFolderOut walks the same way for names joined by a
        /// one-character separator, starting from StringTable.Eb(); with the stand-in texts of
        /// StringTable neither holds, so the worker walks the levels itself.
        /// </summary>
        private string GetMailFolderId(string mailbox, List<string> path)
        {
            GraphServiceClient graph = Constants.graphClientTarget;
            bool admin = AdminModeCheckBox.Checked;
            string parent = string.Empty;
            foreach (string name in path)
            {
                MailFolder folder = FindFolderOut(name, parent, string.Empty, mailbox, null);
                if (folder == null)
                {
                    MailFolder newFolder = new MailFolder { DisplayName = name, IsHidden = false };
                    if (parent.Length == 0)
                        folder = (admin ? graph.Users[mailbox].MailFolders.PostAsync(newFolder) : graph.Me.MailFolders.PostAsync(newFolder)).Result;
                    else
                        folder = (admin ? graph.Users[mailbox].MailFolders[parent].ChildFolders.PostAsync(newFolder) : graph.Me.MailFolders[parent].ChildFolders.PostAsync(newFolder)).Result;
                }
                parent = folder.Id;
            }
            return parent;
        }

        /// <summary>The id of the existing folder folderName below parentId; parentId itself when there is none.</summary>
        private string GetFolderID(string folderName, string parentId, string strReportPath, string id)
        {
            MailFolder folder = FindFolderOut(folderName, parentId, strReportPath, id, null);
            return folder == null ? parentId : folder.Id;
        }

        /// <summary>
        /// The id of the calendar calendarId names (by id or name) in the target mailbox; the
        /// default calendar when it names none.
        /// </summary>
        private string ResolveCalendarId(string calendarId, string userId, string account)
        {
            CalendarCollectionResponse calendars = AdminModeCheckBox.Checked
                ? Constants.graphClientTarget.Users[userId].Calendars.GetAsync().Result
                : Constants.graphClientTarget.Me.Calendars.GetAsync().Result;
            string first = null;
            foreach (Microsoft.Graph.Models.Calendar calendar in calendars.Value)
            {
                if (calendar.Id == calendarId || string.Equals(calendar.Name, calendarId, StringComparison.OrdinalIgnoreCase)) return calendar.Id;
                if (first == null || calendar.IsDefaultCalendar == true) first = calendar.Id;
            }
            return first ?? calendarId;
        }

        // ----- Items -----

        /// <summary>Adds the address to the list; an address without text is left out.</summary>
        private void AddRecipient(List<Recipient> recipients, Aspose.Email.MailAddress address)
        {
            if (address == null || string.IsNullOrEmpty(address.Address)) return;
            recipients.Add(new Recipient { EmailAddress = new EmailAddress { Address = address.Address.Trim(), Name = address.DisplayName } });
        }

        /// <summary>
        /// Posts a message through BuildMessageStateMachine, which awaits CreateGraphMessageAsync:
        /// folder is the target folder, isRead its read state, userId the mailbox in admin mode.
        /// </summary>
        private Task<Message> CreateGraphMessage(GraphServiceClient graphClient, Aspose.Email.MailMessage mail, string folder, bool isRead, string logContext, string userId, string account)
        {
            BuildMessageStateMachine stateMachine = default(BuildMessageStateMachine);
            stateMachine.Builder = AsyncTaskMethodBuilder<Message>.Create();
            stateMachine.Owner = this;
            stateMachine.GraphClient = graphClient;
            stateMachine.Mail = mail;
            stateMachine.Subject = folder;
            stateMachine.IsAdmin = isRead;
            stateMachine.UserId3 = logContext;
            stateMachine.Target = userId;
            stateMachine.LogContext = account;
            stateMachine.State = -1;
            stateMachine.Builder.Start(ref stateMachine);
            return stateMachine.Builder.Task;
        }

        /// <summary>The same post through TransferMessageToFolder2, with the same arguments as CreateGraphMessage.</summary>
        private Task<Message> CreateGraphMessageDraft(GraphServiceClient graphClient, Aspose.Email.MailMessage mail, string folder, bool isRead, string logContext, string userId, string account)
            => TransferMessageToFolder2(mail, userId, folder, account, logContext, isRead, graphClient);

        /// <summary>
        /// Posts the attachments queued because they are over 3 MB to the created message, one
        /// request each. A failure is logged and the next one still goes.
        /// </summary>
        private void ExportMessages(List<AttachmentEntry> queue, string messageId, string target, Aspose.Email.MailMessage mail, string tenantId, string userEmail)
        {
            foreach (AttachmentEntry entry in queue)
            {
                try
                {
                    // AttachmentEntry keeps the media type in Url, the inline flag in IsEnabled and the content id in UserName.
                    FileAttachment attachment = new FileAttachment { Name = entry.Name, ContentType = entry.Url, IsInline = entry.IsEnabled, ContentId = entry.UserName, ContentBytes = entry.Payload, Size = entry.Payload.Length };
                    if (AdminModeCheckBox.Checked)
                        Constants.graphClientTarget.Users[target].Messages[messageId].Attachments.PostAsync(attachment).Wait();
                    else
                        Constants.graphClientTarget.Me.Messages[messageId].Attachments.PostAsync(attachment).Wait();
                }
                catch (Exception ex)
                {
                    LogMigrationError(StringTable.ErrorPrefix() + string.Format(Constants.ErrorTextFormat, ex) + StringTable.AttachmentsErrorSuffix(), userEmail);
                }
            }
        }

        /// <summary>
        /// Creates the event through CreateEventStateMachine: userId is the mailbox in admin mode,
        /// calendarId a calendar id or name (empty for the default one), account the signed-in
        /// account whose token is refreshed outside admin mode.
        /// </summary>
        private Task<Event> CreateEventInTarget(Event eventToCreate, string userId, string logContext, string calendarId, string account)
        {
            CreateEventStateMachine stateMachine = default(CreateEventStateMachine);
            stateMachine.Builder = AsyncTaskMethodBuilder<Event>.Create();
            stateMachine.Owner = this;
            stateMachine.EventToCreate = eventToCreate;
            stateMachine.EventId = userId;
            stateMachine.LogContext = logContext;
            stateMachine.CalendarId = calendarId;
            stateMachine.Subject = account;
            stateMachine.State = -1;
            stateMachine.Builder.Start(ref stateMachine);
            return stateMachine.Builder.Task;
        }

        /// <summary>Posts the attachments of the calendar entry to the created event (GraphAttachCalendar).</summary>
        private Task<Microsoft.Graph.Models.Attachment> CreateEventAttachmentInTarget(string eventId, Aspose.Email.Mapi.MapiCalendar calendar, Event created, string userId, string logContext, string calendarId, string account)
            => GraphAttachCalendar(calendar, logContext, userId, eventId, account);

        /// <summary>
        /// Creates the contact through ContactImportStateMachine: userId is the mailbox in admin
        /// mode, account the signed-in account whose token is refreshed outside admin mode.
        /// </summary>
        private Task<Contact> CreateSingleContact(Aspose.Email.Mapi.MapiContact contact, string userId, bool isAdmin, string logContext, string folderId, string account)
        {
            ContactImportStateMachine stateMachine = default(ContactImportStateMachine);
            stateMachine.Builder = AsyncTaskMethodBuilder<Contact>.Create();
            stateMachine.Owner = this;
            stateMachine.Source = contact;
            stateMachine.UserId = userId;
            stateMachine.LogContext = logContext;
            stateMachine.Account = account;
            stateMachine.State = -1;
            stateMachine.Builder.Start(ref stateMachine);
            return stateMachine.Builder.Task;
        }

        /// <summary>The Graph contact for a contact card; empty values are left out.</summary>
        private static Contact ToGraphContact(Aspose.Email.Mapi.MapiContact source)
        {
            Contact contact = new Contact
            {
                GivenName = source.NameInfo.GivenName,
                Surname = source.NameInfo.Surname,
                DisplayName = source.NameInfo.DisplayName,
                CompanyName = source.ProfessionalInfo.CompanyName,
                JobTitle = source.ProfessionalInfo.Title,
                Department = source.ProfessionalInfo.DepartmentName,
                MobilePhone = source.Telephones.MobileTelephoneNumber,
                BusinessHomePage = source.PersonalInfo.BusinessHomePage,
                BusinessPhones = new List<string>(),
                HomePhones = new List<string>(),
                EmailAddresses = new List<EmailAddress>()
            };
            foreach (string phone in new[] { source.Telephones.BusinessTelephoneNumber, source.Telephones.Business2TelephoneNumber })
                if (!string.IsNullOrEmpty(phone)) contact.BusinessPhones.Add(phone);
            foreach (string phone in new[] { source.Telephones.HomeTelephoneNumber, source.Telephones.Home2TelephoneNumber })
                if (!string.IsNullOrEmpty(phone)) contact.HomePhones.Add(phone);
            foreach (Aspose.Email.Mapi.MapiContactElectronicAddress mail in new[] { source.ElectronicAddresses.Email1, source.ElectronicAddresses.Email2, source.ElectronicAddresses.Email3 })
                if (mail != null && !string.IsNullOrEmpty(mail.EmailAddress)) contact.EmailAddresses.Add(new EmailAddress { Address = mail.EmailAddress, Name = source.NameInfo.DisplayName });
            Aspose.Email.Mapi.MapiContactPhysicalAddress work = source.PhysicalAddresses.WorkAddress, home = source.PhysicalAddresses.HomeAddress;
            if (work != null) contact.BusinessAddress = new PhysicalAddress { Street = work.Street, City = work.City, State = work.StateOrProvince, PostalCode = work.PostalCode, CountryOrRegion = work.Country };
            if (home != null) contact.HomeAddress = new PhysicalAddress { Street = home.Street, City = home.City, State = home.StateOrProvince, PostalCode = home.PostalCode, CountryOrRegion = home.Country };
            return contact;
        }

        // ----- Log -----

        /// <summary>A line of the upload log, tagged with the mailbox it is about.</summary>
        private void LogMigrationError(string text, string mailbox)
        {
            WriteReport((string.IsNullOrEmpty(mailbox) ? string.Empty : mailbox + StringTable.Ce()) + text, string.Empty);
        }

        /// <summary>Writes the line to the log file and, when a report file is named, to that file as well.</summary>
        private void WriteReport(string text, string strReportPath)
        {
            try { FileLogger.WriteLine(text); } catch { }
            if (string.IsNullOrEmpty(strReportPath)) return;
            try { lock (syncRoot) File.AppendAllText(strReportPath, text + Environment.NewLine); } catch { }
        }

        // ----- The state machines' missing parts -----

        private partial struct BuildMessageStateMachine
        {
            /// <summary>The message is built and posted by CreateGraphMessageAsync; this machine awaits it.</summary>
            void IAsyncStateMachine.MoveNext()
            {
                Message result;
                try
                {
                    if (State != 0)
                    {
                        messageAwaiter = Owner.CreateGraphMessageAsync(Subject, Mail, IsAdmin, GraphClient, UserId3, Target, LogContext).GetAwaiter();
                        if (!messageAwaiter.IsCompleted)
                        {
                            State = 0;
                            Builder.AwaitUnsafeOnCompleted(ref messageAwaiter, ref this);
                            return;
                        }
                    }
                    State = -1;
                    result = messageAwaiter.GetResult();
                }
                catch (Exception ex)
                {
                    State = -2;
                    Builder.SetException(ex);
                    return;
                }
                State = -2;
                Builder.SetResult(result);
            }

            [DebuggerHidden]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine asyncStateMachine)
            {
                Builder.SetStateMachine(asyncStateMachine);
            }
        }

        private partial struct CreateEventStateMachine
        {
            public int State;
            public AsyncTaskMethodBuilder<Event> Builder;
            public frmMainControl Owner;
            public Event EventToCreate;
            public string EventId;
            public string CalendarId;
            public string Subject;
            public string LogContext;
            private Event CreatedEvent;
            private Event PendingEvent;
            private int Stage;
            private object Failure;
            private TaskAwaiter<Event> Awaiter;
        }

        /// <summary>
        /// Posts one contact, and on an authorization failure refreshes the token and posts it once
        /// more. State 0 waits for a post, -1 runs, -2 is done; the result is null when both fail.
        /// </summary>
        private partial struct ContactImportStateMachine
        {
            public int State;
            public AsyncTaskMethodBuilder<Contact> Builder;
            public frmMainControl Owner;
            public Aspose.Email.Mapi.MapiContact Source;
            public string UserId;
            public string LogContext;
            public string Account;
            private Contact PendingContact;
            private bool Retried;
            private TaskAwaiter<Contact> Awaiter;

            void IAsyncStateMachine.MoveNext()
            {
                Contact result = null;
                try
                {
                    while (true)
                    {
                        if (State == 0)
                        {
                            State = -1;
                            try
                            {
                                result = Awaiter.GetResult();
                                break;
                            }
                            catch (Exception ex)
                            {
                                string text = string.Format(Constants.ErrorTextFormat, ex);
                                Owner.LogMigrationError(StringTable.ErrorPrefix() + text + (Retried ? StringTable.RetryErrorSuffix() : StringTable.PostErrorSuffix()), LogContext);
                                if (Retried || !IsAuthError(ex.Message)) break;
                                // The retry goes out only after a new token, on the path the post took.
                                if (!(Owner.AdminModeCheckBox.Checked ? Owner.RefreshAdminTargetTok() : Owner.RefreshOTar(Account))) break;
                                Retried = true;
                            }
                        }
                        if (PendingContact == null) PendingContact = ToGraphContact(Source);
                        Awaiter = (Owner.AdminModeCheckBox.Checked
                            ? Constants.graphClientTarget.Users[UserId].Contacts.PostAsync(PendingContact)
                            : Constants.graphClientTarget.Me.Contacts.PostAsync(PendingContact)).GetAwaiter();
                        State = 0;
                        if (!Awaiter.IsCompleted)
                        {
                            Builder.AwaitUnsafeOnCompleted(ref Awaiter, ref this);
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    State = -2;
                    Builder.SetException(ex);
                    return;
                }
                State = -2;
                Builder.SetResult(result);
            }

            private static bool IsAuthError(string text)
            {
                return text.IndexOf(StringTable.AuthErrorText1(), 0) != -1 || text.IndexOf(StringTable.AuthErrorText2(), 0) != -1 || text.IndexOf(StringTable.AuthErrorText3(), 0) != -1 || text.IndexOf(StringTable.AuthErrorText4(), 0) != -1 || text.IndexOf(StringTable.AuthErrorText5(), 0) != -1 || text.IndexOf(StringTable.AuthErrorText6(), 0) != -1 || text.IndexOf(StringTable.AuthErrorText7(), 0) != -1;
            }
        }
    }
}
