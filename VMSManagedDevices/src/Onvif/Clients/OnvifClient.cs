/*
 * Wraps one ONVIF device behind a single facade. It picks, creates and caches the right service
 * client (device, DeviceIO, media, imaging, PTZ, analytics, rule engine, recording and others) and
 * turns its replies into the program's own PTZ, focus, audio, relay and analytics models. Each
 * client is built lazily through GetOrCreateClient, which first runs InitializeConfig to fetch the
 * device clock offset and settle the authentication flags through a separate unauthenticated
 * device client, then shares that ClientConfig with every client it creates. Clients for services
 * other than the device service are located from the device's capabilities and service list, so
 * the device client is created before them. Version 1 or version 2 services are chosen from
 * OnvifClientOptions, falling back to the other version when the preferred client is null, and
 * costly lookups are cached in the caller's Context under CacheId keys.
 */
namespace VMSManagedDevices.Onvif.Clients
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;

    using Logging;

    using Serialization.Data;

    using VMSManagedDevices.Misc;

    using Wcf.MessageContracts.Onvif;

    using ProfileConfiguration = VMSManagedDevices.Onvif.ProfileConfiguration;
    using VideoSourceConfiguration = Wcf.MessageContracts.Onvif.VideoSourceConfiguration;

    internal class OnvifClient
    {
        /// <summary>
        /// Fixed path of the device service; both device clients are built from it directly, while
        /// every other service is located through the device's reported capabilities and services.
        /// </summary>
        private const string DeviceServicePath = "/onvif/device_service";

        /// <summary>
        /// One cached client per client type, filled by GetOrCreateClient and emptied by Reset,
        /// after which clients are rebuilt on their next use.
        /// </summary>
        private readonly ConcurrentDictionary<Type, IClient> _clients = new ConcurrentDictionary<Type, IClient>();
        /// <summary>
        /// Device client with no authentication and a zero time offset; InitializeConfig queries
        /// the device through it because going through the authenticated device client there would
        /// re-enter CreateClient and InitializeConfig before _clientConfig exists.
        /// </summary>
        private readonly DeviceClient10 _unauthenticatedDeviceClient;
        /// <summary>
        /// Guards only the one-time publication of _clientConfig in InitializeConfig.
        /// </summary>
        private readonly object _lock = new object();
        private readonly NetworkConfig _networkConfig;
        private readonly OnvifClientOptions _onvifClientOptions;
        /// <summary>
        /// Shared by every authenticated client; null until the first client is created, then
        /// assigned once and never replaced, though SetTimeOffset changes its offset in place.
        /// Volatile so a config published under _lock is seen by threads that read it without the
        /// lock.
        /// </summary>
        private volatile ClientConfig _clientConfig;

        public OnvifClient(NetworkConfig networkConfig, OnvifClientOptions onvifClientOptions)
        {
            if (networkConfig == null)
            {
                throw new ArgumentNullException(nameof(networkConfig));
            }

            _networkConfig = networkConfig;
            _onvifClientOptions = onvifClientOptions;
            // Built eagerly so the time offset and security capabilities can be queried before any
            // credentials-based configuration exists.
            _unauthenticatedDeviceClient = ClientFactory.Default.CreateClient<DeviceClient10>(
                DeviceServicePath,
                networkConfig,
                new ClientConfig(AuthentificationOptions.None, TimeSpan.Zero));
        }

        public OnvifClientOptions OnvifClientOptions => _onvifClientOptions;

        internal ClientConfig ClientConfig => _clientConfig;

        /// <summary>
        /// Drives focus through the imaging service's continuous focus move: direction is scaled
        /// into the device's continuous focus speed range, while a near-zero direction or a device
        /// without a speed range stops focus instead. Returns silently when the profile has no
        /// video source token or there is no imaging client.
        /// </summary>
        public void RelativeMove(string profileToken, double direction, Context context)
        {
            var profileConfiguration = GetProfileConfiguration(profileToken, context);
            if (profileConfiguration?.VideoSourceConfiguration?.SourceToken == null)
            {
                return;
            }

            var imagingClient = GetImagingClient(context);
            if (imagingClient == null)
            {
                return;
            }

            // speedRange can be null when the device reports no continuous move options; focus is
            // then stopped.
            var speedRange = GetContinuousFocusSpeed(profileConfiguration.VideoSourceConfiguration.SourceToken, context);

            // Directions within 1e-6 of zero count as zero and lead to Stop rather than a
            // zero-speed move.
            if (speedRange != null && Math.Abs(direction) > 1e-6)
            {
                float speed;
                if (speedRange.Min < 0.0)
                {
                    // A range with a negative minimum is treated as signed, so the sign of
                    // direction picks the end of the range: direction 0.5 on -1..1 gives 0.5 × 1 =
                    // 0.5, and direction -0.5 gives 0.5 × -1 = -0.5.
                    speed = direction > 0 ? (float)(direction * speedRange.Max) : (float)(-direction * speedRange.Min);
                }
                else
                {
                    // A non-negative range is mapped linearly up from Min: direction 0.5 on 2..10
                    // gives 0.5 × 8 + 2 = 6, and direction 1 gives 10.
                    speed = (float)(direction * (speedRange.Max - speedRange.Min) + speedRange.Min);
                }

                var relativeFocus = new FocusMove
                {
                    Continuous = new ContinuousFocus
                    {
                        Speed = speed
                    }
                };
                imagingClient.Move(profileConfiguration.VideoSourceConfiguration.SourceToken, relativeFocus, context);
            }
            else
            {
                imagingClient.Stop(profileConfiguration.VideoSourceConfiguration.SourceToken, context);
            }
        }

        /// <summary>
        /// Starts or stops continuous focus on the profile's video source using exactly the same
        /// speed mapping and stop rule as RelativeMove, so a change to one mapping needs the same
        /// change in the other.
        /// </summary>
        public void ContinousFocus(string profileToken, double direction, Context context)
        {
            var profileConfiguration = GetProfileConfiguration(profileToken, context);
            if (profileConfiguration?.VideoSourceConfiguration?.SourceToken == null)
            {
                return;
            }

            var imagingClient = GetImagingClient(context);
            if (imagingClient == null)
            {
                return;
            }

            var speedRange = GetContinuousFocusSpeed(profileConfiguration.VideoSourceConfiguration.SourceToken, context);

            if (speedRange != null && Math.Abs(direction) > 1e-6)
            {
                float speed;
                if (speedRange.Min < 0.0)
                {
                    // Signed range: the direction's sign selects Max or Min, for example -1 on
                    // -3..3 gives 1 × -3 = -3.
                    speed = direction > 0 ? (float)(direction * speedRange.Max) : (float)(-direction * speedRange.Min);
                }
                else
                {
                    // Unsigned range: linear from Min, for example 0.25 on 0..4 gives 0.25 × 4 + 0
                    // = 1.
                    speed = (float)(direction * (speedRange.Max - speedRange.Min) + speedRange.Min);
                }

                var relativeFocus = new FocusMove
                {
                    Continuous = new ContinuousFocus
                    {
                        Speed = speed
                    }
                };
                imagingClient.Move(profileConfiguration.VideoSourceConfiguration.SourceToken, relativeFocus, context);
            }
            else
            {
                imagingClient.Stop(profileConfiguration.VideoSourceConfiguration.SourceToken, context);
            }
        }

        /// <summary>
        /// Sends a PTZ continuous move carrying only the axes that PtzSpeed marks as specified; a
        /// missing PTZ client or an empty speed sends nothing.
        /// </summary>
        public void ContinuousMove(string profileToken, PtzSpeed ptzSpeed, Context context)
        {
            var ptzClient = GetPtzClient(context);
            if (ptzClient == null)
            {
                return;
            }

            // An empty speed is ignored rather than sent, so it cannot be used to halt motion;
            // StopMove does that.
            if (ptzSpeed.IsEmpty)
            {
                return;
            }

            var ptzOnvifSpeed = new PTZSpeed();
            // Pan and tilt travel together as one 2D vector, so when only one of them is specified
            // the other axis's stored value is sent as well.
            if (ptzSpeed.IsPanSpecified || ptzSpeed.IsTiltSpecified)
            {
                ptzOnvifSpeed.PanTilt = new Vector2D
                {
                    x = (float)ptzSpeed.Pan,
                    y = (float)ptzSpeed.Tilt
                };
            }

            // Zoom stays null when unspecified, so no zoom velocity is sent.
            if (ptzSpeed.IsZoomSpecified)
            {
                ptzOnvifSpeed.Zoom = new Vector1D
                {
                    x = (float)ptzSpeed.Zoom
                };
            }

            ptzClient.ContinuousMove(profileToken, ptzOnvifSpeed, context);
        }

        public AudioDecoderConfiguration[] GetAudioDecoderConfigurations(Context context)
        {
            return GetMediaClient(context)?.GetAudioDecoderConfigurations(context);
        }

        /// <summary>
        /// Reports audio output support when the media service lists at least one audio decoder
        /// configuration, otherwise when the output configuration options offer at least one output
        /// token; a null at either step counts as none.
        /// </summary>
        public bool CheckAudioOutputs(Context context)
        {
            var audioDecoderConfigurations = GetAudioDecoderConfigurations(context);
            var result = audioDecoderConfigurations?.Any() == true;
            if (!result)
            {
                var audioOutputConfigurationOptions = GetAudioOutputConfigurationOptions(context);
                result = audioOutputConfigurationOptions?.OutputTokensAvailable?.Any() == true;
            }

            return result;
        }

        public AudioOutputConfigurationOptions GetAudioOutputConfigurationOptions(Context context)
        {
            // Version 1 and Version 2 each select one media client; any other mode asks version 1
            // first and uses version 2 only when the version 1 client or its answer is null.
            switch (_onvifClientOptions.MediaService)
            {
                case MediaServiceMode.Version1:
                    {
                        return GetMediaClient10(context)?.GetAudioOutputConfigurationOptions(context);
                    }

                case MediaServiceMode.Version2:
                    {
                        return GetMediaClient20(context)?.GetAudioOutputConfigurationOptions(context);
                    }

                default:
                    {
                        return GetMediaClient10(context)?.GetAudioOutputConfigurationOptions(context) ??
                        GetMediaClient20(context)?.GetAudioOutputConfigurationOptions(context);
                    }
            }
        }

        /// <summary>
        /// DeviceIO is asked first unless PreferVersion1Services is set, in which case media
        /// version 1 goes first; the other source is used only when the first yields null, so an
        /// empty array stops the fallback. Both clients are obtained up front, so both get created
        /// and cached even when only one is queried.
        /// </summary>
        public string[] GetAudioOutputs(Context context)
        {
            var deviceIOClient = GetDeviceIOClient(context);
            var mediaClient = GetMediaClient10(context);

            string[] result;
            if (!_onvifClientOptions.PreferVersion1Services)
            {
                result = deviceIOClient?.GetAudioOutputs(context);
                if (result == null)
                {
                    if (mediaClient == null)
                    {
                        return null;
                    }

                    var audioOutputs = mediaClient.GetAudioOutputs(context);
                    // Media version 1 returns output objects, so only their tokens are kept,
                    // matching the shape of the DeviceIO result.
                    return audioOutputs?.Select(x => x.token).ToArray();
                }
            }
            else
            {
                result = mediaClient?.GetAudioOutputs(context)?.Select(x => x.token).ToArray();
                if (result == null)
                {
                    if (deviceIOClient == null)
                    {
                        return null;
                    }

                    result = deviceIOClient.GetAudioOutputs(context);
                }
            }

            return result;
        }

        public AudioOutputConfiguration[] GetAudioOutputConfigurations(Context context)
        {
            return GetMediaClient(context)?.GetAudioOutputConfigurations(context);
        }

        /// <summary>
        /// Same source order and null-only fallback as GetAudioOutputs, applied to audio source
        /// tokens.
        /// </summary>
        public string[] GetAudioSources(Context context)
        {
            var deviceIOClient = GetDeviceIOClient(context);
            var mediaClient = GetMediaClient10(context);

            string[] result;
            if (!_onvifClientOptions.PreferVersion1Services)
            {
                result = deviceIOClient?.GetAudioSources(context);
                if (result == null)
                {
                    if (mediaClient == null)
                    {
                        return null;
                    }

                    var audioSources = mediaClient.GetAudioSources(context);
                    return audioSources?.Select(x => x.token).ToArray();
                }
            }
            else
            {
                result = mediaClient?.GetAudioSources(context)?.Select(x => x.token).ToArray();
                if (result == null)
                {
                    if (deviceIOClient == null)
                    {
                        return null;
                    }

                    result = deviceIOClient.GetAudioSources(context);
                }
            }

            return result;
        }

        internal DeviceConfiguration GetConfiguration(Context context)
        {
            return GetMediaClient(context)?.GetConfiguration(context);
        }

        public VideoSourceConfiguration GetVideoSourceConfiguration(string videoSourceToken, Context context)
        {
            return GetMediaClient(context)?.GetVideoSourceConfiguration(videoSourceToken, context);
        }

        /// <summary>
        /// Stored in the Context under a key that includes the profile token, so each profile gets
        /// its own entry and the resolution work is done through GetContinousPtzSpeedInternal.
        /// </summary>
        public PtzSpeed GetContinousPtzSpeed(string profileToken, Context context)
        {
            return context.GetOrCreate(
                CacheId.GetContinousPtzSpeed(profileToken),
                c => GetContinousPtzSpeedInternal(profileToken, c));
        }

        /// <summary>
        /// Uses the authenticated device client, so the first call here runs InitializeConfig.
        /// </summary>
        public Capabilities9 GetDeviceCapabilities(Context context)
        {
            return GetDeviceClient(context).GetCapabilities(context);
        }

        public DeviceInformation GetDeviceInformation(Context context)
        {
            return GetDeviceClient(context).GetDeviceInformation(context);
        }

        /// <summary>
        /// Goes through the unauthenticated client, so it works before credentials are settled;
        /// InitializeConfig relies on it to choose the authentication mode.
        /// </summary>
        public DeviceServiceCapabilities GetDeviceServiceCapabilities(Context context)
        {
            return GetUnauthenticatedDeviceClient().GetServiceCapabilities(context);
        }

        public TimeSpan? GetDeviceTimeDifference(Context context)
        {
            return GetUnauthenticatedDeviceClient().GetDeviceTimeDifference(context);
        }

        /// <summary>
        /// Also unauthenticated; InitializeConfig calls this overload with the context's
        /// cancellation token before any other client exists.
        /// </summary>
        public TimeSpan? GetDeviceTimeOffset(System.Threading.CancellationToken cancellationToken)
        {
            return GetUnauthenticatedDeviceClient().GetDeviceTimeOffset(cancellationToken);
        }

        /// <summary>
        /// Zero when there is no DeviceIO client, no capabilities reply or no reported input count.
        /// </summary>
        public int GetDigitalInputCount(Context context)
        {
            var capabilities = GetDeviceIOClient(context)?.GetServiceCapabilities(context);

            return capabilities?.DigitalInputs ?? 0;
        }

        public DigitalInput[] GetDigitalInputs(Context context)
        {
            return GetDeviceIOClient(context)?.GetDigitalInputs(context);
        }

        /// <summary>
        /// Cached in the Context under one fixed key, so callers sharing a context see the same
        /// list or null.
        /// </summary>
        public List<DigitalOutput> GetDigitalOutputs(Context context)
        {
            return context.GetOrCreate(CacheId.GetDigitalOutputs(), GetDigitalOutputsInternal);
        }

        /// <summary>
        /// Null when there is no imaging client or the device returns no options; otherwise the
        /// reply is converted to the program's own options model.
        /// </summary>
        public VMSManagedDevices.Serialization.Data.ImagingConfigurationOptions GetImagingOptions(string videoSourceToken, Context context)
        {
            var client = GetImagingClient(context);
            if (client == null)
            {
                return null;
            }

            var options = client.GetOptions(videoSourceToken, context);
            if (options == null)
            {
                return null;
            }

            return options.ToImagingOptions();
        }

        public VMSManagedDevices.Serialization.Data.ImagingConfiguration GetImagingSettings(string videoSourceToken, Context context)
        {
            var client = GetImagingClient(context);
            if (client == null)
            {
                return null;
            }

            var imagingSettings20 = client.GetImagingSettings(videoSourceToken, context);
            if (imagingSettings20 == null)
            {
                return null;
            }

            return imagingSettings20.ToImagingSettings();
        }

        public bool GetIsAudioEncoderConfigurationCompatible(string profileToken, Context context)
        {
            var mediaClient = GetMediaClient(context);
            return mediaClient?.GetIsAudioEncoderConfigurationCompatible(profileToken, context) ?? false;
        }

        public NetworkProtocol[] GetNetworkProtocols(Context context)
        {
            return GetDeviceClient(context)?.GetNetworkProtocols(context);
        }

        /// <summary>
        /// Returns the cached client for T or builds one with CreateClient using the first caller's
        /// context, and later callers with other contexts reuse it. Building may first run
        /// InitializeConfig and, for types other than DeviceClient10, query capabilities and
        /// services through the device client.
        /// </summary>
        public T GetOrCreateClient<T>(Context context) where T : IClient
        {
            return (T)_clients.TryGetOrAdd(typeof(T), x => CreateClient<T>(context));
        }

        public IList<PTZPreset> GetPresets(string profileToken, Context context)
        {
            var ptzClient = GetPtzClient(context);
            return ptzClient?.GetPresets(profileToken, context);
        }

        /// <summary>
        /// Virtual so the profile lookup can be replaced; the focus and PTZ methods here read
        /// profiles through it.
        /// </summary>
        public virtual ProfileConfiguration GetProfileConfiguration(string profileToken, Context context)
        {
            var mediaClient = GetMediaClient(context);

            return mediaClient?.GetProfileConfiguration(profileToken, context);
        }

        /// <summary>
        /// Builds a flag set from the profile's PTZ configuration, the resolved continuous speed,
        /// the focus speed range and the PTZ node. Returns None without Initiated when there is no
        /// PTZ client or the profile has no PTZ configuration; otherwise Initiated is always added,
        /// marking that detection ran.
        /// </summary>
        public PtzCapabilityFlag GetPtzCapabilities(string profileToken, Context context)
        {
            var ptzClient = GetPtzClient(context);
            if (ptzClient == null)
            {
                return PtzCapabilityFlag.None;
            }

            var profileConfiguration = GetProfileConfiguration(profileToken, context);
            var ptzConfiguration = profileConfiguration?.PtzConfiguration;
            if (ptzConfiguration == null)
            {
                return PtzCapabilityFlag.None;
            }

            // Options are fetched only for a non-blank configuration token, and the node is
            // resolved eagerly here, unlike GetContinousPtzSpeedInternal, which looks it up only
            // when the speed still has gaps.
            var ptzOptions = string.IsNullOrWhiteSpace(ptzConfiguration.token) ? null : ptzClient.GetPtzConfigurationOptions(ptzConfiguration.token, context);
            var ptzNode = ResolvePtzNode(ptzClient, ptzConfiguration.NodeToken, context);

            var capabilities = PtzCapabilityFlag.None;

            // A positive default speed on an axis counts as support for it; zero, negative or
            // missing values leave the flag to the later checks.
            if (ptzConfiguration.DefaultPTZSpeed?.PanTilt?.x > 0)
            {
                capabilities |= PtzCapabilityFlag.Pan;
            }

            if (ptzConfiguration.DefaultPTZSpeed?.PanTilt?.y > 0)
            {
                capabilities |= PtzCapabilityFlag.Tilt;
            }

            if (ptzConfiguration.DefaultPTZSpeed?.Zoom?.x > 0)
            {
                capabilities |= PtzCapabilityFlag.Zoom;
            }

            // Any configured pan/tilt or zoom limit range also counts as support, whatever its
            // values.
            if (ptzConfiguration.PanTiltLimits?.Range?.XRange != null)
            {
                capabilities |= PtzCapabilityFlag.Pan;
            }

            if (ptzConfiguration.PanTiltLimits?.Range?.YRange != null)
            {
                capabilities |= PtzCapabilityFlag.Tilt;
            }

            if (ptzConfiguration.ZoomLimits?.Range?.XRange != null)
            {
                capabilities |= PtzCapabilityFlag.Zoom;
            }

            // Axes with a resolvable continuous speed count as supported; the fallback spaces come
            // from the node resolved above.
            PtzSpeed ptzSpeed = ResolveContinuousPtzSpeed(
                ptzConfiguration,
                ptzOptions?.Spaces,
                () => ptzNode?.SupportedPTZSpaces);
            if (ptzSpeed.IsPanSpecified)
            {
                capabilities |= PtzCapabilityFlag.Pan;
            }

            if (ptzSpeed.IsTiltSpecified)
            {
                capabilities |= PtzCapabilityFlag.Tilt;
            }

            if (ptzSpeed.IsZoomSpecified)
            {
                capabilities |= PtzCapabilityFlag.Zoom;
            }

            var videoSourceToken = profileConfiguration.VideoSourceConfiguration?.SourceToken;
            if (!string.IsNullOrWhiteSpace(videoSourceToken))
            {
                // Autofocus is flagged only when the continuous focus speed range has a nonzero
                // width: 0..1 qualifies, while 0.5..0.5 does not.
                var range = GetContinuousFocusSpeed(videoSourceToken, context);
                if (range != null && Math.Abs(range.Min - range.Max) > 1e-6)
                {
                    capabilities |= PtzCapabilityFlag.Autofocus;
                }
            }

            // AbsolutePanSupported is set whenever pan or tilt was detected by any of the checks
            // above.
            if (capabilities.HasFlag(PtzCapabilityFlag.Pan))
            {
                capabilities |= PtzCapabilityFlag.AbsolutePanSupported;
            }

            if (capabilities.HasFlag(PtzCapabilityFlag.Tilt))
            {
                capabilities |= PtzCapabilityFlag.AbsolutePanSupported;
            }

            if (ptzNode != null)
            {
                // A node reporting any nonzero preset capacity gets all three preset flags.
                if (ptzNode.MaximumNumberOfPresets != 0)
                {
                    capabilities |= PtzCapabilityFlag.SetPresetSupported;
                    capabilities |= PtzCapabilityFlag.GotoPresetSupported;
                    capabilities |= PtzCapabilityFlag.Presets;
                }

                // Relative move is flagged only when the node lists the field-of-view translation
                // space among its relative pan/tilt spaces, with the URI matched
                // case-insensitively.
                if (ptzNode.SupportedPTZSpaces?.RelativePanTiltTranslationSpace?.Any(x => string.Equals(x.URI, "http://www.onvif.org/ver10/tptz/PanTiltSpaces/TranslationSpaceFov", StringComparison.OrdinalIgnoreCase)) == true)
                {
                    capabilities |= PtzCapabilityFlag.RelativeMoveSupportedBasedOnFov;
                }

                if (ptzNode.HomeSupported)
                {
                    capabilities |= PtzCapabilityFlag.GotoHomeSupported;
                }
            }

            capabilities |= PtzCapabilityFlag.Initiated;

            return capabilities;
        }

        public PTZConfigurationOptions GetPtzConfigurationOptions(string configurationToken, Context context)
        {
            var ptzClient = GetPtzClient(context);
            return ptzClient?.GetPtzConfigurationOptions(configurationToken, context);
        }

        /// <summary>
        /// Null only when there is no media client; a null URI from the device still yields an
        /// RtspConfig, so callers need to check StreamUri.
        /// </summary>
        public RtspConfig GetRtspUrl(string profileToken, RtspStreamType rtspStreamType, Context context)
        {
            var mediaClient = GetMediaClient(context);
            if (mediaClient == null)
            {
                return null;
            }

            string uri = mediaClient.GetRtspUrl(profileToken, rtspStreamType, context);
            return new RtspConfig
            {
                StreamUri = uri,
                RtspStreamType = rtspStreamType
            };
        }

        public Service[] GetServices(Context context)
        {
            return GetDeviceClient(context).GetServices(context);
        }

        /// <summary>
        /// Zero until InitializeConfig has published a config.
        /// </summary>
        public TimeSpan GetTimeOffset() => _clientConfig?.TimeOffset ?? TimeSpan.Zero;

        public VideoAnalyticsConfiguration[] GetVideoAnalyticsConfigurations(Context context)
        {
            return GetMediaClient(context)?.GetVideoAnalyticsConfigurations(context);
        }

        public IList<string> GetVideoSources(Context context)
        {
            return GetMediaClient(context).GetVideoSourceTokens(context);
        }

        public IList<VideoSourceConfiguration> GetVideoSourceConfigurations(Context context)
        {
            return GetMediaClient(context)?.GetVideoSourceConfigurations(context);
        }

        public void GotoHomePosition(string profileToken, Context context)
        {
            var ptzClient = GetPtzClient(context);
            ptzClient?.GotoHomePosition(profileToken, context);
        }

        public void GotoPreset(string profileToken, string presetToken, Context context)
        {
            var ptzClient = GetPtzClient(context);
            ptzClient?.GotoPreset(profileToken, presetToken, context);
        }

        public void RemovePreset(string profileToken, int index, string name, Context context)
        {
            var ptzClient = GetPtzClient(context);
            if (ptzClient == null)
            {
                return;
            }

            // Presets are addressed by their position in the list GetPresets returns, so the same
            // index can name a different preset after the device's list changes; an index with no
            // preset removes nothing.
            var preset = GetPresets(profileToken, context).GetValueOrDefaultByIndex(index);
            if (preset == null)
            {
                return;
            }

            ptzClient.RemovePreset(profileToken, preset.token, context);
        }

        /// <summary>
        /// Drops the cached clients so they are rebuilt on next use; _clientConfig is kept, so the
        /// time offset and authentication mode from the first initialization carry over.
        /// </summary>
        public void Reset()
        {
            _clients.Clear();
        }

        /// <summary>
        /// Picks the preset to overwrite by exact name first and by list position second, passing a
        /// null token to SetPreset when neither matches. With presets [Door, Gate], name Gate and
        /// index 0, Gate's token is used, not Door's.
        /// </summary>
        public void SavePreset(string profileToken, int index, string name, Context context)
        {
            var ptzClient = GetPtzClient(context);
            if (ptzClient == null)
            {
                return;
            }

            var presets = GetPresets(profileToken, context);

            var preset = presets?.FirstOrDefault(x => x.Name == name) ?? presets?.GetValueOrDefaultByIndex(index);

            var presetToken = preset?.token;

            ptzClient.SetPreset(profileToken, name, presetToken, context);
        }

        /// <summary>
        /// Switches the focus mode only when it differs from the current mode and the device
        /// reports a continuous focus speed range; devices without that range are left unchanged.
        /// </summary>
        public void SetAutoFocus(string profileToken, bool autoFocus, Context context)
        {
            var profileConfiguration = GetProfileConfiguration(profileToken, context);
            if (profileConfiguration?.VideoSourceConfiguration?.SourceToken == null)
            {
                return;
            }

            var imagingClient = GetImagingClient(context);
            if (imagingClient == null)
            {
                return;
            }

            var autoFocusMode = autoFocus ? AutoFocusMode.AUTO : AutoFocusMode.MANUAL;

            var currentMode = imagingClient.GetAutoFocusMode(profileConfiguration.VideoSourceConfiguration.SourceToken, context);
            if (autoFocusMode == currentMode)
            {
                return;
            }

            var range = GetContinuousFocusSpeed(profileConfiguration.VideoSourceConfiguration.SourceToken, context);
            if (range == null)
            {
                return;
            }

            imagingClient.SetAutoFocusMode(profileConfiguration.VideoSourceConfiguration.SourceToken, autoFocusMode, context);
        }

        public bool SetCompatibleAudioEncoderConfiguration(string profileToken, Context context)
        {
            var mediaClient = GetMediaClient(context);
            return mediaClient?.SetCompatibleAudioEncoderConfiguration(profileToken, context) ?? false;
        }

        /// <summary>
        /// Applies requested relay settings to the DeviceIO or device relay outputs by token. Each
        /// fetched relay is updated in place and written back only when its mode, delay time or
        /// idle state differ, so unchanged outputs cause no write.
        /// </summary>
        public void SetDigitalOutputs(DigitalOutputConfig[] outputs, Context context)
        {
            var deviceIOClientPart = GetDeviceIOClientPart(context);

            var relayOutputs = deviceIOClientPart?.GetRelayOutputs(context);
            if (relayOutputs == null)
            {
                return;
            }

            foreach (var output in outputs)
            {
                var token = output.Token;

                // Relays are matched by exact token; a requested output with no matching relay is
                // ignored.
                var onvifOutput = relayOutputs.FirstOrDefault(x => x.token == token);
                if (onvifOutput != null)
                {
                    // Modes other than Monostable, Normal and Inverted keep the relay's current
                    // mode. A Bistable relay asked for Monostable changes mode and is written.
                    var mode = onvifOutput.Properties.Mode;
                    if (output.Mode == DigitalOutput.OutputMode.Monostable)
                    {
                        mode = RelayMode.Monostable;
                    }

                    if (output.Mode == DigitalOutput.OutputMode.Normal || output.Mode == DigitalOutput.OutputMode.Inverted)
                    {
                        mode = RelayMode.Bistable;
                    }

                    // Pulse time in seconds becomes an XML duration string, compared with the
                    // device's value case-insensitively so a difference in case alone does not
                    // trigger a write.
                    var delayTime = XmlUtils.GetXmlDuration(TimeSpan.FromSeconds(output.PulseTime));
                    // A true IdleState maps to a relay that is open at rest, false to closed.
                    var idleState = output.IdleState ? RelayIdleState.open : RelayIdleState.closed;

                    var force = false;
                    if (onvifOutput.Properties.Mode != mode)
                    {
                        onvifOutput.Properties.Mode = mode;
                        force = true;
                    }

                    if (!string.Equals(onvifOutput.Properties.DelayTime, delayTime, StringComparison.OrdinalIgnoreCase))
                    {
                        onvifOutput.Properties.DelayTime = delayTime;
                        force = true;
                    }

                    if (onvifOutput.Properties.IdleState != idleState)
                    {
                        onvifOutput.Properties.IdleState = idleState;
                        force = true;
                    }

                    if (force)
                    {
                        deviceIOClientPart.SetRelayOutputSettings(onvifOutput, context);
                    }
                }
            }
        }

        /// <summary>
        /// Converts the program's imaging model into imaging-service settings and sends them;
        /// nothing is sent when there is no imaging client.
        /// </summary>
        public void SetImagingSettings(string videoSourceToken, VMSManagedDevices.Serialization.Data.ImagingConfiguration imagingConfiguration, bool forcePersistence, Context context)
        {
            var imagingClient = GetImagingClient(context);

            var imagingSettings = imagingConfiguration.ToImagingSettings20();

            if (imagingClient == null)
            {
                return;
            }

            imagingClient.SetImagingSettings(videoSourceToken, imagingSettings, forcePersistence, context);
        }

        /// <summary>
        /// Changes the offset on the shared ClientConfig in place, so every client holding that
        /// config sees it; before InitializeConfig has run there is no config and the call has no
        /// effect.
        /// </summary>
        public void SetTimeOffset(TimeSpan timeSpan)
        {
            var clientConfig = _clientConfig;
            if (clientConfig != null)
            {
                clientConfig.TimeOffset = timeSpan;
            }
        }

        public bool SetupAudioDecoder(string profileToken, Context context)
        {
            var mediaClient = GetMediaClient(context);
            return mediaClient?.SetupAudioDecoder(profileToken, context) ?? false;
        }

        public bool SetupAudioOutput(string profileToken, Context context)
        {
            var mediaClient = GetMediaClient(context);
            return mediaClient?.SetupAudioOutput(profileToken, context) ?? false;
        }

        public void SetVideoEncoderConfiguration(string profileToken, VideoEncoderConfiguration configuration, Context context)
        {
            GetMediaClient(context)?.SetVideoEncoderConfiguration(profileToken, configuration, context);
        }

        /// <summary>
        /// Stops focus on the profile's video source and does nothing without a source token or an
        /// imaging client.
        /// </summary>
        public void StopFocus(string profileToken, Context context)
        {
            var profileConfiguration = GetProfileConfiguration(profileToken, context);
            if (profileConfiguration?.VideoSourceConfiguration?.SourceToken == null)
            {
                return;
            }

            var imagingClient = GetImagingClient(context);
            imagingClient?.Stop(profileConfiguration.VideoSourceConfiguration.SourceToken, context);
        }

        /// <summary>
        /// Halts PTZ motion on the chosen axes; does nothing when there is no PTZ client.
        /// </summary>
        public void StopMove(string profileToken, bool panTilt, bool zoom, Context context)
        {
            var ptzClient = GetPtzClient(context);
            ptzClient?.StopMove(profileToken, panTilt, zoom, context);
        }

        /// <summary>
        /// Built by GetAnalyticsConfigurationInternal, which yields null on failure or when nothing
        /// is configured, and cached in the Context under one fixed key.
        /// </summary>
        internal AnalyticsConfiguration GetAnalyticsConfiguration(Context context)
        {
            return context.GetOrCreate(CacheId.GetAnalyticsConfiguration(), GetAnalyticsConfigurationInternal);
        }

        internal DeviceClient10 GetDeviceClient(Context context)
        {
            return GetOrCreateClient<DeviceClient10>(context);
        }

        internal DeviceClient10 GetUnauthenticatedDeviceClient()
        {
            return _unauthenticatedDeviceClient;
        }

        internal DeviceIOClient10 GetDeviceIOClient(Context context)
        {
            return GetOrCreateClient<DeviceIOClient10>(context);
        }

        internal EventMonitor GetEventMonitor(Context context)
        {
            return GetOrCreateClient<EventMonitor>(context);
        }

        /// <summary>
        /// Version 1 and Version 2 modes pick that client directly. Otherwise the version 2 client
        /// is tried first, with version 1 used when it is null, unless PreferVersion1Services is
        /// set or the device returned no service list, in which case version 1 goes first.
        /// </summary>
        internal IImagingClient GetImagingClient(Context context)
        {
            switch (_onvifClientOptions.ImagingService)
            {
                case ImagingServiceMode.Version1:
                    {
                        return GetOrCreateClient<ImagingClient10>(context);
                    }

                case ImagingServiceMode.Version2:
                    {
                        return GetOrCreateClient<ImagingClient20>(context);
                    }
            }

            // Only whether the service list is null matters here; its contents are not inspected.
            var services = GetServices(context);

            return !_onvifClientOptions.PreferVersion1Services && services != null
                    ? (IImagingClient)GetOrCreateClient<ImagingClient20>(context) ?? GetOrCreateClient<ImagingClient10>(context)
                    : (IImagingClient)GetOrCreateClient<ImagingClient10>(context) ?? GetOrCreateClient<ImagingClient20>(context);
        }

        /// <summary>
        /// True only when the analytics engine service explicitly reports SupportedMetadata; a
        /// missing client, a missing reply or any exception gives false, and the exception is
        /// logged at debug level.
        /// </summary>
        internal bool GetIsSupportedMetadata(Context context)
        {
            try
            {
                var gainEventCapabilitiesResponse = GetOrCreateClient<AnalyticsEngineClient10>(context)?.GetServiceCapabilities(context);
                if (gainEventCapabilitiesResponse == null)
                {
                    return false;
                }

                return gainEventCapabilitiesResponse.SupportedMetadataSpecified && gainEventCapabilitiesResponse.SupportedMetadata;
            }
            catch (Exception e)
            {
                Logger.Default.LogDebug(e);
            }

            return false;
        }

        /// <summary>
        /// Same explicit-version and preference rules as GetImagingClient, but the automatic case
        /// does not consult the service list.
        /// </summary>
        internal IMediaClient GetMediaClient(Context context)
        {
            switch (_onvifClientOptions.MediaService)
            {
                case MediaServiceMode.Version1:
                    {
                        return GetMediaClient10(context);
                    }

                case MediaServiceMode.Version2:
                    {
                        return GetMediaClient20(context);
                    }

                default:
                    {
                        return !_onvifClientOptions.PreferVersion1Services
                            ? (IMediaClient)GetMediaClient20(context) ?? GetMediaClient10(context)
                            : (IMediaClient)GetMediaClient10(context) ?? GetMediaClient20(context);
                    }
            }
        }

        /// <summary>
        /// Virtual so PTZ client selection can be replaced; follows the same explicit-version and
        /// fallback rules as GetImagingClient, including the null check on the service list.
        /// </summary>
        internal virtual IPtzClient GetPtzClient(Context context)
        {
            switch (_onvifClientOptions.PtzService)
            {
                case PtzServiceMode.Version1:
                    {
                        return GetOrCreateClient<PtzClient10>(context);
                    }

                case PtzServiceMode.Version2:
                    {
                        return GetOrCreateClient<PtzClient20>(context);
                    }
            }

            var services = GetServices(context);

            return !_onvifClientOptions.PreferVersion1Services && services != null
                    ? (IPtzClient)GetOrCreateClient<PtzClient20>(context) ?? GetOrCreateClient<PtzClient10>(context)
                    : (IPtzClient)GetOrCreateClient<PtzClient10>(context) ?? GetOrCreateClient<PtzClient20>(context);
        }

        internal RecordingClient10 GetRecordingClient10(Context context)
        {
            return GetOrCreateClient<RecordingClient10>(context);
        }

        internal ReplayClient10 GetReplayClient10(Context context)
        {
            return GetOrCreateClient<ReplayClient10>(context);
        }

        /// <summary>
        /// Version 2 first and version 1 only when the version 2 client is null; no option changes
        /// this order.
        /// </summary>
        internal IRuleEngineClient GetRuleEngineClient(Context context)
        {
            var result = (IRuleEngineClient)GetRuleEngineClient20(context);
            return result ?? GetRuleEngineClient10(context);
        }

        internal RuleEngineClient10 GetRuleEngineClient10(Context context)
        {
            return GetOrCreateClient<RuleEngineClient10>(context);
        }

        internal RuleEngineClient20 GetRuleEngineClient20(Context context)
        {
            return GetOrCreateClient<RuleEngineClient20>(context);
        }

        internal SearchClient10 GetSearchClient10(Context context)
        {
            return GetOrCreateClient<SearchClient10>(context);
        }

        internal IList<VcaRuleDef> GetVcaRuleDefs(Context context)
        {
            var analyticsConfiguration = GetAnalyticsConfiguration(context);
            return analyticsConfiguration?.GetRuleDefs();
        }

        /// <summary>
        /// true sets the relay active and false sets it inactive; uses the same DeviceIO or device
        /// fallback as SetDigitalOutputs and does nothing when neither client exists.
        /// </summary>
        internal void SetRelayOutputState(string token, bool activate, Context context)
        {
            var deviceIOClient = GetDeviceIOClientPart(context);
            deviceIOClient?.SetRelayOutputState(token, activate ? RelayLogicalState.active : RelayLogicalState.inactive, context);
        }

        /// <summary>
        /// Fills an AnalyticsConfiguration in two stages: event configuration descriptions from the
        /// event port service, then one VaConfig per video analytics configuration with its cell
        /// layout and rules. Without a rule engine client or analytics configurations the second
        /// stage is skipped and only the event descriptions remain.
        /// </summary>
        private void PopulateAnalyticsConfiguration(AnalyticsConfiguration configuration, Context context)
        {
            var eventPortServiceClient = GetOrCreateClient<EventPortServiceClient10>(context);
            var configDescriptionMessages = eventPortServiceClient?.GetConfigDescriptionMessages(context);
            if (configDescriptionMessages != null)
            {
                foreach (var configDescriptionMessage in configDescriptionMessages)
                {
                    if (configDescriptionMessage.ParentTopic != null)
                    {
                        // Keyed by parent topic: messages without one are dropped, and a later
                        // message with the same topic replaces an earlier one.
                        configuration.EventPropertiesConfiguration.ConfigDescriptionMessages[configDescriptionMessage.ParentTopic] = configDescriptionMessage;
                    }
                }
            }

            var ruleEngineClient = GetRuleEngineClient(context);
            if (ruleEngineClient == null)
            {
                return;
            }

            var videoAnalyticsConfigurations = GetVideoAnalyticsConfigurations(context);
            if (videoAnalyticsConfigurations == null)
            {
                return;
            }

            foreach (var vasConfig in videoAnalyticsConfigurations)
            {
                if (vasConfig == null)
                {
                    continue;
                }

                var vaConfig = new VaConfig(vasConfig);

                try
                {
                    var analyticsModules = vasConfig.AnalyticsEngineConfiguration?.AnalyticsModule;
                    if (analyticsModules != null)
                    {
                        foreach (var config in analyticsModules)
                        {
                            // Only cell motion modules carry a layout; its Layout item is
                            // deserialized against the ONVIF schema namespace, and rows or columns
                            // that do not parse as integers become 0.
                            if (config.Type.Name == "CellMotionEngine")
                            {
                                var item = config.Parameters.ElementItem.FirstOrDefault(x => x.Name == "Layout");
                                var any = item?.Any;
                                if (any != null)
                                {
                                    var cellLayout = any.Deserialize<CellLayout>("http://www.onvif.org/ver10/schema");
                                    if (cellLayout != null)
                                    {
                                        vaConfig.CellLayout = cellLayout;
                                        vaConfig.Rows = cellLayout.Rows.ParseAsInt() ?? 0;
                                        vaConfig.Columns = cellLayout.Columns.ParseAsInt() ?? 0;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // A layout that fails to parse is logged and skipped; the analytics
                    // configuration is still added with its rules.
                    Logger.Default.LogInformation(e);
                }

                // Supported rule descriptions are fetched once per analytics configuration and
                // matched to each rule by type name; a rule with no matching description is still
                // added, with a null description.
                var supportedRules = ruleEngineClient.GetSupportedRules(vasConfig.token, context);

                var rules = vasConfig.RuleEngineConfiguration?.Rule;
                if (rules != null)
                {
                    foreach (var config in rules)
                    {
                        var ruleDescription = supportedRules?.RuleDescription?.FirstOrDefault(x => x.Name == config.Type);
                        var rule = new Rule(config, ruleDescription);
                        // Rules are keyed by name, so a later rule with the same name replaces an
                        // earlier one.
                        vaConfig.Rules[config.Name] = rule;
                    }
                }

                // Configurations are keyed by token, so a duplicate token replaces the earlier
                // entry.
                configuration.AnalyticsRuleConfiguration.VideoAnalyticsConfigs[vaConfig.VideoAnalyticsConfiguration.token] = vaConfig;
            }
        }

        /// <summary>
        /// Each client creation first ensures the shared ClientConfig exists. The device client is
        /// built from the fixed path; any other client is located from the device capabilities and
        /// service list, which are fetched through the device client and so create it first if
        /// needed.
        /// </summary>
        private T CreateClient<T>(Context context) where T : IClient
        {
            InitializeConfig(context);

            if (typeof(T) == typeof(DeviceClient10))
            {
                return ClientFactory.Default.CreateClient<T>(DeviceServicePath, _networkConfig, _clientConfig);
            }

            var deviceCapabilities = GetDeviceCapabilities(context);
            var services = GetServices(context);

            return ClientFactory.Default.CreateClient<T>(deviceCapabilities, services, _networkConfig, _clientConfig);
        }

        /// <summary>
        /// Builds the channel map, fills in event and analytics data, then calls Build; the result
        /// is returned only when HasConfiguration reports content. Any exception, including one
        /// from the device calls, is logged as a warning and yields null.
        /// </summary>
        private AnalyticsConfiguration GetAnalyticsConfigurationInternal(Context context)
        {
            try
            {
                var result = new AnalyticsConfiguration
                {
                    Channels = CreateChannelMap(context)
                };

                PopulateAnalyticsConfiguration(result, context);
                result.Build();

                return result.HasConfiguration() ? result : null;
            }
            catch (Exception e)
            {
                Logger.Default.LogWarning(e);
            }

            return null;
        }

        /// <summary>
        /// Numbers video source configuration tokens in the order the media service lists them.
        /// TryAdd keeps the first index for a repeated token while the counter still advances, so
        /// tokens A, B, A, C map to A=0, B=1, C=3.
        /// </summary>
        private Dictionary<string, int> CreateChannelMap(Context context)
        {
            int index = 0;

            var result = new Dictionary<string, int>();
            foreach (var videoSourceConfiguration in GetVideoSourceConfigurations(context))
            {
                result.TryAdd(videoSourceConfiguration.token, index++);
            }

            return result;
        }

        /// <summary>
        /// Returns PtzSpeed.Empty when the profile, the PTZ client or the PTZ configuration is
        /// missing; otherwise resolves the speed with the configuration options as primary spaces
        /// and the PTZ node's spaces as a lazy fallback.
        /// </summary>
        private PtzSpeed GetContinousPtzSpeedInternal(string profileToken, Context context)
        {
            var profileConfiguration = GetProfileConfiguration(profileToken, context);
            if (profileConfiguration == null)
            {
                return PtzSpeed.Empty;
            }

            var ptzClient = GetPtzClient(context);
            if (ptzClient == null)
            {
                return PtzSpeed.Empty;
            }

            var ptzConfiguration = profileConfiguration.PtzConfiguration;
            if (ptzConfiguration == null)
            {
                return PtzSpeed.Empty;
            }

            var ptzConfigurationOptions = string.IsNullOrWhiteSpace(ptzConfiguration.token)
                ? null
                : ptzClient.GetPtzConfigurationOptions(ptzConfiguration.token, context);
            // Set inside the fallback lambda, so the node lookup, which calls the PTZ service,
            // happens and is logged only when the primary spaces left gaps.
            var getPtzNodeFallbackUsed = false;
            PTZNode ptzNode = null;

            var ptzSpeed = ResolveContinuousPtzSpeed(
                ptzConfiguration,
                ptzConfigurationOptions?.Spaces,
                () =>
                {
                    getPtzNodeFallbackUsed = true;
                    ptzNode = ResolvePtzNode(ptzClient, ptzConfiguration.NodeToken, context);

                    // Null spaces when no node is found make the passes that use the fallback
                    // spaces contribute nothing.
                    return ptzNode?.SupportedPTZSpaces;
                });

            if (getPtzNodeFallbackUsed && ptzNode != null)
            {
                Logger.Default.LogDebug(
                    "Continuous PTZ speed resolution for profile {0} checked PTZ node spaces.",
                    profileToken);
            }

            // An empty speed is still returned; the warning is the only signal that resolution
            // failed.
            if (ptzSpeed.IsEmpty)
            {
                Logger.Default.LogWarning(
                    "Unable to resolve continuous PTZ speed for profile {0}.",
                    profileToken);
            }

            return ptzSpeed;
        }

        /// <summary>
        /// Finds the PTZ node for a configuration in this order: a direct GetNode by token, then a
        /// search of all non-null nodes for exactly one token match, then exactly one name match,
        /// then the only node when the device has just one. Any ambiguity at a step returns null.
        /// Nodes [N1, N2] with token N3 and no name match give null, while a lone node N1 is
        /// returned for any token.
        /// </summary>
        internal static PTZNode ResolvePtzNode(
            IPtzClient ptzClient,
            string nodeToken,
            Context context)
        {
            if (ptzClient == null)
            {
                throw new ArgumentNullException(nameof(ptzClient));
            }

            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            if (!string.IsNullOrWhiteSpace(nodeToken))
            {
                var tokenNode = ptzClient.GetNode(nodeToken, context);
                if (tokenNode != null)
                {
                    return tokenNode;
                }
            }

            // Reached when the token is blank or GetNode returned null.
            var nodes = ptzClient.GetNodes(context)
                ?.Where(x => x != null)
                .ToArray();

            if (nodes == null || nodes.Length == 0)
            {
                return null;
            }

            if (!string.IsNullOrWhiteSpace(nodeToken))
            {
                // Take(2) is enough to tell a unique match from a duplicate without scanning
                // further.
                var tokenMatches = nodes.Where(x => string.Equals(x.token, nodeToken, StringComparison.Ordinal))
                    .Take(2)
                    .ToArray();

                if (tokenMatches.Length == 1)
                {
                    return tokenMatches[0];
                }

                if (tokenMatches.Length > 1)
                {
                    return null;
                }

                var nameMatches = nodes.Where(x => string.Equals(x.Name, nodeToken, StringComparison.Ordinal))
                    .Take(2)
                    .ToArray();

                if (nameMatches.Length == 1)
                {
                    return nameMatches[0];
                }

                if (nameMatches.Length > 1)
                {
                    return null;
                }
            }

            // With no usable token, or no match, a lone node is taken as the configuration's node.
            return nodes.Length == 1
                ? nodes[0]
                : null;
        }

        /// <summary>
        /// Resolves continuous pan, tilt and zoom speeds in up to four passes: the configured
        /// continuous velocity spaces in the primary spaces, then the same in the fallback spaces,
        /// then the generic speed spaces in the primary and then the fallback spaces. Each pass
        /// only fills axes that are still unspecified, and the method stops as soon as every axis
        /// with a configured default continuous space has a speed. getFallbackSpaces is invoked at
        /// most once, and only when the first pass leaves gaps.
        /// </summary>
        internal static PtzSpeed ResolveContinuousPtzSpeed(
            PTZConfiguration configuration,
            PTZSpaces primarySpaces,
            Func<PTZSpaces> getFallbackSpaces)
        {
            if (configuration == null)
            {
                return PtzSpeed.Empty;
            }

            var speed = GetContinuousPtzSpeed(configuration, primarySpaces);
            if (!RequiresContinuousPtzFallback(configuration, speed))
            {
                return speed;
            }

            var fallbackSpaces = getFallbackSpaces?.Invoke();
            speed = FillMissingPtzSpeed(
                speed,
                GetContinuousPtzSpeed(configuration, fallbackSpaces));
            if (!RequiresContinuousPtzFallback(configuration, speed))
            {
                return speed;
            }

            speed = FillMissingPtzSpeed(
                speed,
                GetCompatibilityPtzSpeed(configuration, primarySpaces));
            if (!RequiresContinuousPtzFallback(configuration, speed))
            {
                return speed;
            }

            return FillMissingPtzSpeed(
                speed,
                GetCompatibilityPtzSpeed(configuration, fallbackSpaces));
        }

        /// <summary>
        /// Reads speeds only for axes whose default continuous velocity space is configured, taking
        /// them from the space whose URI matches that default exactly; a matched space without an X
        /// or Y range gives 0 for that axis.
        /// </summary>
        private static PtzSpeed GetContinuousPtzSpeed(PTZConfiguration configuration, PTZSpaces spaces)
        {
            var result = new PtzSpeed();

            if (configuration.DefaultContinuousPanTiltVelocitySpace != null)
            {
                var space = GetContinuousPanTiltVelocitySpace(configuration, spaces);
                if (space != null)
                {
                    result.Pan = space.XRange?.GetSpeedFromRange() ?? 0;
                    result.Tilt = space.YRange?.GetSpeedFromRange() ?? 0;
                }
            }

            if (configuration.DefaultContinuousZoomVelocitySpace != null)
            {
                var space = GetContinuousZoomVelocitySpace(configuration, spaces);
                if (space != null)
                {
                    result.Zoom = space.XRange?.GetSpeedFromRange() ?? 0;
                }
            }

            return result;
        }

        /// <summary>
        /// Compatibility pass using the generic speed spaces: pan and tilt both take their speed
        /// from the single X range of the generic pan/tilt speed space, and zoom takes its speed
        /// from the generic zoom speed space. Axes are still limited to those with a configured
        /// default continuous space.
        /// </summary>
        private static PtzSpeed GetCompatibilityPtzSpeed(PTZConfiguration configuration, PTZSpaces spaces)
        {
            var result = new PtzSpeed();

            if (configuration.DefaultContinuousPanTiltVelocitySpace != null)
            {
                Space1DDescription space = spaces
                    ?.PanTiltSpeedSpace
                    ?.FirstOrDefault(x => string.Equals(x.URI, "http://www.onvif.org/ver10/tptz/PanTiltSpaces/GenericSpeedSpace", StringComparison.Ordinal));
                if (space != null)
                {
                    var compatibilitySpeed = space.XRange?.GetSpeedFromRange() ?? 0;
                    result.Tilt = compatibilitySpeed;
                    result.Pan = compatibilitySpeed;
                }
            }

            if (configuration.DefaultContinuousZoomVelocitySpace != null)
            {
                Space1DDescription space = spaces
                    ?.ZoomSpeedSpace
                    ?.FirstOrDefault(x => string.Equals(x.URI, "http://www.onvif.org/ver10/tptz/ZoomSpaces/ZoomGenericSpeedSpace", StringComparison.Ordinal));
                if (space != null)
                {
                    result.Zoom = space.XRange?.GetSpeedFromRange() ?? 0;
                }
            }

            return result;
        }

        private static Space2DDescription GetContinuousPanTiltVelocitySpace(PTZConfiguration configuration, PTZSpaces spaces)
        {
            // The URI match is ordinal and case-sensitive, so a space whose URI differs only in
            // case is not used.
            return spaces
                ?.ContinuousPanTiltVelocitySpace
                ?.FirstOrDefault(x => string.Equals(x.URI, configuration.DefaultContinuousPanTiltVelocitySpace, StringComparison.Ordinal));
        }

        private static Space1DDescription GetContinuousZoomVelocitySpace(PTZConfiguration configuration, PTZSpaces spaces)
        {
            return spaces
                ?.ContinuousZoomVelocitySpace
                ?.FirstOrDefault(x => string.Equals(x.URI, configuration.DefaultContinuousZoomVelocitySpace, StringComparison.Ordinal));
        }

        /// <summary>
        /// An axis group needs another pass only if the configuration names a default continuous
        /// space for it and its speed is still unspecified; a configuration with only a zoom space
        /// never requires pan or tilt.
        /// </summary>
        private static bool RequiresContinuousPtzFallback(PTZConfiguration configuration, PtzSpeed speed)
        {
            var panTiltMissing = configuration.DefaultContinuousPanTiltVelocitySpace != null &&
                                 (!speed.IsPanSpecified || !speed.IsTiltSpecified);
            var zoomMissing = configuration.DefaultContinuousZoomVelocitySpace != null &&
                              !speed.IsZoomSpecified;

            return panTiltMissing || zoomMissing;
        }

        /// <summary>
        /// Copies fallback values only into axes not yet specified, so earlier passes take
        /// precedence over later ones.
        /// </summary>
        private static PtzSpeed FillMissingPtzSpeed(PtzSpeed speed, PtzSpeed fallback)
        {
            if (!speed.IsPanSpecified)
            {
                speed.Pan = fallback.Pan;
            }

            if (!speed.IsTiltSpecified)
            {
                speed.Tilt = fallback.Tilt;
            }

            if (!speed.IsZoomSpecified)
            {
                speed.Zoom = fallback.Zoom;
            }

            return speed;
        }

        /// <summary>
        /// Overridable source of the continuous focus speed range; null when there is no imaging
        /// client, move options, continuous options or speed range. Callers read null as no
        /// continuous focus: the move methods stop, SetAutoFocus leaves the mode alone and
        /// GetPtzCapabilities omits Autofocus.
        /// </summary>
        protected virtual Serialization.Data.Range<float> GetContinuousFocusSpeed(string videoSourceToken, Context context)
        {
            var imagingClient = GetImagingClient(context);

            var moveOptions = imagingClient?.GetMoveOptions(videoSourceToken, context);
            if (moveOptions == null)
            {
                return null;
            }

            var continuous = moveOptions.Continuous;
            if (continuous == null)
            {
                return null;
            }

            var speed = continuous.Speed;
            if (speed == null)
            {
                return null;
            }

            return speed.ToRangeF();
        }

        /// <summary>
        /// DeviceIO first with the device service as fallback, reversed when PreferVersion1Services
        /// is set; the fallback is used only when the first client is null.
        /// </summary>
        private IDeviceIOClientPart GetDeviceIOClientPart(Context context)
        {
            return !_onvifClientOptions.PreferVersion1Services
                ? (IDeviceIOClientPart)GetDeviceIOClient(context) ?? GetDeviceClient(context)
                : (IDeviceIOClientPart)GetDeviceClient(context) ?? GetDeviceIOClient(context);
        }

        /// <summary>
        /// Builds one DigitalOutput per relay output, with capabilities taken from the relay
        /// properties and from the DeviceIO relay options matched by token. Get and Set are granted
        /// to every relay, Normal and Inverted only when the relay has properties, and Monostable,
        /// Bistable, timing mode and pulse times only when options exist for it. Returns null when
        /// there are no relays, including an empty list.
        /// </summary>
        private List<DigitalOutput> GetDigitalOutputsInternal(Context context)
        {
            var relayOutputs = GetDeviceIOClientPart(context)?.GetRelayOutputs(context);
            if (relayOutputs == null)
            {
                return null;
            }

            // Options come from DeviceIO directly even when the relays were read through the
            // device service, so they can be missing for every relay.
            var relayOutputOptions = GetDeviceIOClient(context)?.GetRelayOutputOptions(context);

            var outputs = new List<DigitalOutput>();

            foreach (var relayOut in relayOutputs)
            {
                var token = relayOut.token;

                var relayOutputOption = relayOutputOptions?.FirstOrDefault(x => x.token == token);
                var properties = relayOut.Properties;

                var capabilities = DigitalOutput.Capability.None;

                List<float> delays = new List<float>();
                if (properties != null)
                {
                    capabilities |= DigitalOutput.Capability.Normal;
                    capabilities |= DigitalOutput.Capability.Inverted;

                    if (relayOutputOption != null)
                    {
                        if (relayOutputOption.Mode != null)
                        {
                            if (relayOutputOption.Mode.Contains(RelayMode.Monostable))
                            {
                                capabilities |= DigitalOutput.Capability.Monostable;
                            }

                            if (relayOutputOption.Mode.Contains(RelayMode.Bistable))
                            {
                                capabilities |= DigitalOutput.Capability.Bistable;
                            }
                        }

                        // Discrete timing is chosen only when the device both specifies and sets
                        // Discrete; otherwise custom times are assumed.
                        capabilities |= relayOutputOption.DiscreteSpecified && relayOutputOption.Discrete
                            ? DigitalOutput.Capability.DiscreteTimeSupported
                            : DigitalOutput.Capability.CustomTimeSupported;

                        if (!string.IsNullOrWhiteSpace(relayOutputOption.DelayTimes))
                        {
                            // Delay times are a space-separated list; entries that do not parse as
                            // floats are dropped, so 0.5 1 x 2 gives [0.5, 1, 2].
                            delays = relayOutputOption.DelayTimes.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries)
                                .Select(x => x.ParseAsFloat())
                                .Where(x => x.HasValue)
                                .Cast<float>()
                                .ToList();
                        }
                    }
                }

                // Get and Set are added for every relay, including ones without properties.
                capabilities |= DigitalOutput.Capability.Get;
                capabilities |= DigitalOutput.Capability.Set;

                var digitalOutput = new DigitalOutput
                {
                    Token = token,
                    Capabilities = capabilities,
                    PulseTimeList = delays
                };

                outputs.Add(digitalOutput);
            }

            return outputs.Count > 0 ? outputs : null;
        }

        private MediaClient10 GetMediaClient10(Context context)
        {
            return GetOrCreateClient<MediaClient10>(context);
        }

        private MediaClient20 GetMediaClient20(Context context)
        {
            return GetOrCreateClient<MediaClient20>(context);
        }

        /// <summary>
        /// Creates the shared ClientConfig on first use. It reads the device clock offset, using
        /// zero when that is unavailable, and unless the Wss flag is already requested it turns Wss
        /// on when the device does not both specify and confirm HTTP digest support. The device
        /// queries run outside the lock, so concurrent first callers may each query the device, but
        /// only the first to enter the lock publishes its config.
        /// </summary>
        private void InitializeConfig(Context context)
        {
            if (_clientConfig != null)
            {
                return;
            }

            var timeOffset = GetDeviceTimeOffset(context.CancellationToken) ?? TimeSpan.Zero;
            var clientConfig = new ClientConfig(_onvifClientOptions.AuthentificationOptions, timeOffset);

            if (!_onvifClientOptions.AuthentificationOptions.HasFlag(AuthentificationOptions.Wss))
            {
                var deviceCapabilities = GetDeviceServiceCapabilities(context);

                // A reply with HttpDigest true but HttpDigestSpecified false, or with no Security
                // section, still turns Wss on.
                if (deviceCapabilities?.Security?.HttpDigest != true || deviceCapabilities?.Security?.HttpDigestSpecified != true)
                {
                    clientConfig.UpdateAuthenticationOptionsFlags(AuthentificationOptions.Wss, true);
                }
            }

            // The second null check inside the lock keeps the first published config, so all
            // clients created afterwards share one instance.
            lock (_lock)
            {
                if (_clientConfig == null)
                {
                    _clientConfig = clientConfig;
                }
            }
        }

        /// <summary>
        /// Key builders for values cached in a Context; GetContinousPtzSpeed includes the profile
        /// token so each profile is cached separately, while the others use one fixed key each.
        /// </summary>
        public static class CacheId
        {
            public static readonly Func<string> GetAnalyticsConfiguration = () => $"OnvifClient.GetAnalyticsConfiguration()";
            public static readonly Func<string> GetAudioSources = () => $"OnvifClient.GetAudioSources()";
            public static readonly Func<string, string> GetContinousPtzSpeed = profileToken => $"OnvifClient.GetContinousPtzSpeed({profileToken})";
            public static readonly Func<string> GetDigitalOutputs = () => $"OnvifClient.GetDigitalOutputs()";
        }
    }
}
