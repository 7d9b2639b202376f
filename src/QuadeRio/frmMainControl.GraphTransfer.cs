/*
 * Converts a parsed Aspose mail message into a Microsoft Graph message and creates it in a mailbox
 * folder. Linked resources are then uploaded one by one as separate attachments on the created
 * item. It first resolves the folder id and captures the current target paths. Next it builds the
 * body, four recipient lists, a sent-time string and the attachment lists, then posts the message
 * either to the mailbox keyed by Subject or to the signed-in user's mailbox, depending on
 * AdminModeCheckBox. When an error message matches a set of authentication texts, it refreshes
 * credentials through shared Constants state and retries once. Most failures are written through
 * LogMigrationError and do not stop the method.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Graph.Models;
using App.Strings;


namespace QuadeRio
{
    public partial class frmMainControl : Form
    {
        /// <summary>
        /// Builds a Graph message from the parsed Mail and posts it into folder FilePath, then adds
        /// linked resources one at a time to the created item. Subject is the mailbox key for
        /// Users[...] in admin mode, and Recipient is the account signed in again otherwise. The
        /// message subject always comes from Mail.Subject. Body is only the mailbox passed to
        /// LogMigrationError. Returns the created message, or null when creation fails or a token refresh
        /// fails. The exception is rethrown only when catastrophicException says so.
        /// </summary>
        public async Task<Microsoft.Graph.Models.Message> TransferMessageToFolder2(Aspose.Email.MailMessage Mail, String Subject, String FilePath, String Recipient, String Body, Boolean ReplaceExisting, Microsoft.Graph.GraphServiceClient GraphClient)
        {
            // FilePath is overwritten with the resolved folder id. Every later MailFolders[...]
            // lookup in this method uses that id, so the original path string is no longer
            // available after this line.
            FilePath = GetTargetFolderId(FilePath);
            // Both values are read before the first await, so ExportMessages gets the paths
            // current at the start of this call even if CurrentFilePath changes while requests are
            // pending.
            string savePath = GetTargetName();
            string tempPath = CurrentFilePath;
            // Tracks only linked resources, in the body or in alternate views, not regular
            // attachments. It is the flag that decides whether the second upload phase runs after
            // the message exists.
            bool hasAttachments = false;
            try
            {
                // The defaults are an empty body typed as HTML. A body kind that matches none of
                // the three branches below is posted as an empty HTML body.
                string sBody = string.Empty;
                BodyType iBodyType = BodyType.Html;
                try
                {
                    // Plain text and RTF both send Mail.Body with Graph type Text. Only HTML sends
                    // Mail.HtmlBody with Graph type Html.
                    if (Mail.BodyType == Aspose.Email.Mapi.BodyContentType.PlainText)
                    {
                        sBody = Mail.Body;
                        iBodyType = BodyType.Text;
                    }
                    else if (Mail.BodyType == Aspose.Email.Mapi.BodyContentType.Html)
                    {
                        sBody = Mail.HtmlBody;
                        iBodyType = BodyType.Html;
                    }
                    else if (Mail.BodyType == Aspose.Email.Mapi.BodyContentType.Rtf)
                    {
                        sBody = Mail.Body;
                        iBodyType = BodyType.Text;
                    }
                }
                catch (System.Exception xToBody)
                {

                }

                // Each recipient list is filled in its own try. If reading one address list fails
                // partway, that list keeps the addresses added so far and the other lists are
                // still built.
                List<Recipient> messageRecipientsTo = new List<Recipient>();
                try
                {
                    foreach (Aspose.Email.MailAddress snglrecip in Mail.To)
                    {
                        AddRecipient(messageRecipientsTo, snglrecip);

                    }
                }
                catch (Exception xRecip)
                {
                    string.Format(StringTable.ExceptionFormat(), xRecip);
                }

                List<Recipient> messageRecipientsCc = new List<Recipient>();
                try
                {
                    foreach (Aspose.Email.MailAddress snglrecip in Mail.CC)
                    {
                        AddRecipient(messageRecipientsCc, snglrecip);

                    }
                }
                catch (Exception xRecip)
                {
                    string.Format(StringTable.ExceptionFormat(), xRecip);
                }

                List<Recipient> messageRecipientsBcc = new List<Recipient>();
                try
                {
                    foreach (Aspose.Email.MailAddress snglrecip in Mail.Bcc)
                    {
                        AddRecipient(messageRecipientsBcc, snglrecip);

                    }
                }
                catch (Exception xRecip)
                {
                    string.Format(StringTable.ExceptionFormat(), xRecip);
                }

                List<Recipient> messageRecipientsReplyTo = new List<Recipient>();
                try
                {
                    foreach (Aspose.Email.MailAddress snglrecip in Mail.ReplyToList)
                    {
                        AddRecipient(messageRecipientsReplyTo, snglrecip);

                    }
                }
                catch (Exception xRecip)
                {
                    string.Format(StringTable.ExceptionFormat(), xRecip);
                }

                // Each date part is read in its own try and left-padded to two digits. For
                // example, month 3 becomes "03" while minute 45 stays "45".
                string monthStr = string.Empty;
                try
                {
                    monthStr = Mail.Date.Month.ToString();
                    if (monthStr.Length == 1)
                        monthStr = "0" + monthStr;

                    if (monthStr.Length == 0)
                        monthStr = string.Empty;
                }
                catch (Exception xMonth)
                {
                    string yMonth = string.Format(StringTable.ExceptionFormat(), xMonth);
                    monthStr = string.Empty;
                }

                string dayStr = string.Empty;
                try
                {
                    dayStr = Mail.Date.Day.ToString();
                    if (dayStr.Length == 1)
                        dayStr = "0" + dayStr;

                    if (dayStr.Length == 0)
                        dayStr = string.Empty;
                }
                catch (Exception xDay)
                {
                    string yDay = string.Format(StringTable.ExceptionFormat(), xDay);
                    dayStr = string.Empty;
                }

                string hourStr = string.Empty;
                try
                {
                    hourStr = Mail.Date.Hour.ToString();
                    if (hourStr.Length == 1)
                        hourStr = "0" + hourStr;

                    if (hourStr.Length == 0)
                        hourStr = string.Empty;
                }
                catch (Exception xHour)
                {
                    string yHour = string.Format(StringTable.ExceptionFormat(), xHour);
                    hourStr = string.Empty;
                }

                string minStr = string.Empty;
                try
                {
                    minStr = Mail.Date.Minute.ToString();
                    if (minStr.Length == 1)
                        minStr = "0" + minStr;

                    if (minStr.Length == 0)
                        minStr = string.Empty;
                }
                catch (Exception xMin)
                {
                    string yMin = string.Format(StringTable.ExceptionFormat(), xMin);
                    minStr = string.Empty;
                }

                string secStr = string.Empty;
                try
                {
                    secStr = Mail.Date.Second.ToString();
                    if (secStr.Length == 1)
                        secStr = "0" + secStr;

                    if (secStr.Length == 0)
                        secStr = string.Empty;
                }
                catch (Exception xSec)
                {
                    string ySec = string.Format(StringTable.ExceptionFormat(), xSec);
                }

                // Builds an ISO-like local timestamp with no offset appended. For example, month
                // 3, day 7 and time 9:05:00 give "<year>-03-07T09:05:00". The year is used as its
                // ToString value without padding.
                string sDateSent = Mail.Date.Year.ToString() + "-" + monthStr + "-" + dayStr + "T" + hourStr + ":" + minStr + ":" + secStr;
                bool bAttachPresent = false;
                int iAtch;
                // bAttachPresent is set from the raw attachment count. It therefore becomes true
                // even when every attachment is too large to travel inside the create request.
                iAtch = Mail.Attachments.Count;

                if (iAtch > 0)
                    bAttachPresent = true;

                // fileAttachments travel inside the create request. attachmentList holds the
                // oversized ones, which are handed to ExportMessages only after the message has an
                // id.
                List<Microsoft.Graph.Models.Attachment> fileAttachments = new List<Microsoft.Graph.Models.Attachment>();
                List<AttachmentEntry> attachmentList = new List<AttachmentEntry>();

                try
                {
                    if (iAtch > 0)
                    {
                        // An exception on any attachment jumps to the catch below and ends this
                        // loop. Attachments already placed in either list stay there, and the rest
                        // are neither embedded nor exported.
                        foreach (Aspose.Email.Attachment atchntmp in Mail.Attachments)
                        {
                            _ = atchntmp.ContentType;
                            Stream atchStr = atchntmp.ContentStream;

                            // Rewinds the stream so CopyTo reads the whole content even if the
                            // stream was read earlier.
                            atchStr.Position = 0;

                            byte[] contentBytes = null;
                            // BuildFileName receives the attachment name, the disposition file
                            // name, the content id and the media type. Null when
                            // ContentDisposition or ContentType is missing is passed as null.
                            string AttachmentName = BuildFileName(atchntmp.Name, atchntmp.ContentDisposition == null ? null : atchntmp.ContentDisposition.FileName, atchntmp.ContentId, atchntmp.ContentType == null ? null : atchntmp.ContentType.MediaType);

                            // For media types containing "image", the default extension is
                            // appended unless it already starts within the last four characters of
                            // the name. A name shorter than four characters gives a negative start
                            // index, which throws into the catch below.
                            if (atchntmp.ContentType != null && atchntmp.ContentType.MediaType.IndexOf("image") != -1)
                            {
                                if (AttachmentName.IndexOf(StringTable.DefaultExtension(), AttachmentName.Length - 4) == -1)
                                {
                                    AttachmentName = AttachmentName + StringTable.DefaultExtension();
                                }
                            }

                            string OType = StringTable.FileAttachmentODataType();
                            using (var ms = new MemoryStream())
                            {
                                atchStr.CopyTo(ms);
                                contentBytes = ms.ToArray();
                            }

                            // Content larger than 3,145,728 bytes (3 × 1024 × 1024) is set aside
                            // for upload after creation. Content of that size or less is embedded
                            // directly in the message.
                            if (contentBytes != null && contentBytes.Length > 3145728)
                            {
                                // The entry keeps the same name, media type, inline flag, content
                                // id and bytes that the embedded form would have used.
                                AttachmentEntry ftemp = new AttachmentEntry(AttachmentName, atchntmp.ContentType == null ? null : atchntmp.ContentType.MediaType, atchntmp.ContentDisposition != null && atchntmp.ContentDisposition.Inline, atchntmp.ContentId, contentBytes);
                                attachmentList.Add(ftemp);
                            }
                            else
                            {
                                // Size comes from the source stream's length cast to int, while
                                // ContentBytes comes from the copied buffer.
                                Microsoft.Graph.Models.FileAttachment tempFileAttachment = new Microsoft.Graph.Models.FileAttachment
                                {
                                    Name = AttachmentName,
                                    ContentId = atchntmp.ContentId,
                                    ContentBytes = contentBytes,
                                    ContentType = atchntmp.ContentType == null ? null : atchntmp.ContentType.MediaType,
                                    OdataType = OType,
                                    IsInline = atchntmp.ContentDisposition != null && atchntmp.ContentDisposition.Inline,
                                    Size = (int)atchntmp.ContentStream.Length,
                                };

                                fileAttachments.Add(tempFileAttachment);
                            }
                        }
                    }
                }
                catch (Exception xAttachment)
                {
                    string yAttachment = string.Format(StringTable.ExceptionFormat(), xAttachment);
                    LogMigrationError(StringTable.InlineErrorPrefix() + yAttachment, Body);
                }

                try
                {
                    // Linked resources on the message itself mark the post-creation phase as
                    // needed.
                    if (Mail.LinkedResources.Count > 0)
                        hasAttachments = true;
                }
                catch (System.Exception xLinkedResource)
                {
                    string.Format(StringTable.ExceptionFormat(), xLinkedResource);
                }

                try
                {
                    // A linked resource in any alternate view also marks the post-creation phase
                    // as needed.
                    if (Mail.AlternateViews.Count > 0)
                        foreach (Aspose.Email.AlternateView altview in Mail.AlternateViews)
                        {
                            if (altview.LinkedResources.Count > 0)
                                hasAttachments = true;
                        }
                }
                catch (Exception xAlternateView)
                {
                    string.Format(StringTable.ExceptionFormat(), xAlternateView);
                }

                try
                {
                    if (Mail.Subject.IndexOf("FW: ", 0) != -1)
                        Mail.Subject.Remove(0, 4);

                    if (Mail.Subject.IndexOf("Re: ", 0) != -1)
                        Mail.Subject.Remove(0, 4);
                    if (fileAttachments.Count > 0)
                        bAttachPresent = true;
                }
                catch (Exception xSubject)
                {
                    string.Format(StringTable.ExceptionFormat(), xSubject);
                }

                // The From address is trimmed and the display name is used as is. Both stay empty
                // when From or its parts are null.
                string sfromaddr = string.Empty;
                string ifromaddrDispName = string.Empty;
                try
                {
                    if (Mail != null)
                    {
                        if (Mail.From != null)
                        {
                            if (Mail.From.Address != null)
                                sfromaddr = Mail.From.Address.ToString().Trim();

                            if (Mail.From.DisplayName != null)
                                ifromaddrDispName = Mail.From.DisplayName;
                        }
                    }
                }
                catch { }
                // When no sender address was found, only the subject is logged. The message is
                // still created, with Sender and From left null.
                if (sfromaddr.Length == 0)
                    LogInfo(Mail == null ? String.Empty : Mail.Subject);

                Microsoft.Graph.Models.Message message = null;
                try
                {
                    // Sender carries only the address, while From also carries the display name.
                    // IsRead follows ReplaceExisting.
                    Microsoft.Graph.Models.Message graphMessage = new Microsoft.Graph.Models.Message
                    {
                        Subject = Mail.Subject,
                        Body = new ItemBody
                        {
                            ContentType = iBodyType,
                            Content = sBody
                        },
                        IsRead = ReplaceExisting,
                        ToRecipients = messageRecipientsTo,
                        CcRecipients = messageRecipientsCc,
                        BccRecipients = messageRecipientsBcc,
                        ReplyTo = messageRecipientsReplyTo,
                        Sender = (sfromaddr.Length > 0) ? new Microsoft.Graph.Models.Recipient { EmailAddress = new Microsoft.Graph.Models.EmailAddress { Address = sfromaddr } } : null,
                        From = (sfromaddr.Length > 0) ? new Microsoft.Graph.Models.Recipient { EmailAddress = new Microsoft.Graph.Models.EmailAddress { Address = sfromaddr, Name = ifromaddrDispName } } : null,
                        HasAttachments = bAttachPresent,
                        Attachments = fileAttachments,
                        SingleValueExtendedProperties =
                        new List<Microsoft.Graph.Models.SingleValueLegacyExtendedProperty>
                        {
                            new SingleValueLegacyExtendedProperty
                            {
                                // The submit-time and delivery-time properties both receive the
                                // same sDateSent string, so the created item shows identical sent
                                // and received times.
                                Id = StringTable.SubmitTimePropertyId(),
                                Value = sDateSent
                            },
                            new SingleValueLegacyExtendedProperty
                            {
                                Id = StringTable.DeliveryTimePropertyId(),
                                Value = sDateSent
                            }
                        }
                    };

                    // If the initializer throws, message stays null. Posting is then skipped and
                    // the method returns null at the check after the post.
                    message = graphMessage;
                }
                catch (Exception xMsg)
                {
                    string.Format(StringTable.ExceptionFormat(), xMsg);
                }

                Microsoft.Graph.Models.Message savedMessage = null;
                if (message != null)
                {
                    try
                    {
                        // The checkbox is read again at every call. Checked means the mailbox
                        // keyed by Subject is used; unchecked means the signed-in user's mailbox
                        // through Me.
                        if (AdminModeCheckBox.Checked)
                            savedMessage = await GraphClient.Users[Subject].MailFolders[FilePath].Messages.PostAsync(message);
                        else
                            savedMessage = await GraphClient.Me.MailFolders[FilePath].Messages.PostAsync(message);
                    }
                    catch (System.Exception x)
                    {

                        // The first failure is always logged with the post-error suffix, whether
                        // or not a retry follows.
                        string sMsg = string.Format(Constants.ErrorTextFormat, x);
                        LogMigrationError(StringTable.ErrorPrefix() + sMsg + StringTable.PostErrorSuffix(), Body);
                        // An error counts as authentication-related when its message contains any
                        // of seven StringTable texts. Any other failure leaves savedMessage null
                        // and gets no retry.
                        if (x.Message.IndexOf(StringTable.AuthErrorText1(), 0) != -1 || x.Message.IndexOf(StringTable.AuthErrorText2(), 0) != -1 || x.Message.IndexOf(StringTable.AuthErrorText3(), 0) != -1 || x.Message.IndexOf(StringTable.AuthErrorText4(), 0) != -1 || x.Message.IndexOf(StringTable.AuthErrorText5(), 0) != -1 || x.Message.IndexOf(StringTable.AuthErrorText6(), 0) != -1 || x.Message.IndexOf(StringTable.AuthErrorText7(), 0) != -1)
                        {
                            if (AdminModeCheckBox.Checked)
                            {
                                // In admin mode, a failed token refresh ends the whole transfer
                                // with null. The retry below then reuses the same GraphClient
                                // instance.
                                if (RefreshAdminTargetTok() == false)
                                {
                                    LogMigrationError(StringTable.AdminRefreshFailedMessage(), Body);
                                    return null;
                                }
                            }
                            else
                            {
                                // Outside admin mode, signs in again for Recipient and updates the
                                // shared Constants client state. It then builds a new Graph client
                                // from Constants.resultTarget's token, and reassigning GraphClient
                                // makes every later request in this method use it.
                                LogOnToClient(Recipient);
                                Constants.clientTarget.ResourceId = Recipient;
                                Constants.clientTarget.ListFolders();
                                Constants.graphClientTarget = NewGraphClient(Constants.resultTarget.AccessToken);

                                GraphClient = Constants.graphClientTarget;
                            }

                            // Only one retry is made. A second failure is logged with the retry
                            // suffix and leaves savedMessage null.
                            try
                            {
                                if (AdminModeCheckBox.Checked)
                                    savedMessage = await GraphClient.Users[Subject].MailFolders[FilePath].Messages.PostAsync(message);
                                else
                                    savedMessage = await GraphClient.Me.MailFolders[FilePath].Messages.PostAsync(message);
                            }
                            catch (System.Exception xx)
                            {
                                string ezText = string.Format(Constants.ErrorTextFormat, xx);
                                LogMigrationError(StringTable.ErrorPrefix() + ezText + StringTable.RetryErrorSuffix(), Body);
                            }
                        }
                    }
                }
                else
                    savedMessage = null;

                // Null here covers an unbuilt message, a non-authentication post failure and a
                // failed retry.
                if (savedMessage == null)
                    return savedMessage;

                //After the message is created, pump out big attachments..
                ExportMessages(attachmentList, savedMessage.Id, Subject, Mail, savePath, tempPath);

                // Each linked resource is posted separately to the created message's Attachments
                // collection, under the same folder id and mailbox route used for creation.
                if (hasAttachments)
                {
                    try
                    {
                        if (Mail.LinkedResources.Count > 0)
                        {
                            Aspose.Email.LinkedResourceCollection lrc = Mail.LinkedResources;
                            foreach (Aspose.Email.LinkedResource lr in lrc)
                            {
                                byte[] contentBytes = null;
                                Stream LRStr = lr.ContentStream;

                                // Rewinds before copying so the full resource content is read.
                                LRStr.Position = 0;
                                // A copy failure leaves contentBytes null. The attachment is still
                                // built and posted with no content bytes.
                                try
                                {
                                    using (var ms = new MemoryStream())
                                    {
                                        LRStr.CopyTo(ms);
                                        contentBytes = ms.ToArray();
                                    }
                                }
                                catch (Exception xCopy)
                                {
                                    string.Format(StringTable.ExceptionFormat(), xCopy);
                                }

                                // Argument order differs from regular attachments: the disposition
                                // file name comes first, then the content type's Name, the content
                                // id and the media type.
                                string AttachmentName = BuildFileName(lr.ContentDisposition.FileName, lr.ContentType == null ? null : lr.ContentType.Name, lr.ContentId, lr.ContentType == null ? null : lr.ContentType.MediaType);

                                // lr.ContentType and lr.ContentDisposition are read directly here.
                                // If either is null, the exception reaches the catch after this
                                // loop, and the remaining body resources are skipped.
                                Microsoft.Graph.Models.FileAttachment fileAttachment = new Microsoft.Graph.Models.FileAttachment
                                {
                                    Name = AttachmentName,
                                    ContentId = lr.ContentId,
                                    ContentBytes = contentBytes,
                                    ContentType = lr.ContentType.MediaType,
                                    OdataType = StringTable.FileAttachmentODataType(),
                                    IsInline = lr.ContentDisposition.Inline,
                                    Size = (int)lr.ContentStream.Length,
                                    AdditionalData = new Dictionary<string, object>()
                                    {
                                        {StringTable.InlineMarker(), StringTable.InlineMarker()},
                                        {StringTable.MediaTypeKey(),lr.ContentType.MediaType }
                                    }
                                };

                                try
                                {
                                    if (AdminModeCheckBox.Checked)
                                        await GraphClient.Users[Subject].MailFolders[FilePath].Messages[savedMessage.Id].Attachments.PostAsync(fileAttachment);
                                    else
                                        await GraphClient.Me.MailFolders[FilePath].Messages[savedMessage.Id].Attachments.PostAsync(fileAttachment);
                                }
                                catch (System.Exception x)
                                {

                                    string sMsg = string.Format(StringTable.ExceptionFormat(), x);
                                    LogMigrationError(StringTable.InlineErrorPrefix() + sMsg, Body);
                                    // The same seven-text check as for message creation decides
                                    // whether a resource upload is retried.
                                    if (x.Message.IndexOf(StringTable.AuthErrorText1(), 0) != -1 || x.Message.IndexOf(StringTable.AuthErrorText2(), 0) != -1 || x.Message.IndexOf(StringTable.AuthErrorText3(), 0) != -1 || x.Message.IndexOf(StringTable.AuthErrorText4(), 0) != -1 || x.Message.IndexOf(StringTable.AuthErrorText5(), 0) != -1 || x.Message.IndexOf(StringTable.AuthErrorText6(), 0) != -1 || x.Message.IndexOf(StringTable.AuthErrorText7(), 0) != -1)
                                    {
                                        if (AdminModeCheckBox.Checked)
                                        {
                                            // Returns null even though the message already exists
                                            // in the folder, so the caller sees the same result as
                                            // a failed creation.
                                            if (RefreshAdminTargetTok() == false)
                                            {
                                                LogMigrationError(StringTable.AdminRefreshFailedResource(), Body);
                                                return null;
                                            }
                                        }
                                        else
                                        {
                                            // Re-signs in and replaces GraphClient exactly as in
                                            // the creation path. Later resources, including those
                                            // in alternate views, then use the new client.
                                            LogOnToClient(Recipient);
                                            Constants.clientTarget.ResourceId = Recipient;
                                            Constants.clientTarget.ListFolders();
                                            Constants.graphClientTarget = NewGraphClient(Constants.resultTarget.AccessToken);

                                            GraphClient = Constants.graphClientTarget;
                                        }

                                        // One retry per resource. Its failure is logged, and the
                                        // loop moves on to the next resource.
                                        try
                                        {
                                            if (AdminModeCheckBox.Checked)
                                                await GraphClient.Users[Subject].MailFolders[FilePath].Messages[savedMessage.Id].Attachments.PostAsync(fileAttachment);
                                            else
                                                await GraphClient.Me.MailFolders[FilePath].Messages[savedMessage.Id].Attachments.PostAsync(fileAttachment);
                                        }
                                        catch (System.Exception xx)
                                        {
                                            string ezText = string.Format(Constants.ErrorTextFormat, xx);
                                            LogMigrationError(StringTable.ErrorPrefix() + ezText + StringTable.RetryErrorSuffix(), Body);
                                        }
                                    }
                                }
                                fileAttachment = null;
                            }
                        }
                    }
                    catch (Exception xLinkedResource)
                    {
                        string yLinkedResource = string.Format(StringTable.ExceptionFormat(), xLinkedResource);
                        LogMigrationError(StringTable.InlineErrorPrefix() + yLinkedResource, Body);
                    }

                    try
                    {
                        // Uploads resources from each alternate view the same way. Resources
                        // appearing in both the body and a view are posted once for each place
                        // they appear.
                        if (Mail.AlternateViews.Count > 0)
                            foreach (Aspose.Email.AlternateView altview in Mail.AlternateViews)
                            {
                                if (altview.LinkedResources.Count > 0)
                                {
                                    Aspose.Email.LinkedResourceCollection lrc = altview.LinkedResources;
                                    foreach (Aspose.Email.LinkedResource lr in lrc)
                                    {
                                        byte[] contentBytes = null;
                                        Stream LRStr = lr.ContentStream;

                                        LRStr.Position = 0;
                                        // Unlike the body loop, the copy here is not guarded. A
                                        // read failure reaches the catch after this block and
                                        // skips all remaining views.
                                        using (var ms = new MemoryStream())
                                        {
                                            LRStr.CopyTo(ms);
                                            contentBytes = ms.ToArray();
                                        }

                                        // Uses the same file-name inputs as body resources.
                                        string AttachmentName = BuildFileName(lr.ContentDisposition.FileName, lr.ContentType == null ? null : lr.ContentType.Name, lr.ContentId, lr.ContentType == null ? null : lr.ContentType.MediaType);

                                        // The same null ContentType or ContentDisposition case as
                                        // for body resources ends this loop through the outer
                                        // catch.
                                        Microsoft.Graph.Models.FileAttachment fileAttachment = new Microsoft.Graph.Models.FileAttachment
                                        {
                                            Name = AttachmentName,
                                            ContentId = lr.ContentId,
                                            ContentBytes = contentBytes,
                                            ContentType = lr.ContentType.MediaType,
                                            OdataType = StringTable.FileAttachmentODataType(),
                                            IsInline = lr.ContentDisposition.Inline,
                                            Size = (int)lr.ContentStream.Length,
                                            AdditionalData = new Dictionary<string, object>()
                                            {
                                                {StringTable.InlineMarker(), StringTable.InlineMarker()},
                                                {StringTable.MediaTypeKey(),lr.ContentType.MediaType }
                                            }
                                        };
                                        try
                                        {
                                            if (AdminModeCheckBox.Checked)
                                                await GraphClient.Users[Subject].MailFolders[FilePath].Messages[savedMessage.Id].Attachments.PostAsync(fileAttachment);
                                            else
                                                await GraphClient.Me.MailFolders[FilePath].Messages[savedMessage.Id].Attachments.PostAsync(fileAttachment);
                                        }
                                        catch (System.Exception x)
                                        {

                                            string sMsg = string.Format(StringTable.ExceptionFormat(), x);
                                            LogMigrationError(StringTable.InlineErrorPrefix() + sMsg, Body);
                                            // Authentication-text detection and recovery match the
                                            // body-resource path. Only the log message used on a
                                            // failed admin refresh differs.
                                            if (x.Message.IndexOf(StringTable.AuthErrorText1(), 0) != -1 || x.Message.IndexOf(StringTable.AuthErrorText2(), 0) != -1 || x.Message.IndexOf(StringTable.AuthErrorText3(), 0) != -1 || x.Message.IndexOf(StringTable.AuthErrorText4(), 0) != -1 || x.Message.IndexOf(StringTable.AuthErrorText5(), 0) != -1 || x.Message.IndexOf(StringTable.AuthErrorText6(), 0) != -1 || x.Message.IndexOf(StringTable.AuthErrorText7(), 0) != -1)
                                            {
                                                if (AdminModeCheckBox.Checked)
                                                {
                                                    if (RefreshAdminTargetTok() == false)
                                                    {
                                                        LogMigrationError(StringTable.AdminRefreshFailedView(), Body);
                                                        // Returns null after the message and possibly some
                                                        // resources were already created.
                                                        return null;
                                                    }
                                                }
                                                else
                                                {
                                                    LogOnToClient(Recipient);
                                                    Constants.clientTarget.ResourceId = Recipient;
                                                    Constants.clientTarget.ListFolders();
                                                    Constants.graphClientTarget = NewGraphClient(Constants.resultTarget.AccessToken);

                                                    GraphClient = Constants.graphClientTarget;
                                                }

                                                // Single retry for this view resource. Its failure
                                                // is logged, and the next resource is tried.
                                                try
                                                {
                                                    if (AdminModeCheckBox.Checked)
                                                        await GraphClient.Users[Subject].MailFolders[FilePath].Messages[savedMessage.Id].Attachments.PostAsync(fileAttachment);
                                                    else
                                                        await GraphClient.Me.MailFolders[FilePath].Messages[savedMessage.Id].Attachments.PostAsync(fileAttachment);
                                                }
                                                catch (System.Exception xx)
                                                {
                                                    string ezText = string.Format(Constants.ErrorTextFormat, xx);
                                                    LogMigrationError(StringTable.ErrorPrefix() + ezText + StringTable.RetryErrorSuffix(), Body);
                                                }
                                            }
                                        }
                                        fileAttachment = null;
                                    }
                                }
                            }
                    }
                    catch (Exception xAlternateView)
                    {
                        string yAltView = string.Format(StringTable.ExceptionFormat(), xAlternateView);
                        LogMigrationError(StringTable.InlineErrorPrefix() + yAltView, Body);
                    }
                }

                // Returns the created message even when some linked resources or large attachments
                // failed. Those failures only show up through LogMigrationError.
                return savedMessage;
            }
            catch (System.Exception xMsgXfer)
            {
                // Catches anything not handled inside, such as Mail being null or an Attachments
                // read failing, and logs it with the unexpected-error suffix.
                string eText = string.Format(StringTable.ExceptionFormat(), xMsgXfer);
                LogMigrationError(StringTable.ErrorPrefix() + eText + StringTable.UnexpectedErrorSuffix(), Body);
                // Only exceptions that IsFatalException accepts are rethrown. All others fall
                // through to the null return.
                if (frmMainControl.IsFatalException(xMsgXfer))
                    throw;
            }

            // Reached only when the outer catch handled an exception without rethrowing it.
            return null;
        }
	}
}
