namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    /// <summary>
    /// Lớp khóa chia sẽ giữa các đối tượng trong đi một lần search
    /// </summary>
    public class FeatureKey
    {
        /// <summary>
        /// Two keys shared by the objects taking part in one search.
        /// </summary>
        public FeatureKey(string pKey1, string pKey2)
        {
            this.Key1 = pKey1;
            this.Key2 = pKey2;
        }
        /// <summary>
        /// Khóa 1
        /// </summary>
        public string Key1 { get; set; }

        /// <summary>
        /// Khóa 2
        /// </summary>
        public string Key2 { get; set; }
    }
}
