using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace landavex.SkyDrive
{
    /// <summary>
    /// Client for the Live Connect service: OAuth sign-in (authorization code, refresh token) and
    /// the SkyDrive REST calls on Common.RequestUrl. An async operation joins RunningClients when it
    /// is called and leaves it before its callback, which comes on the caller's
    /// SynchronizationContext; a cancelled operation gets no callback. On failure OnException is
    /// raised and the callback gets an empty result. The blocking calls throw on failure.
    /// </summary>
    public class SkyDriveClient
    {
        #region Private Members

        string language;
        string accessToken;
        string refreshToken;
        DateTime accessTokenExpires;
        bool loginInProgress;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the SkyDriveClient class.
        /// </summary>
        /// <param name="language">Two-letter language code for the sign-in page.</param>
        public SkyDriveClient(string language)
        {
            this.language = language;
            RunningClients = new List<WebClient>();
            Contacts = new List<JSONContact>();
        }

        #endregion

        #region Events

        public event TokenChangedEventHandler TokenChanged;
        public event EventHandler IsConnectedChanged;
        public event EventHandler LoginInProgressChanged;
        public event ExceptionEventHandler OnException;
        public event EventHandler ContactsAquired;

        #endregion

        #region Public Properties

        public string ClientID { get; set; }

        /// <summary>
        /// Space-separated list of permissions.
        /// </summary>
        public string Scope { get; set; }

        /// <summary>
        /// The authorize page; it ends on Common.RedirectUri with a code or an error.
        /// </summary>
        public Uri SignInUrl
        {
            get
            {
                return new Uri(Common.AuthorizeUrl + "?client_id=" + Uri.EscapeDataString(ClientID) + "&scope=" + Uri.EscapeDataString(Scope) +
                    "&response_type=code&redirect_uri=" + Uri.EscapeDataString(Common.RedirectUri) + "&locale=" + language);
            }
        }

        public bool IsConnected
        {
            get { return accessToken != null; }
        }

        public bool LoginInProgress
        {
            get { return loginInProgress; }
            private set
            {
                loginInProgress = value;
                LoginInProgressChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// One entry per running async operation.
        /// </summary>
        public List<WebClient> RunningClients { get; private set; }

        public bool IsBusy
        {
            get { return RunningClients.Count > 0; }
        }

        public List<JSONContact> Contacts { get; private set; }

        #endregion

        #region Sign-in

        /// <summary>
        /// Looks at a page the sign-in browser has loaded: on Common.RedirectUri with a code the
        /// token request starts.
        /// </summary>
        public ParseRedirectUriResult ParseRedirectUri(Uri uri)
        {
            if (uri.GetLeftPart(UriPartial.Path) != new Uri(Common.RedirectUri).GetLeftPart(UriPartial.Path))
                return ParseRedirectUriResult.None;

            string code = QueryValue(uri, "code");
            if (code != null)
            {
                Connect("code=" + Uri.EscapeDataString(code) + "&grant_type=authorization_code");
                return ParseRedirectUriResult.tokenReceived;
            }
            return QueryValue(uri, "error") != null ? ParseRedirectUriResult.error : ParseRedirectUriResult.None;
        }

        public void RefreshAccessToken(string refreshToken)
        {
            Connect(RefreshGrant(refreshToken));
        }

        public void Disconnect()
        {
            accessToken = null;
            refreshToken = null;
            IsConnectedChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Ends every running async operation without its callback.
        /// </summary>
        public void Cancel()
        {
            lock (RunningClients)
            {
                RunningClients.ForEach(client => client.CancelAsync());
                RunningClients.Clear();
            }
        }

        #endregion

        #region Folders and files

        public void AquireRootFoldersAsync(FoldersAquiredEventHandler completed)
        {
            RunAsync(client => Folders(client, Common.MeSkyDrive), folders => completed(this, new FoldersAquiredEventArgs(folders ?? new List<JSONFolder>())));
        }

        /// <summary>
        /// Null if the root has no folder of that name.
        /// </summary>
        public JSONFolder CheckForFolderInRootFiles(string folderName)
        {
            return FindFolder(new Client(), Common.MeSkyDrive, folderName);
        }

        public void CheckForFolderInRootFilesAsync(string folderName, FolderAquiredEventHandler completed)
        {
            RunAsync(client => FindFolder(client, Common.MeSkyDrive, folderName), folder => completed(this, new FolderAquiredEventArgs(folder)));
        }

        public void CreateRootFolder(string name, string description, FolderAquiredEventHandler completed)
        {
            RunAsync(client => CreateFolder(client, Common.MeSkyDrive, name, description), folder => completed(this, new FolderAquiredEventArgs(folder)));
        }

        /// <summary>
        /// Creates the missing folders of a path like "A/B/C" below rootFolder and hands on the
        /// deepest one.
        /// </summary>
        public void CreateFolderTreeAsync(string path, string rootFolder, FolderAquiredEventHandler completed)
        {
            RunAsync(client =>
            {
                JSONFolder folder = null;
                foreach (string name in path.Split('/'))
                {
                    folder = FindFolder(client, rootFolder, name) ?? CreateFolder(client, rootFolder, name, string.Empty);
                    rootFolder = folder.ID;
                }
                return folder;
            }, folder => completed(this, new FolderAquiredEventArgs(folder)));
        }

        /// <summary>
        /// The files of a folder, without its sub-folders.
        /// </summary>
        public void AquireFolderFilesAsync(string folderID, FilesAquiredEventHandler completed)
        {
            RunAsync(client => Files(client, folderID), files => completed(this, new FilesAquiredEventArgs(files ?? new List<JSONFile>())));
        }

        /// <summary>
        /// Null if the folder has no file of that name.
        /// </summary>
        public JSONFile GetFile(string folderID, string fileName)
        {
            return Files(new Client(), folderID).Find(file => file.Name == fileName);
        }

        public void UploadFile(string folderID, FileInfo file, string targetFileName)
        {
            Upload(new Client(), folderID, file, targetFileName);
        }

        public void UploadFileAsync(string folderID, FileInfo file, string targetFileName, FileCreatedEventHandler completed)
        {
            RunAsync(client => Upload(client, folderID, file, targetFileName), id => completed(this, new FileCreatedEventArgs(id)));
        }

        /// <summary>
        /// Uploads the local file if it is not online, newer, or of another size.
        /// </summary>
        public void SyncFile(string folderID, JSONFile onlineFile, string localFileName, string onlineFileName)
        {
            FileInfo file = new FileInfo(localFileName);
            if (onlineFile == null || onlineFile.UpdateTime < file.LastWriteTime || onlineFile.Size != file.Length)
                UploadFile(folderID, file, onlineFileName);
        }

        public void DownloadFile(string id, DownloadDataCompletedEventHandler completed)
        {
            Download(Common.RequestUrl + id + "/content", completed);
        }

        /// <summary>
        /// Deletes a file or a folder with its contents.
        /// </summary>
        public void DeleteFile(string id)
        {
            Call(new Client(), "DELETE", Common.RequestUrl + id, null);
        }

        public void DeleteFileAsync(string id, EventHandler completed)
        {
            RunAsync(client => Call(client, "DELETE", Common.RequestUrl + id, null), answer => completed(this, EventArgs.Empty));
        }

        /// <summary>
        /// Makes the file readable with a link; returns the service's answer (JSON with "link").
        /// </summary>
        public string ShareFile(string id)
        {
            return Call(new Client(), "GET", Common.RequestUrl + id + "/shared_read_link", null);
        }

        /// <summary>
        /// The service can't take a link back: the file is deleted, to be uploaded again.
        /// </summary>
        public void RevokeShareFile(string id)
        {
            DeleteFile(id);
        }

        public void ShareMessage(string message, string link)
        {
            Client client = new Client();
            Call(client, "POST", Common.MeShareUrl, Json(client, new { message, link }));
        }

        public void GetAvatarAsync(DownloadDataCompletedEventHandler completed)
        {
            Download(Common.MePictureUrl, completed);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs work on a worker thread and hands its result (default on failure) to completed on
        /// the caller's context. A joining operation is one of RunningClients until then.
        /// </summary>
        void RunAsync<T>(Func<Client, T> work, Action<T> completed, bool join = true)
        {
            Client client = new Client();
            if (join)
                lock (RunningClients)
                    RunningClients.Add(client);

            Task.Run(() =>
            {
                T result = default(T);
                Exception error = null;
                try
                {
                    result = work(client);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                client.Post(() =>
                {
                    // not found: cancelled
                    lock (RunningClients)
                        if (join && !RunningClients.Remove(client))
                            return;
                    if (error != null)
                        OnException?.Invoke(this, new ExceptionEventArgs(error));
                    completed(result);
                });
            });
        }

        void Download(string address, DownloadDataCompletedEventHandler completed)
        {
            Client client = new Client();
            lock (RunningClients)
                RunningClients.Add(client);
            client.DownloadDataCompleted += (sender, e) =>
            {
                lock (RunningClients)
                    if (!RunningClients.Remove(client))
                        return;
                if (e.Error != null)
                    OnException?.Invoke(this, new ExceptionEventArgs(e.Error));
                completed(this, e);
            };
            client.DownloadDataAsync(new Uri(WithToken(address)));
        }

        /// <summary>
        /// Requests tokens and keeps them; joins no RunningClients. When connected, the contacts
        /// are fetched.
        /// </summary>
        void Connect(string grant)
        {
            LoginInProgress = true;
            RunAsync(client => RequestToken(client, grant), connected =>
            {
                LoginInProgress = false;
                if (!connected)
                    return;
                IsConnectedChanged?.Invoke(this, EventArgs.Empty);
                RunAsync(client => Parse(Call(client, "GET", Common.MeContactsUrl, null))["data"]
                    .Select(contact => new JSONContact((string)contact["id"], (string)contact["name"], (bool?)contact["is_friend"] == true, (bool?)contact["is_favorite"] == true, (string)contact["user_id"])).ToList(),
                    contacts =>
                    {
                        Contacts = contacts ?? new List<JSONContact>();
                        ContactsAquired?.Invoke(this, EventArgs.Empty);
                    }, false);
            }, false);
        }

        static string RefreshGrant(string refreshToken)
        {
            return "refresh_token=" + Uri.EscapeDataString(refreshToken) + "&grant_type=refresh_token";
        }

        bool RequestToken(Client client, string grant)
        {
            JObject token;
            using (WebClient web = new WebClient())
            {
                web.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                token = Parse(web.UploadString(Common.TokenUrl, "client_id=" + Uri.EscapeDataString(ClientID) + "&redirect_uri=" + Uri.EscapeDataString(Common.RedirectUri) + "&" + grant));
            }
            string access = (string)token["access_token"];
            string refresh = (string)token["refresh_token"] ?? refreshToken;
            accessTokenExpires = DateTime.Now.AddSeconds((double)token["expires_in"]);
            refreshToken = refresh;
            accessToken = access;
            client.Post(() =>
            {
                TokenChanged?.Invoke(this, new TokenChangedEventArgs(access, TokenType.AccessToken));
                TokenChanged?.Invoke(this, new TokenChangedEventArgs(refresh, TokenType.RefreshToken));
            });
            return true;
        }

        /// <summary>
        /// Sends a request with the access token, which is refreshed first when it has expired or
        /// the service refuses it; returns the answer's text.
        /// </summary>
        string Call(Client client, string method, string address, byte[] data)
        {
            if (refreshToken != null && DateTime.Now >= accessTokenExpires)
                RequestToken(client, RefreshGrant(refreshToken));
            try
            {
                return Send(client, method, address, data);
            }
            catch (WebException ex) when (refreshToken != null && (ex.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Unauthorized)
            {
                RequestToken(client, RefreshGrant(refreshToken));
                return Send(client, method, address, data);
            }
        }

        string Send(Client client, string method, string address, byte[] data)
        {
            string url = WithToken(address);
            return Encoding.UTF8.GetString(method == "GET" ? client.DownloadData(url) : client.UploadData(url, method, data ?? new byte[0]));
        }

        string WithToken(string address)
        {
            return address + (address.Contains("?") ? "&" : "?") + "access_token=" + Uri.EscapeDataString(accessToken ?? string.Empty);
        }

        static byte[] Json(Client client, object body)
        {
            client.Headers[HttpRequestHeader.ContentType] = "application/json";
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
        }

        /// <summary>
        /// Keeps times as text, e.g. "2012-05-01T10:00:00+0000".
        /// </summary>
        static JObject Parse(string json)
        {
            return JsonConvert.DeserializeObject<JObject>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
        }

        static string QueryValue(Uri uri, string name)
        {
            return uri.Query.TrimStart('?').Split('&').Where(pair => pair.StartsWith(name + "=")).Select(pair => Uri.UnescapeDataString(pair.Substring(name.Length + 1))).FirstOrDefault();
        }

        IEnumerable<JToken> Items(Client client, string folderID)
        {
            return Parse(Call(client, "GET", Common.RequestUrl + folderID + "/files", null))["data"];
        }

        static bool IsFolder(JToken item)
        {
            return (string)item["type"] == "folder" || (string)item["type"] == "album";
        }

        /// <summary>
        /// Local time, as FileInfo.LastWriteTime.
        /// </summary>
        static DateTime UpdateTime(JToken item)
        {
            return DateTime.Parse((string)item["updated_time"], CultureInfo.InvariantCulture);
        }

        static JSONFolder ToFolder(JToken item)
        {
            return new JSONFolder((string)item["id"], (string)item["name"], UpdateTime(item));
        }

        List<JSONFolder> Folders(Client client, string folderID)
        {
            return Items(client, folderID).Where(IsFolder).Select(ToFolder).ToList();
        }

        List<JSONFile> Files(Client client, string folderID)
        {
            return Items(client, folderID).Where(item => !IsFolder(item)).Select(item => new JSONFile((string)item["id"], (string)item["name"], UpdateTime(item),
                (int)item["size"], (string)item["type"], (string)item["shared_with"]?["access"] ?? "Just me", (string)item["source"])).ToList();
        }

        JSONFolder FindFolder(Client client, string parentID, string name)
        {
            return Folders(client, parentID).Find(folder => folder.Name == name);
        }

        JSONFolder CreateFolder(Client client, string parentID, string name, string description)
        {
            return ToFolder(Parse(Call(client, "POST", Common.RequestUrl + parentID, Json(client, new { name, description }))));
        }

        /// <summary>
        /// Returns the new file's id.
        /// </summary>
        string Upload(Client client, string folderID, FileInfo file, string targetFileName)
        {
            client.Headers[HttpRequestHeader.ContentType] = "application/octet-stream";
            return (string)Parse(Call(client, "PUT", Common.RequestUrl + folderID + "/files/" + Uri.EscapeDataString(targetFileName) + "?overwrite=true", File.ReadAllBytes(file.FullName)))["id"];
        }

        #endregion

        /// <summary>
        /// A WebClient that posts to the SynchronizationContext of the thread that created it.
        /// </summary>
        class Client : WebClient
        {
            readonly SynchronizationContext context = SynchronizationContext.Current ?? new SynchronizationContext();

            public void Post(Action action)
            {
                context.Post(state => action(), null);
            }
        }
    }
}
