/*
 * Data item that adds a single KeyValue string to DataItem.
 */
namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class LPRItem : DataItem
    {
        public string KeyValue { get; set; }
    }
}
