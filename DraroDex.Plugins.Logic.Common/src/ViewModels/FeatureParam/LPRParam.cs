/*
 * Holds the state behind a license-plate search filter and turns it into a list of filter entries.
 * The state covers plate text, country and state, brand and model, vehicle type and color toggles,
 * moving directions and a black-and-white-only flag. The constructor builds the fixed type, color
 * and direction lists, copies countries and brand data from static AIPluginViewModel state, reads
 * attribute settings for field visibility, and subscribes to the static AIAppDataChanged event.
 * Most setters and item events lead to ItemSummarySelectionChanged, which rebuilds the
 * FilterDataItem list from current state and hands it to the base class. In LPRWatchlist mode,
 * direction, style and color items act as single-choice. Dispose(true) unhooks every handler and
 * nulls the lists, so the summary methods must not run afterwards.
 */
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace DraroDex.Plugins.Logic.Common.ViewModels.FeatureParam
{
    /// <summary>
    /// Derives from FeatureParams, which supplies OnPropertyChanged, DataItemSelectionChanged,
    /// ItemControlType and the similarity, exclusion and watchlist members used below.
    /// </summary>
    public class LPRParam : FeatureParams
    {
        /// <summary>
        /// Stored as typed; only the getter trims, so the field can still hold leading or trailing
        /// spaces.
        /// </summary>
        private string _LicensePlate = string.Empty;
        /// <summary>
        /// Replaced in the constructor by a copy of AIPluginViewModel.Countries when that list has
        /// items; otherwise it stays empty.
        /// </summary>
        private ObservableCollection<DataItem> _Countries = new ObservableCollection<DataItem>();
        private DataItem _SelectCountry;
        /// <summary>
        /// Together with _IsShowVehicleModel this picks one of three popup heights in
        /// CalculatePopupHeight.
        /// </summary>
        private bool _IsShowState = false;
        private string _CountryText = string.Empty;
        private ObservableCollection<DataItem> _States = new ObservableCollection<DataItem>();
        private DataItem _SelectState;
        private string _StateText = string.Empty;

        private ObservableCollection<DataItem> _VehicleBrands = new ObservableCollection<DataItem>();
        private DataItem _SelectVehicleBrand;
        private string _VehicleBrandText = string.Empty;
        private bool _IsShowVehicleModel = false;
        private ObservableCollection<DataItem> _VehicleModels = new ObservableCollection<DataItem>();
        private DataItem _SelectVehicleModel;
        private string _VehicleModelText = string.Empty;
        /// <summary>
        /// 584 equals the height CalculatePopupHeight picks when neither the state row nor the
        /// model row is shown, which is the starting state.
        /// </summary>
        private double _PopupHeight = 584;

        /// <summary>
        /// Created in GetVehicleTypeList and GetVehicleColorList during construction. They are null
        /// only after RemoveHandlerLPRParam, and ItemSummarySelectionChanged iterates them without
        /// a null check.
        /// </summary>
        private ObservableCollection<VehicleTypeItem> _VehicleTypeList;
        private ObservableCollection<VehicleColorItem> _VehicleColorList;
        /// <summary>
        /// When true, the summary adds a "blackwhiteimageonly" entry in the OtherType category.
        /// </summary>
        private bool _IsColorImageOnly;

        /// <summary>
        /// Filled once with three entries by GetDirectionMovements. Excluded from JSON like the
        /// other lookup lists, so serialization keeps only selections and free text.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<DirectionItem> DirectionItems { get; set; } = new ObservableCollection<DirectionItem>();
        /// <summary>
        /// When null, brands from all servers are shown, de-duplicated by DisplayText. When set,
        /// only data items whose ServerName equals it become brands.
        /// </summary>
        private string _ServerName = null;
        /// <summary>
        /// Raised by LPRParam_DataLPRItemChanged after the brand list has been refreshed from the
        /// same data.
        /// </summary>
        public event DataLPRItem DataLPRParamChanged;
        public delegate void DataLPRItem(List<DataItem> data, Constants.LPRDataType type);
        public static event OnHandleValidateLicensePlate OnHandleValidateLicensePlateEvent;
        /// <summary>
        /// The ref parameter lets a handler replace the string the caller passed in.
        /// </summary>
        public delegate void OnHandleValidateLicensePlate(ref string value);
        /// <summary>
        /// These visibility flags start true and keep that value when no attribute settings are
        /// loaded. They only raise PropertyChanged and have no effect on the filter summary.
        /// </summary>
        private bool _IsVisibleCountry = true;
        private bool _IsVisibleDirection = true;
        private bool _IsVisibleSpeed = true;
        private bool _IsVisibleVehicleType = true;
        private bool _IsVisibleVehicleColor = true;
        private bool _IsVisibleBrand = true;
        /// <summary>
        /// Order matters. The type and color lists must exist before anything can reach
        /// ItemSummarySelectionChanged, which iterates them unguarded. The static event
        /// subscription at the end keeps this instance referenced by AIPluginViewModel until
        /// Dispose removes it.
        /// </summary>
        public LPRParam(string serverName = null)
        {
            this._ServerName = serverName;
            GetVehicleTypeList();
            GetVehicleColorList();
            GetDirectionMovements();
            // When no countries are loaded, Countries and States keep their empty initial
            // collections.
            if (AIPluginViewModel.Countries != null && AIPluginViewModel.Countries.Any())
            {
                this.Countries = new ObservableCollection<DataItem>(AIPluginViewModel.Countries);
                this.States = new ObservableCollection<DataItem>();
            }

            // Uses the app data already loaded. GetBrandParams returns without change when that
            // list is null.
            GetBrandParams(AIPluginViewModel.AppDataItems);

            GetLPRAttributeSetting();
            // Removed only in RemoveHandlerLPRParam, so an instance that is never disposed keeps
            // receiving brand updates.
            AIPluginViewModel.AIAppDataChanged += LPRParam_DataLPRItemChanged;
        }

        public string LicensePlate
        {
            // Trimming means "  ABC1 " reads as "ABC1", and a whitespace-only plate reads as
            // empty, which the summary treats as no plate.
            get => this._LicensePlate.Trim();
            set
            {
                this._LicensePlate = value;
                OnPropertyChanged("LicensePlate");
                // Every setter that feeds the filter ends by rebuilding the summary, so the filter
                // list always reflects the last edit.
                ItemSummarySelectionChanged();
            }
        }

        [JsonIgnore]
        public ObservableCollection<DataItem> Countries
        {
            get => this._Countries;
            set
            {
                this._Countries = value;
                OnPropertyChanged("Countries");
            }
        }

        public DataItem SelectCountry
        {
            get => this._SelectCountry;
            set
            {
                this._SelectCountry = value;
                // States are offered only for countries whose lowercased ValueText appears in
                // AppConstant.CountryCodeSupport. The entries themselves are not lowercased, so
                // they must already be lowercase to match.
                if (value != null && AppConstant.CountryCodeSupport.Any(x => x.Equals(value.ValueText.ToLower())))
                {
                    // Setting this property also recalculates the popup height before the new
                    // state list is bound.
                    this.IsShowState = true;
                    // SelectState is not reset on this path. The summary emits the old selection
                    // only if its ValueText is found in the new list; otherwise no state entry is
                    // added, and StateText is ignored as well.
                    this.States = new ObservableCollection<DataItem>(Utilities.GetStates(value.ValueText.ToLower()));
                }
                else
                {
                    this.IsShowState = false;
                    // Clearing the selection runs its own setter, so a change to an unsupported
                    // country rebuilds the summary twice: once here and once below.
                    this.SelectState = null;
                }
                OnPropertyChanged("SelectCountry");
                ItemSummarySelectionChanged();
            }
        }

        public bool IsShowState
        {
            get => this._IsShowState;
            set
            {
                this._IsShowState = value;
                OnPropertyChanged("IsShowState");
                // The popup grows or shrinks with the state row.
                this.CalculatePopupHeight();
            }
        }

        /// <summary>
        /// Free-text country, used by the summary only while SelectCountry is null.
        /// </summary>
        public string CountryText
        {
            get => this._CountryText;
            set
            {
                this._CountryText = value;
                OnPropertyChanged("CountryText");
                ItemSummarySelectionChanged();
            }
        }

        [JsonIgnore]
        public ObservableCollection<DataItem> States
        {
            get => this._States;
            set
            {
                this._States = value;
                OnPropertyChanged("States");
            }
        }

        public DataItem SelectState
        {
            get => this._SelectState;
            set
            {
                this._SelectState = value;
                OnPropertyChanged("SelectState");
                ItemSummarySelectionChanged();
            }
        }

        /// <summary>
        /// Free-text state, used by the summary only while SelectState is null.
        /// </summary>
        public string StateText
        {
            get => this._StateText;
            set
            {
                this._StateText = value;
                OnPropertyChanged("StateText");
                ItemSummarySelectionChanged();
            }
        }

        [JsonIgnore]
        public ObservableCollection<DataItem> VehicleBrands
        {
            get => this._VehicleBrands;
            set
            {
                this._VehicleBrands = value;
                OnPropertyChanged("VehicleBrands");
            }
        }

        /// <summary>
        /// Changing the brand rebuilds the model list from the brand's Models strings and shows or
        /// hides the model row.
        /// </summary>
        public DataItem SelectVehicleBrand
        {
            get => this._SelectVehicleBrand;
            set
            {
                this._SelectVehicleBrand = value;
                OnPropertyChanged("SelectVehicleBrand");
                // The current model is captured before VehicleModels is replaced, so it can be
                // reassigned after the rebuild.
                var selectModel = this.SelectVehicleModel;
                if (value != null && value.Models != null && value.Models.Any())
                {
                    // Null and empty model names are skipped. Each remaining name becomes both
                    // display and value text.
                    var vehicleModelItems = value.Models.Where(x => !string.IsNullOrEmpty(x)).Select(x => new DataItem()
                    { DisplayText = x, ValueText = x }).ToList();

                    // Duplicates are removed case-insensitively, keeping the first spelling, then
                    // sorted by DisplayText. Example: "Civic", "civic", "Accord" group under
                    // "civic" and "accord", keep "Civic" and "Accord", and sort to "Accord",
                    // "Civic".
                    vehicleModelItems = vehicleModelItems
                        .GroupBy(x => new { DisplayLowerCase = x.DisplayText.ToLower() }).Select(x => x.FirstOrDefault()).OrderBy(x => x.DisplayText).ToList();
                    this.VehicleModels = new ObservableCollection<DataItem>(vehicleModelItems);
                    // The previous object is reassigned even if the new list does not contain it.
                    // The summary later looks it up by ValueText and drops it if no match exists.
                    this.SelectVehicleModel = selectModel;
                    this.IsShowVehicleModel = true;

                }
                else
                {
                    // A null brand, or a brand without models, empties and hides the model list.
                    // SelectVehicleModel is left as it was.
                    this.VehicleModels = new ObservableCollection<DataItem>();
                    this.IsShowVehicleModel = false;
                }

                ItemSummarySelectionChanged();
            }
        }

        /// <summary>
        /// Free-text brand, used by the summary only while SelectVehicleBrand is null.
        /// </summary>
        public string VehicleBrandText
        {
            get => this._VehicleBrandText;
            set
            {
                this._VehicleBrandText = value;
                OnPropertyChanged("VehicleBrandText");
                ItemSummarySelectionChanged();
            }
        }

        public bool IsShowVehicleModel
        {
            get => this._IsShowVehicleModel;
            set
            {
                this._IsShowVehicleModel = value;
                OnPropertyChanged("IsShowVehicleModel");
                // The popup grows or shrinks with the model row.
                this.CalculatePopupHeight();
            }
        }



        [JsonIgnore]
        public ObservableCollection<DataItem> VehicleModels
        {
            get => this._VehicleModels;
            set
            {
                this._VehicleModels = value;
                OnPropertyChanged("VehicleModels");
            }
        }

        public DataItem SelectVehicleModel
        {
            get => this._SelectVehicleModel;
            set
            {
                this._SelectVehicleModel = value;
                OnPropertyChanged("SelectVehicleModel");
                ItemSummarySelectionChanged();
            }
        }

        /// <summary>
        /// Free-text model, used by the summary only while SelectVehicleModel is null.
        /// </summary>
        public string VehicleModelText
        {
            get => this._VehicleModelText;
            set
            {
                this._VehicleModelText = value;
                OnPropertyChanged("VehicleModelText");
                ItemSummarySelectionChanged();
            }
        }

        [JsonIgnore]
        public ObservableCollection<VehicleTypeItem> VehicleTypeList
        {
            get => this._VehicleTypeList;
            set
            {
                this._VehicleTypeList = value;
                OnPropertyChanged("VehicleTypeList");
            }
        }

        [JsonIgnore]
        public ObservableCollection<VehicleColorItem> VehicleColorList
        {
            get => this._VehicleColorList;
            set
            {
                this._VehicleColorList = value;
                OnPropertyChanged("VehicleColorList");
            }
        }

        /// <summary>
        /// Triggers a summary rebuild so the black-and-white entry is added or removed at once.
        /// </summary>
        public bool IsColorImageOnly
        {
            get => this._IsColorImageOnly;
            set
            {
                this._IsColorImageOnly = value;
                OnPropertyChanged("IsColorImageOnly");
                ItemSummarySelectionChanged();
            }
        }

        public double PopupHeight
        {
            get => this._PopupHeight;
            set
            {
                this._PopupHeight = value;
                OnPropertyChanged("PopupHeight");
            }
        }

        /// <summary>
        /// Changing the server name here does not re-filter VehicleBrands. Only the next
        /// GetBrandParams call reads _ServerName.
        /// </summary>
        public string ServerName
        {
            get => _ServerName;
            set
            {
                _ServerName = value;
                OnPropertyChanged("ServerName");
            }
        }

        public bool IsVisibleCountry
        {
            get
            { return _IsVisibleCountry; }
            set
            {
                _IsVisibleCountry = value;
                OnPropertyChanged("IsVisibleCountry");
            }
        }

        public bool IsVisibleDirection
        {
            get
            { return _IsVisibleDirection; }
            set
            {
                _IsVisibleDirection = value;
                OnPropertyChanged("IsVisibleDirection");
            }
        }

        public bool IsVisibleSpeed
        {
            get
            { return _IsVisibleSpeed; }
            set
            {
                _IsVisibleSpeed = value;
                OnPropertyChanged("IsVisibleSpeed");
            }
        }

        public bool IsVisibleVehicleType
        {
            get
            { return _IsVisibleVehicleType; }
            set
            {
                _IsVisibleVehicleType = value;
                OnPropertyChanged("IsVisibleVehicleType");
            }
        }

        public bool IsVisibleVehicleColor
        {
            get
            { return _IsVisibleVehicleColor; }
            set
            {
                _IsVisibleVehicleColor = value;
                OnPropertyChanged("IsVisibleVehicleColor");
            }
        }

        public bool IsVisibleBrand
        {
            get
            { return _IsVisibleBrand; }
            set
            {
                _IsVisibleBrand = value;
                OnPropertyChanged("IsVisibleBrand");
            }
        }

        /// <summary>
        /// Each extra row adds 45 to the base height. Both rows give 674, exactly one gives 629,
        /// and neither gives 584. The method reads the backing fields, so it sees values already
        /// assigned by the setter that called it.
        /// </summary>
        private void CalculatePopupHeight()
        {
            try
            {
                if (this._IsShowVehicleModel && this._IsShowState)
                {
                    this.PopupHeight = 674;
                }
                else if ((this._IsShowVehicleModel && !this._IsShowState) || (!this._IsShowVehicleModel && this._IsShowState))
                {
                    this.PopupHeight = 629;
                }
                else
                {
                    this.PopupHeight = 584;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Handler for AIPluginViewModel.AIAppDataChanged. Brands are refreshed first, so
        /// subscribers of DataLPRParamChanged see the updated VehicleBrands when they run.
        /// </summary>
        public void LPRParam_DataLPRItemChanged(List<DataItem> data, Constants.LPRDataType type)
        {
            this.GetBrandParams(data);
            this.DataLPRParamChanged?.Invoke(data, type);
        }

        /// <summary>
        /// Runs its body through Dispatcher.Invoke, which blocks the calling thread until the UI
        /// thread finishes. When called on the UI thread, the body runs inline. It needs
        /// Application.Current to be set.
        /// </summary>
        public void GetBrandParams(List<DataItem> data)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Null data leaves the current brands and selection untouched.
                if (data == null)
                {
                    return;
                }
                // An empty or missing list is rebuilt from scratch. Without a server, the first
                // item per DisplayText is kept: two "Ford" entries from different servers yield
                // one. With a server, items are filtered by ServerName and not de-duplicated.
                if (this.VehicleBrands == null || (this.VehicleBrands != null && this.VehicleBrands.Count == 0))
                {
                    if (_ServerName == null)
                        this.VehicleBrands = new ObservableCollection<DataItem>(data.GroupBy(x => x.DisplayText).Select(y => y.First()));
                    else
                        this.VehicleBrands = new ObservableCollection<DataItem>(data.Where(x => x.ServerName.Equals(_ServerName)));
                }
                else
                {
                    // The loop walks backwards so RemoveAt does not shift indexes still to be
                    // visited. A brand is kept if any data item has its DisplayText, whichever
                    // server that item belongs to.
                    for (int i = this.VehicleBrands.Count - 1; i >= 0; i += -1)
                    {
                        if (!data.Any(p => p.DisplayText.Equals(this.VehicleBrands.ElementAt(i).DisplayText)))
                            this.VehicleBrands.RemoveAt(i);
                    }

                    // New brands are appended, not swapped in, so existing instances and the bound
                    // collection survive. The Any check runs against the growing list, so a name
                    // repeated in data is added only once.
                    foreach (var item in data)
                    {
                        if ((_ServerName == null || item.ServerName.Equals(_ServerName)) && !this.VehicleBrands.Any(p => p.DisplayText.Equals(item.DisplayText)))
                        {
                            this.VehicleBrands.Add(item);
                        }
                    }
                }

                // Re-selects by DisplayText so the selection points at an instance in the current
                // list. If the brand was removed, the result is null, which hides the model row
                // through the setter. Either way the setter rebuilds the summary.
                if (SelectVehicleBrand != null)
                {
                    this.SelectVehicleBrand = this.VehicleBrands.FirstOrDefault(p => p.DisplayText.Equals(this.SelectVehicleBrand.DisplayText));
                }
            });
        }

        /// <summary>
        /// Adds the three directions only when the list is empty, and subscribes each one to the
        /// check handler and the watchlist handler.
        /// </summary>
        private void GetDirectionMovements()
        {
            if (DirectionItems != null && DirectionItems.Count == 0)
            {
                // DirectionValue is the string that goes into the filter; DirectionText is only
                // the localized label.
                DirectionItems.Add(new DirectionItem { DirectionValue = "towards", DirectionText = Properties.Resources.LPRTowardsIn } );
                DirectionItems.Add(new DirectionItem { DirectionValue = "away", DirectionText = Properties.Resources.LPRAwayOut });
                DirectionItems.Add(new DirectionItem { DirectionValue = "stopped", DirectionText = Properties.Resources.LPRStopped });
                foreach (var item in DirectionItems)
                {
                    item.OnHandleDirectionItemChecked += HandleDirectionItemChecked;
                    item.OnHandleWatchlistItemSelectionChanged += PeopleWatchlistItemSelectionChanged;
                }
            }
        }
        /// <summary>
        /// In LPRWatchlist mode, checking one direction unchecks every other checked one, so at
        /// most one stays checked. IsFlagNotRaiseChange is set only for the duration of each
        /// assignment and is always reset to false. In this mode the summary is not rebuilt from
        /// here.
        /// </summary>
        private void HandleDirectionItemChecked(string directionValue, bool state)
        {
            if (this.ItemControlType == Constants.ControlParmeterType.LPRWatchlist)
            {
                foreach (var item in DirectionItems)
                {
                    if (item.DirectionValue != directionValue && item.IsCheckedDirection)
                    {
                        item.IsFlagNotRaiseChange = true;
                        item.IsCheckedDirection = false;
                        item.IsFlagNotRaiseChange = false;
                    }
                }
            }
            else
            {
                // Outside watchlist mode, directions are multi-select and each toggle rebuilds the
                // summary.
                ItemSummarySelectionChanged();
            }
        }

        #region VehicleColorItems

        /// <summary>
        /// Builds the eight vehicle types once, each starting unselected with its "disable" icon.
        /// The motorcycle item uses the image key "two-wheels" at creation, while later icon
        /// refreshes in ItemSummarySelectionChanged use VehicleType as the key.
        /// </summary>
        private void GetVehicleTypeList()
        {
            try
            {

                if (_VehicleTypeList == null)
                    _VehicleTypeList = new ObservableCollection<VehicleTypeItem>
                    {
                        new VehicleTypeItem
                        {
                            IsSelect = false,
                            VehicleType = "car",
                            DisplayStr = Properties.Resources.VehicleCarName,
                            ToolTipText = Properties.Resources.VehicleCarName,
                            ValueRequest = "car" ,
                            PathData = "M9.93589 12.3848C7.60871 12.3848 5.72168 14.2712 5.72168 16.599C5.72168 16.7784 5.73635 16.9551 5.75892 17.1283C6.0202 19.2055 7.78815 20.8121 9.93532 20.8121C12.1406 20.8121 13.9486 19.1169 14.132 16.9579C14.1416 16.8399 14.1495 16.7197 14.1495 16.5984C14.1501 14.2712 12.2636 12.3848 9.93589 12.3848ZM44.929 12.3848C42.6019 12.3848 40.7148 14.2712 40.7148 16.599C40.7148 16.7784 40.7295 16.9551 40.7521 17.1283C41.0134 19.2055 42.7813 20.8121 44.9279 20.8121C47.1332 20.8121 48.9412 19.1169 49.1252 16.9579C49.1348 16.8399 49.1427 16.7197 49.1427 16.5984C49.1438 14.2712 47.2568 12.3848 44.929 12.3848ZM55.048 10.2036V7.0853C55.048 6.58364 54.6835 6.15872 54.188 6.08141C52.999 5.89519 50.8913 5.54363 49.9445 5.25189C48.5867 4.83317 43.341 2.61208 41.5245 2.19506C39.7074 1.77804 31.5149 -0.448693 23.6683 2.27124C22.3405 2.73115 16.3673 5.58652 12.8551 7.0712C11.8208 7.09377 1.58263 9.22796 1.03752 10.6906C0.492399 12.1539 0.321416 12.8638 0.22097 13.2351C0.120524 13.6064 0.22097 15.3834 0.981649 16.6209C1.757 17.0593 3.24958 17.3539 4.97522 17.5514C4.95547 17.4459 4.93402 17.3421 4.92048 17.2354C4.89057 17.0074 4.87646 16.7992 4.87646 16.6006C4.87646 13.8101 7.14609 11.5393 9.93712 11.5393C12.7282 11.5393 14.9978 13.8095 14.9978 16.6006C14.9978 16.7439 14.9882 16.8861 14.9775 17.0261C14.9509 17.3392 14.8945 17.6434 14.8127 17.9363C14.8166 17.9363 14.8262 17.9363 14.8262 17.9363L39.9467 17.4307C39.9354 17.3658 39.9208 17.3014 39.9123 17.2354C39.8824 17.0086 39.8683 16.7998 39.8683 16.6006C39.8683 13.8101 42.1379 11.5399 44.9289 11.5399C47.72 11.5399 49.9902 13.8095 49.9902 16.6006C49.9902 16.6113 49.989 16.6203 49.9885 16.6305L50.0957 16.6214L54.3906 15.8128C54.3906 15.8128 56.0355 14.937 56.0355 12.5274C56.0361 10.9203 55.048 10.2036 55.048 10.2036ZM30.129 7.24726L20.7475 7.53449C20.9201 6.12881 20.0878 5.81337 20.0878 5.81337C23.8173 2.42812 31.3338 2.31356 31.3338 2.31356L30.129 7.24726ZM40.6577 6.81783L32.1086 7.10505L32.8833 2.31413C37.3018 2.25657 39.826 3.23169 39.826 3.23169L41.0883 5.26882L40.6577 6.81783ZM45.4774 6.78848H43.0955L40.7142 3.51835C42.5007 4.22937 43.9307 4.93023 44.7822 5.37321C45.2991 5.64182 45.5813 6.21571 45.4774 6.78848Z",
                            DisplayIcon = FilterFeatureUtils.GetInstance().GetFeatureImage("car", "disable") // Icon Car
                        },
                        new VehicleTypeItem
                        {
                            IsSelect = false,
                            VehicleType = "van",
                            DisplayStr = Properties.Resources.VanVehicleName,
                            ToolTipText = Properties.Resources.VanVehicleName,
                            ValueRequest = "van",
                            PathData = "",
                            DisplayIcon = FilterFeatureUtils.GetInstance().GetFeatureImage("van", "disable") // Icon Van
                        },
                        new VehicleTypeItem
                        {
                            IsSelect = false,
                            VehicleType = "mini-van",
                            DisplayStr = Properties.Resources.MiniVan,
                            ToolTipText = Properties.Resources.MiniVan,
                            ValueRequest = "mini-van",
                            PathData = "",
                            DisplayIcon = FilterFeatureUtils.GetInstance().GetFeatureImage("mini-van", "disable") // Icon MiniVan
                        },
                        new VehicleTypeItem
                        {
                            IsSelect = false,
                            VehicleType = "suv",
                            DisplayStr = Properties.Resources.VehicleSUVName,
                            ToolTipText = Properties.Resources.VehicleSUVName,
                            ValueRequest = "suv",
                            PathData = "",
                            DisplayIcon = FilterFeatureUtils.GetInstance().GetFeatureImage("suv", "disable") // Icon SUV
                        },
                        new VehicleTypeItem
                        {
                            IsSelect = false,
                            VehicleType = "truck",
                            DisplayStr = Properties.Resources.VehicleTruckName,
                            ToolTipText = Properties.Resources.VehicleTruckName,
                            ValueRequest = "truck",
                            PathData = "",
                            DisplayIcon = FilterFeatureUtils.GetInstance().GetFeatureImage("truck", "disable") // Icon Truck
                        },
                        new VehicleTypeItem
                        {
                            IsSelect = false,
                            VehicleType = "bus",
                            DisplayStr = Properties.Resources.VehicleBusName,
                            ToolTipText = Properties.Resources.VehicleBusName,
                            ValueRequest = "bus",
                            PathData = "",
                            DisplayIcon = FilterFeatureUtils.GetInstance().GetFeatureImage("bus", "disable") // Icon Bus
                        },
                        new VehicleTypeItem
                        {
                            IsSelect = false,
                            VehicleType = "pickup",
                            DisplayStr = Properties.Resources.VehiclePickUpTruckName,
                            ToolTipText = Properties.Resources.VehiclePickUpTruckName,
                            ValueRequest = "pickup",
                            PathData = "",
                            DisplayIcon = FilterFeatureUtils.GetInstance().GetFeatureImage("pickup", "disable") // Icon PickUp
                        },
                        new VehicleTypeItem
                        {
                            IsSelect = false,
                            VehicleType = "motorcycle",
                            DisplayStr = Properties.Resources.MotorcycleVehicleName,
                            ToolTipText = Properties.Resources.MotorcycleVehicleName,
                            ValueRequest = "motorcycle",
                            PathData = "",
                            DisplayIcon = FilterFeatureUtils.GetInstance().GetFeatureImage("two-wheels", "disable") // Icon MotorCycle
                        }
                    };
                // The handler wiring runs on every call, not only when the list is created, so
                // calling this method twice would subscribe each item twice.
                foreach (var item in _VehicleTypeList)
                {
                    // The Style item type tells OtherItemSelectionChanged which list to search
                    // when an item raises that event.
                    item.ItemType = Constants.FeatureItemType.Style;
                    item.OnHandleItemSelectionChanged += ItemSummarySelectionChanged;
                    item.OnHandleOtherItemSelectionChanged += OtherItemSelectionChanged;
                    item.OnHandlePeoplewatchlistItemSelectionChanged += PeopleWatchlistItemSelectionChanged;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so construction continues even if the list
                // could not be built.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Builds twelve color items once. ValueRequest comes from the Constants.ColorValue enum
        /// name, and the summary and the similar-color lookup both use that string.
        /// </summary>
        private void GetVehicleColorList()
        {
            try
            {
                if (_VehicleColorList == null)
                {
                    _VehicleColorList = new ObservableCollection<VehicleColorItem>
                    {
                        new VehicleColorItem
                        {
                            IsSelect = false,
                            VehicleColor = "#000000",
                            DisplayStr = Properties.Resources.Black,
                            ValueRequest = Constants.ColorValue.black.ToString(),
                            ToolTipText = Properties.Resources.Black
                        },
                        new VehicleColorItem
                        {
                            IsSelect = false,
                            VehicleColor = "#808080",
                            DisplayStr = Properties.Resources.Gray,
                            ValueRequest = Constants.ColorValue.gray.ToString(),
                            ToolTipText = Properties.Resources.Gray
                        },
                        new VehicleColorItem
                        {
                            IsSelect = false,
                            VehicleColor = "#FEFEFE",
                            DisplayStr = Properties.Resources.White,
                            ValueRequest = Constants.ColorValue.white.ToString(),
                            ToolTipText = Properties.Resources.White
                        },
                        new VehicleColorItem
                        {
                            IsSelect = false,
                            VehicleColor = "#C7A167",
                            DisplayStr = Properties.Resources.Beige,
                            ValueRequest = Constants.ColorValue.beige.ToString(),
                            ToolTipText = Properties.Resources.Beige
                        },
                        new VehicleColorItem
                        {
                            IsSelect = false,
                            VehicleColor = "#81481F",
                            DisplayStr = Properties.Resources.Brown,
                            ValueRequest = Constants.ColorValue.brown.ToString(),
                            ToolTipText = Properties.Resources.Brown
                        },
                        new VehicleColorItem
                        {
                            IsSelect = false,
                            VehicleColor = "#EA5428",
                            DisplayStr = Properties.Resources.Orange,
                            ValueRequest = Constants.ColorValue.orange.ToString(),
                            ToolTipText = Properties.Resources.Orange
                        },
                        new VehicleColorItem
                        {
                            IsSelect = false,
                            VehicleColor = "#E18C0B",
                            DisplayStr = Properties.Resources.Golden,
                            ValueRequest = Constants.ColorValue.golden.ToString(),
                            ToolTipText = Properties.Resources.Golden
                        },
                        new VehicleColorItem
                        {
                            IsSelect = false,
                            VehicleColor = "#FEFE54",
                            DisplayStr = Properties.Resources.Yellow,
                            ValueRequest = Constants.ColorValue.yellow.ToString(),
                            ToolTipText = Properties.Resources.Yellow
                        },
                        new VehicleColorItem
                        {
                            IsSelect = false,
                            VehicleColor = "#377E22",
                            DisplayStr = Properties.Resources.Green,
                            ValueRequest = Constants.ColorValue.green.ToString(),
                            ToolTipText = Properties.Resources.Green
                        },
                        new VehicleColorItem
                        {
                            IsSelect = false,
                            VehicleColor = "#0000F4",
                            DisplayStr = Properties.Resources.Blue,
                            ValueRequest = Constants.ColorValue.blue.ToString(),
                            ToolTipText = Properties.Resources.Blue
                        },
                        new VehicleColorItem
                        {
                            IsSelect = false,
                            VehicleColor = "#9400D3",
                            DisplayStr = Properties.Resources.Violet,
                            ValueRequest = Constants.ColorValue.violet.ToString(),
                            ToolTipText = Properties.Resources.Violet
                        },
                        new VehicleColorItem
                        {
                            IsSelect = false,
                            VehicleColor = "#D00404",
                            DisplayStr = Properties.Resources.Red,
                            ValueRequest = Constants.ColorValue.red.ToString(),
                            ToolTipText = Properties.Resources.Red
                        }
                    };
                }
                // As with vehicle types, this wiring runs on every call and marks each item as a
                // Color type for OtherItemSelectionChanged.
                foreach (var item in _VehicleColorList)
                {
                    item.ItemType = Constants.FeatureItemType.Color;
                    item.OnHandleItemSelectionChanged += ItemSummarySelectionChanged;
                    item.OnHandleOtherItemSelectionChanged += OtherItemSelectionChanged;
                    item.OnHandlePeoplewatchlistItemSelectionChanged += PeopleWatchlistItemSelectionChanged;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Rebuilds the full filter list in a fixed order: type icons, types, colors,
        /// black-and-white flag, similar-color reset, directions, plate marker, country, state,
        /// brand, model. It may also change color item selections before handing the list to the
        /// base class.
        /// </summary>
        public override void ItemSummarySelectionChanged()
        {
            // Icons are refreshed for every type from its VehicleType and selection, using the
            // "selected" or "disable" variant.
            foreach (var item in _VehicleTypeList)
            {
                if (item.IsSelect == true)
                {
                    item.DisplayIcon = FilterFeatureUtils.GetInstance().GetFeatureImage(item.VehicleType, "selected");
                }
                else
                {
                    item.DisplayIcon = FilterFeatureUtils.GetInstance().GetFeatureImage(item.VehicleType, "disable");
                }
            }
            List<FilterDataItem> dataItems = new List<FilterDataItem>();
            // Each selected type adds one LPRType entry carrying its display name and request
            // value.
            if (_VehicleTypeList.Where(x => x.IsSelect == true).Any())
            {
                foreach (var item in _VehicleTypeList)
                {
                    if (item.IsSelect == true)
                    {
                        dataItems.Add(new FilterDataItem()
                        {
                            DisplayText = item.DisplayStr,
                            ValueText = item.ValueRequest,
                            Category = Constants.FeatureCategory.LPRType
                        });
                    }
                }
            }
            // Colors are read only when at least one is selected (true). Each true color first
            // gets its similar colors attached, then an entry. Each null (third-state) color adds
            // an entry with IncludeSimilarColor set. When no color is true, null-state colors add
            // nothing here.
            if (_VehicleColorList.Where(x => x.IsSelect.HasValue && x.IsSelect == true).Any())
            {
                foreach (var item in _VehicleColorList)
                {
                    if (item.IsSelect == true)
                    {
                        GetSimmilarityColors(item);
                        dataItems.Add(new FilterDataItem()
                        {
                            DisplayText = item.DisplayStr,
                            ValueText = item.ValueRequest,
                            Category = Constants.FeatureCategory.LPRColor
                        });
                    }
                    else if (item.IsSelect == null)
                    {
                        dataItems.Add(new FilterDataItem()
                        {
                            DisplayText = item.DisplayStr,
                            ValueText = item.ValueRequest,
                            IncludeSimilarColor = true,
                            Category = Constants.FeatureCategory.LPRColor
                        });
                    }
                }
            }
            // This entry has no DisplayText; the null-DisplayText checks further down look only at
            // the first entry in the list.
            if (_IsColorImageOnly)
            {
                dataItems.Add(new FilterDataItem()
                {
                    ValueText = "blackwhiteimageonly",
                    Category = Constants.FeatureCategory.OtherType
                });
            }
            var selectedValue = new VehicleColorItem();
            // IsIncludedSimilar comes from the base class. When it is set and some color is
            // selected, only the color whose ValueRequest equals Utilities.CurrentTag is kept.
            // Utilities.IsResetColor stays true while the others are reset.
            if (IsIncludedSimilar)
            {
                var selectedItemCount = VehicleColorList.Where(a => a.IsSelect.HasValue && a.IsSelect.GetValueOrDefault()).Count();
                if (selectedItemCount > 0)
                {
                    Utilities.IsResetColor = true;
                    foreach (VehicleColorItem item in VehicleColorList)
                    {
                        // Example: red and blue are selected and CurrentTag is "red". Blue's entry
                        // is removed and blue is unselected, while red stays and becomes
                        // ColorIncludedValue. The comparison is case-sensitive.
                        if (!item.ValueRequest.Equals(Utilities.CurrentTag))
                        {
                            var itemToRemove = dataItems.FirstOrDefault(a => a.ValueText.Equals(item.ValueRequest));
                            if (itemToRemove != null)
                            {
                                dataItems.Remove(itemToRemove);
                            }
                            item.IsSelect = false;
                            item.IsSelectSimilarColor = false;
                        }
                        else
                        {
                            selectedValue = item;
                            ColorIncludedValue = item.ValueRequest;
                        }
                    }
                }
                else
                {
                    // With IsIncludedSimilar set but nothing selected, every null-state color is
                    // reset to false. Removal from dataItems runs only when the first entry has a
                    // non-null DisplayText.
                    Utilities.IsResetColor = true;
                    foreach (VehicleColorItem item in VehicleColorList)
                    {
                        if (item.IsSelect == true || item.IsSelect == null)
                        {
                            item.IsSelect = false;
                            item.IsSelectSimilarColor = false;
                            if (dataItems != null && dataItems.Count > 0 && dataItems.FirstOrDefault().DisplayText != null)
                            {
                                var itemToRemove = dataItems.FirstOrDefault(a => a.ValueText.Equals(item.ValueRequest));
                                if (itemToRemove != null)
                                {
                                    dataItems.Remove(itemToRemove);
                                }
                            }
                        }
                    }
                }
                // Reset to false once the bulk changes are done, on both paths.
                Utilities.IsResetColor = false;
            }
            else
            {
                // Without IsIncludedSimilar, only null-state colors are reset to false. Their
                // entries are removed under the same first-entry DisplayText check.
                Utilities.IsResetColor = true;
                foreach (VehicleColorItem item in VehicleColorList)
                {
                    if (item.IsSelect == null)
                    {
                        item.IsSelect = false;
                        item.IsSelectSimilarColor = false;
                        if (dataItems != null && dataItems.Count > 0 && dataItems.FirstOrDefault().DisplayText != null)
                        {
                            var itemToRemove = dataItems.FirstOrDefault(a => a.ValueText.Equals(item.ValueRequest));
                            if (itemToRemove != null)
                                dataItems.Remove(itemToRemove);
                        }
                    }
                }
                Utilities.IsResetColor = false;
            }
            // Counted after the resets. Exactly one selected color enables the similar-color
            // option; zero or two selected colors disable it.
            var listSelected = VehicleColorList.Where(a => a.IsSelect.HasValue && a.IsSelect.GetValueOrDefault()).ToList();
            IsEnabledSimilar = listSelected.Count() == 1;
            // Each checked direction adds an OtherType entry with its DirectionValue, such as
            // "towards".
            foreach (DirectionItem direction in DirectionItems)
            {
                if(direction.IsCheckedDirection)
                {
                    dataItems.Add(new FilterDataItem()
                    {
                        ValueText = direction.DirectionValue,
                        Category = Constants.FeatureCategory.OtherType
                    });
                }
            }
            // Only the "licenseplate" marker is added; the plate text itself is not put into any
            // entry.
            if (!string.IsNullOrWhiteSpace(LicensePlate))
            {
                dataItems.Add(new FilterDataItem()
                {
                    ValueText = "licenseplate",
                    Category = Constants.FeatureCategory.OtherType
                });
            }
            // A selected country takes precedence. It is looked up in Countries by ValueText, and
            // if it is not found, no country entry is added and CountryText is not used.
            if (this.SelectCountry != null)
            {
                var selectCountry = this.Countries.FirstOrDefault(p => p.ValueText == this.SelectCountry.ValueText);
                if (selectCountry != null)
                {
                    dataItems.Add(new FilterDataItem()
                    {
                        ValueText = selectCountry.ValueText,
                        DisplayText = selectCountry.DisplayText,
                        Category = Constants.FeatureCategory.Country
                    });
                }
            }
            else if (!string.IsNullOrWhiteSpace(this.CountryText))
            {
                // Free text is sent with the fixed value "country_code" and the typed text in
                // DisplayText.
                dataItems.Add(new FilterDataItem()
                {
                    ValueText = "country_code",
                    DisplayText = this.CountryText,
                    Category = Constants.FeatureCategory.Country
                });
            }
            // Same rule as the country: the selection wins, is looked up in States by ValueText,
            // and adds nothing if it is missing.
            if (this.SelectState != null)
            {
                var selectState = this.States.FirstOrDefault(p => p.ValueText == this.SelectState.ValueText);
                if (selectState != null)
                {
                    dataItems.Add(new FilterDataItem()
                    {
                        ValueText = selectState.ValueText,
                        DisplayText = selectState.DisplayText,
                        Category = Constants.FeatureCategory.State
                    });
                }
            }
            else if (!string.IsNullOrWhiteSpace(this.StateText))
            {
                dataItems.Add(new FilterDataItem()
                {
                    ValueText = "issuing_entity",
                    DisplayText = this.StateText,
                    Category = Constants.FeatureCategory.State
                });
            }
            // Brands are matched and sent by DisplayText, which fills both ValueText and
            // DisplayText of the entry.
            if (this.SelectVehicleBrand != null)
            {
                var selectBrand = this.VehicleBrands.FirstOrDefault(p => p.DisplayText == this.SelectVehicleBrand.DisplayText);
                if (selectBrand != null)
                {
                    dataItems.Add(new FilterDataItem()
                    {
                        ValueText = selectBrand.DisplayText,
                        DisplayText = selectBrand.DisplayText,
                        Category = Constants.FeatureCategory.LPRBrand
                    });
                }
            }
            else if (!string.IsNullOrWhiteSpace(this.VehicleBrandText))
            {
                dataItems.Add(new FilterDataItem()
                {
                    ValueText = "vehicle_brand",
                    DisplayText = this.VehicleBrandText,
                    Category = Constants.FeatureCategory.LPRBrand
                });
            }
            // Models are matched by ValueText in the current VehicleModels, which differs from the
            // reassigned object after a brand change.
            if (this.SelectVehicleModel != null)
            {
                var selectModel = this.VehicleModels.FirstOrDefault(p => p.ValueText == this.SelectVehicleModel.ValueText);
                if (selectModel != null)
                {
                    dataItems.Add(new FilterDataItem()
                    {
                        ValueText = selectModel.ValueText,
                        DisplayText = selectModel.DisplayText,
                        Category = Constants.FeatureCategory.LPRModel
                    });
                }
            }
            else if (!string.IsNullOrWhiteSpace(this.VehicleModelText))
            {
                dataItems.Add(new FilterDataItem()
                {
                    ValueText = "vehicle_model",
                    DisplayText = this.VehicleModelText,
                    Category = Constants.FeatureCategory.LPRModel
                });
            }
            // The base class receives the finished list. Entries appear in the order they were
            // added above.
            base.DataItemSelectionChanged(dataItems);
        }

        /// <summary>
        /// Looks up the lowercased ValueRequest in the inherited similarColorVehicle map. It
        /// assigns the colors only when the key exists with a non-null value, and otherwise leaves
        /// VehicleSimilarColors as it was.
        /// </summary>
        private void GetSimmilarityColors(VehicleColorItem vehicleColorItem)
        {
            if (similarColorVehicle.ContainsKey(vehicleColorItem.ValueRequest.ToLower()) && similarColorVehicle[vehicleColorItem.ValueRequest.ToLower()] != null)
            {
                vehicleColorItem.VehicleSimilarColors = similarColorVehicle[vehicleColorItem.ValueRequest.ToLower()];
            }
        }
        /// <summary>
        /// Watchlist summary. It stores the first selected type and the first selected color, or
        /// empty strings when none are selected. It sets ColorExcludedValue to "yes" when
        /// IsExcluded is set and "no" otherwise, then defers to the base class.
        /// </summary>
        public override void PeopleWatchlistItemSelectionChanged()
        {
            ItemChanged = string.Empty;
            ItemColorChanged = string.Empty;
            var selectedVehicleType = VehicleTypeList.FirstOrDefault(a => a.IsSelect.HasValue && a.IsSelect.GetValueOrDefault());
            if (selectedVehicleType != null)
            {
                ItemChanged = selectedVehicleType.ValueRequest;
            }
            var selectedVehicleColor = VehicleColorList.FirstOrDefault(a => a.IsSelect.HasValue && a.IsSelect.GetValueOrDefault());
            if (selectedVehicleColor != null)
            {
                ItemColorChanged = selectedVehicleColor.ValueRequest;
            }
            ColorExcludedValue = "no";
            if (this.IsExcluded)
            {
                ColorExcludedValue = "yes";
            }
            base.PeopleWatchlistItemSelectionChanged();
        }

        /// <summary>
        /// Only acts in LPRWatchlist mode. It finds the first item whose IsSelect is true in the
        /// list named by featureItemType and flips it. Since the lookup matches only true, the
        /// assignment yields false. The change is wrapped in IsFlagNotRaiseChange.
        /// </summary>
        private void OtherItemSelectionChanged(Constants.FeatureItemType featureItemType)
        {
             
            if (ItemControlType == Constants.ControlParmeterType.LPRWatchlist)
            {
                switch (featureItemType)
                {
                    case Constants.FeatureItemType.Style:
                        // GetValueOrDefault treats null as false, so null-state items are never
                        // picked here.
                        var vehicleStyle = VehicleTypeList.FirstOrDefault(a => a.IsSelect.GetValueOrDefault());
                        if (vehicleStyle != null)
                        {
                            vehicleStyle.IsFlagNotRaiseChange = true;

                            vehicleStyle.IsSelect = vehicleStyle.IsSelect == null ? (bool?)null : !vehicleStyle.IsSelect.GetValueOrDefault();
                            vehicleStyle.IsFlagNotRaiseChange = false;
                        }
                        break;
                    case Constants.FeatureItemType.Color:
                        var vehicleColor = VehicleColorList.FirstOrDefault(a => a.IsSelect.GetValueOrDefault());
                        if (vehicleColor != null)
                        {
                            vehicleColor.IsFlagNotRaiseChange = true;

                            vehicleColor.IsSelect = vehicleColor.IsSelect == null ? (bool?)null : !vehicleColor.IsSelect.GetValueOrDefault();
                            vehicleColor.IsFlagNotRaiseChange = false;
                        }
                        break;
                }
            }
             
        }

        /// <summary>
        /// Tears down everything the constructor set up. Lookup lists are cleared and nulled
        /// through their setters, which raise PropertyChanged with null. Type and color items are
        /// unsubscribed and disposed, direction items are unsubscribed, and the static event is
        /// detached last.
        /// </summary>
        private void RemoveHandlerLPRParam()
        {
            if (VehicleModels != null)
            {
                VehicleModels.Clear();
                VehicleModels = null;
            }
            if (VehicleBrands != null)
            {
                VehicleBrands.Clear();
                VehicleBrands = null;
            }
            if (States != null)
            {
                States.Clear();
                States = null;
            }
            if (Countries != null)
            {
                Countries.Clear();
                Countries = null;
            }
            if (VehicleTypeList != null)
            {
                foreach (var vehicle in VehicleTypeList)
                {
                    vehicle.OnHandleItemSelectionChanged -= ItemSummarySelectionChanged;
                    vehicle.OnHandleOtherItemSelectionChanged -= OtherItemSelectionChanged;
                    vehicle.OnHandlePeoplewatchlistItemSelectionChanged -= PeopleWatchlistItemSelectionChanged;
                    vehicle.Dispose();
                }
                VehicleTypeList.Clear();
                VehicleTypeList = null;
            }
            if (VehicleColorList != null)
            {
                foreach (var color in VehicleColorList)
                {
                    color.OnHandleItemSelectionChanged -= ItemSummarySelectionChanged;
                    color.OnHandleOtherItemSelectionChanged -= OtherItemSelectionChanged;
                    color.OnHandlePeoplewatchlistItemSelectionChanged -= PeopleWatchlistItemSelectionChanged;
                    color.Dispose();
                }
                VehicleColorList.Clear();
                VehicleColorList = null;
            }
            // DirectionItems is not null-checked, so this method can run only once per instance.
            foreach (var item in DirectionItems)
            {
                item.OnHandleWatchlistItemSelectionChanged -= PeopleWatchlistItemSelectionChanged;
                item.OnHandleDirectionItemChecked -= HandleDirectionItemChecked;
            }
            DirectionItems.Clear();
            DirectionItems = null;    
            // Without this, the static event would keep this instance reachable and keep calling
            // GetBrandParams on it.
            AIPluginViewModel.AIAppDataChanged -= LPRParam_DataLPRItemChanged;
        }

        /// <summary>
        /// Sets field visibility from the loaded attribute settings of the LPR type. When no
        /// settings exist, the method returns early and all flags keep their true defaults.
        /// </summary>
        public void GetLPRAttributeSetting()
        {
            try
            {
                if (AIPluginViewModel.AttributeSettings == null || (AIPluginViewModel.AttributeSettings != null && AIPluginViewModel.AttributeSettings.Count == 0)) return;
                // The LPR type is compared through the enum's GetHashCode against each setting's
                // Type.
                List<AttributeSettingItem> _AttributeSettings = AIPluginViewModel.AttributeSettings.Where(x => x.Type == Constants.AttributeType.LPR.GetHashCode()).ToList();

                // Each flag is true only if a checked setting has exactly that lowercase name; the
                // comparison is case-sensitive.
                IsVisibleCountry = _AttributeSettings.Any(x => x.IsChecked && "countrystates".Equals(x.Name));
                IsVisibleDirection = _AttributeSettings.Any(x => x.IsChecked && "movingdirection".Equals(x.Name));
                IsVisibleVehicleType = _AttributeSettings.Any(x => x.IsChecked && "type".Equals(x.Name));
                IsVisibleVehicleColor = _AttributeSettings.Any(x => x.IsChecked && "color".Equals(x.Name));
                IsVisibleBrand = _AttributeSettings.Any(x => x.IsChecked && "brandmodel".Equals(x.Name));

                // Speed is hidden whenever settings exist, but stays true on the early-return path
                // above.
                IsVisibleSpeed = false;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// The teardown runs only when disposing is true and _DisposedValue is not yet set. The
        /// base Dispose is called in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    RemoveHandlerLPRParam(); 
                }
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
