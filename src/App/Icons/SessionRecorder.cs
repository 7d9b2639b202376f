/*
 * Collects per-page statistics for one recording session in memory and writes them to disk as a
 * set of report files. Callers open a session with StartSession, register pages with AddPage or
 * the A overloads, and then send counters, search terms, viewport size, events, messages, warnings
 * and state changes. Each of these is keyed by page name, matched case-insensitively. MarkStopped
 * sets the session end and moves any page still in its initial AddPage state to one of two final
 * states. SaveReport copies the page list, creates a timestamped folder, and writes one HTML file
 * per page, an index page, two CSV files and a text summary. It also records the folder and file
 * names so GetPagePath can map a page to its written file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using App.Strings;

namespace App.Icons {
    /// <summary>
    /// StartSession resets the session fields and clears the page list. It leaves pageFiles,
    /// OutputDirectory and reportSaved as they were, so those describe the last saved report.
    /// </summary>
    internal sealed class SessionRecorder {
        /// <summary>
        /// Every method that reads or changes the page list, the page records or pageFiles takes
        /// this lock. FindPage does not lock on its own and relies on its callers holding it.
        /// </summary>
        private readonly object syncRoot = new object();
        /// <summary>
        /// Pages are kept in the order they were first added. No two names differ only by case,
        /// because AddPage checks FindPage before adding. The summary lines, CSV rows and index
        /// rows all follow this order.
        /// </summary>
        private readonly List<PageRecord> pages = new List<PageRecord>();
        /// <summary>
        /// Set at construction and again by StartSession. It is passed to CreateTimestampedFolder
        /// to name the report folder, and it is the start point of the session duration.
        /// </summary>
        private DateTime sessionStart = DateTime.Now;
        /// <summary>
        /// MinValue means MarkStopped has not run. The report builders then measure the session up
        /// to DateTime.Now instead.
        /// </summary>
        private DateTime sessionEnd = DateTime.MinValue;
        private string sessionSource = string.Empty;
        private string sessionTitle = string.Empty;
        /// <summary>
        /// StartSession stores at least 1 here. It is only shown as a metadata row on the index
        /// page.
        /// </summary>
        private int sessionLimit = 1;
        /// <summary>
        /// Set from the argument of MarkStopped. It picks the wording of the stopped line in the
        /// text summary and adds an extra heading part on the index page.
        /// </summary>
        private bool stopped;
        /// <summary>
        /// Once true, SaveReport returns the existing OutputDirectory instead of writing again.
        /// </summary>
        private bool reportSaved;
        /// <summary>
        /// Assigned by SaveReport after the folder is created. GetPagePath returns empty while it
        /// is empty.
        /// </summary>
        public string OutputDirectory = string.Empty;
        /// <summary>
        /// Maps page name to the file name written for it. The keys are case-insensitive, so
        /// lookups agree with FindPage's comparison. SaveReport clears and rebuilds it on each
        /// save.
        /// </summary>
        private readonly Dictionary<string, string> pageFiles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private const string ReportStyle = "\n<style>\n  :root { color-scheme: light; }\n  body { font: 14px/1.5 'Segoe UI', system-ui, sans-serif; color:#22303c;\n         background:#f4f6f8; margin:0; padding:28px; }\n  .wrap { max-width:1040px; margin:0 auto; }\n  h1 { font-size:20px; margin:0 0 4px; }\n  h2 { font-size:15px; margin:28px 0 8px; color:#4a5866; font-weight:600; }\n  .sub { color:#6b7885; margin:0 0 22px; }\n  .card { background:#fff; border:1px solid #e2e7ec; border-radius:6px; padding:18px 20px;\n          margin-bottom:18px; }\n  .tiles { display:flex; flex-wrap:wrap; gap:12px; margin:0 0 18px; }\n  .tile { flex:1 1 130px; background:#fff; border:1px solid #e2e7ec; border-radius:6px;\n          padding:14px 16px; }\n  .tile .n { font-size:24px; font-weight:600; }\n  .tile .k { color:#6b7885; font-size:12px; text-transform:uppercase;\n             letter-spacing:.04em; margin-top:2px; }\n  .bad .n { color:#b22a2a; }\n  table { border-collapse:collapse; width:100%; background:#fff; }\n  th, td { text-align:left; padding:7px 10px; border-bottom:1px solid #eceff2;\n           vertical-align:top; }\n  th { color:#6b7885; font-weight:600; font-size:12px; text-transform:uppercase;\n       letter-spacing:.04em; }\n  td.n, th.n { text-align:right; font-variant-numeric:tabular-nums; }\n  .ok { color:#1c7c4a; } .stopped, .failed { color:#b22a2a; }\n  .meta td:first-child { color:#6b7885; width:150px; }\n  .meta td { border:0; padding:3px 0; }\n  a { color:#1256a0; }\n  .foot { color:#8a95a1; font-size:12px; margin-top:26px; }\n</style>";

        /// <summary>
        /// Returns the full path of the HTML file written for a page by the last save. It returns
        /// an empty string when the name is empty, no folder has been recorded yet, or the page was
        /// not in the saved copy. Any exception is caught and also yields an empty string.
        /// </summary>
        public string GetPagePath(string pageName) {
            try {
                if (string.IsNullOrEmpty(pageName) || string.IsNullOrEmpty(OutputDirectory)) return string.Empty;
                lock (syncRoot) {
                    string fileName;
                    if (!pageFiles.TryGetValue(pageName, out fileName)) return string.Empty;
                    return Path.Combine(OutputDirectory, fileName);
                }
            } catch {
                return string.Empty;
            }
        }

        /// <summary>
        /// Starts a fresh, empty session: the end time returns to MinValue, stopped returns to
        /// false, and null source or title become empty strings. For example, a limit of 0 or -5 is
        /// stored as 1.
        /// </summary>
        public void StartSession(string source, string title, int limit) {
            lock (syncRoot) {
                sessionStart = DateTime.Now;
                sessionEnd = DateTime.MinValue;
                sessionSource = source ?? string.Empty;
                sessionTitle = title ?? string.Empty;
                sessionLimit = limit < 1 ? 1 : limit;
                stopped = false;
                pages.Clear();
            }
        }

        /// <summary>
        /// Registers a page only once. A second call with the same name in any letter case is
        /// ignored, so the first referrer and title are kept. A new page starts in the
        /// CachedString3484 state, which is the state MarkStopped later looks for.
        /// </summary>
        public void AddPage(string pageName, string referrer, string title) {
            // Null or empty names are never stored, so no page record has an empty name.
            if (string.IsNullOrEmpty(pageName)) return;
            lock (syncRoot) {
                if (FindPage(pageName) != null) return;
                PageRecord page = new PageRecord();
                page.PageName = pageName;
                page.Referrer = referrer ?? string.Empty;
                page.Title = title ?? string.Empty;
                page.StartedAt = DateTime.Now;
                page.State = StringTable.CachedString3484();
                pages.Add(page);
            }
        }

        /// <summary>
        /// Opens the page of a source without a title; the workers call it once the target of the
        /// source is known, and a page already open keeps its first referrer.
        /// </summary>
        public void A(string pageName, string referrer) => AddPage(pageName, referrer, string.Empty);

        /// <summary>
        /// Records a source that failed: the page is opened if it is not yet, counts one error,
        /// lists the message as an event and ends in the failed state, which later state updates
        /// keep.
        /// </summary>
        public void A(string pageName, string referrer, string title, string message) {
            // AddPage must run first, because the three calls after it look up the page and do
            // nothing when it does not exist.
            AddPage(pageName, referrer, title);
            RecordError(pageName);
            AddEvent(pageName, title, message, referrer);
            // If the page already holds either state that SetPageState protects, this call leaves
            // it as it is, even though the error and event were still recorded.
            SetPageState(pageName, StringTable.uM());
        }

        /// <summary>
        /// An empty title is ignored, so a title set earlier is never cleared by this method. Names
        /// of pages that were never added are ignored too.
        /// </summary>
        public void SetPageTitle(string pageName, string title) {
            if (string.IsNullOrEmpty(pageName) || string.IsNullOrEmpty(title)) return;
            lock (syncRoot) {
                PageRecord page = FindPage(pageName);
                if (page != null) page.Title = title;
            }
        }

        /// <summary>
        /// Keeps one entry per term per page, matched case-insensitively, and stores the highest
        /// count reported rather than a sum. For example, reports of 3, then 7, then 5 for the same
        /// term leave 7. A first report of 0 still adds the term with count 0, while negative
        /// counts are dropped.
        /// </summary>
        public void RecordSearchTerm(string pageName, string term, int count) {
            if (string.IsNullOrEmpty(pageName) || string.IsNullOrEmpty(term)) return;
            if (count < 0) return;
            lock (syncRoot) {
                PageRecord page = FindPage(pageName);
                if (page == null) return;
                // The spelling of the first report is kept. Later reports with different letter
                // case can only raise the count.
                for (int i = 0; i < page.SearchTerms.Count; i++) if (string.Equals(page.SearchTerms[i].Term, term, StringComparison.OrdinalIgnoreCase)) {
                    if (count > page.SearchTerms[i].Count) page.SearchTerms[i].Count = count;
                    return;
                }
                SearchTerm entry = new SearchTerm();
                entry.Term = term;
                entry.Count = count;
                page.SearchTerms.Add(entry);
            }
        }

        /// <summary>
        /// Counts one hit per call. Calls made before AddPage for that name are lost.
        /// </summary>
        public void RecordHit(string pageName) {
            lock (syncRoot) {
                PageRecord page = FindPage(pageName);
                if (page != null) page.HitCount++;
            }
        }

        /// <summary>
        /// Each dimension is checked on its own, so a positive width can update the stored width
        /// while a zero height leaves the stored height unchanged. While both stay zero,
        /// BuildPageHtml leaves out the viewport section.
        /// </summary>
        public void SetPageSize(string pageName, int width, int height) {
            lock (syncRoot) {
                PageRecord page = FindPage(pageName);
                if (page == null) return;
                if (width > 0) page.ViewportWidth = width;
                if (height > 0) page.ViewportHeight = height;
            }
        }

        /// <summary>
        /// Only raises the counter. The four-argument A overload pairs it with an event and a state
        /// change.
        /// </summary>
        public void RecordError(string pageName) {
            lock (syncRoot) {
                PageRecord page = FindPage(pageName);
                if (page != null) page.ErrorCount++;
            }
        }

        /// <summary>
        /// Appends to the page's Events list, up to 5000 entries. Later events are dropped without
        /// notice, and BuildPageHtml adds a note once the list is at that cap. Events feed the
        /// event counts, the event tiles and the events CSV.
        /// </summary>
        public void AddEvent(string pageName, string category, string message, string location) {
            lock (syncRoot) {
                PageRecord page = FindPage(pageName);
                if (page == null) return;
                if (page.Events.Count >= 5000) return;
                EventRecord record = new EventRecord();
                record.Message = message ?? string.Empty;
                record.Location = location ?? string.Empty;
                record.Category = category ?? string.Empty;
                record.Timestamp = DateTime.Now;
                page.Events.Add(record);
            }
        }

        /// <summary>
        /// Same fields and the same 5000 cap as AddEvent, but it appends to Messages. Messages
        /// appear only as a table in the page HTML and as a counter in BuildSummaryLines. They are
        /// not counted in the index, the pages CSV or the text summary.
        /// </summary>
        public void AddMessage(string pageName, string category, string message, string location) {
            lock (syncRoot) {
                PageRecord page = FindPage(pageName);
                if (page == null) return;
                if (page.Messages.Count >= 5000) return;
                EventRecord record = new EventRecord();
                record.Message = message ?? string.Empty;
                record.Location = location ?? string.Empty;
                record.Category = category ?? string.Empty;
                record.Timestamp = DateTime.Now;
                page.Messages.Add(record);
            }
        }

        /// <summary>
        /// Appends to Warnings, which GetNoticeCount counts. On the index page, the warnings tile
        /// and column appear only when the session total is above zero.
        /// </summary>
        public void AddWarning(string pageName, string category, string message, string location) {
            lock (syncRoot) {
                PageRecord page = FindPage(pageName);
                if (page == null) return;
                if (page.Warnings.Count >= 5000) return;
                EventRecord record = new EventRecord();
                record.Message = message ?? string.Empty;
                record.Location = location ?? string.Empty;
                record.Category = category ?? string.Empty;
                record.Timestamp = DateTime.Now;
                page.Warnings.Add(record);
            }
        }

        /// <summary>
        /// LastSeenAt is refreshed before the guard runs, so even a page whose state can no longer
        /// change has its end time moved and its duration extended. Once a page holds either state
        /// compared in the guard, later calls cannot replace it. A null or empty state is stored as
        /// the value of StringTable.um().
        /// </summary>
        public void SetPageState(string pageName, string state) {
            lock (syncRoot) {
                PageRecord page = FindPage(pageName);
                if (page == null) return;
                page.LastSeenAt = DateTime.Now;
                string current = page.State ?? string.Empty;
                if (string.Equals(current, StringTable.uM(), StringComparison.OrdinalIgnoreCase) || string.Equals(current, StringTable.uN(), StringComparison.OrdinalIgnoreCase)) return;
                page.State = string.IsNullOrEmpty(state) ? StringTable.um() : state;
            }
        }

        /// <summary>
        /// Records the session end time. It then changes every page still in the initial AddPage
        /// state to uN when stopped, or um otherwise. Pages already moved to another state keep it.
        /// Calling this again moves the end time later.
        /// </summary>
        public void MarkStopped(bool wasStopped) {
            lock (syncRoot) {
                sessionEnd = DateTime.Now;
                stopped = wasStopped;
                // The comparison here is exact and case-sensitive, unlike the case-insensitive
                // guard in SetPageState.
                for (int i = 0; i < pages.Count; i++) if (pages[i].State == StringTable.CachedString3484()) {
                    pages[i].LastSeenAt = DateTime.Now;
                    pages[i].State = wasStopped ? StringTable.uN() : StringTable.um();
                }
            }
        }

        /// <summary>
        /// A linear, case-insensitive scan that returns null when the page is absent. Every caller
        /// treats null as a silent no-op.
        /// </summary>
        private PageRecord FindPage(string pageName) {
            for (int i = 0; i < pages.Count; i++) if (string.Equals(pages[i].PageName, pageName, StringComparison.OrdinalIgnoreCase)) return pages[i];
            return null;
        }

        /// <summary>
        /// Builds a plain-text block per page: a blank separator line, a heading with the name and
        /// optional title, the search terms with a total, and a line with the counters, duration
        /// and state. All of it is built under the lock, so the lines describe one consistent
        /// moment.
        /// </summary>
        public List<string> BuildSummaryLines() {
            List<string> lines = new List<string>();
            lock (syncRoot) {
                for (int i = 0; i < pages.Count; i++) {
                    PageRecord page = pages[i];
                    lines.Add(string.Empty);
                    lines.Add(string.Concat(StringTable.ao(), page.PageName, string.IsNullOrEmpty(page.Title) ? string.Empty : string.Concat(StringTable.CachedString3612(), page.Title)));
                    // A page without search terms gets a single placeholder line instead of the
                    // term table.
                    if (page.SearchTerms.Count == 0) lines.Add(StringTable.CachedString3613()); else {
                        List<SearchTerm> sorted = new List<SearchTerm>(page.SearchTerms);
                        // Sorts a copy, so the stored insertion order used by BuildPageHtml stays
                        // intact. Highest count comes first, and ties are ordered by term ignoring
                        // case. For example, a=2, B=5, c=2 sorts as B, a, c.
                        sorted.Sort(delegate(SearchTerm left, SearchTerm right) {
                            int result = right.Count.CompareTo(left.Count);
                            if (result != 0) return result;
                            return string.Compare(left.Term, right.Term, StringComparison.OrdinalIgnoreCase);
                        });
                        for (int j = 0; j < sorted.Count; j++) {
                            string term = sorted[j].Term ?? string.Empty;
                            // Terms are padded to 48 columns and counts are right-aligned in 9.
                            // This way the rule line and the total line below sit under the count
                            // column. A term longer than 48 characters pushes its count to the
                            // right.
                            lines.Add(string.Concat(StringTable.al(), term.PadRight(48), sorted[j].Count.ToString(StringTable.CachedString976()).PadLeft(9)));
                        }
                        lines.Add(string.Concat(StringTable.al(), new string(' ', 48), StringTable.CachedString3614()));
                        lines.Add(string.Concat(StringTable.al(), StringTable.CachedString3472().PadRight(48), page.GetTotalSearchCount().ToString(StringTable.CachedString976()).PadLeft(9)));
                    }
                    List<string> counters = new List<string>();
                    // Counters with value zero are left out. When none remain, the line begins
                    // directly with the duration.
                    if (page.HitCount > 0) counters.Add(string.Concat(StringTable.CachedString3615(), page.HitCount.ToString(StringTable.CachedString976())));
                    if (page.ErrorCount > 0) counters.Add(string.Concat(StringTable.CachedString3616(), page.ErrorCount.ToString(StringTable.CachedString976())));
                    if (page.GetEventCount() > 0) counters.Add(string.Concat(StringTable.aio(), page.GetEventCount().ToString(StringTable.CachedString976())));
                    if (page.Messages.Count > 0) counters.Add(string.Concat(StringTable.aiP(), page.Messages.Count.ToString(StringTable.CachedString976())));
                    if (page.GetNoticeCount() > 0) counters.Add(string.Concat(StringTable.aip(), page.GetNoticeCount().ToString(StringTable.CachedString976())));
                    // Minutes are the total minutes cut to a whole number, and seconds are only
                    // the seconds part. For example, 1 h 2 min 5 s is shown as 62 and 5.
                    string duration = string.Concat(StringTable.aiQ(), ((int)page.GetDuration().TotalMinutes).ToString(), StringTable.aiq(), page.GetDuration().Seconds.ToString(), StringTable.CE());
                    lines.Add(string.Concat(StringTable.al(), counters.Count > 0 ? string.Concat(string.Join(StringTable.aiR(), counters.ToArray()), StringTable.al()) : string.Empty, duration, StringTable.al(), page.State));
                }
            }
            return lines;
        }

        /// <summary>
        /// Writes the report at most once per instance. The page list is copied and the flag is set
        /// under the lock before any file work, so a second call returns early. All file writing
        /// then happens outside the lock. The method returns the folder path, or an empty string
        /// when there are no pages, folder creation fails, or an exception escapes.
        /// </summary>
        public string SaveReport() {
            try {
                PageRecord[] snapshot;
                lock (syncRoot) {
                    if (reportSaved) return OutputDirectory;
                    // With no pages, nothing is written and reportSaved stays false, so a later
                    // call can still save.
                    if (pages.Count == 0) return string.Empty;
                    reportSaved = true;
                    // ToArray copies the list of references, not the PageRecord objects. Changes
                    // made to those pages after this point can still appear in the files.
                    snapshot = pages.ToArray();
                }
                // A null or empty result from CreateTimestampedFolder ends the save with an empty
                // return value.
                string folder = StoragePaths.CreateTimestampedFolder(sessionStart);
                if (string.IsNullOrEmpty(folder)) return string.Empty;
                OutputDirectory = folder;
                Dictionary<string, string> fileNames;
                lock (syncRoot) {
                    // File names are assigned in page order. When two page names sanitize to the
                    // same base name, the earlier page gets the plain name and the later one gets
                    // a numbered suffix.
                    pageFiles.Clear();
                    for (int i = 0; i < snapshot.Length; i++) {
                        string fileName = MakeUniqueFileName(pageFiles, snapshot[i].PageName);
                        pageFiles[snapshot[i].PageName] = fileName;
                    }
                    // The writers get a copy of the map, so they can read it without the lock
                    // while GetPagePath keeps using pageFiles.
                    fileNames = new Dictionary<string, string>(pageFiles);
                }
                // Each write has its own empty catch. One failing page file or report file does
                // not stop the others, and the folder is still returned.
                for (int i = 0; i < snapshot.Length; i++) {
                    try {
                        File.WriteAllText(Path.Combine(folder, fileNames[snapshot[i].PageName]), BuildPageHtml(snapshot[i]), Encoding.UTF8);
                    } catch {
                    }
                }
                // The index links to the page files by the names chosen above, so it must receive
                // the same fileNames map.
                try {
                    File.WriteAllText(Path.Combine(folder, StringTable.XO()), BuildIndexHtml(snapshot, fileNames), Encoding.UTF8);
                } catch {
                }
                try {
                    File.WriteAllText(Path.Combine(folder, StringTable.air()), BuildPagesCsv(snapshot), Encoding.UTF8);
                } catch {
                }
                try {
                    File.WriteAllText(Path.Combine(folder, StringTable.aiS()), BuildEventsCsv(snapshot), Encoding.UTF8);
                } catch {
                }
                try {
                    File.WriteAllText(Path.Combine(folder, StringTable.ais()), BuildSummaryText(snapshot), Encoding.UTF8);
                } catch {
                }
                return folder;
            } catch {
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes label-and-value lines with session totals summed from the page copy. Timestamps
        /// use the dU format and counts use the invariant culture, so the file does not depend on
        /// the machine's culture. While the session is still running, the end time and duration are
        /// taken from now, and the seconds value is truncated, so 90.9 s is written as 90.
        /// </summary>
        private string BuildSummaryText(PageRecord[] snapshot) {
            int searches = 0;
            int hits = 0;
            int errors = 0;
            int events = 0;
            int warnings = 0;
            for (int i = 0; i < snapshot.Length; i++) {
                searches += snapshot[i].GetTotalSearchCount();
                hits += snapshot[i].HitCount;
                errors += snapshot[i].ErrorCount;
                events += snapshot[i].GetEventCount();
                warnings += snapshot[i].GetNoticeCount();
            }
            DateTime end = sessionEnd == DateTime.MinValue ? DateTime.Now : sessionEnd;
            StringBuilder text = new StringBuilder();
            text.AppendLine(StringTable.aiT() + sessionStart.ToString(StringTable.dU()));
            text.AppendLine(StringTable.ait() + end.ToString(StringTable.dU()));
            text.AppendLine(StringTable.aiU() + ((int)(end - sessionStart).TotalSeconds).ToString(CultureInfo.InvariantCulture));
            text.AppendLine(StringTable.aiu() + snapshot.Length.ToString(CultureInfo.InvariantCulture));
            text.AppendLine(StringTable.aiV() + searches.ToString(CultureInfo.InvariantCulture));
            text.AppendLine(StringTable.aiv() + hits.ToString(CultureInfo.InvariantCulture));
            text.AppendLine(StringTable.aiW() + errors.ToString(CultureInfo.InvariantCulture));
            text.AppendLine(StringTable.aiw() + events.ToString(CultureInfo.InvariantCulture));
            text.AppendLine(StringTable.aiX() + warnings.ToString(CultureInfo.InvariantCulture));
            text.AppendLine(StringTable.aix() + (stopped ? StringTable.aCr() : StringTable.SI()));
            // Source and title go through the same pair of replacements that CsvEscape applies
            // first.
            text.AppendLine(StringTable.aiY() + (sessionSource ?? string.Empty).Replace(StringTable.LoadText546(), StringTable.aP()).Replace(StringTable.LoadText547(), StringTable.aP()));
            text.AppendLine(StringTable.aiy() + (sessionTitle ?? string.Empty).Replace(StringTable.LoadText546(), StringTable.aP()).Replace(StringTable.LoadText547(), StringTable.aP()));
            return text.ToString();
        }

        /// <summary>
        /// Sanitizes the page name and appends the Ql ending. If that file name is already a value
        /// in the map, it tries variants numbered 2 upward, built from di, the number and aiZ. The
        /// loop ends at suffix 499 and returns that candidate whether or not it is already used.
        /// </summary>
        private static string MakeUniqueFileName(Dictionary<string, string> existing, string pageName) {
            string baseName = StoragePaths.SanitizeFileName(pageName);
            string fileName = baseName + StringTable.Ql();
            for (int suffix = 2; existing.ContainsValue(fileName) && suffix < 500; suffix++) fileName = baseName + StringTable.di() + suffix.ToString() + StringTable.aiZ();
            return fileName;
        }

        /// <summary>
        /// Null becomes empty, and two substrings are replaced with aP. When the text contains a
        /// double-quote character, Bz is replaced with dv. The result is then wrapped in Bz if it
        /// contains a comma or a double quote, or starts or ends with aP. Wrapping is decided after
        /// the replacements, so a result containing quotes is always wrapped.
        /// </summary>
        private static string CsvEscape(string value) {
            string result = (value ?? string.Empty).Replace(StringTable.LoadText546(), StringTable.aP()).Replace(StringTable.LoadText547(), StringTable.aP());
            if (result.IndexOf('"') >= 0) result = result.Replace(StringTable.Bz(), StringTable.dv());
            if (result.IndexOf(',') >= 0 || result.IndexOf('"') >= 0 || result.StartsWith(StringTable.aP()) || result.EndsWith(StringTable.aP())) result = StringTable.Bz() + result + StringTable.Bz();
            return result;
        }

        /// <summary>
        /// Writes one row per page in page order, with columns joined by dt under the aiz header.
        /// Text and timestamp fields go through CsvEscape. Numeric columns use the invariant
        /// culture and are not escaped. A page never touched by SetPageState or MarkStopped has an
        /// empty last-seen column, and its duration runs to now.
        /// </summary>
        private string BuildPagesCsv(PageRecord[] snapshot) {
            StringBuilder csv = new StringBuilder();
            csv.AppendLine(StringTable.aiz());
            for (int i = 0; i < snapshot.Length; i++) {
                PageRecord page = snapshot[i];
                csv.AppendLine(string.Join(StringTable.dt(), new string[] {
                    CsvEscape(page.PageName),
                    CsvEscape(page.Referrer),
                    CsvEscape(page.Title),
                    CsvEscape(page.StartedAt.ToString(StringTable.dU())),
                    CsvEscape(page.LastSeenAt == DateTime.MinValue ? string.Empty : page.LastSeenAt.ToString(StringTable.dU())),
                    CsvEscape(FormatDuration(page.GetDuration())),
                    page.GetTotalSearchCount().ToString(CultureInfo.InvariantCulture),
                    page.HitCount.ToString(CultureInfo.InvariantCulture),
                    page.ErrorCount.ToString(CultureInfo.InvariantCulture),
                    page.GetEventCount().ToString(CultureInfo.InvariantCulture),
                    page.GetNoticeCount().ToString(CultureInfo.InvariantCulture),
                    CsvEscape(page.State)
                }));
            }
            return csv.ToString();
        }

        /// <summary>
        /// Exports only the Events lists, page by page in insertion order, with each row carrying
        /// its page name. Messages and warnings are not exported here.
        /// </summary>
        private string BuildEventsCsv(PageRecord[] snapshot) {
            StringBuilder csv = new StringBuilder();
            csv.AppendLine(StringTable.aJA());
            for (int i = 0; i < snapshot.Length; i++) {
                for (int j = 0; j < snapshot[i].Events.Count; j++) {
                    EventRecord record = snapshot[i].Events[j];
                    csv.AppendLine(string.Join(StringTable.dt(), new string[] {
                        CsvEscape(snapshot[i].PageName),
                        CsvEscape(record.Category),
                        CsvEscape(record.Message),
                        CsvEscape(record.Location),
                        CsvEscape(record.Timestamp.ToString(StringTable.dU()))
                    }));
                }
            }
            return csv.ToString();
        }

        /// <summary>
        /// Replacement order matters, because each later Replace also sees any text produced by the
        /// earlier ones. Null becomes an empty string.
        /// </summary>
        private static string HtmlEncode(string value) => (value ?? string.Empty).Replace(StringTable.CachedString1182(), StringTable.aCE()).Replace(StringTable.Mn(), StringTable.RG()).Replace(StringTable.MP(), StringTable.Rg()).Replace(StringTable.Bz(), StringTable.aCe());

        /// <summary>
        /// Hours are the total hours cut to a whole number, so a duration over a day keeps counting
        /// hours. For example, 26 h 3 min 9 s gives 26, 3 and 9, each formatted with LoadText607
        /// and joined by LoadText582.
        /// </summary>
        private static string FormatDuration(TimeSpan duration) => ((int)duration.TotalHours).ToString(StringTable.LoadText607()) + StringTable.LoadText582() + duration.Minutes.ToString(StringTable.LoadText607()) + StringTable.LoadText582() + duration.Seconds.ToString(StringTable.LoadText607());

        /// <summary>
        /// Uses the current culture, unlike the CSV and text summary, which use the invariant
        /// culture.
        /// </summary>
        private static string FormatCount(int value) => value.ToString(StringTable.CachedString976(), CultureInfo.CurrentCulture);

        /// <summary>
        /// Builds the session overview in this order: a heading with the start time and an extra
        /// part when stopped, summary tiles, a metadata table, and one table row per page linking
        /// to its file. The totals are summed again here rather than shared with BuildSummaryText.
        /// </summary>
        private string BuildIndexHtml(PageRecord[] snapshot, Dictionary<string, string> fileNames) {
            int searches = 0;
            int hits = 0;
            int errors = 0;
            int events = 0;
            int warnings = 0;
            for (int i = 0; i < snapshot.Length; i++) {
                searches += snapshot[i].GetTotalSearchCount();
                hits += snapshot[i].HitCount;
                errors += snapshot[i].ErrorCount;
                events += snapshot[i].GetEventCount();
                warnings += snapshot[i].GetNoticeCount();
            }
            DateTime end = sessionEnd == DateTime.MinValue ? DateTime.Now : sessionEnd;
            TimeSpan elapsed = end - sessionStart;
            StringBuilder html = new StringBuilder();
            html.Append(StringTable.aJa());
            html.Append(StringTable.aJB()).Append(StringTable.aJb()).Append(StringTable.aJC());
            html.Append(StringTable.aJc());
            html.Append(StringTable.aJD()).Append(HtmlEncode(sessionStart.ToString(StringTable.aJd())));
            if (stopped) html.Append(StringTable.aJE());
            html.Append(StringTable.aJe());
            html.Append(StringTable.aJF());
            AppendTile(html, FormatCount(snapshot.Length), StringTable.CachedString964(), false);
            AppendTile(html, FormatCount(searches), StringTable.aBH(), false);
            AppendTile(html, FormatCount(hits), StringTable.CachedString3474(), false);
            AppendTile(html, FormatCount(errors), StringTable.CachedString3476(), false);
            // The events tile is highlighted only when at least one event was recorded. The
            // warnings tile is added only when the warning total is above zero.
            AppendTile(html, FormatCount(events), StringTable.CachedString3477(), events > 0);
            if (warnings > 0) AppendTile(html, FormatCount(warnings), StringTable.aJf(), false);
            html.Append(StringTable.dS());
            html.Append(StringTable.aJG());
            // AppendMetaRow skips empty values, so an unset source or title produces no row.
            AppendMetaRow(html, StringTable.CachedString962(), sessionSource);
            AppendMetaRow(html, StringTable.CachedString963(), sessionTitle);
            AppendMetaRow(html, StringTable.CachedString960(), sessionStart.ToString(StringTable.dU()));
            AppendMetaRow(html, StringTable.CachedString973(), end.ToString(StringTable.dU()));
            AppendMetaRow(html, StringTable.aJg(), FormatDuration(elapsed));
            AppendMetaRow(html, StringTable.CachedString965(), sessionLimit.ToString(CultureInfo.InvariantCulture));
            // The rate row needs at least one elapsed second and one search, which also keeps the
            // division away from zero. For example, 120 searches over 60 s gives 2, formatted with
            // acg.
            if (elapsed.TotalSeconds >= 1 && searches > 0) AppendMetaRow(html, StringTable.aJH(), (searches / elapsed.TotalSeconds).ToString(StringTable.acg(), CultureInfo.InvariantCulture) + StringTable.aJh());
            html.Append(StringTable.aCm());
            // The warnings header column uses the same condition as each row's warnings cell
            // below, so the columns stay aligned.
            html.Append(StringTable.aJI()).Append(StringTable.aJi()).Append(StringTable.aJJ()).Append(warnings > 0 ? StringTable.aJj() : string.Empty).Append(StringTable.aJK());
            for (int i = 0; i < snapshot.Length; i++) {
                PageRecord page = snapshot[i];
                // A page missing from the map gets an empty link target instead of an exception.
                // The file name is URL-escaped before it is HTML-encoded, so spaces and similar
                // characters survive in the link.
                fileNames.TryGetValue(page.PageName, out string fileName);
                html.Append(StringTable.aJk()).Append(HtmlEncode(Uri.EscapeDataString(fileName ?? string.Empty))).Append(StringTable.pU()).Append(HtmlEncode(page.PageName)).Append(StringTable.aJL());
                html.Append(StringTable.aJl()).Append(FormatCount(page.GetTotalSearchCount())).Append(StringTable.pZ());
                html.Append(StringTable.aJl()).Append(FormatCount(page.HitCount)).Append(StringTable.pZ());
                html.Append(StringTable.aJl()).Append(FormatCount(page.ErrorCount)).Append(StringTable.pZ());
                html.Append(StringTable.aJM()).Append(page.GetEventCount() > 0 ? StringTable.CachedString3501() : string.Empty).Append(StringTable.pU()).Append(FormatCount(page.GetEventCount())).Append(StringTable.pZ());
                if (warnings > 0) html.Append(StringTable.aJl()).Append(FormatCount(page.GetNoticeCount())).Append(StringTable.pZ());
                html.Append(StringTable.aJl()).Append(HtmlEncode(FormatDuration(page.GetDuration()))).Append(StringTable.pZ());
                // The class comes from GetStateCssClass, which gives states it does not list an
                // empty class.
                html.Append(StringTable.aJm()).Append(GetStateCssClass(page.State)).Append(StringTable.pU()).Append(HtmlEncode(page.State)).Append(StringTable.aCg());
            }
            html.Append(StringTable.Qe());
            html.Append(StringTable.aJN()).Append(StringTable.aJn());
            html.Append(StringTable.aJO());
            return html.ToString();
        }

        /// <summary>
        /// Builds one page's detail file: a heading with name and referrer, tiles, metadata, an
        /// optional viewport section, and search terms in insertion order. It then adds tables for
        /// messages, warnings and events, each only when non-empty. The events heading is always
        /// written, with alternate text when the page has no events.
        /// </summary>
        private string BuildPageHtml(PageRecord page) {
            StringBuilder html = new StringBuilder();
            html.Append(StringTable.aJa());
            html.Append(StringTable.aJo()).Append(HtmlEncode(page.PageName)).Append(StringTable.aJP()).Append(StringTable.aJb());
            html.Append(StringTable.aJC());
            html.Append(StringTable.aJp());
            html.Append(StringTable.aJQ()).Append(HtmlEncode(page.PageName)).Append(StringTable.aJq());
            html.Append(StringTable.aJD()).Append(HtmlEncode(page.Referrer)).Append(StringTable.aJe());
            html.Append(StringTable.aJF());
            AppendTile(html, FormatCount(page.GetTotalSearchCount()), StringTable.aBH(), false);
            AppendTile(html, FormatCount(page.HitCount), StringTable.CachedString3474(), false);
            AppendTile(html, FormatCount(page.ErrorCount), StringTable.CachedString3476(), false);
            AppendTile(html, FormatCount(page.GetEventCount()), StringTable.CachedString3477(), page.GetEventCount() > 0);
            if (page.GetNoticeCount() > 0) AppendTile(html, FormatCount(page.GetNoticeCount()), StringTable.aJf(), false);
            html.Append(StringTable.dS());
            html.Append(StringTable.aJG());
            AppendMetaRow(html, StringTable.CachedString963(), page.Title);
            AppendMetaRow(html, StringTable.CachedString960(), page.StartedAt.ToString(StringTable.dU()));
            // LastSeenAt stays MinValue until SetPageState or MarkStopped touches the page. Until
            // then this row is left out.
            if (page.LastSeenAt != DateTime.MinValue) AppendMetaRow(html, StringTable.CachedString973(), page.LastSeenAt.ToString(StringTable.dU()));
            AppendMetaRow(html, StringTable.aJg(), FormatDuration(page.GetDuration()));
            AppendMetaRow(html, StringTable.aeC(), page.State);
            html.Append(StringTable.aCm());
            // Each dimension is written only when positive, so a page with only a width shows just
            // one line.
            if (page.ViewportWidth > 0 || page.ViewportHeight > 0) {
                html.Append(StringTable.aJR());
                if (page.ViewportWidth > 0) html.Append(StringTable.aJr()).Append(FormatCount(page.ViewportWidth)).Append(StringTable.aJS()).Append(StringTable.aJs()).Append(StringTable.aJT()).Append(StringTable.aJt());
                if (page.ViewportHeight > 0) html.Append(StringTable.aJr()).Append(FormatCount(page.ViewportHeight)).Append(StringTable.aJU()).Append(StringTable.aJu()).Append(StringTable.aJV());
                html.Append(StringTable.dS());
            }
            if (page.SearchTerms.Count > 0) {
                html.Append(StringTable.aJv());
                for (int i = 0; i < page.SearchTerms.Count; i++) {
                    html.Append(StringTable.aJW()).Append(HtmlEncode(page.SearchTerms[i].Term)).Append(StringTable.pZ());
                    html.Append(StringTable.aJl()).Append(FormatCount(page.SearchTerms[i].Count)).Append(StringTable.aCg());
                }
                html.Append(StringTable.Qe());
            }
            if (page.Messages.Count > 0) {
                html.Append(StringTable.aJw());
                html.Append(StringTable.aJX()).Append(StringTable.aJx()).Append(StringTable.aJY()).Append(StringTable.aJy());
                html.Append(StringTable.aJZ());
                for (int i = 0; i < page.Messages.Count; i++) {
                    EventRecord record = page.Messages[i];
                    html.Append(StringTable.aJW()).Append(HtmlEncode(record.Category)).Append(StringTable.pZ());
                    html.Append(StringTable.py()).Append(HtmlEncode(record.Message)).Append(StringTable.pZ());
                    html.Append(StringTable.py()).Append(HtmlEncode(record.Location)).Append(StringTable.aCg());
                }
                html.Append(StringTable.Qe());
            }
            if (page.Warnings.Count > 0) {
                html.Append(StringTable.aJz());
                html.Append(StringTable.ajA()).Append(StringTable.aja()).Append(StringTable.ajB());
                html.Append(StringTable.ajb());
                for (int i = 0; i < page.Warnings.Count; i++) {
                    EventRecord record = page.Warnings[i];
                    html.Append(StringTable.aJW()).Append(HtmlEncode(record.Category)).Append(StringTable.pZ());
                    html.Append(StringTable.py()).Append(HtmlEncode(record.Message)).Append(StringTable.pZ());
                    html.Append(StringTable.py()).Append(HtmlEncode(record.Location)).Append(StringTable.aCg());
                }
                html.Append(StringTable.Qe());
            }
            if (page.Events.Count > 0) {
                html.Append(StringTable.ajC());
                html.Append(StringTable.ajc());
                for (int i = 0; i < page.Events.Count; i++) {
                    EventRecord record = page.Events[i];
                    html.Append(StringTable.aJW()).Append(HtmlEncode(record.Category)).Append(StringTable.pZ());
                    html.Append(StringTable.py()).Append(HtmlEncode(record.Message)).Append(StringTable.pZ());
                    html.Append(StringTable.py()).Append(HtmlEncode(record.Location)).Append(StringTable.aCg());
                }
                html.Append(StringTable.Qe());
                // A count at the cap means AddEvent may have dropped later events, so a note
                // follows the table.
                if (page.Events.Count >= 5000) html.Append(StringTable.ajD()).Append(StringTable.ajd());
            } else {
                html.Append(StringTable.ajC());
                html.Append(StringTable.ajE());
            }
            html.Append(StringTable.aJO());
            return html.ToString();
        }

        /// <summary>
        /// Uses exact, case-sensitive matches, unlike SetPageState's guard. um maps to one class,
        /// uN and uM both map to another, and any other state gets none.
        /// </summary>
        private static string GetStateCssClass(string state) {
            if (state == StringTable.um()) return StringTable.acZ();
            if (state == StringTable.uN() || state == StringTable.uM()) return StringTable.aje();
            return string.Empty;
        }

        /// <summary>
        /// Both the value and the label are HTML-encoded. A true highlight adds the ajf class text
        /// to the tile.
        /// </summary>
        private static void AppendTile(StringBuilder html, string value, string label, bool highlight) {
            html.Append(StringTable.ajF()).Append(highlight ? StringTable.ajf() : string.Empty).Append(StringTable.pU());
            html.Append(StringTable.ajG()).Append(HtmlEncode(value)).Append(StringTable.dS());
            html.Append(StringTable.ajg()).Append(HtmlEncode(label)).Append(StringTable.ajH());
        }

        /// <summary>
        /// Rows with a null or empty value are skipped, so optional metadata never shows as a blank
        /// row.
        /// </summary>
        private static void AppendMetaRow(StringBuilder html, string label, string value) {
            if (string.IsNullOrEmpty(value)) return;
            html.Append(StringTable.aJW()).Append(HtmlEncode(label)).Append(StringTable.ajh()).Append(HtmlEncode(value)).Append(StringTable.aCg());
        }

        /// <summary>
        /// Count is a mutable field so RecordSearchTerm can raise it in place.
        /// </summary>
        internal sealed class SearchTerm {
            public string Term = string.Empty;
            public int Count;
        }
        /// <summary>
        /// One shape serves events, messages and warnings. The Add methods overwrite Timestamp with
        /// the time of recording.
        /// </summary>
        internal sealed class EventRecord {
            public string Message = string.Empty;
            public string Location = string.Empty;
            public string Category = string.Empty;
            public DateTime Timestamp = DateTime.Now;
        }
        /// <summary>
        /// Per-page state. Within this class it is changed only under syncRoot, and SaveReport
        /// reads it without the lock through the copied array.
        /// </summary>
        internal sealed class PageRecord {
            public string PageName = string.Empty;
            public string Referrer = string.Empty;
            public string Title = string.Empty;
            public DateTime StartedAt = DateTime.Now;
            public DateTime LastSeenAt = DateTime.MinValue;
            /// <summary>
            /// AddPage replaces this default with CachedString3484, so pages created through
            /// AddPage never keep it.
            /// </summary>
            public string State = StringTable.aeB();
            public int HitCount;
            public int ErrorCount;
            public int ViewportWidth;
            public int ViewportHeight;
            public readonly List<SearchTerm> SearchTerms = new List<SearchTerm>();
            public readonly List<EventRecord> Events = new List<EventRecord>();
            public readonly List<EventRecord> Messages = new List<EventRecord>();
            public readonly List<EventRecord> Warnings = new List<EventRecord>();

            /// <summary>
            /// Sums the count kept for each term, which is the highest count reported for it, not
            /// the sum of every report.
            /// </summary>
            public int GetTotalSearchCount() {
                int total = 0;
                for (int i = 0; i < SearchTerms.Count; i++) total += SearchTerms[i].Count;
                return total;
            }

            public int GetEventCount() => Events.Count;

            public int GetNoticeCount() => Warnings.Count;

            /// <summary>
            /// Runs to now while LastSeenAt is unset. A negative span, which can arise when the
            /// clock moves backwards between StartedAt and LastSeenAt, is returned as zero.
            /// </summary>
            public TimeSpan GetDuration() {
                TimeSpan duration = (LastSeenAt == DateTime.MinValue ? DateTime.Now : LastSeenAt) - StartedAt;
                if (duration.Ticks >= 0) return duration;
                return TimeSpan.Zero;
            }
        }
    }
}
