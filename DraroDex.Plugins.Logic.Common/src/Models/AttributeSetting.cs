/*
 * Holds four separate lists of attribute setting items, one each for people, faces, vehicles and
 * license plate recognition.
 */
using System.Collections.Generic;
using DraroDex.Plugins.Logic.Common.Domain.Models;

namespace DraroDex.Plugins.Logic.Common.Models
{
    public class AttributeSetting
    {
        /// <summary>
        /// Each list starts empty rather than null, so callers can add to it or enumerate it
        /// without a null check.
        /// </summary>
        public List<AttributeSettingItem> PeopleAttributeSettings { get; set; } = new List<AttributeSettingItem>();
        public List<AttributeSettingItem> FaceAttributeSettings { get; set; } = new List<AttributeSettingItem>();
        public List<AttributeSettingItem> VehicleAttributeSettings { get; set; } = new List<AttributeSettingItem>();
        public List<AttributeSettingItem> LPRAttributeSettings { get; set; } = new List<AttributeSettingItem>();
    }
}
