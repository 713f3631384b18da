/*
 * Exercises the game's file helpers, zip unpacking, main-thread message queue, HTTP downloaders
 * and length-framed TCP connector against the real disk, a local HTTP listener and a loopback TCP
 * echo server. Every test builds a fresh TestEnv. Tests whose results come back through frames
 * also add a GameInit object, then drive frames with Host.Step or wait with TestEnv.Run. The Serve
 * helper logs each HTTP request as it arrives, which lets tests assert exact HEAD and ranged GET
 * sequences. It can also hold every answer behind a gate task, so a test can count the requests in
 * flight.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class FileNetTests
{
    [Fact]
    public void GameFileWritesAndReadsTextAndBytesSyncAndAsync()
    {
        using var env = new TestEnv();
        var dir = env.Root + "/files/sub";
        // WriteText creates the missing files/sub folders itself and returns true; the non-ASCII
        // character checks that text survives the round trip unchanged.
        Assert.True(GameFile.WriteText(dir + "/a.txt", "héllo"));
        Assert.Equal("héllo", GameFile.ReadText(dir + "/a.txt"));
        // A missing file is not an error: a text read gives an empty string, while a byte read
        // (below) gives null.
        Assert.Equal("", GameFile.ReadText(dir + "/none.txt"));
        Assert.True(GameFile.WriteBytes(env.Root + "/b/c.bin", new byte[] { 1, 2, 3 }));
        Assert.Equal(new byte[] { 1, 2, 3 }, GameFile.ReadBytes(env.Root + "/b/c.bin"));
        Assert.Null(GameFile.ReadBytes(dir + "/none.bin"));

        // The (byte) cast wraps, so the 300000 bytes repeat 0 to 255, and a misplaced or missing
        // block would show in the compare.
        var big = Enumerable.Range(0, 300000).Select(i => (byte)i).ToArray();
        bool written = false;
        byte[] read = null;
        // The test only polls a flag and never steps a frame, so the completion callback must
        // arrive without any main-thread update; SpinUntil returns false after 5000 ms.
        GameFile.WriteBytesAsync(env.Root + "/async/d.bin", big, () => written = true);
        Assert.True(SpinWait.SpinUntil(() => written, 5000));
        Assert.Equal(big, File.ReadAllBytes(env.Root + "/async/d.bin"));
        GameFile.ReadBytesAsync(env.Root + "/async/d.bin", b => read = b);
        Assert.True(SpinWait.SpinUntil(() => read != null, 5000));
        Assert.Equal(big, read);

        // A running program file cannot be opened for writing, even by root: it is read-only here.
        byte[] program = null;
        // The read must open the file without asking for write access, or it would fail just as a
        // write does.
        GameFile.ReadBytesAsync(Environment.ProcessPath, b => program = b);
        Assert.True(SpinWait.SpinUntil(() => program != null, 5000));
        Assert.Equal(File.ReadAllBytes(Environment.ProcessPath), program);
        // /dev/full answers every write with "no space left on device".
        bool full = false;
        // On a failed async write the path is logged and the completion callback is never called,
        // as the two asserts below check.
        GameFile.WriteBytesAsync("/dev/full", big, () => full = true);
        Assert.True(SpinWait.SpinUntil(() => env.Logged("Write bytes async failed : /dev/full"), 5000));
        Assert.False(full);
    }

    [Fact]
    public void GameFileCopiesMovesDeletesAndMeasuresFilesAndFolders()
    {
        using var env = new TestEnv();
        var r = env.Root;
        GameFile.WriteText(r + "/src/a.txt", "abc");
        GameFile.WriteText(r + "/src/deep/er/b.txt", "b");
        Directory.CreateDirectory(r + "/src/empty");

        Assert.True(GameFile.Copy(r + "/src/a.txt", r + "/c/a.txt"));
        // Copy also accepts a folder as source and copies its whole tree, nested and empty folders
        // included, into a destination given with a trailing slash.
        Assert.True(GameFile.Copy(r + "/src", r + "/copy/"));
        Assert.Equal("b", File.ReadAllText(r + "/copy/deep/er/b.txt"));
        Assert.True(GameFile.ExistsDirectory(r + "/copy/empty"));
        // CopyFile on a missing source returns false rather than throwing.
        Assert.False(GameFile.CopyFile(r + "/nope.txt", r + "/c/x.txt"));

        GameFile.WriteText(r + "/c/old.txt", "old");
        // Move replaces an existing destination: old.txt ends up holding "abc" and a.txt is gone.
        Assert.True(GameFile.Move(r + "/c/a.txt", r + "/c/old.txt"));
        Assert.Equal("abc", File.ReadAllText(r + "/c/old.txt"));
        Assert.False(GameFile.ExistsFile(r + "/c/a.txt"));
        // Moving a file onto itself returns true and leaves the file in place rather than deleting
        // it.
        Assert.True(GameFile.MoveFile(r + "/c/old.txt", r + "/c/old.txt"));
        Assert.True(GameFile.ExistsFile(r + "/c/old.txt"));
        Assert.True(GameFile.Move(r + "/copy", r + "/moved"));
        Assert.False(GameFile.ExistsDirectory(r + "/copy"));
        Assert.Equal("b", File.ReadAllText(r + "/moved/deep/er/b.txt"));
        // The destination is the same folder written with backslashes; they are read as
        // separators, so this is a move onto itself and the contents stay where they were.
        Assert.True(GameFile.Move(r + "/src", (r + "/src").Replace('/', '\\')));
        Assert.Equal("abc", File.ReadAllText(r + "/src/a.txt"));
        // A folder already standing where a.txt should go makes that file move fail.
        GameFile.WriteText(r + "/m/a.txt", "keep");
        Directory.CreateDirectory(r + "/n/a.txt");
        // The failed move returns false and leaves the source file and its content untouched.
        Assert.False(GameFile.Move(r + "/m", r + "/n"));
        Assert.Equal("keep", File.ReadAllText(r + "/m/a.txt"));

        // Size is the byte count, 3 for "abc"; a missing file measures 0.
        Assert.Equal(3, GameFile.GetFileSize(r + "/c/old.txt"));
        Assert.Equal(0, GameFile.GetFileSize(r + "/c/nope"));
        // Only the text after the last dot counts, dot included; a name with no dot gives an empty
        // string.
        Assert.Equal(".gz", GameFile.GetFileExtension("a/b.tar.gz"));
        Assert.Equal("", GameFile.GetFileExtension("a/b"));
        // The expected value is the well-known MD5 of "abc" in uppercase hex; a missing file
        // hashes to an empty string.
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", GameFile.GetFileMD5(r + "/c/old.txt"));
        Assert.Equal("", GameFile.GetFileMD5(r + "/c/nope"));

        Assert.True(GameFile.DeleteFile(r + "/c/old.txt"));
        Assert.False(GameFile.ExistsFile(r + "/c/old.txt"));
        // Without the recursive flag, a folder that still has content is not deleted and false
        // comes back; passing true removes the whole tree.
        Assert.False(GameFile.DeleteDirectory(r + "/moved"));
        Assert.True(GameFile.DeleteDirectory(r + "/moved", true));
        Assert.False(GameFile.ExistsDirectory(r + "/moved"));
    }

    [Fact]
    public void GameFileListsSelectsNormalizesAndReadsTextures()
    {
        using var env = new TestEnv();
        var r = env.Root + "/list";
        foreach (var f in new[] { "a.PNG", "b.png.bak", "c.txt", "sub/d.png", "ui/e.png" }) GameFile.WriteText(r + "/" + f, f);

        // The pattern is a regular expression matched without regard to case, so a.PNG passes. The
        // $ anchor drops b.png.bak, and the default option leaves sub folders out. Results are
        // joined with '/' onto the given root.
        var top = GameFile.GetFiles(r, @"\.png$");
        Assert.Equal(new[] { r + "/a.PNG" }, top);
        // Unanchored "png" matches anywhere in the name, so b.png.bak is included; paths are
        // sorted because listing order is not fixed.
        var all = GameFile.GetFiles(r, "png", SearchOption.AllDirectories).Select(p => p.Substring(r.Length)).OrderBy(p => p);
        Assert.Equal(new[] { "/a.PNG", "/b.png.bak", "/sub/d.png", "/ui/e.png" }, all);
        // The pattern is tested against the folder name, not the full path, or "^u" could never
        // match under the root; "sub" is left out.
        Assert.Equal(new[] { r + "/ui" }, GameFile.GetDirectories(r, "^u"));
        // Listing a folder that does not exist gives an empty result instead of throwing.
        Assert.Empty(GameFile.GetFiles(r + "/none", "."));
        // SelectEntries turns backslashes into '/' and tests the pattern against the last name of
        // each path, ignoring a trailing separator and letter case. So "Ui" passes "^ui$" and
        // "z/sub" does not.
        Assert.Equal(new[] { "x/ui/", "c:/y/Ui" }, GameFile.SelectEntries(new[] { "x\\ui\\", "c:\\y\\Ui", "z/sub" }, "^ui$"));
        // NormalizePath only swaps backslashes for '/'; it does not fold the doubled separator
        // that results.
        Assert.Equal("a//b/", GameFile.NormalizePath("a\\/b\\"));
        // NormalizeDirectory also appends a trailing '/' when one is missing.
        Assert.Equal("a/b/", GameFile.NormalizeDirectory("a\\b"));
        var sep = Path.DirectorySeparatorChar;
        // PlatformPath maps both kinds of slash to the running system's separator.
        Assert.Equal("a" + sep + "b" + sep + "c", GameFile.PlatformPath("a\\b/c"));

        // A PNG of a 3x2 texture with one red pixel at (2,1) checks that ReadTexture restores both
        // size and pixel data.
        var tex = new Texture2D(3, 2);
        tex.SetPixel(2, 1, Color.red);
        File.WriteAllBytes(r + "/t.png", tex.EncodeToPNG());
        var back = GameFile.ReadTexture(r + "/t.png");
        Assert.Equal((3, 2), (back.width, back.height));
        Assert.Equal(Color.red, back.GetPixel(2, 1));
        Assert.Null(GameFile.ReadTexture(r + "/none.png"));
    }

    [Fact]
    public void DecompressUnpacksAZipIntoAFolderOverwriting()
    {
        using var env = new TestEnv();
        var zip = env.Root + "/p.zip";
        using (var z = ZipFile.Open(zip, ZipArchiveMode.Create))
        {
            using (var w = new StreamWriter(z.CreateEntry("a.txt").Open())) w.Write("new");
            using (var w = new StreamWriter(z.CreateEntry("sub/b.txt").Open())) w.Write("b");
        }
        // The old a.txt is longer than the new one. Reading back exactly "new" shows that the
        // entry replaces the file rather than writing over its first bytes, which would leave "new
        // old".
        GameFile.WriteText(env.Persistent + "/out/a.txt", "old old");
        GameCompress.Decompress(zip, env.Persistent + "/out", true);
        Assert.Equal("new", File.ReadAllText(env.Persistent + "/out/a.txt"));
        Assert.Equal("b", File.ReadAllText(env.Persistent + "/out/sub/b.txt"));
        // Parent folders of the destination that do not exist yet are created, down to the entry's
        // own sub folder.
        GameCompress.Decompress(zip, env.Persistent + "/fresh/dir", true);
        Assert.True(File.Exists(env.Persistent + "/fresh/dir/sub/b.txt"));
    }

    [Fact]
    public void AddMessegeRunsWorkFromAnotherThreadOnceOnTheMainThreadInTheNextUpdate()
    {
        using var env = new TestEnv();
        new GameObject("GameInit").AddComponent<GameInit>();
        var ran = new List<string>();
        int main = Environment.CurrentManagedThreadId;
        // The first message is queued from a worker thread and, when it runs, queues a second one;
        // its text records whether it ran on the test's main thread.
        var t = new Thread(() => GameInit.AddMessege(() =>
        {
            ran.Add("first@" + (Environment.CurrentManagedThreadId == main));
            GameInit.AddMessege(() => ran.Add("queued by first"));
        }));
        t.Start();
        t.Join();
        // A throwing message does not stop the queue: the exception is logged and the message
        // after it still runs in the same step.
        GameInit.AddMessege(() => throw new InvalidOperationException("boom"));
        GameInit.AddMessege(() => ran.Add("after boom"));
        // Queuing runs nothing by itself; work runs only when a frame is stepped.
        Assert.Empty(ran);
        Host.Step();
        // The message queued by the first one while this step was running is held for the
        // following step.
        Assert.Equal(new[] { "first@True", "after boom" }, ran);
        Host.Step();
        Assert.Equal(new[] { "first@True", "after boom", "queued by first" }, ran);
        Assert.True(env.Logged("boom"));
    }

    [Fact]
    public void DownLoadReadsTextBytesAndTexturesFromHttpAndFromPlainPaths()
    {
        using var env = new TestEnv();
        new GameObject("GameInit").AddComponent<GameInit>();
        var tex = new Texture2D(2, 2);
        tex.SetPixel(1, 0, Color.blue);
        var png = tex.EncodeToPNG();
        // The JSON is served with a leading byte-order mark, and bad.png is two bytes that are not
        // an image.
        using var http = Serve(new Dictionary<string, byte[]> { ["/t.json"] = Encoding.UTF8.GetBytes("\uFEFF{\"a\":1}"), ["/i.png"] = png, ["/bad.png"] = new byte[] { 1, 2 } }, out var url);
        File.WriteAllBytes(env.Assets + "/StreamingAssets/b.bin", new byte[] { 9, 8, 7 });

        string text = null;
        byte[] bytes = null;
        var textures = new Dictionary<string, Texture2D>();
        var dl = GameDownLoad.Instance;
        // The downloader singleton is created under the GameInit object's transform.
        Assert.Same(GameInit.Instance.transform, dl.transform.parent);
        dl.DownloadText(url + "t.json", t => text = t);
        // A plain file path with no scheme is accepted and read from disk.
        dl.DownloadBytes(GamePath.streamingPath + "b.bin", b => bytes = b);
        // Texture downloads call back even on failure, passing null both for an undecodable body
        // and for a 404.
        foreach (var n in new[] { "i.png", "bad.png", "missing.png" }) dl.DownloadTexture(url + n, t => textures[n] = t);
        dl.DownloadTexture("file://" + GamePath.streamingPath + "none.png", t => textures["none"] = t);
        TestEnv.Run(() => text != null && bytes != null && textures.Count == 4);
        // The byte-order mark has been stripped from the text, so LitJson can parse it.
        Assert.Equal("{\"a\":1}", text);
        Assert.Equal(1, (int)LitJson.JsonMapper.ToObject(text)["a"]);
        Assert.Equal(new byte[] { 9, 8, 7 }, bytes);
        Assert.Equal(Color.blue, textures["i.png"].GetPixel(1, 0));
        Assert.Null(textures["bad.png"]);
        Assert.Null(textures["missing.png"]);
        Assert.Null(textures["none"]);

        // Unlike textures, failed text and byte downloads only log the URL or path and never call
        // their callbacks.
        bool called = false;
        dl.DownloadText(url + "missing.txt", t => called = true);
        dl.DownloadBytes(GamePath.streamingPath + "none.bin", b => called = true);
        TestEnv.Run(() => env.Logged("none.bin"));
        TestEnv.Run(() => env.Logged("missing.txt"));
        Assert.False(called);
    }

    [Fact]
    public void WebRequestDownloadsToCacheWithProgressAtMostFiveAtOnce()
    {
        using var env = new TestEnv();
        new GameObject("GameInit").AddComponent<GameInit>();
        var body = Enumerable.Range(0, 200000).Select(i => (byte)(i * 7)).ToArray();
        var log = new ConcurrentQueue<string>();
        var gate = new TaskCompletionSource();
        // The gate holds every response, while requests are still logged on arrival, so the log
        // counts requests in flight.
        using var http = Serve(new Dictionary<string, byte[]> { ["/f"] = body }, out var url, log, gate.Task);
        var progress = new List<float>[7];
        int done = 0;
        for (int i = 0; i < 7; i++)
        {
            var p = progress[i] = new List<float>();
            // Seven downloads of the same URL, each to its own path under the cache folder, each
            // collecting its own progress values.
            GameWebRequest.Instance.DownloadToCache(url + "f", "dl/" + i + ".bin", p.Add, () => done++);
        }
        // Waiting and then stepping more frames shows the count staying at five. Only five HEAD
        // requests start while their answers are held, so at most five downloads run at once.
        TestEnv.Run(() => log.Count >= 5);
        for (int i = 0; i < 10; i++) { Host.Step(); Thread.Sleep(5); }
        Assert.Equal(5, log.Count);
        // Releasing the gate lets the first five finish and free their slots for the last two.
        gate.SetResult();
        TestEnv.Run(() => done == 7, 1000);

        Assert.Equal(7, log.Count(l => l == "HEAD /f "));
        // Each download sends a HEAD to learn the size, then one ranged GET. The range end equals
        // the length, 200000, which is one past the last byte, and the server clamps it to 199999.
        Assert.Equal(7, log.Count(l => l == "GET /f bytes=0-200000"));
        for (int i = 0; i < 7; i++)
        {
            Assert.Equal(body, File.ReadAllBytes(GamePath.cachePath + "dl/" + i + ".bin"));
            // Progress ends at exactly 100 and never decreases.
            Assert.Equal(100f, progress[i].Last());
            Assert.Equal(progress[i].OrderBy(v => v), progress[i]);
        }
    }

    [Fact]
    public void WebRequestResumesAPartialFileAndCallsBackForAComplete()
    {
        using var env = new TestEnv();
        new GameObject("GameInit").AddComponent<GameInit>();
        var body = Enumerable.Range(0, 5000).Select(i => (byte)(i % 251)).ToArray();
        var log = new ConcurrentQueue<string>();
        using var http = Serve(new Dictionary<string, byte[]> { ["/f"] = body }, out var url, log);
        var file = env.Persistent + "/dl/f.bin";
        // A partial file holding the first 1200 bytes is already on disk.
        GameFile.WriteBytes(file, body.Take(1200).ToArray());

        int done = 0;
        float last = 0;
        GameWebRequest.Instance.Download(url + "f", file, p => last = p, () => done++);
        TestEnv.Run(() => done == 1);
        Assert.Equal(body, File.ReadAllBytes(file));
        Assert.Equal(100f, last);
        // The download resumes from the existing length: after the HEAD it asks only for
        // bytes=1200-5000, which the server clamps to serve the remaining 3800 bytes.
        Assert.Equal(new[] { "HEAD /f ", "GET /f bytes=1200-5000" }, log);

        // A second download of the already complete file still calls back, and a null progress
        // callback is accepted.
        GameWebRequest.Instance.Download(url + "f", file, null, () => done++);
        TestEnv.Run(() => done == 2);
        Assert.Equal(body, File.ReadAllBytes(file));
    }

    [Fact]
    public void WebRequestFetchesLargeFilesInFourMegabyteChunks()
    {
        using var env = new TestEnv();
        new GameObject("GameInit").AddComponent<GameInit>();
        var body = new byte[16 * 1024 * 1024 + 10];
        new System.Random(5).NextBytes(body);
        var log = new ConcurrentQueue<string>();
        using var http = Serve(new Dictionary<string, byte[]> { ["/big"] = body }, out var url, log);
        var file = env.Persistent + "/big.bin";
        var progress = new List<float>();
        int done = 0;
        GameWebRequest.Instance.Download(url + "big", file, progress.Add, () => done++);
        TestEnv.Run(() => done == 1, 3000);
        Assert.Equal(body, File.ReadAllBytes(file));
        // Each GET asks for from to from+4194304, and the next one starts one past that, so every
        // full chunk is 4194305 bytes. Four chunks cover 16777220 bytes; the fifth asks up to the
        // length 16777226, clamped by the server to 16777225, for the last 6 bytes.
        Assert.Equal(new[] { "HEAD /big ", "GET /big bytes=0-4194304", "GET /big bytes=4194305-8388609",
            "GET /big bytes=8388610-12582914", "GET /big bytes=12582915-16777219", "GET /big bytes=16777220-16777226" }, log);
        // Progress is reported once per chunk, five times in all, ending at 100.
        Assert.Equal(5, progress.Count);
        Assert.Equal(100f, progress.Last());

        GameWebRequest.Instance.Download(url + "big", file, null, () => done++);
        TestEnv.Run(() => done == 2);
    }

    [Fact]
    public void WebRequestFailuresReleaseTheSlotAndWriteNoErrorBody()
    {
        using var env = new TestEnv();
        new GameObject("GameInit").AddComponent<GameInit>();
        var body = new byte[16 * 1024 * 1024];
        using var http = Serve(new Dictionary<string, byte[]> { ["/f"] = new byte[] { 1, 2, 3 } }, out var url);
        // This server answers HEAD normally, but every GET gets status 500 and the body "error".
        using var failing = Serve(new Dictionary<string, byte[]> { ["/big"] = body }, out var failUrl, getStatus: 500);
        int done = 0;
        // A file stands where the folder should be created, so each of these five fails.
        GameFile.WriteText(env.Persistent + "/file", "x");
        // These five fail without calling back. The sixth download completing shows that they gave
        // back their slots, since five held slots would block it.
        for (int i = 0; i < 5; i++) GameWebRequest.Instance.Download(url + "f", env.Persistent + "/file/" + i + ".bin", null, () => done++);
        GameWebRequest.Instance.Download(url + "f", env.Persistent + "/ok.bin", null, () => done++);
        TestEnv.Run(() => done == 1);
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(env.Persistent + "/ok.bin"));

        // Long frames: a chunk's error response arrives and completes within one frame.
        new GameObject("slow").AddComponent<SlowFrame>();
        var file = env.Persistent + "/big.bin";
        // The HEAD reports 16 MiB, so the download goes in chunks, and the first GET gets the 500.
        GameWebRequest.Instance.Download(failUrl + "big", file, null, () => done++);
        TestEnv.Run(() => env.Logged("DownLoad Error!!!  :" + failUrl + "big"), 30);
        // The file is created but stays empty: the "error" body is never written, and the
        // completion callback is not called.
        Assert.Equal(0, new FileInfo(file).Length);
        Assert.Equal(1, done);
    }

    /// <summary>
    /// Sleeps 100 ms after each frame's updates so that every frame is long.
    /// </summary>
    public class SlowFrame : MonoBehaviour
    {
        void LateUpdate() => Thread.Sleep(100);
    }

    [Fact]
    public void ConnectorSendsFramesAndReceivesEchoedFrames()
    {
        using var env = new TestEnv();
        new GameObject("GameInit").AddComponent<GameInit>();
        var server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        var seen = new MemoryStream();
        // Echo thread: it accepts one client, records every received byte under a lock shared with
        // the asserting thread, and writes the same bytes back until the peer closes.
        var echo = new Thread(() =>
        {
            using var c = server.AcceptTcpClient();
            var s = c.GetStream();
            var buf = new byte[4096];
            try
            {
                for (int n; (n = s.Read(buf, 0, buf.Length)) > 0;)
                {
                    lock (seen) seen.Write(buf, 0, n);
                    s.Write(buf, 0, n);
                }
            }
            catch (IOException) { }
        });
        echo.Start();
        try
        {
            var got = new List<byte[]>();
            var connected = new List<int>();
            var sent = new List<int>();
            // After the port come the frame, connect-result, error and send-result callbacks;
            // connect and send report 0 on success.
            var con = new Connector("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port, got.Add, connected.Add, null, sent.Add);
            TestEnv.Run(() => connected.Count == 1);
            Assert.Equal(0, connected[0]);
            Assert.True(con.m_blConnected);
            var large = Enumerable.Range(0, 100000).Select(i => (byte)i).ToArray();
            con.SendData("hi");
            con.SendData(new byte[] { 1, 2, 3 });
            con.SendData(large);
            TestEnv.Run(() => got.Count == 3, 1000);
            Assert.Equal("hi", Encoding.UTF8.GetString(got[0]));
            Assert.Equal(new byte[] { 1, 2, 3 }, got[1]);
            Assert.Equal(large, got[2]);
            Assert.Equal(new[] { 0, 0, 0 }, sent);
            // Each frame is a 4-byte big-endian length followed by the payload. "hi" gets 0,0,0,2
            // and three bytes get 0,0,0,3. 100000 is 0x000186A0, so the third header is
            // 0,1,0x86,0xA0.
            lock (seen) Assert.Equal(new byte[] { 0, 0, 0, 2, (byte)'h', (byte)'i', 0, 0, 0, 3, 1, 2, 3, 0, 1, 0x86, 0xA0 }, seen.ToArray().Take(17));

            con.Close();
            Assert.False(con.m_blConnected);
            // After Close, sends are dropped and no further frames arrive; closing the socket also
            // ends the echo thread's read loop.
            con.SendData("dropped");
            for (int i = 0; i < 5; i++) { Host.Step(); Thread.Sleep(5); }
            Assert.Equal(3, got.Count);
            Assert.True(echo.Join(5000));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void ConnectorReportsARefusedConnectAndAPeerCloseAsSocketErrors()
    {
        using var env = new TestEnv();
        new GameObject("GameInit").AddComponent<GameInit>();
        var result = new List<int>();
        // FreePort gives a port that was just released, so nothing listens there. The refused
        // connect comes back as an error code through the connect callback.
        var con = new Connector("127.0.0.1", FreePort(), b => { }, result.Add);
        TestEnv.Run(() => result.Count == 1);
        Assert.Equal((int)SocketError.ConnectionRefused, result[0]);
        Assert.False(con.m_blConnected);

        var server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        try
        {
            var received = new List<int>();
            // The fifth callback receives socket errors after connecting. A server that accepts
            // and closes at once produces a single Disconnecting, still only one after more
            // frames.
            con = new Connector("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port, b => { }, null, received.Add);
            server.AcceptTcpClient().Close();
            TestEnv.Run(() => received.Count > 0);
            for (int i = 0; i < 5; i++) { Host.Step(); Thread.Sleep(5); }
            Assert.Equal(new[] { (int)SocketError.Disconnecting }, received);
            Assert.False(con.m_blConnected);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void RecvBufferReassemblesMergedAndSplitFramesAndDropsABadLength()
    {
        using var env = new TestEnv();
        new GameObject("GameInit").AddComponent<GameInit>();
        var got = new List<string>();
        var rb = new RecvBuffer(64, b => got.Add(Encoding.ASCII.GetString(b)));
        // Two whole frames, "ab" and "c", followed by the first two bytes of a third frame's
        // length.
        var two = new byte[] { 0, 0, 0, 2, (byte)'a', (byte)'b', 0, 0, 0, 1, (byte)'c', 0, 0 };
        // AppendData returns the number of frames this call completed, and zeroes the caller's
        // buffer.
        Assert.Equal(2, rb.AppendData(ref two, 13));
        Assert.Equal(new byte[13], two);
        var rest = new byte[] { 0, 3, (byte)'d', (byte)'e' };
        // The rest of the header (length 3) and two payload bytes complete nothing; the single
        // byte after them completes "def".
        Assert.Equal(0, rb.AppendData(ref rest, 4));
        var tail = new byte[] { (byte)'f' };
        Assert.Equal(1, rb.AppendData(ref tail, 1));
        // Completed frames are delivered only on the next step, in arrival order.
        Assert.Empty(got);
        Host.Step();
        Assert.Equal(new[] { "ab", "c", "def" }, got);

        // 0xFFFFFFFF read as a signed length is -1. It is logged, and the valid frame after it in
        // the same call is dropped too, so 0 comes back.
        var bad = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0, 0, 0, 1, (byte)'x' };
        Assert.Equal(0, rb.AppendData(ref bad, 9));
        Assert.True(env.Logged("Invalid package length:-1"));
        var good = new byte[] { 0, 0, 0, 1, (byte)'g' };
        // After the bad length, the buffer parses the next frame normally.
        Assert.Equal(1, rb.AppendData(ref good, 5));
        Host.Step();
        Assert.Equal("g", got.Last());
    }

    /// <summary>
    /// Binds port 0 to get a free loopback port from the system, then releases it so the caller can
    /// bind it.
    /// </summary>
    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>HTTP on 127.0.0.1: HEAD gives Content-Length, GET honours "Range: bytes=from-[to]" with 206 (or answers getStatus with the body "error"); logs "METHOD path range".</summary>
    static HttpListener Serve(Dictionary<string, byte[]> files, out string url, ConcurrentQueue<string> log = null, Task gate = null, int getStatus = 0)
    {
        var l = new HttpListener();
        url = "http://127.0.0.1:" + FreePort() + "/";
        l.Prefixes.Add(url);
        l.Start();
        // Accept loop: each request runs on its own task, so a gated request does not block
        // accepting the next. GetContextAsync throws once the listener stops, which ends the loop.
        Task.Run(async () =>
        {
            while (l.IsListening)
            {
                HttpListenerContext c;
                try { c = await l.GetContextAsync(); } catch (Exception) { return; }
                _ = Task.Run(async () =>
                {
                    var q = c.Request;
                    var r = c.Response;
                    // Logged before the gate, so the log shows requests as they arrive; a missing
                    // Range header leaves a trailing space.
                    log?.Enqueue(q.HttpMethod + " " + q.Url.AbsolutePath + " " + q.Headers["Range"]);
                    if (gate != null) await gate;
                    if (!files.TryGetValue(q.Url.AbsolutePath, out var body)) { r.StatusCode = 404; r.Close(); return; }
                    // Only GET gets the failure status, so HEAD still reports the size.
                    if (getStatus != 0 && q.HttpMethod == "GET") { r.StatusCode = getStatus; r.Close(Encoding.ASCII.GetBytes("error"), false); return; }
                    long from = 0, to = body.Length - 1;
                    // Substring(6) drops "bytes=". An empty end means up to the last byte, and a
                    // larger end is clamped: 0-200000 on a 200000-byte body serves bytes 0 to
                    // 199999.
                    var range = q.Headers["Range"]?.Substring(6).Split('-');
                    if (range != null)
                    {
                        from = long.Parse(range[0]);
                        if (range[1] != "") to = Math.Min(to, long.Parse(range[1]));
                        r.StatusCode = 206;
                        r.AddHeader("Content-Range", "bytes " + from + "-" + to + "/" + body.Length);
                    }
                    // The length is set for HEAD too, giving the size without a body; write errors
                    // from a client that has gone away are ignored.
                    r.ContentLength64 = to - from + 1;
                    try { if (q.HttpMethod != "HEAD") r.OutputStream.Write(body, (int)from, (int)(to - from + 1)); r.Close(); } catch (Exception) { }
                });
            }
        });
        return l;
    }
}
