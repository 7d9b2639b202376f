/*
 * Member methods of a Windows Forms form that track the selected source paths and export the
 * documents of a Notes view into individual files. ExportEntries walks a view navigator and calls
 * ExportEntryCore once per document. ExportEntryCore builds a length-bounded file name, then tries
 * each route in order until one writes a file: a preserved native object in pendingItem, a
 * calendar or contact conversion, the raw MIME body as .eml, and finally a text note describing
 * the item. The incremental store held in activeStore lets HandleAlreadyProcessed skip known items
 * and MarkDone record finished ones, and FinishRun closes that store and writes the run's summary
 * lines from the shared counters. Selection state lives in selectedPaths, which is always read and
 * replaced under syncLock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using App.Icons;
using App.Strings;

namespace QuadeRio
{
   public partial class frmMainControl:System.Windows.Forms.Form
{
// Opens the selected source in Explorer: a single existing file is shown with
// its own prefix, otherwise the folder of the selection is opened.
private void OpenLocation()
{
    // started records whether this call claimed isRunning, so the finally block only clears a flag
    // this call set itself; a call that returns because another one is running leaves the flag
    // alone.
    bool started = false;
    try
    {
        // Guard against re-entry: while one call is in progress, a second call returns at once.
        if (isRunning) return;
        isRunning = true;
        started = true;

        string target = string.Empty;
        System.Collections.Generic.List<string> snap;
        // The list is copied under syncLock so the rest of the method works on a snapshot while
        // AddPath or ResetSelection may change selectedPaths.
        lock (syncLock) { snap = new System.Collections.Generic.List<string>(selectedPaths); }

        if (snap.Count == 1)
        {
            // A single selected path is used trimmed; a null entry becomes empty and falls through
            // to the textbox below.
            target = snap[0] == null ? string.Empty : snap[0].Trim();
        }
        else if (snap.Count > 1)
        {
            // Several selected files: use the folder of the first one.
            try { target = Path.GetDirectoryName(snap[0]); } catch { }
            // GetDirectoryName returns null for a root path and throws on invalid characters; both
            // cases end as an empty target, which sends control to the textbox fallback.
            target = target == null ? string.Empty : target.Trim();
        }
        // With no usable selection, the text of notesTextBox becomes the target; if that is also
        // blank, nothing is opened.
        if (target.Length == 0)
            target = notesTextBox.Text == null ? string.Empty : notesTextBox.Text.Trim();   // folder mode
        if (target.Length == 0)
            return;

        // For an existing file, explorer receives the StringTable.BZ() prefix, the path and a
        // closing quote, and the method ends there.
        if (File.Exists(target))
        {
            System.Diagnostics.Process.Start("explorer.exe", StringTable.BZ() + target + "\"");
            return;
        }

        // Resolve the folder of the selection to open it.
        string folder = Directory.Exists(target) ? target : GetDirectoryName(target);
        // Trailing backslashes are removed, e.g. "C:\Data\" becomes "C:\Data".
        folder = folder == null ? string.Empty : folder.TrimEnd('\\');

        // Only ever Process.Start a real folder.
        if (folder.Length > 0 && Directory.Exists(folder))
            System.Diagnostics.Process.Start("explorer.exe", "\"" + folder + "\"");
    }
    catch { }
    finally { if (started) isRunning = false; }
}

/// <summary>
/// Replaces the selection with a new empty list under syncLock; unlike AddPath, it does not refresh
/// the status label.
/// </summary>
private void ResetSelection()
{
    lock (syncLock) { selectedPaths = new System.Collections.Generic.List<string>(); }
}

/// <summary>
/// Adds a path once. Null or empty input is ignored, and duplicates are compared ordinally and
/// case-insensitively, so "C:\A.eml" and "c:\a.eml" count as one entry.
/// </summary>
private void AddPath(string file)
{
    try
    {
        if (string.IsNullOrEmpty(file)) return;
        lock (syncLock)
        {
            // A linear scan over the selection, so each add costs time in proportion to the number
            // of paths already held.
            for (int i = 0; i < selectedPaths.Count; i++)
                if (string.Equals(selectedPaths[i], file, System.StringComparison.OrdinalIgnoreCase)) return;
            selectedPaths.Add(file);
        }
        // Called after the lock is released: UpdateStatusLabel may Invoke onto the UI thread, and
        // doing that inside the lock would leave the UI thread waiting for syncLock
        // (GetSelectedPath takes it) while this thread waits on Invoke.
        UpdateStatusLabel();
    }
    catch { }
}

// Text the "Selected source:" label should describe: the single chosen file
// itself, or the common folder + " (<n> files)" for several. Falls back to
// whatever is in the source textbox when nothing was picked.
private string GetSelectedPath()
{
    // Any failure while reading the selection drops through to the textbox fallback at the end.
    try
    {
        System.Collections.Generic.List<string> snap;
        lock (syncLock) { snap = new System.Collections.Generic.List<string>(selectedPaths); }
        // One path is returned as it is, without trimming.
        if (snap.Count == 1) return snap[0];
        if (snap.Count > 1)
        {
            string common = string.Empty;
            // The folder is taken from the first path only; e.g. "C:\mail\a.mbox" and
            // "C:\other\b.mbox" give "C:\mail (2 files)".
            try { common = Path.GetDirectoryName(snap[0]); } catch { }
            if (!string.IsNullOrEmpty(common))
                return common + " (" + snap.Count.ToString() + " files)";
        }
    }
    catch { }
    // Reached when nothing is selected or the first path has no folder; a null textbox gives an
    // empty string.
    try { return notesTextBox == null ? string.Empty : notesTextBox.Text.Trim(); }
    catch { return string.Empty; }
}

// Refresh the file-or-folder label: "<n> file(s)" followed by the real source.
private void UpdateStatusLabel()
{
    try
    {
        if (statusLabel == null) return;
        // On a worker thread the method re-runs itself on the UI thread through the blocking
        // Invoke and returns.
        if (statusLabel.InvokeRequired)
        {
            statusLabel.Invoke(new System.Action(UpdateStatusLabel));
            return;
        }
        string src = GetSelectedPath();
        // The count comes from srcMboxFiles and the text from GetSelectedPath, so they can
        // describe different lists; e.g. 3 source files and one selected "C:\x.mbox" give "3
        // file(s)  -  C:\x.mbox".
        statusLabel.Text = srcMboxFiles.Count.ToString() + " file(s)"
                 + (src.Length > 0 ? "  -  " + src : string.Empty);
    }
    catch { }
}

// Deletes this import's cached mapping files (the mapping itself plus its
// .done and .mailmap companions) so a new run starts from scratch. Returns
// true only when all of them could be removed.
private bool DeleteExistingOutput()
{
    try
    {
        // L() derives the path from the first source file; with no source files it is empty and
        // nothing is deleted.
        string mailmap = L();   // absolute mapping path for this import only
        if (mailmap.Length == 0) return false;
        // Each of the three files is handled independently.
        string[] paths = new string[] { mailmap, mailmap + ".done", mailmap + ".mailmap" };
        bool allDeleted = true;
        for (int i = 0; i < paths.Length; i++)
        {
            // A missing file counts as deleted; only a delete that throws clears allDeleted, and
            // the remaining files are still tried.
            try { if (File.Exists(paths[i])) File.Delete(paths[i]); }
            catch { allDeleted = false; }
        }
        // The log records whether the reset succeeded before the result is returned.
        FileLogger.WriteLine("User started a fresh migration for the selected database: " + (allDeleted ? "reset ok" : "reset failed"));
        return allDeleted;
    }
    catch { return false; }
}

// Closes the incremental store of this run and writes the summary lines.
private void FinishRun()
{
    try
    {
        // The store is read into a local and both store fields are cleared first, so later calls
        // see no store even if the summary below throws.
        IncrementalStore store = activeStore;
        activeStore = null;   // each worker thread recreates its own scope on demand
        fallbackStore = null;
        // Without a store no summary is written here, but the finally block still calls
        // FinishRun(bool).
        if (store == null) return;

        // EndScope is told whether a stop was requested, so it can tell a completed run from an
        // interrupted one.
        store.EndScope(IsStopRequested());

        // The migrated, skipped and duplicate counts are only reported when the store is enabled.
        if (store.Enabled)
        {
            AddLogLine("Added to importer store and migrated " + store.Migrated.ToString() + " mails; skipped " + store.Skipped.ToString() + " (already done in a previous run).");
            if (store.Duplicates > 0)
                AddLogLine("NOTE: " + store.Duplicates.ToString() + " message(s) share one Message-ID with a DIFFERENT entity (skipped so no data is overwritten). See the log for details.");
        }
        try
        {
            // SetPageSize is only called when infoCount or skippedCount is non-zero.
            if (activityLog != null) if (infoCount > 0 || skippedCount > 0) activityLog.SetPageSize(GetTargetName(), infoCount, skippedCount);
        }
        catch { }
        // Each summary line below is written only when its counter is above zero, so a run with
        // nothing to report adds no lines.
        if (errorCount > 0) AddLogLine("Skipped " + errorCount.ToString() + " item(s) that could not be read (see log).");
        if (infoCount > 0) AddLogLine("Wrote " + infoCount.ToString() + " email(s) to the 1-file-per-object HTML export.");
        if (noticeCount > 0) AddLogLine("1-file-per-object export: " + noticeCount.ToString() + " message(s) had no parseable RFC-822 envelope and were saved under a .eml extension as-is (most Calendar/Task/Note items have no SMTP envelope to preserve).");
        if (skippedCount > 0) AddLogLine("PST: added " + skippedCount.ToString() + " email(s) to the campaign mapping file (the rows A. inserts into the mapping database are internal plumbing — only this log line is the count).");
        if (failedCount > 0) AddLogLine("Copied " + failedCount.ToString() + " attachment(s) from the source folder to the import folder.");
        if (invalidCount > 0) AddLogLine("Wrote " + invalidCount.ToString() + " vCard (.vcf) file(s) for Contact / Personal Address Book items.");
        if (savedCount > 0) AddLogLine("Wrote " + savedCount.ToString() + " non-mail item(s) as native files (.vcs calendar / .vcf contact) in the import\\" + StoragePaths.GetStateFilePath());
        if (activityCount > 0) AddLogLine("  " + activityCount.ToString() + " non-mail item(s) were converted to 1-file-per-object HTML in the import\\" + StoragePaths.GetSettingsFilePath() + "\\ folder");
        // Dispose is called after all store counts have been read.
        store.Dispose();
    }
    catch { }
    finally { FinishRun(abortRequested || IsStopRequested()); }   // every run ends here, also without a store: report saved, link shown
}

// Key of a view entry's document in the incremental store.
private static string GetEntryNoteKey(Domino.NotesViewEntry entry, string folderKey)
{
    try
    {
        // A missing entry or document, or a failed access, gives null; HandleAlreadyProcessed and
        // MarkDone treat an empty key as nothing to do.
        if (entry == null) return null;
        Domino.NotesDocument doc = entry.Document;
        if (doc == null) return null;
        return IncrementalStore.ComposeNotesKey(doc.UniversalID, folderKey);
    }
    catch { return null; }
}

private int CountInFolder(string folderName)
{
    try
    {
        // activeStore is read once into a local so that a concurrent FinishRun clearing the field
        // cannot null it between the check and the call.
        IncrementalStore s = activeStore;
        if (s == null) return 0;   // disabled — nothing was skipped
        return s.CountForFolder(folderName);
    }
    catch { return 0; }
}

// Try each field name in order and return the first non-empty value found.
// Returns empty string if nothing is found.
private static string GetFirstNonEmptyField(Domino.NotesDocument doc, params string[] straNames)
{
    try
    {
        // GetItemText already trims, so an item holding only whitespace counts as empty and the
        // next name is tried; e.g. for ("StartDateTime", "Start") with a blank StartDateTime,
        // Start is used.
        if (doc == null || straNames == null) return string.Empty;
        for (int i = 0; i < straNames.Length; i++)
        {
            string value = GetItemText(doc, straNames[i]);
            if (!string.IsNullOrEmpty(value) && value.Trim().Length > 0)
                return value.Trim();
        }
    }
    catch { }
    return string.Empty;
}

// Returns the part before the first ';', trimmed; empty when nothing is left.
private static string StripAfterSemicolon(string s)
{
    try
    {
        if (string.IsNullOrEmpty(s)) return string.Empty;
        int cut = s.IndexOf(';');
        if (cut >= 0) s = s.Substring(0, cut);
        return s.Trim();
    }
    catch { return string.Empty; }
}

// Returns the part after "/O=" up to the next '/', or the trimmed input when
// there is no such part.
private static string ExtractSmtpAddress(string s)
{
    try
    {
        if (string.IsNullOrEmpty(s)) return string.Empty;
        // The "/O=" marker is matched case-insensitively; e.g. "CN=Ann Lee/O=Acme/C=US" gives
        // "Acme".
        int lt = s.IndexOf("/O=", System.StringComparison.OrdinalIgnoreCase);
        if (lt < 0) return s.Trim();
        string mail = s.Substring(lt + 3);
        int slash = mail.IndexOf('/');
        if (slash >= 0) mail = mail.Substring(0, slash);
        mail = mail.Trim();
        // When nothing follows the marker, e.g. "X/O=/Y", the whole trimmed input is returned
        // instead.
        return mail.Length > 0 ? mail : s.Trim();
    }
    catch { return string.Empty; }
}

// Writes an appointment document as a .vcs calendar file next to basePath.
// Returns true and sets savedPath when the file was written.
private static bool TrySaveAppointment(Domino.NotesDocument doc, string basePath, string subject, ref string savedPath)
{
    string vcsPath = string.Empty;
    try
    {
        if (doc == null) return false;
        // Only the part before the first ';' of the first non-empty start field is parsed.
        string startText = StripAfterSemicolon(GetFirstNonEmptyField(doc, "StartDateTime", "Start"));
        // Returning false lets the caller fall through to the next export route.
        if (startText.Length == 0) return false;   // no start = not a real Appointment
        System.DateTime start;
        // TryParse uses the current culture; an unparsable start is logged and no file is created.
        if (!System.DateTime.TryParse(startText, out start))
        {
            try
            {
                FileLogger.WriteLine("-----------Debug ... Invalid date \"" + (string.IsNullOrEmpty(subject) ? "?" : subject) + "\" in the Appointment \"" + startText + "\". ");
            }
            catch { }
            return false;
        }
        System.DateTime end;
        // A missing, unparsable or earlier end becomes start plus one hour; e.g. a 09:00 start
        // with an 08:00 end gives 10:00.
        if (!System.DateTime.TryParse(StripAfterSemicolon(GetFirstNonEmptyField(doc, "EndDateTime", "End")), out end) || end < start) end = start.AddHours(1);
        string location = GetFirstNonEmptyField(doc, "Location");
        // Without a Location item, the first part of EnterpriseCalendar is used.
        if (location.Length == 0) location = StripAfterSemicolon(GetFirstNonEmptyField(doc, "EnterpriseCalendar"));
        // The appointment gets no organizer and an empty attendee list.
        Aspose.Email.Calendar.Appointment appointment = new Aspose.Email.Calendar.Appointment(
            location, start, end, null, new Aspose.Email.MailAddressCollection());
        // Summary and description are each set in their own try, so a failure in one still leaves
        // the file written.
        try { appointment.Summary = subject; } catch { }
        try { appointment.Description = GetItemText(doc, "Body"); }
        catch { }
        vcsPath = basePath + ".vcs";
        // The content is written in ICS format even though the extension is .vcs.
        appointment.Save(vcsPath, Aspose.Email.Calendar.AppointmentSaveFormat.Ics);
        // Success is judged by the file existing after Save.
        if (File.Exists(vcsPath)) { savedPath = vcsPath; return true; }
    }
    catch { }
    // After any failure, a file already created at vcsPath is deleted so the caller's fallback
    // route does not leave an extra file beside its own.
    try { if (vcsPath.Length > 0 && File.Exists(vcsPath)) File.Delete(vcsPath); }
    catch { }
    return false;
}

// Writes a person document as a .vcf vCard next to basePath. Returns true
// and sets savedPath when the file was written.
private static bool TrySaveContact(Domino.NotesDocument doc, string basePath, ref string savedPath)
{
    string vcfPath = string.Empty;
    try
    {
        if (doc == null) return false;
        string firstName = GetFirstNonEmptyField(doc, "FirstName");
        string lastName = GetFirstNonEmptyField(doc, "LastName");
        string email = GetFirstNonEmptyField(doc, "EMailAddress", StringTable.bx());
        // E.g. "Ann" and "Lee" give "Ann Lee"; a last name alone gives "Lee" with no leading
        // space.
        string fullName = firstName + (firstName.Length > 0 && lastName.Length > 0 ? " " : string.Empty) + lastName;
        // Without first or last name, the first part of Fullname or People.FullName is passed
        // through ExtractSmtpAddress.
        if (fullName.Length == 0) fullName = ExtractSmtpAddress(StripAfterSemicolon(GetFirstNonEmptyField(doc, "Fullname", "People.FullName")));
        if (fullName.Length == 0) fullName = email;
        // A contact with no name and no email is not written, so the caller moves on to the next
        // route.
        if (fullName.Length == 0) return false;

        Aspose.Email.Mapi.MapiContact con = new Aspose.Email.Mapi.MapiContact();
        // Each property is set in its own try so that one failing setter does not stop the others.
        try { if (firstName.Length > 0) con.NameInfo.GivenName = firstName; } catch { }
        try { if (lastName.Length > 0) con.NameInfo.Surname = lastName; } catch { }
        try { con.NameInfo.DisplayName = fullName; } catch { }
        try { if (email.Length > 0) con.ElectronicAddresses.Email1 = email; }
        catch { }
        try
        {
            string workPhone = GetFirstNonEmptyField(doc, "WorkPhone");
            // WorkPhone wins; otherwise the part of the phone item before the first ';' is used.
            if (workPhone.Length == 0) workPhone = StripAfterSemicolon(GetFirstNonEmptyField(doc, "phone"));
            if (workPhone.Length > 0) con.Telephones.BusinessTelephoneNumber = workPhone;
        }
        catch { }
        try
        {
            string cellPhone = GetFirstNonEmptyField(doc, "CellPhone");
            if (cellPhone.Length > 0) con.Telephones.MobileTelephoneNumber = cellPhone;
        }
        catch { }
        try
        {
            string org = GetFirstNonEmptyField(doc, "WorkCompany");
            if (org.Length > 0) con.ProfessionalInfo.CompanyName = org;
        }
        catch { }
        try
        {
            string title = GetFirstNonEmptyField(doc, "WorkTitle");
            if (title.Length > 0) con.ProfessionalInfo.Title = title;
        }
        catch { }

        vcfPath = basePath + ".vcf";
        // Saved as vCard; success is checked by the file existing, and a failure removes any
        // partial file below.
        con.Save(vcfPath, Aspose.Email.Mapi.ContactSaveFormat.VCard);
        if (File.Exists(vcfPath)) { savedPath = vcfPath; return true; }
    }
    catch { }
    try { if (vcfPath.Length > 0 && File.Exists(vcfPath)) File.Delete(vcfPath); }
    catch { }
    return false;
}

// Text of the first item with the given name, trimmed; empty when missing.
private static string GetItemText(Domino.NotesDocument doc, string straName)
{
    try
    {
        if (doc == null || string.IsNullOrEmpty(straName)) return string.Empty;
        // Only the first item with this name is read; callers that want the first of several
        // values apply StripAfterSemicolon to the result.
        Domino.NotesItem itm = doc.GetFirstItem(straName);
        if (itm == null || itm.Text == null) return string.Empty;
        return itm.Text.ToString().Trim();
    }
    catch { return string.Empty; }
}

/// <summary>
/// Single-entry export into the state folder (toDataFolder false), whereas ExportEntries writes
/// into the data folder.
/// </summary>
private void ExportEntry(Domino.NotesSession session, Domino.NotesViewEntry entry, string folderName, bool isContact, bool isAppointment, bool isOther) => ExportEntryCore(session, entry, folderName, isContact, isAppointment, isOther, false);

// Exports every document of a view from firstEntry on, then records the
// folder's count and writes one summary line.
private void ExportEntries(Domino.NotesSession session, Domino.NotesViewNavigator navigator, Domino.NotesViewEntry firstEntry, string folderName, bool isContact, bool isAppointment, bool isOther)
{
    // Clears the real-name override so that no value left over from earlier applies to this
    // folder's first entry.
    firstSubject = null;

    int written = 0;
    // The contact flag wins over the appointment flag when both are set.
    string kind = isContact ? StringTable.CD() : (isAppointment ? StringTable.Cc() : StringTable.CC());
    try
    {
        Domino.NotesViewEntry entry = firstEntry;
        while (entry != null)
        {
            // The loop ends as soon as IsStopRequested() returns true, even in the middle of a folder.
            if (IsStopRequested())
            {
                break;
            }
            // pendingItem is cleared before each entry, so a native object left by the previous
            // item is not written again for this one.
            pendingItem = null;
            try
            {
                ExportEntryCore(session, entry, folderName, isContact, isAppointment, isOther, true);
                // written counts each entry for which ExportEntryCore returned, whichever route it
                // used to write its file.
                written++;
            }
            catch { /* skip an item with an unreadable field */ }

            // If advancing fails, the folder ends rather than retrying the same entry forever.
            try { entry = navigator.GetNextDocument(entry); }
            catch { break; }
        }
    }
    catch { }

    // When the folder was empty, or a stop came before the first entry, no counts or log line are
    // recorded.
    if (written == 0) return;   // empty folder — nothing to record
    try
    {
        string targetName = GetTargetName();
        // The progress tracker and activity log are updated once per written item, but only after
        // the loop ends.
        for (int i = 0; i < written; i++)
        {
            if (progressTracker != null) progressTracker.c(targetName);
            if (activityLog != null) activityLog.RecordHit(targetName);
        }
    }
    catch { }
    try
    {
        string folderPath = string.Empty;
        try
        {
            bool unused;
            // The path is only used for display; if resolving it fails, the log line is written
            // without it.
            folderPath = StoragePaths.ResolveInDataFolder(GetTargetName(), folderName, out unused);
        }
        catch { }
        // The StringTable.CE() suffix is added whenever written is not 1.
        AddLogLine("Exported " + folderName + StringTable.aN() + written.ToString() + " " + kind + (written == 1 ? string.Empty : StringTable.CE()) + ": " + r() + StringTable.CF() + (folderPath.Length > 0 ? StringTable.Cf() + folderPath : string.Empty));
    }
    catch { }
}

/// <summary>
/// Writes one document as a native file: a preserved native object first, then
/// a calendar or contact file, then the raw MIME source as .eml, and finally a
/// text note describing the item.
/// </summary>
private void ExportEntryCore(Domino.NotesSession session, Domino.NotesViewEntry entry, string folderName, bool isContact, bool isAppointment, bool isOther, bool toDataFolder)
{
    // The override is read and cleared at once, so it applies to one call only.
    string realName = firstSubject;   // the native handler's real-name override (consumed once)
    firstSubject = null;
    try
    {
        string targetName = GetTargetName();
        bool logRecord;
        // toDataFolder picks the data or state folder; logRecord says whether the matching log
        // line is appended after the file is written.
        string folderPath = toDataFolder
            ? StoragePaths.ResolveInDataFolder(targetName, folderName, out logRecord)
            : StoragePaths.ResolveInStateFolder(targetName, folderName, out logRecord);
        // With no folder, nothing is written and no counters change.
        if (string.IsNullOrEmpty(folderPath)) return;

        Domino.NotesDocument doc = null;
        try { doc = entry == null ? null : entry.Document; }
        catch { }
        string universalId = string.Empty;
        try { universalId = doc != null && doc.UniversalID != null ? doc.UniversalID : string.Empty; }
        catch { }
        string itemInfo = GetItemText(doc, StringTable.CG());
        string subjectPhrase = GetItemText(doc, "Subject");
        if (subjectPhrase.Length == 0) subjectPhrase = GetItemText(doc, "Fullname");
        // The first 8 characters of the UniversalID make the name unique; shorter ids use
        // StringTable.CH() instead.
        string idHead = universalId.Length >= 8 ? universalId.Substring(0, 8) : StringTable.CH();
        // The name budget is 240 minus the folder, two separators, the id and 4 characters for the
        // extension. E.g. a 100-character folder gives 126 and a capacity of 60; a 200-character
        // folder gives 26; a 220-character folder gives 6, so the name is the id alone.
        int bodyMax = 240 - folderPath.Length - 1 - 1 - idHead.Length - 4;
        string bodySeg;
        if (bodyMax < 12)
        {
            bodySeg = idHead;
        }
        else
        {
            bodySeg = subjectPhrase.Length > 0 ? subjectPhrase : StringTable.Ch();
            int capacity = bodyMax < 60 ? bodyMax : 60;
            // The text is cut before and after SanitizeFileName because sanitizing can change its
            // length.
            if (bodySeg.Length > capacity) bodySeg = bodySeg.Substring(0, capacity);
            bodySeg = StoragePaths.SanitizeFileName(bodySeg);
            if (bodySeg.Length > capacity) bodySeg = bodySeg.Substring(0, capacity);
            // E.g. "Budget review" with an id starting "ABCDEF12" becomes "Budget
            // review~ABCDEF12".
            bodySeg = bodySeg.TrimEnd() + "~" + idHead;
        }
        // Each route below appends its own extension to this base path.
        string basePath = System.IO.Path.Combine(folderPath, bodySeg);   // extensionless

        string savedPath = string.Empty;   // the written file, extension included
        bool saved = false;
        object pending = pendingItem;   // preserved native object (if any)
        if (pending != null)
        {
            // The object's type picks the format; since it is one object, at most one of the four
            // casts matches, and a failed Save deletes any partial file.
            Aspose.Email.Mapi.MapiContact contact = pending as Aspose.Email.Mapi.MapiContact;
            if (contact != null)
            {
                try
                {
                    savedPath = basePath + ".vcf";
                    contact.Save(savedPath, Aspose.Email.Mapi.ContactSaveFormat.VCard);
                    saved = File.Exists(savedPath);
                }
                catch { saved = false; try { if (File.Exists(savedPath)) File.Delete(savedPath); } catch { } }
            }
            if (!saved)
            {
                Aspose.Email.Mapi.MapiCalendar calendar = pending as Aspose.Email.Mapi.MapiCalendar;
                if (calendar != null)
                {
                    try
                    {
                        savedPath = basePath + ".vcs";
                        calendar.Save(savedPath, Aspose.Email.Calendar.AppointmentSaveFormat.Ics);
                        saved = File.Exists(savedPath);
                    }
                    catch { saved = false; try { if (File.Exists(savedPath)) File.Delete(savedPath); } catch { } }
                }
            }
            if (!saved)
            {
                Aspose.Email.Calendar.Appointment appointment = pending as Aspose.Email.Calendar.Appointment;
                if (appointment != null)
                {
                    try
                    {
                        savedPath = basePath + ".vcs";
                        appointment.Save(savedPath, Aspose.Email.Calendar.AppointmentSaveFormat.Ics);
                        saved = File.Exists(savedPath);
                    }
                    catch { saved = false; try { if (File.Exists(savedPath)) File.Delete(savedPath); } catch { } }
                }
            }
            if (!saved)
            {
                Aspose.Email.MailMessage message = pending as Aspose.Email.MailMessage;
                if (message != null)
                {
                    try
                    {
                        savedPath = basePath + ".eml";
                        message.Save(savedPath, Aspose.Email.SaveOptions.DefaultEml);
                        saved = File.Exists(savedPath);
                    }
                    catch { saved = false; try { if (File.Exists(savedPath)) File.Delete(savedPath); } catch { } }
                }
            }
        }

        // Not a preserved native object — decode the item by class.
        if (!saved & isAppointment)
        {
            // A non-preserved appointment is decoded from its fields first; if that fails and the
            // contact flag is also set, a contact is tried next.
            saved = TrySaveAppointment(doc, basePath, subjectPhrase, ref savedPath);
        }
        if (!saved & isContact)
        {
            saved = TrySaveContact(doc, basePath, ref savedPath);
        }

        if (!saved && (object)session != null)
        {
            // Read the item's raw MIME source with ConvertMime off and save it
            // as UTF-8 .eml; the session setting is restored afterwards.
            bool origConvertMime = true;
            bool restoreConvertMime = false;
            try
            {
                // restoreConvertMime becomes true only after the current value has been read, so
                // the finally block never restores a value it never read.
                origConvertMime = session.ConvertMime;
                restoreConvertMime = true;
            }
            catch { }
            try
            {
                try
                {
                    // With ConvertMime off, the Body item is returned as MIME instead of being
                    // converted, which is what GetMIMEEntity needs.
                    session.ConvertMime = false;
                    Domino.NotesItem bodyItem = doc == null ? null : doc.GetFirstItem("Body");
                    if (bodyItem != null)
                    {
                        Domino.NotesMIMEEntity mime = bodyItem.GetMIMEEntity();
                        if (mime != null)
                        {
                            Domino.NotesStream str = session.CreateStream();
                            if (str != null)
                            {
                                try
                                {
                                    object unusedMime = string.Empty;
                                    mime.GetEntityAsText(str, ref unusedMime, false);
                                    // The stream is rewound after being written so that ReadText
                                    // starts at the beginning.
                                    str.Position = 0;
                                    string txt = str.ReadText((Domino.STMREAD_LEN)(-1), Domino.EOL_TYPE.EOL_CRLF);
                                    // Empty MIME text is not saved, which leaves the item to the
                                    // text-note route.
                                    if (!string.IsNullOrEmpty(txt))
                                    {
                                        savedPath = basePath + ".eml";
                                        System.IO.File.WriteAllText(savedPath, txt, System.Text.Encoding.UTF8);
                                        saved = true;
                                    }
                                }
                                finally
                                {
                                    // The stream is closed even when reading throws.
                                    try { str.Close(); } catch { }
                                }
                            }
                        }
                    }
                }
                catch { }
            }
            finally
            {
                // The session is shared by later items, so its setting is restored whatever
                // happened above.
                if (restoreConvertMime)
                {
                    try { session.ConvertMime = origConvertMime; }
                    catch { }
                }
            }
        }

        if (!saved)
        {
            // Nothing could be written natively — leave a text note describing the item.
            savedPath = basePath + ".txt";
            // Labels are chosen in the order contact, appointment, other, then the default.
            string category = isContact ? StringTable.CD() : (isAppointment ? StringTable.CP() : (isOther ? StringTable.CC() : StringTable.Co()));
            try
            {
                // The header lines differ between the data folder and the state folder; write
                // failures are swallowed.
                System.IO.File.WriteAllText(savedPath, (toDataFolder
                    ? (StringTable.CL() + Environment.NewLine + StringTable.Cl() + Environment.NewLine + StringTable.CM())
                    : (StringTable.Cj() + Environment.NewLine + StringTable.CK() + Environment.NewLine + StringTable.Ck())) + Environment.NewLine + Environment.NewLine
                    + StringTable.Cm() + targetName + Environment.NewLine
                    + "Folder: " + folderName + Environment.NewLine
                    + StringTable.Cn() + itemInfo + Environment.NewLine
                    + StringTable.CO() + category + Environment.NewLine
                    + "Subject: " + subjectPhrase + Environment.NewLine
                    + "Date: " + GetItemText(doc, "SENT_DATE") + Environment.NewLine
                    + "From: " + StripAfterSemicolon(GetFirstNonEmptyField(doc, "FROM_ADDR", "from")) + Environment.NewLine
                    + StringTable.Cs() + universalId + Environment.NewLine + Environment.NewLine
                    + StringTable.CT()
                    , System.Text.Encoding.UTF8);
            }
            catch { }
        }

        // Counted for every entry that gets this far, whichever route it took.
        savedCount++;
        // The data-folder or session log entry records the file name only, without its folder.
        if (logRecord) { if (toDataFolder) StoragePaths.AppendDataLog(targetName, folderName, subjectPhrase, itemInfo, universalId, System.IO.Path.GetFileName(savedPath)); else StoragePaths.AppendSessionLog(targetName, folderName, subjectPhrase, itemInfo, universalId, System.IO.Path.GetFileName(savedPath)); }

        string encryptionNote = string.Empty;
        try
        {
            // An encrypted document gets a note naming its keys when GetEncryptionKeys returns
            // any.
            if (NotesDocumentHelper.IsEncrypted(doc))
            {
                string keys = NotesDocumentHelper.GetEncryptionKeys(doc);
                encryptionNote = StringTable.Ct() + (keys.Length == 0 ? string.Empty : StringTable.CU() + keys + StringTable.Cu()) + StringTable.CV() + StringTable.Cv() + StringTable.CW();
            }
        }
        catch { }
        string kindLabel = string.Empty;
        // The kind label is only set for data-folder exports.
        if (toDataFolder) kindLabel = isContact ? StringTable.CY() : (isAppointment ? StringTable.Cx() : (isOther ? StringTable.CX() : StringTable.Cw()));
        // The register text takes the real-name override first, then the kind label, then
        // StringTable.Cy().
        string registerPath = (!string.IsNullOrEmpty(realName) ? StringTable.CZ() + realName : (kindLabel.Length > 0 ? kindLabel : StringTable.Cy()))
            + StringTable.Cz() + itemInfo + StringTable.cA() + encryptionNote + StringTable.ca() + savedPath;
        // Recorded with a fixed kind string and a size of 0.
        A("App_utils_Sanitize_", bodySeg, 0L,
            subjectPhrase, registerPath, savedPath
        );
        try
        {
            WriteLogEntry(folderName + StringTable.cb() + (subjectPhrase.Length > 0 ? subjectPhrase : "?") + StringTable.Ce() + registerPath);
        }
        catch { }
    }
    catch { }
}


/// <summary>
/// Shared sender/recipient addressing for both export paths.
/// </summary>
private string BuildFileName(string sender, string fallbackSender, string mailAddress, string contentType)
{
    try
    {
        // The sender is taken in order from sender, then fallbackSender, then a fixed literal
        // built from the content type.
        string from = (sender ?? string.Empty).Trim();
        if (from.Length == 0) from = (fallbackSender ?? string.Empty).Trim();
        if (from.Length == 0)
        {
            string kind = string.Empty;
            try
            {
                // E.g. "text/x-vcard; charset=utf-8" gives "x-vcard", then "vcard", then
                // "contact", so kind is "-contact"; "application/octet-stream" gives a subtype
                // longer than 8 characters, so kind stays empty.
                string p = (contentType ?? string.Empty).ToLowerInvariant();
                if (p.IndexOf('/') > 0)
                {
                    string sub = p.Substring(p.IndexOf('/') + 1);
                    int cut = sub.IndexOf(';');
                    if (cut > 0) sub = sub.Substring(0, cut);
                    sub = sub.Replace("x-", string.Empty).Trim();   // vcard / x-vcard → vcard
                    if (sub == "vcard") sub = "contact";
                    if (sub.Length > 0 && sub.Length <= 8) kind = "-" + sub;
                }
            }
            catch { }
            from = "Test/CN=GroupWiseData" + kind;
            try
            {
                FileLogger.Trace("-----------Debug ... substituted literal GR/ALL sender \"" + from + "\" (original: \"" + (contentType ?? string.Empty));
                // Every substituted sender adds to skippedCount, which FinishRun reports in its
                // summary.
                skippedCount++;
            }
            catch { }
        }
        return from;
    }
    catch { return "Test/CN=GroupWiseData"; }
}

private void LogInfo(string fileName)
{
    try
    {
        string fn = string.IsNullOrEmpty(fileName) ? "?" : fileName;
        try { FileLogger.Trace("A. skipped magic-body (truncated file signature) \"" + fn); }
        catch { }
        // infoCount feeds the HTML export line and the SetPageSize call in FinishRun.
        infoCount++;
    }
    catch { /* never fail the migration */ }
}

private void LogError(string cat, string fileName, Exception error)
{
    try
    {
        // A null error is logged as "skipped (unknown)"; otherwise the exception type name and
        // message are used.
        string problem = error == null ? "skipped (unknown)" : error.GetType().Name + ": " + error.Message;
        string fn = string.IsNullOrEmpty(fileName) ? "?" : fileName;
        string itemType = string.IsNullOrEmpty(cat) ? "Item" : cat;
        try { FileLogger.WriteLine(StringTable.cg() + itemType.ToLowerInvariant() + "-error \"" + fn + StringTable.aN() + problem); }
        catch { }
        // errorCount drives the "could not be read" summary line in FinishRun.
        errorCount++;
    }
    catch { /* never fail the migration */ }
}

// Skip an item that the incremental store already knows. Returns true = skip.
private bool HandleAlreadyProcessed(string noteKey, string folderName, Domino.NotesViewEntry entry)
{
    try
    {
        IncrementalStore s = activeStore;
        if (s == null || string.IsNullOrEmpty(noteKey)) return false;
        // DoneKind 0 means the item is unknown and must be processed; 2 marks a duplicate; any
        // other non-zero value counts as already done.
        int done = s.DoneKind(noteKey);
        if (done == 0) return false;

        if (done == 2)   // 2 in store = duplicate (colliding GUID)
        {
            s.NoteDuplicate();
            try
            {
                // At most 40 notices reach the screen, and the 40th says that further ones are
                // suppressed; skipNoticeCount below is capped the same way.
                if (duplicateNoticeCount < 40)
                {
                    duplicateNoticeCount++;
                    AddLogLine("NOTE: " + BuildEntryLabel(folderName, entry) + (duplicateNoticeCount == 40 ? " (…further ones suppressed; see the log file)" : string.Empty));
                }
            }
            catch { }
            return true;
        }
        s.NoteSkipped();
        try
        {
            if (skipNoticeCount < 40)
            {
                skipNoticeCount++;
                AddLogLine("Skipped (already done): " + BuildEntryLabel(folderName, entry) + (skipNoticeCount == 40 ? " (…further ones suppressed; see the log file)" : string.Empty));
            }
        }
        catch { }
        // A skipped item still counts for this import, so record it here.
        try
        {
            // Skipped items update progress the same way ExportEntries does for written ones, so
            // the per-import totals include them.
            string targetName = GetTargetName();
            if (progressTracker != null) progressTracker.c(targetName);
            if (activityLog != null) activityLog.RecordHit(targetName);
        }
        catch { }
        return true;
    }
    catch { return false; }
}

// Compact human-readable description of the skipped item: folder, subject
// and sender, for the on-screen count.
private static string BuildEntryLabel(string folderName, Domino.NotesViewEntry entry)
{
    string subject = string.Empty;
    string sender = string.Empty;
    try
    {
        if (entry != null)
        {
            Domino.NotesDocument doc = entry.Document;
            if (doc != null)
            {
                subject = GetItemText(doc, "Subject");
                sender = StripAfterSemicolon(GetFirstNonEmptyField(doc, "FROM_ADDR", "from"));
            }
        }
    }
    catch { }
    // Subjects longer than 70 characters become their first 67 plus "...", i.e. 70 characters in
    // all.
    if (subject.Length > 70) subject = subject.Substring(0, 67) + "...";
    return (string.IsNullOrEmpty(folderName) ? StringTable.cJ() : folderName) + StringTable.aN() + (subject.Length == 0 ? "?" : subject) + (sender.Length > 0 ? StringTable.aN() + sender : string.Empty);
}

// Persist an item's source fingerprint as done (this run).
private void MarkDone(string noteKey, string folderName, int itemId, string banner)
{
    try
    {
        IncrementalStore s = activeStore;
        if (s == null || string.IsNullOrEmpty(noteKey)) return;
        // An empty banner is replaced by StringTable.Co().
        s.MarkDone(noteKey, folderName, string.IsNullOrEmpty(banner) ? StringTable.Co() : banner, itemId);
    }
    catch { }
}

// Same as MarkDone, for the fallback store.
private void MarkFallbackDone(string noteKey, string folderName)
{
    try
    {
        IncrementalStore store = fallbackStore;
        if (store == null || string.IsNullOrEmpty(noteKey)) return;
        // The current fallbackCount is stored as the item id.
        store.MarkDone(noteKey, folderName, StringTable.Co(), fallbackCount);
    }
    catch { }
}

// Records one written item in the index of the data folder: target, kind, subject, saved file,
// size and register line.
private void A(string kind, string body, long size, string subject, string registerPath, string savedPath)
{
    // A null target is written as empty, the size goes in as its decimal string, and any failure
    // is swallowed.
    try { StoragePaths.AppendDataLog(GetTargetName() ?? string.Empty, kind, subject, savedPath, size.ToString(), registerPath); }
    catch { }
}

// Mapping file of this import: the first source file's name in the state folder of the target.
private string L()
{
    try
    {
        // With no source files the result is empty, which makes DeleteExistingOutput return false.
        if (srcMboxFiles.Count == 0) return string.Empty;
        bool tooLong;
        // The first source file's name without its extension is sanitized, e.g.
        // "C:\in\Archive.mbox" gives "Archive" when nothing needs replacing.
        string name = StoragePaths.SanitizeFileName(Path.GetFileNameWithoutExtension(srcMboxFiles[0].ToString()));
        return StoragePaths.ResolveInStateFolder(GetTargetName() ?? string.Empty, name, out tooLong);
    }
    catch { return string.Empty; }
}

// Target the exported items were written for.
private string r() => GetTargetName() ?? string.Empty;
}
}
