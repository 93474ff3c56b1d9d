/*
 * Builds the product management toolbar view model from the current application context.
 * GetToolbarViewModel gathers several parts: the project's iteration and area select lists through
 * extension helpers; the roadmap scale choices, with the user's saved scale selected; the
 * selection menu from another presenter; and a list of state filters. The state list comes from
 * the workflow states of the configured feature type, with the cloaked state removed. Each state
 * is marked checked or unchecked from the current filters. Nothing is cached between calls; each
 * call reads the context and services again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.ProductManagement;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Helpers;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductManagement;
using Pelvorix.AldaVio.Domain.Properties;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductManagement
{
    public class ToolbarPresenter : IToolbarPresenter
    {
        /// <summary>
        /// Source of the project, the user settings and the filters read by every method here.
        /// </summary>
        private readonly IApplicationContext applicationContext;
        private readonly IConfigurationEngine configurationEngine;
        private readonly IBacklogRepository backlogRepository;
        private readonly IAreaRepository areaRepository;
        private readonly IProductManagementConfigurationService productManagementConfigurationService;
        private readonly ISelectionMenuPresenter selectionMenuPresenter;

        /// <summary>
        /// Dependencies are stored without null checks, so a missing one only fails when a method
        /// that uses it runs.
        /// </summary>
        public ToolbarPresenter(IApplicationContext applicationContext, IBacklogRepository backlogRepository, IAreaRepository areaRepository, 

            IProductManagementConfigurationService productManagementConfigurationService, IConfigurationEngine configurationEngine, 


            ISelectionMenuPresenter selectionMenuPresenter)
        {
            this.applicationContext = applicationContext;
            this.backlogRepository = backlogRepository;
            this.areaRepository = areaRepository;
            this.productManagementConfigurationService = productManagementConfigurationService;
            this.configurationEngine = configurationEngine;
            this.selectionMenuPresenter = selectionMenuPresenter;
        }

        /// <summary>
        /// The ToList calls run the lazy scale and state sequences at once. The view model then
        /// holds fixed lists instead of deferred queries that would read the context again whenever
        /// they are enumerated.
        /// </summary>
        public ToolbarViewModel GetToolbarViewModel()
        {
            // Read once so that both select lists use the same project with its current iteration
            // and area ids.
            var currentProject = applicationContext.Project;

            return new ToolbarViewModel
                       {
                           Iterations = currentProject.ConvertBacklogsToSelectListItems(backlogRepository, currentProject.IterationId),
                           Areas = currentProject.ConvertAreasToSelectListItems(areaRepository, currentProject.AreaId),
                           Scales = GetScales(applicationContext.UserSettings.RoadmapViewScale).ToList(),
                           SelectionMenuViewModel = selectionMenuPresenter.GetSelectionMenuViewModel(),
                           FiltersViewModel = new FiltersViewModel
                                                  {
                                                      States = GetStates().ToList()
                                                  }
                       };
        }

        /// <summary>
        /// Returns the workflow state names for the configured feature type, sorted by name. For
        /// example, with states New, Active and Closed, and Closed in the excluded set, it yields
        /// Active checked, Closed unchecked and New checked.
        /// </summary>
        private IEnumerable<StateViewModel> GetStates()
        {
            var featureType = productManagementConfigurationService.GetFeatureType();
            var states = applicationContext.Project.CurrentProject.GetWorkflowStatesFor(featureType);
            var excludedStates = applicationContext.Filters.GetExcludedWorkItemStates();
            var cloakedState = configurationEngine.CloakedState;

            // The cloaked state is matched ignoring case, so "closed" is dropped when the cloaked
            // name is "Closed".
            return from s in states
                where !s.Equals(cloakedState, StringComparison.InvariantCultureIgnoreCase)
                orderby s
                select new StateViewModel
                           {
                               // States found in the filters' excluded set get "unchecked"; all
                               // others get "checked".
                               Name = s, 
                               CssClass = excludedStates.Contains(s) ? "unchecked" : "checked"
                           };
        }

        /// <summary>
        /// Yields the four roadmap scales in the fixed order Day, Week, Month, Year. Each Value is
        /// the enum's integer, written with the invariant culture so it reads the same under any
        /// server locale. Selected is true only for the item that equals the user's setting, so a
        /// setting outside these four selects none.
        /// </summary>
        private static IEnumerable<SelectListItem> GetScales(RoadmapViewScale selectedScale)
        {
            yield return new SelectListItem
            {
                Text = Resources.Day,
                Value = ((int)RoadmapViewScale.Day).ToString(CultureInfo.InvariantCulture),
                Selected = selectedScale == RoadmapViewScale.Day
            };

            yield return new SelectListItem
            {
                Text = Resources.Week,
                Value = ((int)RoadmapViewScale.Week).ToString(CultureInfo.InvariantCulture),
                Selected = selectedScale == RoadmapViewScale.Week
            };

            yield return new SelectListItem
            {
                Text = Resources.Month,
                Value = ((int)RoadmapViewScale.Month).ToString(CultureInfo.InvariantCulture),
                Selected = selectedScale == RoadmapViewScale.Month
            };

            yield return new SelectListItem
            {
                Text = Resources.Year,
                Value = ((int)RoadmapViewScale.Year).ToString(CultureInfo.InvariantCulture),
                Selected = selectedScale == RoadmapViewScale.Year
            };
        }
    }
}
