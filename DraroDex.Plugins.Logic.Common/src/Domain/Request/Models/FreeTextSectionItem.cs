/*
 * One free-text matching entry made of a prompt to match, a prompt to exclude, a language and a
 * similarity value, all strings.
 */
using Newtonsoft.Json;
using System;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.Models
{
    [Serializable]
    public class FreeTextSectionItem
    {
        [JsonProperty(PropertyName = "match_prompt")]
        public string MatchPrompt { get; set; }

        [JsonProperty(PropertyName = "without_prompt")]
        public string WithoutPrompt { get; set; }

        [JsonProperty(PropertyName = "language")]
        public string Language { get; set; }

        /// <summary>
        /// Sent as a string, and no numeric range is checked here.
        /// </summary>
        [JsonProperty(PropertyName = "similarity")]
        public string Similarity { get; set; }
    }
}
