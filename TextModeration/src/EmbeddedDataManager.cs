/*
 * Supplies word lists and model settings. The built-in whitelist and blacklist text is parsed once
 * into WordListData. The GetOrCreate methods return MessagePack data from a given path, or write
 * the built-in default there when the file is missing or unreadable. The encrypted variant stores
 * the list as tab-separated lines, AES-encrypted under a PBKDF2-derived key and IV, and wraps them
 * with that key and IV in an EncryptedPackage. ParseWordList is the shared text format for both
 * the built-in lists and decrypted files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using MessagePack;
using System.Security.Cryptography;

namespace TextModeration.TM {
    public class EmbeddedDataManager {
        // Double-checked locking ensures the lists are parsed only once on first access.
        private static WordListData _whitelist;
        private static WordListData _blacklist;

        // ***WARNING***
        // Keys should be kept secret
        private const string KEY_PHRASE = "<KEY_PHRASE>";
        private const string SALT = "<SALT>";

        // Parameters for PBKDF2 (Password-Based Key Derivation Function 2)
        private const int PBKDF2_ITERATIONS = 10000; // The "strength" of the key derivation, higher is more secure but slower
        private const int AES_KEY_SIZE = 32; // 32 bytes (256 bits)
        private const int AES_BLOCK_SIZE = 16; // 16 bytes (128 bits)

        /// <summary>
        /// A single lock object guards both lists, so the first parse of one list also blocks the
        /// first access to the other.
        /// </summary>
        private static readonly object _lockObject = new object();

        public static WordListData Whitelist {
            get {
                if (_whitelist == null) {
                    lock (_lockObject) {
                        if (_whitelist == null)
                            _whitelist = ParseWordList(WhitelistData.Whitelist);
                    }
                }
                return _whitelist;
            }
        }

        public static WordListData Blacklist {
            get {
                if (_blacklist == null) {
                    lock (_lockObject) {
                        if (_blacklist == null)
                            _blacklist = ParseWordList(BlacklistData.Blacklist);
                    }
                }
                return _blacklist;
            }
        }

        public static ModelConfigDll Config => ConfigData.Config;

        /// <summary>
        /// Turns each non-blank line into a WordItem. When the last whitespace-separated token is
        /// exactly 0 or 1, that token is the flag and the remaining tokens, rejoined with single
        /// spaces, are the word; otherwise the whole trimmed line is the word with flag 0. For
        /// example, "bad  word\t1" gives Word "bad word" and Flag 1, while "word 2" gives Word
        /// "word 2" and Flag 0.
        /// </summary>
        private static WordListData ParseWordList(List<string> lines) {
            var words = new List<WordItem>();

            foreach (string line in lines) {
                var trimmed = line.Trim();
                if (string.IsNullOrEmpty(trimmed)) continue;

                var parts = Regex.Split(trimmed, @"\s+");
                if (parts.Length == 0) continue;

                var lastPart = parts[parts.Length - 1];
                int flag = 0;
                string word;

                // Is lastPart flag 0 or 1?
                if (lastPart == "0" || lastPart == "1") {
                    flag = int.Parse(lastPart);

                    // Join the first word to N-1 words with space
                    word = string.Join(" ", parts.Take(parts.Length - 1));
                } else {
                    // Everything is the word.
                    flag = 0;
                    word = trimmed;
                }

                words.Add(new WordItem { Word = word, Flag = flag });
            }
            return new WordListData { Words = words };
        }


        public static WordListData GetOrCreateWhitelist(string path) {
            return GetOrCreateData(path, Whitelist);
        }

        public static WordListData GetOrCreateBlacklist(string path) {
            return GetOrCreateData(path, Blacklist);
        }

        /// <summary>
        /// ConfigPath is set before Config is read, so the default passed below already takes its
        /// threshold from this path when that file exists.
        /// </summary>
        public static ModelConfigDll GetOrCreateConfig(string path) {
            ConfigData.ConfigPath = path;
            return GetOrCreateData(path, Config);
        }


        /// <summary>
        /// Returns the file's content deserialized as T when reading and deserializing succeed.
        /// Otherwise it serializes defaultData, writes it to filePath (replacing an existing
        /// unreadable file) and returns defaultData itself. A failure while writing is not caught
        /// here and reaches the caller.
        /// </summary>
        private static T GetOrCreateData<T>(string filePath, T defaultData) {
            if (File.Exists(filePath)) {
                try {
                    byte[] fileData = File.ReadAllBytes(filePath);
                    Log.DebugLog($"Successfully read from file path={filePath}");
                    using (var stream = new MemoryStream(fileData)) {
                        return MessagePackSerializer.Deserialize<T>(stream);
                    }
                }
                catch (Exception ex) {
                    Log.DebugLog($"Deserialization failed: {ex.Message}");
                }
            }

            using (var stream = new MemoryStream()) {
                MessagePackSerializer.Serialize(stream, defaultData);
                File.WriteAllBytes(filePath, stream.ToArray());
            }
            Log.DebugLog($"Create file with default data. {filePath}");
            return defaultData;
        }

        /// <summary>
        /// Uses the same fallback as GetOrCreateData, except that the file holds an
        /// EncryptedPackage. Because EncryptAndCreateData only logs its errors, defaultData is
        /// returned even when nothing could be written.
        /// </summary>
        public static WordListData GetOrCreateEncryptedData(string filePath, WordListData defaultData) {
            if (File.Exists(filePath)) {
                try {
                    Log.DebugLog($"Read and decrypt from file path={filePath}");
                    return DecryptAndGetData(filePath);
                }
                catch (Exception ex) {
                    Log.DebugLog($"Decryption failed: {ex.Message}");
                }
            }

            EncryptAndCreateData(filePath, defaultData);
            Log.DebugLog($"Encrypt and create file with default data. {filePath}");

            return defaultData;
        }

        /// <summary>
        /// The key and IV depend only on the constant phrase and salt, so each call derives the
        /// same pair.
        /// </summary>
        private static void EncryptAndCreateData(string filePath, WordListData defaultData) {
            try {
                // Preparation
                var keyPhrase = KEY_PHRASE;
                var salt = Encoding.UTF8.GetBytes(SALT);

                // キーとIVを導出
                var (key, iv) = DeriveKeyAndIV(keyPhrase, salt);

                // WordItem を "WORD [TAB] FLAG" の形に並べる
                var lines = new List<string>();
                foreach (var w in defaultData.Words) {
                    // タブ区切り
                    lines.Add(w.Word + "\t" + w.Flag.ToString());
                }
                // The tab and Environment.NewLine are the separators that DecryptAndGetData and
                // ParseWordList split on when reading back, so a Word containing a newline comes
                // back as separate entries.
                string wholeText = string.Join(Environment.NewLine, lines);

                var encryptedBytes = EncryptAes(wholeText, key, iv);

                // Use the class that contains a file data and key and iv.
                var package = new EncryptedPackage {
                    EncryptedData = encryptedBytes,
                    Key = key,
                    IV = iv
                };

                // Serialize the chunk
                using (var stream = new MemoryStream()) {
                    MessagePackSerializer.Serialize(stream, package);
                    File.WriteAllBytes(filePath, stream.ToArray());
                }

            }
            catch (Exception ex) {
                // Errors are only logged here, so GetOrCreateEncryptedData still returns
                // defaultData as if the write had worked.
                Log.DebugLog($"EncryptAndCreateData failed. path={filePath}, error: {ex.Message}");
            }
        }


        /// <summary>
        /// Decrypts with the Key and IV stored in the package rather than deriving them again. It
        /// then splits the text on Environment.NewLine, drops empty lines and parses the rest with
        /// ParseWordList. Any exception passes to GetOrCreateEncryptedData, which falls back to the
        /// default.
        /// </summary>
        private static WordListData DecryptAndGetData(string filePath) {

            try {
                byte[] fileData = File.ReadAllBytes(filePath);

                // Deserialize the chunk
                EncryptedPackage package;
                using (var stream = new MemoryStream(fileData)) {
                    package = MessagePackSerializer.Deserialize<EncryptedPackage>(stream);
                }

                // Decrypt data
                string wholeText;
                using (var aes = Aes.Create()) {
                    aes.Key = package.Key;
                    aes.IV = package.IV;

                    using (var ms = new MemoryStream(package.EncryptedData))
                    using (var cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Read))
                    using (var sr = new StreamReader(cs, Encoding.UTF8)) {
                        wholeText = sr.ReadToEnd();
                    }
                }

                // Parse As List directly
                List<string> lines = wholeText
                    .Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                    .ToList();

                return ParseWordList(lines);
            }
            catch (Exception) {
                throw;
            }
        }

        /// <summary>
        /// Both values come from one PBKDF2-SHA256 output stream: the first 32 bytes become the
        /// AES-256 key and the next 16 become the IV.
        /// </summary>
        private static (byte[] Key, byte[] IV) DeriveKeyAndIV(string p, byte[] s) {
            using (var deriveBytes = new Rfc2898DeriveBytes(p, s, PBKDF2_ITERATIONS, HashAlgorithmName.SHA256)) {
                var key = deriveBytes.GetBytes(AES_KEY_SIZE);
                var iv = deriveBytes.GetBytes(AES_BLOCK_SIZE);
                return (key, iv);
            }
        }

        private static byte[] EncryptAes(string text, byte[] key, byte[] iv) {
            using (var aes = Aes.Create()) {
                aes.Key = key;
                aes.IV = iv;

                // Encrypt the string to an array of bytes. 
                using (var ms = new MemoryStream())
                using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write)) {
                    byte[] textBytes = Encoding.UTF8.GetBytes(text);
                    cs.Write(textBytes, 0, textBytes.Length);
                    // FlushFinalBlock writes the padded last block, so the ciphertext in ms is
                    // incomplete until this call.
                    cs.FlushFinalBlock();

                    // Return the encrypted bytes from the memory stream. 
                    return ms.ToArray();
                }
            }
        }
    }
}
