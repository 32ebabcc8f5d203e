using System;

/// <summary>The start: the host runs the game on typed commands from standard input, from its first scene, or
/// from the scene that the argument names (SessionUpgradeTool, the session repair tool).</summary>
public static class Program
{
    public static int Main(string[] args)
    {
        var host = new GameHost(Console.Out);
        host.Start(args.Length > 0 ? args[0] : null);
        host.Run(Console.In);
        return 0;
    }
}
