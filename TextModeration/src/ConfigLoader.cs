/*
 * Reads model_path, vocab_path and max_length from key=value lines into a ModelConfig; a missing
 * file yields empty paths and a max length of 258.
 */
using System.IO;
using System;

namespace TextModeration.TM
{
    public class ConfigLoader
    {
        /// <summary>
        /// Loads configuration from config.txt file and returns an immutable config object.
        /// </summary>
        public static ModelConfig Load(string configPath)
        {
            string modelPath = "", vocabPath = "";
            int maxLength = 258; // default value
            if (File.Exists(configPath))
            {
                var lines = File.ReadAllLines(configPath);
                foreach (var l in lines)
                {
                    var line = l.Trim();
                    // Keys match by prefix, and the last matching line wins. A key line without
                    // '=' throws, and an unparsable max_length leaves maxLength at 0 because
                    // TryParse writes 0 on failure.
                    if (line.StartsWith("model_path")) modelPath = line.Split('=')[1].Trim();
                    else if (line.StartsWith("vocab_path")) vocabPath = line.Split('=')[1].Trim();
                    else if (line.StartsWith("max_length")) int.TryParse(line.Split('=')[1].Trim(), out maxLength);
                }

            }

            return new ModelConfig
            {
                ModelPath = modelPath,
                VocabPath = vocabPath,
                MaxLength = maxLength
            };
        }
    }
}
