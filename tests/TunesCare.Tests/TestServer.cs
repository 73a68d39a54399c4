/*
 * Starts an HttpListener on a loopback port chosen by FreePort, accepts requests in Serve and
 * hands each one to Answer on the thread pool, so several responses can be in flight at once.
 * Tests register content with Add before requesting it, and use the URL that Add returns. Answer
 * reads the files table and the Gate, BreakOff and NoLength settings as it writes, so a test can
 * change them while a response is under way. Dispose closes the listener, which ends the accept
 * loop.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace TunesCare.Tests
{
    /// <summary>
    /// A small HTTP server on 127.0.0.1 for the download tests: serves fixed text and a file and
    /// honours "Range: bytes=N-"; while Gate is reset it holds back the second half of a file, so
    /// that a download can be paused in the middle; with BreakOff it drops the connection there,
    /// and with NoLength it sends no length.
    /// </summary>
    public sealed class TestServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Keyed by the request path without its leading slash, because that is how Answer looks it
        /// up; Add writes it and request threads read it.
        /// </summary>
        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

        public TestServer()
        {
            Prefix = "http://127.0.0.1:" + FreePort() + "/";
            listener.Prefixes.Add(Prefix);
            listener.Start();
            Task.Run(Serve);
        }

        public string Prefix { get; }

        /// <summary>
        /// Locked while a header is added, because Answer runs on several threads at once.
        /// </summary>
        public List<string> Ranges { get; } = new List<string>();

        /// <summary>
        /// Starts set, so responses run straight through unless a test resets it.
        /// </summary>
        public ManualResetEventSlim Gate { get; } = new ManualResetEventSlim(true);

        public bool BreakOff { get; set; }

        public bool NoLength { get; set; }

        /// <summary>
        /// Binding to port 0 lets the system pick a free loopback port, which is then released for
        /// the caller to use.
        /// </summary>
        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public static byte[] Bytes(int count)
        {
            byte[] data = new byte[count];
            // Seeding with count makes the bytes repeatable for a given size.
            new Random(count).NextBytes(data);
            return data;
        }

        public string Add(string name, byte[] content)
        {
            files[name] = content;
            return Prefix + name;
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // GetContextAsync fails once Dispose closes the listener, and returning here
                    // ends the loop.
                    return;
                }
                // The task is not awaited, so a response held at the Gate does not stop the next
                // request, such as a resumed download, from being accepted.
                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            try
            {
                HttpListenerResponse response = context.Response;
                if (!files.TryGetValue(context.Request.Url.AbsolutePath.TrimStart('/'), out byte[] content))
                {
                    response.StatusCode = (int)HttpStatusCode.NotFound;
                    response.Close();
                    return;
                }
                int from = 0;
                string range = context.Request.Headers["Range"];
                if (range != null)
                {
                    lock (Ranges) Ranges.Add(range);
                    // Only the form bytes=N- is read, so "bytes=1000-" gives from = 1000.
                    from = int.Parse(range.Substring("bytes=".Length).TrimEnd('-'));
                    if (from >= content.Length)
                    {
                        response.StatusCode = (int)HttpStatusCode.RequestedRangeNotSatisfiable;
                        response.Close();
                        return;
                    }
                    response.StatusCode = (int)HttpStatusCode.PartialContent;
                    // With from = 1000 and 120000 bytes, this sends "bytes 1000-119999/120000",
                    // and the length set below is 119000.
                    response.AddHeader("Content-Range", $"bytes {from}-{content.Length - 1}/{content.Length}");
                }
                if (NoLength)
                {
                    response.SendChunked = true;
                }
                else
                {
                    response.ContentLength64 = content.Length - from;
                }
                for (int i = from; i < content.Length; i += 8192)
                {
                    // The halfway check runs once per 8192-byte chunk. For 300000 bytes the chunks
                    // start at 0, 8192 and so on, and the first start at or past 150000 is 155648,
                    // so 155648 bytes go out before the wait. A request resuming at 155648 waits
                    // at once.
                    if (i >= content.Length / 2)
                    {
                        Gate.Wait();
                        if (BreakOff)
                        {
                            response.Abort();
                            return;
                        }
                    }
                    response.OutputStream.Write(content, i, Math.Min(8192, content.Length - i));
                    response.OutputStream.Flush();
                }
                response.Close();
            }
            catch (Exception)
            {
                // The client went away, as a paused download does.
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
