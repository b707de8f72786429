namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    /// <summary>
    /// Lớp tham số filter thuộc tính balo túi 
    /// </summary>
    public class BagItemPreset : FeaturePreset
    {
    }
}
