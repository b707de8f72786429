/*
 * Extends DataItem with CityCode, OwnerConutry and OriginalName, all plain strings that start
 * null.
 */
using DraroDex.Plugins.Logic.Common.Models.Class;

namespace DraroDex.Plugins.Logic.Common.Models.ContainerMap
{
    public class City : DataItem
    {
        public string CityCode
        {
            get; set;
        }

        public string OwnerConutry
        {
            get; set; 
        }

        public string OriginalName
        {
            get; set;
        }
    }
}
