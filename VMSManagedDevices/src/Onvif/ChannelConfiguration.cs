/*
 * Groups the ONVIF, RTSP, edge and events configuration of one channel. Each part is set once in
 * the constructor and cannot be replaced afterward, though the objects it refers to can still
 * change.
 */
using VMSManagedDevices.Serialization.Data;

namespace VMSManagedDevices.Onvif
{
    internal class ChannelConfiguration
    {
	    public ChannelConfiguration(OnvifConfiguration onvifConfiguration, RtspConfiguration rtspConfiguration, EdgeConfiguration edgeConfiguration, EventsConfiguration messageHandlersConfiguration)
	    {
		    OnvifConfiguration = onvifConfiguration;
		    RtspConfiguration = rtspConfiguration;
		    EdgeConfiguration = edgeConfiguration;
		    // The events part arrives through the fourth constructor parameter,
		    // messageHandlersConfiguration.
		    EventsConfiguration = messageHandlersConfiguration;
	    }

	    public EdgeConfiguration EdgeConfiguration { get; }

	    public OnvifConfiguration OnvifConfiguration { get; }

	    public RtspConfiguration RtspConfiguration { get; }

	    public EventsConfiguration EventsConfiguration { get; }
    }
}
