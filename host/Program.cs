using System;

/// <summary>The start: the host runs the game on typed commands from standard input.</summary>
public static class Program
{
    public static int Main(string[] args)
    {
        var host = new GameHost(Console.Out);
        host.Start();
        host.Run(Console.In);
        return 0;
    }
}
