/*
 * Creates a calendar event through Microsoft Graph and then PATCHes three single-value extended
 * properties onto it, written as an async state machine struct that is driven by hand. The file
 * also declares the fields of a second machine, which completes with a Graph Message built from an
 * Aspose.Email mail. MoveNext calls Run, and Run moves through four phases: create, retry the
 * create, patch, and retry the patch. AwaitRequest either sends a request through SendRequest or
 * picks up a parked awaiter, and it records in State which await is pending. Fields such as
 * CreatedEvent and PendingEvent carry data across suspensions. MoveNext clears them once the task
 * completes.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using App.Strings;

namespace QuadeRio
{
    public partial class frmMainControl : Form
    {
        private partial struct CreateEventStateMachine : IAsyncStateMachine
        {
            /// <summary>
            /// Run returning false means the machine has parked on an awaiter, so the builder is
            /// left incomplete and the next MoveNext call resumes from State. Any exception that
            /// escapes Run faults the task.
            /// </summary>
            void IAsyncStateMachine.MoveNext()
            {
                Event result;
                try
                {
                    if (!Run(out result))
                    {
                        return;
                    }
                }
                catch (System.Exception ex)
                {
                    // State -2 marks the machine finished, and the event references are released
                    // once the task has its outcome.
                    State = -2;
                    CreatedEvent = null;
                    PendingEvent = null;
                    Builder.SetException(ex);
                    return;
                }
                State = -2;
                CreatedEvent = null;
                PendingEvent = null;
                Builder.SetResult(result);
            }

            /// <summary>
            /// Returns true when finished, with result set, and false when suspended. The states
            /// come in pairs: 0/1 for the create, 2/3 for the retry create, 4/5 for the patch and
            /// 6/7 for the retry patch. The even state of each pair is used in admin mode. The
            /// result is null when no event could be created.
            /// </summary>
            private bool Run(out Event result)
            {
                result = null;
                int state = State;
                frmMainControl frmMainControl = Owner;
                // These flags let a resumed call skip the earlier phases and go straight back to
                // its pending await.
                bool resumeRetryCreate = state == 2 || state == 3;
                bool resumeUpdate = state == 4 || state == 5;
                bool resumeRetryUpdate = state == 6 || state == 7;
                // Any state outside 0..7, such as -1 on the first call, means a fresh start. The
                // calendar id is resolved only here, so resumed calls reuse the stored CalendarId.
                if (state < 0 || state > 7)
                {
                    CreatedEvent = null;
                    CalendarId = frmMainControl.ResolveCalendarId(CalendarId, EventId, Subject);
                    Stage = 0;
                }
                if (!resumeRetryUpdate)
                {
                    if (!resumeUpdate)
                    {
                        bool retryCreate = resumeRetryCreate;
                        if (!resumeRetryCreate)
                        {
                            try
                            {
                                Event created;
                                if (!AwaitRequest(ref state, 0, false, out created))
                                {
                                    return false;
                                }
                                CreatedEvent = created;
                            }
                            catch (System.Exception ex)
                            {
                                Failure = ex;
                                // Stage 1 marks that the first POST failed, and the handling below
                                // reads the exception back from Failure.
                                Stage = 1;
                            }
                            if (Stage == 1)
                            {
                                System.Exception ex3 = (System.Exception)Failure;
                                string text = string.Format(Constants.ErrorTextFormat, ex3);
                                frmMainControl.LogMigrationError(StringTable.ErrorPrefix() + text + StringTable.CreateEventFailedSuffix(), LogContext);
                                // Only an auth failure leads to a second POST, and only after a
                                // successful token refresh. Any other error leaves CreatedEvent
                                // null, so the null check below ends the run with a null result.
                                if (IsAuthError(text))
                                {
                                    if (!RefreshToken(frmMainControl))
                                    {
                                        frmMainControl.LogMigrationError(StringTable.CreateEventTokenRefreshFailed(), LogContext);
                                        // Returning true with result still null completes the task
                                        // with null instead of faulting it.
                                        return true;
                                    }
                                    retryCreate = true;
                                }
                            }
                        }
                        // The code comes here straight away when it resumes in state 2 or 3.
                        if (retryCreate)
                        {
                            try
                            {
                                Event created;
                                if (!AwaitRequest(ref state, 2, false, out created))
                                {
                                    return false;
                                }
                                CreatedEvent = created;
                            }
                            catch (System.Exception ex2)
                            {
                                // A failed retry is only logged. CreatedEvent stays null, so the
                                // run ends with a null result.
                                string text2 = string.Format(Constants.ErrorTextFormat, ex2);
                                frmMainControl.LogMigrationError(StringTable.ErrorPrefix() + text2 + StringTable.CreateEventRetryFailedSuffix(), LogContext);
                            }
                        }
                        Failure = null;
                        PendingEvent = null;
                    }
                    System.Exception updateError = null;
                    try
                    {
                        if (!resumeUpdate)
                        {
                            // With no event there is nothing to patch, and result is still null at
                            // this point.
                            if (CreatedEvent == null)
                            {
                                return true;
                            }
                            // The patch body holds only the three extended properties, taken from
                            // the organizer of EventToCreate. If Organizer or its EmailAddress is
                            // null, the throw is caught below and the created event is returned.
                            Event event3 = new Event
                            {
                                SingleValueExtendedProperties = new List<SingleValueLegacyExtendedProperty>
                                {
                                    new SingleValueLegacyExtendedProperty
                                    {
                                        Id = StringTable.OrganizerNamePropertyId(),
                                        Value = EventToCreate.Organizer.EmailAddress.Name
                                    },
                                    new SingleValueLegacyExtendedProperty
                                    {
                                        Id = StringTable.MigrationMarkerPropertyId(),
                                        Value = StringTable.LoadText627()
                                    },
                                    new SingleValueLegacyExtendedProperty
                                    {
                                        Id = StringTable.OrganizerAddressPropertyId(),
                                        Value = EventToCreate.Organizer.EmailAddress.Address
                                    }
                                }
                            };
                            // PendingEvent is stored in a field so that the first PATCH and the
                            // retry PATCH can both send it, even across a suspension.
                            PendingEvent = event3;
                        }
                        Event updated;
                        if (!AwaitRequest(ref state, 4, true, out updated))
                        {
                            return false;
                        }
                        result = updated;
                        return true;
                    }
                    catch (System.Exception ex4)
                    {
                        updateError = ex4;
                    }
                    string text3 = string.Format(Constants.ErrorTextFormat, updateError);
                    frmMainControl.LogMigrationError(StringTable.ErrorPrefix() + text3 + StringTable.UpdateEventFailedSuffix(), LogContext);
                    // The event already exists at this point, so a failed patch yields the created
                    // event. Auth failures get one token refresh and one more PATCH.
                    result = CreatedEvent;
                    if (!IsAuthError(text3))
                    {
                        return true;
                    }
                    if (!RefreshToken(frmMainControl))
                    {
                        frmMainControl.LogMigrationError(StringTable.UpdateEventTokenRefreshFailed(), LogContext);
                        return true;
                    }
                }
                // The code comes here after a successful token refresh, or when it resumes in
                // state 6 or 7. A second failure is logged, and the created but unpatched event is
                // returned.
                try
                {
                    Event updated;
                    if (!AwaitRequest(ref state, 6, true, out updated))
                    {
                        return false;
                    }
                    result = updated;
                    return true;
                }
                catch (System.Exception ex6)
                {
                    string text4 = string.Format(Constants.ErrorTextFormat, ex6);
                    frmMainControl.LogMigrationError(StringTable.ErrorPrefix() + text4 + StringTable.UpdateEventRetryFailedSuffix(), LogContext);
                    result = CreatedEvent;
                }
                return true;
            }

            /// <summary>
            /// Returns true with the request's value, or false after scheduling a continuation. For
            /// example, with firstState 4 in non-admin mode, a pending PATCH stores state 5. The
            /// next call sees 5, which matches 4 or 5, so it takes the stored awaiter instead of
            /// sending again.
            /// </summary>
            private bool AwaitRequest(ref int state, int firstState, bool update, out Event value)
            {
                System.Runtime.CompilerServices.TaskAwaiter<Event> taskAwaiter;
                if (state == firstState || state == firstState + 1)
                {
                    taskAwaiter = Awaiter;
                    Awaiter = default(System.Runtime.CompilerServices.TaskAwaiter<Event>);
                    state = State = -1;
                }
                else
                {
                    // Admin mode is read each time a request is sent, not once per run.
                    bool admin = Owner.AdminModeCheckBox.Checked;
                    taskAwaiter = SendRequest(admin, update).GetAwaiter();
                    if (!taskAwaiter.IsCompleted)
                    {
                        state = State = admin ? firstState : firstState + 1;
                        Awaiter = taskAwaiter;
                        // This schedules MoveNext as the continuation. Returning false then
                        // unwinds Run and MoveNext without completing the task.
                        Builder.AwaitUnsafeOnCompleted(ref taskAwaiter, ref this);
                        value = null;
                        return false;
                    }
                }
                // GetResult rethrows a failed request's exception into the caller's catch block.
                value = taskAwaiter.GetResult();
                return true;
            }

            /// <summary>
            /// In admin mode the request goes through Users with EventId as the user segment, and
            /// otherwise through Me. A PATCH addresses CreatedEvent.Id and sends PendingEvent,
            /// while a POST sends EventToCreate.
            /// </summary>
            private System.Threading.Tasks.Task<Event> SendRequest(bool admin, bool update)
            {
                if (update)
                {
                    if (admin)
                    {
                        return Constants.graphClientTarget.Users[EventId].Calendars[CalendarId].Events[CreatedEvent.Id].PatchAsync(PendingEvent);
                    }
                    return Constants.graphClientTarget.Me.Calendars[CalendarId].Events[CreatedEvent.Id].PatchAsync(PendingEvent);
                }
                if (admin)
                {
                    return Constants.graphClientTarget.Users[EventId].Calendars[CalendarId].Events.PostAsync(EventToCreate);
                }
                return Constants.graphClientTarget.Me.Calendars[CalendarId].Events.PostAsync(EventToCreate);
            }

            /// <summary>
            /// Picks the token refresh that matches the current mode and returns whether it
            /// succeeded. A false result ends the run with no retry.
            /// </summary>
            private bool RefreshToken(frmMainControl frmMainControl)
            {
                if (frmMainControl.AdminModeCheckBox.Checked)
                {
                    return frmMainControl.RefreshAdminTargetTok();
                }
                return frmMainControl.RefreshOTar(Subject);
            }

            /// <summary>
            /// Checks the formatted exception text for any of seven marker substrings. A match on
            /// any single one counts as an auth failure.
            /// </summary>
            private static bool IsAuthError(string text)
            {
                return text.IndexOf(StringTable.AuthErrorMarker1(), 0) != -1 || text.IndexOf(StringTable.AuthErrorMarker2(), 0) != -1 || text.IndexOf(StringTable.AuthErrorMarker3(), 0) != -1 || text.IndexOf(StringTable.AuthErrorMarker4(), 0) != -1 || text.IndexOf(StringTable.AuthErrorMarker5(), 0) != -1 || text.IndexOf(StringTable.AuthErrorMarker6(), 0) != -1 || text.IndexOf(StringTable.AuthErrorMarker7(), 0) != -1;
            }

            [DebuggerHidden]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine ca)
            {
                // Passes the boxed machine on to the builder.
                Builder.SetStateMachine(ca);
            }
        }

        private partial struct BuildMessageStateMachine : IAsyncStateMachine
        {
            public int State;

            /// <summary>
            /// The task this machine completes yields a Graph Message.
            /// </summary>
            public AsyncTaskMethodBuilder<Microsoft.Graph.Models.Message> Builder;

            public string Subject;

            public frmMainControl Owner;

            public string UserId3;

            public bool IsAdmin;

            public Aspose.Email.MailMessage Mail;

            public GraphServiceClient GraphClient;

            public string Target;

            public string LogContext;

            private string tenantId;

            private string userEmail;

            private bool hasAttachments;

            private List<AttachmentEntry> attachmentQueue;

            private Microsoft.Graph.Models.Message createdMessage;

            private Microsoft.Graph.Models.Message messageDraft;

            private object caughtException;

            private int failureFlag;

            private System.Runtime.CompilerServices.TaskAwaiter<Microsoft.Graph.Models.Message> messageAwaiter;

            /// <summary>
            /// These enumerators are fields, not locals, so the position in a loop over the mail's
            /// linked resources or alternate views can survive a suspension of MoveNext.
            /// </summary>
            private IEnumerator<Aspose.Email.LinkedResource> linkedResourceEnumerator;

            private Microsoft.Graph.Models.FileAttachment fileAttachment;

            private System.Runtime.CompilerServices.TaskAwaiter<Microsoft.Graph.Models.Attachment> attachmentAwaiter;

            private IEnumerator<Aspose.Email.AlternateView> alternateViewEnumerator;
        }
    }
}
