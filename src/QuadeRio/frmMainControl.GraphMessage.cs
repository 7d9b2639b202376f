/*
 * Converts one parsed Aspose.Email message into a Microsoft Graph Message and posts it into a
 * mailbox folder, then uploads the message's linked resources as inline attachments on the created
 * item. Each part of the source mail (body, recipient lists, date parts, attachments, sender) is
 * read in its own try block, so a failure in one part is logged through LogMigrationError under
 * userId3 and the rest is still built. Attachments above a size limit are queued and handed to
 * ExportMessages with the new item's id instead of being sent in the create request. When a Graph
 * post fails with a recognized authentication message, the code refreshes the token or client and
 * retries once, and a rebuilt client is stored in Constants.graphClientTarget.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using App.Strings;
using Microsoft.Graph;
using Microsoft.Graph.Models;

namespace QuadeRio
{
    public partial class frmMainControl : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns the created Graph message, or null when building or posting fails, when an admin
        /// token refresh fails, or when a non-fatal exception escapes. The mailbox path is chosen
        /// by AdminModeCheckBox, with target as the user key; isAdmin only sets IsRead, and
        /// logContext is used only when logging on again.
        /// </summary>
        private async Task<Message> CreateGraphMessageAsync(string subject, Aspose.Email.MailMessage mail, bool isAdmin, GraphServiceClient graphClient, string userId3, string target, string logContext)
        {
            // From here on subject holds the folder id returned by GetTargetFolderId and serves
            // only as the MailFolders key in every Graph path; the message's own subject is taken
            // from mail.Subject.
            subject = GetTargetFolderId(subject);
            // tenantId and userEmail are not used while building the message; they are only
            // forwarded to ExportMessages together with the queued large attachments.
            string tenantId = GetTargetName();
            string userEmail = CurrentFilePath;
            // Set when the mail or any of its alternate views carries linked resources; it gates
            // the second phase, which uploads those resources after the item exists.
            bool hasAttachments = false;
            try
            {
                string content = string.Empty;
                // Html is the default, so a body type other than the three checked below leaves
                // empty content sent as HTML.
                BodyType bodyType = BodyType.Html;
                try
                {
                    // RTF bodies are sent as their plain Body text with BodyType.Text, the same as
                    // plain text; only HTML bodies use HtmlBody.
                    if (mail.BodyType == Aspose.Email.Mapi.BodyContentType.PlainText)
                    {
                        content = mail.Body;
                        bodyType = BodyType.Text;
                    }
                    else if (mail.BodyType == Aspose.Email.Mapi.BodyContentType.Html)
                    {
                        content = mail.HtmlBody;
                        bodyType = BodyType.Html;
                    }
                    else if (mail.BodyType == Aspose.Email.Mapi.BodyContentType.Rtf)
                    {
                        content = mail.Body;
                        bodyType = BodyType.Text;
                    }
                }
                catch (Exception ex)
                {
                    // A body error is logged and the message is still built, with whatever content
                    // had been set before the exception.
                    string text = string.Format(Constants.ErrorTextFormat, ex);
                    LogMigrationError(StringTable.ErrorPrefix() + text + StringTable.BodyErrorSuffix(), userId3);
                }

                // Each recipient list is filled in its own try block, so a bad address stops only
                // that list: entries added before the exception stay, and later ones are dropped.
                // AddRecipient converts each Aspose address and appends it.
                List<Recipient> toRecipients = new List<Recipient>();
                try
                {
                    foreach (Aspose.Email.MailAddress address in mail.To)
                        AddRecipient(toRecipients, address);
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.ExceptionFormat(), ex);
                    LogMigrationError(StringTable.ErrorPrefix() + text + StringTable.ToErrorSuffix(), userId3);
                }

                List<Recipient> ccRecipients = new List<Recipient>();
                try
                {
                    foreach (Aspose.Email.MailAddress address in mail.CC)
                        AddRecipient(ccRecipients, address);
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.ExceptionFormat(), ex);
                    LogMigrationError(StringTable.ErrorPrefix() + text + StringTable.CcErrorSuffix(), userId3);
                }

                List<Recipient> bccRecipients = new List<Recipient>();
                try
                {
                    foreach (Aspose.Email.MailAddress address in mail.Bcc)
                        AddRecipient(bccRecipients, address);
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.ExceptionFormat(), ex);
                    LogMigrationError(StringTable.ErrorPrefix() + text + StringTable.BccErrorSuffix(), userId3);
                }

                // The Reply-To list is mapped the same way into the Graph ReplyTo field.
                List<Recipient> replyTo = new List<Recipient>();
                try
                {
                    foreach (Aspose.Email.MailAddress address in mail.ReplyToList)
                        AddRecipient(replyTo, address);
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.ExceptionFormat(), ex);
                    LogMigrationError(StringTable.ErrorPrefix() + text + StringTable.ReplyToErrorSuffix(), userId3);
                }

                // Month, day, hour, minute and second are each converted to text, and a
                // single-digit value such as 7 gets StringTable.ZeroPad() put in front, while 12
                // is used as is. On an exception the part falls back to
                // StringTable.CachedString865().
                string month = string.Empty;
                try
                {
                    month = mail.Date.Month.ToString();
                    if (month.Length == 1)
                        month = StringTable.ZeroPad() + month;
                    if (month.Length == 0)
                        month = StringTable.CachedString865();
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.ExceptionFormat(), ex);
                    LogMigrationError(StringTable.ErrorPrefix() + text + StringTable.MonthErrorSuffix(), userId3);
                    month = StringTable.CachedString865();
                }

                string day = string.Empty;
                try
                {
                    day = mail.Date.Day.ToString();
                    if (day.Length == 1)
                        day = StringTable.ZeroPad() + day;
                    if (day.Length == 0)
                        day = StringTable.CachedString865();
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.ExceptionFormat(), ex);
                    LogMigrationError(StringTable.ErrorPrefix() + text + StringTable.DayErrorSuffix(), userId3);
                    day = StringTable.CachedString865();
                }

                string hour = string.Empty;
                try
                {
                    hour = mail.Date.Hour.ToString();
                    if (hour.Length == 1)
                        hour = StringTable.ZeroPad() + hour;
                    if (hour.Length == 0)
                        hour = StringTable.CachedString865();
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.ExceptionFormat(), ex);
                    LogMigrationError(StringTable.ErrorPrefix() + text + StringTable.HourErrorSuffix(), userId3);
                    hour = StringTable.CachedString865();
                }

                string minute = string.Empty;
                try
                {
                    minute = mail.Date.Minute.ToString();
                    if (minute.Length == 1)
                        minute = StringTable.ZeroPad() + minute;
                    if (minute.Length == 0)
                        minute = StringTable.CachedString865();
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.ExceptionFormat(), ex);
                    LogMigrationError(StringTable.ErrorPrefix() + text + StringTable.MinuteErrorSuffix(), userId3);
                    minute = StringTable.CachedString865();
                }

                // Unlike the other parts, a failure here only logs, so second stays empty in the
                // composed date.
                string second = string.Empty;
                try
                {
                    second = mail.Date.Second.ToString();
                    if (second.Length == 1)
                        second = StringTable.ZeroPad() + second;
                    if (second.Length == 0)
                        second = StringTable.CachedString865();
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.ExceptionFormat(), ex);
                    LogMigrationError(StringTable.ErrorPrefix() + text + StringTable.SecondErrorSuffix(), userId3);
                }

                // The year is not padded. The parts are joined as year, DateSeparator, month,
                // DateSeparator, day, CachedString866, hour, LoadText582, minute, LoadText582,
                // second, and the result becomes both the submit and the delivery time property
                // below. With month 3, day 9, hour 14, minute 5 and second 40, the month, day and
                // minute get the pad prefix, while 14 and 40 are used unchanged.
                string messageDate = string.Concat(new string[]
                {
                    mail.Date.Year.ToString(),
                    StringTable.DateSeparator(),
                    month,
                    StringTable.DateSeparator(),
                    day,
                    StringTable.CachedString866(),
                    hour,
                    StringTable.LoadText582(),
                    minute,
                    StringTable.LoadText582(),
                    second
                });

                // hasFiles becomes HasAttachments on the created message; it is true whenever the
                // source mail lists any attachment, even if every one of them ends up in the
                // large-attachment queue.
                bool hasFiles = false;
                // This count is read outside the inner try blocks, so an exception here falls to
                // the outer catch and the method returns null.
                int attachmentCount = mail.Attachments.Count;
                if (attachmentCount > 0)
                    hasFiles = true;
                // attachments are sent inside the create request; attachmentQueue holds the large
                // ones, which are passed to ExportMessages once the item id is known.
                List<Attachment> attachments = new List<Attachment>();
                List<AttachmentEntry> attachmentQueue = new List<AttachmentEntry>();
                try
                {
                    if (attachmentCount > 0)
                    {
                        foreach (Aspose.Email.Attachment attachment in mail.Attachments)
                        {
                            // The stream is rewound before copying, so content that was already
                            // read elsewhere is still copied from its first byte.
                            Stream stream = attachment.ContentStream;
                            stream.Position = 0L;
                            byte[] bytes = null;
                            // BuildFileName receives the attachment name, the disposition file
                            // name, the content id and the media type; a null disposition or
                            // content type is passed on as null.
                            string fileName = BuildFileName(attachment.Name,
                                attachment.ContentDisposition == null ? null : attachment.ContentDisposition.FileName,
                                attachment.ContentId,
                                attachment.ContentType == null ? null : attachment.ContentType.MediaType);
                            // When the media type contains StringTable.ExtensionMediaType() and
                            // the name does not already carry StringTable.DefaultExtension()
                            // within its last four characters, that extension is appended.
                            if (attachment.ContentType != null && attachment.ContentType.MediaType.IndexOf(StringTable.ExtensionMediaType()) != -1
                                && fileName.IndexOf(StringTable.DefaultExtension(), fileName.Length - 4) == -1)
                                fileName += StringTable.DefaultExtension();
                            string odataType = StringTable.FileAttachmentODataType();
                            using (MemoryStream memoryStream = new MemoryStream())
                            {
                                stream.CopyTo(memoryStream);
                                bytes = memoryStream.ToArray();
                            }
                            // 3145728 is 3 × 1024 × 1024 bytes. A 4,000,000-byte file is queued
                            // with its name, media type, inline flag, content id and bytes; a
                            // 2,000,000-byte file is embedded as a FileAttachment.
                            if (bytes != null && bytes.Length > 3145728)
                            {
                                attachmentQueue.Add(new AttachmentEntry(fileName, attachment.ContentType == null ? null : attachment.ContentType.MediaType, attachment.ContentDisposition != null && attachment.ContentDisposition.Inline, attachment.ContentId, bytes));
                            }
                            else
                            {
                                // Size comes from the attachment stream's Length, cast to int, not
                                // from the length of the copied byte array.
                                attachments.Add(new FileAttachment
                                {
                                    Name = fileName,
                                    ContentId = attachment.ContentId,
                                    ContentBytes = bytes,
                                    ContentType = attachment.ContentType == null ? null : attachment.ContentType.MediaType,
                                    OdataType = odataType,
                                    IsInline = attachment.ContentDisposition != null && attachment.ContentDisposition.Inline,
                                    Size = (int)attachment.ContentStream.Length
                                });
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception stops the loop, so attachments processed before it stay in
                    // whichever list they went to, and the rest are skipped.
                    string text = string.Format(StringTable.ExceptionFormat(), ex);
                    LogMigrationError(StringTable.ErrorPrefix() + text + StringTable.AttachmentsErrorSuffix(), userId3);
                }

                try
                {
                    // Only a count check happens here; the linked resources are read and uploaded
                    // after the message has been created.
                    if (mail.LinkedResources.Count > 0)
                        hasAttachments = true;
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.ExceptionFormat(), ex);
                    LogMigrationError(StringTable.ErrorPrefix() + text + StringTable.LinkedResourcesErrorSuffix(), userId3);
                }

                try
                {
                    // Linked resources belonging to any alternate view also set the flag, so
                    // resources of either kind trigger the second phase.
                    if (mail.AlternateViews.Count > 0)
                    {
                        foreach (Aspose.Email.AlternateView view in mail.AlternateViews)
                        {
                            if (view.LinkedResources.Count > 0)
                                hasAttachments = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.ExceptionFormat(), ex);
                    LogMigrationError(StringTable.ErrorPrefix() + text + StringTable.AlternateViewsErrorSuffix(), userId3);
                }

                try
                {
                    if (mail.Subject.IndexOf(StringTable.SubjectPrefixA(), 0) != -1)
                        mail.Subject.Remove(0, 4);
                    if (mail.Subject.IndexOf(StringTable.SubjectPrefixB(), 0) != -1)
                        mail.Subject.Remove(0, 4);
                    // The attachment list only ever grows from the source attachments, so this
                    // agrees with the count check above.
                    if (attachments.Count > 0)
                        hasFiles = true;
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.ExceptionFormat(), ex);
                    LogMigrationError(StringTable.ErrorPrefix() + text + StringTable.SubjectErrorSuffix(), userId3);
                }

                // Any exception while reading the sender is swallowed and leaves both fields
                // empty.
                string fromAddress = string.Empty;
                string fromName = string.Empty;
                try
                {
                    if (mail != null && mail.From != null)
                    {
                        if (mail.From.Address != null)
                            fromAddress = mail.From.Address.ToString().Trim();
                        if (mail.From.DisplayName != null)
                            fromName = mail.From.DisplayName;
                    }
                }
                catch
                {
                }
                // With no sender address, the subject is logged through LogInfo, and both Sender
                // and From are left null below.
                if (fromAddress.Length == 0)
                    LogInfo(mail == null ? string.Empty : mail.Subject);

                Message createdMessage = null;
                try
                {
                    // Body, recipients and attachments come from the lists built above; any of
                    // them may be empty if its section failed. IsRead mirrors isAdmin.
                    Message message = new Message
                    {
                        Subject = mail.Subject,
                        Body = new ItemBody { ContentType = bodyType, Content = content },
                        IsRead = isAdmin,
                        ToRecipients = toRecipients,
                        CcRecipients = ccRecipients,
                        BccRecipients = bccRecipients,
                        ReplyTo = replyTo
                    };
                    // Sender carries only the address, while From carries both the address and the
                    // display name.
                    message.Sender = fromAddress.Length != 0
                        ? new Recipient { EmailAddress = new EmailAddress { Address = fromAddress } }
                        : null;
                    message.From = fromAddress.Length != 0
                        ? new Recipient { EmailAddress = new EmailAddress { Address = fromAddress, Name = fromName } }
                        : null;
                    message.HasAttachments = hasFiles;
                    message.Attachments = attachments;
                    // Three legacy extended properties are set: a flags property with a fixed
                    // value from StringTable, and the submit and delivery time properties, both
                    // set to messageDate.
                    message.SingleValueExtendedProperties = new List<SingleValueLegacyExtendedProperty>
                    {
                        new SingleValueLegacyExtendedProperty { Id = StringTable.FlagsPropertyId(), Value = StringTable.FlagsPropertyValue() },
                        new SingleValueLegacyExtendedProperty { Id = StringTable.SubmitTimePropertyId(), Value = messageDate },
                        new SingleValueLegacyExtendedProperty { Id = StringTable.DeliveryTimePropertyId(), Value = messageDate }
                    };
                    createdMessage = message;
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.ExceptionFormat(), ex);
                    LogMigrationError(StringTable.ErrorPrefix() + text + StringTable.MessageErrorSuffix(), userId3);
                }

                Message messageDraft = null;
                // If building the message failed, no post is attempted and the method returns null
                // at the end.
                if (createdMessage != null)
                {
                    try
                    {
                        // Admin mode writes into the target user's mailbox through Users[target];
                        // otherwise the signed-in account's mailbox is used through Me. Both use
                        // subject as the folder key.
                        if (AdminModeCheckBox.Checked)
                            messageDraft = await graphClient.Users[target].MailFolders[subject].Messages.PostAsync(createdMessage);
                        else
                            messageDraft = await graphClient.Me.MailFolders[subject].Messages.PostAsync(createdMessage);
                    }
                    catch (Exception ex)
                    {
                        string text = string.Format(Constants.ErrorTextFormat, ex);
                        LogMigrationError(StringTable.ErrorPrefix() + text + StringTable.PostErrorSuffix(), userId3);
                        // The exception message is searched for seven StringTable texts. Only a
                        // match leads to a refresh and retry; any other post failure is logged,
                        // and messageDraft stays null, so the method returns null.
                        if (ex.Message.IndexOf(StringTable.AuthErrorText1(), 0) != -1
                            || ex.Message.IndexOf(StringTable.AuthErrorText2(), 0) != -1
                            || ex.Message.IndexOf(StringTable.AuthErrorText3(), 0) != -1
                            || ex.Message.IndexOf(StringTable.AuthErrorText4(), 0) != -1
                            || ex.Message.IndexOf(StringTable.AuthErrorText5(), 0) != -1
                            || ex.Message.IndexOf(StringTable.AuthErrorText6(), 0) != -1
                            || ex.Message.IndexOf(StringTable.AuthErrorText7(), 0) != -1)
                        {
                            // In admin mode a failed RefreshAdminTargetTok ends the method with
                            // null, and on success the same graphClient is reused. Otherwise the
                            // user is logged on again with logContext, Constants.clientTarget gets
                            // that resource id and lists its folders, and a new client is built
                            // from Constants.resultTarget.AccessToken. It replaces both the shared
                            // Constants.graphClientTarget and the local graphClient, so all later
                            // posts in this call use it.
                            if (AdminModeCheckBox.Checked)
                            {
                                if (!RefreshAdminTargetTok())
                                {
                                    LogMigrationError(StringTable.AdminRefreshFailedMessage(), userId3);
                                    return null;
                                }
                            }
                            else
                            {
                                LogOnToClient(logContext);
                                Constants.clientTarget.ResourceId = logContext;
                                Constants.clientTarget.ListFolders();
                                Constants.graphClientTarget = NewGraphClient(Constants.resultTarget.AccessToken);
                                graphClient = Constants.graphClientTarget;
                            }
                            // There is a single retry; if it fails too, the error is logged and
                            // messageDraft stays null.
                            try
                            {
                                if (AdminModeCheckBox.Checked)
                                    messageDraft = await graphClient.Users[target].MailFolders[subject].Messages.PostAsync(createdMessage);
                                else
                                    messageDraft = await graphClient.Me.MailFolders[subject].Messages.PostAsync(createdMessage);
                            }
                            catch (Exception retryEx)
                            {
                                string retryText = string.Format(Constants.ErrorTextFormat, retryEx);
                                LogMigrationError(StringTable.ErrorPrefix() + retryText + StringTable.RetryErrorSuffix(), userId3);
                            }
                        }
                    }
                }

                // Everything below needs the created item's id, so it runs only after a successful
                // post.
                if (messageDraft != null)
                {
                    // Large attachments are handed over before any inline resource is uploaded,
                    // even when the queue is empty.
                    ExportMessages(attachmentQueue, messageDraft.Id, target, mail, tenantId, userEmail);
                    if (hasAttachments)
                    {
                        try
                        {
                            // Each linked resource is copied to a byte array and posted as a
                            // separate attachment on the created message, under the same folder
                            // key.
                            if (mail.LinkedResources.Count > 0)
                            {
                                foreach (Aspose.Email.LinkedResource resource in mail.LinkedResources)
                                {
                                    Stream stream = resource.ContentStream;
                                    stream.Position = 0L;
                                    byte[] bytes = null;
                                    // A copy failure is logged, and the upload still goes ahead
                                    // with bytes left null.
                                    try
                                    {
                                        using (MemoryStream memoryStream = new MemoryStream())
                                        {
                                            stream.CopyTo(memoryStream);
                                            bytes = memoryStream.ToArray();
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string text = string.Format(StringTable.ExceptionFormat(), ex);
                                        LogMigrationError(StringTable.InlineErrorPrefix() + text, userId3);
                                    }
                                    // Here the name is built from the disposition file name, the
                                    // content type name, the content id and the media type.
                                    string fileName = BuildFileName(resource.ContentDisposition.FileName,
                                        resource.ContentType == null ? null : resource.ContentType.Name,
                                        resource.ContentId,
                                        resource.ContentType == null ? null : resource.ContentType.MediaType);
                                    // AdditionalData adds an entry whose key and value are both
                                    // StringTable.InlineMarker(), plus the media type under
                                    // StringTable.MediaTypeKey().
                                    FileAttachment fileAttachment = new FileAttachment
                                    {
                                        Name = fileName,
                                        ContentId = resource.ContentId,
                                        ContentBytes = bytes,
                                        ContentType = resource.ContentType.MediaType,
                                        OdataType = StringTable.FileAttachmentODataType(),
                                        IsInline = resource.ContentDisposition.Inline,
                                        Size = (int)resource.ContentStream.Length,
                                        AdditionalData = new Dictionary<string, object>
                                        {
                                            { StringTable.InlineMarker(), StringTable.InlineMarker() },
                                            { StringTable.MediaTypeKey(), resource.ContentType.MediaType }
                                        }
                                    };
                                    try
                                    {
                                        if (AdminModeCheckBox.Checked)
                                            await graphClient.Users[target].MailFolders[subject].Messages[messageDraft.Id].Attachments.PostAsync(fileAttachment);
                                        else
                                            await graphClient.Me.MailFolders[subject].Messages[messageDraft.Id].Attachments.PostAsync(fileAttachment);
                                    }
                                    catch (Exception ex)
                                    {
                                        string text = string.Format(StringTable.ExceptionFormat(), ex);
                                        LogMigrationError(StringTable.InlineErrorPrefix() + text, userId3);
                                        // This uses the same refresh and single retry as the
                                        // message post. In admin mode a failed refresh returns
                                        // null, even though the message itself was already created
                                        // in the folder.
                                        if (ex.Message.IndexOf(StringTable.AuthErrorText1(), 0) != -1
                                            || ex.Message.IndexOf(StringTable.AuthErrorText2(), 0) != -1
                                            || ex.Message.IndexOf(StringTable.AuthErrorText3(), 0) != -1
                                            || ex.Message.IndexOf(StringTable.AuthErrorText4(), 0) != -1
                                            || ex.Message.IndexOf(StringTable.AuthErrorText5(), 0) != -1
                                            || ex.Message.IndexOf(StringTable.AuthErrorText6(), 0) != -1
                                            || ex.Message.IndexOf(StringTable.AuthErrorText7(), 0) != -1)
                                        {
                                            if (AdminModeCheckBox.Checked)
                                            {
                                                if (!RefreshAdminTargetTok())
                                                {
                                                    LogMigrationError(StringTable.AdminRefreshFailedResource(), userId3);
                                                    return null;
                                                }
                                            }
                                            else
                                            {
                                                LogOnToClient(logContext);
                                                Constants.clientTarget.ResourceId = logContext;
                                                Constants.clientTarget.ListFolders();
                                                Constants.graphClientTarget = NewGraphClient(Constants.resultTarget.AccessToken);
                                                // The rebuilt client stays in graphClient for the
                                                // remaining resources and for the alternate-view
                                                // pass.
                                                graphClient = Constants.graphClientTarget;
                                            }
                                            try
                                            {
                                                if (AdminModeCheckBox.Checked)
                                                    await graphClient.Users[target].MailFolders[subject].Messages[messageDraft.Id].Attachments.PostAsync(fileAttachment);
                                                else
                                                    await graphClient.Me.MailFolders[subject].Messages[messageDraft.Id].Attachments.PostAsync(fileAttachment);
                                            }
                                            catch (Exception retryEx)
                                            {
                                                string retryText = string.Format(Constants.ErrorTextFormat, retryEx);
                                                LogMigrationError(StringTable.ErrorPrefix() + retryText + StringTable.RetryErrorSuffix(), userId3);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception outside the per-resource handling ends the loop over
                            // the mail's own resources; the alternate-view pass below still runs.
                            string text = string.Format(StringTable.ExceptionFormat(), ex);
                            LogMigrationError(StringTable.InlineErrorPrefix() + text, userId3);
                        }

                        // Resources of each alternate view are uploaded the same way, but the copy
                        // into bytes has no guard of its own, so a stream failure here ends this
                        // whole pass through the catch below.
                        try
                        {
                            if (mail.AlternateViews.Count > 0)
                            {
                                foreach (Aspose.Email.AlternateView view in mail.AlternateViews)
                                {
                                    // Views without linked resources are skipped.
                                    if (view.LinkedResources.Count <= 0)
                                        continue;
                                    foreach (Aspose.Email.LinkedResource resource in view.LinkedResources)
                                    {
                                        byte[] bytes = null;
                                        Stream stream = resource.ContentStream;
                                        stream.Position = 0L;
                                        using (MemoryStream memoryStream = new MemoryStream())
                                        {
                                            stream.CopyTo(memoryStream);
                                            bytes = memoryStream.ToArray();
                                        }
                                        string fileName = BuildFileName(resource.ContentDisposition.FileName,
                                            resource.ContentType == null ? null : resource.ContentType.Name,
                                            resource.ContentId,
                                            resource.ContentType == null ? null : resource.ContentType.MediaType);
                                        FileAttachment fileAttachment = new FileAttachment
                                        {
                                            Name = fileName,
                                            ContentId = resource.ContentId,
                                            ContentBytes = bytes,
                                            ContentType = resource.ContentType.MediaType,
                                            OdataType = StringTable.FileAttachmentODataType(),
                                            IsInline = resource.ContentDisposition.Inline,
                                            Size = (int)resource.ContentStream.Length,
                                            AdditionalData = new Dictionary<string, object>
                                            {
                                                { StringTable.InlineMarker(), StringTable.InlineMarker() },
                                                { StringTable.MediaTypeKey(), resource.ContentType.MediaType }
                                            }
                                        };
                                        try
                                        {
                                            if (AdminModeCheckBox.Checked)
                                                await graphClient.Users[target].MailFolders[subject].Messages[messageDraft.Id].Attachments.PostAsync(fileAttachment);
                                            else
                                                await graphClient.Me.MailFolders[subject].Messages[messageDraft.Id].Attachments.PostAsync(fileAttachment);
                                        }
                                        catch (Exception ex)
                                        {
                                            string text = string.Format(StringTable.ExceptionFormat(), ex);
                                            LogMigrationError(StringTable.InlineErrorPrefix() + text, userId3);
                                            // Same authentication check, refresh and single retry
                                            // as above, using graphClient as possibly already
                                            // replaced by an earlier refresh.
                                            if (ex.Message.IndexOf(StringTable.AuthErrorText1(), 0) != -1
                                                || ex.Message.IndexOf(StringTable.AuthErrorText2(), 0) != -1
                                                || ex.Message.IndexOf(StringTable.AuthErrorText3(), 0) != -1
                                                || ex.Message.IndexOf(StringTable.AuthErrorText4(), 0) != -1
                                                || ex.Message.IndexOf(StringTable.AuthErrorText5(), 0) != -1
                                                || ex.Message.IndexOf(StringTable.AuthErrorText6(), 0) != -1
                                                || ex.Message.IndexOf(StringTable.AuthErrorText7(), 0) != -1)
                                            {
                                                if (AdminModeCheckBox.Checked)
                                                {
                                                    if (!RefreshAdminTargetTok())
                                                    {
                                                        LogMigrationError(StringTable.AdminRefreshFailedView(), userId3);
                                                        return null;
                                                    }
                                                }
                                                else
                                                {
                                                    LogOnToClient(logContext);
                                                    Constants.clientTarget.ResourceId = logContext;
                                                    Constants.clientTarget.ListFolders();
                                                    Constants.graphClientTarget = NewGraphClient(Constants.resultTarget.AccessToken);
                                                    // The new client also carries over to the rest of
                                                    // this view's resources and to the later views.
                                                    graphClient = Constants.graphClientTarget;
                                                }
                                                try
                                                {
                                                    if (AdminModeCheckBox.Checked)
                                                        await graphClient.Users[target].MailFolders[subject].Messages[messageDraft.Id].Attachments.PostAsync(fileAttachment);
                                                    else
                                                        await graphClient.Me.MailFolders[subject].Messages[messageDraft.Id].Attachments.PostAsync(fileAttachment);
                                                }
                                                catch (Exception retryEx)
                                                {
                                                    string retryText = string.Format(Constants.ErrorTextFormat, retryEx);
                                                    LogMigrationError(StringTable.ErrorPrefix() + retryText + StringTable.RetryErrorSuffix(), userId3);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            string text = string.Format(StringTable.ExceptionFormat(), ex);
                            LogMigrationError(StringTable.InlineErrorPrefix() + text, userId3);
                        }
                    }
                }
                // The draft is returned even when some inline uploads failed; those failures are
                // only logged.
                return messageDraft;
            }
            catch (Exception ex)
            {
                // Exceptions that escape the inner blocks are logged. IsFatalException decides
                // whether to rethrow with the original stack; otherwise the method falls through
                // and returns null.
                string text = string.Format(StringTable.ExceptionFormat(), ex);
                LogMigrationError(StringTable.ErrorPrefix() + text + StringTable.UnexpectedErrorSuffix(), userId3);
                if (IsFatalException(ex))
                    throw;
            }
            return null;
        }
    }
}
