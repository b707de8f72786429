/*
 * Registers an AssemblyResolve handler that loads satellite resource assemblies from a
 * Localization folder next to this assembly.
 */
using System;
using System.IO;
using System.Reflection;

namespace DraroDex.Plugins.Logic.Common.Common.Helper
{
    public static class LocalizationHelper
    {
        public static void InitializeMetadata()
        {
            string pluginPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string locPath = Path.Combine(pluginPath, "Localization");

            // Each call adds one more handler. The handler returns null for any request it does
            // not serve, so other resolvers can still try.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                if (args.Name.Contains(".resources"))
                {
                    AssemblyName assemblyName = new AssemblyName(args.Name);
                    string culture = assemblyName.CultureInfo.Name;

                    // Example: a request for Foo.resources in culture ja-JP looks for
                    // Localization\ja-JP\Foo.resources.dll.
                    string dllname = Path.Combine(locPath, culture, assemblyName.Name + ".dll");
                    if (File.Exists(dllname))
                    {
                        return Assembly.LoadFrom(dllname);
                    }
                }
                return null;
            };
        }
    }
}
