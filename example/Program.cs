// Starts one screen (main, lilybin or midi), reads commands one a line from standard input, and
// runs frames about 60 times a second, as the engine would, until the input ends.
using System;
using System.Collections.Concurrent;
using System.Threading;

public static class Program
{
    public static int Main(string[] args)
    {
        Screen screen = args.Length == 1 ? Screen.Build(args[0]) : null;
        if (screen == null)
        {
            Console.Error.WriteLine("usage: example main|lilybin|midi");
            return 2;
        }

        BlockingCollection<string> lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;)
                lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        DateTime waitUntil = DateTime.MinValue;
        while (!lines.IsCompleted || DateTime.UtcNow < waitUntil)
        {
            if (DateTime.UtcNow >= waitUntil && lines.TryTake(out string line))
            {
                if (line.StartsWith("wait ") && double.TryParse(line.Substring(5), System.Globalization.CultureInfo.InvariantCulture, out double seconds))
                    waitUntil = DateTime.UtcNow.AddSeconds(seconds);
                else
                    screen.Run(line);
            }
            Screen.Frame();
            Thread.Sleep(16);
        }
        return 0;
    }
}
