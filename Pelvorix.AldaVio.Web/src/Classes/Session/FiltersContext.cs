/*
 * Reads and writes the user's saved filters and excluded work item types for whichever board type
 * the current view shows. Each method switches on the view's board type and routes to the planning
 * board settings or the task board settings. Any other board type reads as an empty list, and
 * writes for it are dropped.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Models.Context;

namespace Pelvorix.AldaVio.Web.Classes.Session
{
    public class FiltersContext : IFiltersContext
    {
        private readonly IUserContext userContext;

        public FiltersContext(IUserContext userContext)
        {
            this.userContext = userContext;
        }

        public List<string> GetCurrentFilters()
        {
            switch (userContext.View.BoardType)
            {
                case BoardType.PlanningBoard:
                    // When the planning board has nothing stored, it starts with the single
                    // NotDoneBacklogItemsFilter; the task board's default on a null read is an
                    // empty list.
                    return userContext.UserSettings.ReadPlanningBoardFilters() ?? new List<string>{"NotDoneBacklogItemsFilter"};

                case BoardType.TaskBoard:
                    var filters = userContext.UserSettings.ReadTaskBoardFilters();

                    return filters ?? (new List<string>());
            }

            return new List<string>();
        }

        public void SetCurrentFilters(List<string> filters)
        {
            switch (userContext.View.BoardType)
            {
                case BoardType.PlanningBoard:
                    userContext.UserSettings.WritePlanningBoardFilters(filters);
                    return;

                case BoardType.TaskBoard:
                    userContext.UserSettings.WriteTaskBoardFilters(filters);
                    return;
            }
        }

        public List<string> GetExcludedWorkItemTypes()
        {
            switch (userContext.View.BoardType)
            {
                case BoardType.PlanningBoard:
                    // Unlike the filter reads, no default list replaces a null value here.
                    return userContext.UserSettings.PlanningBoardExcludedWorkItemTypes;

                case BoardType.TaskBoard:
                    return userContext.UserSettings.TaskBoardExcludedWorkItemTypes;
            }

            return new List<string>();
        }
    }
}
