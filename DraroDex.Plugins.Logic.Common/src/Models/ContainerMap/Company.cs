/*
 * Adds OwnerCity and OwnerCountry strings to DataItem, both starting null.
 */
using DraroDex.Plugins.Logic.Common.Models.Class;

namespace DraroDex.Plugins.Logic.Common.Models.ContainerMap
{
    public class Company : DataItem
    {
        public string OwnerCity
        {
            get; set;
        }

        public string OwnerCountry
        {
            get; set;
        }
    }
}
