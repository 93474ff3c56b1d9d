/*
 * Loads every XML template configuration file from the application's configuration directory into
 * an AldaVioConfiguration. A file that fails to deserialize is logged and still added, as a
 * configuration named after the file, marked invalid and carrying the error message. One such file
 * therefore does not stop the rest from loading.
 */
using Pelvorix.AldaVio.Domain.Services.Installation;
using Pelvorix.AldaVio.Domain.Services.Serialization;
using log4net;
using System;
using System.IO;

namespace Pelvorix.AldaVio.Domain.Services.Configuration
{
    public class AldaVioConfigurationReader : IAldaVioConfigurationReader, ITemplateConfigurationReader
    {
        private readonly ILog configurationValidationLog;
        private readonly ISerializationService serializationService;

        public AldaVioConfigurationReader()
            : this(LogManager.GetLogger("AldaVioXmlConfigurationValidation"), new XmlSerializationService())
        {
        }

        public AldaVioConfigurationReader(ILog configurationValidationLog, ISerializationService serializationService)
        {
            this.configurationValidationLog = configurationValidationLog;
            this.serializationService = serializationService;
        }

        public AldaVioConfigurations GetTemplateConfigurations()
        {
            var configDirectory = AldaVioInstallation.FindApplicationDirectory(@"Areas\AldaVio\Configuration");
            var templateConfigurations = new AldaVioConfigurations();
            foreach (var file in Directory.GetFiles(configDirectory))
            {
                // The check uses Contains rather than equality and is case-sensitive, so an
                // extension such as .XML is skipped.
                if (Path.GetExtension(file).Contains(".xml"))
                {
                    templateConfigurations.Add(ReadConfiguration(file));
                }
            }

            return templateConfigurations;
        }

        private AldaVioConfiguration ReadConfiguration(string configFilePath)
        {
            // The stream is opened outside the try, so a file that cannot be opened throws instead
            // of producing an invalid entry.
            using (var input = new FileStream(configFilePath, FileMode.Open, FileAccess.Read))
            {
                try
                {
                    return serializationService.Deserialize<AldaVioConfiguration>(input);
                }
                catch (Exception ex)
                {
                    var fileName = Path.GetFileName(configFilePath);

                    // With an inner exception the message carries the file name and both messages;
                    // without one it is the outer message alone, with no file name.
                    var errorMessage = ex.InnerException == null ? ex.Message : string.Format("{0}: {1} - {2}", fileName, ex.Message, ex.InnerException.Message);
                    configurationValidationLog.Warn(errorMessage);
                    return new AldaVioConfiguration { Name = fileName, IsNotValid = true, ValidationMessage = errorMessage };
                }
            }
        }
    }
}
