using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The LilyBin stand-in on a free local port, with the two settings pointing at it, and the frame loop.</summary>
static class Frames
{
    static readonly Lazy<int> server = new Lazy<int>(() =>
    {
        int port = FreePort();
        string folder = Directory.CreateTempSubdirectory("lilybin").FullName;
        HttpListener listener = LilyBinServer.Start(port, folder);
        Task.Run(() => LilyBinServer.Serve(listener, folder));
        Environment.SetEnvironmentVariable("LILYBIN_GENERATOR_URL", $"http://127.0.0.1:{port}/prepare_preview/stable");
        Environment.SetEnvironmentVariable("LILYBIN_DOWNLOAD_URL", $"http://127.0.0.1:{port}/scores/");
        return port;
    });

    public static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public static void StartServer() => _ = server.Value;

    /// <summary>Runs frames, as the engine does, until done holds; fails after the time-out.</summary>
    public static void Until(Func<bool> done, double seconds = 60)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        while (!done())
        {
            Assert.True(DateTime.UtcNow < end, "timed out");
            Screen.Frame();
            Thread.Sleep(10);
        }
    }
}
