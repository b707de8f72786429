/*
 * Feature preset for a people search. It holds the search type, a search thumbnail with its box as
 * strings, a second coordinate set, an object and camera reference with a shot time, and the
 * free-text and photo similarity settings.
 */
using System;
using DraroDex.Plugins.Logic.Common;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class PeopleItemPreset : FeaturePreset
    {
        /// <summary>
        /// Searches default to the attribute tab. IsResearchByObjectID defaults to false, and
        /// ShotDateTime is DateTime.MinValue when unset.
        /// </summary>
        public SelectedTabPeopleSearch SearchType { get; set; } = SelectedTabPeopleSearch.PeopleAttribute;
        public String SearchThumbnail { get; set; }
        public String CoordinateX { get; set; }
        public String CoordinateY { get; set; }
        public String Width { get; set; }
        public String Height { get; set; }
        public String Upperbody1CoordinateX { get; set; }
        public String Upperbody1CoordinateY { get; set; }
        public String Upperbody1Width { get; set; }
        public String Upperbody1Height { get; set; }

        public String ObjectID { get; set; }
        public DateTime ShotDateTime { get; set; }

        public String CameraID { get; set; }

        public bool IsResearchByObjectID { get; set; } = false;

        public String PhotoSimilarity { get; set; }

        public String FreeTextMatching { get; set; }

        public String FreeTextWithout { get; set; }

        public String FreeTextSimilarity { get; set; }
    }
}
