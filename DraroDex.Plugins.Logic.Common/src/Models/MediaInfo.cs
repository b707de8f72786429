using System;
using System.Windows.Media;

namespace DraroDex.Plugins.Logic.Common.Models
{
    /// <summary>
    /// Playback request for one camera; PlayDate is local time, while ItemDate is the time the user
    /// searched for.
    /// </summary>
    public class MediaInfo
    {
        /// <summary>
        /// カメラ ID
        /// </summary>
        public string CameraID { get; set; }

        /// <summary>
        /// 検索した時間（LOCALTIME変換されたもの）
        /// </summary>
        public DateTime PlayDate { get; set; }

        /// <summary>
        /// ユーザーが検索条件としてしていたした時刻
        /// </summary>
        public DateTime ItemDate { get; set; }

        /// <summary>
        /// サムネイル画像
        /// </summary>
        public ImageSource ThumbnailImage { get; set; }

        /// <summary>
        /// カメラ IP Address（リアルタイムのカメラIDが取れない場合、カメラIPアドレスで検索することになる。）
        /// </summary>
        public string CameraIP { get; set; }
    }
}
