// ReSharper disable once CheckNamespace
namespace DraroDex.Plugins.Logic.Common.Models.Class.Container
{
    /// <summary>
    /// Links a container id and code to its owner country, city and company, and keeps a second
    /// city value in OriginalCityOwner.
    /// </summary>
    public class ContainerMapInfor
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string CountryOwner { get; set; }
        public string CityOwner { get; set; }
        public string OriginalCityOwner { get; set; }
        public string CompanyOwner { get; set; }
    }
}
