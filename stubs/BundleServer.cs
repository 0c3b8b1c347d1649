// Stand-in for the server that Loader downloads its bundles from: an HttpListener on 127.0.0.1 that
// serves the files of one folder (by default bundles/ beside the program) by their URL path, and
// answers 404 for any other path.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

public class BundleServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly string folder;

    public BundleServer(string folder = null)
    {
        this.folder = folder ?? Path.Combine(AppContext.BaseDirectory, "bundles");
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
        listener.Start();
        Task.Run(Serve);
    }

    public int Port { get; }

    async Task Serve()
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
                return;
            }
            string path = Path.Combine(folder, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'));
            if (File.Exists(path))
            {
                byte[] body = File.ReadAllBytes(path);
                context.Response.ContentLength64 = body.Length;
                await context.Response.OutputStream.WriteAsync(body);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
            context.Response.Close();
        }
    }

    public void Dispose() => listener.Close();
}
