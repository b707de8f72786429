/*
 * Wraps three ONVIF services (imaging, PTZ and the analytics rule engine) as typed clients over
 * the generic OnvifServiceClient base. Each operation hands the inherited Call the caller's
 * Context and a lambda that runs against the service port. Every service has an interface, an
 * abstract class holding all its behaviour, and two concrete subclasses that add nothing but a
 * constructor, so the 10 and 20 variants differ only in type and in the endpoint they are built
 * with. Auto-focus get and set are built on the full imaging-settings calls rather than on port
 * operations of their own. GetNode is the one method that turns an ONVIF fault into a null result
 * instead of passing it on.
 */
using System.Collections.Generic;
using Wcf.MessageContracts.Onvif;

namespace VMSManagedDevices.Onvif.Clients
{
    /// <summary>
    /// Callers depend on this interface, not on the concrete classes; every member ends with the
    /// Context that is passed unchanged to Call.
    /// </summary>
    internal interface IImagingClient
    {
        ImagingOptions20 GetOptions(string videoSourceToken, Context context);

        ImagingSettings20 GetImagingSettings(string videoSourceToken, Context context);

        void SetImagingSettings(string videoSourceToken, ImagingSettings20 imagingSettings, bool forcePersistence, Context context);

        AutoFocusMode? GetAutoFocusMode(string videoSourceToken, Context context);

        void SetAutoFocusMode(string videoSourceToken, AutoFocusMode autoFocusMode, Context context);

        MoveOptions20 GetMoveOptions(string videoSourceToken, Context context);

        void Move(string videoSourceToken, FocusMove focusMove, Context context);

        void Stop(string videoSourceToken, Context context);
    }

    /// <summary>
    /// Both ImagingClient10 and ImagingClient20 inherit every method from here, so a change to this
    /// class applies to both.
    /// </summary>
    internal abstract class ImagingClient : OnvifServiceClient<IImagingPort>, IImagingClient
    {
        /// <summary>
        /// Protected because only the subclasses are instantiated, and they pass their endpoint
        /// straight through to the base.
        /// </summary>
        protected ImagingClient(ClientEndpoint endpoint)
            : base(endpoint)
        {
        }

        public ImagingOptions20 GetOptions(string videoSourceToken, Context context)
        {
            return Call(context, x => x.GetOptions(videoSourceToken));
        }

        public ImagingSettings20 GetImagingSettings(string videoSourceToken, Context context)
        {
            return Call(context, x => x.GetImagingSettings(videoSourceToken));
        }

        public void SetImagingSettings(string videoSourceToken, ImagingSettings20 imagingSettings, bool forcePersistence, Context context)
        {
            Call(context, x => x.SetImagingSettings(videoSourceToken, imagingSettings, forcePersistence));
        }

        public AutoFocusMode? GetAutoFocusMode(string videoSourceToken, Context context)
        {
            // Reads the whole settings object and keeps only the focus mode. The result is null
            // when either the settings or their Focus block come back null, so a null does not
            // distinguish between those two cases.
            return GetImagingSettings(videoSourceToken, context)?.Focus?.AutoFocusMode;
        }

        /// <summary>
        /// Writes the focus mode alone; the device keeps its other imaging settings.
        /// </summary>
        public void SetAutoFocusMode(string videoSourceToken, AutoFocusMode autoFocusMode, Context context)
        {
            // Only Focus.AutoFocusMode is filled in, and every other member of the new settings
            // object is left unset.
            var settings = new ImagingSettings20
            {
                Focus = new FocusConfiguration20 { AutoFocusMode = autoFocusMode }
            };
            // Passes forcePersistence as true, which under ONVIF asks the device to keep the mode
            // across a reboot, whereas direct SetImagingSettings callers choose for themselves.
            SetImagingSettings(videoSourceToken, settings, true, context);
        }

        public MoveOptions20 GetMoveOptions(string videoSourceToken, Context context)
        {
            return Call(context, x => x.GetMoveOptions(videoSourceToken));
        }

        public void Move(string videoSourceToken, FocusMove focusMove, Context context)
        {
            Call(context, x => x.Move(videoSourceToken, focusMove));
        }

        public void Stop(string videoSourceToken, Context context)
        {
            Call(context, x => x.Stop(videoSourceToken));
        }
    }

    /// <summary>
    /// The imaging service at the address GetCapabilities names.
    /// </summary>
    internal class ImagingClient10 : ImagingClient
    {
        public ImagingClient10(ClientEndpoint endpoint)
            : base(endpoint)
        {
        }
    }

    /// <summary>
    /// The imaging service at the address GetServices lists.
    /// </summary>
    internal class ImagingClient20 : ImagingClient
    {
        public ImagingClient20(ClientEndpoint endpoint)
            : base(endpoint)
        {
        }
    }

    internal interface IPtzClient
    {
        void ContinuousMove(string profileToken, PTZSpeed speed, Context context);

        void StopMove(string profileToken, bool panTilt, bool zoom, Context context);

        IList<PTZPreset> GetPresets(string profileToken, Context context);

        void SetPreset(string profileToken, string presetName, string presetToken, Context context);

        void RemovePreset(string profileToken, string presetToken, Context context);

        void GotoPreset(string profileToken, string presetToken, Context context);

        void GotoHomePosition(string profileToken, Context context);

        PTZConfigurationOptions GetPtzConfigurationOptions(string configurationToken, Context context);

        /// <summary>
        /// Null when the device knows no node of that token.
        /// </summary>
        PTZNode GetNode(string nodeToken, Context context);

        PTZNode[] GetNodes(Context context);
    }

    internal abstract class PtzClient : OnvifServiceClient<IPtzPort>, IPtzClient
    {
        protected PtzClient(ClientEndpoint endpoint)
            : base(endpoint)
        {
        }

        public void ContinuousMove(string profileToken, PTZSpeed speed, Context context)
        {
            // Under ONVIF the motion continues at the given speed until a stop, so each
            // ContinuousMove needs a matching StopMove.
            Call(context, x => x.ContinuousMove(profileToken, speed));
        }

        public void StopMove(string profileToken, bool panTilt, bool zoom, Context context)
        {
            // StopMove maps onto the port's Stop operation, and the panTilt and zoom flags pick
            // which of the two motions the device is asked to halt.
            Call(context, x => x.Stop(profileToken, panTilt, zoom));
        }

        public IList<PTZPreset> GetPresets(string profileToken, Context context)
        {
            // The port takes a request object rather than a bare token, and only the response's
            // Preset member is handed back, typed as an IList.
            return Call(context, x => x.GetPresets(new GetPresetsRequest { ProfileToken = profileToken }).Preset);
        }

        public void SetPreset(string profileToken, string presetName, string presetToken, Context context)
        {
            Call(context, x => x.SetPreset(profileToken, presetName, presetToken));
        }

        public void RemovePreset(string profileToken, string presetToken, Context context)
        {
            Call(context, x => x.RemovePreset(profileToken, presetToken));
        }

        public void GotoPreset(string profileToken, string presetToken, Context context)
        {
            Call(context, x => x.GotoPreset(profileToken, presetToken));
        }

        public void GotoHomePosition(string profileToken, Context context)
        {
            Call(context, x => x.GotoHomePosition(profileToken));
        }

        public PTZConfigurationOptions GetPtzConfigurationOptions(string configurationToken, Context context)
        {
            return Call(context, x => x.GetConfigurationOptions(configurationToken));
        }

        public PTZNode GetNode(string nodeToken, Context context)
        {
            // Only an OnvifFaultException is caught here; it is logged at debug level and becomes
            // the documented null, while any other exception from Call still reaches the caller.
            try
            {
                return Call(context, x => x.GetNode(nodeToken));
            }
            catch (OnvifFaultException e)
            {
                Logger.Default.LogDebug(e);
                return null;
            }
        }

        public PTZNode[] GetNodes(Context context)
        {
            // Sends an empty request, so no filter is applied, and returns the response's PTZNode
            // array as it stands.
            return Call(context, x => x.GetNodes(new GetNodesRequest()).PTZNode);
        }
    }

    /// <summary>
    /// The PTZ service at the address GetCapabilities names.
    /// </summary>
    internal class PtzClient10 : PtzClient
    {
        public PtzClient10(ClientEndpoint endpoint)
            : base(endpoint)
        {
        }
    }

    /// <summary>
    /// The PTZ service at the address GetServices lists.
    /// </summary>
    internal class PtzClient20 : PtzClient
    {
        public PtzClient20(ClientEndpoint endpoint)
            : base(endpoint)
        {
        }
    }

    internal interface IRuleEngineClient
    {
        SupportedRules GetSupportedRules(string configurationToken, Context context);
    }

    internal abstract class RuleEngineClient : OnvifServiceClient<IRuleEnginePort>, IRuleEngineClient
    {
        protected RuleEngineClient(ClientEndpoint endpoint)
            : base(endpoint)
        {
        }

        /// <summary>
        /// The token names the analytics configuration whose rule types are being asked about, and
        /// the device's answer is returned as it stands.
        /// </summary>
        public SupportedRules GetSupportedRules(string configurationToken, Context context)
        {
            return Call(context, x => x.GetSupportedRules(configurationToken));
        }
    }

    /// <summary>
    /// The rule engine at the analytics address GetCapabilities names.
    /// </summary>
    internal class RuleEngineClient10 : RuleEngineClient
    {
        public RuleEngineClient10(ClientEndpoint endpoint)
            : base(endpoint)
        {
        }
    }

    /// <summary>
    /// The rule engine at the analytics address GetServices lists.
    /// </summary>
    internal class RuleEngineClient20 : RuleEngineClient
    {
        public RuleEngineClient20(ClientEndpoint endpoint)
            : base(endpoint)
        {
        }
    }
}
