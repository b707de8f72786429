namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    /// <summary>
    /// Lớp tham số filter thuộc tính hướng nhìn
    /// </summary>
    public class DirectionItemPreset : FeaturePreset
    {
    }
}
