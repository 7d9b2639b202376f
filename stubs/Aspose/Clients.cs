// Stands in for Aspose.Email.Clients (only the members the program calls): the IMAP client hands
// on to MailKit and talks to a real IMAP server; the Exchange (EWS) and Graph clients can't reach
// their servers here, so they keep mailboxes, folders and messages in a local store: the folder
// named by the environment variable QUADERIO_EXCHANGE_DIR (default: <temp>/QuadeRioExchange).
// Store layout: one folder per mailbox (named by its SMTP address, lower case), mail folders
// below it, one .eml per message. The lines of <store>/mailboxes.txt ("Name <address>" or
// "address") add mailboxes to it (and give their display names).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.PersonalInfo;
using MailKit;
using MailKit.Security;
using MimeKit;

namespace Aspose.Email.Clients
{
    public enum SecurityOptions { Auto, SSLImplicit }

    /// <summary>A credential carrying an OAuth access token instead of a password.</summary>
    public class OAuthNetworkCredential : NetworkCredential
    {
        public OAuthNetworkCredential(string accessToken) : base(string.Empty, accessToken) { }
    }

    public class OAuthToken
    {
        internal string Token { get; }
        public OAuthToken(string accessToken) { Token = accessToken; }
    }

    public interface ITokenProvider : IDisposable
    {
        OAuthToken GetAccessToken();
        OAuthToken GetAccessToken(bool ignoreExistingToken);
    }

    /// <summary>The local store shared by the Exchange and Graph stand-ins.</summary>
    internal static class LocalStore
    {
        internal static string Root
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("QUADERIO_EXCHANGE_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "QuadeRioExchange");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>Addresses and names listed in mailboxes.txt.</summary>
        internal static Dictionary<string, string> Listed()
        {
            var list = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var file = Path.Combine(Root, "mailboxes.txt");
            if (File.Exists(file))
                foreach (var line in File.ReadAllLines(file))
                    if (MailboxAddress.TryParse(line.Trim(), out var m) && m.Address.Contains("@")) list[m.Address] = m.Name;
            return list;
        }

        /// <summary>A path segment that stays inside its parent folder.</summary>
        internal static string Clean(string name)
        {
            foreach (var c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
            return name.Trim('.').Length == 0 ? "_" + name : name;
        }
    }
}

namespace Aspose.Email.PersonalInfo
{
    public class EmailAddress
    {
        public string Address { get; set; }
    }

    public class Contact
    {
        public string DisplayName { get; set; }
        public List<EmailAddress> EmailAddresses { get; } = new List<EmailAddress>();
    }
}

namespace Aspose.Email.Clients.Imap
{
    public class ImapFolderInfo
    {
        public string Name { get; internal set; }
        public int TotalMessageCount { get; internal set; }
    }

    /// <summary>An IMAP client over MailKit; it connects and signs in on its first request.</summary>
    public class ImapClient : IDisposable
    {
        private readonly MailKit.Net.Imap.ImapClient client = new MailKit.Net.Imap.ImapClient();
        private readonly string host, userName, password;
        private readonly int port;

        public SecurityOptions SecurityOptions { get; set; } = SecurityOptions.Auto;

        /// <summary>Milliseconds.</summary>
        public int Timeout { get { return client.Timeout; } set { client.Timeout = value; } }

        public ImapClient(string host, int port, string username, string password)
        {
            this.host = host;
            this.port = port;
            userName = username;
            this.password = password;
        }

        private MailKit.Net.Imap.ImapClient Connected()
        {
            if (!client.IsConnected)
                client.Connect(host, port, SecurityOptions == SecurityOptions.SSLImplicit ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.Auto);
            if (!client.IsAuthenticated) client.Authenticate(userName, password);
            return client;
        }

        public ImapFolderInfo GetFolderInfo(string folderName)
        {
            var folder = Connected().GetFolder(folderName);
            folder.Status(StatusItems.Count);
            return new ImapFolderInfo { Name = folder.FullName, TotalMessageCount = folder.Count };
        }

        public bool ExistFolder(string folderName)
        {
            try { Connected().GetFolder(folderName); return true; }
            catch (FolderNotFoundException) { return false; }
        }

        /// <summary>Creates the folder and any missing parents of a nested path.</summary>
        public void CreateFolder(string folderName)
        {
            var parent = Connected().GetFolder(client.PersonalNamespaces[0]);
            foreach (var name in folderName.Split(parent.DirectorySeparator))
            {
                var path = parent.FullName.Length == 0 ? name : parent.FullName + parent.DirectorySeparator + name;
                parent = ExistFolder(path) ? client.GetFolder(path) : parent.Create(name, true);
            }
        }

        /// <summary>Appends the message; returns its UID (empty when the server gives none).</summary>
        public string AppendMessage(string folderName, MailMessage message)
        {
            var uid = Connected().GetFolder(folderName).Append(message.ToMime());
            return uid.HasValue ? uid.Value.Id.ToString() : string.Empty;
        }

        public void Dispose()
        {
            if (client.IsConnected) client.Disconnect(true);
            client.Dispose();
        }
    }
}

namespace Aspose.Email.Clients.Exchange
{
    public class ExchangeFolderInfo
    {
        public string Uri { get; internal set; }
    }

    public class ExchangeMailboxInfo
    {
        public string MailboxUri { get; internal set; }
        public string RootUri { get; internal set; }
    }
}

namespace Aspose.Email.Clients.Exchange.WebService
{
    public enum ItemChoice { SmtpAddress }

    public interface IEWSClient : IDisposable
    {
        bool UseSlashAsFolderSeparator { get; set; }
        ExchangeMailboxInfo GetMailboxInfo();
        ExchangeMailboxInfo GetMailboxInfo(string mailboxAddress);
        Contact[] GetMailboxes();
        void ImpersonateUser(ItemChoice itemChoice, string address);
        ExchangeFolderInfo GetFolderInfo(string folderUri);
        ExchangeFolderInfo CreateFolder(string parentUri, string folderName);
        bool FolderExists(string parentUri, string folderName, out ExchangeFolderInfo folderInfo);
        string AppendMessage(string folderUri, MailMessage message);
    }

    public static class EWSClient
    {
        public static IEWSClient GetEWSClient(string mailboxUri, string username, string password, string domain)
        {
            return GetEWSClient(mailboxUri, new NetworkCredential(username, password, domain));
        }

        /// <summary>Fails as a server would refuse it: no service address, no user name or
        /// password (or no token for OAuth).</summary>
        public static IEWSClient GetEWSClient(string mailboxUri, NetworkCredential credentials)
        {
            if (string.IsNullOrWhiteSpace(mailboxUri)) throw new ArgumentException("No Exchange service address.", nameof(mailboxUri));
            if (credentials == null || string.IsNullOrEmpty(credentials.Password)) throw new UnauthorizedAccessException("The request failed with HTTP status 401: Unauthorized.");
            var user = credentials.UserName;
            if (!(credentials is OAuthNetworkCredential) && string.IsNullOrWhiteSpace(user)) throw new UnauthorizedAccessException("The request failed with HTTP status 401: Unauthorized.");
            if (!string.IsNullOrEmpty(user) && !user.Contains("@") && !string.IsNullOrEmpty(credentials.Domain)) user += "@" + credentials.Domain;
            return new LocalEwsClient(string.IsNullOrEmpty(user) ? null : user.Trim().ToLowerInvariant());
        }
    }

    /// <summary>An Exchange mailbox server kept in the local store (see the top of this file).</summary>
    internal class LocalEwsClient : IEWSClient
    {
        private string own, impersonated;

        internal LocalEwsClient(string user) { own = user; }

        public bool UseSlashAsFolderSeparator { get; set; }

        private static string MailboxDir(string address) => Path.Combine(LocalStore.Root, LocalStore.Clean(address.Trim().ToLowerInvariant()));

        /// <summary>The mailbox's folder; the signed-in user's own is made on first use, others
        /// must be in the store or in mailboxes.txt.</summary>
        private string Mailbox(string address)
        {
            if (string.IsNullOrWhiteSpace(address)) throw new InvalidOperationException("No mailbox is selected.");
            var dir = MailboxDir(address);
            if (!Directory.Exists(dir) && !address.Equals(own, StringComparison.OrdinalIgnoreCase) && !LocalStore.Listed().ContainsKey(address.Trim()))
                throw new InvalidOperationException("The SMTP address has no mailbox associated with it: " + address);
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static string Uri(string dir) => new Uri(dir).AbsoluteUri;

        public ExchangeMailboxInfo GetMailboxInfo() => GetMailboxInfo(impersonated ?? own);

        public ExchangeMailboxInfo GetMailboxInfo(string mailboxAddress)
        {
            // With an OAuth token the first address asked for is the signed-in user.
            if (own == null) own = mailboxAddress?.Trim().ToLowerInvariant();
            var dir = Mailbox(mailboxAddress);
            return new ExchangeMailboxInfo { MailboxUri = Uri(dir), RootUri = Uri(dir) };
        }

        public Contact[] GetMailboxes()
        {
            var listed = LocalStore.Listed();
            foreach (var address in listed.Keys) Directory.CreateDirectory(MailboxDir(address));
            return Directory.GetDirectories(LocalStore.Root).Select(Path.GetFileName).Where(n => n.Contains("@")).OrderBy(n => n).Select(n =>
            {
                var contact = new Contact { DisplayName = listed.TryGetValue(n, out var name) && !string.IsNullOrEmpty(name) ? name : n };
                contact.EmailAddresses.Add(new EmailAddress { Address = n });
                return contact;
            }).ToArray();
        }

        public void ImpersonateUser(ItemChoice itemChoice, string address)
        {
            Mailbox(address);
            impersonated = address.Trim().ToLowerInvariant();
        }

        /// <summary>A folder URI of this store, or a folder path below the current mailbox
        /// (a well-known folder, made when missing).</summary>
        public ExchangeFolderInfo GetFolderInfo(string folderUri)
        {
            string dir;
            if (folderUri != null && folderUri.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                dir = new Uri(folderUri).LocalPath;
                if (!Directory.Exists(dir)) throw new InvalidOperationException("The specified folder could not be found in the store: " + folderUri);
            }
            else
            {
                dir = Mailbox(impersonated ?? own);
                foreach (var name in (folderUri ?? string.Empty).Split(new[] { UseSlashAsFolderSeparator ? '/' : '\\' }, StringSplitOptions.RemoveEmptyEntries))
                    dir = Path.Combine(dir, LocalStore.Clean(name));
                Directory.CreateDirectory(dir);
            }
            return new ExchangeFolderInfo { Uri = Uri(dir) };
        }

        public ExchangeFolderInfo CreateFolder(string parentUri, string folderName)
        {
            var dir = Path.Combine(new Uri(GetFolderInfo(parentUri).Uri).LocalPath, LocalStore.Clean(folderName));
            if (Directory.Exists(dir)) throw new InvalidOperationException("A folder with the specified name already exists: " + folderName);
            Directory.CreateDirectory(dir);
            return new ExchangeFolderInfo { Uri = Uri(dir) };
        }

        public bool FolderExists(string parentUri, string folderName, out ExchangeFolderInfo folderInfo)
        {
            var dir = Path.Combine(new Uri(GetFolderInfo(parentUri).Uri).LocalPath, LocalStore.Clean(folderName));
            folderInfo = Directory.Exists(dir) ? new ExchangeFolderInfo { Uri = Uri(dir) } : null;
            return folderInfo != null;
        }

        /// <summary>Stores the message as .eml in the folder; returns the message's URI.</summary>
        public string AppendMessage(string folderUri, MailMessage message)
        {
            var file = Path.Combine(new Uri(GetFolderInfo(folderUri).Uri).LocalPath, Guid.NewGuid().ToString("N") + ".eml");
            message.Save(file, SaveOptions.DefaultEml);
            return Uri(file);
        }

        public void Dispose() { }
    }
}

namespace Aspose.Email.Clients.Graph
{
    public interface IGraphClient
    {
        /// <summary>The mailbox (user id or address) the requests go to; empty for the signed-in user.</summary>
        string ResourceId { get; set; }
        List<string> ListFolders();
    }

    public static class GraphClient
    {
        public static IGraphClient GetClient(ITokenProvider tokenProvider, string tenantId)
        {
            if (tokenProvider == null) throw new ArgumentNullException(nameof(tokenProvider));
            return new LocalGraphClient { TokenProvider = tokenProvider };
        }
    }

    /// <summary>Lists the mail folders of a mailbox in the local store, after getting a token
    /// from the provider as the real client does.</summary>
    internal class LocalGraphClient : IGraphClient
    {
        internal ITokenProvider TokenProvider;

        public string ResourceId { get; set; }

        public List<string> ListFolders()
        {
            var token = TokenProvider.GetAccessToken();
            if (token == null || string.IsNullOrEmpty(token.Token)) throw new UnauthorizedAccessException("No access token: 401 Unauthorized.");
            var dir = Path.Combine(LocalStore.Root, LocalStore.Clean(string.IsNullOrEmpty(ResourceId) ? "me" : ResourceId.ToLowerInvariant()));
            return Directory.Exists(dir) ? Directory.GetDirectories(dir).Select(Path.GetFileName).ToList() : new List<string>();
        }
    }
}
