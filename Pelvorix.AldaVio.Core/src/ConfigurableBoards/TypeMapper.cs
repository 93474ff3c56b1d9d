/*
 * Builds a board card from a work item. It copies the basic properties, asks ColumnMapper for the
 * column, looks the assignee up among the team members and reads the fields listed in the card
 * configuration. The ranking and date fields are read only when the project configuration names
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.ConfigurableBoards.Model;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.ConfigurableBoards
{
    /// <summary>
    /// Maps work items from the server into board cards.
    /// </summary>
    public static class TypeMapper
    {
        /// <summary>
        /// The card shows the fields configured for its type, as text; the assignee is matched
        /// against the team members by display name.
        /// </summary>
        public static BoardCard ToBoardCard(IWorkItem workItem, ProjectConfiguration projectConfig, BoardConfiguration boardConfiguration, IEnumerable<TeamMember> teamMembers)
        {
            var assignedTo = workItem.GetString("System.AssignedTo", null);
            // The match is by exact display name. An unassigned item, or a name not in the team,
            // leaves AssignedToId null.
            var teamMember = string.IsNullOrEmpty(assignedTo) ? null : teamMembers.FirstOrDefault(x => x.Name == assignedTo);
            // A work item type without a card configuration shows no extra fields.
            var cardConfiguration = boardConfiguration.Cards.FirstOrDefault(x => x.CardType == workItem.Type);
            var fields = cardConfiguration == null ? new string[0] : cardConfiguration.Fields;

            // Fields holds each configured field once and skips any the item lacks, with values
            // read as text. For example, a configured X, X, Y on an item that has only X gives one
            // entry, X.
            var card = new BoardCard
            {
                Id = workItem.Id,
                Title = workItem.Title,
                Type = workItem.Type,
                State = workItem.State,
                ColumnId = new ColumnMapper(boardConfiguration, projectConfig.BoardColumnMappingField).Map(workItem),
                AssignedTo = assignedTo,
                AssignedToId = teamMember == null ? (Guid?)null : teamMember.Guid,
                Tags = workItem.Tags,
                Fields = fields.Distinct().Where(workItem.HasField).ToDictionary(x => x, x => (object)workItem.GetString(x, null))
            };

            // Without a ranking field, BacklogPriority stays 0, so all cards tie when BoardService
            // orders them.
            if (!string.IsNullOrWhiteSpace(projectConfig.RankingField))
                card.BacklogPriority = workItem.GetLong(projectConfig.RankingField, 0);

            if (!string.IsNullOrWhiteSpace(projectConfig.FeatureStartDateField))
                card.StartDate = workItem.GetDate(projectConfig.FeatureStartDateField, null);

            if (!string.IsNullOrWhiteSpace(projectConfig.FeatureEndDateField))
                card.EndDate = workItem.GetDate(projectConfig.FeatureEndDateField, null);

            return card;
        }
    }
}
