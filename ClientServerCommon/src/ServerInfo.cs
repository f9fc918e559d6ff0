/*
 * Parses a single space-separated line into a server address, main port and file request port.
 */
namespace ClientServerCommon
{
    public class ServerInfo
    {
        public string ServerIp;
        public int Port;
        public int FileRequestPort;

        public static ServerInfo Parse(string str)
        {
            var split = str.Trim().Split(' ');

            return new ServerInfo
            {
                ServerIp = split[0],
                Port = System.Convert.ToInt32( split[1] ),
                FileRequestPort = System.Convert.ToInt32( split[2] )
            };
        }
    }
}
