// Stand-in for the analytics tracker's server: a small HTTP listener on 127.0.0.1 that answers
// every request with 200 and keeps the path and the `data` form field of each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Web;

public sealed class TrackerStandIn : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly List<(string path, string data)> requests = new List<(string, string)>();
    public string Url { get; }

    public TrackerStandIn()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener.Prefixes.Add(Url + "/");
        listener.Start();
        Serve();
    }

    public (string path, string data)[] Requests
    {
        get { lock (requests) return requests.ToArray(); }
    }

    async void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync().ConfigureAwait(false); }
            catch (Exception) { return; }
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            lock (requests) requests.Add((context.Request.Url.AbsolutePath, HttpUtility.ParseQueryString(body)["data"]));
            context.Response.StatusCode = 200;
            context.Response.Close();
        }
    }

    public void Dispose() => listener.Close();
}
