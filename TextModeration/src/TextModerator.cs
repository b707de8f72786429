/*
 * Runs a multi-label text classifier through OnnxRuntime. The constructor loads the vocabulary
 * lines from PackedDataProvider into a BertTokenizerWrapper and opens an InferenceSession.
 * ModerateText checks the input, encodes it without padding and feeds three [1, n] int64 tensors
 * to the model. It then reads the first output through OnnxRuntimeCompatHelper and maps per-class
 * sigmoids to a ModerationResult. Inference errors go into ErrorMessage instead of being thrown,
 * and Dispose releases the session.
 */
using Microsoft.ML.OnnxRuntime;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace TextModeration.TM
{
    public class TextModerator
    {
        private readonly BertTokenizerWrapper tokenizer;
        private readonly InferenceSession session;
        private readonly int maxLength;
        private bool disposedValue;

        public TextModerator(string modelPath, int maxLength = 258)
        {
            disposedValue = false;
            try
            {
                Log.DebugLog($"TextModerator init start model={modelPath} maxLength={maxLength}");
                if (!File.Exists(modelPath))
                    throw new FileNotFoundException($"Model file {modelPath} not found.");

                this.maxLength = maxLength;

                // Joining the lines with newlines and wrapping their UTF-8 bytes in a stream gives
                // BertTokenizer.Create the one-token-per-line layout it reads.
                var vocabLines = PackedDataProvider.GetData();
                Log.DebugLog($"Read from config4.dll, lines count={vocabLines.Count}");
                string vocabText = string.Join(Environment.NewLine, vocabLines);
                byte[] vocabBytes = Encoding.UTF8.GetBytes(vocabText);
                var vocabStream = new MemoryStream(vocabBytes);
                tokenizer = new BertTokenizerWrapper(vocabStream, maxLength);

                var options = new SessionOptions();
                // Uses half the logical processors, never fewer than 1: 8 gives 4, while 1 gives
                // 0, which is raised to 1.
                options.IntraOpNumThreads = Math.Max(1, Environment.ProcessorCount / 2);
                session = new InferenceSession(modelPath, options);
                Log.DebugLog("TextModerator init success");
            }
            catch (Exception ex)
            {
                Log.DebugLog($"TextModerator init failed error={ex.Message}");
                // Every construction failure, including a missing model file, surfaces as an
                // ApplicationException whose message embeds the stack traces.
                throw new ApplicationException("Failed to initialize TextModerator: " + ex.Message + ". StackTrace: " + ex.StackTrace + ". Inner: " + ex.InnerException?.Message + ". Inner Stacktrace:" + ex.InnerException?.StackTrace, ex);
            }
        }

        private static void GetFullDllsPath()
        {
            GetFullDllPath("vcruntime140.dll");
            GetFullDllPath("vcruntime140_1.dll");
            GetFullDllPath("msvcp140.dll");
            GetFullDllPath("onnxruntime.dll");
        }

        /// <summary>
        /// Only the module name is lowercased, so dllName must be given in lowercase to match. A
        /// missing module throws inside the try, so the caller sees that error rewrapped as "Error
        /// checking native ...".
        /// </summary>
        public static void GetFullDllPath(string dllName)
        {
            try
            {
                var process = Process.GetCurrentProcess();
                foreach (ProcessModule module in process.Modules)
                {
                    if (module.ModuleName.ToLower() == dllName)
                        return;
                }
                throw new ApplicationException($"{dllName} not found in native modules");
            }
            catch (Exception ex)
            {
                throw new ApplicationException($"Error checking native {dllName}: {ex.Message} {Environment.NewLine}");
            }
        }

        public ModerationResult ModerateText(string inputText, float threshold = 0.5f)
        {
            var results = new ModerationResult();
            try
            {
                // Each rejected or failed request returns a result carrying ErrorMessage, so
                // callers should check that field before reading Label.
                if (string.IsNullOrWhiteSpace(inputText))
                {
                    results.ErrorMessage = "Text input cannot be empty.";
                    Log.DebugLog("Inference error with empty input");
                    return results;
                }
                if (inputText.Length > 1000)
                {
                    results.ErrorMessage = "Text input exceeds 1000 characters.";
                    Log.DebugLog($"Inference error with too long length={inputText.Length}");
                    return results;
                }

                // Without padding, the n in shape [1, n] equals the token count of this input.
                var encoding = tokenizer.Encode(inputText, false);

                long[] inputIds = encoding.InputIds.Select(x => (long)x).ToArray();
                long[] attentionMask = encoding.AttentionMask.Select(x => (long)x).ToArray();
                long[] tokenTypeIds = encoding.TokenTypeIds.Select(x => (long)x).ToArray();
                long[] shape = new long[] { 1, encoding.InputIds.Length };

                using (var inputIdsValue = OrtValue.CreateTensorValueFromMemory<long>(inputIds, shape))
                using (var attentionMaskValue = OrtValue.CreateTensorValueFromMemory<long>(attentionMask, shape))
                using (var tokenTypeIdsValue = OrtValue.CreateTensorValueFromMemory<long>(tokenTypeIds, shape))
                {
                    // These keys must equal the model's input names; otherwise Run throws, and the
                    // catch turns the error into ErrorMessage.
                    var inputs = new Dictionary<string, OrtValue>
                    {
                        { "input_ids", inputIdsValue },
                        { "attention_mask", attentionMaskValue },
                        { "token_type_ids", tokenTypeIdsValue }
                    };

                    using (var output = session.Run(new RunOptions { }, inputs, session.OutputNames))
                    {
                        // Logits are read from the start of the flat buffer, so only the first row
                        // of the batch is used, and numClasses comes from the second dimension.
                        var logits = OnnxRuntimeCompatHelper.GetTensorDataAsArray<float>(output[0]).ToArray();
                        var outShape = output[0].GetTensorTypeAndShape().Shape;
                        int numClasses = (int)outShape[1];

                        var probs = new float[numClasses];
                        // Each class gets its own sigmoid rather than a softmax, so the
                        // probabilities need not sum to 1; a logit of 0 gives 0.5, and a logit of
                        // 2 gives about 0.88.
                        for (int i = 0; i < numClasses; i++)
                            probs[i] = 1f / (1f + (float)Math.Exp(-logits[i]));

                        var lables = new string[6] { "toxic", "severe_toxic", "obscene", "threat", "insult", "identity_hate" };
                        // The labels are used only for logging; outputs past the sixth are named
                        // class6, class7 and so on.
                        var probsLables = probs.Select((p, i) => $"{(i < lables.Length ? lables[i] : $"class{i}")}={p}");
                        Log.DebugLog($"Inference probs: {string.Join(",", probsLables)}");

                        // On ties, IndexOf returns the first index holding the maximum.
                        int pred = Array.IndexOf(probs, probs.Max());
                        float score = probs[0];
                        // The verdict uses only class 0 and a strict comparison: with the default
                        // threshold of 0.5, a probability of exactly 0.5 counts as non-toxic.
                        string label = score > threshold ? "toxic" : "non-toxic";

                        results.Label = label;
                        results.Probability = score;
                        results.PredictedClass = pred;
                        Log.DebugLog($"Inference finished label={label}, score={score}, threshold={threshold}, predicted={pred}");                    
                    }
                }
            }
            catch (Exception ex)
            {
                results.ErrorMessage = $"Inference error: {ex.Message}";
                Log.DebugLog($"Inference exception error={ex.Message}");
            }
            return results;
        }

        protected virtual void Dispose(bool disposing)
        {
            // The disposedValue flag makes repeated calls harmless; only the session is released,
            // and only when disposing is true.
            if (!disposedValue)
            {
                if (disposing) session.Dispose();
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
