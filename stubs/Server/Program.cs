/*
 * Stand-in for the program's web services host: starts StandInServer on 127.0.0.1:<port> with the
 * given data folder and runs until Enter is pressed (or the process is stopped).
 * Usage: mono ZalbeZa.StandInServer.exe <port> <dataFolder>
 */
using System;
using System.Threading;

namespace ZalbeZa.StandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: ZalbeZa.StandInServer.exe <port> <dataFolder>");
                return 2;
            }
            StandInServer server = new StandInServer("http://127.0.0.1:" + args[0] + "/", args[1]);
            server.Start();
            Console.WriteLine("Stand-in server listening on http://127.0.0.1:" + args[0] + "/ (data: " + args[1] + ")");
            // Without a console (started in the background) ReadLine returns null at once, so wait forever then.
            if (Console.In.ReadLine() == null)
            {
                Thread.Sleep(Timeout.Infinite);
            }
            server.Stop();
            return 0;
        }
    }
}
