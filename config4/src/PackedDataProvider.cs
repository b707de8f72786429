using System;
using System.Collections.Generic;
using System.IO;

public partial class PackedDataProvider
{
    public static string MakeData()
    {
        // Relative path, so it resolves against the current working directory, not the assembly's
        // folder.
        string filePath = "vocab.txt";
        // Read all lines into a List<string>
        List<string> list = new List<string>(File.ReadAllLines(filePath));


        // Serialize and return Base64 encoded data
        using (var outStream = new MemoryStream())
        {
            MessagePack.MessagePackSerializer.Serialize(outStream, list);
            // Base64 grows size by a third: 300 bytes become 400 characters.
            return Convert.ToBase64String(outStream.ToArray());
        }
    }
}
