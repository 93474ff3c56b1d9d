/*
 * Keeps the fast track column list as serialized XML in the Team Foundation registry. The key is
 * built from the current collection name and project id. GetAll reads and deserializes the value
 * and falls back to an empty list. Save validates the list and then overwrites the stored value.
 */
using System;
using System.Collections.Generic;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Framework.Client;
using Pelvorix.AldaVio.Models;
using Pelvorix.AldaVio.Models.Context;
using Pelvorix.AldaVio.Projects;
using Pelvorix.AldaVio.Services.Serialization;

namespace Pelvorix.AldaVio.Repositories
{
  public class FastTrackColumnRepository : IFastTrackColumnRepository
  {
    private readonly IApplicationContext applicationContext;
    private readonly ISerializationService serializationService;
    private readonly ITeamFoundationRegistry teamFoundationRegistry;

    /// <summary>
    /// Placeholders are the collection name and the project id. A collection named Main with
    /// project 12 gives "/AldaVio/FastTrack/Main/12".
    /// </summary>
    private const string TeamProjectPropertyName = @"/AldaVio/FastTrack/{0}/{1}";

    public FastTrackColumnRepository(IApplicationContext applicationContext)
    {
      this.applicationContext = applicationContext;
      this.serializationService = new XmlSerializationService();
      // The registry service is resolved once, from the collection the context holds at
      // construction.
      this.teamFoundationRegistry = this.applicationContext.TeamProjectCollection.GetService<ITeamFoundationRegistry>();
    }

    public List<FastTrackColumn> GetAll()
    {
      // The registry path is rebuilt on every call from CurrentMoniker, so it follows whatever
      // project is current at that time.
      var fastTrackColumnsRegistryValue = this.teamFoundationRegistry.GetValue(BuildRegistryPath());
      // A null or empty value means nothing is stored yet.
      if (String.IsNullOrEmpty(fastTrackColumnsRegistryValue))
      {
        return new List<FastTrackColumn>();
      }

      try
      {
        return this.serializationService.Deserialize<List<FastTrackColumn>>(fastTrackColumnsRegistryValue);
      }
      catch
      {
        return new List<FastTrackColumn>();
      }
    }

    public void Save(List<FastTrackColumn> columns)
    {
      var validator = new FastTrackColumnValidator(columns);
      // If validation throws, the registry is left unchanged.
      validator.Validate();

      var fastTrackColumnsRegistryValue = this.serializationService.Serialize(columns);
      // The whole list is written as one value, replacing any earlier value at that path.
      this.teamFoundationRegistry.SetValue(BuildRegistryPath(), fastTrackColumnsRegistryValue);
    }

    private String BuildRegistryPath()
    {
      return String.Format(TeamProjectPropertyName, this.applicationContext.CurrentMoniker.CollectionName, this.applicationContext.CurrentMoniker.ProjectId);
    }
  }
}
