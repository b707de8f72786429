/*
 * Serializable holder for one stored plugin setting: a numeric ID, setting and plugin Guids, a
 * binary payload, a character payload and an integer data type.
 */
using System;
using DraroDex.Plugins.Logic.Common;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    [Serializable()]

    public class PluginInfo
    {
        public Int64 ID { get; set; }

        public Guid SettingID { get; set; }

        public Guid PluginID { get; set; }

        public byte[] BinaryData { get; set; }

        public string CharData { get; set; }

        public Int32 DataType { get; set; }

        public PluginInfo()
        {
        }
    }
}
