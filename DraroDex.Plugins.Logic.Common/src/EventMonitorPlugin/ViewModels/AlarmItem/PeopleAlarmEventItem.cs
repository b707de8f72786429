/*
 * Describes a people-attribute alarm entry. Beyond AlarmEventItem, it carries bindable
 * DetailPeopleMatchingItem tooltip rows, a tooltip flag, and the person attributes shown for the
 * alarm: gender, age, hair, hat, garments, bag, shoes, sunglasses, face mask, beard, day or night,
 * and directions. Several attributes pair a color list with an Exclude…ColorSelect string. The
 * constructor and the initializers give the tooltip collection and the four color lists empty
 * instances, while Cameras and DirectionItems start as null. Dispose(true) disposes each tooltip
 * row, then empties and nulls the collections and strings, once.
 */
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem
{
    public class PeopleAlarmEventItem : AlarmEventItem
    {
        public PeopleAlarmEventItem()
        {
            // The field has no initializer, so it is always null here and an empty collection is
            // always created. The field is set directly, so no notification is raised.
            if (_ItemContentTooltips == null)
            {
                _ItemContentTooltips = new ObservableCollection<DetailPeopleMatchingItem>();
            }
        }

        #region variable/properties
        private ObservableCollection<DetailPeopleMatchingItem> _ItemContentTooltips;
        // <summary>
        // Contains Content for displaying matching details which has lable content on underneath Mugshot Thumbnail
        // </summary>
        public ObservableCollection<DetailPeopleMatchingItem> ItemContentTooltips
        {
            get
            {
                return _ItemContentTooltips;
            }
            set
            {
                _ItemContentTooltips = value;
                OnPropertyChanged("ItemContentTooltips");
            }
        }

        private bool _IsShowTooltip;
        public bool IsShowTooltip
        {
            get
            {
                return _IsShowTooltip;
            }
            set
            {
                _IsShowTooltip = value;
                OnPropertyChanged("IsShowTooltip");
            }
        }

        /// <summary>
        /// Has no initializer, so it stays null until a caller assigns it.
        /// </summary>
        public List<CameraSectionItem> Cameras { get; set; }

        public string MatchingListName { get; set; }

        public string Thumbnailkey { get; set; }

        public string Gender { get; set; }
        public string Age { get; set; }

        public string HairStyle { get; set; }
        /// <summary>
        /// Starts as an empty list, so colors can be added directly. The matching exclude value is
        /// kept separately as a string.
        /// </summary>
        public List<string> HairColors { get; set; } = new List<string>();
        public string ExcludeHairColorSelect { get; set; }

        public string HatType { get; set; }

        public string Uppergarment { get; set; }
        public List<string> UpperColors { get; set; } = new List<string>();
        public string ExcludeUpperColorSelect { get; set; }

        public string Lowergarment { get; set; }
        public List<string> LowerColors { get; set; } = new List<string>();

        public string ExcludeLowerColorSelect { get; set; }

        public string Bag { get; set; }
        /// <summary>
        /// Bag has a single color string rather than a list, unlike hair, upper and lower garments,
        /// and shoes.
        /// </summary>
        public string BagColor { get; set; }
        public string ExcludeBagColorSelect { get; set; }


        public List<string> ShoesColors { get; set; } = new List<string>();
        public string ExcludeShoesColorSelect { get; set; }

        public string Sunglasses { get; set; }

        public string Facemask { get; set; }

        public string Beard { get; set; }
        public string Daynight { get; set; }

        /// <summary>
        /// Has no initializer and is not touched by Dispose.
        /// </summary>
        public List<string> DirectionItems { get; set; }

        #endregion

        #region Constructor/Destructor

        private bool _DisposedValue = false;
        protected virtual void Dispose(bool disposing)
        {
            if (!this._DisposedValue)
            {
                if (disposing)
                {
                    // Each row is disposed first, which also disposes its ColorItems. The
                    // collection is then emptied, and the setter raises an ItemContentTooltips
                    // change when it is set to null.
                    if (ItemContentTooltips != null)
                    {
                        foreach (var item in ItemContentTooltips)
                            item.Dispose();

                        ItemContentTooltips.Clear();
                        ItemContentTooltips = null;
                    }
                    if (Cameras != null)
                    {
                        // Clear empties the list object itself, so any other holder of the same
                        // list sees it empty too.
                        Cameras.Clear();
                        Cameras = null;
                    }
                    MatchingListName = null;
                    Thumbnailkey = null;
                    Gender = null;
                    Age = null;
                    HairStyle = null;
                    // Each color list is checked for null, because a caller can replace it with
                    // null through its setter.
                    if (HairColors != null)
                    {
                        HairColors.Clear();
                        HairColors = null;
                    }
                    ExcludeHairColorSelect = null;
                    Uppergarment = null;
                    if (UpperColors != null)
                    {
                        UpperColors.Clear();
                        UpperColors = null;
                    }
                    ExcludeUpperColorSelect = null;
                    Lowergarment = null;
                    if (LowerColors != null)
                    {
                        LowerColors.Clear();
                        LowerColors = null;
                    }
                    ExcludeLowerColorSelect = null;
                    Bag = null;
                    BagColor = null;
                    ExcludeBagColorSelect = null;
                    if (ShoesColors != null)
                    {
                        ShoesColors.Clear();
                        ShoesColors = null;
                    }
                    ExcludeShoesColorSelect = null;
                    Sunglasses = null;
                    Facemask = null;
                    Beard = null;
                    Daynight = null;
                }
            }
            // The flag is set even when disposing is false, so a later Dispose(true) does no
            // cleanup.
            _DisposedValue = true;
        }

        public void Dispose()
        {
            this.Dispose(disposing: true);
        }
        #endregion
    }
}
