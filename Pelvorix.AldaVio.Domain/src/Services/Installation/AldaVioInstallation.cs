using System;
using System.IO;
using System.Reflection;
using System.Web.Hosting;

namespace Pelvorix.AldaVio.Domain.Services.Installation
{
    /// <summary>
    /// Finds the folders of the installed web application.
    /// </summary>
    public static class AldaVioInstallation
    {
        private const string BinDirectoryName = "bin";

        /// <summary>
        /// Joins the application's root folder with a relative path. Relative paths are written
        /// with backslashes; they are turned into the separator of the platform the program runs
        /// on.
        /// </summary>
        public static string FindApplicationDirectory(string relativePath)
        {
            var platformRelativePath = relativePath.Replace('\\', Path.DirectorySeparatorChar);
            return Path.Combine(FindApplicationRoot(), platformRelativePath);
        }

        /// <summary>
        /// The hosted web application's root; outside a web host, the folder above the bin folder
        /// that holds this assembly, or else the assembly's own folder.
        /// </summary>
        private static string FindApplicationRoot()
        {
            if (HostingEnvironment.IsHosted)
            {
                return HostingEnvironment.ApplicationPhysicalPath;
            }

            var assemblyDirectory = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            return string.Equals(Path.GetFileName(assemblyDirectory), BinDirectoryName, StringComparison.OrdinalIgnoreCase)
                ? Path.GetDirectoryName(assemblyDirectory)
                : assemblyDirectory;
        }
    }
}
