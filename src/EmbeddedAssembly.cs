using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace AlmeNia
{
    /// <summary>
    /// Loads the third-party libraries packed as resources inside this executable and hands them
    /// to the runtime when it asks for them (AppDomain.AssemblyResolve).
    /// </summary>
    public static class EmbeddedAssembly
    {
        static Dictionary<string, Assembly> assemblies = new Dictionary<string, Assembly>();

        /// <summary>
        /// To load an embedded assembly and keep it by its full name
        /// </summary>
        /// <param name="resource">Manifest resource name</param>
        /// <param name="fileName">Library file name</param>
        public static void Load(string resource, string fileName)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource))
            {
                if (stream == null)
                    throw new Exception(resource + " is not found in the embedded resources (" + fileName + ").");
                byte[] data = new byte[(int)stream.Length];
                stream.Read(data, 0, data.Length);
                Assembly assembly = Assembly.Load(data);
                assemblies[assembly.FullName] = assembly;
            }
        }

        /// <summary>
        /// To get a loaded assembly by the requested name, or null if it is not one of them
        /// </summary>
        /// <param name="name">Requested assembly name</param>
        public static Assembly Get(string name)
        {
            Assembly assembly;
            if (assemblies.TryGetValue(name, out assembly))
                return assembly;
            string shortName = new AssemblyName(name).Name;
            foreach (Assembly loaded in assemblies.Values)
            {
                if (loaded.GetName().Name == shortName)
                    return loaded;
            }
            return null;
        }
    }
}
