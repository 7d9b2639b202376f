// Stands in for Lotus Notes / Domino (the "Domino" COM interop): the session, streams and the DXL
// exporter. Notes is a host program that can't be had here; this stand-in opens the stand-in
// database files described in NotesDatabase.cs. Only the members the program calls are here.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Domino
{
    public enum EOL_TYPE { EOL_CRLF = 1 }

    public enum STMREAD_LEN { STMREAD_LINE = 0 }

    public enum MIME_ENCODING { ENC_BASE64 = 1727 }

    /// <summary>A Notes session. Initialize must be called before a database is asked for.</summary>
    public class NotesSession
    {
        private bool initialized;

        /// <summary>When true, MIME items are handed out as rich text and GetMIMEEntity gives null.</summary>
        public bool ConvertMime { get; set; } = true;

        public object CommonUserName => Environment.UserName;

        public object NotesVersion => "Release " + typeof(NotesSession).Assembly.GetName().Version;

        public object Platform => Environment.OSVersion.Platform == PlatformID.Win32NT ? (Environment.Is64BitProcess ? "Windows/64" : "Windows/32") : "UNIX";

        /// <summary>There is no ID file here, so any password opens the session.</summary>
        public void Initialize(object password) => initialized = true;

        /// <summary>Opens the file at path (the server is kept, not contacted); the database stays unopened when
        /// the file is missing or not a stand-in database.</summary>
        public NotesDatabase GetDatabase(object server, string path, bool createOnFail)
        {
            if (!initialized) throw new COMException("Notes session has not been initialized");
            NotesDatabase database = new NotesDatabase(this, server as string ?? string.Empty, path);
            try { database.Open(); } catch (Exception) { }
            return database;
        }

        public NotesStream CreateStream() => new NotesStream();

        public NotesDXLExporter CreateDXLExporter() => new NotesDXLExporter();
    }

    /// <summary>The COM class behind the NotesSession interface.</summary>
    public class NotesSessionClass : NotesSession { }

    /// <summary>An in-memory stream of UTF-8 text.</summary>
    public class NotesStream
    {
        private readonly MemoryStream data = new MemoryStream();

        public int Position { get => (int)data.Position; set => data.Position = value; }

        internal void WriteText(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            data.Write(bytes, 0, bytes.Length);
        }

        /// <summary>Reads one line (STMREAD_LINE) or the rest of the stream, with line ends made CRLF.</summary>
        public string ReadText(STMREAD_LEN oneLine, EOL_TYPE eol)
        {
            byte[] all = data.ToArray();
            string rest = Encoding.UTF8.GetString(all, Position, all.Length - Position);
            if (oneLine == STMREAD_LEN.STMREAD_LINE && rest.IndexOf('\n') >= 0) rest = rest.Substring(0, rest.IndexOf('\n') + 1);
            data.Position += Encoding.UTF8.GetByteCount(rest);
            return Regex.Replace(rest, "\r?\n|\r", "\r\n");
        }

        public void Close() => data.Dispose();
    }

    /// <summary>Exports a document as DXL (the XML form of a Notes note).</summary>
    public class NotesDXLExporter
    {
        private static readonly XNamespace Dxl = "http://www.lotus.com/dxl";

        /// <summary>Stand-in rich text holds no Notes bitmaps, so there is nothing to convert.</summary>
        public bool ConvertNotesbitmapsToGIF { get; set; }

        public string Export(NotesDocument document)
        {
            XElement root = new XElement(Dxl + "document", new XAttribute("form", document.GetFirstItem("Form")?.Text ?? string.Empty),
                new XElement(Dxl + "noteinfo", new XAttribute("noteid", document.NoteID), new XAttribute("unid", document.UniversalID)));
            foreach (NotesItem item in document.AllItems)
            {
                XElement value;
                object[] values = (object[])item.Values;
                if (item.type == IT_TYPE.RICHTEXT || item.type == IT_TYPE.MIME_PART)
                    value = new XElement(Dxl + "richtext", item.Text.Split(new[] { "\r\n" }, StringSplitOptions.None).Select(p => new XElement(Dxl + "par", p)),
                        item.ItemName.Equals("Body", StringComparison.OrdinalIgnoreCase) ? document.Attachments.Select(a => new XElement(Dxl + "attachmentref", new XAttribute("name", a.Name), new XAttribute("displayname", a.Name))) : null);
                else
                {
                    string tag = item.type == IT_TYPE.DATETIMES ? "datetime" : "text";
                    XElement[] parts = values.Select(v => new XElement(Dxl + tag, v is DateTime d ? d.ToString("yyyyMMdd'T'HHmmss',00'") : v)).ToArray();
                    value = parts.Length == 1 ? parts[0] : new XElement(Dxl + (tag + "list"), parts);
                }
                root.Add(new XElement(Dxl + "item", new XAttribute("name", item.ItemName), value));
            }
            foreach (NotesEmbeddedObject attachment in document.Attachments)
                root.Add(new XElement(Dxl + "item", new XAttribute("name", "$FILE"), new XElement(Dxl + "object",
                    new XElement(Dxl + "file", new XAttribute("hosttype", "msdos"), new XAttribute("compression", "none"), new XAttribute("flags", "storedindoc"), new XAttribute("name", attachment.Name),
                        new XElement(Dxl + "filedata", Convert.ToBase64String(attachment.Content))))));
            return "<?xml version='1.0' encoding='utf-8'?>" + Environment.NewLine + root.ToString(SaveOptions.DisableFormatting);
        }
    }
}
