using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Services.Configuration;

namespace Pelvorix.AldaVio.Domain.Mappers
{
    /// <summary>
    /// Writes a backlog item back into a work item: Mapper.Update(workItem).With(item, configuration).
    /// </summary>
    public static class Mapper
    {
        public static WorkItemUpdater Update(WorkItem workItem)
        {
            return new WorkItemUpdater(workItem);
        }
    }

    public class WorkItemUpdater
    {
        /// <summary>
        /// Fields that the server keeps, or that the node ids and the item's own values stand for.
        /// </summary>
        private static readonly string[] ServerFields =
        {
            "System.Id", "System.Rev", "System.WorkItemType", "System.TeamProject", "System.ChangedDate", "System.ChangedBy",
            "System.CreatedDate", "System.CreatedBy", "System.AreaPath", "System.IterationPath", "System.Reason"
        };

        private readonly WorkItem workItem;
        private readonly List<string> ignoredFields = new List<string>();

        public WorkItemUpdater(WorkItem workItem)
        {
            this.workItem = workItem;
        }

        /// <summary>
        /// Core fields are stored as reference names because Set compares by reference name.
        /// </summary>
        public WorkItemUpdater IgnoreFields(params CoreField[] fields)
        {
            ignoredFields.AddRange(fields.Select(f => workItem.Fields[f].ReferenceName));
            return this;
        }

        /// <summary>
        /// Copies the item's title, state, iteration, area, assignee, rank, team field, fast-track
        /// state and field values; only values that differ are written.
        /// </summary>
        public WorkItem With(IBacklogItem backlogItem, AldaVioConfiguration configuration)
        {
            // The fast-track entry holds the state without the expedite mark, so it is skipped
            // here and written last with the mark added back.
            foreach (var field in backlogItem.Fields.Where(f => f.Key != backlogItem.FastTrackStateField))
                Set(field.Key, field.Value.Value);

            // The named properties are set after the field loop, so they override older copies of
            // the same fields held in Fields.
            Set("System.Title", backlogItem.Title);
            Set("System.State", backlogItem.State);
            Set("System.IterationId", backlogItem.IterationId);
            Set("System.AreaId", backlogItem.AreaId);
            if (!string.IsNullOrEmpty(backlogItem.AssignedToField))
                Set(backlogItem.AssignedToField, backlogItem.AssignedTo);
            if (backlogItem.Rankable && backlogItem.Rank.HasValue)
                Set(configuration.Features.RankField.ReferenceName, backlogItem.Rank.Value);
            if (backlogItem.TeamFieldEnabled && backlogItem.TeamField != null)
                Set(backlogItem.TeamFieldReferenceName, backlogItem.TeamField);
            if (backlogItem.FastTrackEnabled)
                Set(backlogItem.FastTrackStateField, FastTrackStateValue.Of(backlogItem.FastTrackState, backlogItem.IsExpedite));
            return workItem;
        }

        private void Set(string field, object value)
        {
            // Ignored fields, server fields and fields the work item's type lacks are skipped
            // without any error.
            if (ignoredFields.Contains(field) || ServerFields.Contains(field) || !workItem.Fields.Contains(field))
                return;
            var current = workItem[field];
            // Values with the same string form count as unchanged. For example, 5 and "5" record
            // no change.
            if (Equals(current, value) || (current != null && value != null && Convert.ToString(current) == Convert.ToString(value)))
                return;
            // Writing an empty string into a null field would mark the item changed for nothing,
            // so it is skipped.
            if (current == null && value is string text && text.Length == 0)
                return;
            workItem[field] = value;
        }
    }
}
