/*
 * Returns the first IPv4 address that DNS lists for this machine's host name, or the string
 * localhost when the entry holds only other address families.
 */
using System.Net;
using System.Net.Sockets;

namespace Dalvovo.Services.Network
{
    public static class NetUtils
    {
        public static string GetLocalIPAddress()
        {
            var host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }

            return "localhost";
        }
    }
}
