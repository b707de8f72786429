/*
 * Unserialized settings holder mirroring ModelConfigDll's four fields: model, vocab, length,
 * threshold.
 */
namespace TextModeration.TM {
    public class ModelConfig {
        public string ModelPath { get; set; }
        public string VocabPath { get; set; }
        public int MaxLength { get; set; }
        public float Threshold { get; set; }
    }

}
