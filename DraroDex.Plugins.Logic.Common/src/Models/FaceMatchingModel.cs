/*
 * Two checkable items for the face-matching search panel: a gender option and a matching-status
 * option. Each raises PropertyChanged on IsChecked and on its display name. The gender item also
 * carries GenderValueRequest, the value sent in the API request, which notifies nothing.
 * OnPropertyChanged is public, so outside code can raise a refresh for any name. Dispose(true)
 * runs once and nulls the display name through its setter, so bound labels clear.
 */
using System;
using System.ComponentModel;

namespace DraroDex.Plugins.Logic.Common.Models
{
    /// <summary>
    /// FaceMatchingコントロールパネル上、検索条件性別部分。
    /// </summary>
    public class FaceMatchingGenderItem : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// イベント通知処理（共通）
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool _IsChecked;
        public bool IsChecked
        {
            get => _IsChecked;
            set
            {
                // No comparison with the old value, so each assignment notifies, even an unchanged
                // one.
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// 性別名
        /// </summary>
        private string _GenderName;
        public string GenderName
        {
            get => _GenderName;
            set
            {
                _GenderName = value;
                OnPropertyChanged("GenderName");
            }
        }

        /// <summary>
        /// APIリクエストする、性別値
        /// </summary>
        public string GenderValueRequest { get; set; }

        #region IDisposable メンバ

        /// <summary>
        /// リソースを解放する
        /// </summary>
        /// <param name="disposing">マネージド オブジェクトを解放かどうか。</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag is set whatever disposing is, so Dispose(false) followed by Dispose()
            // leaves GenderName untouched.
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    GenderName = null;
                }
                _DisposedValue = true;
            }
        }

        /// <summary>
        /// 利用するリソースを解放する。
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
        private bool _DisposedValue = false;
    }


    /// <summary>
    /// FaceMatching -> 一致ステータスを選択する部分、
    /// </summary>
    public class FaceMatchingMatchingStatusItem : INotifyPropertyChanged, IDisposable
    {

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool _IsChecked;
        public bool IsChecked
        {
            get => _IsChecked;
            set
            {
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// 一致ステータス名
        /// </summary>
        private string _MatchingName;
        public string MatchingName
        {
            get => _MatchingName;
            set
            {
                _MatchingName = value;
                OnPropertyChanged("MatchingName");
            }
        }

        #region IDisposable メンバ

        /// <summary>
        /// リソースを解放する
        /// </summary>
        /// <param name="disposing">マネージド オブジェクトを解放かどうか。</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    // Goes through the setter, so PropertyChanged fires and a bound label shows
                    // empty; IsChecked keeps its value.
                    MatchingName = null;
                }
                _DisposedValue = true;
            }
        }

        /// <summary>
        /// 利用するリソースを解放する。
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
        private bool _DisposedValue = false;
    }
}
