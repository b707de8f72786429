using Microsoft.ML.Tokenizers;
using Microsoft.ML.OnnxRuntime;
using Microsoft.ML.OnnxRuntime.Tensors;
using System;
using System.Collections.Generic;

namespace TextModeration.TM {
    /// <summary>
    /// A stateful service that initializes word lists and a text multilabel classifier
    /// once, and then provides a simple, high-performance method to check input text repeatedly.
    /// </summary>
    public class ModerationService : IDisposable, System.ComponentModel.INotifyPropertyChanged {
        private readonly ModelConfig config;
        private readonly WordListManager wordListManager;
        private readonly TextModerator moderator;
        // Event
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        // Threshold
        private float _threshold;

        /// <summary>
        /// Setting raises PropertyChanged; the new value is used by the next Moderate call.
        /// </summary>
        public float Threshold {
            get => _threshold;
            set {
                _threshold = value;
                OnPropertyChanged(nameof(Threshold));
            }
        }

        /// <summary>
        /// Initializes a new instance of the ModerationService class and pre-loads all necessary resources.
        /// </summary>
        /// <param name="config">The ModelConfig object.</param>
        /// <param name="whitelist">List of whitelised terms</param>
        /// <param name="blacklist">List of blacklised terms</param>
        public ModerationService(ModelConfig config, IEnumerable<WordItem> whitelist, IEnumerable<WordItem> blacklist) {
            this.config = config;
            wordListManager = new WordListManager(whitelist, blacklist);
            // Model is loaded once here and released in Dispose; config.VocabPath is not passed
            // on.
            moderator = new TextModerator(config.ModelPath, config.MaxLength);

            Threshold = config.Threshold;
        }

        /// <summary>
        /// Check if the input text is toxic or normal. This method will incorporate whitelist and blacklist
        /// if a text contains whitelised or blacklised terms.
        /// </summary>
        /// <param name="inputText">The text to check.</param>
        /// <returns>A ModerationResult object containing the detailed result.</returns>
        public ModerationResult Moderate(string inputText) {
            var result = new ModerationResult();

            Log.DebugLog("--------------------------------");
            Log.DebugLog($"Moderation starts with InputText={inputText}");

            if (string.IsNullOrWhiteSpace(inputText)) {
                result.ErrorMessage = "Text input cannot be empty.";
                Log.DebugLog($"Moderattion error with empty input");
                return result;
            }

            // Inputs over 1000 characters are rejected before the model runs and return with Label
            // unset.
            if (inputText.Length > 1000) {
                result.ErrorMessage = "Text input exceeds 1000 characters.";
                Log.DebugLog($"Moderate error too long length={inputText.Length}");
                return result;
            }

            // ========================
            // Check by AI/LLM
            // ========================
            Log.DebugLog($"LLM check starts");

            var resultLLM = moderator.ModerateText(inputText, Threshold);
            result.Label = resultLLM.Label;
            result.Probability = resultLLM.Probability;
            result.PredictedClass = resultLLM.PredictedClass;
            result.ErrorMessage = resultLLM.ErrorMessage;

            Log.DebugLog($"LLM check finished");

            // ========================
            // Check by Whitelist/Blacklist
            // ========================
            Log.DebugLog($"Whitelist/Blacklist check starts");

            // Case-sensitive ordinal match against "toxic"; a null Label from the model result
            // would throw here.
            var wlbl = result.Label.Equals("toxic");

            // If a text contains these terms, the word list result overrides the LLM label
            var resultWLBL = wordListManager.CheckWhitelistBlacklist(inputText, wlbl);
            // A non-empty list result replaces only Label; Probability and PredictedClass keep the
            // model's values.
            if (!string.IsNullOrEmpty(resultWLBL.Item2)) {
                result.Label = resultWLBL.Item2;
                Log.DebugLog($"Moderation result is by Whitelist/Blacklist. result={resultWLBL.Item2}");

                return result;
            }

            Log.DebugLog($"Moderation result is by LLM. label={result.Label}, prob={result.Probability}");

            return result;
        }

        /// <summary>
        /// Splits on line breaks, then commas, trimming each item. Example: "a, b\nc" yields a, b
        /// and c.
        /// </summary>
        private List<string> ParseExcludePhrases(string excludeText) {
            if (string.IsNullOrWhiteSpace(excludeText)) return new List<string>();

            // 1_行で ※("\r\n") or 改行("\n") で分割
            string[] lines = excludeText
                .Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);

            var resultList = new List<string>();

            // 2_各行を "," で分割し、前後の空白を除去してリストに追加
            foreach (var line in lines) {
                string[] parts = line.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in parts) {
                    string trimmedItem = item.Trim();
                    if (trimmedItem != "") {
                        resultList.Add(trimmedItem);
                    }
                }
            }
            return resultList;
        }

        public void OnPropertyChanged(string propertyName) =>
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));

        #region IDisposable Support
        private bool _DisposedValue = false;

        /// <summary>
        /// Only the moderator holds resources to release; a second Dispose does nothing.
        /// </summary>
        protected virtual void Dispose(bool dispose) {
            if (!this._DisposedValue) {
                if (dispose) {
                    // Release InferenceSession
                    moderator.Dispose();
                }
                _DisposedValue = true;
            }
        }


        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
