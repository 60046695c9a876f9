/*
 * Runs SkyDriveClient against a SkyDriveStandIn server on a loopback port with its own temp data
 * folder. Both are made in the constructor and removed in Dispose, so each test starts empty. The
 * Common addresses are pointed at that server before any client is built. The helpers turn the
 * client's callback-based calls into blocking ones: Wait completes a TaskCompletionSource from the
 * callback, Connect counts reports until three arrive, and SignIn follows the sign-in page as a
 * browser would. Every client reports exceptions into the shared errors list, which most tests
 * expect to stay empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using landavex.SkyDrive;
using landavex.SkyDrive.StandIn;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CookDiary.Tests
{
    /// <summary>
    /// SkyDriveClient against the Live stand-in, started on a free loopback port for each test.
    /// </summary>
    public class SkyDriveClientTests : IDisposable
    {
        /// <summary>
        /// Milliseconds any wait may take before the test fails.
        /// </summary>
        const int Timeout = 10000;
        /// <summary>
        /// A unique folder per test instance keeps runs apart. The server keeps its files under it,
        /// as the Directory checks below show, and uploads are written there first.
        /// </summary>
        readonly string data = Path.Combine(Path.GetTempPath(), "skydrive-" + Guid.NewGuid().ToString("N"));
        readonly SkyDriveStandIn standIn;
        /// <summary>
        /// Every add takes the list's lock, because exceptions are reported from the client's
        /// asynchronous work.
        /// </summary>
        readonly List<Exception> errors = new List<Exception>();

        public SkyDriveClientTests()
        {
            // Port 0 makes the system pick a free port. The probe is stopped straight away so that
            // the server can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            standIn = new SkyDriveStandIn(data, port);
            // Common is set through the type itself, so this must happen before any client reads
            // it. Each address hangs under the server's BaseUrl.
            Common.RequestUrl = standIn.BaseUrl + "v5.0/";
            Common.AuthorizeUrl = standIn.BaseUrl + "oauth/authorize";
            Common.TokenUrl = standIn.BaseUrl + "oauth/token";
            Common.RedirectUri = standIn.BaseUrl + "oauth/desktop";
        }

        public void Dispose()
        {
            standIn.Dispose();
            // The recursive delete removes the server's files and every upload source file written
            // by the helpers.
            Directory.Delete(data, true);
        }

        SkyDriveClient NewClient()
        {
            var client = new SkyDriveClient("en") { ClientID = "test", Scope = "wl.offline_access wl.skydrive_update" };
            client.OnException += (sender, e) => { lock (errors) errors.Add(e.Exception); };
            return client;
        }

        /// <summary>
        /// Starts an async call and waits for its callback.
        /// </summary>
        static T Wait<T>(Action<Action<T>> start)
        {
            // done.SetResult serves as the callback. A second call would throw, so each started
            // operation must call it only once.
            var done = new TaskCompletionSource<T>();
            start(done.SetResult);
            // A missing callback fails the assert instead of blocking the test; after this, Result
            // cannot block.
            Assert.True(done.Task.Wait(Timeout), "no callback");
            return done.Task.Result;
        }

        /// <summary>
        /// Opens SignInUrl as the browser would, hands the page it ends on to the client, and waits
        /// until both tokens and the connection have been reported.
        /// </summary>
        SkyDriveClient SignIn(Dictionary<TokenType, string> tokens = null)
        {
            return Connect(client =>
            {
                // The request follows the redirects to the redirect page, whose ResponseUri
                // carries the code that ParseRedirectUri must accept.
                using (var page = WebRequest.Create(client.SignInUrl).GetResponse())
                    Assert.Equal(ParseRedirectUriResult.tokenReceived, client.ParseRedirectUri(page.ResponseUri));
            }, tokens);
        }

        SkyDriveClient Connect(Action<SkyDriveClient> start, Dictionary<TokenType, string> tokens = null)
        {
            var client = NewClient();
            // Sign-in gives three reports: two TokenChanged and one IsConnectedChanged. The third
            // report sets connected, in whatever order they come, and Interlocked keeps concurrent
            // reports from being lost.
            int reports = 0;
            var connected = new ManualResetEventSlim();
            client.TokenChanged += (sender, e) =>
            {
                // tokens is filled only when a dictionary is passed, under a lock in case two
                // token reports overlap.
                if (tokens != null)
                    lock (tokens) tokens[e.TokenType] = e.Token;
                if (Interlocked.Increment(ref reports) == 3) connected.Set();
            };
            client.IsConnectedChanged += (sender, e) => { if (Interlocked.Increment(ref reports) == 3) connected.Set(); };
            start(client);
            Assert.True(connected.Wait(Timeout), "not connected");
            return client;
        }

        JSONFolder Folder(SkyDriveClient client, string path)
        {
            // The path is slash-separated below Common.MeSkyDrive, and the folder returned is its
            // last level.
            return Wait<FolderAquiredEventArgs>(done => client.CreateFolderTreeAsync(path, Common.MeSkyDrive, (s, e) => done(e))).Folder;
        }

        FileCreatedEventArgs Upload(SkyDriveClient client, string folderID, string name, byte[] bytes)
        {
            // The bytes go through a real file because UploadFileAsync takes a FileInfo.
            string file = Path.Combine(data, name);
            File.WriteAllBytes(file, bytes);
            return Wait<FileCreatedEventArgs>(done => client.UploadFileAsync(folderID, new FileInfo(file), name, (s, e) => done(e)));
        }

        [Fact]
        public void SignInWithCodeThenRefresh()
        {
            // Collects both tokens so that the refresh token can start a second client.
            var tokens = new Dictionary<TokenType, string>();
            var client = SignIn(tokens);
            Assert.True(client.IsConnected);
            Assert.False(client.LoginInProgress);

            // a later start signs in with the stored refresh token alone
            var next = Connect(c => c.RefreshAccessToken(tokens[TokenType.RefreshToken]));
            // A folder request shows that the refreshed client can make authorised calls.
            Assert.NotNull(Folder(next, "CookDiary"));
            next.Disconnect();
            Assert.False(next.IsConnected);
            Assert.Empty(errors);
        }

        [Fact]
        public void CreateFolderTreeMakesTheMissingLevelsOnce()
        {
            var client = SignIn();
            // This starts as true so that the assert fails if the callback never runs; IsBusy must
            // already be false inside the callback.
            bool busyInCallback = true;
            var folder = Wait<FolderAquiredEventArgs>(done => client.CreateFolderTreeAsync("CookDiary/Phone/ShoppingLists", Common.MeSkyDrive, (s, e) => { busyInCallback = client.IsBusy; done(e); })).Folder;

            Assert.Equal("ShoppingLists", folder.Name);
            Assert.False(busyInCallback);
            // Each level exists on disk under the server's SkyDrive folder.
            Assert.True(Directory.Exists(Path.Combine(data, "SkyDrive", "CookDiary", "Phone", "ShoppingLists")));
            // A second call on the same path returns the same ID instead of creating new folders.
            Assert.Equal(folder.ID, Folder(client, "CookDiary/Phone/ShoppingLists").ID);
            Assert.Equal("CookDiary", client.CheckForFolderInRootFiles("CookDiary").Name);
            Assert.Empty(errors);
        }

        [Fact]
        public void UploadListAndDownloadTheSameBytes()
        {
            var client = SignIn();
            var folder = Folder(client, "CookDiary/Phone");
            byte[] bytes = { 1, 2, 3, 250 };
            // A successful upload reports the new file's ID.
            Assert.NotNull(Upload(client, folder.ID, "cookdiary.xml", bytes).ID);

            // the parent lists its files only, not the sub-folder "Phone"
            var parent = client.CheckForFolderInRootFiles("CookDiary");
            Assert.Empty(Wait<FilesAquiredEventArgs>(done => client.AquireFolderFilesAsync(parent.ID, (s, e) => done(e))).Files);
            var file = Assert.Single(Wait<FilesAquiredEventArgs>(done => client.AquireFolderFilesAsync(folder.ID, (s, e) => done(e))).Files);
            Assert.Equal("cookdiary.xml", file.Name);
            // Size is the number of bytes uploaded, 4 here.
            Assert.Equal(bytes.Length, file.Size);
            Assert.False(file.IsShared);
            // UpdateTime is compared with local time, and the one-minute window allows for the
            // test's own running time.
            Assert.True(Math.Abs((file.UpdateTime - DateTime.Now).TotalMinutes) < 1, "update time not local");

            // DownloadFile returns the bytes in Result and a null Error on success.
            var download = Wait<DownloadDataCompletedEventArgs>(done => client.DownloadFile(file.ID, (s, e) => done(e)));
            Assert.Null(download.Error);
            Assert.Equal(bytes, download.Result);
            Assert.Empty(errors);
        }

        [Fact]
        public void DeleteRemovesFilesAndFolders()
        {
            var client = SignIn();
            var folder = Folder(client, "CookDiary");
            string id = Upload(client, folder.ID, "a.jpg", new byte[] { 1 }).ID;

            // DeleteFileAsync calls back with plain EventArgs, and afterwards the file can no
            // longer be found by name.
            Wait<EventArgs>(done => client.DeleteFileAsync(id, (s, e) => done(e)));
            Assert.Null(client.GetFile(folder.ID, "a.jpg"));
            // DeleteFile also removes a folder given its ID, and its directory on disk goes with
            // it.
            client.DeleteFile(folder.ID);
            Assert.Null(client.CheckForFolderInRootFiles("CookDiary"));
            Assert.False(Directory.Exists(Path.Combine(data, "SkyDrive", "CookDiary")));
            Assert.Empty(errors);
        }

        [Fact]
        public void ShareLinkSharesTheFileAndRevokeUnsharesIt()
        {
            var client = SignIn();
            var folder = Folder(client, "CookDiary");
            string local = Path.Combine(data, "r1.xml");
            File.WriteAllText(local, "<recipe/>");
            // SyncFile puts r1.xml online so that GetFile can find it by name.
            client.SyncFile(folder.ID, null, local, "r1.xml");
            var file = client.GetFile(folder.ID, "r1.xml");

            // ShareFile returns JSON whose link field is set.
            Assert.NotNull((string)JObject.Parse(client.ShareFile(file.ID))["link"]);
            Assert.True(client.GetFile(folder.ID, "r1.xml").IsShared);

            client.RevokeShareFile(file.ID);
            // The file is uploaded again after the revoke and must still read back as unshared.
            client.UploadFile(folder.ID, new FileInfo(local), "r1.xml");
            Assert.False(client.GetFile(folder.ID, "r1.xml").IsShared);
            Assert.Empty(errors);
        }

        [Fact]
        public void ContactsArriveAfterConnecting()
        {
            // The contacts file is written into the data folder before the client connects.
            File.WriteAllText(Path.Combine(data, "contacts.json"), "[{\"id\":\"contact.1\",\"name\":\"Anna\",\"is_friend\":true,\"is_favorite\":false,\"user_id\":\"u1\"}]");
            var client = NewClient();
            var aquired = new ManualResetEventSlim();
            client.ContactsAquired += (sender, e) => aquired.Set();
            // The sign-in result is not checked here; the test waits for ContactsAquired after
            // connecting.
            using (var page = WebRequest.Create(client.SignInUrl).GetResponse())
                client.ParseRedirectUri(page.ResponseUri);

            Assert.True(aquired.Wait(Timeout), "no contacts");
            var contact = Assert.Single(client.Contacts);
            Assert.Equal("Anna", contact.Name);
            Assert.True(contact.IsFriend);
            Assert.Equal("u1", contact.UserID);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RefusedCodeOrTokenIsReportedAndLeavesTheClientSignedOut(bool withCode)
        {
            var client = NewClient();
            var ended = new ManualResetEventSlim();
            // LoginInProgressChanged also fires when login ends, and only the change to false sets
            // ended.
            client.LoginInProgressChanged += (sender, e) => { if (!client.LoginInProgress) ended.Set(); };
            if (withCode)
                Assert.Equal(ParseRedirectUriResult.tokenReceived, client.ParseRedirectUri(new Uri(Common.RedirectUri + "?code=refused")));
            else
                client.RefreshAccessToken("refused");

            Assert.True(ended.Wait(Timeout), "login never ended");
            Assert.False(client.IsConnected);
            // The refusal is reported once through OnException, with HTTP status 400 in the
            // message.
            Assert.Contains("400", Assert.Single(errors).Message);
        }

        [Theory]
        [InlineData("oauth/desktop?error=access_denied&error_description=The%20user%20declined", ParseRedirectUriResult.error)]
        [InlineData("oauth/desktop", ParseRedirectUriResult.None)]
        [InlineData("oauth/authorize?code=x", ParseRedirectUriResult.None)]
        public void RedirectWithoutCodeStartsNoLogin(string page, ParseRedirectUriResult expected)
        {
            var client = NewClient();
            // An error in the query gives error, and the redirect page without a query gives None.
            // A code on a page other than RedirectUri is ignored.
            Assert.Equal(expected, client.ParseRedirectUri(new Uri(standIn.BaseUrl + page)));
            Assert.False(client.LoginInProgress);
        }

        [Fact]
        public void MissingFolderGivesNothingAndAFailedListingIsReported()
        {
            var client = SignIn();
            // A missing folder comes back as a null Folder and is not counted as an error.
            Assert.Null(Wait<FolderAquiredEventArgs>(done => client.CheckForFolderInRootFilesAsync("CookDiary", (s, e) => done(e))).Folder);
            Assert.Empty(errors);

            // Listing an unknown folder ID gives an empty list in the callback and exactly one
            // error containing 404.
            Assert.Empty(Wait<FilesAquiredEventArgs>(done => client.AquireFolderFilesAsync("folder.bWlzc2luZw", (s, e) => done(e))).Files);
            Assert.Contains("404", Assert.Single(errors).Message);
            // The synchronous GetFile throws the WebException rather than reporting it.
            Assert.Throws<WebException>(() => client.GetFile("folder.bWlzc2luZw", "cookdiary.xml"));
        }

        [Fact]
        public void FailedUploadIsReportedThroughOnExceptionAndTheCallback()
        {
            var client = SignIn();
            bool busyInCallback = true;
            string file = Path.Combine(data, "list.shoppinglist");
            File.WriteAllText(file, "milk");
            // On failure the callback still arrives, with a null ID, and the client is no longer
            // busy by then.
            var created = Wait<FileCreatedEventArgs>(done => client.UploadFileAsync("folder.bWlzc2luZw", new FileInfo(file), "list.shoppinglist", (s, e) => { busyInCallback = client.IsBusy; done(e); }));

            Assert.Null(created.ID);
            Assert.False(busyInCallback);
            Assert.Single(errors);
        }

        [Fact]
        public void ExpiredAccessTokenIsRefreshed()
        {
            // Tokens last one second, so after the 1.5 s sleep the access token has expired. The
            // call must still succeed without errors. It returns null only because no CookDiary
            // folder exists.
            standIn.ExpiresIn = 1;
            var client = SignIn();
            Thread.Sleep(1500);
            Assert.Null(client.CheckForFolderInRootFiles("CookDiary"));
            Assert.Empty(errors);
        }

        [Fact]
        public void CancelledOperationGetsNoCallback()
        {
            var client = SignIn();
            var called = new ManualResetEventSlim();
            // Held so that the reply can't come back between the call and the cancel.
            lock (client.RunningClients)
            {
                client.AquireRootFoldersAsync((s, e) => called.Set());
                // Cancel runs straight after the call, while the lock holds back any reply.
                client.Cancel();
            }

            // IsBusy is false at once, and no callback comes in the second after the lock is
            // released.
            Assert.False(client.IsBusy);
            Assert.False(called.Wait(1000), "callback after cancel");
            Assert.Empty(errors);
        }
    }
}
