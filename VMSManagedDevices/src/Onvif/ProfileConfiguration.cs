/*
 * Holds one media profile of a device, keyed by a token fixed at construction. It carries the
 * profile's PTZ, video source and video encoder settings, plus the list of encoder options, which
 * starts empty. Normalize passes the encoder configuration and its options to Helpers.Normalize.
 * AsProfileConfiguration copies the name, token, encoder configuration and options into the
 * serialization type, leaving the PTZ settings, the video source and SourceObject behind.
 */
using System.Collections.Generic;
using VMSManagedDevices.Serialization.Data;
using DataProfileConfiguration = VMSManagedDevices.Serialization.Data.ProfileConfiguration;
using OnvifPTZConfiguration = Wcf.MessageContracts.Onvif.PTZConfiguration;
using OnvifVideoSourceConfiguration = Wcf.MessageContracts.Onvif.VideoSourceConfiguration;

namespace VMSManagedDevices.Onvif
{
    internal class ProfileConfiguration
    {
		public ProfileConfiguration(string token)
		{
			Token = token;
		}

		public string Name
		{
			get;
			set;
		}

		public OnvifPTZConfiguration PtzConfiguration
		{
			get;
			set;
		}

		public object SourceObject
		{
			get;
			set;
		}

		public string Token
		{
			get;
		}

		public VideoEncoderConfiguration VideoEncoderConfiguration
		{
			get;
			set;
		}

		public List<VideoEncoderConfigurationOptions> VideoEncoderConfigurationOptions { get; set; } = new List<VideoEncoderConfigurationOptions>();

		public OnvifVideoSourceConfiguration VideoSourceConfiguration
		{
			get;
			set;
		}

		public DataProfileConfiguration AsProfileConfiguration()
		{
			return new DataProfileConfiguration
			{
				Name = Name,
				Token = Token,
				VideoEncoderConfiguration = VideoEncoderConfiguration,
				VideoEncoderConfigurationOptions = VideoEncoderConfigurationOptions
			};
		}

		public void Normalize()
		{
			Helpers.Normalize(VideoEncoderConfiguration, VideoEncoderConfigurationOptions);
		}
    }
}
