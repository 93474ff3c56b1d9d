/*
 * Stores the fast-track configuration as XML in the TFS registry under one fixed path, scoped to
 * the current team's identity. Reads go through GetFastTrackConfiguration, which returns an empty
 * configuration when the license check fails, when no value is stored, or when the value cannot be
 * deserialized. FindByName and Remove are built on that read. Save validates the columns first, so
 * an invalid set throws before anything is written, and Remove writes its result back through
 * Save.
 */
using System.Linq;
using Microsoft.TeamFoundation.Framework.Server;
using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Domain.Services.Serialization;

namespace Pelvorix.AldaVio.Domain.Repositories
{
    public class FastTrackConfigurationRepository : IFastTrackConfigurationRepository
    {
        private const string TeamProjectPropertyName = "/AldaVio/FastTrack";
        private readonly IApplicationContext applicationContext;
        private readonly ILicensingService licensingService;

        public FastTrackConfigurationRepository(IApplicationContext applicationContext, ILicensingService licensingService)
        {
            this.applicationContext = applicationContext;
            this.licensingService = licensingService;
        }

        public FastTrackConfiguration GetFastTrackConfiguration()
        {
            TfsWebContext tfsWebContext = applicationContext.TfsWebContext;

            // The license check runs before any registry access; if it fails, callers see no
            // columns at all.
            var hasLicense = licensingService.Validate("{91409993-41D6-438F-AC01-54726BC4261A}");

            if (!hasLicense)
                return new FastTrackConfiguration();

            var serializationService = new XmlSerializationService();

            var registryService = tfsWebContext.TfsRequestContext.GetService<TeamFoundationRegistryService>();
            var configuration = registryService.GetValue(tfsWebContext.TfsRequestContext, tfsWebContext.Team.Identity, TeamProjectPropertyName);

            if (string.IsNullOrEmpty(configuration))
                return new FastTrackConfiguration();

            // Any deserialization failure is swallowed and treated as "no configuration", so a
            // corrupt stored value never reaches callers.
            try
            {
                return serializationService.Deserialize<FastTrackConfiguration>(configuration);
            }
            catch
            {
                return new FastTrackConfiguration();
            }
        }

        public FastTrackColumn FindByName(string name)
        {
            FastTrackConfiguration fastTrackConfiguration = GetFastTrackConfiguration();
            // SingleOrDefault returns null when no column has the name and throws when two columns
            // share it.
            return fastTrackConfiguration.Columns.SingleOrDefault(c => c.Name == name);
        }

        public void Remove(string columnName)
        {
            FastTrackConfiguration fastTrackConfiguration = GetFastTrackConfiguration();
            // Single throws InvalidOperationException when no column has that name, and the stored
            // value stays untouched. This also happens on every call when the license check fails,
            // because the read then has no columns.
            fastTrackConfiguration.Columns.Remove(fastTrackConfiguration.Columns.Single(c => c.Name == columnName));
            Save(fastTrackConfiguration);
        }

        public void Save(FastTrackConfiguration fastTrackConfiguration)
        {
            var validator = new FastTrackColumnValidator(fastTrackConfiguration.Columns);
            validator.Validate();

            var serializationService = new XmlSerializationService();
            string xml = serializationService.Serialize(fastTrackConfiguration);

            var registryService = applicationContext.TfsWebContext.TfsRequestContext.GetService<TeamFoundationRegistryService>();
            registryService.SetValue(applicationContext.TfsWebContext.TfsRequestContext, applicationContext.TfsWebContext.Team.Identity, TeamProjectPropertyName, xml);
        }
    }
}
