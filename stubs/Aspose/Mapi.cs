// Stands in for Aspose.Email.Mapi (only the members the program calls): a MAPI view of a
// message (saved as HTML, MSG or EML), calendar items and contacts (ICS / vCard text, see
// Calendar.cs) and tasks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Aspose.Email.Calendar;

namespace Aspose.Email.Mapi
{
    public enum BodyContentType { PlainText, Html, Rtf }

    public enum ContactSaveFormat { VCard }

    public class MapiConversionOptions
    {
        public static MapiConversionOptions UnicodeFormat => new MapiConversionOptions();
    }

    public class MapiAttachment
    {
        public string LongFileName { get; internal set; }
        public string FileName { get; internal set; }
        public string DisplayName { get; internal set; }
        public string Extension { get; internal set; }
        public string MimeTag { get; internal set; }
        public byte[] BinaryData { get; internal set; }

        internal MapiAttachment(string name, string mimeTag, byte[] data)
        {
            LongFileName = FileName = DisplayName = name;
            Extension = string.IsNullOrEmpty(name) ? null : Path.GetExtension(name);
            MimeTag = mimeTag;
            BinaryData = data;
        }
    }

    /// <summary>A message read from a MailMessage; keeps its EML text for MSG/EML saving.</summary>
    public class MapiMessage : IDisposable
    {
        private readonly byte[] eml;

        public string Subject { get; }
        public string SenderName { get; }
        public string SenderEmailAddress { get; }
        public string DisplayTo { get; }
        public string DisplayCc { get; }
        public DateTime DeliveryTime { get; }
        public DateTime ClientSubmitTime { get; }
        public string Body { get; }
        public string BodyHtml { get; }
        public List<MapiAttachment> Attachments { get; } = new List<MapiAttachment>();
        internal byte[] Eml => eml;

        private MapiMessage(MailMessage mail)
        {
            Subject = mail.Subject ?? string.Empty;
            SenderName = mail.From == null ? string.Empty : mail.From.DisplayName.Length > 0 ? mail.From.DisplayName : mail.From.Address;
            SenderEmailAddress = mail.From?.Address;
            DisplayTo = Display(mail.To);
            DisplayCc = Display(mail.CC);
            DeliveryTime = ClientSubmitTime = mail.Date;
            Body = mail.Body;
            BodyHtml = mail.HtmlBody;
            foreach (var attachment in mail.Attachments)
                Attachments.Add(new MapiAttachment(attachment.Name, attachment.ContentType.MediaType, MimeText.Copy(attachment.ContentStream).ToArray()));
            var stream = new MemoryStream();
            mail.ToMime().WriteTo(stream);
            eml = stream.ToArray();
        }

        private static string Display(MailAddressCollection list) =>
            string.Join("; ", list.Select(a => a.DisplayName.Length > 0 ? a.DisplayName : a.Address));

        public static MapiMessage FromMailMessage(MailMessage mail, MapiConversionOptions options) => new MapiMessage(mail);

        /// <summary>The message as a MailMessage again (e.g. to put it into a store).</summary>
        internal MailMessage ToMailMessage() => MailMessage.FromMime(MimeKit.MimeMessage.Load(new MemoryStream(eml)));

        /// <summary>Saves as MSG.</summary>
        public void Save(string fileName) => Save(fileName, SaveOptions.DefaultMsgUnicode);

        public void Save(string fileName, SaveOptions options)
        {
            using (var file = File.Create(fileName)) Save(file, options);
        }

        internal void Save(Stream stream, SaveOptions options)
        {
            if (!(options is HtmlSaveOptions)) { ToMailMessage().Save(stream, options); return; }
            var head = new StringBuilder("<table>");
            foreach (var row in new[] { new[] { "From", SenderEmailAddress == null ? SenderName : SenderName + " <" + SenderEmailAddress + ">" },
                new[] { "Sent", DeliveryTime == DateTime.MinValue ? string.Empty : DeliveryTime.ToString("F") },
                new[] { "To", DisplayTo }, new[] { "Cc", DisplayCc }, new[] { "Subject", Subject } })
                if (!string.IsNullOrEmpty(row[1]))
                    head.Append("<tr><th align=\"left\">").Append(row[0]).Append(":</th><td>").Append(WebUtility.HtmlEncode(row[1])).Append("</td></tr>");
            head.Append("</table><hr/>");
            string html;
            var body = Regex.Match(BodyHtml ?? string.Empty, "<body[^>]*>", RegexOptions.IgnoreCase);
            if (body.Success) html = BodyHtml.Insert(body.Index + body.Length, head.ToString());
            else html = "<html><head><meta charset=\"utf-8\"/></head><body>" + head + (BodyHtml ?? "<pre>" + WebUtility.HtmlEncode(Body ?? string.Empty) + "</pre>") + "</body></html>";
            var bytes = Encoding.UTF8.GetBytes(html);
            stream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose() { }
    }

    /// <summary>A calendar item; saved as an ICS VEVENT.</summary>
    public class MapiCalendar : IDisposable
    {
        public string Location { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public List<MapiAttachment> Attachments { get; } = new List<MapiAttachment>();

        public MapiCalendar(string location, string summary, string description, DateTime startDate, DateTime endDate)
        {
            Location = location;
            Subject = summary;
            Body = description;
            StartDate = startDate;
            EndDate = endDate;
        }

        public void Save(string fileName, AppointmentSaveFormat format)
        {
            new Appointment(Location, StartDate, EndDate, null, new MailAddressCollection()) { Summary = Subject, Description = Body }.Save(fileName, format);
        }

        public void Dispose() { }
    }

    public enum MapiTaskStatus { NotStarted, InProgress, Complete, Waiting, Deferred, Completed = Complete, WaitingOnOthers = Waiting }

    public class MapiTask : IDisposable
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime DueDate { get; set; }
        public DateTime ReminderTime { get; set; }
        public DateTime LastUpdate { get; set; }
        public short PercentComplete { get; set; }
        public MapiTaskStatus Status { get; set; }

        public MapiTask(string subject, string body, DateTime startDate, DateTime dueDate)
        {
            Subject = subject;
            Body = body;
            StartDate = startDate;
            DueDate = dueDate;
        }

        public void Dispose() { }
    }

    public class MapiContactNamePropertySet
    {
        public string GivenName { get; set; }
        public string Surname { get; set; }
        public string DisplayName { get; set; }
    }

    public class MapiContactProfessionalPropertySet
    {
        public string Title { get; set; }
        public string CompanyName { get; set; }
        public string DepartmentName { get; set; }
    }

    public class MapiContactPersonalInfoPropertySet
    {
        public string PersonalHomePage { get; set; }
        public string BusinessHomePage { get; set; }
    }

    public class MapiContactTelephonePropertySet
    {
        public string BusinessTelephoneNumber { get; set; }
        public string Business2TelephoneNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string Home2TelephoneNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
    }

    public class MapiContactPhysicalAddress
    {
        /// <summary>The whole address as one text.</summary>
        public string Address { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string StateOrProvince { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
    }

    public class MapiContactPhysicalAddressPropertySet
    {
        public MapiContactPhysicalAddress WorkAddress { get; set; } = new MapiContactPhysicalAddress();
        public MapiContactPhysicalAddress HomeAddress { get; set; } = new MapiContactPhysicalAddress();
    }

    public class MapiContactElectronicAddress
    {
        public string EmailAddress { get; set; }
        public string FaxNumber { get; set; }

        public static implicit operator MapiContactElectronicAddress(string emailAddress) => new MapiContactElectronicAddress { EmailAddress = emailAddress };
    }

    public class MapiContactElectronicAddressPropertySet
    {
        public MapiContactElectronicAddress Email1 { get; set; } = new MapiContactElectronicAddress();
        public MapiContactElectronicAddress Email2 { get; set; } = new MapiContactElectronicAddress();
        public MapiContactElectronicAddress Email3 { get; set; } = new MapiContactElectronicAddress();
        public MapiContactElectronicAddress BusinessFax { get; set; } = new MapiContactElectronicAddress();
        public MapiContactElectronicAddress HomeFax { get; set; } = new MapiContactElectronicAddress();
    }

    /// <summary>A contact; saved and read as vCard 3.0 text.</summary>
    public class MapiContact : IDisposable
    {
        public MapiContactNamePropertySet NameInfo { get; } = new MapiContactNamePropertySet();
        public MapiContactProfessionalPropertySet ProfessionalInfo { get; } = new MapiContactProfessionalPropertySet();
        public MapiContactPersonalInfoPropertySet PersonalInfo { get; } = new MapiContactPersonalInfoPropertySet();
        public MapiContactTelephonePropertySet Telephones { get; } = new MapiContactTelephonePropertySet();
        public MapiContactPhysicalAddressPropertySet PhysicalAddresses { get; } = new MapiContactPhysicalAddressPropertySet();
        public MapiContactElectronicAddressPropertySet ElectronicAddresses { get; } = new MapiContactElectronicAddressPropertySet();

        public static MapiContact FromVCard(string filePath) => FromVCard(filePath, Encoding.UTF8);

        public static MapiContact FromVCard(string filePath, Encoding encoding)
        {
            var c = new MapiContact();
            int work = 0, home = 0, mail = 0;
            foreach (var p in CalendarText.Read(File.ReadAllText(filePath, encoding)))
            {
                var f = CalendarText.Split(p.Value);
                string At(int i) => i < f.Length && f[i].Length > 0 ? f[i] : null;
                bool isWork = p.Type("WORK"), isHome = p.Type("HOME");
                switch (p.Name)
                {
                    case "N": c.NameInfo.Surname = At(0); c.NameInfo.GivenName = At(1); break;
                    case "FN": c.NameInfo.DisplayName = p.Text; break;
                    case "ORG": c.ProfessionalInfo.CompanyName = At(0); c.ProfessionalInfo.DepartmentName = At(1); break;
                    case "TITLE": c.ProfessionalInfo.Title = p.Text; break;
                    case "EMAIL":
                        var e = new MapiContactElectronicAddress { EmailAddress = p.Text };
                        if (mail == 0) c.ElectronicAddresses.Email1 = e; else if (mail == 1) c.ElectronicAddresses.Email2 = e; else c.ElectronicAddresses.Email3 = e;
                        mail++;
                        break;
                    case "TEL":
                        var t = c.Telephones;
                        if (p.Type("FAX")) (isHome ? c.ElectronicAddresses.HomeFax : c.ElectronicAddresses.BusinessFax).FaxNumber = p.Text;
                        else if (p.Type("CELL")) t.MobileTelephoneNumber = p.Text;
                        else if (isHome && home++ == 0) t.HomeTelephoneNumber = p.Text;
                        else if (isHome) t.Home2TelephoneNumber = p.Text;
                        else if (work++ == 0) t.BusinessTelephoneNumber = p.Text;
                        else t.Business2TelephoneNumber = p.Text;
                        break;
                    case "ADR":
                    case "LABEL":
                        var a = isHome ? c.PhysicalAddresses.HomeAddress : c.PhysicalAddresses.WorkAddress;
                        if (p.Name == "LABEL") { a.Address = p.Text; break; }
                        a.Street = At(2); a.City = At(3); a.StateOrProvince = At(4); a.PostalCode = At(5); a.Country = At(6);
                        if (a.Address == null) a.Address = string.Join(", ", new[] { a.Street, a.City, a.StateOrProvince, a.PostalCode, a.Country }.Where(s => !string.IsNullOrEmpty(s)));
                        break;
                    case "URL":
                        if (isHome) c.PersonalInfo.PersonalHomePage = p.Text; else c.PersonalInfo.BusinessHomePage = p.Text;
                        break;
                }
            }
            return c;
        }

        public void Save(string fileName, ContactSaveFormat format)
        {
            var w = new CalendarText();
            w.Begin("VCARD");
            w.AddRaw("VERSION", "3.0");
            w.AddRaw("N", CalendarText.Join(NameInfo.Surname, NameInfo.GivenName, null, null, null));
            w.Add("FN", NameInfo.DisplayName ?? string.Join(" ", new[] { NameInfo.GivenName, NameInfo.Surname }.Where(s => !string.IsNullOrEmpty(s))));
            if (ProfessionalInfo.CompanyName != null || ProfessionalInfo.DepartmentName != null)
                w.AddRaw("ORG", CalendarText.Join(ProfessionalInfo.CompanyName, ProfessionalInfo.DepartmentName));
            w.Add("TITLE", ProfessionalInfo.Title);
            foreach (var e in new[] { ElectronicAddresses.Email1, ElectronicAddresses.Email2, ElectronicAddresses.Email3 })
                w.Add("EMAIL;TYPE=INTERNET", e?.EmailAddress);
            w.Add("TEL;TYPE=WORK,VOICE", Telephones.BusinessTelephoneNumber);
            w.Add("TEL;TYPE=WORK,VOICE", Telephones.Business2TelephoneNumber);
            w.Add("TEL;TYPE=HOME,VOICE", Telephones.HomeTelephoneNumber);
            w.Add("TEL;TYPE=HOME,VOICE", Telephones.Home2TelephoneNumber);
            w.Add("TEL;TYPE=CELL", Telephones.MobileTelephoneNumber);
            w.Add("TEL;TYPE=WORK,FAX", ElectronicAddresses.BusinessFax?.FaxNumber);
            w.Add("TEL;TYPE=HOME,FAX", ElectronicAddresses.HomeFax?.FaxNumber);
            foreach (var kind in new[] { "WORK", "HOME" })
            {
                var a = kind == "WORK" ? PhysicalAddresses.WorkAddress : PhysicalAddresses.HomeAddress;
                if (a == null) continue;
                if (a.Street != null || a.City != null || a.StateOrProvince != null || a.PostalCode != null || a.Country != null)
                    w.AddRaw("ADR;TYPE=" + kind, CalendarText.Join(null, null, a.Street, a.City, a.StateOrProvince, a.PostalCode, a.Country));
                w.Add("LABEL;TYPE=" + kind, a.Address);
            }
            w.Add("URL;TYPE=WORK", PersonalInfo.BusinessHomePage);
            w.Add("URL;TYPE=HOME", PersonalInfo.PersonalHomePage);
            w.End("VCARD");
            w.Save(fileName);
        }

        public void Dispose() { }
    }
}
