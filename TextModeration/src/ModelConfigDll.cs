using MessagePack;
using System.Collections.Generic;

namespace TextModeration.TM {
    /// <summary>
    /// Key indexes define the MessagePack array layout; changing or reordering them breaks reading
    /// of files already written.
    /// </summary>
    [MessagePackObject]
    public class WordListData {
        [Key(0)]
        public List<WordItem> Words { get; set; }
    }

    [MessagePackObject]
    public class WordItem {
        [Key(0)]
        public string Word { get; set; }
        [Key(1)]
        public int Flag { get; set; }
    }

    /// <summary>
    /// Same layout is written by GetOrCreateConfig, so Key numbers must stay stable across builds.
    /// </summary>
    [MessagePackObject]
    public class ModelConfigDll {
        [Key(0)]
        public string ModelPath { get; set; }

        [Key(1)]
        public string VocabPath { get; set; }

        [Key(2)]
        public int MaxLength { get; set; }

        /// <summary>
        /// Compared against model output by TextModerator; the built-in default is 90.
        /// </summary>
        [Key(3)]
        public float Threshold { get; set; }
    }

    /// <summary>
    /// Represents an encrypted data package.
    /// This class is serializable with MessagePack and holds the encrypted data
    /// along with the necessary key and Initialization Vector (IV) for decryption.
    /// </summary>
    [MessagePackObject]
    public class EncryptedPackage {
        /// <summary>
        /// Gets or sets the encrypted data.
        /// This is the actual data in an encrypted format.
        /// </summary>
        [Key(0)]
        public byte[] EncryptedData { get; set; }

        /// <summary>
        /// Gets or sets the encryption key.
        /// This is a byte array used in the encryption process.
        /// Be cautious with how you store and handle this key to ensure security.
        /// </summary>
        [Key(1)]
        public byte[] Key { get; set; }

        /// <summary>
        /// Gets or sets the Initialization Vector (IV).
        /// The IV is a byte array often used in cryptographic processes to ensure
        /// that the same plaintext block does not generate the same ciphertext.
        /// </summary>
        [Key(2)]
        public byte[] IV { get; set; }
    }
}
