// Stand-in for the autoloader's update server (006): serves a folder until Enter is pressed.
using System;

namespace UpdateServer
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("UpdateServer folder [prefix]   (prefix: http://localhost:8085/AutoloaderService/)");
                return;
            }
            string sPrefix = args.Length > 1 ? args[1] : "http://localhost:8085/AutoloaderService/";
            using (UpdateServerHost oHost = new UpdateServerHost(args[0], sPrefix))
            {
                oHost.Start();
                Console.WriteLine("UpdateServer serves " + args[0] + " at " + sPrefix + "; Enter stops it.");
                Console.ReadLine();
            }
        }
    }
}
