using System;
using System.Collections.Generic;
using System.IO;

namespace QuadeRio
{
    /// <summary>
    /// Remembers which source items were already migrated, in the .done companion of this import's
    /// mapping file (see DeleteExistingOutput), so a later run skips them. A disabled store knows
    /// nothing and records nothing.
    /// </summary>
    internal sealed class IncrementalStore : IDisposable
    {
        private readonly object sync = new object();
        private readonly string donePath;
        /// <summary>Items done by earlier runs, key to folder.</summary>
        private readonly Dictionary<string, string> previous = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Items marked done in this run.</summary>
        private readonly HashSet<string> current = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private StreamWriter writer;
        private int migrated, skipped, duplicates;

        /// <summary>
        /// Reads the entries earlier runs wrote beside the mapping path; an unreadable file counts
        /// as no earlier run.
        /// </summary>
        public IncrementalStore(string mappingPath, bool enabled)
        {
            Enabled = enabled && !string.IsNullOrEmpty(mappingPath);
            if (!Enabled) return;
            donePath = mappingPath + ".done";
            try
            {
                if (!File.Exists(donePath)) return;
                foreach (string line in File.ReadAllLines(donePath))
                {
                    // One line per item: key, folder, banner and item id, separated by tabs.
                    string[] parts = line.Split('\t');
                    if (parts[0].Length > 0) previous[parts[0]] = parts.Length > 1 ? parts[1] : string.Empty;
                }
            }
            catch { }
        }

        public bool Enabled { get; private set; }

        /// <summary>Items marked done in this run.</summary>
        public int Migrated { get { lock (sync) return migrated; } }

        /// <summary>Items skipped because an earlier run did them.</summary>
        public int Skipped { get { lock (sync) return skipped; } }

        /// <summary>Items skipped because their key came up a second time in this run.</summary>
        public int Duplicates { get { lock (sync) return duplicates; } }

        /// <summary>
        /// The same document in the same folder always gives the same key; without an id there is
        /// no key (null).
        /// </summary>
        public static string ComposeNotesKey(string universalId, string folderKey)
        {
            if (string.IsNullOrEmpty(universalId)) return null;
            return universalId + "@" + (folderKey ?? string.Empty);
        }

        /// <summary>Items of the folder that earlier runs already did.</summary>
        public int CountForFolder(string folderName)
        {
            int count = 0;
            lock (sync)
            {
                foreach (string folder in previous.Values)
                    if (string.Equals(folder, folderName ?? string.Empty, StringComparison.OrdinalIgnoreCase)) count++;
            }
            return count;
        }

        /// <summary>
        /// 0: not done yet; 1: done by an earlier run; 2: already done in this run, so the key
        /// belongs to a second entity (a colliding id).
        /// </summary>
        public int DoneKind(string key)
        {
            if (!Enabled || string.IsNullOrEmpty(key)) return 0;
            lock (sync)
            {
                if (current.Contains(key)) return 2;
                return previous.ContainsKey(key) ? 1 : 0;
            }
        }

        /// <summary>
        /// Each item is written at once, so a run that ends abruptly is still resumed after its last
        /// migrated item. A key already marked in this run is not written again.
        /// </summary>
        public void MarkDone(string key, string folderName, string banner, int itemId)
        {
            if (!Enabled || string.IsNullOrEmpty(key)) return;
            lock (sync)
            {
                if (!current.Add(key)) return;
                migrated++;
                try
                {
                    if (writer == null) writer = new StreamWriter(donePath, true) { AutoFlush = true };
                    writer.WriteLine(key + "\t" + Clean(folderName) + "\t" + Clean(banner) + "\t" + itemId.ToString());
                }
                catch { }
            }
        }

        private static string Clean(string value) => (value ?? string.Empty).Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');

        public void NoteSkipped()
        {
            lock (sync) skipped++;
        }

        public void NoteDuplicate()
        {
            lock (sync) duplicates++;
        }

        /// <summary>
        /// Closes the file of this run. The entries stay whether or not the run was stopped, so a
        /// stopped run resumes after its last migrated item.
        /// </summary>
        public void EndScope(bool stopped)
        {
            lock (sync)
            {
                try { if (writer != null) writer.Dispose(); } catch { }
                writer = null;
            }
        }

        public void Dispose() => EndScope(false);
    }
}
