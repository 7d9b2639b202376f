/*
 * Appends diagnostic text to one log file. Each line carries a timestamp, the managed thread id
 * and the calling thread's task description, and every write goes through GetWriter while SyncRoot
 * is held. Worker threads register a per-thread context with BeginThreadContext, mark progress
 * with SetThreadDetail and RecordThreadCall, and leave with EndThreadContext. The context lives
 * both in a ThreadStatic field and in a dictionary guarded by ContextLock. A background loop
 * started by StartHeartbeat posts numbered pings to a UI control and scans that dictionary every
 * 30 s, logging a UI thread that stopped answering and workers silent for two minutes or more.
 * Crash handlers write through WriteCritical, which waits for the lock only briefly.
 * NotesDocumentHelper wraps Domino document calls, returning false or empty values on failure and
 * logging through FileLogger.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using App.Strings;
using Domino;

namespace App.Icons
{
    /// <summary>
    /// Диагностический файл-лог: заголовок сессии, строки с меткой времени и номером потока,
    /// учёт рабочих потоков, сторож "молчащих" потоков и перехват необработанных исключений.
    /// </summary>
    static class FileLogger
    {
        /// <summary>
        /// Each thread sees only its own context here, so its owner can read and update it without
        /// locks. BeginThreadContext also stores the same object in threadContexts, which lets the
        /// heartbeat thread read its counters.
        /// </summary>
        [ThreadStatic]
        private static ThreadLogContext currentContext;
        private static Thread heartbeatThread;
        private static ManualResetEvent heartbeatStop;
        private static Control heartbeatTarget;
        /// <summary>
        /// Number of the last ping the UI thread actually ran. SendHeartbeat compares it with
        /// lastPing to count pings still waiting in the UI queue.
        /// </summary>
        private static volatile int lastAckPing;
        /// <summary>
        /// Number of the last ping sent. Only the heartbeat thread increments it, and
        /// StartHeartbeat resets it to zero.
        /// </summary>
        private static volatile int lastPing;
        /// <summary>
        /// Incremented by every StartHeartbeat call. Pings queued by an earlier run carry the old
        /// value, so ApplyPing ignores them when they finally run.
        /// </summary>
        private static volatile int heartbeatGeneration;
        /// <summary>
        /// A worker whose last sign of life is at least 120,000 ms (2 minutes) old counts as
        /// silent. This is also the starting value of a context's timeoutMs.
        /// </summary>
        private const int SilenceThresholdMs = 120000;
        /// <summary>
        /// Makes RegisterGlobalHandlers subscribe once, so a second call does not double every
        /// crash line.
        /// </summary>
        private static bool handlersRegistered;
        /// <summary>
        /// Guards logWriter, headerWritten, writeCount and changes of logPath. GetWriter and
        /// CloseWriter expect the caller to hold it.
        /// </summary>
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// When false, WriteLine, WriteDetailedEntry and LogInvocation return early, and TimedScope
        /// starts no watcher thread.
        /// </summary>
        public static bool loggingEnabled = true;

        /// <summary>
        /// Full path of the current log file. An empty value means no initialization has succeeded
        /// yet, and WriteLine then calls InitializeLogFile(null).
        /// </summary>
        private static volatile string logPath;
        /// <summary>
        /// Last folder passed in or chosen as the default. While it stays the same, the directory
        /// creation and writability check are not repeated.
        /// </summary>
        private static volatile string requestedFolder;
        /// <summary>
        /// Folder actually used for requestedFolder. It is either that folder itself or the
        /// StoragePaths fallback.
        /// </summary>
        private static volatile string resolvedFolder;
        /// <summary>
        /// Opened lazily by GetWriter and closed by CloseWriter. A null value means the next write
        /// reopens the file in append mode.
        /// </summary>
        private static StreamWriter logWriter;
        /// <summary>
        /// True once the session header has gone into the current file. It is reset when logPath
        /// moves to another file.
        /// </summary>
        private static bool headerWritten = false;
        /// <summary>
        /// Counts GetWriter calls since the writer was opened or since the last existence check. It
        /// drives the check every 200 writes.
        /// </summary>
        private static int writeCount;

        // Флаг трассировки: при false вызовы Trace() ничего не пишут.
        public static volatile bool tracingEnabled = true;

        /// <summary>
        /// Учёт живых рабочих потоков. Ключ — ManagedThreadId потока,
        /// значение — описание задачи и счётчик/время последнего сообщения.
        /// </summary>
        private static readonly Dictionary<int, ThreadLogContext> threadContexts = new Dictionary<int, ThreadLogContext>();
        /// <summary>
        /// Kept separate from SyncRoot so that snapshotting the registry and writing to the file
        /// never nest. The snapshot methods release ContextLock before they call WriteLine.
        /// </summary>
        private static readonly object ContextLock = new object();

        /// <summary>
        /// Состояние одного рабочего потока (только для диагностического журнала).
        /// </summary>
        private sealed class ThreadLogContext
        {
            /// <summary>Описание задачи, задаётся при старте потока.</summary>
            public string baseName;

            /// <summary>Уточнение текущего шага.</summary>
            public string detail;

            /// <summary>Сколько сообщений обработано — растёт при каждом сообщении потока.</summary>
            public volatile int callCount;

            /// <summary>TickCount момента запуска задачи или текущего шага.</summary>
            public int startTicks;

            /// <summary>TickCount последнего сообщения потока (для определения "молчит").</summary>
            public volatile int lastTicks;

            /// <summary>TickCount момента начала учёта (для определения общей длительности).</summary>
            public int firstTicks;

            /// <summary>Снимок описания потока на момент прошлого уведомления.</summary>
            public string lastSnapshot;

            /// <summary>Счётчик обработанных сообщений на момент прошлого уведомления.</summary>
            public int lastReportedCount = -1;

            /// <summary>Интервал до следующего уведомления о молчащем потоке, мс.</summary>
            public int timeoutMs;

            /// <summary>Формирует описание для журнала: задача и, если есть, текущий шаг.</summary>
            public string BuildKey()
            {
                // A null baseName falls back to a StringTable text, so the key is never null.
                string title = baseName ?? StringTable.aMT();
                string step = detail;
                if (!string.IsNullOrEmpty(step))
                {
                    // A non-empty step is appended after a separator, for example title "Import"
                    // with detail "page 3". An empty or null step leaves only the title.
                    return title + StringTable.aMt() + step;
                }
                return title;
            }
        }

        /// <summary>
        /// Замер длительности внешнего вызова: пишет строку начала, периодически — сколько
        /// вызов уже длится, и строку завершения с длительностью.
        /// </summary>
        private sealed class TimedScope : IDisposable
        {
            private readonly string name;
            private readonly Stopwatch stopwatch;
            /// <summary>
            /// Set by Dispose. It wakes the watcher's WaitOne, which returns true and ends the
            /// loop.
            /// </summary>
            private readonly ManualResetEvent done;
            private readonly Thread watcher;

            public TimedScope(string title)
            {
                // Stores an empty string for a null title, so name is never null.
                name = title ?? string.Empty;
                // Started before the start line is written, so the reported durations include that
                // write.
                stopwatch = Stopwatch.StartNew();
                done = new ManualResetEvent(false);
                WriteLine(StringTable.aN() + name + StringTable.aMU());
                // With logging off there is no watcher thread. Dispose still works because done
                // already exists.
                if (!loggingEnabled)
                {
                    return;
                }
                // If the thread cannot be created, the scope still writes its start and end lines,
                // only without progress lines.
                try
                {
                    // Runs as a background thread, so a scope that is never disposed does not keep
                    // the process alive.
                    watcher = new Thread(new ThreadStart(Watch));
                    watcher.IsBackground = true;
                    watcher.Name = StringTable.aMu();
                    watcher.Start();
                }
                catch
                {
                    watcher = null;
                }
            }

            private void Watch()
            {
                try
                {
                    // Starts at 0, so the first wait is 5 s. It is updated only after each
                    // timeout, so the interval chosen next depends on the last measurement.
                    int elapsed = 0;
                    // Первую минуту — отметка раз в 5 с, дальше раз в 30 с.
                    while (!done.WaitOne(elapsed < 60000 ? 5000 : 30000, false))
                    {
                        elapsed = (int)stopwatch.ElapsedMilliseconds;
                        // Integer division reports whole seconds, so 7,800 ms prints 7.
                        WriteLine(StringTable.aN() + name + StringTable.aMV() + (elapsed / 1000).ToString() + StringTable.CE());
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Signals the watcher first, then writes the end line with the total time in
            /// milliseconds. Any exception is dropped so that leaving a using block never throws
            /// from here.
            /// </summary>
            public void Dispose()
            {
                try
                {
                    done.Set();
                    WriteLine(StringTable.aN() + name + StringTable.aMv() + stopwatch.ElapsedMilliseconds.ToString() + StringTable.LoadText609());
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Отметка живости UI-потока: выполняется через BeginInvoke и подтверждает номер отметки.
        /// </summary>
        private sealed class HeartbeatRequest
        {
            /// <summary>
            /// Copied from heartbeatGeneration when the ping is created. ApplyPing compares it to
            /// recognise pings from an earlier run.
            /// </summary>
            public int generation;
            /// <summary>
            /// Sequence number taken from lastPing + 1 at send time.
            /// </summary>
            public int pingNumber;

            /// <summary>
            /// Runs on the UI thread through BeginInvoke. Without the generation check, ping 5 from
            /// a previous run could set lastAckPing to 5 after a restart reset lastPing to 0,
            /// hiding later misses.
            /// </summary>
            internal void ApplyPing()
            {
                if (heartbeatGeneration == generation)
                {
                    lastAckPing = pingNumber;
                }
            }
        }

        /// <summary>
        /// Returns the configured path, or the default file name in the temp folder, without
        /// creating, opening or initializing anything. It returns an empty string if the temp path
        /// lookup throws.
        /// </summary>
        public static string ResolveLogPath()
        {
            if (!string.IsNullOrEmpty(logPath))
            {
                return logPath;
            }
            try
            {
                return Path.Combine(Path.GetTempPath(), StringTable.CachedString3327());
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Привязывает файл-лог к папке (пустая строка = %TEMP%). Если папка недоступна
        /// на запись, используется стандартная папка логов. Ошибки не выбрасываются.
        /// </summary>
        public static void InitializeLogFile(string folder)
        {
            // Every failure is swallowed, so this can be called from any logging path without
            // throwing.
            try
            {
                // Held for the whole method so that folder resolution, the writer swap and the
                // header write appear atomic to other writers.
                lock (SyncRoot)
                {
                    string target = folder;
                    // With no folder and a path already set, it returns at once. That way the lazy
                    // InitializeLogFile(null) calls from WriteLine never move a file chosen
                    // explicitly.
                    if (string.IsNullOrEmpty(target))
                    {
                        if (!string.IsNullOrEmpty(logPath))
                        {
                            return;
                        }
                        target = Path.GetTempPath();
                    }
                    string path;
                    // Only a folder that differs case-insensitively from the last request is
                    // resolved again. Repeat calls reuse resolvedFolder.
                    if (!string.Equals(target, requestedFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        string resolved = target;
                        try
                        {
                            // A failure to create the folder is ignored, and the writability test
                            // below decides what happens.
                            if (!Directory.Exists(resolved))
                            {
                                Directory.CreateDirectory(resolved);
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            // When StoragePaths.IsWritableFolder returns false, the StoragePaths
                            // log folder replaces the target if it is non-empty. Otherwise the
                            // original folder is kept.
                            if (!StoragePaths.IsWritableFolder(resolved))
                            {
                                string fallback = StoragePaths.GetLogFolder();
                                if (!string.IsNullOrEmpty(fallback))
                                {
                                    resolved = fallback;
                                }
                            }
                        }
                        catch
                        {
                        }
                        // Both values are stored only after resolution finishes, so the check
                        // above matches on the next call.
                        resolvedFolder = resolved;
                        requestedFolder = target;
                    }
                    // Uses the resolved folder, which may be the fallback, instead of the one
                    // requested.
                    if (!string.IsNullOrEmpty(resolvedFolder))
                    {
                        target = resolvedFolder;
                    }

                    path = Path.Combine(target, StringTable.CachedString3327());
                    // Switching to another file flushes and closes the current writer, so the next
                    // GetWriter opens the new path. Clearing headerWritten gives the new file its
                    // own header.
                    if (!string.Equals(logPath, path, StringComparison.OrdinalIgnoreCase))
                    {
                        if (logWriter != null)
                        {
                            try
                            {
                                logWriter.Flush();
                            }
                            catch
                            {
                            }
                            try
                            {
                                logWriter.Dispose();
                            }
                            catch
                            {
                            }
                            logWriter = null;
                        }
                        headerWritten = false;
                    }
                    // Assigned even if the header fails below, so later writes still go to this
                    // path.
                    logPath = path;
                    // The header is written once per file while the path stays the same, not on
                    // every call.
                    if (headerWritten)
                    {
                        return;
                    }
                    try
                    {
                        StreamWriter sw = GetWriter();
                        // The header block records the start time, process and OS bitness, the
                        // apartment state of whichever thread triggered initialization, and the
                        // machine and user names.
                        sw.Write(Environment.NewLine + StringTable.CachedString3328()
                                 + Environment.NewLine + StringTable.CachedString3329() + DateTime.Now.ToString(StringTable.dU())
                                 + Environment.NewLine + StringTable.CachedString3330()
                                 + (Environment.Is64BitProcess ? StringTable.ue() : StringTable.uE())
                                 + StringTable.CachedString3331()
                                 + (Environment.Is64BitOperatingSystem ? StringTable.ue() : StringTable.uE())
                                 + StringTable.CachedString3332()
                                 + Thread.CurrentThread.GetApartmentState().ToString()
                                 + Environment.NewLine + StringTable.CachedString3333()
                                 + Environment.MachineName + StringTable.vL() + Environment.UserName
                                 + Environment.NewLine + StringTable.CachedString3328() + Environment.NewLine);
                        // Flushed right away so the header reaches disk even if the process dies
                        // soon after.
                        sw.Flush();
                        // Set only after a successful write. After a failure, calls with null
                        // return early because logPath is set, so only a call with a non-empty
                        // folder retries the header.
                        headerWritten = true;
                    }
                    catch
                    {
                        // Drops the broken writer so the next GetWriter opens a fresh stream.
                        CloseWriter();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Пишет в лог многострочный блок: ярлык источника, список строк и до 60 тем
        /// (с пометкой, сколько тем не вошло).
        /// </summary>
        public static void WriteDetailedEntry(string source, string[] lines, string[] subjects)
        {
            try
            {
                // Checked first, so with logging off nothing is built or initialized.
                if (!loggingEnabled)
                {
                    return;
                }
                // Lazy initialization. The second check covers InitializeLogFile throwing before
                // it could set logPath.
                if (string.IsNullOrEmpty(logPath))
                {
                    InitializeLogFile(null);
                }
                if (string.IsNullOrEmpty(logPath))
                {
                    return;
                }
                // The whole block is built before taking the lock, which keeps lock time to one
                // write. It also means lines from other threads cannot land inside the block.
                StringBuilder sb = new StringBuilder();
                sb.Append(Environment.NewLine);
                sb.Append(StringTable.CachedString3334());
                sb.Append(DateTime.Now.ToString(StringTable.CachedString961()));
                sb.Append(StringTable.CachedString3335());
                sb.Append(Environment.NewLine);
                // The source label is written only when non-empty.
                if (!string.IsNullOrEmpty(source))
                {
                    sb.Append(StringTable.aP());
                    sb.Append(source);
                    sb.Append(Environment.NewLine);
                }
                if (lines != null)
                {
                    for (int i = 0; i < lines.Length; i++)
                    {
                        // Null and empty lines are skipped, not written as blank lines.
                        if (!string.IsNullOrEmpty(lines[i]))
                        {
                            sb.Append(StringTable.aP());
                            sb.Append(lines[i]);
                            sb.Append(Environment.NewLine);
                        }
                    }
                }
                if (subjects != null && subjects.Length > 0)
                {
                    // Writes the full subject count even when the list below is cut short.
                    sb.Append(StringTable.CachedString3336());
                    sb.Append(subjects.Length.ToString());
                    sb.Append(Environment.NewLine);
                    // At most 60 subjects are listed. For example, 75 subjects list entries 1–60
                    // and then note 15 omitted.
                    int n = (subjects.Length <= 60) ? subjects.Length : 60;
                    for (int i = 0; i < n; i++)
                    {
                        sb.Append(StringTable.aN());
                        // Numbering starts at 1 and uses a format string from StringTable.
                        sb.Append((i + 1).ToString(StringTable.LoadText607()));
                        sb.Append(StringTable.CachedString970());
                        // A null subject is printed as an empty entry, so the numbering has no
                        // gaps.
                        sb.Append(subjects[i] ?? string.Empty);
                        sb.Append(Environment.NewLine);
                    }
                    if (n < subjects.Length)
                    {
                        sb.Append(StringTable.CachedString3337());
                        sb.Append((subjects.Length - n).ToString());
                        sb.Append(StringTable.CachedString3338());
                        sb.Append(Environment.NewLine);
                    }
                }
                sb.Append(StringTable.CachedString3339());
                sb.Append(Environment.NewLine);
                sb.Append(Environment.NewLine);
                // Unlike the build step, the write needs SyncRoot because it shares logWriter with
                // every other writer.
                lock (SyncRoot)
                {
                    try
                    {
                        StreamWriter sw = GetWriter();
                        sw.Write(sb.ToString());
                        sw.Flush();
                    }
                    catch
                    {
                        CloseWriter();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Возвращает поток файла с общим доступом на запись. Открывает его заново, если файл
        /// был усечён или (проверка раз в 200 записей) удалён. Вызывать только под lock (SyncRoot).
        /// </summary>
        private static StreamWriter GetWriter()
        {
            // An existing writer is checked before reuse. An error while checking leaves reopen
            // false, so the current writer is kept.
            if (logWriter != null)
            {
                bool reopen = false;

                try
                {
                    Stream stream = logWriter.BaseStream;

                    // The file is opened with write and delete sharing, so another process can
                    // truncate it. A length below our position means that happened, and reopening
                    // in append mode continues at the new end.
                    if (stream != null && stream.Length < stream.Position)
                    {
                        reopen = true;
                    }
                }
                catch
                {
                }

                // Counts every call, including those that reopen.
                writeCount++;
                // Checking for the file costs a file-system call, so it is done once per 200
                // calls. Writes between checks go to the handle that is already open, even if the
                // file was deleted.
                if (!reopen && writeCount >= 200)
                {
                    writeCount = 0;

                    try
                    {
                        if (!File.Exists(logPath))
                        {
                            reopen = true;
                        }
                    }
                    catch
                    {
                    }
                }

                // Errors while disposing the old writer are ignored, since it may refer to a file
                // that no longer exists.
                if (reopen)
                {
                    try
                    {
                        logWriter.Dispose();
                    }
                    catch
                    {
                    }
                    logWriter = null;
                }
            }

            if (logWriter == null)
            {
                // FileMode.Append creates a missing file and positions at its end. An exception
                // here reaches the caller's catch, which calls CloseWriter.
                logWriter = new StreamWriter(new FileStream(logPath, FileMode.Append, FileAccess.Write,
                    FileShare.Read | FileShare.Write | FileShare.Delete));
                // Automatic flushing is off. Each caller flushes after its own write, so one Flush
                // covers a whole line or block.
                logWriter.AutoFlush = false;
                // A new stream restarts the 200-write count for the existence check.
                writeCount = 0;
            }
            return logWriter;
        }

        /// <summary>
        /// Must be called under SyncRoot. Setting logWriter to null makes the next GetWriter open
        /// the file again.
        /// </summary>
        private static void CloseWriter()
        {
            if (logWriter == null) return;
            try { logWriter.Dispose(); } catch { }
            logWriter = null;
        }

        /// <summary>
        /// Flushes and closes the file without clearing logPath. The next write reopens it in
        /// append mode, and with no writer open the call does nothing.
        /// </summary>
        public static void FlushLog()
        {
            try
            {
                lock (SyncRoot)
                {
                    if (logWriter == null) return;
                    try { logWriter.Flush(); } catch { }
                    CloseWriter();
                }
            }
            catch { }
        }

        /// <summary>
        /// Префикс строки лога с описанием задачи текущего потока (пусто, если поток не учитывается).
        /// </summary>
        private static string GetThreadPrefix()
        {
            try
            {
                // Reads only the calling thread's own context, so no lock is needed. WriteLine
                // calls it while holding SyncRoot, and WriteCritical lines carry no prefix.
                ThreadLogContext context = currentContext;
                if (context == null) return string.Empty;
                string title = context.baseName;
                // Threads without a context, or with an empty title, get no prefix at all.
                if (string.IsNullOrEmpty(title)) return string.Empty;
                string step = context.detail;
                return string.IsNullOrEmpty(step)
                    ? title + StringTable.aN()
                    : title + StringTable.CachedString3340() + step + StringTable.aN();
            }
            catch
            {
                return string.Empty;
            }
        }

        public static void Trace(string message)
        {
            // Trace has its own switch on top of loggingEnabled, which WriteLine checks again.
            if (!tracingEnabled) return;
            WriteLine(message);
        }

        public static void WriteLine(string message)
        {
            if (!loggingEnabled) return;
            try
            {
                // First use initializes lazily with the default folder. The second check stops
                // here if that failed.
                if (string.IsNullOrEmpty(logPath))
                {
                    InitializeLogFile(null);
                }
                if (string.IsNullOrEmpty(logPath))
                {
                    return;
                }
                lock (SyncRoot)
                {
                    try
                    {
                        StreamWriter sw = GetWriter();
                        // Line layout: timestamp, thread id, task prefix of the calling thread,
                        // then the message. The text is built inside the lock, so the time follows
                        // the order lines enter the file.
                        sw.Write(DateTime.Now.ToString(StringTable.CachedString3341()) + StringTable.ao()
                                 + StringTable.CachedString866() + Thread.CurrentThread.ManagedThreadId.ToString()
                                 + StringTable.ao() + GetThreadPrefix() + message + Environment.NewLine);
                        sw.Flush();
                    }
                    catch
                    {
                        // A write failure drops the writer so the next call reopens. The line
                        // itself is lost.
                        CloseWriter();
                    }
                }
            }
            catch { }
        }


        // ============================================================
        // ДИАГНОСТИКА ЗАВИСАНИЙ И ПАДЕНИЙ
        // Все методы ниже ловят исключения внутри себя:
        // диагностика не должна сама ронять то, что диагностирует.
        // ============================================================

        /// <summary>
        /// Привязывает описание задачи к текущему потоку и регистрирует поток в учёте.
        /// Снимается через EndThreadContext().
        /// </summary>
        public static void BeginThreadContext(string title)
        {
            try
            {
                ThreadLogContext context = currentContext;
                // A thread calling this twice reuses its object. The fields below are reset, so
                // counters and timers start over.
                if (context == null)
                {
                    context = new ThreadLogContext();
                    currentContext = context;
                }

                context.baseName = title ?? string.Empty;
                context.detail = null;
                context.callCount = 0;
                // startTicks, lastTicks and firstTicks all get the same tick. A newly registered
                // thread therefore counts as active and is not reported silent for 2 minutes.
                context.startTicks = Environment.TickCount;
                context.lastTicks = context.startTicks;
                context.firstTicks = context.startTicks;
                context.lastSnapshot = null;
                context.lastReportedCount = -1;
                // Restarts the reporting schedule for silent threads at the base threshold.
                context.timeoutMs = SilenceThresholdMs;

                lock (ContextLock)
                {
                    // The indexer overwrites any earlier entry for the same thread id instead of
                    // throwing on a duplicate.
                    threadContexts[Thread.CurrentThread.ManagedThreadId] = context;
                }
            }
            catch { }
        }

        /// <summary>
        /// Уточняет текущий шаг потока. Дополнительно считается признаком жизни
        /// потока — сбрасывает таймер "молчит".
        /// </summary>
        public static void SetThreadDetail(string detail)
        {
            try
            {
                ThreadLogContext context = currentContext;
                if (context == null) return;
                // A null detail is stored as an empty string, which BuildKey and GetThreadPrefix
                // treat as no step.
                context.detail = detail ?? string.Empty;
                context.startTicks = Environment.TickCount;
                // Counts as a sign of life: the silence timer restarts while callCount stays
                // unchanged.
                context.lastTicks = context.startTicks;
            }
            catch { }
        }

        /// <summary>
        /// Метка живости: увеличивает счётчик обработанных сообщений и обновляет таймер
        /// "молчит". Без блокировок — поток меняет только свой объект.
        /// </summary>
        public static void RecordThreadCall()
        {
            ThreadLogContext context = currentContext;
            if (context == null) return;
            // Only the owning thread increments this counter, so the read-modify-write needs no
            // lock. The heartbeat thread only reads it.
            context.callCount++;
            context.lastTicks = Environment.TickCount;
        }

        public static void EndThreadContext()
        {
            try
            {
                // The ThreadStatic field is cleared before anything is written, so the summary
                // line below has no task prefix.
                ThreadLogContext context = currentContext;
                currentContext = null;
                lock (ContextLock)
                {
                    threadContexts.Remove(Thread.CurrentThread.ManagedThreadId);
                }
                // Threads registered with an empty title are removed silently.
                if (context != null && !string.IsNullOrEmpty(context.baseName))
                {
                    // The summary gives the number of messages and the whole seconds since
                    // registration. For example, firstTicks 10,000 and now 75,500 gives 65.
                    WriteLine(StringTable.CachedString3342() + Thread.CurrentThread.ManagedThreadId.ToString() + StringTable.ao()
                      + context.BuildKey() + StringTable.aN() + context.callCount.ToString(StringTable.CachedString976())
                      + StringTable.CachedString3343()
                      + ((Environment.TickCount - context.firstTicks) / 1000).ToString(StringTable.CachedString976()) + StringTable.CE());
                }
            }
            catch { }
        }

        /// <summary>
        /// Запускает фоновый сторож: раз в 30 с отправляет отметку живости на UI-поток
        /// и проверяет молчащие рабочие потоки.
        /// </summary>
        public static void StartHeartbeat(Control target)
        {
            try
            {
                // Stops any previous run first. StopHeartbeat also clears threadContexts, so
                // threads registered before this call must register again to be watched.
                StopHeartbeat();
                heartbeatTarget = target;
                lastPing = 0;
                lastAckPing = 0;
                // Increments the generation so pings still queued from the previous run no longer
                // count as acknowledgements.
                heartbeatGeneration++;
                // Each run gets its own stop event, which HeartbeatLoop captures when it starts.
                heartbeatStop = new ManualResetEvent(false);
                heartbeatThread = new Thread(new ThreadStart(HeartbeatLoop));
                heartbeatThread.IsBackground = true;
                heartbeatThread.Name = StringTable.CachedString3344();
                heartbeatThread.Start();
            }
            catch
            {
                // If the thread cannot start, no heartbeat runs and the fields stay as they were
                // set above.
                heartbeatThread = null;
            }
        }

        public static void StopHeartbeat()
        {
            try
            {
                // The event is taken and the field cleared before Set wakes the loop. The loop
                // closes the event itself, and this method does not wait for the thread to exit.
                ManualResetEvent stop = heartbeatStop;
                heartbeatStop = null;
                if (stop != null) stop.Set();
                heartbeatThread = null;
                heartbeatTarget = null;

                lock (ContextLock)
                {
                    // Clears the registry. Threads that still hold a context keep updating it but
                    // are not reported until BeginThreadContext adds them again.
                    threadContexts.Clear();
                }
            }
            catch { }
        }

        private static void HeartbeatLoop()
        {
            try
            {
                // The loop keeps its own reference, so a later StartHeartbeat that stores a new
                // event does not affect this loop.
                ManualResetEvent stop = heartbeatStop;
                if (stop == null) return;

                try
                {
                    // WaitOne returns true once the event is set, which ends the loop. A timeout
                    // starts one 30-second check cycle.
                    while (!stop.WaitOne(30000, false))
                    {
                        try
                        {
                            // An exception in one cycle is dropped and the loop keeps going.
                            SendHeartbeat();
                            ReportSilentThreads();
                        }
                        catch { }
                    }
                }
                finally
                {
                    // Closes its own stop event, which StopHeartbeat only sets.
                    try { stop.Close(); } catch { }
                }
            }
            catch { }
        }

        private static void SendHeartbeat()
        {
            // Works on a local copy because StopHeartbeat can clear the field from another thread
            // at any time.
            Control target = heartbeatTarget;
            if (target == null) return;

            try
            {
                HeartbeatRequest request = new HeartbeatRequest();
                // Skips the ping when the control is disposed or has no handle, since BeginInvoke
                // cannot post then. Skipped pings do not advance lastPing.
                if (target.IsDisposed || !target.IsHandleCreated) return;

                request.pingNumber = lastPing + 1;
                request.generation = heartbeatGeneration;
                lastPing = request.pingNumber;

                // BeginInvoke only queues ApplyPing on the UI thread and does not wait, so a
                // blocked UI thread cannot block this loop.
                target.BeginInvoke(new MethodInvoker(request.ApplyPing));

                // The count includes the ping just sent. For example, pings 1–5 sent and ping 2
                // the last one run gives 3, which is logged as about (3−1)×30 = 60 s without an
                // answer. The line repeats every cycle while the UI thread stays blocked.
                int missed = request.pingNumber - lastAckPing;
                if (missed >= 3)
                {
                    // UI-поток не подтвердил несколько отметок подряд.
                    WriteLine(StringTable.CachedString3345() + ((missed - 1) * 30).ToString() + StringTable.CachedString3346() + StringTable.CachedString3347());
                }
            }
            catch { }
        }

        /// <summary>
        /// Сообщает о рабочих потоках, молчащих дольше порога. Повторное уведомление по тому же
        /// потоку — при изменении описания или счётчика, иначе с растущим интервалом.
        /// </summary>
        private static void ReportSilentThreads()
        {
            ThreadLogContext[] contexts;
            int[] ids;
            int now;
            int silentCount;
            int reportedCount;

            // Takes a snapshot under the lock and does all checks and writes after releasing it.
            // This keeps ContextLock short and avoids holding it while WriteLine takes SyncRoot.
            lock (ContextLock)
            {
                if (threadContexts.Count == 0) return;
                contexts = new ThreadLogContext[threadContexts.Count];
                ids = new int[threadContexts.Count];
                int index = 0;
                foreach (KeyValuePair<int, ThreadLogContext> entry in threadContexts)
                {
                    ids[index] = entry.Key;
                    contexts[index] = entry.Value;
                    index++;
                }
            }

            // One reference time is used for every thread in the pass.
            now = Environment.TickCount;
            silentCount = 0;
            reportedCount = 0;
            for (int i = 0; i < contexts.Length; i++)
            {
                ThreadLogContext context = contexts[i];
                if (context == null) continue;
                // TickCount differences stay correct across its wrap in the default unchecked
                // context, for intervals shorter than about 24.8 days.
                int silentMs = now - context.lastTicks;
                if (silentMs < SilenceThresholdMs) continue;
                silentCount++;

                string key = context.BuildKey();
                int calls = context.callCount;

                // Интервал повторных уведомлений растёт: 5 → 15 → 30 → 45 → … мин.
                if (context.lastReportedCount != calls || !string.Equals(context.lastSnapshot, key, StringComparison.Ordinal) || silentMs >= context.timeoutMs)
                {
                    context.lastSnapshot = key;
                    context.lastReportedCount = calls;
                    // Trace: timeoutMs goes from 120,000 to 300,000, then to 900,000, then grows
                    // by 900,000 each time (1,800,000, 2,700,000, …). The value is compared with
                    // total silence, not with the time since the last report.
                    context.timeoutMs = (context.timeoutMs < 300000) ? 300000 : ((context.timeoutMs < 900000) ? 900000 : context.timeoutMs + 900000);
                    reportedCount++;
                    // A thread that never called RecordThreadCall gets different wording than one
                    // with a message count.
                    WriteLine(StringTable.CachedString3348() + ids[i].ToString() + StringTable.ao()
                      + key + StringTable.aN()
                      + ((calls == 0) ? (StringTable.CachedString3350() + StringTable.CachedString3351()) : (calls.ToString(StringTable.CachedString976()) + StringTable.CachedString3349()))
                      + (silentMs / 1000).ToString(StringTable.CachedString976()) + StringTable.CE());
                }
            }

            // Молчат все учтённые потоки разом — отдельная строка.
            if (reportedCount > 0 && silentCount == contexts.Length)
            {
                WriteLine(StringTable.CachedString3352() + contexts.Length.ToString() + StringTable.CachedString3353() + StringTable.CachedString3354() + StringTable.CachedString3355());
            }
        }

        // --- Перехват необработанных исключений ---
        // Тип исключения, сообщение и стек уходят в тот же лог.
        public static void RegisterGlobalHandlers()
        {
            try
            {
                // The flag is set before subscribing, so a failed subscription is not retried.
                if (handlersRegistered) return;
                handlersRegistered = true;
                AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
                System.Threading.Tasks.TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;
            }
            catch { }
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // ExceptionObject need not be an Exception. In that case, or when e is null, a
                // placeholder text is logged instead of a type and message.
                Exception ex = e == null ? null : e.ExceptionObject as Exception;
                // Goes through WriteCritical because the process may be ending and another thread
                // may still hold SyncRoot.
                WriteCritical(StringTable.CachedString3356() + ((e != null && e.IsTerminating) ? StringTable.CachedString3357() : string.Empty)
                  + StringTable.Br() + (ex == null ? StringTable.CachedString3358() : ex.GetType().FullName + StringTable.Ce() + ex.Message));
                // Returns an empty string for a missing exception or stack, in which case no stack
                // line is written.
                string stack = GetCleanStackTrace(ex);
                if (stack.Length > 0) WriteCritical(StringTable.CachedString3359() + stack);
                // Последний снимок учтённых потоков.
                try { DumpThreads(StringTable.CachedString3359(), true); } catch { }
            }
            catch { }
        }

        private static void OnUnobservedTaskException(object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs e)
        {
            try
            {
                Exception ex = e == null ? null : e.Exception;
                // Logs only the short type name and the message, through the normal WriteLine
                // path.
                WriteLine(StringTable.CachedString3360() + (ex == null ? StringTable.Nl() : ex.GetType().Name + StringTable.Ce() + ex.Message));
            }
            catch { }
        }

        /// <summary>
        /// Запись на пути падения: ждёт блокировку не дольше 2 с, иначе дописывает файл напрямую.
        /// </summary>
        private static void WriteCritical(string message)
        {
            bool lockTaken = false;
            try
            {
                // Waits at most 2,000 ms for SyncRoot, so a thread stuck while holding the lock
                // cannot block the crash record for good.
                try { Monitor.TryEnter(SyncRoot, 2000, ref lockTaken); } catch { }
                if (lockTaken)
                {
                    try
                    {
                        StreamWriter sw = GetWriter();
                        sw.Write(DateTime.Now.ToString(StringTable.CachedString3341()) + StringTable.ao() + message + Environment.NewLine);
                        sw.Flush();
                        // The return inside try still runs the finally block, which releases the
                        // lock.
                        return;
                    }
                    catch
                    {
                        CloseWriter();
                    }
                }
                // Reached when the lock was not taken in time or the writer failed. The line is
                // then appended to logPath directly, and nothing happens if no path has been set.
                try
                {
                    if (!string.IsNullOrEmpty(logPath)) File.AppendAllText(logPath,
                        DateTime.Now.ToString(StringTable.CachedString3341()) + StringTable.ao() + message + Environment.NewLine);
                }
                catch { }
            }
            finally
            {
                if (lockTaken)
                {
                    try { Monitor.Exit(SyncRoot); } catch { }
                }
            }
        }

        /// <summary>
        /// Запись снимка зарегистрированных потоков в журнал: задача, счётчик сообщений
        /// и сколько секунд поток молчит.
        /// </summary>
        private static void DumpThreads(string prefix, bool critical)
        {
            ThreadLogContext[] contexts;
            int[] ids;
            int now;
            // Same snapshot pattern as ReportSilentThreads. Each line holds the thread id,
            // description, message count and seconds since the last sign of life.
            lock (ContextLock)
            {
                if (threadContexts.Count == 0) return;
                contexts = new ThreadLogContext[threadContexts.Count];
                ids = new int[threadContexts.Count];
                int index = 0;
                foreach (KeyValuePair<int, ThreadLogContext> entry in threadContexts)
                {
                    ids[index] = entry.Key;
                    contexts[index] = entry.Value;
                    index++;
                }
            }

            now = Environment.TickCount;
            for (int i = 0; i < contexts.Length; i++)
            {
                ThreadLogContext context = contexts[i];
                if (context == null) continue;
                string line = (prefix ?? string.Empty) + StringTable.CachedString866() + ids[i].ToString() + StringTable.ao()
                            + context.BuildKey() + StringTable.aN() + context.callCount.ToString(StringTable.CachedString976())
                            + StringTable.CachedString3361() + ((now - context.lastTicks) / 1000).ToString(StringTable.CachedString976()) + StringTable.CachedString3362();
                // Crash dumps use WriteCritical so they still get written if SyncRoot is held
                // elsewhere.
                if (critical) WriteCritical(line); else WriteLine(line);
            }
        }

        public static void LogInvocation(string label, Func<object> action)
        {
            // With logging off, action is not invoked at all.
            if (!loggingEnabled) return;
            WriteLine(StringTable.CachedString3363() + label + StringTable.CachedString3364());
            try
            {
                // The result is only logged through ToString and then discarded.
                object result = action();
                WriteLine(StringTable.CachedString3365() + label + StringTable.Br() + (result == null ? StringTable.CachedString3366() : result.ToString()));
            }
            catch (Exception ex)
            {
                // An exception from action is logged with its type and message and not rethrown,
                // so the caller continues as if the call returned.
                WriteLine(StringTable.CachedString3367() + label + StringTable.Br() + ex.GetType().Name + StringTable.Ce() + ex.Message);
            }
        }

        // --- Обёртки для отладки внешних вызовов ---

        /// <summary>
        /// Обёртка вокруг внешнего вызова в блоке using. Пишет строки начала и конца вызова;
        /// если процесс упал внутри вызова, в логе останется строка начала без пары.
        /// </summary>
        public static System.IDisposable BeginScope(string name)
        {
            // The caller must Dispose the result. Until then the watcher thread keeps writing
            // progress lines.
            return new TimedScope(name);
        }

        /// <summary>
        /// Сокращённое описание стека вызовов: у каждой строки отрезается хвост после
        /// последнего найденного маркера.
        /// </summary>
        public static string GetCleanStackTrace(Exception ex)
        {
            try
            {
                if (ex == null) return string.Empty;
                string stack = ex.StackTrace;
                if (string.IsNullOrEmpty(stack)) return string.Empty;
                // Splits on two separators from StringTable. Empty pieces are kept and appear as
                // empty lines in the result.
                string[] lines = stack.Split(new[] { StringTable.LoadText568(), StringTable.LoadText547() }, StringSplitOptions.None);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i];
                    try
                    {
                        // Uses the last occurrence of the marker. A marker at position 0 is
                        // ignored.
                        int marker = line.LastIndexOf(StringTable.CachedString3368(), StringComparison.Ordinal);
                        if (marker > 0)
                        {
                            // Searches backwards from the marker for a second text and keeps
                            // everything before it. For example, a match at index 40 keeps the
                            // first 40 characters. If there is no match, or the match is at index
                            // 0, the line is unchanged.
                            int cut = line.LastIndexOf(StringTable.CachedString3369(), marker, StringComparison.Ordinal);
                            if (cut > 0) line = line.Substring(0, cut);
                        }
                    }
                    catch { }
                    // Lines are joined with Environment.NewLine, whatever separator was split on.
                    if (sb.Length > 0) sb.Append(Environment.NewLine);
                    sb.Append(line);
                }
                return sb.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Вспомогательные методы для документов Domino: проверка полей, извлечение вложений,
    /// имена внедрённых объектов и сведения о шифровании.
    /// </summary>
    static class NotesDocumentHelper
    {
        /// <summary>
        /// Three case-insensitive patterns from StringTable, compiled once and each run over a
        /// document's DXL. Any capture group may hold the name.
        /// </summary>
        private static readonly Regex PrimaryNamePattern = new Regex(StringTable.CachedString3387(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex SecondaryNamePattern = new Regex(StringTable.CachedString3388(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex TertiaryNamePattern = new Regex(StringTable.CachedString3389(), RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public static bool HasItem(NotesDocument document, string itemName)
        {
            try
            {
                if (document == null) return false;
                // Any exception, including one from the Domino call, counts as the item being
                // absent.
                return document.GetFirstItem(itemName) != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Имена внедрённых объектов документа, найденные в его DXL-представлении.
        /// </summary>
        public static List<string> GetEmbeddedNames(NotesSession session, NotesDocument document)
        {
            // The list is never null. On any failure the caller gets whatever was collected so
            // far.
            List<string> names = new List<string>();
            try
            {
                if (document == null || session == null) return names;
                bool hasEmbedded = false;
                try
                {
                    // A failed conversion leaves hasEmbedded false, so the method returns an empty
                    // list without exporting.
                    hasEmbedded = Convert.ToBoolean(document.HasEmbedded);
                }
                catch
                {
                }
                if (!hasEmbedded) return names;
                // The DXL export runs only after the document reports embedded objects, which
                // avoids the export cost for other documents.
                NotesDXLExporter exporter = session.CreateDXLExporter();
                if (exporter == null) return names;
                string dxl = exporter.Export(document);
                if (string.IsNullOrEmpty(dxl)) return names;
                // The patterns run in this order. Because CollectMatches drops duplicates, a name
                // found by more than one pattern keeps its first position.
                CollectMatches(PrimaryNamePattern, dxl, names);
                CollectMatches(SecondaryNamePattern, dxl, names);
                CollectMatches(TertiaryNamePattern, dxl, names);
            }
            catch (Exception ex)
            {
                FileLogger.WriteLine(StringTable.CachedString3370() + ex.GetType().Name + StringTable.Ce() + ex.Message);
            }
            return names;
        }

        private static string DecodeHtml(string text)
        {
            try
            {
                if (string.IsNullOrEmpty(text)) return string.Empty;
                // Text without '&' cannot hold an entity, so it is returned unchanged without
                // decoding.
                if (text.IndexOf('&') < 0) return text;
                return WebUtility.HtmlDecode(text);
            }
            catch
            {
                return text;
            }
        }

        public static bool TryExtractAttachment(NotesDocument document, string attachmentName, string targetPath)
        {
            string reason;
            // Same as the method below, with the reason text discarded.
            return TryExtractAttachmentWithReason(document, attachmentName, targetPath, out reason);
        }

        public static bool TryExtractAttachmentWithReason(NotesDocument document, string attachmentName, string targetPath, out string reason)
        {
            // On success reason stays empty, and it is set only on failure.
            reason = string.Empty;
            // Missing arguments are rejected without touching Domino.
            if (document == null || string.IsNullOrEmpty(attachmentName) || string.IsNullOrEmpty(targetPath))
            {
                reason = StringTable.CachedString3371();
                return false;
            }
            try
            {
                // A null attachment is logged and reported with its own reason, separate from an
                // extraction error.
                NotesEmbeddedObject attachment = document.GetAttachment(attachmentName);
                if (attachment == null)
                {
                    reason = StringTable.CachedString3372();
                    FileLogger.WriteLine(StringTable.CachedString3373() + attachmentName);
                    return false;
                }
                attachment.ExtractFile(targetPath);
                return true;
            }
            catch (Exception ex)
            {
                // A null message becomes empty so the IndexOf checks in DescribeExtractFailure
                // cannot throw on it.
                string message = ex.Message ?? string.Empty;
                reason = DescribeExtractFailure(document, message);
                FileLogger.WriteLine(StringTable.CachedString3374() + attachmentName + StringTable.Br() + ex.GetType().Name + StringTable.Ce() + message);
                return false;
            }
        }

        private static string DescribeExtractFailure(NotesDocument document, string message)
        {
            try
            {
                // The checks run in order: two message texts first, then a third, and only then
                // the document's encryption flag. The first match decides the reason.
                if (message.IndexOf(StringTable.CachedString3375(), StringComparison.OrdinalIgnoreCase) >= 0
                    || message.IndexOf(StringTable.CachedString3376(), StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    // FormatKeys adds the key list only when the document has keys, and otherwise
                    // adds nothing.
                    return StringTable.CachedString3377() + StringTable.CachedString3378() + FormatKeys(document) + StringTable.CachedString3379() + StringTable.CachedString3380();
                }
                if (message.IndexOf(StringTable.CachedString3381(), StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return StringTable.CachedString3382() + StringTable.CachedString3383();
                }
                if (IsEncrypted(document))
                {
                    return StringTable.CachedString3384() + FormatKeys(document) + StringTable.CachedString3385();
                }
            }
            catch
            {
            }
            // Reached when no check matched or a check threw. The raw exception message is
            // appended to a generic text.
            return StringTable.CachedString3386() + message;
        }

        public static bool IsEncrypted(NotesDocument document)
        {
            try
            {
                // A null document, or a property read that throws, counts as not encrypted.
                return document != null && document.IsEncrypted;
            }
            catch
            {
                return false;
            }
        }

        public static string GetEncryptionKeys(NotesDocument document)
        {
            try
            {
                if (document == null) return string.Empty;
                object keys = document.EncryptionKeys;
                if (keys == null) return string.Empty;
                // Values that are not enumerable give an empty string.
                IEnumerable items = keys as IEnumerable;
                if (items == null) return string.Empty;
                StringBuilder sb = new StringBuilder();
                foreach (object item in items)
                {
                    if (item == null) continue;
                    // Each item is trimmed, and items that are null or blank after trimming are
                    // skipped.
                    string key = item.ToString().Trim();
                    if (key.Length == 0) continue;
                    // The separator goes only between keys, never before the first.
                    if (sb.Length > 0) sb.Append(StringTable.dg());
                    sb.Append(key);
                }
                return sb.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        private static string FormatKeys(NotesDocument document)
        {
            string keys = GetEncryptionKeys(document);
            // Returns the key list wrapped in StringTable texts, or an empty string when there are
            // no keys, so callers can concatenate it unconditionally.
            if (keys.Length != 0) return StringTable.CU() + keys + StringTable.Cu();
            return string.Empty;
        }

        private static void CollectMatches(Regex pattern, string text, List<string> names)
        {
            try
            {
                foreach (Match match in pattern.Matches(text))
                {
                    string name = string.Empty;
                    // Takes the first successful, non-empty capture group from group 1 on. A match
                    // without one gives an empty name, which is skipped.
                    for (int i = 1; i < match.Groups.Count; i++)
                    {
                        if (match.Groups[i].Success && match.Groups[i].Value.Length > 0)
                        {
                            name = match.Groups[i].Value;
                            break;
                        }
                    }
                    // Entities are decoded before checking, so "a&amp;b.pdf" is stored as
                    // "a&b.pdf".
                    name = DecodeHtml(name).Trim();
                    // Keeps only names usable as a bare file name: non-empty, with no path
                    // separators and no invalid file-name characters. Names already in the list
                    // are skipped using a case-sensitive comparison.
                    if (name.Length != 0
                        && name.IndexOf('\\') < 0
                        && name.IndexOf('/') < 0
                        && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                        && !names.Contains(name))
                    {
                        names.Add(name);
                    }
                }
            }
            catch
            {
            }
        }
    }
}
