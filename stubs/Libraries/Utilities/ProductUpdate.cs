/*
 * Stand-in for the CYVETO utilities' product update helper, written from its callers.
 * IsConnectedToInternet checks the machine's real network state: it is true when some network
 * interface other than loopback and tunnels is up and has a unicast address that is not a
 * loopback or link-local one.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace CYVETO.Framework.Utilities
{
	public static class ProductUpdate
	{
		public static bool IsConnectedToInternet()
		{
			NetworkInterface[] interfaces;
			try
			{
				interfaces = NetworkInterface.GetAllNetworkInterfaces();
			}
			catch (NetworkInformationException)
			{
				return false;
			}
			foreach (NetworkInterface networkInterface in interfaces)
			{
				if (networkInterface.OperationalStatus != OperationalStatus.Up)
					continue;
				if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Loopback
					|| networkInterface.NetworkInterfaceType == NetworkInterfaceType.Tunnel)
					continue;
				foreach (UnicastIPAddressInformation unicast in networkInterface.GetIPProperties().UnicastAddresses)
				{
					IPAddress address = unicast.Address;
					if (IPAddress.IsLoopback(address))
						continue;
					if (address.AddressFamily == AddressFamily.InterNetworkV6 && address.IsIPv6LinkLocal)
						continue;
					if (address.AddressFamily == AddressFamily.InterNetwork)
					{
						byte[] bytes = address.GetAddressBytes();
						// 169.254.x.x is a self-assigned address: no network gave it.
						if (bytes[0] == 169 && bytes[1] == 254)
							continue;
					}
					return true;
				}
			}
			return false;
		}
	}
}
