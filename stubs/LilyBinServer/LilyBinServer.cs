// Stands in for the LilyBin engraving service: a small HTTP server on 127.0.0.1 that runs Debian's
// lilypond. POST (any path) {"code", "id", "version"} engraves the code and answers
// {"stdout", "stderr", "id", "files": {"pdf", "midi"}}; GET of <any prefix><id>.pdf or <id>.midi
// answers that file. Usage: LilyBinServer <port> [folder]
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;

public static class LilyBinServer
{
    static readonly Regex Id = new Regex("^[A-Za-z0-9]+$");
    static readonly Regex ScoreFile = new Regex("^[A-Za-z0-9]+\\.(pdf|midi)$");

    public static void Main(string[] args)
    {
        string folder = args.Length > 1 ? args[1] : Directory.CreateTempSubdirectory("lilybin").FullName;
        HttpListener listener = Start(int.Parse(args[0]), folder);
        Console.WriteLine("LilyBin stand-in on http://127.0.0.1:" + args[0] + "/, files in " + folder);
        Serve(listener, folder);
    }

    public static HttpListener Start(int port, string folder)
    {
        Directory.CreateDirectory(folder);
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        return listener;
    }

    /// <summary>Answers one request after another until the listener is stopped.</summary>
    public static void Serve(HttpListener listener, string folder)
    {
        try
        {
            while (true)
                Answer(listener.GetContext(), folder);
        }
        catch (Exception) when (!listener.IsListening)
        {
        }
    }

    static void Answer(HttpListenerContext context, string folder)
    {
        using HttpListenerResponse response = context.Response;
        if (context.Request.HttpMethod == "POST")
        {
            JsonElement score = JsonDocument.Parse(new StreamReader(context.Request.InputStream).ReadToEnd()).RootElement;
            string id = score.TryGetProperty("id", out JsonElement given) && given.ValueKind == JsonValueKind.String && Id.IsMatch(given.GetString())
                ? given.GetString() : NewId();
            string stem = Path.Combine(folder, id);
            foreach (string old in Directory.GetFiles(folder, id + ".*"))
                File.Delete(old);
            File.WriteAllText(stem + ".ly", score.GetProperty("code").GetString());

            Process lilypond = Process.Start(new ProcessStartInfo("lilypond", new[] { "-o", stem, stem + ".ly" })
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            var stdout = lilypond.StandardOutput.ReadToEndAsync();
            var stderr = lilypond.StandardError.ReadToEndAsync();
            if (!lilypond.WaitForExit(50000))
                lilypond.Kill(true);
            lilypond.WaitForExit();

            byte[] body = JsonSerializer.SerializeToUtf8Bytes(new
            {
                stdout = stdout.Result,
                stderr = stderr.Result,
                id,
                files = new { pdf = File.Exists(stem + ".pdf"), midi = File.Exists(stem + ".midi") }
            });
            response.ContentType = "application/json";
            response.OutputStream.Write(body);
            return;
        }

        string name = context.Request.Url.Segments[^1];
        string path = Path.Combine(folder, name);
        if (!ScoreFile.IsMatch(name) || !File.Exists(path))
        {
            response.StatusCode = 404;
            return;
        }
        response.OutputStream.Write(File.ReadAllBytes(path));
    }

    static string NewId()
    {
        const string characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
        char[] id = new char[13];
        for (int i = 0; i < id.Length; i++)
            id[i] = characters[Random.Shared.Next(characters.Length)];
        return new string(id);
    }
}
