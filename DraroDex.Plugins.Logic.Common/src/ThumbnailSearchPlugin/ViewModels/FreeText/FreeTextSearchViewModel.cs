/*
 * Backs the free-text search panel, which has two text boxes capped at 128 characters and a
 * similarity value shown both as a 1–100 slider and as editable text, kept in step with each
 * other. Validity flags on the text fields feed IsValidSearchFreeText, which is recomputed on
 * every read. Presets come in through RestorePresetFreeTextSearch and go out through
 * AddPresetFreeTextSearch. Restoring goes through the property setters, so stored values get the
 * same truncation and range checks as typed ones.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ThumbnailSearchPlugin.Models.Class;

namespace DraroDex.Plugins.Logic.Common.ThumbnailSearchPlugin.ViewModels.FreeText
{
    public class FreeTextSearchViewModel : ParentFilterControlViewModel, IDisposable
    {
        #region Member
        /// <summary>
        /// Longest text the setter keeps; a 130-character paste is cut to its first 128 characters
        /// after the length dialog is requested.
        /// </summary>
        private const int _FreeTextMatchingMaxLength = 128;
        private const int _FreeTextWithoutMaxLength = 128;

        private bool _IsInvalidFreeTextSimilarity = false;
        private bool _IsInvalidFreeTextMatching = false;
        private string _InvalidFreeTextMatchingMessage = Properties.Resources.FreeTextMatchingInvalidMessages;

        private bool _IsValidFreeTextExclude = false;
        private bool _HasUserAgreeSearchFreeText = false;
        #endregion


        #region Properties

        private string _FreeTextMatching;
        private string _FreeTextWithout;
        private int _SliderFreeTextValue;
        private string _FreeTextSimilarity;
        public string FreeTextMatching
        {
            get => _FreeTextMatching;
            set
            {
                // Null and empty pass unchecked, which is how ResetValueToDefault clears the box;
                // longer text is stored truncated rather than rejected.
                if (!string.IsNullOrEmpty(value) && value.Length > _FreeTextMatchingMaxLength)
                {
                    MessageBoxHub.ShowDialogAsyncV2(string.Format(Properties.Resources.ValidateExceedLengthMessage, Properties.Resources.FreeTextMatching,
                        _FreeTextMatchingMaxLength.ToString()), Properties.Resources.DisplayTextFreeTextSearch, Constants.MessageLayoutType.OKLayout);
                    value = value.Substring(0, _FreeTextMatchingMaxLength);
                }
                _FreeTextMatching = value;
                OnPropertyChanged("FreeTextMatching");
            }
        }
        public string FreeTextWithout
        {
            get => _FreeTextWithout;
            set
            {
                // Same limit and truncation as FreeTextMatching, applied to the exclusion text.
                if (!string.IsNullOrEmpty(value) && value.Length > _FreeTextWithoutMaxLength)
                {
                    MessageBoxHub.ShowDialogAsyncV2(string.Format(Properties.Resources.ValidateExceedLengthMessage, Properties.Resources.FreeTextWithout,
                        _FreeTextWithoutMaxLength.ToString()), Properties.Resources.DisplayTextFreeTextSearch, Constants.MessageLayoutType.OKLayout);
                    value = value.Substring(0, _FreeTextWithoutMaxLength);
                }
                _FreeTextWithout = value;
                OnPropertyChanged("FreeTextWithout");
            }
        }

        public int SliderFreeTextValue
        {
            get => _SliderFreeTextValue;
            set
            {
                // Out-of-range values are dropped silently and the old value stays. The text is
                // refreshed through FreeTextSimilarityValueChanged, which writes the backing
                // field, so the FreeTextSimilarity setter is not re-entered.
                if (value >= 1 && value <= 100)
                {
                    _SliderFreeTextValue = value;
                    OnPropertyChanged("SliderFreeTextValue");
                    FreeTextSimilarityValueChanged(_SliderFreeTextValue);
                }
            }
        }
        public string FreeTextSimilarity
        {
            get => _FreeTextSimilarity;
            set
            {
                // The raw text is kept even when invalid, so the box shows what was typed and the
                // error flag marks it.
                _FreeTextSimilarity = value;
                if (int.TryParse(value, out int number)
                    && number >= 1 && number <= 100)
                {
                    SliderFreeTextValueChanged(number);
                    // Clearing the flag also normalises the text to the slider's number. For
                    // example, "060" parses to 60, the slider becomes 60, and the stored text is
                    // rewritten to "60", which the notification at the end of this setter
                    // publishes.
                    IsInvalidFreeTextSimilarity = false;
                }
                else
                {
                    // On a failed parse TryParse leaves number at 0, so "abc", null or an empty
                    // box moves the slider to 1, while "150" moves it to 100; the text keeps the
                    // bad input.
                    if (number > 100) SliderFreeTextValueChanged(100);
                    if (number < 1) SliderFreeTextValueChanged(1);
                    IsInvalidFreeTextSimilarity = true;
                }
                OnPropertyChanged("FreeTextSimilarity");
            }
        }

        public bool IsInvalidFreeTextSimilarity
        {
            get => _IsInvalidFreeTextSimilarity;
            set
            {
                _IsInvalidFreeTextSimilarity = value;
                OnPropertyChanged("IsInvalidFreeTextSimilarity");
                // Only the switch to valid rewrites the text, and it writes the backing field
                // without a notification, so the view sees it only when a later FreeTextSimilarity
                // notification is raised.
                if (!value)
                {
                    if (!int.TryParse(_FreeTextSimilarity, out int number) || _FreeTextSimilarity != _SliderFreeTextValue.ToString())
                    {
                        _FreeTextSimilarity = _SliderFreeTextValue.ToString();
                    }
                }
            }
        }

        public bool IsInvalidFreeTextMatching
        {
            get => _IsInvalidFreeTextMatching;
            set
            {
                _IsInvalidFreeTextMatching = value;
                OnPropertyChanged("IsInvalidFreeTextMatching");
            }
        }
        public string InvalidFreeTextMatchingMessage
        {
            get => _InvalidFreeTextMatchingMessage;
            set
            {
                _InvalidFreeTextMatchingMessage = value;
                OnPropertyChanged("InvalidFreeTextMatchingMessage");
            }
        }
        public bool IsValidFreeTextExclude
        {
            get => _IsValidFreeTextExclude;
            set
            {
                _IsValidFreeTextExclude = value;
                OnPropertyChanged("IsValidFreeTextExclude");
            }
        }

        public bool HasUserAgreeSearchFreeText
        {
            get => _HasUserAgreeSearchFreeText;
            set
            {
                _HasUserAgreeSearchFreeText = value;
                OnPropertyChanged("HasUserAgreeSearchFreeText");
            }
        }

        private bool _IsValidSearchFreeText;

        public bool IsValidSearchFreeText
        {
            get
            {
                // Search is allowed when at least one text box has content and both
                // IsInvalidFreeTextMatching and IsValidFreeTextExclude are false. For example,
                // only an exclusion text with no flags set gives true.
                _IsValidSearchFreeText = (!string.IsNullOrEmpty(FreeTextMatching) || !string.IsNullOrEmpty(FreeTextWithout)) && !IsInvalidFreeTextMatching && !_IsValidFreeTextExclude;
                return _IsValidSearchFreeText;
            }
            set
            {
                // A value assigned here is replaced on the next read of the getter.
                _IsValidSearchFreeText = value;
            }
        }


        private bool _AllowOtherFreeTextSearch;

        public bool AllowOtherFreeTextSearch
        {
            get
            {
                return _AllowOtherFreeTextSearch;
            }
            set
            {
                _AllowOtherFreeTextSearch = value;
                OnPropertyChanged("AllowOtherFreeTextSearch");
            }
        }

        #endregion

        public FreeTextSearchViewModel()
        {
            // Routed through the setter, so the slider starts at 60 and the similarity error flag
            // is cleared.
            FreeTextSimilarity = "60";
            AllowOtherFreeTextSearch = DraroDexFactory.CurrentUser.AllowOtherFreeTextSearch;
        }

        public void ResetValueToDefault(bool clearAll = false)
        {
            // The base configuration is reset first; the similarity then returns to 60 through its
            // setter, which also clears its error flag.
            base.ResetDefaultConfig(clearAll);

            FreeTextSimilarity = "60";
            FreeTextMatching = string.Empty;
            FreeTextWithout = string.Empty;
            IsInvalidFreeTextMatching = false;
            IsValidFreeTextExclude = false;
        }

        private void FreeTextSimilarityValueChanged(int value)
        {
            _FreeTextSimilarity = value.ToString();
            OnPropertyChanged("FreeTextSimilarity");
        }
        private void SliderFreeTextValueChanged(int value)
        {
            _SliderFreeTextValue = value;
            OnPropertyChanged("SliderFreeTextValue");
        }

        public void RestorePresetFreeTextSearch(FreeTextPreset freeTextPreset)
        {
            if (freeTextPreset != null)
            {
                // Reads the nullable's Value, so this throws if the user's free-text permission is
                // unset.
                HasUserAgreeSearchFreeText = DraroDexFactory.CurrentUser.AllowFreeTextSearch.Value;
                // Applied through the setter, so stored text that is out of range or not a number
                // is kept but flagged, and the slider is clamped.
                FreeTextSimilarity = freeTextPreset.FreeTextSimilarity;
                // Stored strings longer than 128 characters are cut and raise the length dialog,
                // as typed input does.
                FreeTextMatching = freeTextPreset.FreeTextMatching;
                FreeTextWithout = freeTextPreset.FreeTextWithout;
            }
        }

        /// <summary>
        /// Copies the current strings as they stand, an invalid similarity text included;
        /// FreeTextPreset on the passed data must already exist.
        /// </summary>
        public void AddPresetFreeTextSearch(ref UserPresetData userPresetData)
        {           
            userPresetData.FreeTextPreset.FreeTextSimilarity = FreeTextSimilarity;
            userPresetData.FreeTextPreset.FreeTextMatching = FreeTextMatching;
            userPresetData.FreeTextPreset.FreeTextWithout = FreeTextWithout;
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
