/*
 * Declares the queries behind the daily view; most take a project name, optional iteration and
 * area ids, the project configuration and an optional team Guid, and return daily work items.
 */
namespace Pelvorix.AldaVio.Core.Daily
{
    using System;
    using System.Collections.Generic;
    using Daily.Models;
    using Pelvorix.AldaVio.Core.Configuration;

    public interface IDailyQueryService
    {
        IEnumerable<DailyWorkItem> GetAllWorkItems(string projectName, int? iterationId, int? areaId, ProjectConfiguration projectConfiguration, Guid? teamId);
        IEnumerable<DailyWorkItem> GetBlockedTasks(string projectName, int? iterationId, int? areaId, ProjectConfiguration projectConfiguration, Guid? teamId);
        /// <summary>
        /// Returns only ids, not work items, for the children of one parent.
        /// </summary>
        IEnumerable<int> GetChildrenIds(int parentId, string projectName, ProjectConfiguration projectConfiguration);
        IEnumerable<DailyWorkItem> GetImpediments(string projectName, int? iterationId, int? areaId, ProjectConfiguration projectConfiguration, Guid? teamId);
        /// <summary>
        /// Here the team Guid is required, not optional as in the other queries.
        /// </summary>
        IEnumerable<DailyWorkItem> GetWorkItem(string project, int requirementId, int? iterationId, int? areaId, ProjectConfiguration projectConfiguration, Guid teamId);
        IEnumerable<DailyWorkItem> GetLinkedItems(string projectName, IEnumerable<int> linkedItemIds, ProjectConfiguration projectConfiguration, Guid? teamId);
    }
}
