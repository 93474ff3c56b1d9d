/*
 * Builds the planning-board toolbar view model from the view state and filters held in the
 * application context, plus the visible work item types from the configuration engine. Each
 * visible type is mapped to a quick-add entry with its allowed links, a filter checkbox class and
 * whether it is the stored quick-add parent. Toggles come out as fixed class strings: radioOn or
 * radioOff for the node type, checked or unchecked for filters.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.PlanningBoard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.PlanningBoard
{
	public class ToolbarPresenter : IToolbarPresenter
	{
		/// <summary>
		/// All three are set once in the constructor and only read afterwards.
		/// </summary>
		private readonly IApplicationContext applicationContext;
		private readonly IAllowedLinksFactory allowedLinksFactory;
		private readonly IConfigurationEngine configurationEngine;

		public ToolbarPresenter(IApplicationContext applicationContext, IAllowedLinksFactory allowedLinksFactory, IConfigurationEngine configurationEngine)
		{
			this.applicationContext = applicationContext;
			this.allowedLinksFactory = allowedLinksFactory;
			this.configurationEngine = configurationEngine;
		}

		public ToolbarViewModel GetToolbarViewModel()
		{
			var quickAddViewModel = new QuickAddViewModel
			{
				VisibleWorkItemTypes = GetBackloItemConfiguration(),
				SelectedChildWorkItemType = applicationContext.View.QuickAddChildWorkItemType,
			};

			// An active named filter gives "unchecked": with NotDoneBacklogItemsFilter in the
			// current filters, CompletedWorkItemsCssClass is "unchecked". If the selected node
			// type is neither Iteration nor Area, both radio classes are "radioOff".
			return new ToolbarViewModel
			{
				IterationNodeSelectedCssClass = applicationContext.View.SelectedNodeType == Node.TreeType.Iteration ? "radioOn" : "radioOff",
				AreaNodeSelectedCssClass = applicationContext.View.SelectedNodeType == Node.TreeType.Area ? "radioOn" : "radioOff",
				CompletedWorkItemsCssClass = applicationContext.Filters.GetCurrentFilters().Contains("NotDoneBacklogItemsFilter") ? "unchecked" : "checked",
                ChildIterationCssClass = applicationContext.Filters.GetCurrentFilters().Contains("HideBacklogItemsFromOtherIterationsFilter") ? "unchecked" : "checked",
				QuickAddViewModel = quickAddViewModel,
			};
		}

		/// <summary>
		/// The mapping is deferred. Each enumeration rebuilds the allowed links and reads the
		/// filters again.
		/// </summary>
		public IEnumerable<VisibleWorkItemTypeViewModel> GetBackloItemConfiguration()
		{
			var visibleWorkItemTypes = configurationEngine.GetVisibleWorkItemTypes();

			return visibleWorkItemTypes.Select(MapVisibleWorkItemType);
		}

		/// <summary>
		/// The type's name is compared with the stored quick-add parent type using string ==, which
		/// is ordinal and case-sensitive. A match gives the literal attribute text and any other
		/// name gives an empty string.
		/// </summary>
		private VisibleWorkItemTypeViewModel MapVisibleWorkItemType(Domain.Services.Configuration.Types.VisibleWorkItemType workItemType)
		{
			return new VisibleWorkItemTypeViewModel
			{
				Name = workItemType.Name,
				AllowedLinks = allowedLinksFactory.CreateAllowedLinkList(workItemType),
				AssignmentField = workItemType.AssignmentField,
				FilterCssClass = IsWorkItemTypeExcluded(workItemType.Name) ? "unchecked" : "checked",
				SelectedAttribute = applicationContext.View.QuickAddParentWorkItemType == workItemType.Name ? "selected=\"selected\"" : string.Empty,
			};
		}

		private bool IsWorkItemTypeExcluded(string workItemType)
		{
			// Fetches the excluded list again for every type mapped.
			return applicationContext.Filters.GetExcludedWorkItemTypes().Contains(workItemType);
		}
	}
}
