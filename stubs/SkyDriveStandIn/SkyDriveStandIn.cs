// STAND-IN for the Live Connect service (OAuth sign-in and SkyDrive REST v5.0), which can't be had
// here. It serves, on 127.0.0.1 only, exactly the calls landavex.SkyDrive.SkyDriveClient makes, and
// does the work on a folder on disk:
//   <data>/SkyDrive/      the drive; its sub-directories are folders
//   <data>/shared.txt     paths (relative to the drive) of the files shared with a link
//   <data>/contacts.json  the contacts, a JSON array of {"id","name","is_friend","is_favorite","user_id"}
//   <data>/picture.jpg    the user's picture
//   <data>/shares.txt     the messages posted to me/share, one JSON object a line
//   <data>/version.txt    the update check's version file (GET /cookdiary/version.txt), if there is one
// Ids are "folder." or "file." with the URL-safe Base64 of "/" + the relative path; "me/skydrive" is
// the drive. Sign-in is plain: any code the authorize step hands out is taken once, any refresh token
// it issued is taken again; tokens live in memory only.
// Run: SkyDriveStandIn.exe [dataDirectory] [port]; see README.md for pointing the client at it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace landavex.SkyDrive.StandIn
{
    public class SkyDriveStandIn : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string dataDirectory;
        readonly string root;
        readonly HashSet<string> codes = new HashSet<string>();
        readonly HashSet<string> refreshTokens = new HashSet<string>();
        readonly Dictionary<string, DateTime> accessTokens = new Dictionary<string, DateTime>();

        public SkyDriveStandIn(string dataDirectory, int port)
        {
            this.dataDirectory = Path.GetFullPath(dataDirectory);
            root = Path.Combine(this.dataDirectory, "SkyDrive");
            Directory.CreateDirectory(root);
            ExpiresIn = 3600;
            BaseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// e.g. "http://127.0.0.1:8642/"; the REST calls are under BaseUrl + "v5.0/".
        /// </summary>
        public string BaseUrl { get; private set; }

        /// <summary>
        /// Seconds an access token lasts.
        /// </summary>
        public int ExpiresIn { get; set; }

        public static void Main(string[] args)
        {
            using (var standIn = new SkyDriveStandIn(args.Length > 0 ? args[0] : "SkyDriveData", args.Length > 1 ? int.Parse(args[1]) : 8642))
            {
                Console.WriteLine("SkyDrive stand-in on " + standIn.BaseUrl + ", data in " + standIn.dataDirectory + " (Ctrl+C ends it). Point the client at it:");
                Console.WriteLine("  Common.RequestUrl = \"" + standIn.BaseUrl + "v5.0/\"; Common.AuthorizeUrl = \"" + standIn.BaseUrl + "oauth/authorize\";");
                Console.WriteLine("  Common.TokenUrl = \"" + standIn.BaseUrl + "oauth/token\"; Common.RedirectUri = \"" + standIn.BaseUrl + "oauth/desktop\";");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // closed
                }
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    try
                    {
                        Reply(context, 500, Error("server_error", ex.Message));
                    }
                    catch (Exception)
                    {
                        // the answer was already under way
                    }
                }
            }
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            switch (path)
            {
                case "/oauth/authorize":
                    // The real Live Connect authorize endpoint first shows a sign-in and consent
                    // page. This stub redirects at once with a fresh code, and it never looks at
                    // client_id, scope or response_type.
                    context.Response.Redirect(request.QueryString["redirect_uri"] + "?code=" + NewToken(codes));
                    context.Response.Close();
                    return;
                case "/oauth/desktop":
                    Reply(context, 200, "text/html", Encoding.UTF8.GetBytes("<html><body></body></html>"));
                    return;
                case "/oauth/token":
                    var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(Body(request)));
                    // Only the code or refresh token is checked here. The real token endpoint also
                    // checks client_id against the registered application, but this stub ignores
                    // client_id, client_secret and redirect_uri.
                    if (form["grant_type"] == "authorization_code" ? !codes.Remove(form["code"] ?? "") : !refreshTokens.Contains(form["refresh_token"] ?? ""))
                    {
                        Reply(context, 400, new JObject { ["error"] = "invalid_grant", ["error_description"] = "The provided value for the input parameter is not valid." });
                        return;
                    }
                    string accessToken = NewToken(null);
                    accessTokens[accessToken] = DateTime.Now.AddSeconds(ExpiresIn);
                    Reply(context, 200, new JObject { ["token_type"] = "bearer", ["expires_in"] = ExpiresIn, ["scope"] = form["scope"], ["access_token"] = accessToken, ["refresh_token"] = NewToken(refreshTokens) });
                    return;
                case "/cookdiary/version.txt":
                    string version = Path.Combine(dataDirectory, "version.txt");
                    if (File.Exists(version))
                        Reply(context, 200, "text/plain", File.ReadAllBytes(version));
                    else
                        Reply(context, 404, "text/plain", new byte[0]);
                    return;
            }

            string token = request.QueryString["access_token"] ?? "";
            DateTime expires;
            if (!path.StartsWith("/v5.0/") || !accessTokens.TryGetValue(token, out expires) || expires < DateTime.Now)
            {
                Reply(context, 401, Error("request_token_invalid", "The access token isn't valid."));
                return;
            }

            string call = path.Substring("/v5.0/".Length);
            if (call.StartsWith("me/skydrive"))
                call = Id(root) + call.Substring("me/skydrive".Length);
            switch (request.HttpMethod + " " + call)
            {
                case "GET me/contacts":
                    string contacts = Path.Combine(dataDirectory, "contacts.json");
                    Reply(context, 200, new JObject { ["data"] = File.Exists(contacts) ? JArray.Parse(File.ReadAllText(contacts)) : new JArray() });
                    return;
                case "GET me/picture":
                    string picture = Path.Combine(dataDirectory, "picture.jpg");
                    if (File.Exists(picture))
                        Reply(context, 200, "image/jpeg", File.ReadAllBytes(picture));
                    else
                        Reply(context, 404, Error("resource_not_found", "The user has no picture."));
                    return;
                case "POST me/share":
                    JObject share = JObject.Parse(Encoding.UTF8.GetString(Body(request)));
                    File.AppendAllText(Path.Combine(dataDirectory, "shares.txt"), share.ToString(Formatting.None) + Environment.NewLine);
                    Reply(context, 201, share);
                    return;
            }

            // {id}[/files[/{name}] | /content | /shared_read_link]
            string[] parts = call.Split(new[] { '/' }, 3);
            string full = FullPath(parts[0]);
            bool isFolder = full != null && Directory.Exists(full);
            if (full == null || !(isFolder || File.Exists(full)))
            {
                Reply(context, 404, Error("resource_not_found", "The resource '" + parts[0] + "' doesn't exist."));
                return;
            }
            HashSet<string> shared = Shared();
            switch (request.HttpMethod + " " + (parts.Length > 1 ? parts[1] : "") + (isFolder ? " folder" : " file"))
            {
                case "GET files folder":
                    Reply(context, 200, new JObject { ["data"] = new JArray(Directory.GetFileSystemEntries(full).OrderBy(entry => entry).Select(entry => Item(entry, shared))) });
                    return;
                case "POST  folder":
                    string folder = Child(full, (string)JObject.Parse(Encoding.UTF8.GetString(Body(request)))["name"]);
                    if (folder == null || Directory.Exists(folder) || File.Exists(folder))
                    {
                        Reply(context, 409, Error("resource_already_exists", "The folder can't be created with this name."));
                        return;
                    }
                    Directory.CreateDirectory(folder);
                    Reply(context, 201, Item(folder, shared));
                    return;
                case "PUT files folder":
                    string file = parts.Length > 2 ? Child(full, Uri.UnescapeDataString(parts[2])) : null;
                    if (file == null || Directory.Exists(file))
                    {
                        Reply(context, 400, Error("request_url_invalid", "The file can't be stored with this name."));
                        return;
                    }
                    File.WriteAllBytes(file, Body(request));
                    JObject item = Item(file, shared);
                    Reply(context, 201, new JObject { ["id"] = item["id"], ["name"] = item["name"], ["source"] = item["source"] });
                    return;
                case "GET content file":
                    Reply(context, 200, "application/octet-stream", File.ReadAllBytes(full));
                    return;
                case "DELETE  folder":
                case "DELETE  file":
                    if (isFolder)
                        Directory.Delete(full, true);
                    else
                        File.Delete(full);
                    shared.RemoveWhere(entry => entry == Relative(full) || entry.StartsWith(Relative(full) + "/"));
                    SaveShared(shared);
                    Reply(context, 204, "application/json", new byte[0]);
                    return;
                case "GET shared_read_link file":
                    shared.Add(Relative(full));
                    SaveShared(shared);
                    Reply(context, 200, new JObject { ["link"] = BaseUrl + "v5.0/" + parts[0] + "/content" });
                    return;
            }
            Reply(context, 400, Error("request_url_invalid", "The URL isn't served here."));
        }

        JObject Item(string full, HashSet<string> shared)
        {
            bool isFolder = Directory.Exists(full);
            string id = Id(full);
            var item = new JObject
            {
                ["id"] = id,
                ["name"] = Path.GetFileName(full),
                ["type"] = isFolder ? "folder" : "file",
                ["updated_time"] = (isFolder ? Directory.GetLastWriteTimeUtc(full) : File.GetLastWriteTimeUtc(full)).ToString("yyyy-MM-dd'T'HH:mm:ss'+0000'", CultureInfo.InvariantCulture)
            };
            if (!isFolder)
            {
                item["size"] = new FileInfo(full).Length;
                item["source"] = BaseUrl + "v5.0/" + id + "/content";
                item["shared_with"] = new JObject { ["access"] = shared.Contains(Relative(full)) ? "People with a link" : "Just me" };
            }
            return item;
        }

        string Relative(string full)
        {
            return "/" + full.Substring(root.Length).Replace('\\', '/').TrimStart('/');
        }

        string Id(string full)
        {
            return (Directory.Exists(full) ? "folder." : "file.") + Convert.ToBase64String(Encoding.UTF8.GetBytes(Relative(full))).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// Null unless the id names a path inside the drive.
        /// </summary>
        string FullPath(string id)
        {
            try
            {
                string base64 = id.Substring(id.IndexOf('.') + 1).Replace('-', '+').Replace('_', '/');
                string relative = Encoding.UTF8.GetString(Convert.FromBase64String(base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=')));
                return Child(root, relative.TrimStart('/')) ?? (relative == "/" ? root : null);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// Null unless the path lies below the directory.
        /// </summary>
        static string Child(string directory, string relative)
        {
            string full = Path.GetFullPath(Path.Combine(directory, relative ?? ""));
            return full.StartsWith(directory + Path.DirectorySeparatorChar) ? full.TrimEnd(Path.DirectorySeparatorChar) : null;
        }

        HashSet<string> Shared()
        {
            string file = Path.Combine(dataDirectory, "shared.txt");
            return new HashSet<string>(File.Exists(file) ? File.ReadAllLines(file) : new string[0]);
        }

        void SaveShared(HashSet<string> shared)
        {
            File.WriteAllLines(Path.Combine(dataDirectory, "shared.txt"), shared);
        }

        static string NewToken(HashSet<string> issued)
        {
            string token = Guid.NewGuid().ToString("N");
            if (issued != null)
                issued.Add(token);
            return token;
        }

        static byte[] Body(HttpListenerRequest request)
        {
            using (var body = new MemoryStream())
            {
                request.InputStream.CopyTo(body);
                return body.ToArray();
            }
        }

        static JObject Error(string code, string message)
        {
            return new JObject { ["error"] = new JObject { ["code"] = code, ["message"] = message } };
        }

        static void Reply(HttpListenerContext context, int status, JObject answer)
        {
            Reply(context, status, "application/json", Encoding.UTF8.GetBytes(answer.ToString(Formatting.None)));
        }

        static void Reply(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
