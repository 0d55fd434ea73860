/*
 * Serves fixed JSON over HTTP on a background thread for the tests. The constructor picks a port
 * and starts the listener and the serving thread, and Dispose closes the listener. Tests may
 * change Files at any time, and each later request sees the change. The default Files describe
 * tournament 7, its preset and plugin version 1.2.0.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RoguebookTournamentRedirect.Tests
{
    // A tournament server on a free local port, answering its Files by path and 404 otherwise.
    public sealed class TestServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        public TestServer()
        {
            // Port 0 lets the OS choose a free port, which is released again so HttpListener can
            // bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            // The thread is a background one, so while it waits in GetContext it does not keep the
            // test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; }

        public Dictionary<string, string> Files { get; } = new Dictionary<string, string>
        {
            ["/api/tournaments/current"] = "{\"id\": 7, \"name\": \"Winter Cup\", \"runStatus\": \"InProgress\"}",
            ["/api/tournaments/7/epilogue-challenges"] = "{\"preset\": \"winter-e4\", \"pageGainMultiplier\": 16.4, \"challengeIds\": [1, 2, 8, 11]}",
            ["/plugin/latest"] = "{\"pluginVersion\": \"1.2.0\", \"downloadUrl\": \"https://example.org/update.zip\"}"
        };

        private void Serve()
        {
            try
            {
                while (true)
                {
                    var context = _listener.GetContext();
                    // Requests are matched on the path alone, without the query string.
                    var found = Files.TryGetValue(context.Request.Url.AbsolutePath, out var body);
                    var bytes = Encoding.UTF8.GetBytes(found ? body : "not found");
                    context.Response.StatusCode = found ? 200 : 404;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }
            catch (HttpListenerException)
            {
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
