namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    /// <summary>
    /// Lớp tham số filter thuộc tính tuổi
    /// </summary>
    public class AgeItemPreset : FeaturePreset
    {

    }
}
