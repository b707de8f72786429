/*
 * Bindable model for one registered face entry. Its image, labels, size, selection, matching and
 * copy state notify listeners through OnPropertyChanged. Read-only properties turn raw server
 * strings (expiry, delete type, matching status, gender, list id) into display text from the
 * resource file. They are computed on each read and raise no notification when their source
 * strings change. EnableMatching and IsEditMode both push the matching flag into IsChecked. The
 * entry owns a FaceImageIdItem list that is created in the constructor and disposed with it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;

namespace DraroDex.Plugins.Logic.Common.Domain.Models
{
    public class FaceRegisteredItem : INotifyPropertyChanged, IDisposable
    {
        private ImageSource _FaceImage;
        /// <summary>
        /// Width and Height start at 100 and FontSize at 12 until a setter replaces them.
        /// </summary>
        private double _Width = 100;
        private double _Height = 100;
        private int _FontSize = 12;
        /// <summary>
        /// Public field, so assignments raise no change notification.
        /// </summary>
        public int NoNumber;
        private string _FaceImageText;
        private string _FaceName;

        private bool _IsSelected;
        private bool _Ischecked;
        private bool _EnableMatching;
        private bool _IsEditMode;

        /// <summary>
        /// Starts as an empty string, so CopyResult is never null until something assigns null.
        /// </summary>
        private string _CopyResult = "";
        private bool _IsSelectToCopy;
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public string MultiAIServerName { get; set; }
        public string Base64FaceImage { get; set; }
        public ImageSource FaceImage
        {
            get { return _FaceImage; }
            set
            {
                _FaceImage = value;
                OnPropertyChanged("FaceImage");
            }
        }

        public string FaceImageText
        {
            get { return _FaceImageText; }
            set
            {
                _FaceImageText = value;
                OnPropertyChanged("FaceImageText");
            }
        }

        public string FaceName
        {
            get { return _FaceName; }
            set
            {
                _FaceName = value;
                OnPropertyChanged("FaceName");
            }
        }


        public string MatchingStatus { get; set; }
        public int TrackingId { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string MatchingListId { get; set; }
        public string Age { get; set; }
        public string Remarks { get; set; }
        public string Category { get; set; }
        public string Gender { get; set; }
        public string Similarity { get; set; }
        public string ExpiredDate { get; set; }
        public string DeleteType { get; set; }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                _IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public bool IsChecked
        {
            get { return _Ischecked; }
            set
            {                
                _Ischecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        public bool EnableMatching
        {
            get
            {
                return _EnableMatching;
            }
            set
            {
                _EnableMatching = value;
                OnPropertyChanged("EnableMatching");
                // Raises EnableMatching first, then IsChecked through its own setter, so the
                // checkbox always ends equal to the new matching flag.
                IsChecked = _EnableMatching;
            }
        }

        public bool IsEditMode
        {
            get
            {
                return _IsEditMode;
            }
            set
            {
                _IsEditMode = value;
                OnPropertyChanged("IsEditMode");
                // Any change of edit mode, on or off, resets IsChecked to the matching flag. If
                // EnableMatching is false and the user has checked the item, setting IsEditMode
                // makes IsChecked false again.
                IsChecked = _EnableMatching;
            }
        }

        public double Width
        {
            get { return _Width; }
            set
            {
                _Width = value;
                OnPropertyChanged("Width");
            }
        }

        public double Height
        {
            get { return _Height; }
            set
            {
                _Height = value;
                OnPropertyChanged("Height");
            }
        }
        public int FontSize
        {
            get { return _FontSize; }
            set
            {
                _FontSize = value;
                OnPropertyChanged("FontSize");
            }
        }
        /// <summary>
        /// Null, empty or unparseable text gives an empty string. Otherwise the value is parsed
        /// with the current culture and shown as year-month-day with dashes, and any time part is
        /// dropped.
        /// </summary>
        public string ExpiredDateDisplay
        {
            get
            {
                if (!string.IsNullOrEmpty(ExpiredDate))
                {
                    DateTime dt = new DateTime();
                    if (!DateTime.TryParse(ExpiredDate, out dt))
                    {
                        return string.Empty;
                    }
                    return dt.ToString("yyyy-MM-dd");
                }
                return string.Empty;
            }
        }
        public string DeleteTypeDisplay
        {
            get
            {
                // Case-sensitive: only "stop-matching" shows DisableMatching; anything else, null
                // included, shows DeleteRegistration.
                if (!string.IsNullOrEmpty(DeleteType) && "stop-matching".Equals(DeleteType))
                {
                    return Properties.Resources.DisableMatching;
                }
                return Properties.Resources.DeleteRegistration;
            }
        }

        public string MatchingStatusDisplay
        {
            get
            {
                // Case-sensitive: only "enable" shows the on text; null, empty or any other value
                // shows the off text.
                if (!string.IsNullOrEmpty(MatchingStatus) && "enable".Equals(MatchingStatus))
                {
                    return Properties.Resources.DisplayTextFaceOn;
                }
                else
                {
                    return Properties.Resources.DisplayTextFaceOff;
                }
            }
        }

        public string MatchingIdUpper
        {
            get
            {
                // A null MatchingListId throws NullReferenceException here.
                return MatchingListId.ToUpper();
            }
        }
        public string GenderDisplay
        {
            get
            {
                if (string.IsNullOrEmpty(this.Gender))
                {
                    return Properties.Resources.Arbitrary;
                }
                // Normalises the case before the switch, so "mALE" becomes "Male" and maps to
                // Male. "f" becomes "F" and falls to Arbitrary.
                var genderStr = char.ToUpper(this.Gender.First()) + this.Gender.Substring(1).ToLower();
                switch (genderStr)
                {
                    case "Male": return Properties.Resources.Male;
                    case "Female": return Properties.Resources.Female;
                    default: return Properties.Resources.Arbitrary;
                }
            }
        }

        public List<FaceImageIdItem> ImageIdList { get; set; }

        public string CopyResult
        {
            get
            {
                return _CopyResult;
            }
            set
            {
                _CopyResult = value;
                OnPropertyChanged("CopyResult");
            }
        }

        public bool IsSelectToCopy
        {
            get
            {
                return _IsSelectToCopy;
            }
            set
            {
                _IsSelectToCopy = value;
                OnPropertyChanged("IsSelectToCopy");
            }
        }

        /// <summary>
        /// No initializer sets ImageIdList, so the check always passes here and every new entry
        /// starts with an empty list.
        /// </summary>
        public FaceRegisteredItem()
        {
            if (ImageIdList == null)
            {
                ImageIdList = new List<FaceImageIdItem>();
            }
        }

        #region IDisposable Support
        private bool _DisposedValue = false; 

        /// <summary>
        /// The only call comes from Dispose() with true, and only the first call does anything.
        /// Each child FaceImageIdItem is disposed, then the list is cleared and set to null, so
        /// code touching ImageIdList after disposal must expect null. TrackingId,
        /// MultiAIServerName, Base64FaceImage, the size values and the bool flags are left as they
        /// are.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    FaceImage = null;
                    FaceImageText = null;
                    FaceName = null;                    
                    MatchingStatus = null;
                    FirstName = null;
                    LastName = null;
                    MatchingListId = null;
                    Age = null;
                    Remarks = null;
                    Category = null;
                    Gender = null;
                    Similarity = null;                    
                    ExpiredDate = null;
                    DeleteType = null;
                    if (ImageIdList != null)
                    {
                        foreach (var item in ImageIdList)
                        {
                            item.Dispose();
                        }
                        ImageIdList.Clear();
                        ImageIdList = null;
                    }
                }

                _DisposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
