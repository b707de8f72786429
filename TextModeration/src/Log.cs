/*
 * Writes timestamped debug lines to a per-day text file in the base directory, but only if a
 * configD.dll file was there when Init ran. The check runs once in Init, so adding or deleting
 * that file later changes nothing until Init is called again. DebugLog does nothing before Init.
 */
using System;
using System.IO;

namespace TextModeration.TM {
    public static class Log {
        private static string _baseDir;
        private static bool _debugEnabled;

        /// <summary>
        /// DebugLog 有効フラグ
        /// </summary>
        public static bool DebugEnabled => _debugEnabled;

        /// <summary>
        /// DebugLog の出力先ディレクトリ設定
        /// </summary>
        public static void Init(string baseDir) {
            _baseDir = baseDir;

            // 初期化時に一度だけチェック
            _debugEnabled = false;
            if (string.IsNullOrEmpty(_baseDir)) {
                System.Diagnostics.Debug.WriteLine($"_baseDir is NULL");
            } else {
                var expandDir = Environment.ExpandEnvironmentVariables(_baseDir);
                string path = Path.Combine(expandDir, "configD.dll");
                _debugEnabled = File.Exists(path);

                // ========== for debug only ==========
                System.Diagnostics.Debug.WriteLine($"Init baseDir={_baseDir}");
                System.Diagnostics.Debug.WriteLine($"DebugLogFlag={_debugEnabled}");
                // These calls come after _debugEnabled is set, so they write only when logging is
                // on.
                DebugLog("++++++++++++++++++++++++++++++++++++++++");
                DebugLog($"Init baseDir={_baseDir}");
                DebugLog($"DebugLogFlag={_debugEnabled}");

                // ========== for debug only ==========
            }
        }

        /// <summary>
        /// デバッグ用ファイル出力
        /// </summary>
        public static void DebugLog(string message) {
            if (!_debugEnabled) return;
            if (string.IsNullOrEmpty(_baseDir)) return;

            // 出力時刻を取得し、メッセージに付与
            var logTimeDt = DateTime.Now;
            // Invariant culture keeps the digits and separators fixed whatever the machine's
            // culture, and the time shown is local time.
            string logTime = logTimeDt.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            var nowMsg = logTime + " " + message;

            var expandDir = Environment.ExpandEnvironmentVariables(_baseDir);
            string path = Path.Combine(expandDir, $"DebugLog_{DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)}.txt");

            // AppendAllText creates the day's file when needed, and an IO error here is not
            // caught, so it reaches the caller of DebugLog.
            File.AppendAllText(path, nowMsg + Environment.NewLine);

            // デバッグ
            System.Diagnostics.Debug.WriteLine(nowMsg);
        }

    }
}
