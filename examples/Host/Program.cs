using System;
using System.Collections.Concurrent;
using System.Threading;

/// <summary>
/// this is the start: dotnet run --project examples/Host -- SERVER_URL DATA_FOLDER, then one command a line.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: Host SERVER_URL DATA_FOLDER");
            return 2;
        }

        HostSession session = new HostSession(args[0], args[1], Console.Out);

        // this reads the commands on another thread, so the frames run while none is typed.
        BlockingCollection<string> commands = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                commands.Add(line);
            commands.CompleteAdding();
        });
        reader.IsBackground = true;
        reader.Start();

        while (!session.QuitRequested && !commands.IsCompleted)
        {
            if (commands.TryTake(out string command))
            {
                if (!session.Execute(command))
                    break;
            }
            else
            {
                session.Frame();
            }
        }
        UnityEngine.StubEngine.ClearWorld();
        return 0;
    }
}
