// Stand-in for the resource table of an installed Android package: resource ids of the app's generated
// Resource class (found through its ResourceDesigner attribute) and the resource files under the package's
// Resources/ folder.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Runtime;

namespace AndroidDevice
{
    internal static class AppResources
    {
        static Type Kind(string kind)
        {
            var designer = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => (a, d: a.GetCustomAttribute<ResourceDesignerAttribute>()))
                .First(x => x.d != null && x.d.IsApplication);
            return designer.a.GetType(designer.d.FullName + "+" + kind, true);
        }

        /// <summary>The name of a resource id of this kind (Layout, Id, Drawable).</summary>
        public static string Name(string kind, int id)
            => Kind(kind).GetFields().First(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == id).Name;

        /// <summary>The id of a named resource, as "@+id/name" gives it.</summary>
        public static int Id(string kind, string name) => (int)Kind(kind).GetField(name).GetValue(null);

        /// <summary>The file of a resource in Resources/&lt;folder&gt;, whatever its extension.</summary>
        public static string File(string folder, string name)
            => Directory.GetFiles(Path.Combine(Host.PackageFolder, "Resources", folder), name + ".*").First();
    }
}
