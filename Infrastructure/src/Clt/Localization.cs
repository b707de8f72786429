using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Clt.Localization
{
    /// <summary>
    /// The product's string table: "ProductName" is the product named by the running program.
    /// </summary>
    public static class Helpers
    {
        public static Dictionary<string, string> GetTable()
        {
            var table = new Dictionary<string, string>();
            var product = Assembly.GetEntryAssembly()?.GetCustomAttribute<AssemblyProductAttribute>()?.Product;
            if (!string.IsNullOrEmpty(product))
                table["ProductName"] = product;
            return table;
        }
    }

    public static class CultureInfoConfiguration
    {
        /// <summary>The culture the user chose for the user interface.</summary>
        public static CultureInfo GetUserPreferredCultureInfo()
        {
            return CultureInfo.CurrentUICulture;
        }
    }
}
