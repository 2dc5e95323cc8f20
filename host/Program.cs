/*
 * Reads option pairs, builds a GameHost from them and feeds it console lines until the game quits
 * or input ends.
 */
using System;
using System.Globalization;

/// <summary>
/// The start: dotnet run --project host [-- --data DIR] [--screen WxH] [--seed N], then type
/// commands (help lists them).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string data = "data";
        int width = 1080, height = 1920;
        int? seed = null;
        // Options come in name/value pairs, and a lone trailing argument is ignored. An unknown
        // name prints the usage and exits with 2.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--data": data = args[i + 1]; break;
                case "--screen":
                    // "720x1280" gives width 720 and height 1280.
                    string[] size = args[i + 1].Split('x');
                    width = int.Parse(size[0], CultureInfo.InvariantCulture);
                    height = int.Parse(size[1], CultureInfo.InvariantCulture);
                    break;
                case "--seed": seed = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                default:
                    Console.Error.WriteLine("usage: Host [--data DIR] [--screen WxH] [--seed N]");
                    return 2;
            }
        }
        // Disposing the host when Main returns also disposes its server.
        using var host = new GameHost(data, width, height, seed);
        Console.WriteLine("game started; type help for the commands");
        string line;
        // Quit is checked before reading, so after a quit command the loop ends without waiting
        // for another line. A null line means input has ended.
        while (!host.Quit && (line = Console.ReadLine()) != null)
        {
            host.Run(line);
        }
        return 0;
    }
}
