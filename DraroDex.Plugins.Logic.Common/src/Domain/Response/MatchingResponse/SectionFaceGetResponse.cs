/*
 * Holds the reply for face matching entries. The JSON "matching_list" array is read into a private
 * field. Callers see it only through the getter-only MatchingList. On the first read that finds
 * items, the getter numbers each entry's NoNumber from 1 in list order and then sets a flag, so
 * the numbering happens once per body instance. Each entry extends SectionGetResponse with image
 * ids, name, age, gender and category. It also has three properties without JSON attributes.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;
using System.Collections.Generic;


namespace DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse
{
    public class SectionFaceGetResponse : DefaultResponse<SectionFaceGetResponseBody>
    {
        public SectionFaceGetResponse()
        {
            ResultBody = new SectionFaceGetResponseBody();
        }
    }

    public class SectionFaceGetResponseBody
    {
        [JsonProperty(PropertyName = "result_count")]
        public string ResultCount { get; set; }

        [JsonProperty(PropertyName = "system_type")]
        public string SystemType { get; set; }

        /// <summary>
        /// Newtonsoft fills this private field because it carries JsonProperty. MatchingList is
        /// JsonIgnore, so this field is the only path the list takes in and out of JSON.
        /// </summary>
        [JsonProperty(PropertyName = "matching_list")]
        private List<SectionFaceGetResponseItem> _MatchingList;

        /// <summary>
        /// Marks that numbering has run. It is never reset, so later reads leave NoNumber alone.
        /// </summary>
        [JsonIgnore]
        private bool _IsSortASC = false;

        /// <summary>
        /// The property has no setter, so callers change the list in place rather than replacing
        /// it.
        /// </summary>
        [JsonIgnore]
        public List<SectionFaceGetResponseItem> MatchingList
        {
            get
            {
                // A null or empty list is returned unchanged and the flag stays false. Numbering
                // therefore waits for the first read after items exist.
                if (_MatchingList != null && _MatchingList.Count > 0)
                {
                    if (!_IsSortASC)
                    {
                        // For example, with three items the loop sets NoNumber to 1, 2 and 3 in
                        // their current order. Items added after that first numbered read keep
                        // whatever NoNumber they already had.
                        for (int c = 0; c < _MatchingList.Count; c++)
                        {
                            _MatchingList[c].NoNumber = c + 1;
                        }
                        _IsSortASC = true;
                    }
                }
                return _MatchingList;
            }
          
        }


        public SectionFaceGetResponseBody()
        {
            // Starting with an empty list means the getter returns a non-null list unless the JSON
            // supplies an explicit null.
            _MatchingList = new List<SectionFaceGetResponseItem>();
        }

    }

    public class SectionFaceGetResponseItem : SectionGetResponse
    {

        [JsonProperty(PropertyName = "image_id_list")]
        public List<ImageIDListResponse> ImageIDList { get; set; }

        [JsonProperty(PropertyName = "last_name")]
        public string LastName { get; set; }

        [JsonProperty(PropertyName = "first_name")]
        public string FirstName { get; set; }

        [JsonProperty(PropertyName = "age")]
        public string Age { get; set; }

        [JsonProperty(PropertyName = "gender")]
        public string Gender { get; set; }

        [JsonProperty(PropertyName = "category")]
        public string Category { get; set; }

        /// <summary>
        /// These three properties carry no JsonProperty, so Newtonsoft reads and writes them under
        /// their C# names. NoNumber is set by the body's getter, not by the reply data.
        /// </summary>
        public string MultiAIServerName { get; set; }

        public int NoNumber { get; set; }
        
        public int Sequential { get; set; }


    }
}
