/*
 * Finds ONVIF devices on the network with a WS-Discovery probe and reports them to a caller's
 * handler, grouped by host. StartSearch awaits FindAsync, logs each device it found and hands the
 * list to the handler. It then always calls the handler once more with null to mark the end, even
 * after a failure or a cancellation. AbortSearch and every search on an instance share one token
 * source, which is created once per instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Discovery;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Logging;
using NLog;
using Ralsavel.Diagnostics;

namespace VMSManagedDevices.Onvif
{
    public class DeviceOnvifSearch : IDeviceSearch
	{
		static DeviceOnvifSearch()
		{
			// Touching OnvifLogger runs its static constructor, which configures NLog before this
			// class does any work.
			OnvifLogger.Initialize();
		}

		/// <summary>
		/// Where the probe is sent: the WS-Discovery multicast address, unless the environment
		/// variable VMS_ONVIF_DISCOVERY_ADDRESS names another (e.g. soap.udp://127.0.0.1:3702 to
		/// search this machine only).
		/// </summary>
		public static Uri DiscoveryAddress { get; set; } =
			new Uri(Environment.GetEnvironmentVariable("VMS_ONVIF_DISCOVERY_ADDRESS") ?? "soap.udp://239.255.255.250:3702");

		public async void StartSearch(IDeviceSearchEventHandler handler)
		{
			Logger.Default.LogDebug("");

			try
			{
				var foundDevices = await FindAsync(handler, _cancellationTokenSource.Token);

				foreach (var foundDevice in foundDevices)
				{
					Logger.Default.LogInformation($"FoundDevice Host: {foundDevice.Host}, Ports: [{string.Join(",", foundDevice.Ports)}]");
				}

				handler.OnFoundDevices(foundDevices);
			}
			catch (Exception ex)
			{
				Logger.Default.LogWarning(ex);
			}
			finally
			{
				// On success the handler gets two calls, first the list and then null; after an
				// exception it gets only the null call.
				handler.OnFoundDevices(null);
			}
		}

		public void AbortSearch()
		{
			// The token source is never recreated, so once it is cancelled, any later StartSearch
			// on this instance receives an already cancelled token.
			_cancellationTokenSource.Cancel();
		}

		private async Task<List<FoundDevice>> FindAsync(IDeviceSearchEventHandler handler, CancellationToken cancellationToken)
		{
			// Asks for devices that advertise either the ONVIF NetworkVideoTransmitter type or the
			// Device type, and waits up to 8 seconds for replies.
			var findCriteria = new FindCriteria
			{
				ContractTypeNames =
				{
					new XmlQualifiedName("NetworkVideoTransmitter", "http://www.onvif.org/ver10/network/wsdl"),
					new XmlQualifiedName("Device", "http://www.onvif.org/ver10/device/wsdl")
				},
				MaxResults = 10000,
				Duration = TimeSpan.FromSeconds(8)
			};

			var endpoint = new UdpDiscoveryEndpoint(DiscoveryVersion.WSDiscoveryApril2005, DiscoveryAddress);
			var discoveryClient = new DiscoveryClient(endpoint);

			using (discoveryClient)
			{
				var response = await discoveryClient.FindTaskAsync(findCriteria, cancellationToken);

				var uris = new List<Uri>();

				foreach (var endpointDiscoveryMetadata in response.Endpoints)
				{
					foreach (var uri in endpointDiscoveryMetadata.ListenUris)
					{
						// Keeps only IPv4 URIs whose path is the device service path, and drops
						// the unspecified address 0.0.0.0.
						if (uri.HostNameType == UriHostNameType.IPv4
							&& uri.AbsolutePath == "/onvif/device_service"
							&& uri.Host != "0.0.0.0")
						{
							uris.Add(uri);
						}
					}
				}

				var foundDevices = new List<FoundDevice>();
				// URIs that share a host merge into one device. For example, HTTP on port 80 twice
				// and HTTPS on port 443 give Ports [80] and SecurePorts [443]; ports under any
				// other scheme appear in neither list.
				var groups = uris.ToLookup(x => x.Host);

				foreach (var group in groups)
				{
					var foundDevice = new FoundDevice
					{
						Host = group.Key,
						Ports = group.Where(x => x.Scheme == Uri.UriSchemeHttp).Select(x => x.Port).Distinct().ToList(),
						SecurePorts = group.Where(x => x.Scheme == Uri.UriSchemeHttps).Select(x => x.Port).Distinct().ToList()
					};

					foundDevices.Add(foundDevice);
				}

				return foundDevices;
			}
		}

		private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
	}
}
