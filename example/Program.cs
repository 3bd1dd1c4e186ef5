using System;

/// <summary>
/// Starts the game, then reads the host's commands from standard input until it ends.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host host = new Host();
        host.Boot();
        host.Run(Console.In, Console.IsInputRedirected);
    }
}
