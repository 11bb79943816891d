/*
 * Chooses the address string and socket address family for a server. GetIpType starts from the
 * given IP with IPv4 and asks GetIPv6 for an "address&&type" string. It switches to that address
 * with IPv6 only when the part after "&&" is exactly "ipv6". If an exception occurs, it is logged
 * and the IPv4 defaults are kept.
 */
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System;

namespace LuaFramework
{
    public class CompatibilityIP
    {
        [DllImport("__Internal")]
        private static extern string getIPv6(string host, string port);

        private static string GetIPv6(string host, string port)
        {
            // Tags the host as "ipv4", so GetIpType keeps its defaults whatever the input.
            return host + "&&ipv4";
        }

        public static void GetIpType(string serverIp, string serverPort, out string newServerIp, out AddressFamily newServerAddressFamily)
        {
            newServerAddressFamily = AddressFamily.InterNetwork;
            newServerIp = serverIp;
            try
            {
                string tmpIp = GetIPv6(serverIp, serverPort);
                if (string.IsNullOrEmpty(tmpIp) == false)
                {
                    string[] strArr1 = Regex.Split(tmpIp, "&&");
                    if (strArr1.Length >= 2)
                    {
                        string checkType = strArr1[1];
                        if (checkType == "ipv6")
                        {
                            newServerIp = strArr1[0];
                            newServerAddressFamily = AddressFamily.InterNetworkV6;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
            }
        }
    }
}
