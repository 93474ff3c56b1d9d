/*
 * Builds the choices for picking a backlog iteration of a project, either as a flat SelectListItem
 * list or as a SelectTreeItem tree. Both paths fetch the root backlog and the backlog set from the
 * repository, put the root first at level 0, then recurse depth-first through ChildBacklogs. The
 * entry whose Id equals selectedIteration is marked selected. The IProjectContext overloads use
 * the current project with an empty team id and team classification not ignored.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Repositories;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Helpers
{
    public static class IterationsHelper
    {
        public static List<SelectListItem> ConvertBacklogsToSelectListItems(IProjectContext project,
            IBacklogRepository backlogRepository, int selectedIteration)
        {
            return ConvertBacklogsToSelectListItems(project.CurrentProject, string.Empty, false, backlogRepository,
                selectedIteration);
        }

        public static SelectTreeItem ConvertBacklogsToSelectTreeItem(IProjectContext project,
            IBacklogRepository backlogRepository, int selectedIteration)
        {
            return ConvertBacklogsToSelectTreeItem(project.CurrentProject, string.Empty, false, backlogRepository,
                selectedIteration);
        }

        /// <summary>
        /// The repository's backlog set forms the root's children at tree level 1, with deeper
        /// levels found through each backlog's ChildBacklogs.
        /// </summary>
        public static SelectTreeItem ConvertBacklogsToSelectTreeItem(IProject project,
            string teamId, bool ignoreTeamClassification, IBacklogRepository backlogRepository,
            int selectedIteration)
        {
            var rootIteration = backlogRepository.GetRootBacklog(project, teamId);
            var iterations = backlogRepository.GetBacklogs(project, teamId, ignoreTeamClassification);
            // The root becomes the tree's top node, so callers get one SelectTreeItem with all
            // other backlogs nested under it.
            var root = rootIteration.ToSelectTreeItem(0, selectedIteration);
            AddChildrenIterations(root, iterations, 1, selectedIteration);
            return root;
        }

        public static List<SelectListItem> ConvertBacklogsToSelectListItems(IProject project,
            string teamId, bool ignoreTeamClassification, IBacklogRepository backlogRepository,
            int selectedIteration)
        {
            var selectListItems = new List<SelectListItem>();
            var rootIteration = backlogRepository.GetRootBacklog(project, teamId);
            var iterations = backlogRepository.GetBacklogs(project, teamId, ignoreTeamClassification);
            // The root goes in first; descendants are appended after it, each child directly after
            // its parent and before its own next sibling.
            selectListItems.Add(rootIteration.ToSelectListItem(0, selectedIteration));
            GetChildIterations(selectListItems, iterations, 1, selectedIteration);
            return selectListItems;
        }

        private static void AddChildrenIterations(SelectTreeItem selectTreeItem,
            IEnumerable<Backlog> backlogs, int level, int selectedIteration)
        {
            // A missing StartDate is treated as DateTime.MaxValue, so undated backlogs sort after
            // all dated ones, and Name breaks ties; dated March and January plus undated "A" give
            // January, March, A.
            var childIterations = backlogs.OrderBy(b => b.StartDate ?? System.DateTime.MaxValue)
                .ThenBy(b => b.Name);

            foreach (var child in childIterations)
            {
                var childSelectTreeItem = child.ToSelectTreeItem(level, selectedIteration);
                selectTreeItem.Children.Add(childSelectTreeItem);

                // Recursion only descends into backlogs that have children, raising the level by
                // one per step.
                if (child.ChildBacklogs.Count > 0)
                    AddChildrenIterations(childSelectTreeItem, child.ChildBacklogs,
                        level + 1,
                        selectedIteration);
            }
        }

        private static void GetChildIterations(ICollection<SelectListItem> selectListItems,
            IEnumerable<Backlog> backlogs, int level, int selectedIteration)
        {
            // Uses the same ordering as AddChildrenIterations, so the flat list and the tree list
            // siblings in the same order.
            var childIterations = backlogs.OrderBy(b => b.StartDate ?? System.DateTime.MaxValue)
                .ThenBy(b => b.Name);

            foreach (var child in childIterations)
            {
                selectListItems.Add(child.ToSelectListItem(level, selectedIteration));
                if (child.ChildBacklogs.Count > 0)
                    GetChildIterations(selectListItems, child.ChildBacklogs, level + 1, selectedIteration);
            }
        }

        /// <summary>
        /// Value is the Id formatted with the invariant culture, so it is a plain integer whatever
        /// the request culture.
        /// </summary>
        private static SelectListItem ToSelectListItem(this Backlog backlog, int level, int selectedIteration)
        {
            return new SelectListItem
            {
                Text = backlog.ToString(),
                Value = backlog.Id.ToString(CultureInfo.InvariantCulture),
                Selected = backlog.Id == selectedIteration
            };
        }

        /// <summary>
        /// TreeLevel counts depth from the root passed in, while ItemLevel is the backlog's own
        /// Level plus one, so Level 2 gives 3. Children starts empty for AddChildrenIterations to
        /// fill.
        /// </summary>
        private static SelectTreeItem ToSelectTreeItem(this Backlog backlog, int level, int selectedIteration)
        {
            return new SelectTreeItem
            {
                TreeLevel = level,
                ItemLevel = backlog.Level + 1,
                Text = backlog.ToString(),
                Id = backlog.Id.ToString(CultureInfo.InvariantCulture),
                Selected = backlog.Id == selectedIteration,
                Path = backlog.Path,
                Children = new List<SelectTreeItem>()
            };
        }
    }
}
