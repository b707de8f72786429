/*
 * Drives ConfigurationManager against a config file in the per-test data folder, with the two GPUs
 * that WizardTestBase describes. The tests cover a failed load, a load that takes the rendering
 * GPU from the saved adapters and reorders them, change tracking that Save clears, Merge of a
 * tested configuration, NormalizeConfig's handling of the rendering GPU, and the rules for turning
 * decode and encode on. Saved files are built with PassedAdapter and WriteConfig and read back
 * with ReadConfig.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CentralServer;
using DirectX.Performance;
using Garvanex.Wizards.Wizards.HardwareWizard;
using Xunit;

namespace Garvanex.Wizards.Tests
{
    /// <summary>
    /// ConfigurationManager over the machine's GPUs (the decoder tester), as the wizard makes it.
    /// </summary>
    public class ConfigurationManagerTests : WizardTestBase
    {
        [Fact]
        public void Load_OfABrokenFile_FailsAndLeavesAnEmptyChangedConfiguration()
        {
            File.WriteAllText(ConfigFile, "{ not json");
            var manager = new ConfigurationManager();

            // A file that is not valid JSON makes Load return false and leaves an empty
            // configuration that counts as changed, so a later Save writes it out.
            Assert.False(manager.Load(ConfigFile));
            Assert.Empty(manager.Configuration.adapterArray);
            Assert.True(manager.GetIsChanged());
        }

        [Fact]
        public void Load_TakesTheRenderingGpu_PutsDetectedGpusFirst_AndSaveEndsTheChanges()
        {
            // An interface id that the GPU file does not list, placed first in the saved file.
            var unknown = PassedAdapter(@"PCI\GONE", 999, canRender: false);
            WriteConfig(unknown, PassedAdapter(Gpu2, 102, canRender: false), PassedAdapter(Gpu1, 101, canRender: true));
            var manager = new ConfigurationManager();

            Assert.True(manager.Load(ConfigFile));

            // The rendering GPU comes from the saved adapter whose render flag is set.
            Assert.Equal(Gpu1, manager.RenderingInterfaceId);
            // The detected GPUs end up ahead of the unknown one, whatever their order in the file.
            Assert.Equal(new[] { Gpu1, Gpu2, @"PCI\GONE" }, manager.Configuration.adapterArray.Select(x => x.interfaceId));
            // Loading and reordering alone do not count as a change.
            Assert.False(manager.GetIsChanged());

            manager.SetDecode(Gpu2, false);
            Assert.True(manager.GetIsChanged());
            manager.Save(ConfigFile);
            Assert.False(manager.GetIsChanged());
            // Save writes the turned-off decode flag to the file as 0.
            Assert.Equal(0u, ReadConfig().adapterArray.Single(x => x.interfaceId == Gpu2).decode);
        }

        [Fact]
        public void Merge_ReplacesAdaptersById_AndTakesDisplaysAndParametersWhole()
        {
            WriteConfig(PassedAdapter(Gpu1, 101, canRender: true));
            var manager = new ConfigurationManager();
            manager.Load(ConfigFile);
            // Test parameters that decode on both GPUs and render on Gpu1.
            var tested = new Configuration { time = "now", testParameters = ConfigurationManager.GetParameters(new[] { Gpu1, Gpu2 }, Gpu1) };
            var gpu1 = PassedAdapter(Gpu1, 101, canRender: true);
            var gpu2 = PassedAdapter(Gpu2, 102, canRender: false);
            tested.adapterArray.AddRange(new[] { gpu2, gpu1 });
            tested.displayArray.Add(new Display { name = "display" });

            manager.Merge(tested);

            // The tested adapter objects take the place of the loaded Gpu1 entry and add Gpu2, in
            // Gpu1, Gpu2 order even though the tested list had Gpu2 first.
            Assert.Equal(new[] { gpu1, gpu2 }, manager.Configuration.adapterArray);
            // Displays and parameters are taken as the same instances, not copied.
            Assert.Same(tested.displayArray, manager.Configuration.displayArray);
            Assert.Same(tested.testParameters, manager.Configuration.testParameters);
            Assert.Equal(new List<string> { Gpu1, Gpu2 }, manager.Configuration.testParameters.decodeAdapterInterfaceIdArray);
            Assert.Equal("now", manager.Configuration.time);
        }

        [Fact]
        public void NormalizeConfig_MarksTheRenderingGpu_AndAddsOnlyANonDefaultOneThatIsMissing()
        {
            var manager = new ConfigurationManager();
            manager.Initialize();

            // Gpu1 is the default GPU in the GPU file, so making it the rendering GPU adds no
            // adapter.
            manager.RenderingInterfaceId = Gpu1;
            manager.NormalizeConfig();
            Assert.Empty(manager.Configuration.adapterArray);

            manager.RenderingInterfaceId = Gpu2;
            manager.NormalizeConfig();
            // Gpu2 is not the default and is missing, so it is added with render and supported
            // set, and with status Unknown because it has no test results.
            var added = manager.Configuration.adapterArray.Single();
            Assert.Equal(Gpu2, added.interfaceId);
            Assert.Equal(1u, added.render);
            Assert.Equal(1u, added.supported);
            Assert.Equal(GpuStatus.Unknown, added.GetStatus());

            // Without a rendering GPU, the render flag of the added adapter is cleared again.
            manager.RenderingInterfaceId = null;
            manager.NormalizeConfig();
            Assert.Equal(0u, added.render);
        }

        [Fact]
        public void Enabling_NeedsAPassedGpu_AndEncodingAlsoTheCodec_AndNeverAv1()
        {
            var untested = PassedAdapter(Gpu2, 102, canRender: false);
            // With its performance results removed, this adapter no longer counts as Passed.
            untested.performanceArray.Clear();
            var passed = PassedAdapter(Gpu1, 101, canRender: true);
            // Encoder capabilities for AV1 are added, so refusing AV1 below cannot come from
            // missing capabilities.
            passed.encoderCapsArray.Add(new EncoderCapabilities { codecId = (int)ImageCodec.CODEC_AV1, minWidth = 128, minHeight = 128, maxWidth = 4096, maxHeight = 4096 });
            WriteConfig(passed, untested);
            var manager = new ConfigurationManager();
            manager.Load(ConfigFile);

            // Decoding cannot be turned on for a GPU without a passed test, and the flag stays
            // off.
            Assert.False(manager.SetDecode(Gpu2, true));
            Assert.False(manager.GetDecode(Gpu2));
            Assert.False(manager.SetH265Enabled(Gpu2, true));
            Assert.True(manager.SetDecode(Gpu1, true));
            Assert.True(manager.SetEncode(Gpu1, ImageCodec.CODEC_H264, true));
            // The passed adapter has encoder capabilities only for codec id 1, so H.265 encoding
            // is refused.
            Assert.False(manager.SetEncode(Gpu1, ImageCodec.CODEC_H265, true));
            Assert.False(manager.SetEncode(Gpu1, ImageCodec.CODEC_AV1, true));
            Assert.Equal(new uint[] { (uint)ImageCodec.CODEC_H264 }, manager.GetAdapter(Gpu1).encode);
            // An interface id unknown to the configuration is refused.
            Assert.False(manager.SetDecode(@"PCI\GONE", true));
        }
    }
}
