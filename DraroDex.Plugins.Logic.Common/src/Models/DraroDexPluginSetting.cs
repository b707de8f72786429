namespace DraroDex.Plugins.Logic.Common.Models
{
    public class DraroDexPluginSetting
    {
        /// <summary>
        /// 搜尋結果最大顯示筆數
        /// </summary>
        public int MaxSearhResult { get; set; }
        /// <summary>
        /// 日誌檔路徑
        /// </summary>
        public string LogFileDirectory { get; set; }
        /// <summary>
        /// 暫存檔路徑
        /// </summary>
        public string TemproraryFileDirectory { get; set; }
        /// <summary>
        /// 檔案屬性設定檔路徑
        /// </summary>
        public string AttributesConfigDirectory { get; internal set; }
        /// <summary>
        /// 日誌檔型態 0:關閉 1:錯誤 2:除錯 3:訊息
        /// </summary>
        public int LogTypeConfig { get; set; }
        /// <summary>
        /// 撥放畫面大小 0:小畫面  1:大畫面 2:寬螢幕
        /// </summary>
        public int PlaybackDisplay { get; set; }
        /// <summary>
        /// 開啟新視窗時是否使用當前日期與時間
        /// </summary>
        public bool UsePlaybacktimeConfig { get; set; }
        /// <summary>
        /// 是否使用對象屬性檔
        /// </summary>
        public bool UserAttributesConfig { get; set; }
        /// <summary>
        /// 是否可上傳照片 -1:不可上傳 0:可上傳（不需通知） 1:可上傳（需通知）
        /// </summary>
        public int EnableUploadphoto { get; set; }
        /// <summary>
        /// Unlike its neighbours, this setting has no documented value range here.
        /// </summary>
        public int NetworkCommunicationMode { get; set; }
        /// <summary>
        /// 曲線和拱門，可框選的座標數量上限
        /// </summary>
        public int MaximumCameraRegionSelected { get; set; }
    }
}
