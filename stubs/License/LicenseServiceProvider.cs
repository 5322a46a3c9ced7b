// Stand-in for the licence client that the host program normally supplies. It stands in for a
// licence server that grants nothing: every claim is refused.
using System;
using System.Net.NetworkInformation;
using System.Text;
using Agilent.B1500.License.ServiceInterface;

namespace Agilent.B1500.License
{
	/// <summary>
	/// Entry point of the licence service: feature descriptors and the host identity.
	/// </summary>
	public static class LicenseServiceProvider
	{
		/// <summary>
		/// Creates the descriptor of a feature.
		/// </summary>
		/// <param name="name">The name of the feature.</param>
		/// <returns>A new feature descriptor.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
		public static FeatureDescriptor CreateFeatureDescriptor(string name)
		{
			return new FeatureDescriptor(name);
		}

		/// <summary>
		/// Gets the identity of this host that licences are bound to: the physical address of its
		/// first active network interface (hexadecimal), or, without one, the machine name.
		/// </summary>
		/// <returns>The host identity.</returns>
		public static string GetHostId()
		{
			try
			{
				foreach (NetworkInterface each in NetworkInterface.GetAllNetworkInterfaces())
				{
					if (each.NetworkInterfaceType == NetworkInterfaceType.Loopback || each.OperationalStatus != OperationalStatus.Up)
					{
						continue;
					}
					byte[] address = each.GetPhysicalAddress().GetAddressBytes();
					if (address.Length == 0)
					{
						continue;
					}
					StringBuilder sb = new StringBuilder(address.Length * 2);
					foreach (byte b in address)
					{
						sb.Append(b.ToString("x2"));
					}
					return sb.ToString();
				}
			}
			catch (NetworkInformationException)
			{
				// The interfaces cannot be listed; the machine name identifies the host instead.
			}
			return Environment.MachineName;
		}
	}
}
