/*
 * Builds the view models for the fast-track board configuration screen. It produces a name-sorted
 * list of boards with the chosen one marked. When a board is chosen, it also builds that board's
 * columns, each with assignment choices and one state dropdown per work item type. The three
 * GetFastTrackConfiguration overloads all end in the one taking a FastTrackBoard: the id overload
 * finds the board first, and the two-argument one passes null so that only board names are filled.
 * Columns are built by GetFastTrackColumnConfigurationViewModel, which is also public and can be
 * called on its own.
 */
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Configuration;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Configuration
{
    using System.Collections.Generic;

    public class FastTrackConfigurationPresenter : IFastTrackConfigurationPresenter
    {
        private readonly IConfigurationEngine configurationEngine;

        public FastTrackConfigurationPresenter(IConfigurationEngine configurationEngine)
        {
            this.configurationEngine = configurationEngine;
        }

        public FastTrackViewModel GetFastTrackConfiguration(List<FastTrackBoard> fastTrackBoards, Dictionary<string, List<string>> workflowStates)
        {
            // The cast is needed because a bare null would match both the string and the
            // FastTrackBoard overloads; null here leaves SelectedBoard empty.
            return this.GetFastTrackConfiguration(fastTrackBoards, workflowStates, (FastTrackBoard)null);
        }

        public FastTrackViewModel GetFastTrackConfiguration(List<FastTrackBoard> fastTrackBoards, Dictionary<string, List<string>> workflowStates, string boardId)
        {
            // Single throws when no board, or more than one board, has this id, so the id must
            // match exactly one entry in the list.
            var board = fastTrackBoards.Single(b => b.Id == boardId);
            return this.GetFastTrackConfiguration(fastTrackBoards, workflowStates, board);
        }

        public FastTrackViewModel GetFastTrackConfiguration(List<FastTrackBoard> fastTrackBoards, Dictionary<string, List<string>> workflowStates, FastTrackBoard selectedBoard)
        {
            // With no selected board the empty string is used as the id to match, so no board name
            // is marked selected unless a board's id is itself empty.
            return new FastTrackViewModel
            {
                BoardNames = GetBoardNames(fastTrackBoards, selectedBoard == null ? string.Empty : selectedBoard.Id).ToList(),
                SelectedBoard = selectedBoard == null ? null : this.GetFastTrackBoardViewModel(selectedBoard, workflowStates)
            };
        }

        /// <summary>
        /// ColumnNumber is one-based, so index 0 becomes column 1. The selected assignment option
        /// is the enum's integer written in invariant culture, the same form as the Value strings
        /// from GetAssignmentOptions, so the two can match.
        /// </summary>
        public FastTrackColumnConfigurationViewModel GetFastTrackColumnConfigurationViewModel(FastTrackColumn fastTrackColumn, int columnIndex, Dictionary<string, List<string>> workflowStates)
        {
            return new FastTrackColumnConfigurationViewModel
            {
                ColumnNumber = columnIndex + 1,
                Name = fastTrackColumn.Name,
                MinimumItems = fastTrackColumn.MinimumLimit,
                MaximumItems = fastTrackColumn.MaximumLimit,
                SelectedAssignmentOption = ((int)fastTrackColumn.AssignmentOption).ToString(CultureInfo.InvariantCulture),
                AssignmentOptions = GetAssignmentOptions(fastTrackColumn.AssignmentOption).ToList(),
                WorkflowStates = this.GetWorkflowStates(workflowStates, fastTrackColumn.States)
            };
        }

        /// <summary>
        /// Boards are sorted by name, but selection is decided by comparing ids with ordinal string
        /// equality.
        /// </summary>
        private static IEnumerable<SelectListItem> GetBoardNames(IEnumerable<FastTrackBoard> fastTrackBoards, string selectedBoardId)
        {
            return fastTrackBoards
                .OrderBy(b => b.Name)
                .Select(b => new SelectListItem { Text = b.Name, Value = b.Id, Selected = b.Id == selectedBoardId });
        }

        /// <summary>
        /// Column order follows fastTrackBoard.Columns, and the Select index becomes columnIndex,
        /// so the third column gets ColumnNumber 3.
        /// </summary>
        private FastTrackBoardViewModel GetFastTrackBoardViewModel(FastTrackBoard fastTrackBoard, Dictionary<string, List<string>> workflowStates)
        {
            return new FastTrackBoardViewModel
                       {
                           Id = fastTrackBoard.Id,
                           Name = fastTrackBoard.Name,
                           Columns = fastTrackBoard.Columns.Select((ftc, i) => this.GetFastTrackColumnConfigurationViewModel(ftc, i, workflowStates)).ToList()
                       };
        }

        /// <summary>
        /// Builds one SelectList for each work item type that the configuration engine says
        /// supports fast track; any other type gets no entry at all in the result.
        /// </summary>
        private Dictionary<string, SelectList> GetWorkflowStates(Dictionary<string, List<string>> workflowStates, List<FastTrackColumnState> selectedStates)
        {
            var result = new Dictionary<string, SelectList>();

            foreach (var kvp in workflowStates)
            {
                if (!this.configurationEngine.WorkItemTypeSupportsFastTrack(kvp.Key))
                {
                    continue;
                }

                // Each list starts with an empty-valued placeholder, followed by the type's states
                // in their given order.
                List<SelectListItem> options = new List<SelectListItem> { new SelectListItem { Value = string.Empty, Text = Resources.NoStateSelected } };
                options.AddRange(kvp.Value.Select(
                        s => new SelectListItem { Value = s, Text = s }
                    ));

                // If the column holds no state for this type, the empty string selects the
                // placeholder; if several entries share the type, the first one wins.
                var selectedState = selectedStates.FirstOrDefault(s => s.WorkItemType == kvp.Key);
                result[kvp.Key] = new SelectList(options, "Value", "Text", selectedState == null ? string.Empty : selectedState.SelectedState);
            }

            return result;
        }

        /// <summary>
        /// Yields Don't change, Assign and Unassign in that fixed order and marks the one equal to
        /// the column's current option; an option outside these three leaves none of them marked.
        /// </summary>
        private static IEnumerable<SelectListItem> GetAssignmentOptions(FastTrackColumnAssignmentOption assignmentOption)
        {
            yield return new SelectListItem
            {
                Text = Resources.DontChange,
                Value = ((int)FastTrackColumnAssignmentOption.Donotchange).ToString(CultureInfo.InvariantCulture),
                Selected = assignmentOption == FastTrackColumnAssignmentOption.Donotchange
            };

            yield return new SelectListItem
            {
                Text = Resources.Assign,
                Value = ((int)FastTrackColumnAssignmentOption.Assign).ToString(CultureInfo.InvariantCulture),
                Selected = assignmentOption == FastTrackColumnAssignmentOption.Assign
            };

            yield return new SelectListItem
            {
                Text = Resources.Unassign,
                Value = ((int)FastTrackColumnAssignmentOption.Unassign).ToString(CultureInfo.InvariantCulture),
                Selected = assignmentOption == FastTrackColumnAssignmentOption.Unassign
            };
        }
    }
}
