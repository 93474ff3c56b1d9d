/*
 * Keeps two ProjectActivation sets, activated projects and lab projects, as XML strings in system
 * properties through ITfsStorage. Each public pair maps onto two shared helpers that differ only
 * by property key. SaveAll serializes and writes the value, and GetAll reads and deserializes it.
 * The repository holds no cache, so every Get reads storage again.
 */
using System;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Domain.Services.Serialization;

namespace Pelvorix.AldaVio.Domain.Core.Configuration
{
    public class ActivatedProjectsRepository : IActivatedProjectsRepository
    {
        public ActivatedProjectsRepository( ITfsStorage tfsStorage )
        {
            this.tfsStorage = tfsStorage;
            // The serializer is created here rather than injected, so every instance uses XML.
            serializer = new XmlSerializationService();
        }

        public void SetAllActivatedProjects( ProjectActivation projectActivation )
        {
            SaveAll( projectActivation, ProjectActivationPropertyName );
        }

        public ProjectActivation GetAllActivatedProjects()
        {
            return GetAll( ProjectActivationPropertyName );
        }


        public void SetAllLabProjects( ProjectActivation projectActivation )
        {
            SaveAll( projectActivation, ProjectLabActivationPropertyName );
        }


        public ProjectActivation GetAllLabProjects()
        {
            return GetAll( ProjectLabActivationPropertyName );
        }

        private ProjectActivation GetAll( string propertyName )
        {
            string serializedValue = tfsStorage.ReadSystemProperty( propertyName );

            // Any exception while deserializing, such as malformed or missing XML, yields a new
            // default ProjectActivation instead of propagating. Exceptions from ReadSystemProperty
            // above are outside the try and are not caught.
            try
            {
                return serializer.Deserialize<ProjectActivation>( serializedValue );
            }
            catch ( Exception )
            {
                return new ProjectActivation();
            }
        }

        private void SaveAll( ProjectActivation projectActivation, string propertyName )
        {
            string serializedValue = serializer.Serialize( projectActivation );
            tfsStorage.WriteSystemProperty( propertyName, serializedValue );
        }

        private readonly ITfsStorage tfsStorage;
        /// <summary>
        /// The two keys keep the activated and lab sets apart. Renaming either key makes data
        /// already stored under the old name unreachable to GetAll.
        /// </summary>
        private const string ProjectActivationPropertyName = "/AldaVio/ProjectActivation";
        private const string ProjectLabActivationPropertyName = "/AldaVio/ProjectLabActivation";
        private readonly XmlSerializationService serializer;
    }
}
