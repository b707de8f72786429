/*
 * A DataItem with one extra string, CountryCode, which starts null.
 */
using DraroDex.Plugins.Logic.Common.Models.Class;

namespace DraroDex.Plugins.Logic.Common.Models.ContainerMap
{
    public class Country : DataItem
    {
        public string CountryCode
        {
            get; set;
        }
    }
}
