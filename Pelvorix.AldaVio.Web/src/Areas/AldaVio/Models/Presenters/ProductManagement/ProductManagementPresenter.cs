/*
 * Builds the view models for a product management page and for choosing a feature work item type.
 * GetProductManagementViewModel maps each feature through GetFeatureViewModel and adds the
 * toolbar, backlog item configuration, licensing data and the user's chosen view.
 * GetFeatureViewModel fills most fields in one initializer: dates, state options, per-user expand
 * and completed-item flags, and child backlog items. It then hands the same view model to three
 * helpers for effort totals, child work item types and deletable status. Per-user settings and
 * view options are read from the shared application context on each call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Framework.Server;
using Pelvorix.Licensing;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductManagement;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductManagement
{
    public class ProductManagementPresenter : IProductManagementPresenter
    {
        private readonly IApplicationContext applicationContext;
        private readonly IToolbarPresenter toolbarPresenter;
        private readonly IBacklogItemConfigurationPresenter backlogItemConfigurationPresenter;
        private readonly IBacklogItemPresenter backlogItemPresenter;
        private readonly ILicensingPresenter licensingPresenter;
        private readonly ILinkService linkService;
        private readonly IConfigurationEngine configurationEngine;

        public ProductManagementPresenter(IApplicationContext applicationContext,
                                          IToolbarPresenter toolbarPresenter,
                                          IBacklogItemConfigurationPresenter backlogItemConfigurationPresenter,
                                          IConfigurationEngine configurationEngine,
                                          IBacklogItemPresenter backlogItemPresenter,
                                          ILinkService linkService,
                                          ILicensingPresenter licensingPresenter)
        {
            this.applicationContext = applicationContext;
            this.toolbarPresenter = toolbarPresenter;
            this.backlogItemConfigurationPresenter = backlogItemConfigurationPresenter;
            this.configurationEngine = configurationEngine;
            this.backlogItemPresenter = backlogItemPresenter;
            this.linkService = linkService;
            this.licensingPresenter = licensingPresenter;
        }


        /// <summary>
        /// Features are converted eagerly with ToList, so each GetFeatureViewModel call runs here
        /// and not when the view enumerates the list.
        /// </summary>
        public ProductManagementViewModel GetProductManagementViewModel(TeamFoundationRequestContext teamFoundationRequestContext,
                                                                        string featureWorkItemType, IList<Feature> features)
        {
            return new ProductManagementViewModel
                       {
                           FeatureWorkItemType = featureWorkItemType,
                           Features = GetFeatureViewModels(features),
                           ToolbarViewModel = toolbarPresenter.GetToolbarViewModel(),
                           BacklogItemConfiguration = backlogItemConfigurationPresenter.GetBacklogItemConfiguration(),
                           LicensingViewModel =
                               licensingPresenter.GetLicensingViewModel(teamFoundationRequestContext,
                                                                        "{86EBDF28-D8DF-4EDE-928C-F23BFC0A8065}"),
                           ProductManagementView = applicationContext.UserSettings.ProductManagementView
                       };
        }

        /// <summary>
        /// Maps one feature to its view model. Dates show only the date part in the current
        /// culture's short format, or an empty string when unset. The tooltip, CSS class and
        /// duration compare the full timestamps.
        /// </summary>
        public FeatureViewModel GetFeatureViewModel(Feature feature)
        {
            var featureBacklogItem = feature.AsBacklogItem();
            var showCompletedItems = applicationContext.View.ProductManagementViewOptions.ShouldShowCompletedItemsForFeature(feature.Id);


            var featureViewModel = new FeatureViewModel
            {
                Id = feature.Id,
                Title = feature.Title,
                Description = feature.Description,
                AcceptanceCriteria = feature.AcceptanceCriteria,
                StartDate = feature.StartDate.HasValue ? feature.StartDate.Value.Date.ToShortDateString() : string.Empty,
                EndDate = feature.EndDate.HasValue ? feature.EndDate.Value.Date.ToShortDateString() : string.Empty,
                Duration = CalculateDuration(feature.StartDate, feature.EndDate),
                DatesTooltip = BuildDatesTooltip(feature.StartDate, feature.EndDate),
                DatesCssClass = GetDatesCssClass(feature.StartDate, feature.EndDate),
                ChildLinkType = linkService.GetDefaultRelatedLinkType().ForwardEnd.ImmutableName,
                OpenedClass = applicationContext.UserSettings.ExpandedFeature == feature.Id ? "opened" : string.Empty,
                CompletedWorkItemsCheckboxClass = showCompletedItems ? "checked" : "unchecked",
                CompletedWorkItemsFeatureClass = showCompletedItems ? string.Empty : "hideCompletedWorkItems",
                State = featureBacklogItem.State,
                StateLetter = featureBacklogItem.State[0].ToString(CultureInfo.InvariantCulture),
                StateColor = configurationEngine.GetStateColor(featureBacklogItem),
                AllowedStates =
                    featureBacklogItem.AllowedStates.Except(new[]
                                                                {featureBacklogItem.State, configurationEngine.CloakedState})
                        .Select(s => new SelectListItem {Text = s, Value = s})
                        .ToList(),
                BacklogItemViewModels = backlogItemPresenter.GetBacklogItemViewModels(feature.BacklogItems, feature.Id)
            };

            // The three helpers set disjoint properties (effort figures, child types, deletable
            // class and title), so their order does not change the result.
            CalculateCompletedEffort(feature, featureViewModel);
            GetChildWorkItemTypes(featureViewModel);

            SetDeletableStatus(feature, featureViewModel);

            return featureViewModel;
        }

        public BacklogItemViewModel GetBacklogItemViewModel(IBacklogItem backlogItem)
        {
            return backlogItemPresenter.GetBacklogItemViewModel(backlogItem);
        }


        /// <summary>
        /// Builds the form for picking a feature work item type. Each available type becomes an
        /// option, preselected when it equals typeName ignoring case. For example, typeName
        /// "feature" with types Feature and Bug gives a blank new-type entry, then Feature
        /// selected, then Bug.
        /// </summary>
        public FeatureTypeRequiredViewModel GetFeatureTypeRequiredViewModel(TeamFoundationRequestContext teamFoundationRequestContext,
                                                                            string typeName, IEnumerable<string> availableFeatureTypes)
        {
            var types = availableFeatureTypes.Select(wit => new SelectListItem
                                                                {
                                                                    Text = wit,
                                                                    Value = wit,
                                                                    Selected =
                                                                        wit.Equals(typeName,
                                                                                   StringComparison
                                                                                       .InvariantCultureIgnoreCase)
                                                                })
                .ToList();

            // The entry for a new work item type goes first with an empty value and is never
            // preselected.
            types.Insert(0,
                         new SelectListItem
                             {
                                 Text = Resources.NewWorkItemType,
                                 Value = string.Empty,
                                 Selected = false
                             });

            return new FeatureTypeRequiredViewModel
                       {
                           WorkItemTypes = types,
                           SelectedWorkItemType = typeName,
                           FeatureTypeName = typeName,
                           SelectedBaseType = string.Empty,

                           AvailableBaseTypes =
                               configurationEngine.GetVisibleWorkItemTypes().Select(
                                   vwit => new SelectListItem {Text = vwit.Name, Value = vwit.Name}).ToList(),

                           LicensingViewModel =
                               licensingPresenter.GetLicensingViewModel(teamFoundationRequestContext,
                                                                        "{86EBDF28-D8DF-4EDE-928C-F23BFC0A8065}")

                       };
        }


        /// <summary>
        /// A deletable feature gets only the recycle-bin title and leaves DeletableClass unset.
        /// Otherwise it gets the "undeletableItem" class and a title formatted with the item type
        /// name and its current state.
        /// </summary>
        private void SetDeletableStatus(Feature feature, FeatureViewModel featureViewModel)
        {
            var featureBacklogItem = feature.AsBacklogItem();
            if (configurationEngine.CanBeDeleted(featureBacklogItem))
            {
                featureViewModel.DeletableTitle = Resources.RecycleBin;
            }
            else
            {
                featureViewModel.DeletableClass = "undeletableItem";
                featureViewModel.DeletableTitle = string.Format(Resources.CantDelete, featureBacklogItem.BacklogItemType.Name,
                                                                featureBacklogItem.State);
            }
        }


        /// <summary>
        /// Chooses the tooltip text by comparing the local current time with both dates. Past the
        /// end wins over past the start. With a start of day 1 and an end of day 10, day 5 gives in
        /// progress, day 11 gives complete and day 0 gives not started. With only one date set,
        /// only that date is shown.
        /// </summary>
        private static string BuildDatesTooltip(DateTime? startDate, DateTime? endDate)
        {
            if (startDate.HasValue && endDate.HasValue)
            {
                if (DateTime.Now > endDate.Value)
                {
                    return string.Format(Resources.FeatureDatesComplete,
                                         startDate.Value, endDate.Value);
                }

                if (DateTime.Now > startDate.Value)
                {
                    return string.Format(Resources.FeatureDatesInProgress,
                                         startDate.Value, endDate.Value);
                }

                return string.Format(Resources.FeatureDatesNotStarted,
                                     startDate.Value, endDate.Value);
            }

            if (startDate.HasValue)
            {
                return string.Format(Resources.FeatureDatesStartsOn,
                                     startDate.Value);
            }

            if (endDate.HasValue)
            {
                return string.Format(Resources.FeatureDatesEndsOn,
                                     endDate.Value);
            }

            return Resources.FeatureDatesNotSet;
        }

        /// <summary>
        /// Uses the same time checks as the tooltip, but returns no class unless both dates are
        /// set.
        /// </summary>
        private static string GetDatesCssClass(DateTime? startDate, DateTime? endDate)
        {
            if (startDate.HasValue && endDate.HasValue)
            {
                if (DateTime.Now > endDate.Value)
                {
                    return "datePastDue";
                }

                if (DateTime.Now > startDate.Value)
                {
                    return "dateInProgress";
                }

                return "dateSet";
            }

            return string.Empty;
        }

        /// <summary>
        /// Keeps the visible work item types, in their existing order, whose names appear among the
        /// project's types that have the effort field. The first kept type is preselected, or an
        /// empty string when none qualify.
        /// </summary>
        private void GetChildWorkItemTypes(FeatureViewModel featureViewModel)
        {
            var visibleWorkItemTypes = configurationEngine.GetVisibleWorkItemTypes();
            var wiTypesWithEffortField =
                applicationContext.Project.CurrentProject.GetWorkItemTypesWithField(configurationEngine.GetEffortField());

            var wiTypes = visibleWorkItemTypes.Where(wit => wiTypesWithEffortField.Contains(wit.Name)).ToList();

            featureViewModel.ChildWorkItemTypes =
                wiTypes.Select(wit => new SelectListItem {Text = wit.Name, Value = wit.Name}).ToList();

            featureViewModel.SelectedChildWorkItemType = wiTypes.Any() ? wiTypes.First().Name : String.Empty;
        }

        /// <summary>
        /// Sums the effort field over the feature's backlog items. When no effort field is
        /// configured it returns early, so the three effort properties keep their defaults.
        /// </summary>
        private void CalculateCompletedEffort(Feature feature, FeatureViewModel featureViewModel)
        {
            var effortField = configurationEngine.GetEffortField();

            if (string.IsNullOrEmpty(effortField))
            {
                return;
            }

            // Completed effort counts only items whose IsNotDone is false and that carry the
            // field. Items without the field are skipped rather than counted as zero.
            var completedEffort = feature.BacklogItems.Where(b => !b.IsNotDone && b.Fields.ContainsKey(effortField))
                .Sum(b => FieldValueConverter.ToDouble(b.Id, effortField, b.Fields[effortField].Value));

            // Total effort counts every item carrying the field, done or not. Done items of 3 and
            // 2 plus an open item of 5 give 5 of 10, which is 50 percent.
            var totalEffort = feature.BacklogItems.Where(b => b.Fields.ContainsKey(effortField))
                .Sum(b => FieldValueConverter.ToDouble(b.Id, effortField, b.Fields[effortField].Value));

            // A zero total yields 0 rather than dividing by zero. The percentage is rounded to a
            // whole number.
            var completedPercentage = totalEffort == 0 ? 0 : Math.Round(completedEffort/totalEffort*100);

            // Math.Round uses round-half-to-even by default, so 2.25 becomes 2.2.
            featureViewModel.CompletedEffort = Math.Round(completedEffort, 1);
            featureViewModel.TotalEffort = Math.Round(totalEffort, 1);
            featureViewModel.CompletedPercentage = completedPercentage;
        }

        private IList<FeatureViewModel> GetFeatureViewModels(IEnumerable<Feature> features)
        {
            return features.Select(GetFeatureViewModel).ToList();
        }

        /// <summary>
        /// Gives whole days between full timestamps, or 0 when either date is missing or the start
        /// is not before the end. Convert.ToInt32 rounds half to even, so noon of day 1 to midnight
        /// of day 3 is 1.5 days, which gives 2.
        /// </summary>
        private static int CalculateDuration(DateTime? startDate, DateTime? endDate)
        {
            if (startDate.HasValue && endDate.HasValue)
            {
                if (startDate.Value < endDate.Value)
                {
                    return Convert.ToInt32(endDate.Value.Subtract(startDate.Value).TotalDays);
                }
            }

            return 0;
        }
    }
}
