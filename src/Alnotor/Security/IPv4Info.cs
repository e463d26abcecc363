/*
 * Classifies hosts, IP strings and URLs as private. An IPv4 address is converted to a 32-bit
 * number and tested against inclusive loopback and private ranges. A host name without a dot
 * counts as private outright; any other name is resolved through DNS and counts if one of its
 * addresses is private. IsPrivateHostName, IsPrivateUri and IsPrivateUrl return false instead of
 * throwing.
 */
using System;
using System.Net;

namespace Alnotor.Security
{
	public class IPv4Info
	{
		private class IPv4Range
		{
			public UInt32 RangeStart;
			public UInt32 RangeEnd;
		}

		static private IPv4Range Rng127 = new IPv4Range() { RangeStart = GetIpNum("127.0.0.0"), RangeEnd = GetIpNum("127.255.255.255") };
		static private IPv4Range Rng192 = new IPv4Range() { RangeStart = GetIpNum("192.168.0.0"), RangeEnd = GetIpNum("192.168.255.255") };
		static private IPv4Range Rng172 = new IPv4Range() { RangeStart = GetIpNum("172.16.0.0"), RangeEnd = GetIpNum("172.31.255.255") };
		static private IPv4Range Rng10 = new IPv4Range() { RangeStart = GetIpNum("10.0.0.0"), RangeEnd = GetIpNum("10.255.255.255") };

		static UInt32 GetIpNum(string ipString)
		{
			byte[] bytes = IPAddress.Parse(ipString).GetAddressBytes();
			return (Convert.ToUInt32(bytes[0]) << 24) +
							 (Convert.ToUInt32(bytes[1]) << 16) +
							 (Convert.ToUInt32(bytes[2]) << 8) +
							 Convert.ToUInt32(bytes[3]);
		}

		private static bool isIn127(string ipString)
		{
			return isIn127(GetIpNum(ipString));
		}
		private static bool isIn127(UInt32 x)
		{
			if (x >= Rng127.RangeStart && x <= Rng127.RangeEnd)
			{
				return true;
			}
			return false;
		}
		private static bool isIn192(string ipString)
		{
			return isIn192(GetIpNum(ipString));
		}
		private static bool isIn192(UInt32 x)
		{
			if (x >= Rng192.RangeStart && x <= Rng192.RangeEnd)
			{
				return true;
			}
			return false;
		}
		private static bool isIn172(string ipString)
		{
			return isIn172(GetIpNum(ipString));
		}
		private static bool isIn172(UInt32 x)
		{
			if (x >= Rng172.RangeStart && x <= Rng172.RangeEnd)
			{
				return true;
			}
			return false;
		}
		private static bool isIn10(string ipString)
		{
			return isIn10(GetIpNum(ipString));
		}
		private static bool isIn10(UInt32 x)
		{
			if (x >= Rng10.RangeStart && x <= Rng10.RangeEnd)
			{
				return true;
			}
			return false;
		}

		static private bool IsPrivateIp(UInt32 ip)
		{
			if (isIn127(ip) || isIn192(ip) || isIn172(ip) || isIn10(ip))
			{
				return true;
			}
			return false;
		}

		public static bool IsPrivateIp(string ipString)
		{
			return IsPrivateIp(GetIpNum(ipString));
		}

		/// <summary>
		/// True for anything IPAddress.Parse accepts, IPv6 included.
		/// </summary>
		public static bool IsIpAddress(string ipString)
		{
			try
			{
				IPAddress.Parse(ipString);
			}
			catch
			{
				return false;
			}

			return true;
		}

		public static bool IsPrivateHostName(string hostName)
		{
			try
			{
				if (!hostName.Contains(".")) // workgroup, intranet, etc.
				{
					return true;
				}

				// One private address among the DNS results is enough; a failed lookup yields
				// false.
				IPHostEntry entry = Dns.GetHostEntry(hostName);
				foreach (IPAddress address in entry.AddressList)
				{
					if (IsPrivateIp(address.ToString()))
					{
						return true;
					}
				}
				return false;
			}
			catch
			{
				return false;
			}
		}

		public static bool IsPrivateUri(Uri uri)
		{
			try
			{
				string host = uri.Host;

				// Names go through the DNS path, and literal IPs go through the range check.
				if (!IsIpAddress(host))
				{
					return IsPrivateHostName(host);
				}
				else
				{
					return IsPrivateIp(host);
				}
			}
			catch
			{
				return false;
			}
		}

		public static bool IsPrivateUrl(string url)
		{
			try
			{
				return IsPrivateUri(new Uri(url));
			}
			catch
			{
				return false;
			}
		}
	}
}
