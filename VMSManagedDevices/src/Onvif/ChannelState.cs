/*
 * Stores a channel's data and state hashes, request options, network settings and result as JSON
 * through ConfigSerializer.Default. Serialize writes the five parts as named entries of a
 * dictionary, and Deserialize reads each one back by the same name.
 */
using System.Collections.Generic;
using VMSManagedDevices.Serialization;

namespace VMSManagedDevices.Onvif
{
	internal class ChannelState
	{
		public string DataHash
		{
			get;
			set;
		}

		public NetworkConfig Network
		{
			get;
			set;
		}

		public ChannelStateRequestOptions Options
		{
			get;
			set;
		}

		public ChannelStateResult Result
		{
			get;
			set;
		}

		public string StateHash
		{
			get;
			set;
		}

		public static ChannelState Deserialize(string json)
		{
			// Blank or whitespace-only input gives null, not an empty state.
			if (string.IsNullOrWhiteSpace(json))
			{
				return null;
			}

			try
			{
				return new ChannelState
				{
					DataHash = ConfigSerializer.Default.GetElement<string>(json, "DataHash"),
					Options = ConfigSerializer.Default.GetElement<ChannelStateRequestOptions>(json, "Options"),
					StateHash = ConfigSerializer.Default.GetElement<string>(json, "StateHash"),
					Network = ConfigSerializer.Default.GetElement<NetworkConfig>(json, "Network"),
					Result = ConfigSerializer.Default.GetElement<ChannelStateResult>(json, "Result")
				};
			}
			catch
			{
				// A failure reading any single element makes the whole result null, so callers
				// never receive a partly filled state.
				return null;
			}
		}

		public static string Serialize(ChannelState channelState)
		{
			// These keys must stay identical to the element names that Deserialize reads, or the
			// values are lost when the state is reloaded.
			var dictionary = new Dictionary<string, object>
			{
				["DataHash"] = channelState.DataHash,
				["Options"] = channelState.Options,
				["StateHash"] = channelState.StateHash,
				["Network"] = channelState.Network,
				["Result"] = channelState.Result
			};

			return ConfigSerializer.Default.Serialize(dictionary);
		}
	}
}
