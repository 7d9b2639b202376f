// Stands in for Microsoft's Office 365 service behind Microsoft Graph v1.0 (the served
// Microsoft.Graph package talks to it). It answers only the requests QuadeRio makes: the users
// list, mail folders and child folders, messages and their attachments, calendars and events (and
// their attachments), contacts. It listens on the address of the QUADERIO_GRAPH_URL setting
// (default http://127.0.0.1:8765/v1.0) and keeps what it is sent as JSON files under
// QUADERIO_O365_DIR (default %TEMP%/QuadeRio.O365): <mailbox>/<kind>/<parent id>~<id>.json.
// Mailboxes are the lines "address<TAB>display name" of users.txt there (any mailbox when there
// is no such file); "me" is the token's upn (see stubs/Identity/Msal.cs).
// Start by hand: csharp -r:stubs/bin/Debug/net48/Stubs.dll -e 'Office365.GraphService.Run();'
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace Office365
{
    public sealed class GraphService : IDisposable
    {
        private static readonly string[] WellKnownFolders = { "inbox", "drafts", "sentitems", "deleteditems", "junkemail", "outbox", "archive" };
        private readonly JavaScriptSerializer json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
        private readonly HttpListener listener = new HttpListener();
        private readonly object gate = new object();

        public string BaseUrl { get; }
        public string Root { get; }

        public static string DefaultUrl => Environment.GetEnvironmentVariable("QUADERIO_GRAPH_URL") is string u && u.Length > 0 ? u.TrimEnd('/') : "http://127.0.0.1:8765/v1.0";
        public static string DefaultDir => Environment.GetEnvironmentVariable("QUADERIO_O365_DIR") is string d && d.Length > 0 ? d : Path.Combine(Path.GetTempPath(), "QuadeRio.O365");

        public GraphService(string baseUrl = null, string root = null)
        {
            BaseUrl = (baseUrl ?? DefaultUrl).TrimEnd('/');
            Root = root ?? DefaultDir;
            Directory.CreateDirectory(Root);
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>Runs the service at the default address until the process is ended.</summary>
        public static void Run()
        {
            using (var service = new GraphService())
            {
                Console.WriteLine("Office 365 stand-in at " + service.BaseUrl + ", data in " + service.Root);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose() => listener.Close();

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(ctx));
            }
        }

        private sealed class GraphError : Exception
        {
            public readonly int Status; public readonly string Code;
            public GraphError(int status, string code, string message) : base(message) { Status = status; Code = code; }
        }

        private void Answer(HttpListenerContext ctx)
        {
            int status = 200;
            object body;
            try
            {
                string text;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) text = reader.ReadToEnd();
                lock (gate) body = Route(ctx.Request, text.Length > 0 ? json.Deserialize<Dictionary<string, object>>(text) : null, ref status);
            }
            catch (GraphError e)
            {
                status = e.Status;
                body = new Dictionary<string, object> { ["error"] = new Dictionary<string, object> { ["code"] = e.Code, ["message"] = e.Message } };
            }
            catch (Exception e)
            {
                status = 400;
                body = new Dictionary<string, object> { ["error"] = new Dictionary<string, object> { ["code"] = "BadRequest", ["message"] = e.Message } };
            }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(json.Serialize(body));
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = "application/json";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Path after the base: users | (me | users/{id}) followed by collection/id pairs, e.g.
        /// me/mailFolders/{id}/childFolders, users/{id}/calendars/{id}/events/{id}.
        /// </summary>
        private object Route(HttpListenerRequest req, Dictionary<string, object> input, ref int status)
        {
            string path = req.Url.AbsolutePath.Substring(new Uri(BaseUrl + "/").AbsolutePath.Length).Trim('/');
            string[] seg = path.Split('/').Select(Uri.UnescapeDataString).ToArray();
            int top = int.TryParse(req.QueryString["$top"], out int t) ? t : 100, skip = int.TryParse(req.QueryString["$skiptoken"], out int s) ? s : 0;
            var claims = Claims(req.Headers["Authorization"]) ?? throw new GraphError(401, "InvalidAuthenticationToken", "Access token is empty or invalid.");
            string upn = claims.TryGetValue("upn", out object u) ? u as string : null;
            if (seg.Length == 1 && seg[0] == "users" && req.HttpMethod == "GET")
                return Page(path, Users().Select(u => (object)new Dictionary<string, object> { ["id"] = u.Key, ["mail"] = u.Key, ["userPrincipalName"] = u.Key, ["displayName"] = u.Value }).ToList(), top, skip);
            string mailbox;
            int i;
            if (seg[0] == "me" && upn == null) throw new GraphError(400, "BadRequest", "/me request is only valid with delegated authentication flow.");
            if (seg[0] == "me") { mailbox = upn; i = 1; }
            else if (seg[0] == "users" && seg.Length > 2) { mailbox = seg[1]; i = 2; }
            else throw new GraphError(400, "BadRequest", "Unsupported request: " + path);
            if (Users().Count > 0 && !Users().Keys.Contains(mailbox, StringComparer.OrdinalIgnoreCase))
                throw new GraphError(404, "ErrorInvalidUser", "The requested user '" + mailbox + "' is invalid.");
            string dir = Path.Combine(Root, mailbox.ToLowerInvariant());
            if (!Directory.Exists(dir))
            {
                foreach (string f in WellKnownFolders)
                    Save(dir, "mailFolders", "msgfolderroot", f, new Dictionary<string, object> { ["displayName"] = f, ["isHidden"] = false });
                Save(dir, "calendars", "", "calendar", new Dictionary<string, object> { ["name"] = "Calendar", ["isDefaultCalendar"] = true });
            }
            // Walk the collection/id pairs: the last pair names the request's collection and item.
            string parent = null, kind = null, id = null;
            for (; i < seg.Length; i += 2)
            {
                if (kind != null) parent = id ?? throw new GraphError(400, "BadRequest", "Unsupported request: " + path);
                kind = seg[i] == "childFolders" ? "mailFolders" : seg[i];
                id = i + 1 < seg.Length ? seg[i + 1] : null;
                if (!new[] { "mailFolders", "messages", "attachments", "events", "calendars", "contacts" }.Contains(kind))
                    throw new GraphError(400, "BadRequest", "Unsupported request: " + path);
                if (id != null && Load(dir, kind, id) == null)
                    throw new GraphError(404, "ErrorItemNotFound", "The specified object was not found in the store.");
            }
            parent = parent ?? (kind == "mailFolders" ? "msgfolderroot" : kind == "events" ? "calendar" : "");
            switch (req.HttpMethod)
            {
                case "GET" when id == null:
                    return Page(path, Files(dir, kind, parent + "~*").Select(f => (object)Complete(dir, kind, Read(f))).ToList(), top, skip);
                case "GET":
                    return Complete(dir, kind, Load(dir, kind, id));
                case "POST" when id == null:
                    if (kind == "mailFolders" && Files(dir, kind, parent + "~*").Select(Read).Any(f => string.Equals(f["displayName"] as string, input["displayName"] as string, StringComparison.OrdinalIgnoreCase)))
                        throw new GraphError(409, "ErrorFolderExists", "A folder with the specified name already exists.");
                    status = 201;
                    return Complete(dir, kind, Save(dir, kind, parent, Guid.NewGuid().ToString("N"), input));
                case "PATCH" when id != null:
                    var item = Load(dir, kind, id);
                    foreach (var p in input) item[p.Key] = p.Value;
                    return Complete(dir, kind, Save(dir, kind, parent, id, item));
            }
            throw new GraphError(405, "BadRequest", "Unsupported method " + req.HttpMethod + " on " + path);
        }

        /// <summary>Folder counts are worked out when a folder is read.</summary>
        private Dictionary<string, object> Complete(string dir, string kind, Dictionary<string, object> item)
        {
            if (kind == "mailFolders")
            {
                item["childFolderCount"] = Files(dir, "mailFolders", item["id"] + "~*").Length;
                item["totalItemCount"] = Files(dir, "messages", item["id"] + "~*").Length;
            }
            return item;
        }

        private Dictionary<string, object> Page(string path, List<object> all, int top, int skip)
        {
            var page = new Dictionary<string, object> { ["value"] = all.Skip(skip).Take(top).ToList() };
            if (skip + top < all.Count)
                page["@odata.nextLink"] = BaseUrl + "/" + path + "?$top=" + top + "&$skiptoken=" + (skip + top);
            return page;
        }

        private Dictionary<string, string> Users()
        {
            string file = Path.Combine(Root, "users.txt");
            return !File.Exists(file) ? new Dictionary<string, string>() : File.ReadAllLines(file).Where(l => l.Trim().Length > 0)
                .Select(l => l.Split('\t')).GroupBy(p => p[0].Trim(), StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.First().Length > 1 ? g.First()[1] : g.Key);
        }

        private Dictionary<string, object> Save(string dir, string kind, string parent, string id, Dictionary<string, object> item)
        {
            item["id"] = id;
            if (kind == "mailFolders" || kind == "messages") item["parentFolderId"] = parent;
            if (!item.ContainsKey("createdDateTime")) item["createdDateTime"] = DateTime.UtcNow.ToString("o");
            Directory.CreateDirectory(Path.Combine(dir, kind));
            File.WriteAllText(Path.Combine(dir, kind, parent + "~" + id + ".json"), json.Serialize(item));
            return item;
        }

        private Dictionary<string, object> Load(string dir, string kind, string id) => Files(dir, kind, "*~" + id + ".json").Select(Read).FirstOrDefault();

        private string[] Files(string dir, string kind, string pattern)
            => Directory.Exists(Path.Combine(dir, kind)) ? Directory.GetFiles(Path.Combine(dir, kind), pattern.EndsWith(".json") ? pattern : pattern + ".json").OrderBy(File.GetCreationTimeUtc).ThenBy(f => f).ToArray() : new string[0];

        private Dictionary<string, object> Read(string file) => json.Deserialize<Dictionary<string, object>>(File.ReadAllText(file));

        /// <summary>The claims of a bearer token made by the sign-in stand-in (an unsigned JWT); null when there is none.</summary>
        private Dictionary<string, object> Claims(string authorization)
        {
            try
            {
                string payload = authorization.Substring("Bearer ".Length).Split('.')[1].Replace('-', '+').Replace('_', '/');
                return json.Deserialize<Dictionary<string, object>>(Encoding.UTF8.GetString(Convert.FromBase64String(payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '='))));
            }
            catch (Exception) { return null; }
        }
    }
}
