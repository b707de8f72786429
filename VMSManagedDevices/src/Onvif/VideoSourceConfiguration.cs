/*
 * Holds one video source configuration of a device: its token, the token of the video source it
 * uses, a name, and the profiles built on it. The profile list is created empty in the constructor
 * and cannot be reassigned.
 */
using System.Collections.Generic;
using System.Linq;
using VMSManagedDevices.Serialization.Data;
using DataVideoSourceConfiguration = VMSManagedDevices.Serialization.Data.VideoSourceConfiguration;

namespace VMSManagedDevices.Onvif
{
    internal class VideoSourceConfiguration
	{
	    public VideoSourceConfiguration(string videoSourceConfigurationToken, string videoSourceToken)
	    {
		    ProfileConfigurations = new List<ProfileConfiguration>();
		    Token = videoSourceConfigurationToken;
		    VideoSourceToken = videoSourceToken;
	    }

	    public string Name { get; set; }

	    public List<ProfileConfiguration> ProfileConfigurations { get; }

	    public string VideoSourceToken { get; }

	    public string Token { get; }

	    internal DataVideoSourceConfiguration GetVideoSourceConfiguration()
	    {
		    // Converts every profile with AsProfileConfiguration into a new list; VideoSourceToken
		    // is not carried over.
		    return new DataVideoSourceConfiguration
		    {
			    Name = Name,
			    Token = Token,
			    ProfileConfigurations = ProfileConfigurations.Select(x => x.AsProfileConfiguration()).ToList()
		    };
	    }
    }
}
