// Stand-in for the editor program: the MEF catalog that the editor builds of its platform, its own parts and the plug-in.
using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using NationalInstruments.Composition;
using NationalInstruments.Hmi.Core.Services;

namespace Host
{
    public static class HostCatalog
    {
        /// <summary>Composes the platform, the editor's own parts, the plug-in and any further parts, as the editor does at start.</summary>
        public static CompositionHost Compose(params Type[] furtherParts) => new CompositionHost(new AggregateCatalog(
            AssemblyParts.Value,
            Parts(furtherParts)));

        /// <summary>The parts of the platform, the editor and the plug-in, found once: the catalog serves every composition.</summary>
        private static readonly Lazy<AggregateCatalog> AssemblyParts = new Lazy<AggregateCatalog>(() => new AggregateCatalog(
            Parts(Types(typeof(ICompositionHost).Assembly)),
            Parts(Types(typeof(HostCatalog).Assembly)),
            Parts(Types(typeof(RunTimeServiceProviderAggregator).Assembly))));

        /// <summary>
        /// The parts among the types. Types that cannot load here (WPF visuals: Mono has no WPF) are left out, as the
        /// editor's preference dialog and screens are, which would make them.
        /// </summary>
        private static TypeCatalog Parts(Type[] types) => new TypeCatalog(types.Where(Loads));

        public static Type[] Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }

        private static bool Loads(Type type)
        {
            try
            {
                // Only a type marked as an export is a part; the others are not described.
                return type.GetCustomAttributesData().Any(a => typeof(System.ComponentModel.Composition.ExportAttribute).IsAssignableFrom(a.AttributeType))
                    && new TypeCatalog(type).Parts.Sum(p => p.ExportDefinitions.Count() + p.ImportDefinitions.Count()) >= 0;
            }
            catch (Exception e) when (e is TypeLoadException || e is System.IO.FileNotFoundException)
            {
                return false;
            }
        }
    }
}
