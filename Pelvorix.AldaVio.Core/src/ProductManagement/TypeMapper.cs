/*
 * Converts raw work items into the Feature, FeatureWork, Initiative and WorkItem domain objects.
 * Each mapper copies the id, title and other direct fields. Each sets BacklogPriority to 0 and
 * overwrites it from the ranking field when the configuration names one. Optional date, effort and
 * business-value fields are read only when the configuration names them. ToFeature is declared as
 * an extension method on IWorkItem; the other mappers are not.
 */
using System;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.ProductBacklog;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Domain;

namespace Pelvorix.AldaVio.Core.ProductManagement
{
    public static class TypeMapper
    {
        public static Feature ToFeature(this IWorkItem workItem, ProjectConfiguration projectConfig)
        {
            var feature = new Feature
            {
                Id = workItem.Id,
                Title = workItem.Title,
                BacklogPriority = 0,
                State = workItem.State,
                IsComplete = workItem.GetDate("Microsoft.VSTS.Common.ClosedDate") != null,
                Area = workItem.Area.TakeLastPath(),
                AreaId = workItem.AreaId,
                AreaPath = workItem.Area,
                Iteration = workItem.Iteration.TakeLastPath(),
                IterationPath = workItem.Iteration,
                IterationId = workItem.IterationId,
                Type = workItem.Type
            };

            // When no start or end field is configured, StartDate and EndDate keep their defaults.
            // Roadmap spans then have no data from this feature.
            if (projectConfig.FeatureStartDateField.HasValue())
            {
                feature.StartDate = workItem.GetDate(projectConfig.FeatureStartDateField);
            }

            if (projectConfig.FeatureEndDateField.HasValue())
            {
                feature.EndDate = workItem.GetDate(projectConfig.FeatureEndDateField);
            }
            
            if (projectConfig.RankingField.HasValue())
            {
                feature.BacklogPriority = workItem.GetLong(projectConfig.RankingField);
            }

            return feature;
        }

        public static FeatureWork ToFeatureWork(IWorkItem workItem, ProjectConfiguration projectConfig, IIterationProvider iterations)
        {
            // An unknown iteration id falls back to a new Iteration, so IterationStart and
            // IterationEnd take its default values instead of failing on null.
            var iteration = iterations.Get(workItem.IterationId) ?? new Iteration();
            var featureWork = new FeatureWork
            {
                Id = workItem.Id,
                Title = workItem.Title,
                BacklogPriority = 0,
                State = workItem.State,
                Type = workItem.Type,
                Area = workItem.Area.TakeLastPath(),
                AreaPath = workItem.Area,
                Iteration = workItem.Iteration.TakeLastPath(),
                IterationPath = workItem.Iteration,
                Severity = workItem.GetString("Microsoft.VSTS.Common.Severity"),
                IterationStart = iteration.StartDate,
                IterationEnd = iteration.EndDate,
                HasSeverity = workItem.HasField("Microsoft.VSTS.Common.Severity"),
                HasBusinessValue = projectConfig.BusinessValueField.HasValue() && workItem.HasField(projectConfig.BusinessValueField)
            };

            // Done-ness comes from the configuration's rules for the type and state pair, unlike
            // IsComplete on Feature and Initiative.
            featureWork.IsDone = projectConfig.IsDone(featureWork.Type, featureWork.State);

            if (projectConfig.RankingField.HasValue())
            {
                featureWork.BacklogPriority = workItem.GetLong(projectConfig.RankingField);
            }

            // Effort is read only when the field is configured and present on the item, and
            // HasEffort records that it was read.
            if (projectConfig.EffortField.HasValue() && workItem.HasField(projectConfig.EffortField))
            {
                featureWork.Effort = workItem.GetDouble(projectConfig.EffortField);
                featureWork.HasEffort = true;
            }

            if (projectConfig.BusinessValueField.HasValue() && workItem.HasField(projectConfig.BusinessValueField))
            {
                var businessValue = workItem.GetDouble(projectConfig.BusinessValueField);
                // The stored value may be null even when the field exists. Convert.ToInt32 rounds
                // to the nearest integer with ties to even, so 2.5 becomes 2 and 3.5 becomes 4. It
                // throws OverflowException outside the int range.
                if (businessValue != null)
                {
                    featureWork.BusinessValue = Convert.ToInt32(businessValue);
                }
            }

            return featureWork;
        }

        public static Initiative ToInitiative(IWorkItem workItem, ProjectConfiguration projectConfig)
        {
            var initiative = new Initiative
            {
                Id = workItem.Id,
                Title = workItem.Title,
                BacklogPriority = 0,
                State = workItem.State,
                IsComplete = workItem.GetDate("Microsoft.VSTS.Common.ClosedDate") != null,
                Type = workItem.Type,
                AreaPath = workItem.Area,
                IterationPath = workItem.Iteration
            };

            if (projectConfig.RankingField.HasValue())
            {
                initiative.BacklogPriority = workItem.GetLong(projectConfig.RankingField);
            }

            // The initiative's target date is read from the feature end-date field. This check
            // uses IsNotEmpty, while the other mappers use HasValue.
            if (projectConfig.FeatureEndDateField.IsNotEmpty())
            {
                initiative.TargetDate = workItem.GetDate(projectConfig.FeatureEndDateField);
            }

            return initiative;
        }

        /// <summary>
        /// Produces a minimal item with only the id, title and rank, for callers that need nothing
        /// else.
        /// </summary>
        public static WorkItem ToWorkItem(IWorkItem workItem, ProjectConfiguration projectConfig)
        {
            var wi = new WorkItem
            {
                Id = workItem.Id,
                Title = workItem.Title,
                BacklogPriority = 0,
            };
            if (projectConfig.RankingField.HasValue())
            {
                wi.BacklogPriority = workItem.GetLong(projectConfig.RankingField);
            }

            return wi;
        }
    }
}
