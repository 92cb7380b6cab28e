/*
 * Resolves a host name through DNS to its first address, or null when none come back.
 */
using System.Net;
using System.Net.Sockets;

namespace CRUISE.Net
{
	public class Utility
	{
		public static IPAddress Resolve(string host)
		{
			IPAddress[] ips = Dns.GetHostAddresses(host);
			if (ips == null || ips.Length == 0)
			{
				return null;
			}

			return ips[0];
		}
	}
}
