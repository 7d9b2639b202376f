/*
 * Nested helper classes of frmMainControl hold the state and callbacks used by the import code.
 * GraphClientSetup sets page sizes on Microsoft Graph queries. FormCloser runs a TryFetchValue on
 * the thread pool and then closes a form on its UI thread. A chain of context objects
 * (NotesSessionContext, then MessageContext, ContactContext or CalendarContext, then the per-item
 * creators) lets a small delegate reach the owning form, the IMAP, EWS or Notes handles and one
 * item. For mbox files, MboxWorkerLoop claims file indices from a shared counter, runs a Processor
 * such as MboxImporter.ImportMbox or MboxUserImporter.ImportMboxForUsers on each one, then records
 * the outcome and resets the class's static per-file state.
 */
using System;
using System.Diagnostics.Eventing.Reader;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Security.Authentication;
using System.IO.Compression;
using System.Threading;
using System.Windows.Forms;
using MailBee.ImapMail;
using Microsoft.Identity.Client;
using Microsoft.Kiota.Abstractions;
using Aspose.Email;
using DM = Aspose.Email.Mapi;
using GM = Google.Apis.Gmail.v1;
using System.Runtime.CompilerServices;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Domino;
using QuadeRio.SyveTraModules.m7;
using Google.Apis.PeopleService.v1;
using App.Icons;
using App.Strings;

namespace QuadeRio
{
    public partial class frmMainControl : System.Windows.Forms.Form
    {
        private partial class GraphClientSetup
        {
            /// <summary>
            /// Sets the OData $top page size to 25 on a mail folder listing. The four overloads
            /// cover the /users/{id} and /me paths for both top-level mail folders and child
            /// folders, so the compiler picks the one that matches the request builder's query
            /// parameter type.
            /// </summary>
            internal void SetChildFolderTop(RequestConfiguration<Microsoft.Graph.Users.Item.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = 25;
            }

            internal void SetChildFolderTop(RequestConfiguration<Microsoft.Graph.Me.MailFolders.MailFoldersRequestBuilder.MailFoldersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = 25;
            }

            internal void SetChildFolderTop(RequestConfiguration<Microsoft.Graph.Users.Item.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = 25;
            }

            internal void SetChildFolderTop(RequestConfiguration<Microsoft.Graph.Me.MailFolders.Item.ChildFolders.ChildFoldersRequestBuilder.ChildFoldersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = 25;
            }

            /// <summary>
            /// Sets a page size of 100 on the Graph users listing request, which is separate from
            /// the 25 used for folder requests.
            /// </summary>
            internal void SetMeChildFoldersTop(RequestConfiguration<Microsoft.Graph.Users.UsersRequestBuilder.UsersRequestBuilderGetQueryParameters> config)
            {
                config.QueryParameters.Top = 100;
            }
        }

        /// <summary>
        /// Fetches one value through Owner.FetchSecret(Key, Option) and keeps it in Value, so the
        /// call can run as a parameterless delegate on another thread.
        /// </summary>
        private class TryFetchValue
        {
            public string Value;
            public frmMainControl Owner;
            public string Key;
            public string Option;

            internal void Run()
            {
                // Any exception leaves Value as an empty string, so a caller can't tell a failed
                // fetch from an empty secret.
                try { Value = Owner.FetchSecret(Key, Option); } catch { Value = string.Empty; }
            }
        }

        /// <summary>
        /// Runs a TryFetchValue in the background while Form is shown, then closes Form once the
        /// fetch is done.
        /// </summary>
        private class FormCloser
        {
            public Form Form;
            public frmMainControl.TryFetchValue Fetcher;
            public Action CloseAction;

            internal void RunInBackground(object sender, EventArgs e)
            {
                // ContinueWith runs ScheduleClose whether Fetcher.Run completed or faulted, so the
                // form is closed in both cases. Both steps run on thread-pool threads.
                System.Threading.Tasks.Task.Run(Fetcher.Run).ContinueWith(ScheduleClose);
            }

            internal void ScheduleClose(System.Threading.Tasks.Task task)
            {
                // Form.Close has to run on the form's own thread, so it is queued with
                // BeginInvoke. CloseAction is created from CloseForm on first use and kept for
                // later calls. The IsDisposed check skips a form that is already gone. If the form
                // is disposed between the check and the call, the exception is swallowed.
                try { if (!Form.IsDisposed) Form.BeginInvoke(CloseAction ?? (CloseAction = CloseForm)); } catch { }
            }

            /// <summary>
            /// Exceptions from Close are swallowed, so a form that is already closing doesn't stop
            /// the continuation.
            /// </summary>
            internal void CloseForm()
            {
                try { Form.Close(); } catch { }
            }
        }

        /// <summary>
        /// Holds the arguments for one ConnectionWaitDialog.Show call, so the dialog can be opened
        /// through a parameterless delegate. The caption comes from Owner.
        /// </summary>
        private class ConnectionWaitRunner
        {
            public frmMainControl Owner;
            public string Text;
            public string Detail;
            public int Width;
            public int Height;
            public int Mode;

            internal DialogResult Show()
            {
                return ConnectionWaitDialog.Show(Owner.strMessageBoxCaption, Text, Mode, Detail, Width, Height);
            }
        }

        /// <summary>
        /// Shared state for the per-item helpers: the owning form, an Aspose IMAP client with its
        /// target folder name, a MailBee IMAP connection, an Exchange folder, and a Notes session
        /// and database. The helpers below use only the members that fit their target.
        /// </summary>
        private class NotesSessionContext
        {
            public frmMainControl Owner;
            public Aspose.Email.Clients.Imap.ImapClient ImapClient;
            public string FolderName;
            public MailBee.ImapMail.Imap MailBeeImap;
            public ExchangeFolderInfo ExchangeFolder;
            public NotesSession NotesSession;
            public NotesDatabase NotesDatabase;

            /// <summary>
            /// The getters return object so they can be passed as delegates that return a boxed
            /// value. Each one reads a property of NotesSession or NotesDatabase, so the matching
            /// field must be set before it is called.
            /// </summary>
            internal object GetNotesVersion()
            {
                return NotesSession.NotesVersion;
            }

            internal object GetUserName()
            {
                return NotesSession.CommonUserName;
            }

            internal object GetIsOpen()
            {
                return NotesDatabase.IsOpen;
            }

            internal object GetFileName()
            {
                return NotesDatabase.FileName;
            }

            internal object GetTitle()
            {
                return NotesDatabase.Title;
            }
        }

        /// <summary>
        /// Pairs one MAPI contact with the shared NotesSessionContext for the contact helpers.
        /// </summary>
        private class ContactContext
        {
            public Aspose.Email.Mapi.MapiContact Contact;
            public frmMainControl.NotesSessionContext Context;
        }

        /// <summary>
        /// Bound to one message within a CalendarContext. It reaches the Exchange folder through
        /// two Context hops.
        /// </summary>
        private class MessageUriReader
        {
            public MailMessage Message;
            public frmMainControl.CalendarContext Context;

            /// <summary>
            /// Returns the string that Owner.AppendMessageChunked produces for this message and the
            /// URI of the Exchange folder in the session context.
            /// </summary>
            internal string ReadMessageAsText()
            {
                return Context.Context.Owner.AppendMessageChunked(Context.Context.ExchangeFolder.Uri, Message);
            }
        }

        /// <summary>
        /// Ties one message to the shared session. Its methods send it to the Exchange folder, the
        /// Aspose IMAP folder, or, through the helpers that point to this object, Graph, Gmail or
        /// MailBee IMAP.
        /// </summary>
        private class MessageContext
        {
            public MailMessage Message;
            public frmMainControl.NotesSessionContext Context;
            public Func<string> ReadText2;
            public Action AppendAction;
            public Action SaveAction;

            /// <summary>
            /// ReadMessageAsText and ReadMessageBody make the same call. Both return
            /// AppendMessageChunked's result for ExchangeFolder.Uri and this message.
            /// </summary>
            internal string ReadMessageAsText()
            {
                return Context.Owner.AppendMessageChunked(Context.ExchangeFolder.Uri, Message);
            }

            /// <summary>
            /// Appends the message to FolderName as it is, with no header step.
            /// </summary>
            internal void AppendToImap()
            {
                Context.ImapClient.AppendMessage(Context.FolderName, Message);
            }

            /// <summary>
            /// Owner.EnsureMessageHeaders runs on the message before the append, so any changes it
            /// makes are part of the uploaded copy.
            /// </summary>
            internal void SaveAndAppend()
            {
                Context.Owner.EnsureMessageHeaders(Message);
                Context.ImapClient.AppendMessage(Context.FolderName, Message);
            }

            internal string ReadMessageBody()
            {
                return Context.Owner.AppendMessageChunked(Context.ExchangeFolder.Uri, Message);
            }
        }

        /// <summary>
        /// Creates this message through Microsoft Graph in Mailbox, passing Flag and settings read
        /// from the owning form.
        /// </summary>
        private class GraphMessageCreator
        {
            public string Mailbox;
            public bool Flag;
            public frmMainControl.MessageContext Context;

            /// <summary>
            /// Blocks the calling thread on .Result until the Graph call completes. A fault in the
            /// task comes back as an AggregateException. The draft and non-draft methods differ
            /// only in which Owner method they call, and each Alt method makes the same call as its
            /// counterpart.
            /// </summary>
            internal Microsoft.Graph.Models.Message CreateDraftMessage()
            {
                return Context.Context.Owner.CreateGraphMessageDraft(Constants.graphClientTarget, Context.Message, Mailbox, Flag, Context.Context.Owner.beh, Context.Context.Owner.aP(), Context.Context.Owner.strInstallationPath).Result;
            }

            internal Microsoft.Graph.Models.Message CreateSentMessage()
            {
                return Context.Context.Owner.CreateGraphMessage(Constants.graphClientTarget, Context.Message, Mailbox, Flag, Context.Context.Owner.beh, Context.Context.Owner.aP(), Context.Context.Owner.strInstallationPath).Result;
            }

            internal Microsoft.Graph.Models.Message CreateDraftMessageAlt()
            {
                return Context.Context.Owner.CreateGraphMessageDraft(Constants.graphClientTarget, Context.Message, Mailbox, Flag, Context.Context.Owner.beh, Context.Context.Owner.aP(), Context.Context.Owner.strInstallationPath).Result;
            }

            internal Microsoft.Graph.Models.Message CreateSentMessageAlt()
            {
                return Context.Context.Owner.CreateGraphMessage(Constants.graphClientTarget, Context.Message, Mailbox, Flag, Context.Context.Owner.beh, Context.Context.Owner.aP(), Context.Context.Owner.strInstallationPath).Result;
            }
        }

        private class MessageBodyLookup
        {
            public MailMessage Message;
            public frmMainControl.MessageContext Context;

            internal string ReadMessageAsText()
            {
                return Context.Context.Owner.AppendMessageChunked(Context.Context.ExchangeFolder.Uri, Message);
            }
        }

        /// <summary>
        /// Wraps one prepared Gmail import request so that it can run as a parameterless delegate.
        /// </summary>
        private class GmailImportExecutor
        {
            public GM.UsersResource.MessagesResource.ImportRequest ImportRequest;

            internal GM.Data.Message ExecuteImport()
            {
                // Execute sends the request synchronously and returns the Gmail message resource
                // the service creates. Errors come back as exceptions.
                return ImportRequest.Execute();
            }
        }

        /// <summary>
        /// Makes the same Execute call as GmailImportExecutor for a request prepared elsewhere.
        /// </summary>
        private class GmailImportRunner
        {
            public GM.UsersResource.MessagesResource.ImportRequest ImportRequest;

            internal GM.Data.Message ExecuteImport()
            {
                return ImportRequest.Execute();
            }
        }

        /// <summary>
        /// Sends a message to MailBee IMAP by writing it to EmlPath as EML and loading it back as a
        /// MailBee message.
        /// </summary>
        private class EmlUploader
        {
            public string EmlPath;
            public frmMainControl.MessageContext Context;
            public Action CleanupAction;

            internal void SaveAndUploadEml()
            {
                // The EML file at EmlPath is the only path from the Aspose message to the MailBee
                // one. This method does not delete it afterwards.
                Context.Message.Save(EmlPath, Aspose.Email.SaveOptions.DefaultEml);
                MailBee.Mime.MailMessage message = new MailBee.Mime.MailMessage();
                // LoadMessage returns false when it fails, so this check turns that result into an
                // exception with a message from StringTable.
                if (!message.LoadMessage(EmlPath))
                    throw new Exception(StringTable.aLY());
                // With Owner.bbj set, the message is uploaded with the \Seen flag; otherwise it is
                // uploaded with no flags. message.Date is passed as the date of the stored
                // message. A false result is turned into an exception.
                if (!Context.Context.MailBeeImap.UploadMessage(message, Context.Context.FolderName, Context.Context.Owner.bbj ? MessageFlagSet.SystemFlagsToString(SystemMessageFlags.Seen) : string.Empty, message.Date))
                    throw new Exception(StringTable.aLy());
            }
        }

        private class MessageUriLookup
        {
            public MailMessage Message;
            public frmMainControl.MessageContext Context;

            internal string ReadMessageAsText()
            {
                return Context.Context.Owner.AppendMessageChunked(Context.Context.ExchangeFolder.Uri, Message);
            }
        }

        /// <summary>
        /// Creates one Graph contact from the MAPI contact in ContactContext, using Name, Flag,
        /// Extra and settings from the owning form.
        /// </summary>
        private class ContactCreator
        {
            public string Name;
            public bool Flag;
            public string Extra;
            public frmMainControl.ContactContext Context;

            /// <summary>
            /// Returns the task without awaiting it, so the caller decides when to wait and sees
            /// any fault from it.
            /// </summary>
            internal System.Threading.Tasks.Task<Microsoft.Graph.Models.Contact> CreateContactAsync()
            {
                return Context.Context.Owner.CreateSingleContact(Context.Contact, Name, Flag, Context.Context.Owner.beh, Extra, Context.Context.Owner.strInstallationPath);
            }
        }

        /// <summary>
        /// Same AppendMessageChunked call as the message helpers, reached through a ContactContext.
        /// </summary>
        private class ContactUriLookup
        {
            public MailMessage Message;
            public frmMainControl.ContactContext Context;

            internal string ReadMessageAsText()
            {
                return Context.Context.Owner.AppendMessageChunked(Context.Context.ExchangeFolder.Uri, Message);
            }
        }

        private class ContactUriReader
        {
            public MailMessage Message;
            public frmMainControl.ContactContext Context;

            internal string ReadMessageAsText()
            {
                return Context.Context.Owner.AppendMessageChunked(Context.Context.ExchangeFolder.Uri, Message);
            }
        }

        /// <summary>
        /// Pairs one MAPI calendar item with the shared NotesSessionContext for the event helpers.
        /// </summary>
        private class CalendarContext
        {
            public Aspose.Email.Mapi.MapiCalendar Calendar;
            public frmMainControl.NotesSessionContext Context;
        }

        /// <summary>
        /// Creates Event in the Graph target TargetId. SourceEvent is read later by
        /// EventAttachmentCreator, so it must be set before attachments are copied.
        /// </summary>
        private class EventCreator
        {
            public Microsoft.Graph.Models.Event Event;
            public string TargetId;
            public string Extra;
            public Microsoft.Graph.Models.Event SourceEvent;
            public frmMainControl.CalendarContext Context;

            internal System.Threading.Tasks.Task<Microsoft.Graph.Models.Event> CreateEventAsync()
            {
                return Context.Context.Owner.CreateEventInTarget(Event, TargetId, Context.Context.Owner.beh, Extra, Context.Context.Owner.strInstallationPath);
            }
        }

        /// <summary>
        /// Copies an attachment for the event described by the EventCreator it points to, reaching
        /// the owning form through three Context hops.
        /// </summary>
        private class EventAttachmentCreator
        {
            public string Extra;
            public string Extra2;
            public frmMainControl.EventCreator Context;

            internal System.Threading.Tasks.Task<Microsoft.Graph.Models.Attachment> CreateAttachmentAsync()
            {
                // Passes SourceEvent.Id together with the MAPI calendar item and the Event from
                // EventCreator. If SourceEvent is null, this line throws before any call is made.
                return Context.Context.Context.Owner.CreateEventAttachmentInTarget(Context.SourceEvent.Id, Context.Context.Calendar, Context.Event, Extra, Context.Context.Context.Owner.beh, Extra2, Context.Context.Context.Owner.strInstallationPath);
            }
        }

        /// <summary>
        /// Has the same fields and call as EventCreator, but no SourceEvent, so attachment copying
        /// can't hang off it.
        /// </summary>
        private class EventCopier
        {
            public Microsoft.Graph.Models.Event Event;
            public string TargetId;
            public string Extra;
            public frmMainControl.CalendarContext Context;

            internal System.Threading.Tasks.Task<Microsoft.Graph.Models.Event> CreateEventAsync()
            {
                return Context.Context.Owner.CreateEventInTarget(Event, TargetId, Context.Context.Owner.beh, Extra, Context.Context.Owner.strInstallationPath);
            }
        }

        /// <summary>
        /// Same AppendMessageChunked call as the message helpers, reached through a
        /// CalendarContext.
        /// </summary>
        private class CalendarUriLookup
        {
            public MailMessage Message;
            public frmMainControl.CalendarContext Context;

            internal string ReadMessageAsText()
            {
                return Context.Context.Owner.AppendMessageChunked(Context.Context.ExchangeFolder.Uri, Message);
            }
        }

        /// <summary>
        /// For one mbox file, creates a folder under TargetRoot named after the file and reads the
        /// file into it.
        /// </summary>
        private class MboxDirectoryProcessor
        {
            public frmMainControl Owner;
            public string TargetRoot;

            /// <summary>
            /// All exceptions are swallowed, so a failed file is not logged or reported here.
            /// </summary>
            internal void ProcessMboxFolder(int index)
            {
                try
                {
                    string fileName = string.Empty;
                    // Without a path separator, fileName stays empty and targetDir is just TargetRoot
                    // plus the separator.
                    int slash = Owner.srcMboxFiles[index].ToString().LastIndexOf(Path.DirectorySeparatorChar);
                    if (slash != (-1))
                        fileName = Owner.srcMboxFiles[index].ToString().Substring(slash + 1);

                    string targetDir = string.Empty;
                    // The folder name keeps the full file name, extension included, unlike the
                    // importers below, which cut off four characters.
                    targetDir = TargetRoot + StringTable.BQ() + fileName;

                    // The directory is created and RGE.WriteOPIM is called only when the directory
                    // doesn't exist yet. An existing directory is reused without that call.
                    if (!Directory.Exists(targetDir))
                    {
                        Directory.CreateDirectory(targetDir);
                        RGE.WriteOPIM(targetDir, OPIMType.Directory);
                    }

                    // Mode 22 reads the mbox file into targetDir. The last two arguments are null.
                    Owner.ReadFolderStructure(22, null, targetDir, Owner.srcMboxFiles[index].ToString(), StringTable.Eb(), null, null);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Imports one mbox file into an Exchange or Graph target. It picks or creates the target
        /// folder, and in admin mode it first maps the file's user folder to a mailbox and switches
        /// to that mailbox.
        /// </summary>
        private class MboxImporter
        {
            public frmMainControl Owner;
            public int StartIndex;

            /// <summary>
            /// index is a position in Owner.srcMboxFiles. lastUser is local, so it starts empty on
            /// every call.
            /// </summary>
            internal void ImportMbox(int index)
            {
                string lastUser = string.Empty;
                string folderName = string.Empty;

                try
                {
                    // Owner.ap() and Owner.aQ() are cleared before each file is read.
                    Owner.ap().Clear();
                    Owner.aQ().Clear();
                    folderName = string.Empty;
                    // The file name is the part after the last path separator. Without one
                    // folderName stays empty and SetSourceFile() is not called.
                    int slash = Owner.srcMboxFiles[index].ToString().LastIndexOf(Path.DirectorySeparatorChar);
                    if (slash != (-1))
                    {
                        folderName = Owner.srcMboxFiles[index].ToString().Substring(slash + 1);
                        Owner.SetSourceFile(folderName);
                        // Drops the last four characters: "Inbox.mbx" becomes "Inbox", but
                        // "Inbox.mbox" becomes "Inbox.". A name shorter than four characters
                        // throws, and the outer catch logs the file as failed.
                        folderName = folderName.Substring(0, (folderName.Length - 4));
                    }

                    string targetName;
                    // The name returned by Owner.Q is the one used for any folder this method
                    // creates.
                    targetName = Owner.Q(folderName);
                    Owner.B(targetName);
                    // With admin mode off and IsGraphPlan() true, neither branch runs, and targetFolderInfo keeps the
                    // value it already had.
                    if (Owner.AdminModeCheckBox.Checked == false && Owner.IsGraphPlan() == false)
                    {
                        IEWSClient client = Owner.Client;
                        string parentUri = string.Empty;
                        // The parent is the resolved mailbox's root URI when bah is checked.
                        // Otherwise it comes from StringTable.NR().
                        if (Owner.bah.Checked == true)
                            parentUri = Owner.GetResolvedMailbox().RootUri;
                        else
                            parentUri = StringTable.NR();

                        // With ayy checked, mail goes straight into the parent folder. Otherwise a
                        // new folder named targetName is created under it, with no FolderExists
                        // check first, unlike the admin branch below.
                        if (Owner.ayy.Checked == true)
                        {
                            Owner.targetFolderInfo = client.GetFolderInfo(parentUri);
                        }
                        else
                        {
                            Owner.targetFolderInfo = client.CreateFolder(parentUri, targetName);
                        }
                    }
                    else if (Owner.AdminModeCheckBox.Checked == true)
                    {
                        try
                        {
                            string mailbox = string.Empty;
                            string userFolder = Owner.srcMboxFiles[index].ToString();
                            // The path relative to strSourceDirectory, cut at the first path separator,
                            // gives the user folder. With strSourceDirectory "C:\mbox" and the
                            // file "C:\mbox\jdoe\Inbox.mbx" it yields "jdoe". The + 1 skips the
                            // separator, so the file must lie below strSourceDirectory.
                            userFolder = userFolder.Substring(Owner.strSourceDirectory.Length + 1);
                            int separator = userFolder.IndexOf(Path.DirectorySeparatorChar);
                            if (separator != (-1))
                                userFolder = userFolder.Substring(0, separator);

                            // A user folder equal to StringTable.Eb() is reported and the file is
                            // skipped before any mailbox lookup.
                            if (userFolder == StringTable.Eb())
                            {
                                Owner.ReportProblem(StringTable.aLZ());
                                return;
                            }
                            for (int i = 0; i < Owner.MdaemonUsers.Count; i++)
                            {
                                try
                                {
                                    // A user matches when either name starts with the other,
                                    // ignoring case, and the first match in list order wins. rowMailboxes
                                    // is read at the same index, so the two lists must stay
                                    // aligned. When the user name is shorter than userFolder, the
                                    // count in the second IndexOf is out of range and throws, and
                                    // the catch treats that entry as no match.
                                    if (userFolder.IndexOf(Owner.MdaemonUsers[i], 0, userFolder.Length, StringComparison.OrdinalIgnoreCase) == 0
                                        || Owner.MdaemonUsers[i].IndexOf(userFolder, 0, userFolder.Length, StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        mailbox = Owner.rowMailboxes[i]; break;
                                    }
                                }
                                catch
                                {
                                }
                            }

                            // No matching user means no mailbox, so the file is reported and
                            // skipped.
                            if (mailbox.Length == 0)
                            {
                                Owner.ReportProblem(StringTable.aLz());
                                return;
                            }
                            // A mailbox equal to StringTable.aK() is sent to the else branch,
                            // which reports it and skips the file.
                            if (mailbox != StringTable.aK())
                            {
                                try
                                {
                                    if (!Owner.IsGraphPlan())
                                    {
                                        // On EWS, the client is switched to impersonate the
                                        // mailbox by SMTP address before its mailbox info is read,
                                        // so later EWS calls act as that user.
                                        ExchangeMailboxInfo eachMi = null;
                                        try
                                        {
                                            Owner.Client.ImpersonateUser(ItemChoice.SmtpAddress, mailbox);
                                            Owner.N(mailbox);
                                        }
                                        catch (Exception impEx)
                                        {
                                            // There is one retry: after aJ() when B() finds a sign-in
                                            // exception, otherwise after a five-second pause. A
                                            // second failure goes to the catch below, which
                                            // reports it and abandons the file.
                                            if (B(impEx))
                                                Owner.aJ();
                                            else
                                                System.Threading.Thread.Sleep(5000);
                                            Owner.Client.ImpersonateUser(ItemChoice.SmtpAddress, mailbox);
                                            Owner.N(mailbox);
                                        }
                                        // This runs after a successful impersonation, whether on
                                        // the first try or the retry.
                                        eachMi = Owner.Client.GetMailboxInfo(mailbox);

                                        Owner.ShowMailboxInfo(eachMi);
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // On Graph, the mailbox's position in MailAddresses
                                            // selects the matching entry in UserIds. The two lists
                                            // must share an order. Failures here are swallowed,
                                            // and the import goes on.
                                            Owner.N(mailbox);
                                            int userIdx = 0;

                                            if (mailbox.Length > 0)
                                            {
                                                userIdx = Owner.MailAddresses.IndexOf(mailbox);
                                                if (userIdx != (-1))
                                                    Owner.p(Owner.UserIds[userIdx]);
                                            }
                                        }
                                        catch { }
                                    }
                                    try
                                    {
                                        if (mailbox.Length > 0)
                                        {
                                            // bcx is static, so the mailbox stays visible to code
                                            // outside this instance until MboxWorkerLoop clears it
                                            // before the next file.
                                            frmMainControl.bcx = mailbox;
                                            if (Owner.activityLog != null)
                                            {
                                                Owner.activityLog.A(Owner.GetTargetName(), mailbox);
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    string argUserName = mailbox;
                                    // Since lastUser starts empty and mailbox is non-empty by this
                                    // point, both log lines are written for every file that gets
                                    // here.
                                    if (argUserName != lastUser)
                                    {
                                        if (argUserName.Length > 0)
                                        {
                                            try
                                            {
                                                string message = string.Empty;
                                                message = StringTable.alA() + StringTable.Br() + userFolder;
                                                Owner.AddLogLine(message);
                                                message = StringTable.ala() + StringTable.Br() + argUserName;
                                                Owner.AddLogLine(message);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        lastUser = argUserName;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Owner.ReportProblem(StringTable.alB() + ex.Message);
                                    return;
                                }
                            }
                            else
                            {
                                Owner.ReportProblem(StringTable.alb());
                                return;
                            }

                            // The target folder is resolved through EWS only. Under a Graph plan,
                            // this step is skipped and targetFolderInfo keeps its current value.
                            if (Owner.IsGraphPlan() == false)
                            {
                                IEWSClient client = Owner.Client;
                                string parentUri = string.Empty;
                                if (Owner.bah.Checked == true)
                                    parentUri = Owner.GetResolvedMailbox().RootUri;
                                else
                                    parentUri = StringTable.NR();

                                if (Owner.ayy.Checked == true)
                                {
                                    try
                                    {
                                        // This loop walks srcMboxFiles and takes the text after
                                        // the first separator found at or after StartIndex. The
                                        // first file's segment, cut at StringTable.BQ(), becomes
                                        // argFolder. Later files that start with argFolder are
                                        // passed over, and the first one that doesn't ends the
                                        // loop. A StartIndex past a path's length throws, and the
                                        // empty catch ends the walk.
                                        folderName = string.Empty;
                                        string argFolder = string.Empty;
                                        for (int i = 0; i < Owner.srcMboxFiles.Count; i++)
                                        {
                                            // i > 0 either continues or breaks, so the cut at BQ()
                                            // below only runs on the first file's segment.
                                            int pos = Owner.srcMboxFiles[i].ToString().IndexOf(Path.DirectorySeparatorChar, StartIndex);
                                            if (pos != (-1))
                                            {
                                                folderName = Owner.srcMboxFiles[i].ToString().Substring(pos + 1);
                                                if (i > 0)
                                                {
                                                    if (folderName.IndexOf(argFolder, 0) == 0)
                                                        continue;
                                                    break;
                                                }
                                                else
                                                    argFolder = folderName;
                                                pos = argFolder.IndexOf(StringTable.BQ(), 0);
                                                if (pos != (-1))
                                                    argFolder = argFolder.Substring(0, pos);
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    // With ayy checked, the target is the parent folder itself,
                                    // whatever the loop above found.
                                    Owner.targetFolderInfo = client.GetFolderInfo(parentUri);
                                }
                                else
                                {
                                    ExchangeFolderInfo argDestFolderInfo = null;
                                    // An existing folder named targetName under the parent is
                                    // reused, so running the same file again doesn't create a
                                    // duplicate folder.
                                    client.FolderExists(parentUri, targetName, out argDestFolderInfo);
                                    if (argDestFolderInfo == null)
                                        argDestFolderInfo = client.CreateFolder(parentUri, targetName);
                                    Owner.targetFolderInfo = argDestFolderInfo;
                                }
                            }
                        }
                        catch
                        {
                            // Rethrows so that a failure anywhere in admin mode reaches the outer
                            // catch and is logged against the file.
                            throw;
                        }
                    }

                    // Exceptions inside the admin-mode block go to the outer catch, which reports
                    // the file as failed, so this call does not run after a failed folder step.
                    // The explicit returns above skip it as well.
                    Owner.ReadFolderStructure(11, null, StringTable.Eb(), Owner.srcMboxFiles[index].ToString(), StringTable.Eb(),
                            null, null);
                }
                catch (Exception ex)
                {
                    // Logs the failure to FileLogger and the on-screen log, and hands the file
                    // name to progressTracker and activityLog. Early returns after ReportProblem
                    // skip this block, so those files are not recorded here. Errors while logging
                    // are swallowed.
                    try
                    {
                        string mboxFileName = Path.GetFileName(Owner.srcMboxFiles[index].ToString());
                        FileLogger.WriteLine(StringTable.alC() + mboxFileName + StringTable.Nm() + ex.GetType().Name + StringTable.Ce() + ex.Message);
                        Owner.AddLogLine(StringTable.aaG() + mboxFileName + StringTable.aN() + ex.Message);
                        // Add error to user report
                        if (Owner.progressTracker != null)
                        {
                            Owner.progressTracker.d(mboxFileName);
                        }
                        if (Owner.activityLog != null)
                        {
                            Owner.activityLog.A(mboxFileName, frmMainControl.CurrentFilePath, mboxFileName, ex.Message);
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Works like MboxImporter.ImportMbox, but it always uses the EWS client. Admin mode
        /// requires an impersonation to succeed, and the Owner.c() and asz guard must pass.
        /// </summary>
        private class MboxUserImporter
        {
            public frmMainControl Owner;
            public int StartIndex;

            /// <summary>
            /// Reads Owner.srcMboxFiles[index]. Exceptions, apart from the early ReportProblem
            /// returns, end in the outer catch, which logs the file as failed.
            /// </summary>
            internal void ImportMboxForUsers(int index)
            {
                string lastUser = string.Empty;
                string folderName = string.Empty;

                try
                {
                    // Bail out if the user pressed STOP during a prior file.
                    if (Owner.cancelRequested) return;

                    // Owner.auv is reset before each file.
                    Owner.auv = false;

                    folderName = string.Empty;
                    int slash = Owner.srcMboxFiles[index].ToString().LastIndexOf(Path.DirectorySeparatorChar);
                    if (slash != (-1))
                    {
                        folderName = Owner.srcMboxFiles[index].ToString().Substring(slash + 1);
                        Owner.SetSourceFile(folderName);
                        // As in ImportMbox, the last four characters are dropped, so a name
                        // shorter than four characters throws into the outer catch.
                        folderName = folderName.Substring(0, (folderName.Length - 4));
                    }

                    string targetName;
                    targetName = Owner.Q(folderName);
                    Owner.B(targetName);
                    // Unlike ImportMbox, this condition does not test IsGraphPlan(), so the EWS client is
                    // always used here.
                    if (Owner.AdminModeCheckBox.Checked == false)
                    {
                        // The EWS client is used even when Owner.IsGraphPlan() would be true.
                        IEWSClient client = Owner.Client;
                        string parentUri = string.Empty;
                        if (Owner.bah.Checked == true)
                            parentUri = Owner.GetResolvedMailbox().RootUri;
                        else
                            parentUri = StringTable.NR();

                        if (Owner.ayy.Checked == true)
                        {
                            Owner.targetFolderInfo = client.GetFolderInfo(parentUri);
                        }
                        else
                        {
                            Owner.targetFolderInfo = client.CreateFolder(parentUri, targetName);
                        }
                    }
                    else if (Owner.AdminModeCheckBox.Checked == true)
                    {
                        try
                        {
                            string mailbox = string.Empty;
                            string userFolder = Owner.srcMboxFiles[index].ToString();
                            userFolder = userFolder.Substring(Owner.strSourceDirectory.Length + 1);
                            int separator = userFolder.IndexOf(Path.DirectorySeparatorChar);
                            if (separator != (-1))
                                userFolder = userFolder.Substring(0, separator);

                            if (userFolder == StringTable.Eb())
                            {
                                Owner.ReportProblem(StringTable.aLZ());
                                return;
                            }
                            for (int i = 0; i < Owner.MdaemonUsers.Count; i++)
                            {
                                try
                                {
                                    if (userFolder.IndexOf(Owner.MdaemonUsers[i], 0, userFolder.Length, StringComparison.OrdinalIgnoreCase) == 0
                                        || Owner.MdaemonUsers[i].IndexOf(userFolder, 0, userFolder.Length, StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        mailbox = Owner.rowMailboxes[i]; break;
                                    }
                                }
                                catch
                                {
                                }
                            }

                            // An empty mailbox and one equal to StringTable.aK() both go to the
                            // alb report, where ImportMbox reports an empty mailbox with aLz
                            // instead.
                            if (mailbox != StringTable.aK() && mailbox.Length > 0)
                            {
                                // MboxWorkerLoop sets asz to true before each call, so in that
                                // loop this check depends only on Owner.c().
                                if (Owner.c() == false && frmMainControl.asz == true)
                                {
                                    Owner.ReportProblem(StringTable.alc() + mailbox + StringTable.alD());
                                    return;
                                }

                                try
                                {
                                    // Impersonation gets one try and no retry. A failure is
                                    // written to FileLogger and reported, and the file is skipped.
                                    bool impOk = false;
                                    ExchangeMailboxInfo eachMi = null;
                                    try
                                    {
                                        Owner.Client.ImpersonateUser(ItemChoice.SmtpAddress, mailbox);
                                        impOk = true;
                                    }
                                    catch (Exception eImp)
                                    {
                                        try { FileLogger.WriteLine(StringTable.NJ() + mailbox + StringTable.Br() + eImp.Message); } catch { }
                                    }
                                    if (!impOk)
                                    {
                                        Owner.ReportProblem(StringTable.ald() + mailbox + StringTable.alE());
                                        return;
                                    }

                                    eachMi = Owner.Client.GetMailboxInfo(mailbox);
                                    // A null mailbox info is reported and the file is skipped.
                                    // Without this check, the calls that follow would get null.
                                    if (eachMi == null)
                                    {
                                        Owner.ReportProblem(StringTable.ale() + mailbox + StringTable.alF());
                                        return;
                                    }
                                    // Owner.A receives the mailbox info and address before
                                    // ShowMailboxInfo.
                                    Owner.A(eachMi, mailbox);

                                    // Trigger EWS connection status log for this user
                                    try
                                    {
                                        string eFile = System.IO.Path.GetFileName(Owner.srcMboxFiles[index].ToString());
                                        FileLogger.WriteLine(StringTable.cg() + eFile + StringTable.CachedString3601() + mailbox + StringTable.NL() + (eachMi != null ? (eachMi.MailboxUri ?? StringTable.Nl()) : StringTable.Nl()));
                                    }
                                    catch { }

                                    Owner.ShowMailboxInfo(eachMi);
                                    try
                                    {
                                        if (mailbox.Length > 0)
                                        {
                                            bcx = mailbox;
                                            if (Owner.activityLog != null)
                                            {
                                                Owner.activityLog.A(Owner.GetTargetName(), mailbox);
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    string argUserName = mailbox;
                                    // lastUser is only updated here. This method writes no user
                                    // log lines.
                                    if (argUserName != lastUser)
                                        lastUser = argUserName;
                                }
                                catch (Exception ex)
                                {
                                    Owner.ReportProblem(StringTable.alB() + ex.Message);
                                    return;
                                }
                            }
                            else
                            {
                                Owner.ReportProblem(StringTable.alb());
                                return;
                            }

                            // This folder step also runs without testing IsGraphPlan(), unlike the one in
                            // ImportMbox.
                            IEWSClient targetClient = Owner.Client;
                            // The parent URI rule is the same as in the non-admin branch: the
                            // resolved mailbox root when bah is checked, otherwise
                            // StringTable.NR().
                            string targetParentUri = string.Empty;
                            if (Owner.bah.Checked == true)
                                targetParentUri = Owner.GetResolvedMailbox().RootUri;
                            else
                                targetParentUri = StringTable.NR();

                            if (Owner.ayy.Checked == true)
                            {
                                try
                                {
                                    folderName = string.Empty;
                                    string argFolder2 = string.Empty;
                                    for (int i = 0; i < Owner.srcMboxFiles.Count; i++)
                                    {
                                        int pos = Owner.srcMboxFiles[i].ToString().IndexOf(Path.DirectorySeparatorChar, StartIndex);
                                        if (pos != (-1))
                                        {
                                            folderName = Owner.srcMboxFiles[i].ToString().Substring(pos + 1);
                                            if (i > 0)
                                            {
                                                if (folderName.IndexOf(argFolder2, 0) == 0)
                                                    continue;
                                                break;
                                            }
                                            else
                                                argFolder2 = folderName;
                                            pos = argFolder2.IndexOf(StringTable.BQ(), 0);
                                            if (pos != (-1))
                                                argFolder2 = argFolder2.Substring(0, pos);
                                        }
                                    }
                                }
                                catch
                                {
                                }
                                // With ayy checked, the target is the parent folder itself. The
                                // loop above only sets local variables.
                                Owner.targetFolderInfo = targetClient.GetFolderInfo(targetParentUri);
                            }
                            else
                            {
                                // Looks up targetName under the parent first and creates it only
                                // when FolderExists returns no folder.
                                ExchangeFolderInfo argDestFolderInfo2 = null;
                                targetClient.FolderExists(targetParentUri, targetName, out argDestFolderInfo2);
                                if (argDestFolderInfo2 == null)
                                    argDestFolderInfo2 = targetClient.CreateFolder(targetParentUri, targetName);
                                Owner.targetFolderInfo = argDestFolderInfo2;
                            }
                        }
                        catch
                        {
                            // Rethrows into the outer catch, so a folder failure skips
                            // ReadFolderStructure and is logged against the file.
                            throw;
                        }
                    }

                    // As in ImportMbox, exceptions in the admin block go to the outer catch and
                    // skip the import, as do the explicit returns.
                    Owner.ReadFolderStructure(24, null, StringTable.Eb(), Owner.srcMboxFiles[index].ToString(), StringTable.Eb(),
                            null, null);
                }
                catch (Exception ex)
                {
                    try
                    {
                        // Takes the file name from the path for the log lines and for the
                        // progressTracker and activityLog entries. The FileLogger prefix comes
                        // from StringTable.cg(), where ImportMbox uses alC().
                        string script = Path.GetFileName(Owner.srcMboxFiles[index].ToString());
                        FileLogger.WriteLine(StringTable.cg() + script + StringTable.Nm() + ex.GetType().Name + StringTable.Ce() + ex.Message);
                        Owner.AddLogLine(StringTable.aaG() + script + StringTable.aN() + ex.Message);
                        // Add error to user report
                        if (Owner.progressTracker != null)
                        {
                            Owner.progressTracker.d(script);
                        }
                        if (Owner.activityLog != null)
                        {
                            Owner.activityLog.A(script, frmMainControl.CurrentFilePath, script, ex.Message);
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// On a layout event, places Label beside AnchorLabel and stretches Panel to ParentPanel's
        /// width.
        /// </summary>
        private class LabelLayoutHandler
        {
            public Label Label;
            public Label AnchorLabel;
            public Panel Panel;
            public Panel ParentPanel;

            internal void LayoutLabel(object sender, EventArgs e)
            {
                try
                {
                    // Puts Label 12 pixels right of AnchorLabel, centered on it vertically with
                    // integer division. For example, anchor Top 10 and Height 30 with a label
                    // Height of 20 gives y = 10 + (30 - 20) / 2 = 15.
                    Label.Location = new Point(AnchorLabel.Right + 12, AnchorLabel.Top + (AnchorLabel.Height - Label.Height) / 2);
                    // Panel takes ParentPanel's client width, not the space left after the labels.
                    Panel.Width = ParentPanel.ClientSize.Width;
                }
                catch { }
            }
        }

        /// <summary>
        /// Fills the rest of the row to the right of Label with Panel.
        /// </summary>
        private class LabelWidthHandler
        {
            public Label Label;
            public Panel ParentPanel;
            public Panel Panel;

            internal void LayoutPanel(object sender, EventArgs e)
            {
                try
                {
                    // Panel starts 10 pixels past Label and gets the rest of the parent's width.
                    // With a parent 400 wide and Label.Right at 90, that gives left 100 and width
                    // 300. A negative width is clamped to 0.
                    int left = Label.Right + 10;
                    int width = ParentPanel.ClientSize.Width - left;
                    // Panel's top is at Label's vertical middle, not at Label.Top.
                    Panel.Location = new Point(left, Label.Top + Label.Height / 2);
                    Panel.Width = width > 0 ? width : 0;
                }
                catch { }
            }
        }

        /// <summary>
        /// Keeps Button on the right edge of Panel and gives LinkLabel the width left of it.
        /// </summary>
        private class LinkLabelLayoutHandler
        {
            public Panel Panel;
            public Button Button;
            public LinkLabel LinkLabel;

            internal void LayoutLinkLabel(object sender, EventArgs e)
            {
                try
                {
                    int width = Panel.ClientSize.Width;
                    Button.Location = new Point(width - Button.Width, 0);
                    // With Panel 300 wide and Button 80 wide, Button.Left is 220 and the link
                    // label becomes 208 wide. Narrow panels still get a 60-pixel minimum.
                    LinkLabel.Width = Button.Left - 12;
                    if (LinkLabel.Width < 60) LinkLabel.Width = 60;
                }
                catch { }
            }
        }

        /// <summary>
        /// Turns a LinkClicked event into a call on a plain EventHandler. The link data is dropped,
        /// and EventArgs.Empty is passed instead.
        /// </summary>
        private class LinkClickForwarder
        {
            public EventHandler Handler;

            internal void ForwardClick(object sender, LinkLabelLinkClickedEventArgs e)
            {
                // Handler must be set before the link is clicked. A null Handler throws here.
                Handler(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Has the same rule as LinkLabelLayoutHandler for a plain Label: Button on the right edge
        /// at the top, Label 12 pixels short of it, and a minimum width of 60.
        /// </summary>
        private class ButtonLabelLayoutHandler
        {
            public Button Button;
            public Panel Panel;
            public Label Label;

            internal void LayoutButtonAndLabel(object sender, EventArgs e)
            {
                try
                {
                    Button.Location = new Point(Panel.ClientSize.Width - Button.Width, 0);
                    Label.Width = Button.Left - 12;
                    if (Label.Width < 60) Label.Width = 60;
                }
                catch { }
            }
        }

        /// <summary>
        /// Runs Processor over srcMboxFiles, one claimed index at a time, until Count is reached or
        /// a cancel is requested. Files are recorded as skipped or done, and the shared per-file
        /// state is reset after each one.
        /// </summary>
        private class MboxWorkerLoop
        {
            public int Index;
            public int Count;
            public frmMainControl Owner;
            public Action<int> Processor;
            public ThreadStart ThreadBody;

            /// <summary>
            /// Interlocked.Increment lets several threads run this loop on one instance, each
            /// claiming a different index. It returns the value after the increment, so Index must
            /// start one below the first file: from -1, the first claimed index is 0. The per-file
            /// fields set below are static, so all threads share them.
            /// </summary>
            internal void RunWorkerLoop()
            {
                while (true)
                {
                    int index = System.Threading.Interlocked.Increment(ref Index);
                    // cancelRequested is read only between files. A file that has already started
                    // runs to the end of Processor.
                    if (index >= Count || Owner.cancelRequested)
                    {
                        break;
                    }
                    string fileName = string.Empty;
                    string filePath = string.Empty;
                    try
                    {
                        // If this lookup fails, fileName stays empty, and the progressTracker and
                        // activityLog updates below are skipped for this file.
                        filePath = Owner.srcMboxFiles[index].ToString();
                        fileName = Path.GetFileName(filePath);
                    }
                    catch
                    {
                    }
                    // These static fields are set before Processor runs. asz is set to true, and
                    // bfm and bcx are cleared, so a value left in bfm after Processor returns
                    // comes from this file.
                    bij = fileName;
                    asz = true;
                    bfm = null;
                    bcx = null;
                    try
                    {
                        // Exceptions from Processor are swallowed, so one failing file doesn't
                        // stop the loop.
                        Processor.Invoke(index);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // Handle skip/success of this file
                        try
                        {
                            // A non-empty bfm sends the file to Owner.g. Otherwise the file is
                            // marked in progressTracker, and its activityLog state depends on
                            // whether a cancel was requested.
                            if (!string.IsNullOrEmpty(bfm))
                            {
                                Owner.g(fileName, filePath);
                            }
                            else
                            {
                                if (Owner.progressTracker != null && fileName.Length > 0)
                                {
                                    Owner.progressTracker.F(fileName);
                                }
                                if (Owner.activityLog != null && fileName.Length > 0)
                                {
                                    Owner.activityLog.SetPageState(fileName, Owner.cancelRequested ? StringTable.uN() : StringTable.um());
                                }
                            }
                        }
                        catch
                        {
                        }

                        // Cleanup heavy resources after each file is processed
                        bij = null;
                        try
                        {
                            if (aue != null)
                                aue.Dispose();
                        }
                        catch
                        {
                        }
                        try
                        {
                            Owner.D();
                        }
                        catch { }
                        // Clearing aue, CurrentFilePath and the sender fields after each file
                        // keeps the next file from seeing values left over from this one.
                        aue = null;
                        CurrentFilePath = null;
                        senderName = null;
                        senderAddress = null;
                        try
                        {
                            // The casts pick an overload of A by its parameter type, so each of
                            // the four is called once with null.
                            A((byte[])null);
                            A((Stream)null);
                            A((LinkedResource)null);
                            A((AlternateView)null);
                            b(string.Empty);
                            E().Clear();
                            e().Clear();
                            F().Clear();
                        }
                        catch
                        {
                        }
                    }
                }
                // BN() and FileLogger.EndThreadContext() run once on this thread after it stops
                // claiming files.
                frmMainControl.BN();
                try { FileLogger.EndThreadContext(); } catch { }
            }
        }

        /// <summary>
        /// Asks a Yes/No question with the owner's caption and an exclamation icon in a top-most
        /// message box, and returns the answer.
        /// </summary>
        private class PromptDialog
        {
            public frmMainControl Owner;
            public string Text;

            internal DialogResult ShowYesNoPrompt()
            {
                return TopMostMessageBox.Show(Text, Owner.strMessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Shows Text with only an OK button, using the owner's caption and an exclamation icon,
        /// and returns no result.
        /// </summary>
        private class InfoDialogShower
        {
            public frmMainControl Owner;
            public string Text;

            internal void ShowInfo()
            {
                TopMostMessageBox.Show(Text, Owner.strMessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
}
