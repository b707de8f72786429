/*
 * Plain record tying a camera ID to a server ID and a MultiAIServerName value.
 */
namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class WatchlistCameraItem
    {
        public string CameraId { get; set; }
        public string ServerId { get; set; }
        public string MultiAIServerName { get; set; }
        public WatchlistCameraItem() { }
    }
}
