using System;
using System.Collections.Generic;

public partial class PackedDataProvider
{
    /// <summary>
    /// The vocabulary lines packed by MakeData(), read back from the data built into this assembly.
    /// </summary>
    public static List<string> GetData()
    {
        return MessagePack.MessagePackSerializer.Deserialize<List<string>>(Convert.FromBase64String(PackedData));
    }
}
