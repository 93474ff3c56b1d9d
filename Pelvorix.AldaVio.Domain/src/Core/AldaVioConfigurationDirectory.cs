/*
 * Returns the full paths of all files in the AldaVio configuration folder, which the installation
 * lookup locates from the relative path Areas\AldaVio\Configuration; Castle's Singleton attribute
 * marks the class for a single shared instance.
 */
using System.Collections.Generic;
using System.IO;
using Castle.Core;
using Pelvorix.AldaVio.Domain.Services.Installation;

namespace Pelvorix.AldaVio.Domain.Core
{
    [Singleton]
    public class AldaVioConfigurationDirectory : IConfigurationDirectory
    {
        public IEnumerable<string> GetConfigurationFiles()
        {
            string configDirectoryPath = AldaVioInstallation.FindApplicationDirectory( Path.Combine( @"Areas\AldaVio", @"Configuration" ) );

            return Directory.GetFiles( configDirectoryPath );
        }
    }
}
