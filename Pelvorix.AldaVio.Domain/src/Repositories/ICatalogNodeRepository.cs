/*
 * Returns project catalog nodes as a dictionary that maps each key node to a list of nodes.
 */
using Microsoft.TeamFoundation.Server.Core;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Repositories
{
    public interface ICatalogNodeRepository
    {
        Dictionary<CatalogNode, List<CatalogNode>> GetSortedProjectCatalogNodes();
    }
}
