// Replaces an outside library (Sage.Configuration) that no registry serves: only what the hub control uses.
using System;
using System.IO;

namespace Sage.Configuration
{
    public static class PathRegistrar
    {
        /// <summary>
        /// Expands environment variables and resolves a relative path against the application's
        /// base directory.
        /// </summary>
        public static string ResolveUrl(string path)
        {
            string expanded = Environment.ExpandEnvironmentVariables(path);
            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, expanded));
        }
    }
}
