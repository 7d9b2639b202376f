// Stands in for MailBee.NET's IMAP and MIME parts (MailBee.ImapMail.Imap, MessageFlagSet,
// SystemMessageFlags; MailBee.Mime.MailMessage), with only the members QuadeRio calls. The work is
// handed on to the served MailKit (IMAP) and MimeKit (MIME).
using System;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;
using MimeKit;

namespace MailBee.Mime
{
    public class MailMessage
    {
        internal MimeMessage Mime;

        /// <summary>Loads a message from an .eml file; false when it can't be read or parsed.</summary>
        public bool LoadMessage(string filename)
        {
            try
            {
                Mime = MimeMessage.Load(filename);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>The Date header in local time (DateTime.MinValue when there is none).</summary>
        public DateTime Date => Mime == null || Mime.Date == DateTimeOffset.MinValue ? DateTime.MinValue : Mime.Date.LocalDateTime;
    }
}

namespace MailBee.ImapMail
{
    [Flags]
    public enum SystemMessageFlags { None = 0, Seen = 1, Answered = 2, Flagged = 4, Deleted = 8, Draft = 16, Recent = 32 }

    public static class MessageFlagSet
    {
        /// <summary>IMAP form of the flags, e.g. "\Seen \Flagged".</summary>
        public static string SystemFlagsToString(SystemMessageFlags flags)
        {
            string result = string.Empty;
            foreach (SystemMessageFlags f in Enum.GetValues(typeof(SystemMessageFlags)))
                if (f != SystemMessageFlags.None && flags.HasFlag(f))
                    result += (result.Length > 0 ? " \\" : "\\") + f;
            return result;
        }
    }

    public class Imap : IDisposable
    {
        private readonly ImapClient client = new ImapClient();

        /// <summary>Connects; port 993 uses TLS from the start, other ports STARTTLS when offered.</summary>
        public bool Connect(string serverName, int port)
        {
            client.Connect(serverName, port, port == 993 ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.StartTlsWhenAvailable);
            return true;
        }

        public bool Login(string accountName, string password)
        {
            client.Authenticate(accountName, password);
            return true;
        }

        public bool Disconnect()
        {
            client.Disconnect(true);
            return true;
        }

        /// <summary>
        /// Appends the message to the folder with the given system flags (IMAP form, see
        /// MessageFlagSet) and internal date; DateTime.MinValue leaves the date to the server.
        /// </summary>
        public bool UploadMessage(MailBee.Mime.MailMessage msg, string folderName, string flags, DateTime dateTimeString)
        {
            MessageFlags messageFlags = MessageFlags.None;
            foreach (string f in (flags ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                if (Enum.TryParse(f.TrimStart('\\'), true, out MessageFlags one))
                    messageFlags |= one;
            IMailFolder folder = client.GetFolder(folderName);
            var request = dateTimeString == DateTime.MinValue ? new AppendRequest(msg.Mime, messageFlags) : new AppendRequest(msg.Mime, messageFlags, new DateTimeOffset(dateTimeString));
            folder.Append(request);
            return true;
        }

        public void Dispose() => client.Dispose();
    }
}
