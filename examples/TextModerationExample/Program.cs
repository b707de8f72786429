using System;
using System.IO;
using TextModeration.TM;

namespace TextModerationExample
{
    /// <summary>
    /// Does the host's part (as 003's free-text search does): word lists and config in the data
    /// folder, the model from the same folder, then moderates each line given after the folder.
    /// Usage: TextModerationExample DATA_DIR "line one" "line two" ...
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: TextModerationExample DATA_DIR TEXT [TEXT...]");
                return 2;
            }
            string dataDir = Path.GetFullPath(args[0]);
            ConfigData.Init(dataDir, dataDir);
            var whitelist = EmbeddedDataManager.GetOrCreateWhitelist(Path.Combine(dataDir, "config1.dll"));
            var blacklist = EmbeddedDataManager.GetOrCreateBlacklist(Path.Combine(dataDir, "config2.dll"));
            var config = EmbeddedDataManager.GetOrCreateConfig(Path.Combine(dataDir, "config3.dll"));

            using (var service = new ModerationService(new ModelConfig { ModelPath = Path.Combine(dataDir, config.ModelPath), VocabPath = Path.Combine(dataDir, config.VocabPath), MaxLength = config.MaxLength }, whitelist.Words, blacklist.Words))
            {
                service.Threshold = EmbeddedDataManager.Config.Threshold / 100;
                for (int i = 1; i < args.Length; i++)
                {
                    var r = service.Moderate(args[i]);
                    Console.WriteLine($"\"{args[i]}\" => Label={r.Label}, Probability={r.Probability:0.000}, PredictedClass={r.PredictedClass}, ErrorMessage={r.ErrorMessage}");
                }
            }
            return 0;
        }
    }
}
