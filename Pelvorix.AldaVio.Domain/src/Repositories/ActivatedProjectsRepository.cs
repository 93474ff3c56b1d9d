/*
 * Stores the project activation settings as XML in the Team Foundation registry under one fixed
 * key. Reads and writes go through the registry service of the given request context.
 */
using System;
using Microsoft.TeamFoundation.Framework.Server;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Services.Serialization;

namespace Pelvorix.AldaVio.Domain.Repositories
{
    public class ActivatedProjectsRepository : IActivatedProjectsRepository
    {
        private readonly XmlSerializationService serializer;

        /// <summary>
        /// Single registry path holding the whole settings object, which SetAll overwrites
        /// entirely.
        /// </summary>
        private const string ProjectActivationPropertyName = "/AldaVio/ProjectActivation";
        
        public ActivatedProjectsRepository()
        {
            this.serializer = new XmlSerializationService();
        }

        public void SetAll(ProjectActivation projectActivation, TeamFoundationRequestContext tfsRequestContext)
        {
            var registryService = tfsRequestContext.GetService<TeamFoundationRegistryService>();
            var xml = serializer.Serialize(projectActivation);
            registryService.SetValue(tfsRequestContext, ProjectActivationPropertyName, xml);
        }

        public ProjectActivation GetAll(TeamFoundationRequestContext tfsRequestContext)
        {
            var registryService = tfsRequestContext.GetService<TeamFoundationRegistryService>();
            var xml = registryService.GetValue(tfsRequestContext, ProjectActivationPropertyName);
            // A stored value that fails to deserialize yields default settings, with activation
            // off and no projects, instead of an error.
            try
            {
                return serializer.Deserialize<ProjectActivation>(xml);
            }
            catch(Exception)
            {
                return new ProjectActivation();
            }
        }
    }
}
