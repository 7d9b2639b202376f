// Stands in for Google's Gmail API (Google.Apis.Gmail.v1) and the scope names of the People API
// (Google.Apis.PeopleService.v1), with only the members QuadeRio calls. The service is built on
// the served Google.Apis BaseClientService, but Google's server is replaced by a local folder:
// imported messages are kept raw (<id>.eml) with their label ids (<id>.labels, one a line), and
// labels in labels.tsv (id TAB name), under <QUADERIO_GMAIL_DIR or %TEMP%/QuadeRio.Gmail>/<user>/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;

namespace Google.Apis.Gmail.v1.Data
{
    public class Message
    {
        public string Id { get; set; }
        public string ThreadId { get; set; }
        /// <summary>The whole RFC 822 message, base64url encoded.</summary>
        public string Raw { get; set; }
        public IList<string> LabelIds { get; set; }
    }

    public class Label
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class ListLabelsResponse
    {
        public IList<Label> Labels { get; set; }
    }
}

namespace Google.Apis.Gmail.v1
{
    using Google.Apis.Gmail.v1.Data;

    public class GmailService : BaseClientService
    {
        public static class Scope
        {
            public const string GmailReadonly = "https://www.googleapis.com/auth/gmail.readonly";
            public const string GmailLabels = "https://www.googleapis.com/auth/gmail.labels";
            public const string GmailInsert = "https://www.googleapis.com/auth/gmail.insert";
        }

        public GmailService(Initializer initializer) : base(initializer) { Users = new UsersResource(this); }

        public virtual UsersResource Users { get; }

        public override string Name => "gmail";
        public override string BaseUri => "https://gmail.googleapis.com/";
        public override string BasePath => "";
        public override IList<string> Features => new string[0];

        /// <summary>The folder of a mailbox; "me" is the user the service's credential belongs to.</summary>
        internal string MailboxDir(string userId)
        {
            if (userId == "me" && HttpClientInitializer is UserCredential credential)
                userId = credential.UserId;
            string root = Environment.GetEnvironmentVariable("QUADERIO_GMAIL_DIR");
            string dir = Path.Combine(string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "QuadeRio.Gmail") : root, userId);
            Directory.CreateDirectory(dir);
            return dir;
        }
    }

    public class UsersResource
    {
        internal UsersResource(GmailService service) { Messages = new MessagesResource(service); Labels = new LabelsResource(service); }

        public virtual MessagesResource Messages { get; }
        public virtual LabelsResource Labels { get; }

        public class MessagesResource
        {
            private readonly GmailService service;
            internal MessagesResource(GmailService service) { this.service = service; }

            public virtual ImportRequest Import(Message body, string userId) => new ImportRequest(service, body, userId);

            public class ImportRequest
            {
                private readonly GmailService service;
                private readonly Message body;
                private readonly string userId;
                internal ImportRequest(GmailService service, Message body, string userId) { this.service = service; this.body = body; this.userId = userId; }

                /// <summary>Stores the message; fails as the server would on a missing or undecodable body.</summary>
                public Message Execute()
                {
                    if (string.IsNullOrEmpty(body?.Raw))
                        throw new ArgumentException("Message.Raw is required.");
                    string raw = body.Raw.Replace('-', '+').Replace('_', '/');
                    byte[] mime = Convert.FromBase64String(raw.PadRight(raw.Length + (4 - raw.Length % 4) % 4, '='));
                    string dir = service.MailboxDir(userId), id = Guid.NewGuid().ToString("N").Substring(0, 16);
                    File.WriteAllBytes(Path.Combine(dir, id + ".eml"), mime);
                    File.WriteAllLines(Path.Combine(dir, id + ".labels"), body.LabelIds ?? new List<string>());
                    return new Message { Id = id, ThreadId = id, LabelIds = body.LabelIds };
                }
            }
        }

        public class LabelsResource
        {
            private readonly GmailService service;
            internal LabelsResource(GmailService service) { this.service = service; }

            public virtual ListRequest List(string userId) => new ListRequest(service, userId);
            public virtual CreateRequest Create(Label body, string userId) => new CreateRequest(service, body, userId);

            private static string LabelFile(GmailService service, string userId) => Path.Combine(service.MailboxDir(userId), "labels.tsv");

            public class ListRequest
            {
                private readonly GmailService service;
                private readonly string userId;
                internal ListRequest(GmailService service, string userId) { this.service = service; this.userId = userId; }

                public ListLabelsResponse Execute()
                {
                    string file = LabelFile(service, userId);
                    var labels = (File.Exists(file) ? File.ReadAllLines(file) : new string[0])
                        .Select(l => l.Split('\t')).Select(p => new Label { Id = p[0], Name = p[1] });
                    // The system labels every mailbox has.
                    var system = new[] { "INBOX", "SENT", "DRAFT", "TRASH", "SPAM", "UNREAD", "STARRED", "IMPORTANT" }.Select(n => new Label { Id = n, Name = n });
                    return new ListLabelsResponse { Labels = system.Concat(labels).ToList() };
                }
            }

            public class CreateRequest
            {
                private readonly GmailService service;
                private readonly Label body;
                private readonly string userId;
                internal CreateRequest(GmailService service, Label body, string userId) { this.service = service; this.body = body; this.userId = userId; }

                /// <summary>Adds the label; a name already in use is refused, as by the server.</summary>
                public Label Execute()
                {
                    if (string.IsNullOrEmpty(body?.Name) || new ListRequest(service, userId).Execute().Labels.Any(l => string.Equals(l.Name, body.Name, StringComparison.OrdinalIgnoreCase)))
                        throw new InvalidOperationException("Label name exists or conflicts: " + body?.Name);
                    var label = new Label { Id = "Label_" + Guid.NewGuid().ToString("N").Substring(0, 12), Name = body.Name };
                    File.AppendAllText(LabelFile(service, userId), label.Id + "\t" + label.Name + Environment.NewLine);
                    return label;
                }
            }
        }
    }
}

namespace Google.Apis.PeopleService.v1
{
    /// <summary>Only the scope name is used (for the Gmail sign-in).</summary>
    public class PeopleServiceService
    {
        public static class Scope
        {
            public const string Contacts = "https://www.googleapis.com/auth/contacts";
        }
    }
}
