/*
 * Data item for a container that adds one KeyValue string to DataItem.
 */
namespace DraroDex.Plugins.Logic.Common.Models.Class.Container
{
    public class ContainerItem : DataItem
    {
        public ContainerItem()
        {
        }

        public string KeyValue { get; set; }
    }
}
