/*
 * Holds the base and model directories given to Init and builds a new ModelConfigDll from them on
 * every Config read. Only Threshold comes from a MessagePack file; the model path, the vocab path
 * and a MaxLength of 256 are fixed. Init must run first, because it starts Log and clears
 * ConfigPath, and Config throws while either directory is empty.
 * EmbeddedDataManager.GetOrCreateConfig sets ConfigPath afterwards, so later reads take the
 * threshold from that file instead of baseDir's config3.dll.
 */
using System;
using System.IO;

namespace TextModeration.TM {
    public static class ConfigData {
        private static string _baseDir;
        private static string _modelDir;
        // config3.dll as last given to EmbeddedDataManager.GetOrCreateConfig, read in place of
        // baseDir's so that Threshold comes from the file the host keeps.
        internal static string ConfigPath;

        /// <summary>
        /// baseDir is for config3.dll and the debug log. modelDir for onnx and config4.dll.
        /// </summary>
        public static void Init(string baseDir, string modelDir) {
            // for dll file path
            _baseDir = baseDir;
            _modelDir = modelDir;
            // Clearing here means a repeated Init drops a path set by an earlier
            // GetOrCreateConfig, so GetOrCreateConfig has to be called after Init for its path to
            // take effect.
            ConfigPath = null;

            // Log receives the raw baseDir and expands environment variables on its own.
            Log.Init(baseDir);

            if (!string.IsNullOrEmpty(baseDir)) { 
                _baseDir = Environment.ExpandEnvironmentVariables(baseDir);
            } else {
                System.Diagnostics.Debug.WriteLine($"_baseDir is NULL");
            }

            if (!string.IsNullOrEmpty(modelDir)) {
                _modelDir = Environment.ExpandEnvironmentVariables(modelDir);
            } else {
                System.Diagnostics.Debug.WriteLine($"_modelDir is NULL");
            }
        }

        public static ModelConfigDll Config {
            get {
                if (string.IsNullOrEmpty(_baseDir) || string.IsNullOrEmpty(_modelDir))
                    throw new InvalidOperationException("ConfigData hasn't been initialized.");

                // A missing file, a read error or undeserializable data leaves Threshold at 90,
                // and the file never supplies the other three fields.
                float threshold = 90;
                string path = ConfigPath ?? Path.Combine(_baseDir, "config3.dll");
                if (File.Exists(path)) {
                    try {
                        byte[] fileData = File.ReadAllBytes(path);
                        using (var stream = new MemoryStream(fileData)) {
                            var value = MessagePack.MessagePackSerializer.Deserialize<ModelConfigDll>(stream);
                            threshold = value.Threshold;
                        }
                    } catch(Exception ex) {
                        Log.DebugLog($"Config load failed fallback threshold=90. Error: {ex.Message}");
                    }
                } else {
                    Log.DebugLog($"Config load failed fallback threshold=90");
                }
                return new ModelConfigDll() {
                    ModelPath = Path.Combine(_modelDir, "model_dynamic_quantized.onnx"),
                    VocabPath = Path.Combine(_modelDir, "config4.dll"),
                    MaxLength = 256,
                    Threshold = threshold,
                };
            }
        }
    }
}
