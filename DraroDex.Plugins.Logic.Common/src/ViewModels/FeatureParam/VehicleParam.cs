/*
 * Builds and holds vehicle filter state: a fixed set of seven vehicle types and ten vehicle
 * colours, each wired to three selection callbacks, plus two similarity values and colour-related
 * display text. Item selection changes flow back into this class. ItemSummarySelectionChanged
 * refreshes type icons, gathers the chosen types and colours into FilterDataItem entries, applies
 * the include-similar-colour rules and passes the list to the base class.
 * PeopleWatchlistItemSelectionChanged copies the first chosen type and colour into inherited
 * fields, and OtherItemSelectionChanged flips a prior choice in vehicle-watchlist mode. The
 * constructor builds both lists before any handler can run, because every handler reads them
 * directly; Dispose unhooks and releases them.
 */
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace DraroDex.Plugins.Logic.Common.ViewModels.FeatureParam
{
    /// <summary>
    /// Relies on inherited members such as ItemControlType, IsExcluded, IsIncludedSimilar,
    /// IsEnabledSimilar, similarColorVehicle and the overridable selection handlers, all used
    /// below.
    /// </summary>
    public class VehicleParam : FeatureParams
    {
        /// <summary>
        /// Both similarity values start at 1.0 and are written to the fields, so no change
        /// notification fires during construction. The two list builders then run, so the lists
        /// exist before any item callback or property setter reads them.
        /// </summary>
        public VehicleParam()
        {
            _VehicleColorSimilarity = 1.0;
            _VehicleTypeSimilarity = 1.0;
            GetVehicleTypeList();
            GetVehicleColorList();
        }


        /// <summary>
        /// These five text fields start as empty strings; Dispose later sets them to null.
        /// </summary>
        string _ColorTitle = string.Empty;
        string _ColorImageTitle = string.Empty;
        string _ColorImageText = string.Empty;
        string _DirectionTitle = string.Empty;
        string _DirectionContent = string.Empty;
        ObservableCollection<VehicleTypeItem> _VehicleTypeList;
        /// <summary>
        /// Ignored by JSON, so a deserialized instance gets its type list only from the
        /// constructor, with no selection restored.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<VehicleTypeItem> VehicleTypeList
        {
            get { return _VehicleTypeList; }
            set { _VehicleTypeList = value; OnPropertyChanged("VehicleTypeList"); }
        }

        ObservableCollection<VehicleColorItem> _VehicleColorList;
        /// <summary>
        /// Also ignored by JSON; colour selections are rebuilt by the constructor, not read back
        /// from serialized data.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<VehicleColorItem> VehicleColorList
        {
            get { return _VehicleColorList; }
            set { _VehicleColorList = value; OnPropertyChanged("VehicleColorList"); }
        }

        private double _VehicleTypeSimilarity;
        public double VehicleTypeSimilarity
        {
            get { return _VehicleTypeSimilarity; }
            set { _VehicleTypeSimilarity = value; OnPropertyChanged("VehicleTypeSimilarity"); }
        }

        private double _VehicleColorSimilarity;
        public double VehicleColorSimilarity
        {
            get { return _VehicleColorSimilarity; }
            set { _VehicleColorSimilarity = value; OnPropertyChanged("VehicleColorSimilarity"); }
        }

        /// <summary>
        /// Setting this flag immediately rebuilds the filter list through
        /// ItemSummarySelectionChanged, which adds or leaves out the colour-image-only entry. This
        /// also happens when JSON deserialization sets the value, which is after the constructor
        /// has created both lists.
        /// </summary>
        bool _IsColorImageOnly;
        public bool IsColorImageOnly
        {
            get { return _IsColorImageOnly; }
            set { _IsColorImageOnly = value; OnPropertyChanged("IsColorImageOnly"); ItemSummarySelectionChanged(); }
        }

        public string ColorTitle
        {
            get { return _ColorTitle; }
            set { _ColorTitle = value; OnPropertyChanged("ColorTitle"); }
        }

        public string ColorImageTitle
        {
            get { return _ColorImageTitle; }
            set { _ColorImageTitle = value; OnPropertyChanged("ColorImageTitle"); }
        }

        public string ColorImageText
        {
            get { return _ColorImageText; }
            set { _ColorImageText = value; OnPropertyChanged("ColorImageText"); }
        }

        public string DirectionTitle
        {
            get { return _DirectionTitle; }
            set { _DirectionTitle = value; OnPropertyChanged("DirectionTitle"); }
        }

        public string DirectionContent
        {
            get { return _DirectionContent; }
            set { _DirectionContent = value; OnPropertyChanged("DirectionContent"); }
        }

        /// <summary>
        /// Creates the type list only when none exists, then attaches the Style item type and the
        /// three selection handlers to every item in it.
        /// </summary>
        private void GetVehicleTypeList()
        {
            try
            {
                if (_VehicleTypeList == null)
                {
                    // Each type uses one string for VehicleType and ValueRequest, and VehicleType
                    // is also the key passed to GetFeatureImage. Every item starts unselected with
                    // its "disable" icon.
                    _VehicleTypeList = new ObservableCollection<VehicleTypeItem>
                    {
                        new VehicleTypeItem
                        {
                            IsSelect = false,
                            VehicleType = "sedan",
                            DisplayStr = Resources.VehicleSedanName,
                            ValueRequest = "sedan",
                            DisplayIcon = PeopleFeatureUtils.GetInstance().GetFeatureImage("sedan","disable")
                        },
                        new VehicleTypeItem
                        {
                            IsSelect = false,
                            VehicleType = "van",
                            DisplayStr = Resources.VanVehicleName,
                            ValueRequest = "van",
                            DisplayIcon = PeopleFeatureUtils.GetInstance().GetFeatureImage("van","disable")
                        },
                        new VehicleTypeItem
                        {
                            IsSelect = false,
                            VehicleType = "suv",
                            DisplayStr = Resources.VehicleSUVName,
                            ValueRequest = "suv",
                            DisplayIcon = PeopleFeatureUtils.GetInstance().GetFeatureImage("suv","disable")
                        },
                        new VehicleTypeItem
                        {
                            IsSelect = false,
                            VehicleType = "truck",
                            DisplayStr = Resources.VehicleTruckName,
                            ValueRequest = "truck",
                            DisplayIcon = PeopleFeatureUtils.GetInstance().GetFeatureImage("truck","disable")
                        },
                        new VehicleTypeItem
                        {
                            IsSelect = false,
                            VehicleType = "bus",
                            DisplayStr = Resources.VehicleBusName,
                            ValueRequest = "bus",
                            DisplayIcon = PeopleFeatureUtils.GetInstance().GetFeatureImage("bus","disable")
                        },
                        new VehicleTypeItem
                        {
                            IsSelect = false,
                            VehicleType = "pickup",
                            DisplayStr = Resources.VehiclePickUpTruckName,
                            ValueRequest = "pickup",
                            DisplayIcon = PeopleFeatureUtils.GetInstance().GetFeatureImage("pickup","disable")
                        },
                        new VehicleTypeItem
                        {
                            IsSelect = false,
                            VehicleType = "two-wheels",
                            DisplayStr = Resources.TwoWheelsVehicleName,
                            ValueRequest = "two-wheels",
                            DisplayIcon = PeopleFeatureUtils.GetInstance().GetFeatureImage("two-wheels","disable")
                        }
                    };
                }
                // This loop runs whether or not the list was just created. Calling the method
                // twice on the same list would attach each handler twice, so it is called once,
                // from the constructor.
                foreach (VehicleTypeItem vehicleItem in _VehicleTypeList)
                {
                    // OtherItemSelectionChanged uses the Style type to choose this list over the
                    // colour list.
                    vehicleItem.ItemType = Constants.FeatureItemType.Style;
                    vehicleItem.OnHandleItemSelectionChanged += ItemSummarySelectionChanged;
                    vehicleItem.OnHandleOtherItemSelectionChanged += OtherItemSelectionChanged;
                    vehicleItem.OnHandlePeoplewatchlistItemSelectionChanged += PeopleWatchlistItemSelectionChanged;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with its message and the method name, then swallowed, so
                // construction goes on.
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Same pattern as the type builder, for colours: the list is created only when null, then
        /// each item gets the Color item type and the three handlers.
        /// </summary>
        private void GetVehicleColorList()
        {
            try
            {
                if (_VehicleColorList == null)
                {
                    // ValueRequest is the name of a ColorValue enum member, so it is lower case
                    // (for example "black"). GetSimilarColors and the similar-colour matching
                    // compare against that lower-case form.
                    _VehicleColorList = new ObservableCollection<VehicleColorItem>
                    {
                        new VehicleColorItem
                        {
                            IsSelect = false,
                            VehicleColor = "#000000",
                            DisplayStr = Resources.Black,
                            ValueRequest = Constants.ColorValue.black.ToString(),
                            ToolTipText = Resources.Black
                        },
                        new VehicleColorItem
                        {
                            IsSelect = false,
                            VehicleColor = "#808080",
                            DisplayStr = Resources.Gray,
                            ValueRequest = Constants.ColorValue.gray.ToString(),
                            ToolTipText = Resources.Gray
                        },
                        new VehicleColorItem
                        {
                            IsSelect = false,
                            VehicleColor = "#FEFEFE",
                            DisplayStr = Resources.White,
                            ValueRequest = Constants.ColorValue.white.ToString(),
                            ToolTipText = Resources.White
                        },
                        new VehicleColorItem
                        {
                            IsSelect = false,
                            VehicleColor = "#81481F",
                            DisplayStr = Resources.Brown,
                            ValueRequest = Constants.ColorValue.brown.ToString(),
                            ToolTipText = Resources.Brown
                        },
                        new VehicleColorItem
                        {
                            IsSelect = false,
                            VehicleColor = "#FEFE54",
                            DisplayStr = Resources.Yellow,
                            ValueRequest =Constants.ColorValue.yellow.ToString(),
                            ToolTipText = Resources.Yellow
                        },
                        new VehicleColorItem
                        {
                            IsSelect = false,
                            VehicleColor = "#377E22",
                            DisplayStr = Resources.Green,
                            ValueRequest = Constants.ColorValue.green.ToString(),
                            ToolTipText = Resources.Green
                        },
                        new VehicleColorItem
                        {
                            IsSelect = false,
                            VehicleColor = "#0000F4",
                            DisplayStr = Resources.Blue,
                            ValueRequest = Constants.ColorValue.blue.ToString(),
                            ToolTipText = Resources.Blue
                        },
                        new VehicleColorItem
                        {
                            IsSelect = false,
                            VehicleColor = "#9400D3",
                            DisplayStr = Resources.Purple,
                            ValueRequest = Constants.ColorValue.purple.ToString(),
                            ToolTipText = Resources.Purple
                        },
                        new VehicleColorItem
                        {
                            IsSelect = false,
                            VehicleColor = "#FF69B4",
                            DisplayStr =Resources.Pink,
                            ValueRequest =Constants.ColorValue.pink.ToString(),
                            ToolTipText = Resources.Pink
                        },
                        new VehicleColorItem
                        {
                            IsSelect = false,
                            VehicleColor = "#D00404",
                            DisplayStr = Resources.Red,
                            ValueRequest =Constants.ColorValue.red.ToString(),
                            ToolTipText = Resources.Red
                        }
                    };
                }
                // Tagging items as Color lets OtherItemSelectionChanged route colour events to
                // this list.
                foreach (VehicleColorItem vehicleColor in _VehicleColorList)
                {
                    vehicleColor.ItemType = Constants.FeatureItemType.Color;
                    vehicleColor.OnHandleItemSelectionChanged += ItemSummarySelectionChanged;
                    vehicleColor.OnHandleOtherItemSelectionChanged += OtherItemSelectionChanged;
                    vehicleColor.OnHandlePeoplewatchlistItemSelectionChanged += PeopleWatchlistItemSelectionChanged;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Acts only when ItemControlType is VehicleWatchlist; for any other control type the call
        /// does nothing. For the list named by featureItemType, it finds the first item whose
        /// IsSelect is true and flips that one item.
        /// </summary>
        private void OtherItemSelectionChanged(Constants.FeatureItemType featureItemType)
        {
            switch (ItemControlType)
            {
                case Constants.ControlParmeterType.VehicleWatchlist:
                    switch (featureItemType)
                    {
                        case Constants.FeatureItemType.Style:
                            {
                                VehicleTypeItem other = VehicleTypeList.FirstOrDefault(a => a.IsSelect.GetValueOrDefault());
                                if (other != null)
                                {
                                    // IsFlagNotRaiseChange is raised only for the duration of the
                                    // flip and is cleared straight after.
                                    other.IsFlagNotRaiseChange = true;
                                    // The search matched only items with IsSelect true, so the
                                    // null branch never applies here and the result is always
                                    // false. For example, a selected "suv" becomes unselected.
                                    other.IsSelect = other.IsSelect == null ? null : (bool?)(!other.IsSelect.GetValueOrDefault());
                                    other.IsFlagNotRaiseChange = false;
                                }
                                break;
                            }

                        case Constants.FeatureItemType.Color:
                            {
                                VehicleColorItem other = VehicleColorList.FirstOrDefault(a => a.IsSelect.GetValueOrDefault());
                                if (other != null)
                                {
                                    other.IsFlagNotRaiseChange = true;
                                    other.IsSelect = other.IsSelect == null ? null : (bool?)(!other.IsSelect.GetValueOrDefault());
                                    other.IsFlagNotRaiseChange = false;
                                }
                                break;
                            }
                    }
                    break;
            }
        }

        /// <summary>
        /// Both outputs are reset to empty first, so a list with nothing selected yields an empty
        /// string rather than an old value. Only the first selected item of each list is used: with
        /// "bus" and "red" chosen, ItemChanged becomes "bus" and ItemColorChanged becomes "red".
        /// </summary>
        public override void PeopleWatchlistItemSelectionChanged()
        {
            ItemChanged = string.Empty;
            ItemColorChanged = string.Empty;
            VehicleTypeItem vehicle = VehicleTypeList.FirstOrDefault(a => a.IsSelect.GetValueOrDefault());
            if (vehicle != null)
            {
                ItemChanged = vehicle.ValueRequest;
            }
            VehicleColorItem color = VehicleColorList.FirstOrDefault(a => a.IsSelect.GetValueOrDefault());
            if (color != null)
            {
                ItemColorChanged = color.ValueRequest;
            }

            // ColorExcludedValue is the string "yes" or "no" mirroring IsExcluded, and it defaults
            // to "no".
            ColorExcludedValue = "no";
            if (IsExcluded)
            {
                ColorExcludedValue = "yes";
            }

            // The base handler runs last, so it sees the values set above.
            base.PeopleWatchlistItemSelectionChanged();          
        }

        /// <summary>
        /// Rebuilds the whole filter list from the current item states on every call, and also
        /// rewrites colour selections according to IsIncludedSimilar before handing the list to the
        /// base class.
        /// </summary>
        public override void ItemSummarySelectionChanged()
        {
            foreach (VehicleTypeItem item in _VehicleTypeList)
            {
                // Every type icon is refreshed on each call: "selected" when IsSelect is true,
                // "disable" when it is false or null, keyed by VehicleType.
                item.DisplayIcon = item.IsSelect.GetValueOrDefault() ? PeopleFeatureUtils.GetInstance().GetFeatureImage(item.VehicleType, "selected") : PeopleFeatureUtils.GetInstance().GetFeatureImage(item.VehicleType, "disable");
            }

            // Entries are added in order: selected types first, then colours, then the
            // colour-image-only entry.
            List<FilterDataItem> items = new List<FilterDataItem>();
            if (_VehicleTypeList.Any(x => x.IsSelect.GetValueOrDefault()))
            {
                items.AddRange(_VehicleTypeList.Where(item => item.IsSelect.GetValueOrDefault()).Select(item => new FilterDataItem { DisplayText = item.DisplayStr, ValueText = item.ValueRequest }));
            }
            // Colour entries are gathered only when at least one colour is true. An item whose
            // IsSelect is null, meaning a similar colour, is then added with IncludeSimilarColor.
            // When no colour is true, null items are not added at all.
            if (_VehicleColorList.Any(x => x.IsSelect.GetValueOrDefault()))
            {
                foreach (VehicleColorItem item in _VehicleColorList)
                {
                    if (item.IsSelect.GetValueOrDefault())
                    {
                        // Each true colour gets its VehicleSimilarColors filled here, before the
                        // include-similar step below reads that list.
                        GetSimilarColors(item);
                        items.Add(new FilterDataItem { DisplayText = item.DisplayStr, ValueText = item.ValueRequest });
                    }
                    else
                    {
                        if (item.IsSelect == null)
                        {
                            items.Add(new FilterDataItem { DisplayText = item.DisplayStr, ValueText = item.ValueRequest, IncludeSimilarColor = true });
                            continue;
                        }
                    }
                }
            }
            if (_IsColorImageOnly)
            {
                // This entry carries no DisplayText, only a ValueText taken from a resource
                // string.
                items.Add(new FilterDataItem { ValueText = Resources.DisplayTextWithColorImageOnly });
            }
            // Placeholder so vehicleColor is never null. If no colour matches Utilities.CurrentTag
            // it stays this empty item, and ColorIncludedValue is left as it was.
            VehicleColorItem vehicleColor = new VehicleColorItem();
            if (IsIncludedSimilar)
            {
                // With include-similar on and at least one colour true, only the colour whose
                // ValueRequest equals Utilities.CurrentTag survives. Every other colour is
                // deselected, its similar flag is cleared and its entry is removed. For example,
                // red and blue true with CurrentTag "red" keeps red, clears blue and sets
                // ColorIncludedValue to "red".
                var color = VehicleColorList.Count(a => a.IsSelect.GetValueOrDefault());
                if (color > 0)
                {
                    // IsResetColor is true while IsSelect values are rewritten in these branches
                    // and goes back to false once the branch finishes.
                    Utilities.IsResetColor = true;
                    foreach (VehicleColorItem item in VehicleColorList)
                    {
                        //remove color
                        if (!item.ValueRequest.Equals(Utilities.CurrentTag))
                        {
                            // Removal matches on ValueText and takes the first entry with that
                            // value; a colour with no entry is just skipped.
                            FilterDataItem dataItem = items.FirstOrDefault(a => a.ValueText.Equals(item.ValueRequest));
                            if (dataItem != null)
                            {
                                items.Remove(dataItem);
                            }
                            item.IsSelect = false;
                            item.IsSelectSimilarColor = false;
                        }
                        else
                        {
                            vehicleColor = item;
                            ColorIncludedValue = item.ValueRequest;
                        }
                    }
                    //add similar color
                    if (vehicleColor.VehicleSimilarColors != null && vehicleColor.VehicleSimilarColors.Count > 0)
                    {
                        // Runs only when the kept colour has a non-empty similar list. If that
                        // list held "Pink", the item with ValueRequest "pink" would be marked as a
                        // similar colour and given a filter entry.
                        foreach (string similarColor in vehicleColor.VehicleSimilarColors)
                        {
                            foreach (VehicleColorItem item in VehicleColorList)
                            {
                                // Similar names are lower-cased to match ValueRequest and the
                                // CurrentTag check. A similar colour equal to the chosen colour is
                                // not added a second time.
                                if (item.ValueRequest.Equals(similarColor.ToLower()))
                                {
                                    if (!similarColor.ToLower().Equals(Utilities.CurrentTag))
                                    {
                                        // A null IsSelect is what marks the item as a similar
                                        // colour. IsEnabledSimilar below counts only true values,
                                        // so these items do not count toward it.
                                        item.IsSelect = null;
                                        item.IsSelectSimilarColor = true;
                                        items.Add(new FilterDataItem { DisplayText = item.DisplayStr, ValueText = item.ValueRequest, IncludeSimilarColor = true });
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // No colour is true in this branch, so in effect the loop resets only the null
                    // (similar) colours to false.
                    Utilities.IsResetColor = true;
                    foreach (VehicleColorItem item in VehicleColorList)
                    {
                        if (!item.IsSelect.HasValue || item.IsSelect.GetValueOrDefault())
                        {
                            item.IsSelect = false;
                            item.IsSelectSimilarColor = false;
                            // Removal is skipped when items is empty or its first entry has no
                            // DisplayText, as happens when the colour-image-only entry leads the
                            // list.
                            if (items != null && items.Count > 0 && items.FirstOrDefault().DisplayText != null)
                            {
                                FilterDataItem dataItem = items.FirstOrDefault(a => a.ValueText.Equals(item.ValueRequest));
                                if (dataItem != null)
                                {
                                    items.Remove(dataItem);
                                }
                            }
                        }
                    }
                }
                Utilities.IsResetColor = false;
            }
            else
            {
                // With include-similar off, only similar-colour markings (IsSelect null) are
                // undone; direct true choices are kept.
                Utilities.IsResetColor = true;
                foreach (VehicleColorItem item in VehicleColorList)
                {
                    if (item.IsSelect == null)
                    {
                        item.IsSelect = false;
                        item.IsSelectSimilarColor = false;
                        if (items != null && items.Count > 0 && items.FirstOrDefault().DisplayText != null)
                        {
                            FilterDataItem dataItem = items.FirstOrDefault(a => a.ValueText.Equals(item.ValueRequest));
                            if (dataItem != null)
                            {
                                items.Remove(dataItem);
                            }
                        }
                    }
                }
                Utilities.IsResetColor = false;
            }
            // IsEnabledSimilar is true only when exactly one colour is directly chosen; zero or
            // two true colours both turn it off.
            List<VehicleColorItem> selectItems = VehicleColorList.Where(a => a.IsSelect.GetValueOrDefault()).ToList();
            IsEnabledSimilar = selectItems.Count == 1;
            // The finished list goes to the base class only after every selection flag has been
            // adjusted.
            base.DataItemSelectionChanged(items);
        }
        
        /// <summary>
        /// Looks up the lower-cased ValueRequest in the inherited similarColorVehicle map. The list
        /// is assigned only when the key exists and its value is non-null; otherwise the item keeps
        /// whatever list it already had.
        /// </summary>
        private void GetSimilarColors(VehicleColorItem vehicleColorItem)
        {
            if (similarColorVehicle.ContainsKey(vehicleColorItem.ValueRequest.ToLower()) && similarColorVehicle[vehicleColorItem.ValueRequest.ToLower()] != null)
            {
                vehicleColorItem.VehicleSimilarColors = similarColorVehicle[vehicleColorItem.ValueRequest.ToLower()];
            }
        }

        /// <summary>
        /// Undoes the wiring done by both list builders, disposing each item after its handlers are
        /// removed. Both lists are then cleared and set to null through their properties, which
        /// raises VehicleTypeList and VehicleColorList change notifications.
        /// </summary>
        private void RemoveHandlerVehicleParam()
        {
            if (VehicleTypeList != null)
            {
                foreach (VehicleTypeItem vehicleItem in VehicleTypeList)
                {
                    vehicleItem.OnHandleItemSelectionChanged -= ItemSummarySelectionChanged;
                    vehicleItem.OnHandleOtherItemSelectionChanged -= OtherItemSelectionChanged;
                    vehicleItem.OnHandlePeoplewatchlistItemSelectionChanged -= PeopleWatchlistItemSelectionChanged;
                    vehicleItem.Dispose();
                }
                // Clear runs before the property is nulled, so any other holder of the same
                // collection sees it emptied.
                VehicleTypeList.Clear();
                VehicleTypeList = null;
            }
            if (VehicleColorList != null)
            {
                foreach (VehicleColorItem vehicleColor in VehicleColorList)
                {
                    vehicleColor.OnHandleItemSelectionChanged -= ItemSummarySelectionChanged;
                    vehicleColor.OnHandleOtherItemSelectionChanged -= OtherItemSelectionChanged;
                    vehicleColor.OnHandlePeoplewatchlistItemSelectionChanged -= PeopleWatchlistItemSelectionChanged;
                    vehicleColor.Dispose();
                }
                VehicleColorList.Clear();
                VehicleColorList = null;
            }
        }

        /// <summary>
        /// Cleanup runs only when disposing is true and _DisposedValue is still false; base.Dispose
        /// is called in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this._DisposedValue && disposing)
            {
                this.RemoveHandlerVehicleParam();

                // The four titles are cleared through their properties, which raise change
                // notifications, while DirectionContent is cleared through its field and raises
                // none.
                this.ColorTitle = null;
                this.ColorImageTitle = null;
                this.ColorImageText = null;
                this.DirectionTitle = null;
                _DirectionContent = null;
            }
            base.Dispose(disposing);
        }
    }
}
