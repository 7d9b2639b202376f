/*
 * Builds and creates a folder layout under the user's local application data folder, and appends
 * CSV and text log records there. All locations hang off GetBaseFolder. Per-user, history, metrics
 * and detailed-log paths insert the session stamp as a subfolder when one is set, then a user or
 * database folder, then sanitized relative segments. Paths resolved before SetSessionStamp lack
 * the stamp level. sessionLock guards the stamp and serializes every log append. Failures are
 * mostly swallowed, giving an empty string that callers must treat as no location.
 */
using System;
using System.IO;
using System.Text;
using App.Strings;

namespace App.Icons
{
    internal static class StoragePaths
    {
        private const string VendorFolderName = "SyriRa";
        private const string ProductFolderName = "nMigrator";

        /// <summary>
        /// Optional override returned by GetRootPath. Once set it cannot be cleared, since
        /// SetRootPath ignores null and empty values.
        /// </summary>
        private static string rootPath;
        /// <summary>
        /// Limit for a resolved per-user path. A longer result falls back to the user folder itself
        /// in ResolveUserSubfolder.
        /// </summary>
        private const int MaxUserPathLength = 170;
        public const int MaxTotalPathLength = 240;

        /// <summary>
        /// Formatted session time inserted as a folder level by the resolvers; empty until
        /// SetSessionStamp runs.
        /// </summary>
        private static string sessionStamp = string.Empty;
        private static readonly object sessionLock = new object();

        /// <summary>
        /// Local application data plus two fixed folder levels; the folder is not created here.
        /// Returns empty when the special folder is unavailable or an exception occurs.
        /// </summary>
        public static string GetBaseFolder()
        {
            try
            {
                string appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                if (string.IsNullOrEmpty(appData)) return string.Empty;
                return Path.Combine(Path.Combine(appData, StringTable.aAl()), StringTable.aAM());
            }
            catch { return string.Empty; }
        }

        /// <summary>
        /// The data folder under the base, created on demand.
        /// </summary>
        public static string GetDataFolder()
        {
            try
            {
                string root = GetBaseFolder();
                if (string.IsNullOrEmpty(root)) return string.Empty;
                string folder = Path.Combine(root, StringTable.LoadText590());
                if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                return folder;
            }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Creates a folder named from the time. When it already exists, suffixes 2 to 99, wrapped
        /// in fixed text, are tried. If all of those exist, the suffix-99 folder is returned even
        /// though it already exists, since creating an existing directory does not fail.
        /// </summary>
        public static string CreateTimestampedFolder(DateTime time)
        {
            try
            {
                string dataFolder = GetDataFolder();
                if (string.IsNullOrEmpty(dataFolder)) return string.Empty;
                string name = time.ToString(StringTable.LoadText586());
                string path = Path.Combine(dataFolder, name);
                for (int suffix = 2; Directory.Exists(path) && suffix < 100; suffix++)
                    path = Path.Combine(dataFolder, name + StringTable.di() + suffix + StringTable.Cu());
                Directory.CreateDirectory(path);
                return path;
            }
            catch { return string.Empty; }
        }

        /// <summary>
        /// The log folder under the base, created on demand; GetRootPath also returns it when no
        /// override is set.
        /// </summary>
        public static string GetLogFolder()
        {
            try
            {
                string root = GetBaseFolder();
                if (string.IsNullOrEmpty(root)) return string.Empty;
                string folder = Path.Combine(root, StringTable.CachedString3568());
                if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                return folder;
            }
            catch { return string.Empty; }
        }

        public static void SetRootPath(string path)
        {
            try
            {
                if (!string.IsNullOrEmpty(path)) rootPath = path;
            }
            catch { }
        }

        public static string GetRootPath()
        {
            try
            {
                if (!string.IsNullOrEmpty(rootPath)) return rootPath;
            }
            catch { }
            return GetLogFolder();
        }

        /// <summary>
        /// Checks write access by creating and deleting a uniquely named probe file. Any failure,
        /// including a missing folder, returns false.
        /// </summary>
        public static bool IsWritableFolder(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path) || !Directory.Exists(path)) return false;
                string probe = Path.Combine(path, StringTable.CachedString3569() + Guid.NewGuid().ToString(StringTable.LoadText564()) + StringTable.CachedString3570());
                using (File.Create(probe)) { }
                File.Delete(probe);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Uses the same time format as CreateTimestampedFolder, so a stamp matches a timestamped
        /// folder name made for the same time.
        /// </summary>
        public static void SetSessionStamp(DateTime time)
        {
            lock (sessionLock)
            {
                sessionStamp = time.ToString(StringTable.LoadText586());
            }
        }

        /// <summary>
        /// The state folder under the base, which is not created here. It serves as the base for
        /// per-user state folders and for GetSessionFolder.
        /// </summary>
        public static string GetStateFilePath()
        {
            try
            {
                string root = GetBaseFolder();
                if (string.IsNullOrEmpty(root)) return string.Empty;
                return Path.Combine(root, StringTable.CachedString3571());
            }
            catch { return string.Empty; }
        }

        /// <summary>
        /// The state folder plus the sanitized stamp when one is set; nothing is created.
        /// </summary>
        public static string GetSessionFolder()
        {
            try
            {
                string logBase = GetStateFilePath();
                if (string.IsNullOrEmpty(logBase)) return string.Empty;
                string sub;
                lock (sessionLock)
                {
                    sub = sessionStamp;
                }
                if (string.IsNullOrEmpty(sub)) return logBase;
                return Path.Combine(logBase, SanitizeFileName(sub));
            }
            catch { return string.Empty; }
        }

        public static string GetSessionStamp()
        {
            lock (sessionLock)
            {
                return sessionStamp;
            }
        }

        public static string GetIndexFilePath()
        {
            try
            {
                string root = GetBaseFolder();
                if (string.IsNullOrEmpty(root)) return string.Empty;
                return Path.Combine(root, StringTable.CachedString3572());
            }
            catch { return string.Empty; }
        }

        /// <summary>
        /// This and ResolveInSettingsFolder share ResolveUserSubfolder and differ only in their
        /// base folder.
        /// </summary>
        public static string ResolveInDataFolder(string user, string relativePath, out bool tooLong)
        {
            return ResolveUserSubfolder(GetIndexFilePath(), user, relativePath, out tooLong);
        }

        public static void AppendDataLog(string user, string scope, string source, string mailbox, string count, string status)
        {
            AppendScanLog(GetIndexFilePath(), user, scope, source, mailbox, count, status);
        }

        public static string GetSettingsFilePath()
        {
            try
            {
                string root = GetBaseFolder();
                if (string.IsNullOrEmpty(root)) return string.Empty;
                return Path.Combine(root, StringTable.CachedString3573());
            }
            catch { return string.Empty; }
        }

        public static string ResolveInSettingsFolder(string user, string relativePath, out bool tooLong)
        {
            return ResolveUserSubfolder(GetSettingsFilePath(), user, relativePath, out tooLong);
        }

        public static string GetTempFilePath()
        {
            try
            {
                string root = GetBaseFolder();
                if (string.IsNullOrEmpty(root)) return string.Empty;
                return Path.Combine(root, StringTable.CachedString3574());
            }
            catch { return string.Empty; }
        }

        private static readonly char[] PathSeparators = { '\\', '/' };

        /// <summary>
        /// Sanitizes a segment and cuts it to maxLength characters, where zero or less means no
        /// cut. It then trims trailing whitespace left by the cut and substitutes a fixed name if
        /// nothing remains.
        /// </summary>
        private static string TrimSegment(string name, int maxLength)
        {
            string segment = SanitizeFileName(name);
            if (maxLength > 0 && segment.Length > maxLength) segment = segment.Substring(0, maxLength).TrimEnd(new char[0]);
            if (segment.Length == 0) segment = StringTable.Qr();
            return segment;
        }

        private static string GetUserStateFolder(string user)
        {
            return BuildUserFolder(user, GetStateFilePath());
        }

        /// <summary>
        /// Returns the base, then the sanitized session stamp when set, then the user name cut to
        /// 40 characters, or a fixed placeholder for an empty user. Nothing is created, and an
        /// empty base gives empty.
        /// </summary>
        private static string BuildUserFolder(string user, string baseFolder)
        {
            if (string.IsNullOrEmpty(baseFolder)) return string.Empty;
            string sub;
            lock (sessionLock)
            {
                sub = sessionStamp;
            }
            if (!string.IsNullOrEmpty(sub)) baseFolder = Path.Combine(baseFolder, SanitizeFileName(sub));
            return Path.Combine(baseFolder, TrimSegment(string.IsNullOrEmpty(user) ? StringTable.CachedString3575() : user, 40));
        }

        /// <summary>
        /// Same as ResolveInStateFolder with the too-long flag discarded, so the caller cannot tell
        /// whether its relative path was dropped.
        /// </summary>
        public static string ResolveSessionPath(string user, string relativePath)
        {
            bool tooLong;
            return ResolveInStateFolder(user, relativePath, out tooLong);
        }

        public static string ResolveInStateFolder(string user, string relativePath, out bool tooLong)
        {
            return ResolveUserSubfolder(GetStateFilePath(), user, relativePath, out tooLong);
        }

        public static string ResolveInTempFolder(string user, string relativePath, out bool tooLong)
        {
            return ResolveUserSubfolder(GetTempFilePath(), user, relativePath, out tooLong);
        }

        /// <summary>
        /// Appends each segment of relativePath, split on '\\' and '/', to the user folder,
        /// skipping empty segments and two reserved values and capping each segment at 30
        /// characters. A result over 170 characters sets tooLong and uses the user folder alone.
        /// For a 120 character user folder, two 30 character segments give 120 + 31 + 31 = 182, so
        /// both are dropped. The chosen folder is created; on an exception the method returns
        /// empty.
        /// </summary>
        private static string ResolveUserSubfolder(string baseFolder, string user, string relativePath, out bool tooLong)
        {
            tooLong = false;
            try
            {
                string userFolder = BuildUserFolder(user, baseFolder);
                if (string.IsNullOrEmpty(userFolder)) return string.Empty;
                string pathSoFar = userFolder;
                if (!string.IsNullOrEmpty(relativePath))
                {
                    string[] parts = relativePath.Split(PathSeparators);
                    foreach (string part in parts)
                    {
                        string segment = part.Trim();
                        if (segment.Length == 0 || segment == StringTable.e()) continue;
                        if (segment == StringTable.CachedString3576()) continue;
                        pathSoFar = Path.Combine(pathSoFar, TrimSegment(segment, 30));
                    }
                }
                // The check covers the whole path, so a user folder that is itself over 170
                // characters is returned as it is, with tooLong set.
                if (pathSoFar.Length > MaxUserPathLength)
                {
                    tooLong = true;
                    pathSoFar = userFolder;
                }
                if (!Directory.Exists(pathSoFar)) Directory.CreateDirectory(pathSoFar);
                return pathSoFar;
            }
            catch { return string.Empty; }
        }

        public static void AppendSessionLog(string user, string scope, string source, string mailbox, string count, string status)
        {
            AppendScanLog(GetStateFilePath(), user, scope, source, mailbox, count, status);
        }

        public static void AppendTempLog(string user, string scope, string source, string mailbox, string count, string status)
        {
            AppendScanLog(GetTempFilePath(), user, scope, source, mailbox, count, status);
        }

        /// <summary>
        /// Appends one CSV row to a per-user file under baseFolder, writing the header line first
        /// when the file is new. The existence check and the write both sit inside sessionLock, so
        /// two threads cannot both see a new file and write the header twice.
        /// </summary>
        private static void AppendScanLog(string baseFolder, string user, string scope, string source, string mailbox, string count, string status)
        {
            try
            {
                string dir = BuildUserFolder(user, baseFolder);
                if (string.IsNullOrEmpty(dir)) return;
                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                string file = Path.Combine(dir, StringTable.CachedString3577());
                lock (sessionLock)
                {
                    bool isNew = !File.Exists(file);
                    using (StreamWriter w = new StreamWriter(file, true, Encoding.UTF8))
                    {
                        if (isNew)
                        {
                            w.WriteLine(StringTable.CachedString3578());
                        }
                        // Fields are joined with a fixed separator in the order timestamp, user,
                        // scope, source, mailbox, count, status. Each field goes through CsvQuote.
                        w.WriteLine(String.Join(StringTable.dt(), new string[]
                        {
                            CsvQuote(DateTime.Now.ToString(StringTable.dU())), CsvQuote(user), CsvQuote(scope), CsvQuote(source), CsvQuote(mailbox), CsvQuote(count), CsvQuote(status)
                        }));
                    }
                }
            }
            catch { /* 日志记录是 best-effort —— 绝不能让迁移崩溃 */ }
        }

        /// <summary>
        /// The history folder for a database, with no relative path below it.
        /// </summary>
        public static string GetFolderForName(string database)
        {
            return ResolveHistoryFolder(database, string.Empty);
        }

        public static string GetHistoryRootPath()
        {
            try
            {
                string root = GetBaseFolder();
                if (string.IsNullOrEmpty(root)) return string.Empty;
                return Path.Combine(root, StringTable.CachedString3579());
            }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Unlike ResolveUserSubfolder, each segment here is only sanitized, which caps it at 80
        /// characters, and there is no total length check. An empty database name gets the same
        /// placeholder used for empty users.
        /// </summary>
        public static string ResolveHistoryFolder(string database, string relativePath)
        {
            try
            {
                string root = GetBaseFolder();
                if (string.IsNullOrEmpty(root)) return string.Empty;
                string path = Path.Combine(root, StringTable.CachedString3579());
                string sub;
                lock (sessionLock)
                {
                    sub = sessionStamp;
                }
                if (!string.IsNullOrEmpty(sub)) path = Path.Combine(path, SanitizeFileName(sub));
                path = Path.Combine(path, SanitizeFileName(string.IsNullOrEmpty(database) ? StringTable.CachedString3575() : database));
                if (!string.IsNullOrEmpty(relativePath))
                {
                    string[] parts = relativePath.Split(PathSeparators);
                    foreach (string part in parts)
                    {
                        string segment = part.Trim();
                        if (segment.Length == 0 || segment == StringTable.e() || segment == StringTable.CachedString3576()) continue;
                        path = Path.Combine(path, SanitizeFileName(segment));
                    }
                }
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                return path;
            }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Appends a row to one metrics file per session under the history folder, not one per
        /// user. Size is written in whole mebibytes by integer division: 5,000,000 bytes gives
        /// 5,000,000 / 1024 = 4882, then 4882 / 1024 = 4.
        /// </summary>
        public static void AppendMetricsLog(string source, string activity, string user, string database, string items, long sizeBytes, string detail)
        {
            try
            {
                string root = GetBaseFolder();
                if (string.IsNullOrEmpty(root)) return;
                string path = Path.Combine(root, StringTable.CachedString3579());
                string sub;
                lock (sessionLock)
                {
                    sub = sessionStamp;
                }
                if (!string.IsNullOrEmpty(sub)) path = Path.Combine(path, SanitizeFileName(sub));
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                string file = Path.Combine(path, StringTable.CachedString3580());
                // The lock is taken again only around the file write; the stamp read above took it
                // separately.
                lock (sessionLock)
                {
                    bool isNew = !File.Exists(file);
                    using (StreamWriter w = new StreamWriter(file, true, Encoding.UTF8))
                    {
                        if (isNew)
                        {
                            w.WriteLine(StringTable.CachedString3581());
                        }
                        w.WriteLine(String.Join(StringTable.dt(), new string[]
                        {
                            CsvQuote(DateTime.Now.ToString(StringTable.dU())), CsvQuote(source), CsvQuote(activity), CsvQuote(user), CsvQuote(database), CsvQuote(items), CsvQuote((sizeBytes / 1024 / 1024).ToString()), CsvQuote(detail)
                        }));
                    }
                }
            }
            catch { /* 追踪是 best-effort —— 绝不能让迁移崩溃 */ }
        }

        /// <summary>
        /// Appends a readable multi-line entry to one file per session under the temp folder,
        /// unless skip is set. A new file first gets a fixed block of heading lines. Each entry
        /// lists the time and user (with the mailbox when given), size and source, and target. It
        /// then gives the container when given and either the failure text or two fixed lines, and
        /// ends with a blank line.
        /// </summary>
        public static void AppendDetailedLog(string user, string container, string target, string mailbox, string source, long size, string failure, bool skip)
        {
            try
            {
                if (skip) return;
                string dir = GetTempFilePath();
                if (string.IsNullOrEmpty(dir)) return;
                string sub;
                lock (sessionLock)
                {
                    sub = sessionStamp;
                }
                if (!string.IsNullOrEmpty(sub)) dir = Path.Combine(dir, SanitizeFileName(sub));
                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                string file = Path.Combine(dir, StringTable.CachedString3582());
                bool hasFail = !string.IsNullOrEmpty(failure);
                string detailText = string.Empty;
                if (hasFail)
                {
                    detailText = failure;
                    try
                    {
                        // Failure text that begins with this log folder's path is shortened to the
                        // part below it, so dir + "\\sub\\a.txt" becomes "sub\\a.txt". If nothing
                        // would remain, the full text is kept.
                        if (detailText.StartsWith(dir, StringComparison.OrdinalIgnoreCase))
                        {
                            detailText = detailText.Substring(dir.Length).TrimStart('\\', '/');
                            if (detailText.Length == 0) detailText = failure;
                        }
                    }
                    catch { }
                }
                lock (sessionLock)
                {
                    bool isNew = !File.Exists(file);
                    using (StreamWriter w = new StreamWriter(file, true, Encoding.UTF8))
                    {
                        if (isNew)
                        {
                            w.WriteLine(StringTable.CachedString3583());
                            w.WriteLine(StringTable.CachedString3584());
                            w.WriteLine(StringTable.CachedString3583());
                            w.WriteLine();
                            w.WriteLine(StringTable.CachedString3585());
                            w.WriteLine(StringTable.CachedString3586());
                            w.WriteLine(StringTable.CachedString3587());
                            w.WriteLine(StringTable.CachedString3588());
                            w.WriteLine();
                            w.WriteLine(StringTable.CachedString3589());
                            w.WriteLine(StringTable.CachedString3590());
                            w.WriteLine(StringTable.CachedString3591());
                            w.WriteLine();
                            w.WriteLine(StringTable.CachedString3592());
                            w.WriteLine(StringTable.CachedString3593());
                            w.WriteLine(StringTable.CachedString3594());
                            w.WriteLine();
                            w.WriteLine(StringTable.CachedString3595());
                            w.WriteLine(StringTable.CachedString3596());
                            w.WriteLine(StringTable.CachedString3597());
                            w.WriteLine(StringTable.CachedString3598());
                            w.WriteLine(StringTable.CachedString3599());
                            w.WriteLine();
                            w.WriteLine(StringTable.CachedString3583());
                            w.WriteLine();
                        }
                        w.WriteLine(DateTime.Now.ToString(StringTable.dU()) + StringTable.aN() + (string.IsNullOrEmpty(user) ? StringTable.CachedString3600() : user)
                            + (string.IsNullOrEmpty(mailbox) ? string.Empty : StringTable.CachedString3601() + mailbox));
                        w.WriteLine(StringTable.CachedString3602() + FormatSize(size) + StringTable.ao() + (string.IsNullOrEmpty(source) ? StringTable.CachedString3603() : source));
                        w.WriteLine(StringTable.CachedString3604() + (string.IsNullOrEmpty(target) ? StringTable.br() : target) + StringTable.Bz());
                        if (!string.IsNullOrEmpty(container)) w.WriteLine(StringTable.CachedString3605() + container);
                        if (hasFail) w.WriteLine(StringTable.CachedString3606() + detailText);
                        else
                        {
                            w.WriteLine(StringTable.CachedString3607());
                            w.WriteLine(StringTable.CachedString3608());
                        }
                        w.WriteLine();
                    }
                }
            }
            catch { /* 错误追踪是 best-effort —— 绝不能让迁移崩溃 */ }
        }

        /// <summary>
        /// Picks the unit by size. From 1 MiB up it shows mebibytes as a formatted decimal. From 1
        /// KiB up it shows whole kibibytes, truncated, so 1,536 bytes prints as 1. Smaller values
        /// print as plain bytes.
        /// </summary>
        private static string FormatSize(long bytes)
        {
            try
            {
                if (bytes >= 1024L * 1024L) { double megabytes = bytes / (1024.0 * 1024.0); return megabytes.ToString(StringTable.acg()) + StringTable.dl(); }
                if (bytes >= 1024L) return (bytes / 1024).ToString() + StringTable.CachedString3609();
                return bytes.ToString() + StringTable.CachedString3610();
            }
            catch { return StringTable.CachedString3611(); }
        }

        // 包裹一条字段值，使值内部的任何 CSV 分隔符都不会错位各列
        private static string CsvQuote(string value)
        {
            string escaped = (value ?? string.Empty).Replace(StringTable.Bz(), StringTable.dv());
            return StringTable.Bz() + escaped + StringTable.Bz();
        }

        /// <summary>
        /// Trims the name and replaces every character that is invalid in a file name, which on
        /// Windows includes '\\' and '/'. It then cuts the result to 80 characters and substitutes
        /// a fixed name when it is empty.
        /// </summary>
        public static string SanitizeFileName(string name)
        {
            try
            {
                string text = (name ?? string.Empty).Trim();
                char[] bad = Path.GetInvalidFileNameChars();
                for (int i = 0; i < bad.Length; i++) text = text.Replace(bad[i].ToString(), StringTable.LoadText583());
                if (text.Length > 80) text = text.Substring(0, 80);
                if (text.Length == 0) text = StringTable.CachedString3467();
                return text;
            }
            catch { return StringTable.CachedString3467(); }
        }
    }
}
