/*
 * Holds the body of an AI app data reply: a data_flag string, one db_data item and the entries of
 * all_list.
 */
using DraroDex.Plugins.Logic.Common.Models.Class;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse
{
    public class AIAppDataResponse
    {
        [JsonProperty(PropertyName = "data_flag")]
        public string DataFlag { get; set; }
        [JsonProperty(PropertyName = "db_data")]
        public AIAppDataResponseItem AIAppDataResponseItem { get; set; }
        /// <summary>
        /// Stays null when all_list is absent, since nothing in this class creates the list.
        /// </summary>
        [JsonProperty(PropertyName = "all_list")]
        public List<DataItem> AppDataItems { get; set; }
        }
}
