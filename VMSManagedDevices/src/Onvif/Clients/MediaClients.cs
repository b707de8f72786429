/*
 * Puts the ONVIF media service 1.0 and 2 behind one interface, so callers can read a device's
 * video sources, profiles, encoder settings, stream URIs and audio setup without handling either
 * version themselves. The abstract base builds a DeviceConfiguration by grouping each profile
 * under the video source configuration it uses. It stores profiles, video source configurations
 * and that built configuration in the caller's Context, under keys prefixed with the concrete
 * class name. Each subclass maps its version's WCF messages to and from the shared Data types.
 * After a successful change to a profile on the device, its method drops the cached profiles and
 * configuration, so the next read goes back to the device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VMSManagedDevices.Misc;
using Wcf.MessageContracts.Onvif;
using Data = VMSManagedDevices.Serialization.Data;
using WcfVideoSourceConfiguration = Wcf.MessageContracts.Onvif.VideoSourceConfiguration;

namespace VMSManagedDevices.Onvif.Clients
{
    /// <summary>
    /// Every method takes the caller's Context, which holds the per-context cache that the
    /// implementations read and fill.
    /// </summary>
    internal interface IMediaClient
    {
        DeviceConfiguration GetConfiguration(Context context);

        /// <summary>
        /// Gives null when no profile of any video source has this token.
        /// </summary>
        ProfileConfiguration GetProfileConfiguration(string profileToken, Context context);

        IList<string> GetVideoSourceTokens(Context context);

        IList<WcfVideoSourceConfiguration> GetVideoSourceConfigurations(Context context);

        /// <summary>
        /// Takes a video source token, not a configuration token, and gives one configuration that
        /// uses that source.
        /// </summary>
        WcfVideoSourceConfiguration GetVideoSourceConfiguration(string videoSourceToken, Context context);

        void SetVideoEncoderConfiguration(string profileToken, Data.VideoEncoderConfiguration configuration, Context context);

        string GetRtspUrl(string profileToken, Data.RtspStreamType rtspStreamType, Context context);

        AudioDecoderConfiguration[] GetAudioDecoderConfigurations(Context context);

        AudioOutputConfiguration[] GetAudioOutputConfigurations(Context context);

        AudioOutputConfigurationOptions GetAudioOutputConfigurationOptions(Context context);

        VideoAnalyticsConfiguration[] GetVideoAnalyticsConfigurations(Context context);

        /// <summary>
        /// Implementations give false when the profile has no audio encoder configuration, without
        /// asking the device for compatible ones.
        /// </summary>
        bool GetIsAudioEncoderConfigurationCompatible(string profileToken, Context context);

        bool SetCompatibleAudioEncoderConfiguration(string profileToken, Context context);

        bool SetupAudioDecoder(string profileToken, Context context);

        bool SetupAudioOutput(string profileToken, Context context);
    }

    /// <summary>
    /// What both media versions share: the device configuration, video sources with the
    /// profiles that stream them, built once per context from the device's profiles.
    /// </summary>
    internal abstract class MediaClient<TChannel> : OnvifServiceClient<TChannel>, IMediaClient where TChannel : class
    {
        /// <summary>
        /// The endpoint goes unchanged to OnvifServiceClient, whose Call method every request in
        /// this file goes through.
        /// </summary>
        protected MediaClient(ClientEndpoint endpoint)
            : base(endpoint)
        {
        }

        /// <summary>
        /// Copied into each DeviceConfiguration built, so its reader can tell whether Media 1.0 or
        /// Media 2 filled it.
        /// </summary>
        protected abstract Version MediaVersion { get; }

        /// <summary>
        /// Prefixes the cache name with the concrete class, so the two versions never share an
        /// entry; for example "GetProfiles" on MediaClient20 becomes "MediaClient20.GetProfiles".
        /// </summary>
        private string CacheKey(string name) => $"{GetType().Name}.{name}";

        public DeviceConfiguration GetConfiguration(Context context)
        {
            // The builder receives its own context as c, and every nested read goes through c, so
            // the cached profiles and video source configurations are filled or reused along the
            // way.
            return context.GetOrCreate(CacheKey("GetConfiguration"), c =>
            {
                var result = new DeviceConfiguration { MediaVersion = MediaVersion };
                // Starts from every video source configuration the device lists, so sources that
                // no profile uses still appear, with empty profile lists; a null list counts as
                // none.
                foreach (var configuration in GetVideoSourceConfigurations(c) ?? new WcfVideoSourceConfiguration[0])
                {
                    result.VideoSourceConfigurations.Add(new VideoSourceConfiguration(configuration.token, configuration.SourceToken) { Name = configuration.Name });
                }

                // Profiles come in the device's order, and each keeps that order within its
                // source.
                foreach (var profile in CreateProfileConfigurations(c))
                {
                    var source = profile.VideoSourceConfiguration;
                    // A profile with no video source configuration belongs to no source and is
                    // left out of the result entirely.
                    if (source == null)
                    {
                        continue;
                    }

                    // Matches on the configuration token, not the source token, so two
                    // configurations over one physical source stay separate entries.
                    var sourceConfiguration = result.VideoSourceConfigurations.FirstOrDefault(x => x.Token == source.token);
                    // Covers a profile whose configuration was missing from the device's list; it
                    // is added once, and later profiles with the same token find it here.
                    if (sourceConfiguration == null)
                    {
                        sourceConfiguration = new VideoSourceConfiguration(source.token, source.SourceToken) { Name = source.Name };
                        result.VideoSourceConfigurations.Add(sourceConfiguration);
                    }

                    // Normalize runs before the profile is stored, so everything in the cached
                    // result has been through it.
                    profile.Normalize();
                    sourceConfiguration.ProfileConfigurations.Add(profile);
                }

                return result;
            });
        }

        public ProfileConfiguration GetProfileConfiguration(string profileToken, Context context)
        {
            // Searches the cached configuration, so a lookup triggers no device call once
            // GetConfiguration has been built for this context.
            return GetConfiguration(context)?.VideoSourceConfigurations
                .SelectMany(x => x.ProfileConfigurations)
                .FirstOrDefault(x => x.Token == profileToken);
        }

        public IList<WcfVideoSourceConfiguration> GetVideoSourceConfigurations(Context context)
        {
            // The array from the subclass is cached as is; a null from the device is cached too
            // and reaches callers as null.
            return context.GetOrCreate(CacheKey("GetVideoSourceConfigurations"), c => (IList<WcfVideoSourceConfiguration>)ReadVideoSourceConfigurations(c));
        }

        public WcfVideoSourceConfiguration GetVideoSourceConfiguration(string videoSourceToken, Context context)
        {
            // Several configurations can share one source; FirstOrDefault returns the one listed
            // first.
            return GetVideoSourceConfigurations(context)?.FirstOrDefault(x => x.SourceToken == videoSourceToken);
        }

        public abstract IList<string> GetVideoSourceTokens(Context context);

        public abstract void SetVideoEncoderConfiguration(string profileToken, Data.VideoEncoderConfiguration configuration, Context context);

        public abstract string GetRtspUrl(string profileToken, Data.RtspStreamType rtspStreamType, Context context);

        public abstract AudioDecoderConfiguration[] GetAudioDecoderConfigurations(Context context);

        public abstract AudioOutputConfiguration[] GetAudioOutputConfigurations(Context context);

        public abstract AudioOutputConfigurationOptions GetAudioOutputConfigurationOptions(Context context);

        public abstract VideoAnalyticsConfiguration[] GetVideoAnalyticsConfigurations(Context context);

        public abstract bool GetIsAudioEncoderConfigurationCompatible(string profileToken, Context context);

        public abstract bool SetCompatibleAudioEncoderConfiguration(string profileToken, Context context);

        public abstract bool SetupAudioDecoder(string profileToken, Context context);

        public abstract bool SetupAudioOutput(string profileToken, Context context);

        /// <summary>
        /// Subclasses give the raw device answer, which may be null; GetConfiguration guards
        /// against that.
        /// </summary>
        protected abstract WcfVideoSourceConfiguration[] ReadVideoSourceConfigurations(Context context);

        /// <summary>
        /// Subclasses produce these lazily, so their device calls run only while GetConfiguration
        /// enumerates them.
        /// </summary>
        protected abstract IEnumerable<ProfileConfiguration> CreateProfileConfigurations(Context context);

        /// <summary>
        /// Encoder options only complete the picture; a device that has none for a profile still
        /// gives its profile.
        /// </summary>
        protected List<Data.VideoEncoderConfigurationOptions> ReadOptions(Func<List<Data.VideoEncoderConfigurationOptions>> read)
        {
            // Only an OnvifFaultException is absorbed; any other exception still leaves the
            // method.
            try
            {
                // A null from the reader becomes an empty list, so callers never receive null
                // options.
                return read() ?? new List<Data.VideoEncoderConfigurationOptions>();
            }
            catch (OnvifFaultException e)
            {
                Logger.Default.LogDebug(e);
                return new List<Data.VideoEncoderConfigurationOptions>();
            }
        }

        /// <summary>
        /// Called after a change on the device, so that the next question reads it anew.
        /// </summary>
        protected void ForgetProfiles(Context context)
        {
            // The video source configurations entry stays cached; only the profile list and the
            // grouped configuration built from it are dropped.
            context.Remove(CacheKey("GetProfiles"), CacheKey("GetConfiguration"));
        }

        /// <summary>
        /// Gives subclasses the same class-prefixed key scheme for their own cached reads, such as
        /// GetProfiles.
        /// </summary>
        protected T GetCached<T>(Context context, string name, Func<Context, T> create)
        {
            return context.GetOrCreate(CacheKey(name), create);
        }

        protected static Data.Range<int> ToRange(IntRange range)
        {
            // A missing range stays null rather than becoming 0 to 0.
            return range == null ? null : new Data.Range<int> { Min = range.Min, Max = range.Max };
        }
    }

    /// <summary>
    /// The media service 1.0.
    /// </summary>
    internal class MediaClient10 : MediaClient<IMediaPort>
    {
        public MediaClient10(ClientEndpoint endpoint)
            : base(endpoint)
        {
        }

        protected override Version MediaVersion => new Version(1, 0);

        public Profile[] GetProfiles(Context context)
        {
            // A null profile list becomes an empty array before caching, so callers can search it
            // without a null check.
            return GetCached(context, "GetProfiles", c => Call(c, x => x.GetProfiles(new GetProfilesRequest()).Profiles) ?? new Profile[0]);
        }

        public AudioOutput[] GetAudioOutputs(Context context)
        {
            // Not cached; every call asks the device.
            return Call(context, x => x.GetAudioOutputs(new GetAudioOutputsRequest()).AudioOutputs);
        }

        public AudioSource[] GetAudioSources(Context context)
        {
            return Call(context, x => x.GetAudioSources(new GetAudioSourcesRequest()).AudioSources);
        }

        public override IList<string> GetVideoSourceTokens(Context context)
        {
            // Reads the video sources straight from the device each time instead of deriving them
            // from cached configurations.
            return Call(context, x => x.GetVideoSources(new GetVideoSourcesRequest()).VideoSources)?.Select(x => x.token).ToList();
        }

        public override void SetVideoEncoderConfiguration(string profileToken, Data.VideoEncoderConfiguration configuration, Context context)
        {
            // Takes the encoder from the cached profile and edits that same object, then sends it
            // back whole, so fields this method does not set keep the device's values.
            var encoder = GetProfiles(context).FirstOrDefault(x => x.token == profileToken)?.VideoEncoderConfiguration;
            // A missing profile, a profile without a video encoder or a null request makes this a
            // silent no-op.
            if (encoder == null || configuration == null)
            {
                return;
            }

            // Matching ignores case, so "h264" selects H264; a string that names no member leaves
            // the current encoding in place.
            if (Enum.TryParse(configuration.Encoding, true, out VideoEncoding encoding))
            {
                encoder.Encoding = encoding;
            }

            if (configuration.Resolution != null)
            {
                encoder.Resolution = new OnvifVideoResolution { Width = configuration.Resolution.Width, Height = configuration.Resolution.Height };
            }

            // Quality, frame rate limit and bitrate limit are always overwritten, so a zero in the
            // request is sent as zero.
            encoder.Quality = configuration.Quality;
            // A device encoder without rate control gets one with an encoding interval of 1, so
            // the frame rate and bitrate limits have somewhere to go.
            encoder.RateControl = encoder.RateControl ?? new VideoRateControl { EncodingInterval = 1 };
            encoder.RateControl.FrameRateLimit = configuration.FrameRateLimit;
            encoder.RateControl.BitrateLimit = configuration.BitrateLimit;
            // The GOP length goes under the encoding chosen after the change above; for JPEG it is
            // dropped because neither branch matches.
            if (configuration.GovLength.HasValue)
            {
                if (encoder.Encoding == VideoEncoding.H264)
                {
                    // When the encoder had no H264 block, one is created with profile "Main" so
                    // the GOP length can be carried.
                    encoder.H264 = encoder.H264 ?? new H264Configuration { H264Profile = "Main" };
                    encoder.H264.GovLength = configuration.GovLength.Value;
                }
                else if (encoder.Encoding == VideoEncoding.MPEG4)
                {
                    encoder.MPEG4 = encoder.MPEG4 ?? new Mpeg4Configuration { Mpeg4Profile = "SP" };
                    encoder.MPEG4.GovLength = configuration.GovLength.Value;
                }
            }

            // The cache is cleared only after the device accepts the change; if Call throws,
            // ForgetProfiles is not reached.
            Call(context, x => x.SetVideoEncoderConfiguration(encoder, true));
            ForgetProfiles(context);
        }

        public override string GetRtspUrl(string profileToken, Data.RtspStreamType rtspStreamType, Context context)
        {
            TransportProtocol protocol;
            // RTP over TCP maps to RTSP transport and RTP over HTTP to HTTP; every other stream
            // type, including any added later, falls back to UDP.
            switch (rtspStreamType)
            {
                case Data.RtspStreamType.RtpOverTcp:
                    protocol = TransportProtocol.RTSP;
                    break;
                case Data.RtspStreamType.RtpOverHttp:
                    protocol = TransportProtocol.HTTP;
                    break;
                default:
                    protocol = TransportProtocol.UDP;
                    break;
            }

            // Always asks for a unicast stream; only the transport protocol varies.
            var setup = new StreamSetup { Stream = StreamType.RTPUnicast, Transport = new Transport { Protocol = protocol } };
            // Gives null when the device returns no media URI.
            return Call(context, x => x.GetStreamUri(setup, profileToken))?.Uri;
        }

        public override AudioDecoderConfiguration[] GetAudioDecoderConfigurations(Context context)
        {
            return Call(context, x => x.GetAudioDecoderConfigurations(new GetAudioDecoderConfigurationsRequest()).Configurations);
        }

        public override AudioOutputConfiguration[] GetAudioOutputConfigurations(Context context)
        {
            return Call(context, x => x.GetAudioOutputConfigurations(new GetAudioOutputConfigurationsRequest()).Configurations);
        }

        public override AudioOutputConfigurationOptions GetAudioOutputConfigurationOptions(Context context)
        {
            // Both nulls mean neither a configuration nor a profile is named, so the device
            // reports its general options.
            return Call(context, x => x.GetAudioOutputConfigurationOptions(null, null));
        }

        public override VideoAnalyticsConfiguration[] GetVideoAnalyticsConfigurations(Context context)
        {
            return Call(context, x => x.GetVideoAnalyticsConfigurations(new GetVideoAnalyticsConfigurationsRequest()).Configurations);
        }

        /// <summary>
        /// True when the profile has an audio encoder configuration and the device lists it as
        /// compatible with the profile.
        /// </summary>
        public override bool GetIsAudioEncoderConfigurationCompatible(string profileToken, Context context)
        {
            // Reads the profile from the cache, so what it reports reflects the latest
            // ForgetProfiles.
            var current = GetProfiles(context).FirstOrDefault(x => x.token == profileToken)?.AudioEncoderConfiguration?.token;
            if (current == null)
            {
                return false;
            }

            var compatible = Call(context, x => x.GetCompatibleAudioEncoderConfigurations(new GetCompatibleAudioEncoderConfigurationsRequest { ProfileToken = profileToken }).Configurations);
            // Comparison is by token only; a null list from the device gives false.
            return compatible?.Any(x => x.token == current) == true;
        }

        /// <summary>
        /// Adds the first audio encoder configuration compatible with the profile; false when
        /// there is none.
        /// </summary>
        public override bool SetCompatibleAudioEncoderConfiguration(string profileToken, Context context)
        {
            // Does not look at what the profile already has; it takes the first compatible
            // configuration in the device's order and adds it.
            var token = Call(context, x => x.GetCompatibleAudioEncoderConfigurations(new GetCompatibleAudioEncoderConfigurationsRequest { ProfileToken = profileToken }).Configurations)?.FirstOrDefault()?.token;
            if (token == null)
            {
                return false;
            }

            Call(context, x => x.AddAudioEncoderConfiguration(profileToken, token));
            ForgetProfiles(context);
            return true;
        }

        /// <summary>
        /// True when the profile has an audio decoder configuration, adding the first compatible
        /// one when it has none.
        /// </summary>
        public override bool SetupAudioDecoder(string profileToken, Context context)
        {
            // In Media 1.0 the decoder and output configurations sit under the profile's
            // Extension, so a missing Extension counts as none.
            if (GetProfiles(context).FirstOrDefault(x => x.token == profileToken)?.Extension?.AudioDecoderConfiguration != null)
            {
                return true;
            }

            // Only asked for when the profile lacks a decoder; the first compatible one in the
            // device's order is chosen.
            var token = Call(context, x => x.GetCompatibleAudioDecoderConfigurations(new GetCompatibleAudioDecoderConfigurationsRequest { ProfileToken = profileToken }).Configurations)?.FirstOrDefault()?.token;
            if (token == null)
            {
                return false;
            }

            Call(context, x => x.AddAudioDecoderConfiguration(profileToken, token));
            ForgetProfiles(context);
            return true;
        }

        /// <summary>
        /// True when the profile has an audio output configuration, adding the first compatible
        /// one when it has none.
        /// </summary>
        public override bool SetupAudioOutput(string profileToken, Context context)
        {
            if (GetProfiles(context).FirstOrDefault(x => x.token == profileToken)?.Extension?.AudioOutputConfiguration != null)
            {
                return true;
            }

            var token = Call(context, x => x.GetCompatibleAudioOutputConfigurations(new GetCompatibleAudioOutputConfigurationsRequest { ProfileToken = profileToken }).Configurations)?.FirstOrDefault()?.token;
            if (token == null)
            {
                return false;
            }

            Call(context, x => x.AddAudioOutputConfiguration(profileToken, token));
            ForgetProfiles(context);
            return true;
        }

        protected override WcfVideoSourceConfiguration[] ReadVideoSourceConfigurations(Context context)
        {
            return Call(context, x => x.GetVideoSourceConfigurations(new GetVideoSourceConfigurationsRequest()).Configurations);
        }

        /// <summary>
        /// Because this is an iterator, the options request for each profile runs only when the
        /// caller reaches that profile.
        /// </summary>
        protected override IEnumerable<ProfileConfiguration> CreateProfileConfigurations(Context context)
        {
            foreach (var profile in GetProfiles(context))
            {
                var encoder = profile.VideoEncoderConfiguration;
                // SourceObject keeps the raw WCF profile next to the mapped data.
                yield return new ProfileConfiguration(profile.token)
                {
                    Name = profile.Name,
                    SourceObject = profile,
                    PtzConfiguration = profile.PTZConfiguration,
                    VideoSourceConfiguration = profile.VideoSourceConfiguration,
                    VideoEncoderConfiguration = ToData(encoder),
                    VideoEncoderConfigurationOptions = encoder == null
                        ? new List<Data.VideoEncoderConfigurationOptions>()
                        : ReadOptions(() => ToData(Call(context, x => x.GetVideoEncoderConfigurationOptions(encoder.token, profile.token))))
                };
            }
        }

        private static Data.VideoEncoderConfiguration ToData(OnvifVideoEncoderConfiguration encoder)
        {
            // A profile without a video encoder gets null as its encoder data.
            if (encoder == null)
            {
                return null;
            }

            // Encoding is the enum name, so for example H264 becomes "H264", which
            // SetVideoEncoderConfiguration parses back.
            return new Data.VideoEncoderConfiguration
            {
                Token = encoder.token,
                Name = encoder.Name,
                Encoding = encoder.Encoding.ToString(),
                Resolution = encoder.Resolution == null ? null : new Data.VideoResolution { Width = encoder.Resolution.Width, Height = encoder.Resolution.Height },
                Quality = encoder.Quality,
                FrameRateLimit = encoder.RateControl?.FrameRateLimit ?? 0,
                BitrateLimit = encoder.RateControl?.BitrateLimit ?? 0,
                GovLength = encoder.Encoding == VideoEncoding.H264 ? encoder.H264?.GovLength
                    : encoder.Encoding == VideoEncoding.MPEG4 ? encoder.MPEG4?.GovLength
                    : null
            };
        }

        /// <summary>
        /// Produces one options entry per encoding family the device describes; null options give
        /// an empty list, never null.
        /// </summary>
        private static List<Data.VideoEncoderConfigurationOptions> ToData(OnvifVideoEncoderConfigurationOptions options)
        {
            var result = new List<Data.VideoEncoderConfigurationOptions>();
            if (options == null)
            {
                return result;
            }

            // Media 1.0 gives one quality range for all encodings, so the same range object is
            // shared by every entry built below.
            var quality = options.QualityRange == null ? null : new Data.Range<float> { Min = options.QualityRange.Min, Max = options.QualityRange.Max };
            // Fixed order JPEG, MPEG4, H264; for example, a device with only JPEG and H264 options
            // yields two entries, JPEG first.
            foreach (var (encoding, encoderOptions) in new[] { (VideoEncoding.JPEG, options.JPEG), (VideoEncoding.MPEG4, options.MPEG4), (VideoEncoding.H264, options.H264) })
            {
                if (encoderOptions == null)
                {
                    continue;
                }

                // Media 1.0 options carry no bitrate range here, so BitrateRange stays unset.
                result.Add(new Data.VideoEncoderConfigurationOptions
                {
                    Encoding = encoding.ToString(),
                    Resolutions = encoderOptions.ResolutionsAvailable?.Select(x => new Data.VideoResolution { Width = x.Width, Height = x.Height }).ToList() ?? new List<Data.VideoResolution>(),
                    QualityRange = quality,
                    FrameRateRange = ToRange(encoderOptions.FrameRateRange),
                    GovLengthRange = ToRange(encoderOptions.GovLengthRange)
                });
            }

            return result;
        }
    }

    /// <summary>
    /// The media service 2.
    /// </summary>
    internal class MediaClient20 : MediaClient<IMedia2Port>
    {
        public MediaClient20(ClientEndpoint endpoint)
            : base(endpoint)
        {
        }

        protected override Version MediaVersion => new Version(2, 0);

        public MediaProfile[] GetProfiles(Context context)
        {
            // The "All" type asks the device to fill in every configuration of each profile, which
            // the encoder, audio and PTZ lookups below read.
            return GetCached(context, "GetProfiles", c => Call(c, x => x.GetProfiles(new GetProfiles2Request { Type = new[] { "All" } }).Profiles) ?? new MediaProfile[0]);
        }

        public override IList<string> GetVideoSourceTokens(Context context)
        {
            // Derived from the cached configurations, with no extra device call; for source tokens
            // A, A, B it gives [A, B].
            return GetVideoSourceConfigurations(context)?.Select(x => x.SourceToken).Distinct().ToList();
        }

        public override void SetVideoEncoderConfiguration(string profileToken, Data.VideoEncoderConfiguration configuration, Context context)
        {
            // As in Media 1.0, the cached profile's encoder object is edited in place and then
            // sent whole.
            var encoder = GetProfiles(context).FirstOrDefault(x => x.token == profileToken)?.Configurations?.VideoEncoder;
            if (encoder == null || configuration == null)
            {
                return;
            }

            // The encoding string is copied as given, with no check against the device's options;
            // a null or empty string keeps the current encoding.
            if (!string.IsNullOrEmpty(configuration.Encoding))
            {
                encoder.Encoding = configuration.Encoding;
            }

            if (configuration.Resolution != null)
            {
                encoder.Resolution = new VideoResolution2 { Width = configuration.Resolution.Width, Height = configuration.Resolution.Height };
            }

            encoder.Quality = configuration.Quality;
            // A new rate control here gets no encoding interval, unlike the Media 1.0 path.
            encoder.RateControl = encoder.RateControl ?? new VideoRateControl2();
            encoder.RateControl.FrameRateLimit = configuration.FrameRateLimit;
            encoder.RateControl.BitrateLimit = configuration.BitrateLimit;
            if (configuration.GovLength.HasValue)
            {
                // Setting GovLengthSpecified makes the serializer include the GOP length; without
                // it the value would not be sent.
                encoder.GovLength = configuration.GovLength.Value;
                encoder.GovLengthSpecified = true;
            }

            Call(context, x => x.SetVideoEncoderConfiguration(encoder));
            ForgetProfiles(context);
        }

        public override string GetRtspUrl(string profileToken, Data.RtspStreamType rtspStreamType, Context context)
        {
            string protocol;
            // Media 2 names the transport by string: RTP over TCP maps to "RTSP", RTP over HTTP to
            // "RtspOverHttp", and anything else to "RtspUnicast".
            switch (rtspStreamType)
            {
                case Data.RtspStreamType.RtpOverTcp:
                    protocol = "RTSP";
                    break;
                case Data.RtspStreamType.RtpOverHttp:
                    protocol = "RtspOverHttp";
                    break;
                default:
                    protocol = "RtspUnicast";
                    break;
            }

            // Media 2 returns the URI string itself, so no unwrapping is needed.
            return Call(context, x => x.GetStreamUri(protocol, profileToken));
        }

        public override AudioDecoderConfiguration[] GetAudioDecoderConfigurations(Context context)
        {
            return Call(context, x => x.GetAudioDecoderConfigurations(new GetAudioDecoderConfigurations2Request()).Configurations);
        }

        public override AudioOutputConfiguration[] GetAudioOutputConfigurations(Context context)
        {
            return Call(context, x => x.GetAudioOutputConfigurations(new GetAudioOutputConfigurations2Request()).Configurations);
        }

        public override AudioOutputConfigurationOptions GetAudioOutputConfigurationOptions(Context context)
        {
            return Call(context, x => x.GetAudioOutputConfigurationOptions(null, null));
        }

        public override VideoAnalyticsConfiguration[] GetVideoAnalyticsConfigurations(Context context)
        {
            return Call(context, x => x.GetAnalyticsConfigurations(new GetAnalyticsConfigurations2Request()).Configurations);
        }

        public override bool GetIsAudioEncoderConfigurationCompatible(string profileToken, Context context)
        {
            var current = GetProfiles(context).FirstOrDefault(x => x.token == profileToken)?.Configurations?.AudioEncoder?.token;
            if (current == null)
            {
                return false;
            }

            // Passing the profile token asks for the configurations the device offers for that
            // profile; a null list gives false.
            var compatible = Call(context, x => x.GetAudioEncoderConfigurations(new GetAudioEncoderConfigurations2Request { ProfileToken = profileToken }).Configurations);
            return compatible?.Any(x => x.token == current) == true;
        }

        public override bool SetCompatibleAudioEncoderConfiguration(string profileToken, Context context)
        {
            var token = Call(context, x => x.GetAudioEncoderConfigurations(new GetAudioEncoderConfigurations2Request { ProfileToken = profileToken }).Configurations)?.FirstOrDefault()?.token;
            // Short-circuits, so with no configuration nothing is added and the cache is kept.
            return token != null && AddConfiguration(profileToken, "AudioEncoder", token, context);
        }

        public override bool SetupAudioDecoder(string profileToken, Context context)
        {
            // In Media 2 every configuration sits under Configurations, so a missing
            // Configurations counts as no decoder.
            if (GetProfiles(context).FirstOrDefault(x => x.token == profileToken)?.Configurations?.AudioDecoder != null)
            {
                return true;
            }

            var token = Call(context, x => x.GetAudioDecoderConfigurations(new GetAudioDecoderConfigurations2Request { ProfileToken = profileToken }).Configurations)?.FirstOrDefault()?.token;
            // Takes the first decoder configuration listed for the profile and adds it through the
            // shared AddConfiguration path.
            return token != null && AddConfiguration(profileToken, "AudioDecoder", token, context);
        }

        public override bool SetupAudioOutput(string profileToken, Context context)
        {
            if (GetProfiles(context).FirstOrDefault(x => x.token == profileToken)?.Configurations?.AudioOutput != null)
            {
                return true;
            }

            var token = Call(context, x => x.GetAudioOutputConfigurations(new GetAudioOutputConfigurations2Request { ProfileToken = profileToken }).Configurations)?.FirstOrDefault()?.token;
            return token != null && AddConfiguration(profileToken, "AudioOutput", token, context);
        }

        protected override WcfVideoSourceConfiguration[] ReadVideoSourceConfigurations(Context context)
        {
            return Call(context, x => x.GetVideoSourceConfigurations(new GetVideoSourceConfigurations2Request()).Configurations);
        }

        protected override IEnumerable<ProfileConfiguration> CreateProfileConfigurations(Context context)
        {
            foreach (var profile in GetProfiles(context))
            {
                var encoder = profile.Configurations?.VideoEncoder;
                yield return new ProfileConfiguration(profile.token)
                {
                    Name = profile.Name,
                    SourceObject = profile,
                    PtzConfiguration = profile.Configurations?.PTZ,
                    VideoSourceConfiguration = profile.Configurations?.VideoSource,
                    VideoEncoderConfiguration = ToData(encoder),
                    VideoEncoderConfigurationOptions = encoder == null
                        ? new List<Data.VideoEncoderConfigurationOptions>()
                        : ReadOptions(() => Call(context, x => x.GetVideoEncoderConfigurationOptions(new GetVideoEncoderConfigurationOptions2Request
                        {
                            ConfigurationToken = encoder.token,
                            ProfileToken = profile.token
                        }).Options)?.Select(ToData).ToList())
                };
            }
        }

        /// <summary>
        /// Adds exactly one configuration reference of the given type; returns true once the call
        /// comes back, while a failure surfaces as an exception from Call and the cache is not
        /// cleared.
        /// </summary>
        private bool AddConfiguration(string profileToken, string type, string token, Context context)
        {
            Call(context, x => x.AddConfiguration(new AddConfiguration2Request
            {
                ProfileToken = profileToken,
                Configuration = new[] { new ConfigurationRef { Type = type, Token = token } }
            }));
            ForgetProfiles(context);
            return true;
        }

        /// <summary>
        /// A profile without a video encoder gets null as its encoder data.
        /// </summary>
        private static Data.VideoEncoderConfiguration ToData(VideoEncoder2Configuration encoder)
        {
            if (encoder == null)
            {
                return null;
            }

            return new Data.VideoEncoderConfiguration
            {
                Token = encoder.token,
                Name = encoder.Name,
                Encoding = encoder.Encoding,
                Resolution = encoder.Resolution == null ? null : new Data.VideoResolution { Width = encoder.Resolution.Width, Height = encoder.Resolution.Height },
                Quality = encoder.Quality,
                FrameRateLimit = (int)Math.Round(encoder.RateControl?.FrameRateLimit ?? 0),
                BitrateLimit = encoder.RateControl?.BitrateLimit ?? 0,
                GovLength = encoder.GovLengthSpecified ? encoder.GovLength : (int?)null
            };
        }

        /// <summary>
        /// Media 2 lists frame rates and the GOP length range as space-separated numbers.
        /// </summary>
        private static Data.VideoEncoderConfigurationOptions ToData(VideoEncoder2ConfigurationOptions options)
        {
            // For example, "7.5 15 30" becomes [7.5, 15, 30].
            var frameRates = ParseList(options.FrameRatesSupported);
            var govLengths = ParseList(options.GovLengthRange);
            return new Data.VideoEncoderConfigurationOptions
            {
                Encoding = options.Encoding,
                Resolutions = options.ResolutionsAvailable?.Select(x => new Data.VideoResolution { Width = x.Width, Height = x.Height }).ToList() ?? new List<Data.VideoResolution>(),
                QualityRange = options.QualityRange?.ToRangeF(),
                FrameRateRange = frameRates.Count == 0 ? null : new Data.Range<int> { Min = (int)Math.Ceiling(frameRates.Min()), Max = (int)Math.Floor(frameRates.Max()) },
                BitrateRange = ToRange(options.BitrateRange),
                GovLengthRange = govLengths.Count == 0 ? null : new Data.Range<int> { Min = (int)govLengths.Min(), Max = (int)govLengths.Max() }
            };
        }

        private static List<float> ParseList(string text)
        {
            // Null text counts as empty; repeated spaces make no empty entries, and entries
            // ParseAsFloat gives no value for are dropped, so "5  x 10" gives [5, 10].
            return (text ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.ParseAsFloat())
                .Where(x => x.HasValue)
                .Select(x => x.Value)
                .ToList();
        }
    }
}
