// Stands in for Lotus Notes / Domino (the "Domino" COM interop): databases, note collections,
// views, navigators and view entries. Only the members the program calls are here.
//
// A stand-in database is a small XML text at the NSF's own path (any name ending in .nsf):
//
//   <database title="Mail of Ann Lee" ods="51">
//     <view name="Inbox|($Inbox)" folder="true" default="false" entries="m1 m2">
//       <item name="...">...</item>      items of the view's design note (read by GetDocumentByID)
//     </view>
//     <document id="m1">
//       <item name="Subject">Hello</item>                           one value; type TEXT when not given
//       <item name="SendTo" type="NAMES"><v>a@x.org</v><v>b@x.org</v></item>    several values
//       <item name="PostedDate" type="DATETIMES">2024-03-04 09:30:00</item>    invariant culture
//       <item name="Body" type="RICHTEXT">paragraphs, one a line</item>
//       <item name="Body" type="MIME_PART"><![CDATA[a raw MIME entity: headers, blank line, content;
//         multipart entities hold their parts between boundary lines]]></item>
//       <attachment name="notes.txt">base64 of the file</attachment>
//     </document>
//   </database>
//
// type is an IT_TYPE name. A view's name may carry aliases after '|'; GetView finds any of them,
// Name is the first. A view lists its documents by id in "entries", in view order. Note ids are
// hex numbers 4, 8, C ... given in file order (views, then documents); a document's UniversalID is
// the MD5 of the database's title and its id, so a copy of a database (same title) keeps its ids. A missing file or one that is not such XML leaves the database unopened, and
// Open throws.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Domino
{
    public class NotesDatabase
    {
        private XElement root;
        private List<XElement> notes;

        internal NotesDatabase(NotesSession session, string server, string path)
        {
            Session = session;
            Server = server;
            FilePath = path;
        }

        internal NotesSession Session { get; }

        public string Server { get; }

        public string FilePath { get; }

        public string FileName => Path.GetFileName(FilePath.Replace('\\', '/'));

        public bool IsOpen => root != null;

        public string Title => (string)Root.Attribute("title") ?? string.Empty;

        /// <summary>The on-disk structure version (ODS) of the file.</summary>
        public int FileFormat => (int?)Root.Attribute("ods") ?? 0;

        private XElement Root => root ?? throw new COMException("Database " + FilePath + " has not been opened yet");

        public void Open()
        {
            if (IsOpen) return;
            string local = Path.DirectorySeparatorChar == '/' ? FilePath.Replace('\\', '/') : FilePath;
            if (!File.Exists(local)) throw new COMException("File does not exist: " + FilePath);
            XElement loaded;
            try { loaded = XDocument.Load(local).Root; }
            catch (Exception ex) { throw new COMException("Database " + FilePath + " is damaged: " + ex.Message); }
            if (loaded.Name != "database") throw new COMException("Database " + FilePath + " is not a Notes database");
            notes = loaded.Elements("view").Concat(loaded.Elements("document")).ToList();
            root = loaded;
        }

        /// <summary>Note id of the i-th note: hex, a multiple of 4.</summary>
        internal static string NoteIdOf(int index) => ((index + 1) * 4).ToString("X");

        internal List<XElement> Notes => Root == null ? null : notes;

        public NotesNoteCollection CreateNoteCollection(bool selectAllFlag) => new NotesNoteCollection(this, selectAllFlag);

        public NotesDocument GetDocumentByID(string noteId)
        {
            int index = Convert.ToInt32(noteId, 16) / 4 - 1;
            if (index < 0 || index >= Notes.Count || Convert.ToInt32(noteId, 16) % 4 != 0) throw new COMException("Invalid or nonexistent document");
            return new NotesDocument(this, Notes[index], NoteIdOf(index));
        }

        internal NotesDocument GetDocumentByKey(string id)
        {
            int index = Notes.FindIndex(n => n.Name == "document" && (string)n.Attribute("id") == id);
            return index < 0 ? null : new NotesDocument(this, Notes[index], NoteIdOf(index));
        }

        /// <summary>The view or folder with this name or alias, ignoring case; null when there is none.</summary>
        public NotesView GetView(string name)
        {
            XElement view = Notes.FirstOrDefault(n => n.Name == "view" && ((string)n.Attribute("name") ?? string.Empty).Split('|')
                .Any(a => a.Trim().Length > 0 && string.Equals(a.Trim(), name?.Trim(), StringComparison.OrdinalIgnoreCase)));
            return view == null ? null : new NotesView(this, view);
        }
    }

    /// <summary>The note ids of the design notes (and, when built from "select all", documents) chosen.</summary>
    public class NotesNoteCollection
    {
        private readonly NotesDatabase database;
        private readonly bool documents;
        private List<string> ids = new List<string>();

        internal NotesNoteCollection(NotesDatabase database, bool selectAll)
        {
            this.database = database;
            documents = SelectViews = SelectFolders = selectAll;
        }

        public bool SelectViews { get; set; }

        public bool SelectFolders { get; set; }

        public int Count => ids.Count;

        public void BuildCollection()
        {
            IList<XElement> notes = database.Notes;
            ids = Enumerable.Range(0, notes.Count).Where(i => notes[i].Name == "document" ? documents
                : ((bool?)notes[i].Attribute("folder") ?? false) ? SelectFolders : SelectViews).Select(NotesDatabase.NoteIdOf).ToList();
        }

        public string GetFirstNoteId() => ids.Count == 0 ? string.Empty : ids[0];

        /// <summary>The id after noteId, or "" after the last one.</summary>
        public string GetNextNoteId(string noteId)
        {
            int index = ids.IndexOf(noteId);
            return index < 0 || index + 1 >= ids.Count ? string.Empty : ids[index + 1];
        }
    }

    public class NotesView
    {
        private readonly NotesDatabase database;
        private readonly XElement view;

        internal NotesView(NotesDatabase database, XElement view)
        {
            this.database = database;
            this.view = view;
        }

        public string Name => ((string)view.Attribute("name") ?? string.Empty).Split('|')[0].Trim();

        public bool IsFolder => (bool?)view.Attribute("folder") ?? false;

        public bool IsDefaultView => (bool?)view.Attribute("default") ?? false;

        /// <summary>The view's documents in view order; ids naming no document are left out.</summary>
        internal List<NotesDocument> Documents => ((string)view.Attribute("entries") ?? string.Empty)
            .Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(database.GetDocumentByKey).Where(d => d != null).ToList();

        public int EntryCount => Documents.Count;

        public NotesDocument GetFirstDocument() => Documents.FirstOrDefault();

        public NotesViewNavigator CreateViewNav(int cacheSize) => new NotesViewNavigator(Documents);

        /// <summary>Clears a full-text search filter; the stand-in never filters a view, so all entries stay.</summary>
        public void Clear() { }
    }

    /// <summary>Walks the entries of a view as they were when the navigator was created.</summary>
    public class NotesViewNavigator
    {
        private readonly List<NotesDocument> documents;

        internal NotesViewNavigator(List<NotesDocument> documents) => this.documents = documents;

        private NotesViewEntry EntryAt(int index) => index >= 0 && index < documents.Count ? new NotesViewEntry(documents[index], index) : null;

        public NotesViewEntry GetFirstDocument() => EntryAt(0);

        public NotesViewEntry GetNextDocument(NotesViewEntry entry) => entry == null ? null : EntryAt(entry.Index + 1);
    }

    public class NotesViewEntry
    {
        internal NotesViewEntry(NotesDocument document, int index)
        {
            Document = document;
            Index = index;
        }

        internal int Index { get; }

        public NotesDocument Document { get; }
    }
}
