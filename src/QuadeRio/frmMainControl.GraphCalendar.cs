/*
 * Creates calendar events and their attachments in a target mailbox through Microsoft Graph,
 * retrying each call once after a token refresh. When AdminModeCheckBox is checked, requests go to
 * Users[ownerAccount]; otherwise they go to the signed-in user through Me. Both Graph methods log
 * through LogMigrationError, then look for known error markers in the exception text. On a match
 * they call a refresh method and repeat the same posts on Constants.graphClientTarget.
 * GetAccessToken separately gets an app-only token, with one retry after a client-secret refresh.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing.Printing;

using Microsoft.Win32;
using App.Strings;

using Aspose.Email.Mapi;
using Aspose.Email;

using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Identity.Client;
using Microsoft.Kiota.Abstractions;
using sharpX= Microsoft.Graph;

using System.Threading.Tasks;
using Microsoft.Graph.Drives.Item.Items.Item.CreateUploadSession;
using MailBee;
using MailBee.Mime;
namespace QuadeRio
{
    public partial class frmMainControl : Form
    {



        private  async Task<AuthenticationResult> GetAccessToken(string tenant)
        {
            try
            {
                // ConfigureAwait(false) lets the token call finish without returning to the form's
                // UI thread.
                return await BuildConfidentialClient(tenant).AcquireTokenForClient(Constants.scopes).ExecuteAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // The exception is rethrown unless it is transient and the client-secret refresh
                // reports success. Only then does control fall through to the second attempt
                // below.
                if (!IsTransientError(ex) || !TryRefreshClientSecret())
                {
                    throw;
                }
            }

            // Exceptions from this second attempt are not caught, so they reach the caller.
            return await BuildConfidentialClient(tenant).AcquireTokenForClient(Constants.scopes).ExecuteAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the attachment from the last successful post, or null if the event has no
        /// attachments, nothing was posted, or a token refresh fails.
        /// </summary>
        private async Task<Microsoft.Graph.Models.Attachment> GraphAttachCalendar(MapiCalendar ici, string CallerID, string ownerAccount, string UniqueID, string organizerAccount)
        {
            Microsoft.Graph.Models.Attachment attachment = null;
            // Every MAPI attachment is converted before anything is posted, so a conversion error
            // means no attachment is sent.
            List<Microsoft.Graph.Models.Attachment> attachments = new List<Microsoft.Graph.Models.Attachment>();
            try
            {
                foreach (MapiAttachment attach in ici.Attachments)
                {
                    // Every attachment gets the same Constants.AttachmentContentType, whatever its
                    // file type.
                    Microsoft.Graph.Models.FileAttachment f = new Microsoft.Graph.Models.FileAttachment
                    {
                        Name = attach.DisplayName,
                        ContentBytes = attach.BinaryData,
                        ContentType = Constants.AttachmentContentType,
                    };
                    attachments.Add(f);
                }

                // The admin-mode check is made once, before the loop, so all attachments go to the
                // same endpoint.
                if (AdminModeCheckBox.Checked)
                {
                    foreach (var targetFolderInfo in attachments)
                    {
                        // Each post overwrites attachment, so only the last result is kept.
                        attachment = await Constants.graphClientTarget.Users[ownerAccount].Events[UniqueID].Attachments.PostAsync(targetFolderInfo);
                    }
                }
                else
                {
                    foreach (var targetFolderInfo in attachments)
                    {
                        attachment = await Constants.graphClientTarget.Me.Events[UniqueID].Attachments.PostAsync(targetFolderInfo);
                    }
                }

            }
            catch (Exception e)
            {
                // The matches below look at the full formatted exception text, not just its
                // message.
                String errorHandled = String.Format(Constants.ErrorTextFormat, e);

                LogMigrationError(StringTable.ErrorPrefix() + errorHandled, CallerID);

                // Other errors fall through and return whatever attachment held when the exception
                // was thrown.
                if (errorHandled.IndexOf("ErrorItemNotFound", 0) != -1 ||
                    errorHandled.IndexOf("ErrorInvalidIdMalformed", 0) != -1 ||
                    errorHandled.IndexOf("The specified object was not found in the store.", 0) != -1 ||
                    errorHandled.IndexOf("UnAuthorized", 0) != -1 ||
                    errorHandled.IndexOf("Unauthorized", 0) != -1 ||
                    errorHandled.IndexOf("FormatException--Unrecognizable encoded EntryId format", 0) != -1 ||
                    errorHandled.IndexOf("ApiError      ", 0) != -1)
                {

                    if (AdminModeCheckBox.Checked == true)
                    {
                        bool adminTargGooSuccess = this.RefreshAdminTargetTok();
                        if (!adminTargGooSuccess)
                        {
                            LogMigrationError(StringTable.CreateEventTokenRefreshFailed(), CallerID);
                            return null;
                        }
                    }
                    else
                    {
                        // In non-admin mode the token is refreshed with organizerAccount, not
                        // ownerAccount.
                        if (this.RefreshOTar(organizerAccount) == false)
                        {
                            LogMigrationError(StringTable.CreateEventTokenRefreshFailed(), CallerID);
                            return null;
                        }
                    }

                    try
                    {
                        if (AdminModeCheckBox.Checked)
                        {
                            // The retry posts the whole list again, starting from the first
                            // attachment.
                            foreach (var targetFolderInfo in attachments)
                            {
                                attachment = await Constants.graphClientTarget.Users[ownerAccount].Events[UniqueID].Attachments.PostAsync(targetFolderInfo);
                            }
                        }
                        else
                        {
                            foreach (var targetFolderInfo in attachments)
                            {
                                attachment = await Constants.graphClientTarget.Me.Events[UniqueID].Attachments.PostAsync(targetFolderInfo);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // If the retry fails, the error is only logged, and the method returns the
                        // attachment from the last successful post.
                        String errorHandled2 = String.Format(Constants.ErrorTextFormat, ex);
                        LogMigrationError(StringTable.ErrorPrefix() + errorHandled2, CallerID);
                    }
                }
            }
            return attachment;
        }

        /// <summary>
        /// On success, c is replaced by the event that Graph returns.
        /// </summary>
        private async Task<Event> GraphCreateCalendarEvent(Event c, string CallerID, string ownerAccount, string UniqueID)
        {
            try
            {
                if (AdminModeCheckBox.Checked)
                {
                    // UniqueID is not sent to Graph here; it appears only in the log lines.
                    c = await Constants.graphClientTarget.Users[ownerAccount].Events.PostAsync(c);                    
                }
                else
                {
                    c = await Constants.graphClientTarget.Me.Events.PostAsync(c);                  
                }
            }
            catch (Exception e)
            {
                // This uses StringTable.ExceptionFormat, while the attachment method uses
                // Constants.ErrorTextFormat.
                String errorHandled = String.Format(StringTable.ExceptionFormat(),e);

                // The " ~ " suffix ties each logged failure to the event's UniqueID.
                LogMigrationError(StringTable.ErrorPrefix() + errorHandled+" ~ "+UniqueID, CallerID);

                // Only these authentication markers cause a refresh and retry. Any other error
                // returns the unchanged input event, not null.
                if (errorHandled.IndexOf("Authentication_MissingOrMalformed", 0) != -1 ||
                    errorHandled.IndexOf("Status_Code: 401", 0) != -1 ||
                    errorHandled.IndexOf(Constants.INAUTHORIZATION, 0) != -1 ||
                 errorHandled.IndexOf("Authentication_InsufficientClaims", 0) != -1)
                {

                    // A null return here means the token refresh failed, which callers can tell
                    // apart from a posting failure.
                    if (AdminModeCheckBox.Checked == true)
                    {
                        bool adminTargGooSuccess = this.RefreshAdminTargetTok();
                        if (!adminTargGooSuccess)
                        {
                            LogMigrationError(StringTable.CreateEventTokenRefreshFailed(), CallerID);
                            return null;
                        }
                    }
                    else
                    {
                        // Unlike the attachment method, the non-admin refresh here uses
                        // ownerAccount.
                        if (this.RefreshOTar(ownerAccount) == false)
                        {
                            LogMigrationError(StringTable.CreateEventTokenRefreshFailed(), CallerID);
                            return null;
                        }
                    }

                    try
                    {
                        if (AdminModeCheckBox.Checked)
                        {
                            c = await Constants.graphClientTarget.Users[ownerAccount].Events.PostAsync(c);
                        }
                        else
                        {
                            c = await Constants.graphClientTarget.Me.Events.PostAsync(c);
                        }
                        

                    }
                    catch (Exception ex)
                    {
                        // If the retry fails, the error is logged and c is still the original
                        // unsent event.
                        String errorHandled2 = String.Format(StringTable.ExceptionFormat(),ex);
                        LogMigrationError(StringTable.ErrorPrefix() + errorHandled2+" ~ "+UniqueID, CallerID);
                    }
                }
            }
            // Callers get one of three results: the created event on success, null after a failed
            // refresh, or the original input after any other failure.
            return c;
        }
    }
}
