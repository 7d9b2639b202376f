// Stands in for Lotus Notes / Domino (the "Domino" COM interop): documents, items, MIME entities
// and attachments of the stand-in database files described in NotesDatabase.cs. Only the members
// the program calls are here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Domino
{
    public enum IT_TYPE { RICHTEXT = 1, MIME_PART = 25, DATETIMES = 1024, NAMES = 1074, TEXT = 1280 }

    public class NotesDocument
    {
        private readonly NotesDatabase database;
        private readonly XElement note;

        internal NotesDocument(NotesDatabase database, XElement note, string noteId)
        {
            this.database = database;
            this.note = note;
            NoteID = noteId;
        }

        internal string NoteID { get; }

        internal NotesSession Session => database.Session;

        internal IEnumerable<NotesItem> AllItems => note.Elements("item").Select(i => new NotesItem(this, i));

        internal IEnumerable<NotesEmbeddedObject> Attachments => note.Elements("attachment").Select(a => new NotesEmbeddedObject(a));

        /// <summary>32 hex digits: the MD5 of the database's title and the document's id in the file, so a
        /// copy of a database keeps its ids and another database has its own.</summary>
        public string UniversalID => string.Concat(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(database.Title + "\n" + ((string)note.Attribute("id") ?? NoteID))).Select(b => b.ToString("X2")));

        /// <summary>Bytes the note takes in the file.</summary>
        public int Size => Encoding.UTF8.GetByteCount(note.ToString());

        public bool HasEmbedded => Attachments.Any();

        /// <summary>An encrypted note carries a $Seal item.</summary>
        public bool IsEncrypted => GetFirstItem("$Seal") != null;

        public object EncryptionKeys => GetItemValue("SecretEncryptionKeys");

        /// <summary>The first item with this name, ignoring case; null when there is none.</summary>
        public NotesItem GetFirstItem(string name) => AllItems.FirstOrDefault(i => string.Equals(i.ItemName, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>The values as an object[]; one empty string when the item is missing.</summary>
        public object GetItemValue(string name) => GetFirstItem(name)?.Values ?? new object[] { string.Empty };

        public NotesEmbeddedObject GetAttachment(string fileName) => Attachments.FirstOrDefault(a => string.Equals(a.Name, fileName, StringComparison.OrdinalIgnoreCase));
    }

    public class NotesItem
    {
        private readonly NotesDocument document;
        private readonly XElement item;

        internal NotesItem(NotesDocument document, XElement item)
        {
            this.document = document;
            this.item = item;
        }

        internal string ItemName => (string)item.Attribute("name") ?? string.Empty;

        private IT_TYPE StoredType => (IT_TYPE)Enum.Parse(typeof(IT_TYPE), (string)item.Attribute("type") ?? "TEXT", true);

        private string[] Strings => item.Elements("v").Any() ? item.Elements("v").Select(v => v.Value).ToArray() : new[] { item.Value };

        /// <summary>A MIME item reads as rich text while the session converts MIME.</summary>
        public IT_TYPE type => StoredType == IT_TYPE.MIME_PART && document.Session.ConvertMime ? IT_TYPE.RICHTEXT : StoredType;

        internal object Values
        {
            get
            {
                if (StoredType == IT_TYPE.DATETIMES) return Strings.Select(s => (object)DateTime.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                if (StoredType == IT_TYPE.RICHTEXT || StoredType == IT_TYPE.MIME_PART) return new object[] { Text };
                return Strings.Cast<object>().ToArray();
            }
        }

        /// <summary>Plain text of the value; several values are separated by ';'.</summary>
        public string Text
        {
            get
            {
                if (StoredType == IT_TYPE.MIME_PART) return new NotesMIMEEntity(item.Value).PlainText();
                if (StoredType == IT_TYPE.RICHTEXT) return Regex.Replace(item.Value.Trim(), "\r?\n", "\r\n");
                return string.Join(";", ((object[])Values).Select(v => v.ToString()));
            }
        }

        /// <summary>The top MIME entity of a MIME item; null for other items or while the session converts MIME.</summary>
        public NotesMIMEEntity GetMIMEEntity() => type == IT_TYPE.MIME_PART ? new NotesMIMEEntity(item.Value) : null;
    }

    /// <summary>One entity of a MIME item: headers, content and, for multipart, child entities.</summary>
    public class NotesMIMEEntity
    {
        private readonly List<NotesMIMEEntity> children = new List<NotesMIMEEntity>();
        private readonly string boundary;
        private readonly Encoding charset = Encoding.UTF8;
        private string encoding;
        private NotesMIMEEntity next;

        internal NotesMIMEEntity(string raw)
        {
            raw = Regex.Replace(raw.TrimStart('\r', '\n'), "\r?\n", "\r\n");
            int split = raw.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            Headers = split < 0 ? raw : raw.Substring(0, split);
            ContentAsText = split < 0 ? string.Empty : raw.Substring(split + 4);
            encoding = (Header("Content-Transfer-Encoding") ?? string.Empty).Trim().ToLowerInvariant();
            string contentType = Header("Content-Type") ?? "text/plain";
            ContentType = contentType.Split(';', '/')[0].Trim().ToLowerInvariant();
            try { charset = Encoding.GetEncoding(Regex.Match(contentType, "charset=\"?([^\";\\s]+)", RegexOptions.IgnoreCase).Groups[1].Value); } catch (ArgumentException) { }
            Match match = Regex.Match(contentType, "boundary=\"?([^\";]+)", RegexOptions.IgnoreCase);
            if (ContentType != "multipart" || !match.Success) return;
            boundary = match.Groups[1].Value;
            string[] pieces = ("\r\n" + ContentAsText).Split(new[] { "\r\n--" + boundary }, StringSplitOptions.None);
            ContentAsText = pieces[0].Length >= 2 ? pieces[0].Substring(2) : string.Empty;
            for (int i = 1; i < pieces.Length && !pieces[i].StartsWith("--"); i++)
            {
                int start = pieces[i].IndexOf("\r\n", StringComparison.Ordinal);
                children.Add(new NotesMIMEEntity(start < 0 ? string.Empty : pieces[i].Substring(start + 2)));
                if (children.Count > 1) children[children.Count - 2].next = children[children.Count - 1];
            }
        }

        public string Headers { get; private set; }

        /// <summary>The major type, e.g. "text" or "multipart".</summary>
        public string ContentType { get; }

        /// <summary>The content as it is now encoded (the preamble for multipart).</summary>
        public string ContentAsText { get; private set; }

        private string Header(string name)
        {
            Match match = Regex.Match(Regex.Replace(Headers, "\r\n[ \t]+", " "), "^" + Regex.Escape(name) + ":[ \t]*(.*)$", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            return match.Success ? match.Groups[1].Value.TrimEnd('\r') : null;
        }

        private byte[] Bytes()
        {
            if (encoding == "base64") return Convert.FromBase64String(ContentAsText);
            if (encoding != "quoted-printable") return charset.GetBytes(ContentAsText);
            string text = Regex.Replace(ContentAsText, "=\r\n", string.Empty);
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '=' && i + 2 < text.Length && Uri.IsHexDigit(text[i + 1]) && Uri.IsHexDigit(text[i + 2])) { bytes.Add(Convert.ToByte(text.Substring(i + 1, 2), 16)); i += 2; }
                else bytes.AddRange(charset.GetBytes(text[i].ToString()));
            }
            return bytes.ToArray();
        }

        private void SetEncoding(string value)
        {
            encoding = value;
            Headers = Header("Content-Transfer-Encoding") == null ? Headers + "\r\nContent-Transfer-Encoding: " + value
                : Regex.Replace(Headers, "^Content-Transfer-Encoding:.*$", "Content-Transfer-Encoding: " + value, RegexOptions.IgnoreCase | RegexOptions.Multiline);
        }

        /// <summary>Turns base64 or quoted-printable content into plain text.</summary>
        public void DecodeContent()
        {
            if (encoding != "base64" && encoding != "quoted-printable") return;
            ContentAsText = charset.GetString(Bytes());
            SetEncoding("8bit");
        }

        public void EncodeContent(MIME_ENCODING encoding)
        {
            if (this.encoding == "base64") return;
            ContentAsText = Convert.ToBase64String(Bytes(), Base64FormattingOptions.InsertLineBreaks);
            SetEncoding("base64");
        }

        public NotesMIMEEntity GetFirstChildEntity() => children.FirstOrDefault();

        public NotesMIMEEntity GetNextSibling() => next;

        /// <summary>Writes the entity with its headers and all child entities to the stream. The
        /// header filter (a name or names) keeps only those headers when inclusive, else drops them.</summary>
        public void GetEntityAsText(NotesStream stream, ref object headerFilters, bool inclusive) => stream.WriteText(EntityText(headerFilters, inclusive));

        private string EntityText(object headerFilters, bool inclusive)
        {
            string[] names = (headerFilters as string[] ?? new[] { headerFilters as string }).Where(n => !string.IsNullOrEmpty(n)).ToArray();
            IEnumerable<string> fields = Regex.Split(Headers, "\r\n(?![ \t])");
            if (names.Length > 0) fields = fields.Where(f => names.Any(n => f.StartsWith(n + ":", StringComparison.OrdinalIgnoreCase)) == inclusive);
            StringBuilder text = new StringBuilder(string.Join("\r\n", fields)).Append("\r\n\r\n").Append(ContentAsText);
            foreach (NotesMIMEEntity child in children) text.Append("\r\n--").Append(boundary).Append("\r\n").Append(child.EntityText(null, false));
            if (children.Count > 0) text.Append("\r\n--").Append(boundary).Append("--\r\n");
            return text.ToString();
        }

        /// <summary>Decoded text of the first text/plain part, else of the first text part without its tags.</summary>
        internal string PlainText()
        {
            List<NotesMIMEEntity> leaves = new List<NotesMIMEEntity>();
            Collect(leaves);
            NotesMIMEEntity part = leaves.FirstOrDefault(e => Regex.IsMatch(e.Header("Content-Type") ?? "text/plain", "^\\s*text/plain", RegexOptions.IgnoreCase));
            if (part != null) return part.charset.GetString(part.Bytes());
            part = leaves.FirstOrDefault(e => e.ContentType == "text");
            return part == null ? string.Empty : WebUtility.HtmlDecode(Regex.Replace(part.charset.GetString(part.Bytes()), "<[^>]*>", string.Empty)).Trim();
        }

        private void Collect(List<NotesMIMEEntity> leaves)
        {
            if (children.Count == 0) leaves.Add(this);
            foreach (NotesMIMEEntity child in children) child.Collect(leaves);
        }
    }

    /// <summary>A file attached to a document, its content kept as base64 in the database file.</summary>
    public class NotesEmbeddedObject
    {
        private readonly XElement attachment;

        internal NotesEmbeddedObject(XElement attachment) => this.attachment = attachment;

        internal string Name => (string)attachment.Attribute("name") ?? string.Empty;

        internal byte[] Content => Convert.FromBase64String(attachment.Value.Trim());

        /// <summary>Writes the attachment to path, replacing a file already there.</summary>
        public void ExtractFile(string path) => File.WriteAllBytes(Path.DirectorySeparatorChar == '/' ? path.Replace('\\', '/') : path, Content);
    }
}
