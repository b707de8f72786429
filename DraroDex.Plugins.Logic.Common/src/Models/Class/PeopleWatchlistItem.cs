/*
 * Serializable, bindable model of one people watch-list entry. It covers matching-list identity
 * and status, expiry and deletion options, appearance attributes with color lists and exclusion
 * selections, directions, similarity and the cameras the entry applies to. Only the name, the edit
 * flag and the edit marker raise PropertyChanged; every other member is a plain auto-property, so
 * bound views do not see its changes unless they refresh. The constructor makes every list member
 * start empty rather than null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    [Serializable]

    public class PeopleWatchlistItem : INotifyPropertyChanged
    {
        // Implement Property Changed
        [field: NonSerialized] public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The events are marked NonSerialized at field level, so serializing an entry does not try
        /// to write its subscribers. After deserialization the events start with no handlers.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        // Implement Property Changing
        [field: NonSerialized] public event PropertyChangingEventHandler PropertyChanging;

        protected void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanging != null)
            {
                PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }

        private string _PeopleWatchlistName;

        // Public Properties
        public string PeopleWatchlistName
        {
            get { return _PeopleWatchlistName; }

            set
            {
                _PeopleWatchlistName = value;
                OnPropertyChanged("PeopleWatchlistName");
            }
        }

        /// <summary>
        /// Unlike the public IsEdited field on the LPR model, this flag is a notifying property.
        /// </summary>
        private bool _IsEdited = false;

        public bool IsEdited
        {
            get { return _IsEdited; }

            set
            {
                _IsEdited = value;
                OnPropertyChanged("IsEdited");
            }
        }



        public String Base64ItemPeoplewatchlist { get; set; }

        public List<WatchlistCameraItem> WatchlistCameras { get; set; }

        public String MatchingListId { get; set; }

        public String MatchingListName { get; set; }

        public String ExpireDate { get; set; }

        public String DeleteType { get; set; }

        private string _ModifiedTextType;

        public string ModifiedTextType
        {
            get
            {
                return _ModifiedTextType;
            }

            set
            {
                _ModifiedTextType = value;
                OnPropertyChanged("ModifiedTextType");
            }
        }

        public bool IsExpiredDateItem { get; set; }

        public bool IsDisableMatchingItem { get; set; }

        public bool IsDeleteRegistrationItem { get; set; }

        public String MatchingStatus { get; set; }

        public String ThumbnailKey { get; set; }

        public String Gender { get; set; }

        public String Age { get; set; }

        public String HairStyle { get; set; }

        /// <summary>
        /// Each color attribute pairs a list of chosen colors with a single Exclude...Select
        /// string, and the class does not interpret either one.
        /// </summary>
        public List<String> HairColors { get; set; }

        public String ExcludeHairColorSelect { get; set; }

        public String HatType { get; set; }

        public String UpperGarment { get; set; }

        public List<String> UpperColors { get; set; }

        public String ExcludeUpperColorSelect { get; set; }

        public String LowerGarment { get; set; }

        public List<String> LowerColors { get; set; }

        public String ExcludeLowerColorSelect { get; set; }

        public String Sunglasses { get; set; }

        public String FaceMask { get; set; }

        public String Bag { get; set; }

        public String BagColor { get; set; }

        public String ExcludeBagColorSelect { get; set; }

        public List<String> ShoesColors { get; set; }

        public String ExcludeShoesColorSelect { get; set; }

        public String Beard { get; set; }

        public String DayNight { get; set; }

        /// <summary>
        /// DirectionItems is started by its initializer, which runs before the constructor body, so
        /// it is the one list the constructor does not handle.
        /// </summary>
        public List<String> DirectionItems { get; set; } = new List<string>();

        public String Similarity { get; set; }

        public String Remarks { get; set; }

        public string MultiAIServerName { get; set; }

        /// <summary>
        /// No list member has a value when the constructor body runs, so each null check passes. As
        /// a result, WatchlistCameras, HairColors, UpperColors, LowerColors and ShoesColors all
        /// start as empty lists, and callers can add items without null checks.
        /// </summary>
        public PeopleWatchlistItem()
        {
            if (WatchlistCameras == null)
            {
                WatchlistCameras = new List<WatchlistCameraItem>();
            }

            if (HairColors == null)
            {
                HairColors = new List<string>();
            }

            if (UpperColors == null)
            {
                UpperColors = new List<string>();
            }

            if (LowerColors == null)
            {
                LowerColors = new List<string>();
            }

            if (ShoesColors == null)
            {
                ShoesColors = new List<string>();
            }
        }
    }
}
