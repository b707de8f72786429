/*
 * Holds one detected face entry for a WPF view. Display state (selection, face image, border
 * colour, and the plus, empty, detected-face and delete-menu flags) raises PropertyChanged on each
 * assignment. Detection data is held in plain auto-properties that notify nothing: the image ID,
 * base64 face bytes, face box, similarity, scores, first upper-body box and scale factors.
 * Changing those after display refreshes no binding. Dispose(true) runs once, guarded by a flag,
 * and nulls the image, colour, ID, base64 data and face box; the first two go through their
 * setters, so bound views see them cleared.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace DraroDex.Plugins.Logic.Common.Models
{
    public class DetectObject : INotifyPropertyChanged, System.IDisposable
    {
        #region イベントハンドラ定義
        /// <summary>
        /// Raised with the literal name that each setter passes; a renamed property must keep its
        /// string in step, or bound views stop refreshing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// [CallerMemberName] fills the name only when the argument is left out; every setter here
        /// passes an explicit string, so the attribute never supplies it.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangingEventHandler PropertyChanging;
        protected void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }
        #endregion

        #region プロパティ定義
        private bool _IsSelected;
        /// <summary>
        /// IsSelectedを取得または設定する
        /// </summary>
        public bool IsSelected
        {
            get => _IsSelected;
            set
            {
                // No comparison with the old value: assigning the same value again still raises
                // PropertyChanged. The other notifying setters work the same way.
                _IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        private ImageSource _FaceImage;
        /// <summary>
        /// FaceImageを取得または設定する
        /// </summary>
        public ImageSource FaceImage
        {
            get => _FaceImage;
            set
            {
                _FaceImage = value;
                OnPropertyChanged("FaceImage");
            }
        }

        private string _BorderBackgroudColor;
        /// <summary>
        /// BorderBackgroudColorを取得または設定する
        /// </summary>
        public string BorderBackgroudColor
        {
            get => _BorderBackgroudColor;
            set
            {
                _BorderBackgroudColor = value;
                OnPropertyChanged("BorderBackgroudColor");
            }
        }

        private bool _IsPlusIcon;
        /// <summary>
        /// IsPlusIconを取得または設定する
        /// </summary>
        public bool IsPlusIcon
        {
            get => _IsPlusIcon;
            set
            {
                _IsPlusIcon = value;
                OnPropertyChanged("IsPlusIcon");
            }
        }

        private bool _IsEmptyIcon;
        /// <summary>
        /// IsEmptyIconを取得または設定する
        /// </summary>
        public bool IsEmptyIcon
        {
            get => _IsEmptyIcon;
            set
            {
                _IsEmptyIcon = value;
                OnPropertyChanged("IsEmptyIcon");
            }
        }

        private bool _IsDetectFaceItem;
        /// <summary>
        /// IsDetectFaceItemを取得または設定する
        /// </summary>
        public bool IsDetectFaceItem
        {
            get => _IsDetectFaceItem;
            set
            {
                _IsDetectFaceItem = value;
                OnPropertyChanged("IsDetectFaceItem");
            }
        }

        /// <summary>
        /// The field and the property are spelled differently; notifications must use the
        /// property's spelling, IsShowDetleteFaceMenuItem, or a binding to it never refreshes.
        /// </summary>
        private bool _IsShowDeleteFaceMenuItem;
        /// <summary>
        /// IsShowDeteleFaceMenuItemを取得または設定する
        /// </summary>
        public bool IsShowDetleteFaceMenuItem
        {
            get => _IsShowDeleteFaceMenuItem;
            set
            {
                _IsShowDeleteFaceMenuItem = value;
                OnPropertyChanged("IsShowDetleteFaceMenuItem");
            }
        }

        /// <summary>
        /// 代表画像かどうか
        /// true：代表画像、false:代表画像じゃない
        /// </summary>
        public bool IsRepresentiveImage { get; set; }

        /// <summary>
        /// 顔アイテムとして登録しましたかどうか。
        /// True:顔アイテム登録済み、False:顔アイテムとして登録しません
        /// </summary>
        public bool IsRegisteredFaceItem { get; set; }

        /// <summary>
        /// 検出画像ID
        /// </summary>
        public string ImageId { get; set; }

        /// <summary>
        /// 検出顔アイテムのバイトデータ（base64文字列）
        /// </summary>
        public string Base64DetectFaceItem { get; set; }

        /// <summary>
        /// 顔位置すル情報 X座標
        /// </summary>
        public string FaceCoordinateX { get; set; }

        /// <summary>
        /// 顔位置する情報 Y座標
        /// </summary>
        public string FaceCoordinateY { get; set; }

        /// <summary>
        /// 顔位置情報 幅
        /// </summary>
        public string FaceWidth { get; set; }

        /// <summary>
        /// 顔位置情報 高さ
        /// </summary>
        public string FaceHeight { get; set; }

        /// <summary>
        /// ユーザー登録顔写真の類似度
        /// </summary>
        public string PhotoSimilarity { get; set; }

        /// <summary>
        /// Scores are kept as strings; comparing them needs parsing first, since ordinal string
        /// comparison puts "9" after "10".
        /// </summary>
        public string Score { get; set; }

        public string UpshotScore { get; set; }

        /// <summary>
        /// 一人目の上半身 X座標
        /// </summary>
        public string Upperbody1CoordinateX { get; set; }

        /// <summary>
        /// 一人目の上半身 Y座標
        /// </summary>
        public string Upperbody1CoordinateY { get; set; }

        /// <summary>
        /// 一人目の上半身 幅
        /// </summary>
        public string Upperbody1Width { get; set; }

        /// <summary>
        /// 一人目の上半身 高さ
        /// </summary>
        public string Upperbody1Height { get; set; }

        /// <summary>
        /// Both default to 0.0 until assigned, so scaling a coordinate before these are set gives
        /// 0.
        /// </summary>
        public double ScaleX { get; set; }

        public double ScaleY { get; set; }
        #endregion

        #region 解放処理
        /// <summary>
        /// Set by the first Dispose(bool) call whatever its argument, so every later call does
        /// nothing.
        /// </summary>
        private bool _Disposed;
        protected virtual void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                if (disposing)
                {
                    // Assigned through the properties, so PropertyChanged fires and a bound image
                    // and border colour clear; the members after these are auto-properties and
                    // notify nothing.
                    FaceImage = null;
                    BorderBackgroudColor = null;
                    ImageId = null;
                    Base64DetectFaceItem = null;
                    FaceCoordinateX = null;
                    FaceCoordinateY = null;
                    FaceWidth = null;
                    FaceHeight = null;
                }

                _Disposed = true;
            }
        }

        /// <summary>
        /// The only entry point into Dispose(bool) shown; it always passes true, so the members are
        /// nulled on the first call.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
