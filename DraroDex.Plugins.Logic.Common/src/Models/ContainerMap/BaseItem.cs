/*
 * A bare pair of Name and Code strings with no defaults, so both start null.
 */
namespace DraroDex.Plugins.Logic.Common.Models.ContainerMap
{
    public class BaseItem
    {
        //DisplayText
        public string Name
        {
            get;set;
        }

        //ValueText
        public string Code
        {
            get;set;
        }
    }
}
