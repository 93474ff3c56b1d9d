using System;
using Microsoft.TeamFoundation.Server;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Models.Context;

namespace Pelvorix.AldaVio.Domain.Services
{
    /// <summary>
    /// Reads iteration dates from the structure service, reading each node once per request.
    /// </summary>
    public class CachedIterationDatesService : IIterationDatesService
    {
        private readonly IApplicationContext applicationContext;

        public CachedIterationDatesService(IApplicationContext applicationContext)
        {
            this.applicationContext = applicationContext;
        }

        public DateTime? GetStartDate(Project project, string nodeUri)
        {
            return GetNode(nodeUri).StartDate;
        }

        public DateTime? GetEndDate(Project project, string nodeUri)
        {
            return GetNode(nodeUri).FinishDate;
        }

        private NodeInfo GetNode(string nodeUri)
        {
            // Outside a web request there is no request cache, so every call goes to the structure
            // service.
            var items = System.Web.HttpContext.Current?.Items;
            // The prefix keeps these entries apart from other keys in the request items.
            var key = "IterationDates" + nodeUri;
            // A stored null does not match NodeInfo, so such a node is read again.
            if (items != null && items[key] is NodeInfo cached)
                return cached;
            var node = applicationContext.CommonStructureService.GetNode(nodeUri);
            if (items != null)
                items[key] = node;
            return node;
        }
    }
}
