// Stand-in for the contest's API server (the contest's sign-in and score board): an HttpListener on a loopback port.
// GET /check?type=auth answers 200 for the team or admin token it was started with, else 401; POST /result keeps the body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

public class ContestServer : IDisposable
{
    private readonly HttpListener listener = new HttpListener();
    private readonly string teamId;
    private readonly string teamToken;
    private readonly string adminToken;

    public readonly List<string> results = new List<string>();

    public ContestServer(int port, string teamId, string teamToken, string adminToken) {
        this.teamId = teamId;
        this.teamToken = teamToken;
        this.adminToken = adminToken;
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        listener.BeginGetContext(Serve, null);
    }

    private void Serve(IAsyncResult ar) {
        HttpListenerContext context;
        try {
            context = listener.EndGetContext(ar);
        } catch (Exception) {
            return; // stopped
        }
        listener.BeginGetContext(Serve, null);
        HttpListenerRequest request = context.Request;
        int status = 404;
        if (request.Url.AbsolutePath == "/check" && request.QueryString["type"] == "auth") {
            bool team = request.QueryString["teamId"] == teamId && request.QueryString["teamToken"] == teamToken;
            status = team || request.QueryString["adminToken"] == adminToken ? 200 : 401;
        } else if (request.Url.AbsolutePath == "/result" && request.HttpMethod == "POST") {
            using (StreamReader reader = new StreamReader(request.InputStream)) {
                lock (results) {
                    results.Add(reader.ReadToEnd());
                }
            }
            status = 200;
        }
        context.Response.StatusCode = status;
        context.Response.Close();
    }

    public void Dispose() {
        listener.Close();
    }
}
