/*
 * Combines the classifier's toxic flag with a blacklist and a whitelist to decide whether input
 * text is acceptable. CheckWhitelistBlacklist starts from the classifier verdict, and any
 * blacklist hit overrides it to invalid. It returns early when the text is non-toxic and has no
 * blacklist hit. After that, an exact whole-input whitelist match, or a whitelist entry found
 * inside a blacklisted input word, overrides the verdict back to valid. MatchBlackList decides
 * each blacklist hit and collects the offending input words for that last step.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TextModeration.TM;

namespace TextModeration.TM //keep same namespace with other file
{
    public class WordListManager
    {
        private readonly List<WordItem> whitelist;
        private readonly List<WordItem> blacklist;

        public WordListManager(IEnumerable<WordItem> whitelist, IEnumerable<WordItem> blacklist)
        {
            // ToList copies the given sequences, so later changes to the caller's collections do
            // not reach this instance.
            this.whitelist = whitelist.ToList();
            this.blacklist = blacklist.ToList();
        }

        /// <summary>
        /// Check input text against whitelist & blacklist.
        /// Return tuple: (IsValid, ResultMessage)
        /// </summary>
        public (bool IsValid, string ResultMessage) CheckWhitelistBlacklist(string input, bool isToxic)
        {
            var matchedfinalBlackListWords = new List<string>();
            var foundWords = new List<string>();
            var matchedWhitelistWords = new List<string>(); 
            var reMatchBlacklistInWhitelist = new List<string>();
            // The returned message is whichever list check set it last, or empty when none did.
            bool isValid = !isToxic;
            string message = string.Empty;
            var lower = input.ToLower();

            foreach (var item in blacklist)
            {
                if (MatchBlackList(input,item, ref matchedfinalBlackListWords))
                {
                    isValid = false;
                    message = "blacklisted";
                    foundWords.Add(item.Word);
                }
            }
            if (foundWords.Count > 0) Log.DebugLog($"Blacklist: Hit word={string.Join(",", foundWords.Distinct())}");
            else Log.DebugLog($"Blacklist: No hit");

            // A toxic verdict, or any blacklist hit, continues on to the whitelist checks.
            if (!isToxic && foundWords.Count == 0)
            { isValid = true; message = "LLM: Yes & Blacklist: Not include"; Log.DebugLog("LLM: Yes & Blacklist: Not include"); return (isValid, message); }

            foreach (var item in whitelist)
            {
                // This compares the whole input, not its words: the whitelist entry "hello"
                // matches the input "Hello" but not "hello there".
                if (item.Word.ToLower().Equals(lower))
                {
                    isValid = true;
                    message = "whitelisted";
                    matchedWhitelistWords.Add(item.Word);
                }
            }
            if (matchedWhitelistWords.Count > 0) Log.DebugLog($"Whitelist: Hit word={string.Join(",", matchedWhitelistWords.Distinct())}");
            else Log.DebugLog($"Whitelist: No hit");

            //RE-check white for black hit words
            foreach (var badword in matchedfinalBlackListWords)
            {
                foreach (var item in whitelist)
                {
                    // Substring test against the lowercased blacklist words, with the whitelist
                    // entry lowercased as well.
                    if (badword.Contains(item.Word.ToLower()))
                    {
                        // A single whitelisted bad word makes the whole input valid, even if other
                        // collected words match no whitelist entry.
                        isValid = true; message = "whitelisted"; reMatchBlacklistInWhitelist.Add(item.Word);
                        break;
                    }
                }
            }
            if (reMatchBlacklistInWhitelist.Count > 0) Log.DebugLog($"Re Match Blacklist in Whitelist: Hit word={string.Join(",", reMatchBlacklistInWhitelist.Distinct())}");
            else Log.DebugLog($"Re Match Blacklist in Whitelist: No hit");


            // A toxic input with no list hit keeps an empty message and isValid stays false, as
            // set from the classifier verdict.
            var msg = string.IsNullOrEmpty(message) ? "none" : message;
            Log.DebugLog($"Whitelist/Blacklist check result={msg}");
            return (isValid, message);
        }

        private bool MatchBlackList(string input, WordItem item, ref List<string> badInputWords)
        {
            // Flag 0 matches anywhere, even inside longer words, and records each input word that
            // contains the entry. Other flags need a whole-word match and record nothing, so the
            // whitelist re-check skips them. For example, the entry "ass" with flag 0 on "Classic
            // pass" records "classic" and "pass"; with any other flag it matches neither word.
            if (item.Flag == 0)
            {
                string lowerInput = input.ToLower();
                string lowerWord = item.Word.ToLower();
                if (lowerInput.Contains(lowerWord))
                {
                    var matches = Regex.Matches(lowerInput, @"\w+").Cast<Match>().Select(m => m.Value);
                    foreach (var m in matches)
                        if (m.Contains(lowerWord)) badInputWords.Add(m);
                    return true;
                }
                return false;
            }
            else
            {
                // Regex.Escape makes entries containing regex metacharacters match literally.
                var pattern = @"\b" + Regex.Escape(item.Word) + @"\b";
                return Regex.IsMatch(input, pattern, RegexOptions.IgnoreCase);
            }
        }
    }

}
