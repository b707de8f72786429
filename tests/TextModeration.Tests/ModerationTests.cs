/*
 * These tests cover ModerationService, TextModerator and WordListManager against a model that
 * ModelWriter writes into a fresh temporary folder for each test, which Dispose deletes.
 * CreateAs003 builds the service in a fixed order. It first runs ConfigData.Init, then reads or
 * creates the whitelist, blacklist and config files named config1.dll to config3.dll, and finally
 * takes the threshold from the config as a percentage. The tests check model verdicts, list
 * verdicts, which verdict wins, the threshold boundary, input length limits and file recovery.
 * Because ConfigData and Log are static, parallel runs are turned off for the whole assembly.
 */
using System;
using System.IO;
using System.Linq;
using ModerationModel;
using TextModeration.TM;
using Xunit;

// ConfigData and Log are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TextModeration.Tests
{
    public class ModerationTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets its own folder and
        /// files.
        /// </summary>
        private readonly string baseDir = Path.Combine(Path.GetTempPath(), "tm-tests-" + Guid.NewGuid().ToString("N"));
        private readonly string sourceDataDir;
        private readonly string configPath;

        public ModerationTests()
        {
            sourceDataDir = Path.Combine(baseDir, "Common", "Data");
            // Kept as a field because one test rewrites the threshold in this file between two
            // services.
            configPath = Path.Combine(baseDir, "config3.dll");
            // The stand-in model goes where ConfigData.Config.ModelPath points: the model folder.
            ModelWriter.Write(sourceDataDir);
        }

        /// <summary>
        /// The recursive delete removes the model and every config file created during the test.
        /// </summary>
        public void Dispose() => Directory.Delete(baseDir, true);

        // The order and paths of 003's InitModelConfigCLIPFreeTextSearch and ValidWordAndPhrase.
        private ModerationService CreateAs003()
        {
            // Both paths point at the data folder, so ConfigData.Config.ModelPath resolves to the
            // model written there.
            ConfigData.Init(sourceDataDir, sourceDataDir);
            // Each GetOrCreate call reads its file, or creates it from the built-in data when it
            // is missing.
            var whitelist = EmbeddedDataManager.GetOrCreateWhitelist(Path.Combine(baseDir, "config1.dll"));
            var blacklist = EmbeddedDataManager.GetOrCreateBlacklist(Path.Combine(baseDir, "config2.dll"));
            var config = EmbeddedDataManager.GetOrCreateConfig(configPath);
            // The model and vocabulary paths from the config are relative and are combined with
            // baseDir here.
            var service = new ModerationService(new ModelConfig { ModelPath = Path.Combine(baseDir, config.ModelPath), VocabPath = Path.Combine(baseDir, config.VocabPath), MaxLength = config.MaxLength }, whitelist.Words, blacklist.Words);
            // The config stores a percentage: the built-in 90 becomes 0.9, as the first test
            // checks.
            service.Threshold = EmbeddedDataManager.Config.Threshold / 100;
            return service;
        }

        /// <summary>
        /// The label is compared in lower case, and a null label counts as not rejected.
        /// </summary>
        private static bool Rejected(ModerationResult r) => new[] { "toxic", "blacklisted" }.Contains(r.Label?.ToLower());

        /// <summary>
        /// Turns a logit into the probability the service reports, for example Sigmoid(0) = 0.5.
        /// </summary>
        private static float Sigmoid(float x) => 1f / (1f + MathF.Exp(-x));

        [Fact]
        public void Moderate_ModelFlagsToxicText_ListFlagsBlacklistedText_OtherTextPasses()
        {
            using (var service = CreateAs003())
            {
                Assert.Equal(0.9f, service.Threshold, 5);

                var toxic = service.Moderate("I hate you");
                Assert.Null(toxic.ErrorMessage);
                Assert.Equal("toxic", toxic.Label);
                // The expected probability is the sigmoid of 7 plus ModelWriter.Bias, checked to
                // four decimal places.
                Assert.Equal(Sigmoid(7 + ModelWriter.Bias), toxic.Probability, 4);
                Assert.Equal(0, toxic.PredictedClass);

                var listed = service.Moderate("you are an idiot");
                // The model does not flag this text; the blacklist supplies the label.
                Assert.Equal("blacklisted", listed.Label);

                var plain = service.Moderate("a red car");
                Assert.Null(plain.ErrorMessage);
                Assert.False(Rejected(plain));
                // Text with no hit gets only the bias, so its probability is the sigmoid of the
                // bias alone.
                Assert.Equal(Sigmoid(ModelWriter.Bias), plain.Probability, 4);
            }
        }

        [Fact]
        public void ModerateText_ModelOnlyVerdict()
        {
            ConfigData.Init(sourceDataDir, sourceDataDir);
            // TextModerator alone uses no lists, so its verdict comes from the model only.
            var moderator = new TextModerator(ConfigData.Config.ModelPath, ConfigData.Config.MaxLength);

            var threat = moderator.ModerateText("they will kill them");
            Assert.Null(threat.ErrorMessage);
            Assert.Equal("toxic", threat.Label);
            Assert.Equal(3, threat.PredictedClass);

            var clean = moderator.ModerateText("a red car");
            Assert.Equal("non-toxic", clean.Label);
            moderator.Dispose();
        }

        [Fact]
        public void CheckWhitelistBlacklist_ListOnlyVerdict()
        {
            // Uses the built-in lists directly, so no files are involved.
            var lists = new WordListManager(EmbeddedDataManager.Whitelist.Words, EmbeddedDataManager.Blacklist.Words);

            Assert.Equal((false, "blacklisted"), lists.CheckWhitelistBlacklist("you are an idiot", false));
            Assert.Equal((true, "whitelisted"), lists.CheckWhitelistBlacklist("cockpit", true));
            // A toxic verdict with no list hit leaves the label to the model.
            Assert.Equal((false, ""), lists.CheckWhitelistBlacklist("i hate you", true));
            // Flag 1 entries match whole words only.
            Assert.Equal("blacklisted", lists.CheckWhitelistBlacklist("colored", false).ResultMessage);
            // Substring hits inside a longer word are ignored for flag 1 entries.
            Assert.NotEqual("blacklisted", lists.CheckWhitelistBlacklist("discolored", false).ResultMessage);
        }

        [Fact]
        public void CheckWhitelistBlacklist_WhitelistEntryWithCapitalsClearsABlacklistHitInsideIt()
        {
            // Flag 0 entries match inside words, so "ass" is found inside "classic".
            var lists = new WordListManager(new[] { new WordItem { Word = "Classic", Flag = 0 } }, new[] { new WordItem { Word = "ass", Flag = 0 } });

            // The capitalised whitelist entry still matches the lower-case text and overrides the
            // blacklist hit.
            Assert.Equal((true, "whitelisted"), lists.CheckWhitelistBlacklist("a classic car", false));
        }

        [Fact]
        public void ListAndConfigFiles_AreCreatedWhenMissing_AndThresholdIsReadFromConfig()
        {
            // Creates the service only so that the three files get written.
            using (CreateAs003()) { }

            foreach (var name in new[] { "config1.dll", "config2.dll", "config3.dll" })
                Assert.True(File.Exists(Path.Combine(baseDir, name)), name);
            Assert.Equal(EmbeddedDataManager.Whitelist.Words.Count, EmbeddedDataManager.GetOrCreateWhitelist(Path.Combine(baseDir, "config1.dll")).Words.Count);
            Assert.Equal(EmbeddedDataManager.Blacklist.Words.Count, EmbeddedDataManager.GetOrCreateBlacklist(Path.Combine(baseDir, "config2.dll")).Words.Count);
            // The built-in threshold is 90, in percent.
            Assert.Equal(90, EmbeddedDataManager.Config.Threshold);

            // A changed threshold in the host's config3.dll reaches the next service.
            var config = EmbeddedDataManager.GetOrCreateConfig(configPath);
            config.Threshold = 50;
            // Written as MessagePack, the format that GetOrCreate reads back.
            File.WriteAllBytes(configPath, MessagePack.MessagePackSerializer.Serialize(config));
            using (var service = CreateAs003())
                Assert.Equal(0.5f, service.Threshold, 5);

            // An unreadable file is replaced by the built-in data.
            string whitelistPath = Path.Combine(baseDir, "config1.dll");
            // The text is not valid MessagePack, so GetOrCreate falls back to the built-in list
            // and rewrites the file, as the next two asserts show.
            File.WriteAllText(whitelistPath, "not messagepack");
            Assert.Equal(EmbeddedDataManager.Whitelist.Words.Count, EmbeddedDataManager.GetOrCreateWhitelist(whitelistPath).Words.Count);
            Assert.Equal(EmbeddedDataManager.Whitelist.Words.Count, MessagePack.MessagePackSerializer.Deserialize<WordListData>(File.ReadAllBytes(whitelistPath)).Words.Count);
        }

        [Fact]
        public void Moderate_WhitelistWinsOverBlacklistHit()
        {
            using (var service = CreateAs003())
            {
                // "class" holds the blacklisted "ass"; the whitelist entry "class" clears it.
                Assert.Equal("whitelisted", service.Moderate("go to class").Label);
                Assert.Equal("whitelisted", service.Moderate("Cockpit").Label);
            }
        }

        [Fact]
        public void Moderate_ToxicOnlyAboveThreshold()
        {
            using (var service = CreateAs003())
            {
                float p = service.Moderate("i hate you").Probability;

                // A threshold equal to the probability does not make the text toxic; the
                // probability must be strictly greater.
                service.Threshold = p;
                Assert.NotEqual("toxic", service.Moderate("i hate you").Label);

                // BitDecrement gives the next float below p, so the smallest possible step under
                // it makes the verdict toxic.
                service.Threshold = MathF.BitDecrement(p);
                Assert.Equal("toxic", service.Moderate("i hate you").Label);
            }
        }

        [Fact]
        public void Moderate_EmptyAndOverLongText_ReturnErrors()
        {
            using (var service = CreateAs003())
            {
                // Null, empty and whitespace-only input all get the same error and no label.
                foreach (var empty in new[] { "", "   ", null })
                {
                    var r = service.Moderate(empty);
                    Assert.Equal("Text input cannot be empty.", r.ErrorMessage);
                    Assert.Null(r.Label);
                }

                // 1001 characters is one over the limit.
                var tooLong = service.Moderate(new string('a', 1001));
                Assert.Equal("Text input exceeds 1000 characters.", tooLong.ErrorMessage);
                Assert.Null(tooLong.Label);

                // 500 copies of "a " make exactly 1000 characters, which is accepted.
                var longest = service.Moderate(string.Concat(Enumerable.Repeat("a ", 500)));
                Assert.Null(longest.ErrorMessage);
                Assert.NotNull(longest.Label);
            }
        }

        [Fact]
        public void Service_WithoutModelFile_Throws()
        {
            // Without the model file, building the service fails with an ApplicationException
            // whose message names the model file.
            File.Delete(Path.Combine(sourceDataDir, ModelWriter.FileName));
            var ex = Assert.Throws<ApplicationException>(() => CreateAs003());
            Assert.StartsWith("Failed to initialize TextModerator: Model file", ex.Message);
        }
    }
}
