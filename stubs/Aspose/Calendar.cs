// Stands in for Aspose.Email.Calendar (only the members the program calls): appointments saved
// and loaded as ICS (VEVENT) text, recurrence rules (RRULE) counted, and the small ICS / vCard
// writer and reader used by the calendar and contact stand-ins.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Email.Calendar.Recurrences;

namespace Aspose.Email.Calendar
{
    public enum AppointmentSaveFormat { Ics }

    public class Appointment
    {
        private string uid = Guid.NewGuid().ToString();

        public string Location { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public MailAddress Organizer { get; set; }
        public MailAddressCollection Attendees { get; set; }
        public MailAddressCollection OptionalAttendees { get; set; } = new MailAddressCollection();
        public RecurrencePattern Recurrence { get; set; }

        public Appointment(string location, DateTime startDate, DateTime endDate, MailAddress organizer, MailAddressCollection attendees)
        {
            Location = location;
            StartDate = startDate;
            EndDate = endDate;
            Organizer = organizer;
            Attendees = attendees ?? new MailAddressCollection();
        }

        public void Save(string fileName, AppointmentSaveFormat format)
        {
            var w = new CalendarText();
            w.Begin("VCALENDAR");
            w.AddRaw("VERSION", "2.0");
            w.AddRaw("PRODID", "-//Stubs//Aspose.Email stand-in//EN");
            w.AddRaw("METHOD", "PUBLISH");
            w.Begin("VEVENT");
            w.AddRaw("UID", uid);
            w.AddRaw("DTSTAMP", CalendarText.Date(DateTime.UtcNow));
            w.AddRaw("DTSTART", CalendarText.Date(StartDate));
            w.AddRaw("DTEND", CalendarText.Date(EndDate));
            w.Add("SUMMARY", Summary);
            w.Add("LOCATION", Location);
            w.Add("DESCRIPTION", Description);
            if (Organizer != null) w.AddRaw("ORGANIZER" + CalendarText.Cn(Organizer), "mailto:" + Organizer.Address);
            foreach (var a in Attendees) w.AddRaw("ATTENDEE;ROLE=REQ-PARTICIPANT" + CalendarText.Cn(a), "mailto:" + a.Address);
            foreach (var a in OptionalAttendees) w.AddRaw("ATTENDEE;ROLE=OPT-PARTICIPANT" + CalendarText.Cn(a), "mailto:" + a.Address);
            if (Recurrence != null) w.AddRaw("RRULE", Recurrence.Rule);
            w.End("VEVENT");
            w.End("VCALENDAR");
            w.Save(fileName);
        }

        /// <summary>Reads the first VEVENT of an ICS file.</summary>
        public static Appointment Load(string fileName)
        {
            var props = CalendarText.Read(File.ReadAllText(fileName, Encoding.UTF8));
            int begin = props.FindIndex(p => p.Name == "BEGIN" && p.Value.Equals("VEVENT", StringComparison.OrdinalIgnoreCase));
            if (begin < 0) throw new FormatException("The file holds no calendar event: " + fileName);
            var a = new Appointment(null, DateTime.MinValue, DateTime.MinValue, null, null);
            foreach (var p in props.Skip(begin + 1).TakeWhile(p => p.Name != "END"))
            {
                switch (p.Name)
                {
                    case "UID": a.uid = p.Text; break;
                    case "DTSTART": a.StartDate = CalendarText.ParseDate(p.Value); break;
                    case "DTEND": a.EndDate = CalendarText.ParseDate(p.Value); break;
                    case "SUMMARY": a.Summary = p.Text; break;
                    case "LOCATION": a.Location = p.Text; break;
                    case "DESCRIPTION": a.Description = p.Text; break;
                    case "ORGANIZER": a.Organizer = p.Address(); break;
                    case "ATTENDEE": (p.Param("ROLE") == "OPT-PARTICIPANT" ? a.OptionalAttendees : a.Attendees).Add(p.Address()); break;
                    case "RRULE": a.Recurrence = new RecurrencePattern(p.Value); break;
                }
            }
            return a;
        }
    }

    /// <summary>Writes and reads the line format shared by ICS and vCard (RFC 5545 / 2426).</summary>
    internal class CalendarText
    {
        private readonly StringBuilder text = new StringBuilder();

        internal void Begin(string kind) => AddRaw("BEGIN", kind);
        internal void End(string kind) => AddRaw("END", kind);

        /// <summary>Adds a text property; empty values are left out.</summary>
        internal void Add(string name, string value)
        {
            if (!string.IsNullOrEmpty(value)) AddRaw(name, Escape(value));
        }

        /// <summary>Adds a line as given, folded at 75 characters.</summary>
        internal void AddRaw(string name, string value)
        {
            var line = name + ":" + value;
            for (int i = 0, n; i < line.Length; i += n)
            {
                n = Math.Min(i == 0 ? 75 : 74, line.Length - i);
                text.Append(i == 0 ? string.Empty : " ").Append(line, i, n).Append("\r\n");
            }
        }

        internal void Save(string fileName) => File.WriteAllText(fileName, text.ToString(), new UTF8Encoding(false));

        internal static string Escape(string s) =>
            (s ?? string.Empty).Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");

        /// <summary>A structured value: components joined by ';'.</summary>
        internal static string Join(params string[] parts) => string.Join(";", parts.Select(Escape));

        internal static string Cn(MailAddress a) =>
            string.IsNullOrEmpty(a.DisplayName) ? string.Empty : ";CN=\"" + a.DisplayName.Replace("\"", "'") + "\"";

        internal static string Date(DateTime d) => d.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture);

        /// <summary>UTC values come back in local time; floating and TZID values are taken as local.</summary>
        internal static DateTime ParseDate(string v)
        {
            bool utc = v.EndsWith("Z", StringComparison.OrdinalIgnoreCase);
            var d = DateTime.ParseExact(v.TrimEnd('Z', 'z'), new[] { "yyyyMMdd'T'HHmmss", "yyyyMMdd'T'HHmm", "yyyyMMdd" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
            return utc ? DateTime.SpecifyKind(d, DateTimeKind.Utc).ToLocalTime() : d;
        }

        /// <summary>Splits a structured value at unescaped ';' and unescapes each part.</summary>
        internal static string[] Split(string value)
        {
            var parts = new List<string>();
            var part = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length) { part.Append(value[i]).Append(value[++i]); continue; }
                if (value[i] == ';') { parts.Add(Unescape(part.ToString())); part.Clear(); continue; }
                part.Append(value[i]);
            }
            parts.Add(Unescape(part.ToString()));
            return parts.ToArray();
        }

        internal static string Unescape(string s)
        {
            var r = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { r.Append(s[i]); continue; }
                char c = s[++i];
                r.Append(c == 'n' || c == 'N' ? '\n' : c);
            }
            return r.ToString();
        }

        internal static List<Prop> Read(string content)
        {
            var list = new List<Prop>();
            foreach (var raw in content.Replace("\r\n", "\n").Replace("\n ", string.Empty).Replace("\n\t", string.Empty).Split('\n'))
            {
                int colon = -1;
                bool quoted = false;
                for (int i = 0; i < raw.Length && colon < 0; i++)
                {
                    if (raw[i] == '"') quoted = !quoted;
                    else if (raw[i] == ':' && !quoted) colon = i;
                }
                if (colon <= 0) continue;
                var head = raw.Substring(0, colon).Split(';');
                list.Add(new Prop { Name = head[0].ToUpperInvariant(), Params = head.Skip(1).ToArray(), Value = raw.Substring(colon + 1).TrimEnd('\r') });
            }
            return list;
        }

        internal class Prop
        {
            internal string Name;
            internal string[] Params;
            internal string Value;
            internal string Text => Unescape(Value);

            internal string Param(string key) =>
                Params.Where(p => p.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase)).Select(p => p.Substring(key.Length + 1).Trim('"')).FirstOrDefault();

            /// <summary>True when TYPE= (or a bare vCard 2.1 parameter) names the kind.</summary>
            internal bool Type(string kind) =>
                Params.Any(p => p.Equals(kind, StringComparison.OrdinalIgnoreCase) || p.StartsWith("TYPE=", StringComparison.OrdinalIgnoreCase)
                    && p.Substring(5).Split(',').Any(t => t.Trim('"').Equals(kind, StringComparison.OrdinalIgnoreCase)));

            internal MailAddress Address()
            {
                var address = Value.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase) ? Value.Substring(7) : Value;
                return new MailAddress(address, Param("CN"));
            }
        }
    }
}

namespace Aspose.Email.Calendar.Recurrences
{
    /// <summary>The recurrence of an appointment (its RRULE).</summary>
    public class RecurrencePattern
    {
        internal readonly string Rule;
        public int Occurs { get; }
        public DateTime EndDate { get; }

        internal RecurrencePattern(string rule)
        {
            Rule = rule;
            foreach (var part in rule.Split(';').Select(p => p.Split('=')).Where(p => p.Length == 2))
            {
                if (part[0].Equals("COUNT", StringComparison.OrdinalIgnoreCase)) Occurs = int.Parse(part[1], CultureInfo.InvariantCulture);
                if (part[0].Equals("UNTIL", StringComparison.OrdinalIgnoreCase)) EndDate = CalendarText.ParseDate(part[1]);
            }
        }
    }

    /// <summary>A DTSTART + RRULE pattern whose occurrences can be listed (FREQ, INTERVAL, COUNT,
    /// UNTIL).</summary>
    public class CalendarRecurrence
    {
        private readonly DateTime? start;
        private readonly string freq;
        private readonly int interval = 1, count;
        private readonly DateTime until = DateTime.MaxValue;

        public CalendarRecurrence(string pattern)
        {
            foreach (var p in CalendarText.Read(pattern))
            {
                if (p.Name == "DTSTART") start = CalendarText.ParseDate(p.Value);
                if (p.Name != "RRULE") continue;
                foreach (var part in p.Value.Split(';').Select(s => s.Split('=')).Where(s => s.Length == 2))
                {
                    var key = part[0].ToUpperInvariant();
                    if (key == "FREQ") freq = part[1].ToUpperInvariant();
                    else if (key == "INTERVAL") interval = Math.Max(1, int.Parse(part[1], CultureInfo.InvariantCulture));
                    else if (key == "COUNT") count = int.Parse(part[1], CultureInfo.InvariantCulture);
                    else if (key == "UNTIL") until = CalendarText.ParseDate(part[1]);
                }
            }
            if (!new[] { "DAILY", "WEEKLY", "MONTHLY", "YEARLY" }.Contains(freq)) throw new FormatException("The recurrence pattern has no supported FREQ: " + pattern);
        }

        public List<DateTime> GenerateOccurrences(DateTime startDate, DateTime endDate)
        {
            var dates = new List<DateTime>();
            var first = start ?? startDate;
            for (int n = 0; count == 0 || n < count; n++)
            {
                var d = freq == "DAILY" ? first.AddDays(n * interval) : freq == "WEEKLY" ? first.AddDays(7 * n * interval)
                    : freq == "MONTHLY" ? first.AddMonths(n * interval) : first.AddYears(n * interval);
                if (d > endDate || d > until) break;
                if (d >= startDate) dates.Add(d);
            }
            return dates;
        }
    }
}
