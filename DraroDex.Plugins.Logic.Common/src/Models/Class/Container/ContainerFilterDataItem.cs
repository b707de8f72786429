/*
 * Filter entry for containers that adds a group id, an item kind, and two lists, plate strings and
 * plate ids, each starting empty.
 */
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace DraroDex.Plugins.Logic.Common.Models.Class.Container
{
    public class ContainerFilterDataItem : FilterDataItem
    {
        /// <summary>
        /// Numbering starts at 1, so a default ItemType of 0 matches none of these names.
        /// </summary>
        public enum OCRItemType
        {
            GroupName = 1,
            OwnerName = 2,
            LicensePlate = 3,
            ExactLicensePlate = 4,
        }

        public int GroupId { get; set; }
        public OCRItemType ItemType { get; set; }
        public List<string> Plates { get; set; } = new List<string>();
        public List<int> PlateIds { get; set; } = new List<int>();
    }
}
