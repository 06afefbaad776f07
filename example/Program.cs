using System;
using System.IO;

// Starts the game as Unity would: the first scene, then frames driven by a command script.
public static class Program
{
    public static int Main(string[] args)
    {
        var options = GameHost.Options.Parse(args);
        using var host = new GameHost(options);
        host.Start();
        TextReader script = options.Script != null ? new StreamReader(options.Script) : Console.In;
        string line;
        while ((line = script.ReadLine()) != null)
            if (!host.Command(line)) break;
        return 0;
    }
}
