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

        public DateTime? GetStartDate(Project project, string nodeId)
        {
            return GetNode(nodeId).StartDate;
        }

        public DateTime? GetEndDate(Project project, string nodeId)
        {
            return GetNode(nodeId).FinishDate;
        }

        private NodeInfo GetNode(string nodeId)
        {
            var items = System.Web.HttpContext.Current?.Items;
            var key = "IterationDates" + nodeId;
            if (items != null && items[key] is NodeInfo cached)
                return cached;
            var node = applicationContext.CommonStructureService.GetNode(nodeId);
            if (items != null)
                items[key] = node;
            return node;
        }
    }
}
