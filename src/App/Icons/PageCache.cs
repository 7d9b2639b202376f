/*
 * Holds a case-insensitive table that maps a canonical address to a replacement address, plus a
 * fallback table keyed by the organization part of an address. Both tables are loaded from a
 * two-column comma- or tab-separated file. LoadFromFile parses the file outside the lock and swaps
 * both tables in under it, so lookups never see a half-loaded state. LookupEntry, RewriteSources
 * and NormalizeSources read the tables to replace entries in semicolon-separated address lists. A
 * source path can be stored in the base folder, and LoadSavedCache reloads the mapping from it on
 * a later run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using App.Strings;

namespace App.Icons
{
    internal static class PageCache
    {
        /// <summary>
        /// Guards entries, organizationEntries and currentSource; every read and write of them
        /// takes this lock.
        /// </summary>
        private static readonly object sync = new object();
        private static readonly Dictionary<string, string> entries = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Maps an organization to the replacement from the only applied row for that organization.
        /// Organizations that appear on more than one row are left out, so the fallback is never
        /// ambiguous.
        /// </summary>
        private static readonly Dictionary<string, string> organizationEntries = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Path of the last load that applied at least one row. It is empty after Reset or after a
        /// load that applied nothing.
        /// </summary>
        private static string currentSource = string.Empty;

        public static int EntryCount
        {
            get
            {
                lock (sync)
                {
                    return entries.Count;
                }
            }
        }

        public static string CurrentSource
        {
            get
            {
                lock (sync)
                {
                    return currentSource;
                }
            }
        }

        public static void Reset()
        {
            lock (sync)
            {
                entries.Clear();
                organizationEntries.Clear();
                currentSource = string.Empty;
            }
        }

        /// <summary>
        /// Reports counts of applied, duplicate, missing and unreadable rows in message, and
        /// returns true only when at least one row was applied. A load that applies nothing still
        /// clears the current tables. Errors while opening or reading the file return false with
        /// the exception text appended, and leave the tables as they were.
        /// </summary>
        public static bool LoadFromFile(string path, out string message)
        {
            message = string.Empty;
            int rows = 0, applied = 0, duplicates = 0, missing = 0, unreadable = 0;
            // scan counts applied rows per organization, and apps keeps the replacement from the
            // first such row. cand collects the new key-to-replacement pairs before they are
            // published.
            Dictionary<string, int> scan = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, string> apps = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, string> cand = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                {
                    message = StringTable.CachedString3508();
                    return false;
                }
                string[] lines;
                try
                {
                    // The file is read first with the system default code page. It is read again
                    // as UTF-8 only when it begins with the UTF-8 byte order mark EF BB BF. If
                    // that check throws, or the file is shorter than three bytes, the first text
                    // is kept.
                    lines = File.ReadAllLines(path, Encoding.Default);
                    bool isUtf8 = false;
                    try
                    {
                        byte[] bom = new byte[3];
                        using (FileStream fs = File.OpenRead(path)) { fs.Read(bom, 0, 3); }
                        isUtf8 = bom[0] == 0xEF && bom[1] == 0xBB && bom[2] == 0xBF;
                    }
                    catch { /* 保持 ANSI */ }
                    if (isUtf8) lines = File.ReadAllLines(path, Encoding.UTF8);
                }
                catch (Exception ex)
                {
                    message = StringTable.CachedString3509() + ex.Message;
                    return false;
                }
                // Header detection applies only to the first row with at least two columns. Blank
                // and single-column lines before it do not use up the check, and a detected header
                // is taken back out of the row count.
                bool first = true;
                for (int li = 0; li < lines.Length; li++)
                {
                    string raw = lines[li] == null ? string.Empty : lines[li].TrimEnd('\r', '\n');
                    if (raw.Trim().Length == 0) continue;
                    rows++;
                    string[] columns = SplitCsvLine(raw);
                    if (columns == null || columns.Length < 2) { unreadable++; continue; }
                    string app = columns[0].Trim();
                    string man = columns[1].Trim();
                    bool firstHere = first;
                    first = false;
                    if (firstHere && IsHeaderRow(app, man)) { rows--; continue; }
                    if (app.Length == 0) { unreadable++; continue; }
                    // A replacement without '@' counts as missing, not unreadable.
                    if (man.Length == 0 || man.IndexOf('@') < 0) { missing++; continue; }
                    string key = CanonicalizeDn(app);
                    if (key.Length == 0) { unreadable++; continue; }
                    // When a canonical key repeats, the first row wins and later rows count as
                    // duplicates. Keys are compared after canonicalizing and ignoring case, so
                    // "cn=a / o=b" and "CN=A/O=B" collide.
                    if (cand.ContainsKey(key)) { duplicates++; continue; }
                    cand[key] = man;
                    applied++;
                    // Organizations are counted only from applied rows, so a duplicate row does
                    // not raise an organization's count.
                    string organization = ExtractOrganization(app);
                    if (organization.Length > 0)
                    {
                        int cnt;
                        scan.TryGetValue(organization, out cnt);
                        scan[organization] = cnt + 1;
                        if (cnt == 0) apps[organization] = man;
                    }
                }
                // Both tables are cleared and refilled in one locked step. The summary message is
                // built after the lock is released.
                lock (sync)
                {
                    entries.Clear();
                    organizationEntries.Clear();
                    foreach (KeyValuePair<string, string> kv in cand) entries[kv.Key] = kv.Value;
                    foreach (KeyValuePair<string, int> kv in scan)
                    {
                        string mapped;
                        // Only organizations seen on exactly one applied row get a fallback; two
                        // rows under one organization leave it out.
                        if (kv.Value == 1 && apps.TryGetValue(kv.Key, out mapped)) organizationEntries[kv.Key] = mapped;
                    }
                    currentSource = applied > 0 ? path : string.Empty;
                }
            }
            catch (Exception ex)
            {
                message = StringTable.CachedString3509() + ex.Message;
                return false;
            }
            StringBuilder msg = new StringBuilder();
            // Counts are formatted with a shared format string, and the singular wording is chosen
            // when a count equals 1.
            msg.Append(applied.ToString(StringTable.CachedString976())).Append(applied == 1 ? StringTable.CachedString3511() : StringTable.CachedString3510()).Append(StringTable.CachedString3512()).Append(rows.ToString(StringTable.CachedString976())).Append(rows == 1 ? StringTable.CachedString3514() : StringTable.CachedString3513());
            if (duplicates > 0) msg.Append(Environment.NewLine).Append(duplicates.ToString(StringTable.CachedString976())).Append(StringTable.CachedString3515());
            if (missing > 0) msg.Append(Environment.NewLine).Append(missing.ToString(StringTable.CachedString976())).Append(StringTable.CachedString3516());
            if (unreadable > 0) msg.Append(Environment.NewLine).Append(unreadable.ToString(StringTable.CachedString976())).Append(StringTable.CachedString3517());
            if (applied == 0) msg.Append(Environment.NewLine).Append(StringTable.CachedString3518()).Append(StringTable.CachedString3519());
            message = msg.ToString();
            return applied > 0;
        }

        /// <summary>
        /// Returns the replacement for an address, or empty when nothing matches, no file is loaded
        /// or an exception occurs. An exact canonical match is tried first, then the organization
        /// fallback.
        /// </summary>
        public static string LookupEntry(string address)
        {
            try
            {
                if (string.IsNullOrEmpty(address)) return string.Empty;
                string key = CanonicalizeDn(address);
                if (key.Length == 0) return string.Empty;
                lock (sync)
                {
                    if (entries.Count == 0) return string.Empty;
                    string value;
                    if (entries.TryGetValue(key, out value)) return value;
                    string organization = ExtractOrganization(address);
                    if (organization.Length > 0 && organizationEntries.TryGetValue(organization, out value)) return value;
                }
            }
            catch { }
            return string.Empty;
        }

        /// <summary>
        /// Replaces each mapped entry in a semicolon-separated list, and returns the input
        /// unchanged when no entry maps. Entries are trimmed, empty ones are dropped and the rest
        /// are joined with the table separator. The output therefore differs in spacing only when
        /// at least one entry was replaced.
        /// </summary>
        public static string RewriteSources(string addresses)
        {
            try
            {
                if (string.IsNullOrEmpty(addresses)) return addresses;
                lock (sync)
                {
                    if (entries.Count == 0) return addresses;
                }
                // Lists with no occurrence of the prefix that ExtractOrganization requires,
                // ignoring case, are returned as they are, without splitting.
                if (addresses.IndexOf(StringTable.bp(), StringComparison.OrdinalIgnoreCase) < 0) return addresses;
                string[] parts = addresses.Split(new char[] { ';' });
                bool changed = false;
                StringBuilder sb = new StringBuilder(addresses.Length + 32);
                for (int i = 0; i < parts.Length; i++)
                {
                    string part = parts[i].Trim();
                    if (part.Length == 0) continue;
                    // Each lookup takes the lock by itself, so a concurrent load can replace the
                    // tables between entries.
                    string mapped = LookupEntry(part);
                    if (mapped.Length > 0)
                    {
                        part = mapped;
                        changed = true;
                    }
                    if (sb.Length > 0) sb.Append(StringTable.CachedString3520());
                    sb.Append(part);
                }
                return changed ? sb.ToString() : addresses;
            }
            catch { return addresses; }
        }

        /// <summary>
        /// Unlike RewriteSources, this always rebuilds the list. Mapped entries are replaced, and
        /// unmapped entries have every case-sensitive occurrence of the prefix replaced by another
        /// value. Entries are not trimmed and empty ones are kept, so "a;;b" keeps its empty slot
        /// when rejoined with ';'.
        /// </summary>
        public static string NormalizeSources(string addresses)
        {
            try
            {
                if (string.IsNullOrEmpty(addresses)) return addresses;
                string[] parts = addresses.Split(new char[] { ';' });
                StringBuilder sb = new StringBuilder(addresses.Length + 32);
                for (int i = 0; i < parts.Length; i++)
                {
                    string part = parts[i];
                    string mapped = LookupEntry(part);
                    if (mapped.Length == 0) mapped = part.Replace(StringTable.bp(), StringTable.Eb());
                    if (sb.Length > 0) sb.Append(';');
                    sb.Append(mapped);
                }
                return sb.ToString();
            }
            catch { return addresses; }
        }

        /// <summary>
        /// Returns the file that stores the saved source path, creating the base folder if needed.
        /// It returns empty when no base folder is available or creating the folder fails.
        /// </summary>
        private static string GetSavedSourcePath()
        {
            try
            {
                string folder = StoragePaths.GetBaseFolder();
                if (string.IsNullOrEmpty(folder)) return string.Empty;
                if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                return Path.Combine(folder, StringTable.CachedString3521());
            }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Stores the path as UTF-8 without a byte order mark. A null or empty source deletes the
        /// stored file instead, so nothing is reloaded next time.
        /// </summary>
        public static void SaveToFile(string source)
        {
            try
            {
                string file = GetSavedSourcePath();
                if (file.Length == 0) return;
                if (string.IsNullOrEmpty(source))
                {
                    if (File.Exists(file)) File.Delete(file);
                    return;
                }
                File.WriteAllText(file, source, new UTF8Encoding(false));
            }
            catch { }
        }

        /// <summary>
        /// Returns the stored path only when it names a file that still exists, and empty
        /// otherwise.
        /// </summary>
        public static string LoadSavedSource()
        {
            try
            {
                string file = GetSavedSourcePath();
                if (file.Length == 0 || !File.Exists(file)) return string.Empty;
                string source = File.ReadAllText(file, Encoding.UTF8).Trim();
                return source.Length > 0 && File.Exists(source) ? source : string.Empty;
            }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Returns false with an empty message when no stored path is usable; otherwise the result
        /// and message come from LoadFromFile.
        /// </summary>
        public static bool LoadSavedCache(out string message)
        {
            message = string.Empty;
            string file = LoadSavedSource();
            if (file.Length == 0) return false;
            return LoadFromFile(file, out message);
        }

        /// <summary>
        /// Reduces an address to a comparison key. It takes the text between the first '&lt;' and
        /// the last '&gt;' when present, strips surrounding quotes and spaces, removes spaces
        /// around '/' and '=', and upper-cases the result. For example, "Name" &lt;CN=A B /
        /// O=Org&gt; becomes CN=A B/O=ORG, keeping the space inside the value.
        /// </summary>
        private static string CanonicalizeDn(string address)
        {
            try
            {
                if (string.IsNullOrEmpty(address)) return string.Empty;
                string text = address.Trim();
                int open = text.IndexOf('<');
                int close = text.LastIndexOf('>');
                if (open >= 0 && close > open) text = text.Substring(open + 1, close - open - 1).Trim();
                text = text.Trim('"', '\'', ' ');
                StringBuilder sb = new StringBuilder(text.Length);
                bool afterSeparator = false;
                for (int i = 0; i < text.Length; i++)
                {
                    char ch = text[i];
                    // At a separator, spaces already written before it are removed. Spaces right
                    // after it are skipped through afterSeparator until another character arrives.
                    if (ch == '/' || ch == '=')
                    {
                        while (sb.Length > 0 && sb[sb.Length - 1] == ' ') sb.Length = sb.Length - 1;
                        sb.Append(ch);
                        afterSeparator = true;
                        continue;
                    }
                    if (!(ch == ' ' && afterSeparator))
                    {
                        afterSeparator = false;
                        sb.Append(ch);
                    }
                }
                return sb.ToString().Trim().ToUpperInvariant();
            }
            catch { return address == null ? string.Empty : address.Trim().ToUpperInvariant(); }
        }

        /// <summary>
        /// Works on the canonical form and returns empty unless that form starts with the prefix.
        /// After the prefix test, the first three characters are dropped and the text is cut at the
        /// next '/'.
        /// </summary>
        private static string ExtractOrganization(string address)
        {
            try
            {
                string text = CanonicalizeDn(address);
                if (!text.StartsWith(StringTable.bp(), StringComparison.OrdinalIgnoreCase)) return string.Empty;
                text = text.Substring(3);
                int slash = text.IndexOf('/');
                if (slash >= 0) text = text.Substring(0, slash);
                return text.Trim();
            }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Tab is the separator only when the line has a tab and no comma. Quotes toggle quoted
        /// mode, and a doubled quote inside quotes yields one quote, so a,"b,c",d gives a | b,c |
        /// d. There is always at least one field, so a line without a separator yields a single
        /// field and is counted unreadable.
        /// </summary>
        private static string[] SplitCsvLine(string line)
        {
            try
            {
                char sep = ',';
                if (line.IndexOf('\t') >= 0 && line.IndexOf(',') < 0) sep = '\t';
                List<string> fields = new List<string>();
                StringBuilder sb = new StringBuilder();
                bool quoted = false;
                for (int i = 0; i < line.Length; i++)
                {
                    char c = line[i];
                    if (c == '"')
                    {
                        if (quoted && i + 1 < line.Length && line[i + 1] == '"') { sb.Append('"'); i++; }
                        else quoted = !quoted;
                    }
                    else if (c == sep && !quoted) { fields.Add(sb.ToString()); sb.Length = 0; }
                    else sb.Append(c);
                }
                fields.Add(sb.ToString());
                return fields.ToArray();
            }
            catch { return null; }
        }

        /// <summary>
        /// A row that looks like data is never a header: either the left cell starts with the
        /// prefix or the right cell contains '@'. Otherwise the row is a header when either cell
        /// contains one of the fixed strings listed.
        /// </summary>
        private static bool IsHeaderRow(string first, string second)
        {
            try
            {
                string left = first.Trim().ToUpperInvariant();
                string right = second.Trim().ToUpperInvariant();
                if (left.StartsWith(StringTable.bp()) || right.IndexOf('@') >= 0) return false;
                return left.IndexOf(StringTable.CachedString3522()) >= 0
                    || left.IndexOf(StringTable.CachedString3523()) >= 0
                    || left.IndexOf(StringTable.CachedString3524()) >= 0
                    || right.IndexOf(StringTable.LoadText627()) >= 0
                    || right.IndexOf(StringTable.CachedString3525()) >= 0
                    || right.IndexOf(StringTable.CachedString3526()) >= 0;
            }
            catch { return false; }
        }
    }
}
