// Usage: dotnet run --project example -- battle|menu <input file>   (input syntax: Host.cs)
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.Error.WriteLine("usage: Example battle|menu <input file>");
            return 2;
        }
        Host.Run(args[0], File.ReadLines(args[1]), Console.Out);
        return 0;
    }
}
