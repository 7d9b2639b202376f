// Stands in for Aspose.Email (only the members the program calls): messages, addresses,
// attachments, linked resources and views, saved and loaded as EML through MimeKit and as MSG
// through MsgKit (a vCard or iCalendar file loads as a message carrying it); License refuses every
// licence.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;
using System.Text.RegularExpressions;
using Aspose.Email.Mapi;
using NetContentType = System.Net.Mime.ContentType;
using NetDisposition = System.Net.Mime.ContentDisposition;

namespace Aspose.Email
{
    /// <summary>Licence check: no key is accepted, so the library stays in evaluation mode.</summary>
    public class License
    {
        public void SetLicense(Stream stream)
        {
            throw new InvalidOperationException("The licence is not valid; evaluation mode stays.");
        }
    }

    public class SaveOptions
    {
        internal readonly string Kind;
        internal SaveOptions(string kind) { Kind = kind; }
        public static SaveOptions DefaultEml => new SaveOptions("eml");
        public static SaveOptions DefaultMsgUnicode => new SaveOptions("msg");
    }

    /// <summary>Writes a message as one HTML page: a header table, then the body.</summary>
    public class HtmlSaveOptions : SaveOptions
    {
        public HtmlSaveOptions() : base("html") { }
    }

    public class MailAddress
    {
        public string Address { get; }
        public string DisplayName { get; }

        public MailAddress(string address) : this(address, false) { }

        /// <summary>Parses "Name &lt;addr&gt;" or a bare address; with ignoreSmtpCheck any
        /// non-empty text is kept as the address.</summary>
        public MailAddress(string address, bool ignoreSmtpCheck)
        {
            if (string.IsNullOrWhiteSpace(address)) throw new ArgumentException("The address is empty.", nameof(address));
            if (MailboxAddress.TryParse(address, out var mailbox) && (ignoreSmtpCheck || mailbox.Address.Contains("@")))
            {
                Address = mailbox.Address;
                DisplayName = mailbox.Name ?? string.Empty;
            }
            else if (ignoreSmtpCheck) { Address = address.Trim(); DisplayName = string.Empty; }
            else throw new FormatException("The address is not a valid e-mail address: " + address);
        }

        internal MailAddress(string address, string displayName) { Address = address; DisplayName = displayName ?? string.Empty; }

        public override string ToString() => DisplayName.Length > 0 ? DisplayName + " <" + Address + ">" : Address;

        internal MailboxAddress ToMailbox()
        {
            try { return new MailboxAddress(DisplayName, Address); }
            catch (ParseException)
            {
                // A Notes-style address ("CN=Ann/O=Org@Domain") goes out with a quoted local part.
                int at = Address.LastIndexOf('@');
                string local = (at < 0 ? Address : Address.Substring(0, at)).Replace("\"", string.Empty);
                return new MailboxAddress(DisplayName, "\"" + local + "\"" + (at < 0 ? string.Empty : Address.Substring(at)));
            }
        }
    }

    public class MailAddressCollection : List<MailAddress>
    {
        /// <summary>A list of addresses separated by commas or semicolons.</summary>
        public static implicit operator MailAddressCollection(string addresses)
        {
            var list = new MailAddressCollection();
            if (string.IsNullOrWhiteSpace(addresses)) return list;
            if (InternetAddressList.TryParse(addresses, out var parsed))
                list.AddRange(From(parsed.Mailboxes));
            else
                foreach (var part in addresses.Split(',', ';'))
                    if (part.Trim().Length > 0) list.Add(new MailAddress(part, true));
            return list;
        }

        internal void AddTo(InternetAddressList target)
        {
            foreach (var address in this)
                try { target.Add(address.ToMailbox()); } catch (ParseException) { }
        }

        internal static MailAddressCollection From(IEnumerable<MailboxAddress> source)
        {
            var list = new MailAddressCollection();
            // A quoted local part ("CN=Ann/O=Org"@Domain) comes back as it was written.
            list.AddRange(source.Select(m => new MailAddress(m.Address.StartsWith("\"") ? m.Address.Replace("\"", string.Empty) : m.Address, m.Name)));
            return list;
        }
    }

    /// <summary>A file carried by a message.</summary>
    public class Attachment
    {
        public string Name { get; set; }
        public Stream ContentStream { get; }
        public NetContentType ContentType { get; }
        public NetDisposition ContentDisposition { get; }
        public string ContentId { get; set; }

        public Attachment(string fileName)
            : this(new MemoryStream(File.ReadAllBytes(fileName)), Path.GetFileName(fileName), MimeTypes.GetMimeType(fileName), null, false) { }

        internal Attachment(Stream stream, string name, string mediaType, string contentId, bool inline)
        {
            Name = name;
            ContentStream = stream;
            ContentType = MimeText.NetType(mediaType);
            if (!string.IsNullOrEmpty(name)) ContentType.Name = name;
            ContentDisposition = new NetDisposition { Inline = inline, FileName = name };
            ContentId = contentId;
        }

        internal MimePart ToPart()
        {
            var part = new MimePart(MimeKit.ContentType.Parse(ContentType.MediaType))
            {
                Content = new MimeContent(MimeText.Copy(ContentStream)),
                ContentTransferEncoding = ContentEncoding.Base64,
                ContentDisposition = new MimeKit.ContentDisposition(ContentDisposition.Inline ? MimeKit.ContentDisposition.Inline : MimeKit.ContentDisposition.Attachment)
            };
            if (!string.IsNullOrEmpty(Name)) part.FileName = Name;
            if (!string.IsNullOrEmpty(ContentId)) part.ContentId = ContentId.Trim('<', '>');
            return part;
        }
    }

    /// <summary>An inline resource (e.g. an image) that an HTML body refers to by content id.</summary>
    public class LinkedResource : Attachment
    {
        public Mime.TransferEncoding TransferEncoding { get; set; }

        public LinkedResource(Stream contentStream, string mediaType) : base(contentStream, null, mediaType, null, true) { }

        internal LinkedResource(Stream stream, string name, string mediaType, string contentId) : base(stream, name, mediaType, contentId, true) { }
    }

    public class LinkedResourceCollection : List<LinkedResource> { }

    /// <summary>Another form of the body (e.g. HTML) with its own linked resources.</summary>
    public class AlternateView
    {
        internal string Content;
        internal string MediaType;
        public LinkedResourceCollection LinkedResources { get; } = new LinkedResourceCollection();

        public static AlternateView CreateAlternateViewFromString(string content, Encoding contentEncoding, string mediaType)
        {
            return new AlternateView { Content = content ?? string.Empty, MediaType = mediaType };
        }
    }

    public class MailMessage : IDisposable
    {
        private string htmlBody;

        public string Subject { get; set; }
        public MailAddress From { get; set; }
        public MailAddress Sender { get; set; }
        public MailAddressCollection To { get; set; } = new MailAddressCollection();
        public MailAddressCollection CC { get; set; } = new MailAddressCollection();
        public MailAddressCollection Bcc { get; set; } = new MailAddressCollection();
        public MailAddressCollection ReplyToList { get; set; } = new MailAddressCollection();
        /// <summary>DateTime.MinValue while unset.</summary>
        public DateTime Date { get; set; }
        public string MessageId { get; set; }
        public string Body { get; set; }
        public bool IsBodyHtml { get; set; }
        public Encoding BodyEncoding { get; set; } = Encoding.UTF8;
        public List<Attachment> Attachments { get; } = new List<Attachment>();
        public LinkedResourceCollection LinkedResources { get; } = new LinkedResourceCollection();
        public List<AlternateView> AlternateViews { get; } = new List<AlternateView>();

        public string HtmlBody
        {
            get { return htmlBody; }
            set { htmlBody = value; IsBodyHtml = true; }
        }

        public BodyContentType BodyType => IsBodyHtml ? BodyContentType.Html : BodyContentType.PlainText;

        /// <summary>Sets the HTML body; with withPlainText the text body is derived from it.</summary>
        public void SetHtmlBody(string html, bool withPlainText)
        {
            HtmlBody = html;
            if (withPlainText && html != null)
                Body = System.Net.WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(html, "<(br|/p|/div|/tr)[^>]*>", "\n", RegexOptions.IgnoreCase), "<[^>]*>", string.Empty));
        }

        /// <summary>Reads an EML file (or an MSG file, converted by MsgKit); a vCard or iCalendar
        /// file gives a message that carries it (see FromCard).</summary>
        public static MailMessage Load(string fileName)
        {
            var bytes = File.ReadAllBytes(fileName);
            var text = Encoding.UTF8.GetString(bytes);
            if (text.StartsWith("BEGIN:VCARD", StringComparison.OrdinalIgnoreCase) || text.StartsWith("BEGIN:VCALENDAR", StringComparison.OrdinalIgnoreCase)) return FromCard(text);
            var stream = new MemoryStream(bytes);
            if (bytes.Length > 8 && bytes[0] == 0xD0 && bytes[1] == 0xCF && bytes[2] == 0x11 && bytes[3] == 0xE0)
            {
                var eml = new MemoryStream();
                MsgKit.Converter.ConvertMsgToEml(stream, eml);
                stream = new MemoryStream(eml.ToArray());
            }
            return FromMime(MimeMessage.Load(stream));
        }

        /// <summary>The contact's name (FN) or the event's title (SUMMARY) as subject, the event's
        /// start as date, and the card itself as a text/vcard or text/calendar body.</summary>
        private static MailMessage FromCard(string text)
        {
            var props = Calendar.CalendarText.Read(text);
            bool card = props[0].Value.Equals("VCARD", StringComparison.OrdinalIgnoreCase);
            var mail = new MailMessage { Subject = props.FirstOrDefault(p => p.Name == (card ? "FN" : "SUMMARY"))?.Text ?? string.Empty };
            var start = props.FirstOrDefault(p => p.Name == "DTSTART");
            if (start != null) mail.Date = Calendar.CalendarText.ParseDate(start.Value);
            mail.AlternateViews.Add(AlternateView.CreateAlternateViewFromString(text, Encoding.UTF8, card ? "text/vcard" : "text/calendar"));
            return mail;
        }

        public void Save(string fileName)
        {
            Save(fileName, Path.GetExtension(fileName).Equals(".msg", StringComparison.OrdinalIgnoreCase) ? SaveOptions.DefaultMsgUnicode : SaveOptions.DefaultEml);
        }

        public void Save(string fileName, SaveOptions options)
        {
            using (var file = File.Create(fileName)) Save(file, options);
        }

        public void Save(Stream stream, SaveOptions options)
        {
            if (options is HtmlSaveOptions) { MapiMessage.FromMailMessage(this, null).Save(stream, options); return; }
            if (options.Kind != "msg") { ToMime().WriteTo(stream); return; }
            var eml = new MemoryStream();
            ToMime().WriteTo(eml);
            eml.Position = 0;
            MsgKit.Converter.ConvertEmlToMsg(eml, stream);
        }

        internal MimeMessage ToMime()
        {
            var message = new MimeMessage();
            if (From != null) message.From.Add(From.ToMailbox());
            if (Sender != null) message.Sender = Sender.ToMailbox();
            To.AddTo(message.To);
            CC.AddTo(message.Cc);
            Bcc.AddTo(message.Bcc);
            ReplyToList.AddTo(message.ReplyTo);
            message.Subject = Subject ?? string.Empty;
            if (Date != DateTime.MinValue) message.Date = new DateTimeOffset(Date);
            if (!string.IsNullOrEmpty(MessageId)) message.Headers[HeaderId.MessageId] = "<" + MessageId.Trim('<', '>') + ">";

            var views = new List<MimeEntity>();
            if (!string.IsNullOrEmpty(Body) || htmlBody == null && AlternateViews.Count == 0) views.Add(Text("plain", Body ?? string.Empty));
            foreach (var view in AlternateViews)
            {
                var type = MimeKit.ContentType.TryParse(view.MediaType ?? string.Empty, out var parsed) && parsed.MediaType == "text" ? parsed.MediaSubtype : "html";
                views.Add(Related(Text(type, view.Content), view.LinkedResources));
            }
            // The HTML body goes last, so readers prefer it to the alternate views.
            if (htmlBody != null) views.Add(Related(Text("html", htmlBody), LinkedResources));
            MimeEntity body = views[0];
            if (views.Count > 1)
            {
                var alternative = new MultipartAlternative();
                views.ForEach(alternative.Add);
                body = alternative;
            }
            if (Attachments.Count > 0)
            {
                var mixed = new Multipart("mixed") { body };
                Attachments.ForEach(a => mixed.Add(a.ToPart()));
                body = mixed;
            }
            message.Body = body;
            return message;
        }

        private TextPart Text(string subtype, string text)
        {
            var part = new TextPart(subtype);
            part.SetText(BodyEncoding ?? Encoding.UTF8, text);
            return part;
        }

        private static MimeEntity Related(MimeEntity root, LinkedResourceCollection resources)
        {
            if (resources.Count == 0) return root;
            var related = new MultipartRelated { root };
            resources.ForEach(r => related.Add(r.ToPart()));
            return related;
        }

        internal static MailMessage FromMime(MimeMessage m)
        {
            var mail = new MailMessage
            {
                Subject = m.Subject ?? string.Empty,
                From = MailAddressCollection.From(m.From.Mailboxes).FirstOrDefault(),
                Sender = m.Sender == null ? null : MailAddressCollection.From(new[] { m.Sender })[0],
                To = MailAddressCollection.From(m.To.Mailboxes),
                CC = MailAddressCollection.From(m.Cc.Mailboxes),
                Bcc = MailAddressCollection.From(m.Bcc.Mailboxes),
                ReplyToList = MailAddressCollection.From(m.ReplyTo.Mailboxes),
                Date = m.Headers.Contains(HeaderId.Date) ? m.Date.LocalDateTime : DateTime.MinValue,
                MessageId = m.MessageId == null ? null : "<" + m.MessageId + ">",
                Body = m.TextBody,
            };
            if (m.HtmlBody != null) mail.HtmlBody = m.HtmlBody;
            foreach (var part in m.BodyParts.OfType<MimePart>())
            {
                if (part is TextPart && !part.IsAttachment) continue;
                var data = new MemoryStream();
                part.Content?.DecodeTo(data);
                data.Position = 0;
                if (!part.IsAttachment && part.ContentId != null)
                    mail.LinkedResources.Add(new LinkedResource(data, part.FileName, part.ContentType.MimeType, part.ContentId));
                else
                    mail.Attachments.Add(new Attachment(data, part.FileName, part.ContentType.MimeType, part.ContentId, !part.IsAttachment));
            }
            return mail;
        }

        public void Dispose()
        {
            foreach (var attachment in Attachments.Concat(LinkedResources).Concat(AlternateViews.SelectMany(v => v.LinkedResources)))
                attachment.ContentStream?.Dispose();
        }
    }

    /// <summary>Helpers shared by the stand-in's text formats.</summary>
    internal static class MimeText
    {
        /// <summary>A media type that does not parse becomes application/octet-stream.</summary>
        internal static NetContentType NetType(string mediaType)
        {
            try { return new NetContentType(mediaType); }
            catch (Exception e) when (e is FormatException || e is ArgumentException) { return new NetContentType("application/octet-stream"); }
        }

        /// <summary>A copy of the whole stream, read from its start.</summary>
        internal static MemoryStream Copy(Stream stream)
        {
            var copy = new MemoryStream();
            if (stream == null) return copy;
            stream.Position = 0;
            stream.CopyTo(copy);
            stream.Position = 0;
            copy.Position = 0;
            return copy;
        }
    }
}

namespace Aspose.Email.Mime
{
    public enum TransferEncoding { Base64 }
}
