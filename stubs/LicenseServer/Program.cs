// Runs the refusing licence server stand-in (RefusingLicenseServer) on 127.0.0.1 until Enter is pressed.
// Usage: LicenseServer [port]; the port defaults to the one of the program's setting (ConfigLicenseServer).
using System;

namespace LicenseServer
{
    public static class Program
    {
        public const int DefaultPort = 47010;

        public static void Main(string[] args)
        {
            using (var server = new RefusingLicenseServer(args.Length > 0 ? int.Parse(args[0]) : DefaultPort))
            {
                Console.WriteLine("Refusing licence server on 127.0.0.1:" + server.Port + "; press Enter to stop.");
                Console.ReadLine();
            }
        }
    }
}
