namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    /// <summary>
    /// Lớp tham số filter thuộc tính râu
    /// </summary>
    public class BeardItemPreset : FeaturePreset
    {
    }
}
