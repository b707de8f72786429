namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    /// <summary>
    /// Lớp tham số filter thuộc tính đeo khẩu trang
    /// </summary>
    public class FaceMaskItemPreset : FeaturePreset
    {
    }
}
