using System;

namespace Pelvorix.AldaVio.Domain.Services.Licensing
{
    /// <summary>
    /// The product version, taken from this assembly's version.
    /// </summary>
    public static class TurtleVersion
    {
        public static Version CurrentVersion()
        {
            return typeof(TurtleVersion).Assembly.GetName().Version;
        }

        public static string CurrentVersionString()
        {
            return CurrentVersion().ToString();
        }
    }
}
