/*
 * Extends FilterDataItem with a match kind, a group id, and lists of plate texts and plate ids.
 */
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class LPRFilterDataItem : FilterDataItem
    {
        public enum LPRItemType
        {
            GroupName = 1,
            OwnerName = 2,
            LicensePlate = 3,
            ExactLicensePlate = 4
        }

        public LPRItemType ItemType { get; set; }
        public int GroupId { get; set; }
        /// <summary>
        /// Both lists start empty rather than null, so callers can add to them at once.
        /// </summary>
        public List<string> Plates { get; set; } = new List<string>();
        public List<int> PlateIds { get; set; } = new List<int>();
    }
}
