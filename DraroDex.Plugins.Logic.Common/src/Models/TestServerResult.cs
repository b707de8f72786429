/*
 * Pairs a built URL with a result string, which starts empty rather than null.
 */
using System.Text;

namespace DraroDex.Plugins.Logic.Common.Models
{
    public class TestServerResult
    {
        public StringBuilder Url { get; set; }

        public string Result { get; set; } = string.Empty;
    }
}
