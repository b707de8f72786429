/*
 * Reads XML from a stream with external resolution turned off and returns element text with
 * surrounding whitespace removed.
 */
using System.IO;
using System.Xml;

namespace DraroDex.Plugins.Logic.Common
{
    public class CustomXmlReader : XmlTextReader
    {
        public CustomXmlReader(Stream stream) 
            : base(stream)
        {
            // A null resolver keeps the reader from fetching external DTDs or entities.
            XmlResolver = null;
        }

        public override string ReadElementString()
        {
            string result = base.ReadElementString();
            // For example, "  abc \n" is returned as "abc".
            return result.Trim();
        }
    }
}
