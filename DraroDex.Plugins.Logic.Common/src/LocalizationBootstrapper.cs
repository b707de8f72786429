/*
 * Registers, once per application domain, a resolver that loads satellite resource assemblies from
 * a Localizations folder beside the calling assembly.
 */
using System;
using System.IO;
using System.Reflection;

namespace DraroDex.Plugins.Logic.Common
{
    public static class LocalizationBootstrapper
    {
        private static bool _isInitialized = false;

        public static void Register()
        {
            // The guard is checked before the directory is read, so only the first caller's folder
            // is ever searched.
            if (_isInitialized) return;

            var pluginDir = Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);

            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                var assemblyName = new AssemblyName(args.Name);
                if (assemblyName.Name.EndsWith(".resources"))
                {
                    string cultureName = assemblyName.CultureInfo?.Name;

                    // Resource requests without a culture fall back to the requesting assembly's
                    // culture.
                    if (string.IsNullOrEmpty(cultureName) && args.RequestingAssembly != null)
                    {
                        cultureName = args.RequestingAssembly.GetName().CultureName;
                    }

                    if (!string.IsNullOrEmpty(cultureName))
                    {
                        // For example, culture "fr-FR" and name "X.resources" resolve to
                        // pluginDir\Localizations\fr-FR\X.resources.dll.
                        var resPath = Path.Combine(pluginDir, "Localizations", cultureName, assemblyName.Name + ".dll");
                        if (File.Exists(resPath))
                        {
                            return Assembly.LoadFrom(resPath);
                        }
                    }
                }
                // Returning null leaves the load to the runtime's normal failure path or to other
                // handlers.
                return null;
            };
            _isInitialized = true;
        }
    }
}
