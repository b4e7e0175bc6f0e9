using System;

/// <summary>
/// dotnet run --project start [--scene NAME] [--android] [--no-network] [--listing] [--save DIR], then one
/// command a line on standard input until quit, the end of the input or Application.Quit.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        SessionOptions options;
        try
        {
            options = SessionOptions.Parse(args);
        }
        catch (ArgumentException e)
        {
            Console.Error.WriteLine(e.Message);
            return 2;
        }
        Session session = new Session(options, Console.Out);
        bool piped = Console.IsInputRedirected;
        if (!piped) Console.WriteLine(Session.Commands);
        string line;
        while (!session.Ended && (line = Console.ReadLine()) != null)
        {
            if (piped && line.Trim().Length > 0) Console.WriteLine("> " + line.Trim());
            session.Run(line);
        }
        return 0;
    }
}
