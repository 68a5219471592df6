// Replaces an outside library (Sage.Activation) that no registry serves: only what the hub control uses.
using System;
using System.IO;
using System.Reflection;

namespace Sage.Activation
{
    public static class TypeFactory
    {
        /// <summary>
        /// Loads the assembly file from the folder and creates an instance of the named class.
        /// </summary>
        public static object CreateDotNetComponent(string assemblyName, string className, string path)
        {
            Assembly assembly = Assembly.LoadFrom(Path.Combine(path, assemblyName));
            return Activator.CreateInstance(assembly.GetType(className, true));
        }
    }
}
