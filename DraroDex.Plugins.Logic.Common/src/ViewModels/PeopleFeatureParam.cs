/*
 * Holds two on/off people filters, recognizable face only and colour images only, and turns them
 * into PeopleFeature filter entries for the base class. Setting either flag notifies and
 * immediately rebuilds the entry list.
 */
using DraroDex.Plugins.Logic.Common.Models;
using RM = DraroDex.Plugins.Logic.Common.Properties.Resources;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class PeopleFeatureParam : FeatureParams
    {
        private bool _IsWithRecognizableFace = false;
        /// <summary>
        /// Selection Only with Recognizable Face
        /// </summary>
        public bool IsWithRecognizableFace
        {
            get => _IsWithRecognizableFace;
            set
            {
                _IsWithRecognizableFace = value;
                OnPropertyChanged("IsWithRecognizableFace");
                // Rebuilding inside the setter keeps FilterDataItemList in step with the flag
                // without a separate call.
                ItemSummarySelectionChanged();
            }
        }

        private bool _IsColorImageOnly = false;
        /// <summary>
        /// Selection Only with Color Images
        /// </summary>
        public bool IsColorImageOnly
        {
            get => _IsColorImageOnly;
            set
            {
                _IsColorImageOnly = value;
                OnPropertyChanged("IsColorImageOnly");
                ItemSummarySelectionChanged();
            }
        }

        public List<FilterDataItem> FilterDataItemList { get; set; } = null;

        public PeopleFeatureParam()
        {
            Similarity = 1;
            if (FilterDataItemList == null)
            {
                FilterDataItemList = new List<FilterDataItem>();
            }
        }

        /// <summary>
        /// Only Similarity goes back to 1; both flags and the current filter entries are left as
        /// they are.
        /// </summary>
        public void Reset()
        {
            Similarity = 1;
        }

        public override void ItemSummarySelectionChanged()
        {
            // The resource text goes into ValueText and DisplayText is left unset. Both flags on
            // gives two entries; both off gives one entry with an empty ValueText, so the list
            // passed to the base is never empty.
            FilterDataItemList.Clear();
            if (_IsWithRecognizableFace)
            {
                FilterDataItemList.Add(new FilterDataItem()
                {
                    ValueText = RM.DisplayTextRecognizableFaceOnly,
                    Category = Constants.FeatureCategory.PeopleFeature
                });
            }
            if (_IsColorImageOnly)
            {
                FilterDataItemList.Add(new FilterDataItem()
                {
                    ValueText = RM.DisplayTextWithColorImageOnly,
                    Category = Constants.FeatureCategory.PeopleFeature
                });
            }
            if(FilterDataItemList.Count == 0)
            {
                FilterDataItemList.Add(new FilterDataItem()
                {
                    ValueText = string.Empty,
                    Category = Constants.FeatureCategory.PeopleFeature
                });
            }
            base.DataItemSelectionChanged(FilterDataItemList);
        }
    }
}
