/*
 * Saved container search preset. It holds the container, size, country, city and company codes,
 * the country, city and company names, and a colour-image-only flag that starts false.
 */
using System;

// ReSharper disable once CheckNamespace
namespace DraroDex.Plugins.Logic.Common.Models.Class.Container
{
    public class ContainerItemPreset : FeaturePreset, IDisposable
    {
        public string ContainerCode { get; set; }
        public string SizeCode { get; set; }
        public string CountryCode { get; set; }
        public string CityCode { get; set; }
        public string CompanyCode { get; set; }
        public string CountryName { get; set; }
        public string CityName { get; set; }
        public string CompanyName { get; set; }
        public bool IsColorImageOnly { get; set; } = false;
    }
}
