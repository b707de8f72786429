/*
 * Holds the hardware wizard's adapter configuration in memory and keeps it consistent with the GPU
 * adapters the provider reported when this instance was built. Load reads JSON from disk, takes
 * the rendering adapter from the file, normalizes the data and keeps a serialized snapshot. Save
 * normalizes, writes the file and refreshes that snapshot, and GetIsChanged compares the current
 * serialization against it. The Set methods switch per-adapter decode, h265Enabled and encode
 * flags, and allow turning them on only for adapters whose status is Passed. NormalizeConfig runs
 * inside Load, Save and Merge; it rewrites render flags from RenderingInterfaceId and puts
 * adapters in hardware order.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Garvanex;
using Garvanex.Infrastructure;
using CentralServer;
using DirectX.Performance;
using Newtonsoft.Json;
using ImageCodec = CentralServer.ImageCodec;

#endregion

namespace Garvanex.Wizards.Wizards.HardwareWizard
{
    /// <summary>
    /// ConfigurationManager class provides interface to manipulate configuration data.
    /// </summary>
    public class ConfigurationManager
    {
        /// <summary>
        /// Source of the adapter list, the default adapter id and test runs. NormalizeConfig calls
        /// it again through GetDefaultAdapterInterfaceId on each run.
        /// </summary>
        private readonly IHardwareWizardProvider _hardwareProvider;

        /// <summary>
        /// Serialized snapshot taken after a successful Load or Save. It is null after Initialize
        /// or a failed Load, so GetIsChanged then reports a change.
        /// </summary>
        private string _json;

        public ConfigurationManager()
            : this(new RealHardwareWizardProvider())
        {
        }

        /// <summary>
        /// Captured once in the constructor, so later hardware changes are not seen by this
        /// instance. Its order defines the order NormalizeConfig gives to adapterArray.
        /// </summary>
        public readonly GpuAdapterData[] AdapterData;
        private Configuration _configuration = new Configuration();

        public ConfigurationManager(IHardwareWizardProvider hardwareProvider)
        {
            if (hardwareProvider == null)
            {
                throw new ArgumentNullException(nameof(hardwareProvider));
            }

            this._hardwareProvider = hardwareProvider;
            this.AdapterData = this._hardwareProvider.GetGpuAdapters();
        }

        /// <summary>
        /// Interface id of the adapter chosen for rendering. Load sets it from the file, and
        /// NormalizeConfig treats it as the source of truth: only adapters with this id get render
        /// set to 1.
        /// </summary>
        public string RenderingInterfaceId { get; set; }

        /// <summary>
        /// Current test configuration
        /// </summary>
        public Configuration Configuration => _configuration;

        public Adapter GetAdapter(string interfaceId) => _configuration.GetAdapter(interfaceId);

        public Adapter GetAdapter(GpuAdapterData gpuAdapterData) => _configuration.GetAdapter(gpuAdapterData.interfaceId);

        /// <summary>
        /// Returns false when the id is not in the configuration; otherwise returns true only when
        /// decode equals 1.
        /// </summary>
        public bool GetDecode(string interfaceId)
        {
            var adapter = _configuration.GetAdapter(interfaceId);

            if (adapter is null)
            {
                return false;
            }

            return adapter.decode == 1;
        }

        public string GetDefaultAdapterInterfaceId() => _hardwareProvider.GetDefaultAdapterInterfaceId();

        /// <summary>
        /// Looks the id up in the captured hardware list rather than in the configuration, and
        /// returns null when no adapter matches.
        /// </summary>
        public string GetGpuName(string interfaceId) => this.AdapterData.FirstOrDefault(x => x.interfaceId == interfaceId)?.driverName;

        /// <summary>
        /// Get hardware interface ids
        /// </summary>
        public string[] GetHardwareInterfaceIds() => this.AdapterData.Where(x => x.type == GpuAdapterData.AdapterType.AdapterHardware).Select(adapter => adapter.interfaceId).ToArray();

        /// <summary>
        /// Check is test configuration was changed or not since last load
        /// </summary>
        public bool GetIsChanged()
        {
            // Compares the whole serialized configuration with the snapshot, so any field change
            // counts, including a different order of adapterArray.
            var json = JsonConvert.SerializeObject(_configuration);

            return _json != json;
        }

        /// <summary>
        /// Get test parameters. Test parameters is default values for decoding testing procedure of hardware gpu display adapters. 
        /// Note. Provides default value testParameters.bufferingFactor == 0 according to C++ logic
        /// </summary>
        public static TestParameters GetParameters(IEnumerable<string> decodeAdapterInterfaceIds, string renderAdapterInterfaceId)
        {
            // bufferingFactor is left at its default. The decode ids are copied into a new list,
            // so later changes to the source sequence do not reach the parameters; a null sequence
            // makes ToList throw.
            return new TestParameters
            {
                frameDelay = 40,
                duration = 1,
                coolDown = 4,
                keyFrameOnly = 1,
                trace = 1,
                decodeAdapterInterfaceIdArray = decodeAdapterInterfaceIds.ToList(),
                renderAdapterInterfaceId = renderAdapterInterfaceId
            };
        }

        /// <summary>
        /// Drops both the configuration and the snapshot, so GetIsChanged returns true until the
        /// next successful Load or Save.
        /// </summary>
        public void Initialize()
        {
            _json = null;
            _configuration = new Configuration();
        }

        /// <summary>
        /// Loads and validates data from given file name. 
        /// Note.The method NormalizeConfig will be applied to loaded data implicitly.
        /// </summary>
        /// <param name="filename">the file name of json file to load</param>
        /// <returns>result of data loading, false - if json file is missing or incorrect json format</returns>
        public bool Load(string filename)
        {
            try
            {
                var json = File.ReadAllText(filename);

                // Deserialize returns null on malformed JSON. The next step then throws, and the
                // catch below resets state, which is how a bad file ends up returning false.
                _configuration = Deserialize(json);

                // Must run before NormalizeConfig. Normalization rewrites every render flag from
                // RenderingInterfaceId, so reading the id first keeps the file's rendering choice
                // instead of a stale value.
                this.RenderingInterfaceId = GetRenderingDeviceInterfaceId();

                NormalizeConfig();

                // The snapshot is taken after normalization, so changes made by normalization
                // itself do not show up in GetIsChanged.
                _json = JsonConvert.SerializeObject(_configuration);

                return true;
            }
            catch
            {
                // Any failure, including a missing file, leaves an empty configuration and no
                // snapshot.
                _json = null;
                _configuration = new Configuration();

                return false;
            }
        }

        public void Merge(Configuration configuration)
        {
            // Adapters are merged one by one through AddOrUpdateAdapter. Displays, test
            // parameters, time and version are replaced outright by the incoming values. The
            // snapshot is not refreshed here, so a merge can show up as a change.
            foreach (var item in configuration.adapterArray)
            {
                _configuration.AddOrUpdateAdapter(item);
            }

            _configuration.displayArray = configuration.displayArray;
            _configuration.testParameters = configuration.testParameters;
            _configuration.time = configuration.time;
            _configuration.version = configuration.version;

            NormalizeConfig();
        }

        /// <summary>
        /// Saves current configuration to given file name.
        /// Note. The method NormalizeConfig will be applied to loaded data implicitly.
        /// </summary>
        public void Save(string filename)
        {
            // Normalizing before serializing makes the file and the new snapshot hold the same
            // ordered state as memory.
            NormalizeConfig();

            var json = JsonConvert.SerializeObject(_configuration);

            File.WriteAllText(filename, json);

            // Updated only after the write succeeds. If WriteAllText throws, GetIsChanged keeps
            // comparing against the last successfully saved or loaded state.
            _json = json;
        }

        /// <summary>
        /// The return value says whether the requested state took effect. Enabling succeeds only
        /// when the status is Passed; otherwise decode is forced to 0 and false is returned.
        /// Disabling always succeeds for a known adapter, and an unknown id returns false with no
        /// change.
        /// </summary>
        public bool SetDecode(string interfaceId, bool value)
        {
            var adapter = _configuration.GetAdapter(interfaceId);

            if (adapter is null)
            {
                return false;
            }

            if (value)
            {
                if (adapter.GetStatus() == GpuStatus.Passed)
                {
                    adapter.decode = 1;

                    return true;
                }
                else
                {
                    adapter.decode = 0;

                    return false;
                }
            }
            else
            {
                adapter.decode = 0;

                return true;
            }
        }

        /// <summary>
        /// Follows the same rules as SetDecode, applied to the h265Enabled flag.
        /// </summary>
        public bool SetH265Enabled(string interfaceId, bool value)
        {
            var adapter = _configuration.GetAdapter(interfaceId);

            if (adapter is null)
            {
                return false;
            }

            if (value)
            {
                if (adapter.GetStatus() == GpuStatus.Passed)
                {
                    adapter.h265Enabled = 1;

                    return true;
                }
                else
                {
                    adapter.h265Enabled = 0;

                    return false;
                }
            }
            else
            {
                adapter.h265Enabled = 0;

                return true;
            }
        }

        /// <summary>
        /// Enabling also requires GetCanEncode for the codec. For example, a Passed adapter that
        /// cannot encode the codec has it switched off, and the call returns false.
        /// </summary>
        public bool SetEncode(string interfaceId, ImageCodec codec, bool value)
        {
            var adapter = _configuration.GetAdapter(interfaceId);

            if (adapter is null)
            {
                return false;
            }

            if (value)
            {
                if (adapter.GetStatus() == GpuStatus.Passed && adapter.GetCanEncode(codec))
                {
                    adapter.SetEncode(codec, true);

                    return true;
                }
                else
                {
                    adapter.SetEncode(codec, false);

                    return false;
                }
            }
            else
            {
                adapter.SetEncode(codec, false);

                return true;
            }
        }

        /// <summary>
        /// Configuration normalization procedure. Provides:
        /// * conversion of the configuration adapter elements order to ordering of adapters from GetHardwareGpuInfo method
        /// * resolving multigpu configuration
        /// * ensures all tested adapter & display configuration data exists
        /// * IMPORTANT === ensures rendering device exists. In other way will be merged information about rendering device.
        /// </summary>
        public void NormalizeConfig()
        {
            // Replaces missing lists with empty ones so the steps below and later callers can
            // iterate adapterArray and displayArray.
            if (_configuration.displayArray is null)
            {
                _configuration.displayArray = new List<Display>();
            }

            if (_configuration.adapterArray is null)
            {
                _configuration.adapterArray = new List<Adapter>();
            }

            foreach (var item in _configuration.adapterArray)
            {
                // Recomputes render on every adapter, so a render flag loaded from the file
                // survives only when its id equals RenderingInterfaceId.
                item.render = (uint)(item.interfaceId == RenderingInterfaceId ? 1 : 0);
            }

            var adapter = _configuration.adapterArray.FirstOrDefault(x => x.render == 1);

            // When no configured adapter carries the rendering id and that id is not the default
            // adapter, an entry is built from the captured hardware data, marked render and
            // supported, and added. If the id is not among the captured adapters, nothing is
            // added.
            if (adapter is null && RenderingInterfaceId is { } && RenderingInterfaceId != GetDefaultAdapterInterfaceId())
            {
                var adapterData = this.AdapterData.FirstOrDefault(x => x.interfaceId == RenderingInterfaceId);

                var preferredAdapter = adapterData is null ? null : adapterData.ToAdapter();

                if (preferredAdapter is { })
                {
                    preferredAdapter.render = 1;
                    preferredAdapter.supported = 1;

                    _configuration.AddOrUpdateAdapter(preferredAdapter);
                }
            }

            // Collects configured adapters in hardware order and skips hardware that has no
            // configuration entry. For example, hardware [A, B, C] with C and A configured yields
            // [A, C], so Reorder puts A at index 0 and C at index 1.
            var adapters = AdapterData.Select(gpuAdapterData => _configuration.GetAdapter(gpuAdapterData.interfaceId))
                .Where(adapter => adapter is not null)
                .ToList();

            for (var index = 0; index < adapters.Count; index++)
            {
                _configuration.Reorder(adapters[index].interfaceId, index);
            }
        }

        /// <summary>
        /// Runs gpu testing procedure.
        /// </summary>
        /// <param name="parameters">test parameters</param>
        /// <param name="configurationBuilder">includes event handler for cconfiguration update info while testing progress</param>
        /// <param name="cancellationToken">process cancellationToken</param>
        internal void Test(TestParameters parameters, TestHandler configurationBuilder, CancellationToken cancellationToken)
        {
            try
            {
                _hardwareProvider.Test(parameters, configurationBuilder, cancellationToken);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns null instead of throwing on malformed JSON; Load relies on the next step failing
        /// to reset state.
        /// </summary>
        private Configuration Deserialize(string json)
        {
            try
            {
                return JsonConvert.DeserializeObject<Configuration>(json);
            }
            catch
            {
                return null;
            }
        }

        private string GetRenderingDeviceInterfaceId()
        {
            // Only an adapter flagged with both canRender and render counts, and the first such
            // entry wins. Null means the configuration names no usable rendering adapter.
            var adapter = _configuration.adapterArray.FirstOrDefault(x => x.canRender == 1 && x.render == 1);

            if (adapter is { })
            {
                return adapter.interfaceId;
            }

            return null;
        }
    }
}
