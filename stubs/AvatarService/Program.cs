// Stand-in for the avatar web service: runs AvatarServiceHost on 127.0.0.1 until Enter is pressed.
using System;

namespace AvatarService
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 0;
            using (var host = AvatarServiceHost.Start(port))
            {
                Console.WriteLine("[AvatarService] Listening on " + host.ApiBase);
                Console.ReadLine();
            }
            return 0;
        }
    }
}
