/*
 * Holds the parts of the planning board page and packs what the browser script needs into a
 * ClientContext. ToClientContext nests the backlog item configuration, the user settings and the
 * licensing model's own client context under Model. It then adds a resource table and an action
 * URL table, both built fresh by two static helpers. The toolbar, side panel and backlog item view
 * models are not part of that client context. LicensingViewModel must be set before
 * ToClientContext is called, because it is dereferenced there and a null throws
 * NullReferenceException.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Client;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Configuration;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard;
using Resources = Pelvorix.AldaVio.Domain.Properties.Resources;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.PlanningBoard
{
	public class PlanningBoardViewModel : IClientViewModel
	{
		public BacklogItemConfigurationViewModel BacklogItemConfiguration { get; set; }
		public ToolbarViewModel ToolbarViewModel { get; set; }
		public SidePanelViewModel SidePanelViewModel { get; set; }
		public List<BacklogItemViewModel> BacklogItemViewModels { get; set; }
		public UserSettingsViewModel UserSettings { get; set; }
		public LicensingViewModel LicensingViewModel { get; set; }
		/// <summary>
		/// Bundles what the client script needs: model data, localized strings and action URLs.
		/// Strings and URLs are rebuilt on every call.
		/// </summary>
		public ClientContext ToClientContext()
		{
			// Model is an anonymous object, so its shape is fixed only by these property names.
			// PlanningBoardViewModelTag is a constant string that is the same on every call.
			return new ClientContext
			       	{
			       		Model = new
			       		        	{
			       		        		PlanningBoardViewModelTag = "{EE89CD2B-DC53-4EBD-B006-189045590244}",
			       		        		BacklogItemConfigurationViewModel = BacklogItemConfiguration,
			       		        		UserSettingsViewModel = UserSettings,
			       		        		ClientContext = LicensingViewModel.ToClientContext()
			       		        	},
			       		Resources = GetResources(),
                        Actions = GetActions()
			       	};
		}

		/// <summary>
		/// Each key repeats its resource property name. Keep the keys unchanged when renaming
		/// resources, since lookups go by key.
		/// </summary>
		private static Dictionary<string, string> GetResources()
		{
			// Values are read from the Domain resources at call time, in whatever culture the
			// resource lookup uses then. The collection initializer calls Add, so a repeated key
			// would throw ArgumentException on every call.
			return new Dictionary<string, string>
			       	{
			       		{"ConfirmDeleteWorkItemTitle", Resources.ConfirmDeleteWorkItemTitle},
			       		{"ConfirmDeleteWorkItem", Resources.ConfirmDeleteWorkItem},
			       		{"QuickAddWorkItemIsFilteredOut", Resources.QuickAddWorkItemIsFilteredOut},
			       		{"Filters", Resources.Filters},
			       		{"IterationDetails", Resources.IterationDetails},
			       		{"RequiredField", Resources.RequiredField},
                        {"ValueMustBeGreaterThanZero", Resources.ValueMustBeGreaterThanZero},
                        {"ValueMustBeNumerical", Resources.ValueMustBeNumerical},
                        {"IterationsDialogDisabledTooltip", Resources.IterationsDialogDisabledTooltip},
                        {"IterationsDialogGuidanceText", Resources.IterationsDialogGuidanceText},
			       	};
		}

		/// <summary>
		/// Keys are the names exposed to the client. Most equal the action name, but not all.
		/// </summary>
		private static Dictionary<string, string> GetActions()
		{
			// A single helper builds every URL in the table below.
			var urlHelper = UrlHelperFactory.GetUrlHelper();

			// Each value is the URL of an action on a controller. For example, key GetStatistics
			// maps to CalculateStatistics on SidePanel, and key FastTrack maps to Index on
			// FastTrack, so client code must use the key and not the action name. If no route
			// matches a pair, UrlHelper.Action returns null for that entry. A repeated key throws
			// ArgumentException.
			return new Dictionary<string, string>
			       	{
			       		{"SelectBacklog", urlHelper.Action("SelectBacklog", "SidePanel")},
			       		{"SelectArea", urlHelper.Action("SelectArea", "SidePanel")},
			       		{"SelectSidePanelTab", urlHelper.Action("SelectSidePanelTab", "SidePanel")},
			       		{"GetStatistics", urlHelper.Action("CalculateStatistics", "SidePanel")},
                        {"ToggleStatistics", urlHelper.Action("ToggleStatistics", "SidePanel")},
			       		{"ToggleBacklogChildren", urlHelper.Action("ToggleBacklogChildren", "SidePanel")},
			       		{"ToggleAreaChildren", urlHelper.Action("ToggleAreaChildren", "SidePanel")},
			       		{"UpdateStartDate", urlHelper.Action("UpdateStartDate", "SidePanel")},
			       		{"UpdateEndDate", urlHelper.Action("UpdateEndDate", "SidePanel")},
			       		{"GetBacklogItems", urlHelper.Action("GetBacklogItems", "BacklogItem")},
			       		{"MoveBacklogItemToBacklog", urlHelper.Action("MoveBacklogItemToBacklog", "BacklogItem")},
			       		{"MoveBacklogItemToArea", urlHelper.Action("MoveBacklogItemToArea", "BacklogItem")},
			       		{"ApplyRanking", urlHelper.Action("ApplyRanking", "BacklogItem")},
			       		{"AddNewBacklogItem", urlHelper.Action("AddNewBacklogItem", "BacklogItem")},
			       		{"DeleteBacklogItem", urlHelper.Action("DeleteBacklogItem", "BacklogItem")},
			       		{"ToggleQuickAdd", urlHelper.Action("ToggleQuickAdd", "Toolbar")},
			       		{"SelectAllWorkItemTypes", urlHelper.Action("SelectAllWorkItemTypes", "Toolbar")},
			       		{"ToggleWorkItemTypeFilter", urlHelper.Action("ToggleWorkItemTypeFilter", "Toolbar")},
			       		{"ToggleArea", urlHelper.Action("ToggleArea", "Toolbar")},
			       		{"ToggleIteration", urlHelper.Action("ToggleIteration", "Toolbar")},
			       		{"ToggleCompletedWorkItems", urlHelper.Action("ToggleCompletedWorkItems", "Toolbar")},
			       		{"SelectQuickAddParentWorkItemType", urlHelper.Action("SelectQuickAddParentWorkItemType", "Toolbar")},
			       		{"SelectQuickAddChildWorkItemType", urlHelper.Action("SelectQuickAddChildWorkItemType", "Toolbar")},
			       		{"ToggleChildIterationFilter", urlHelper.Action("ToggleChildIterationFilter", "Toolbar")},
			       		{"GetHourBurndownData", urlHelper.Action("GetHourBurndownData", "ProductBacklog")},
			       		{"SaveEditableValue", urlHelper.Action("SaveEditableValue", "ProductBacklogInPlaceEditor")},
			       		{"GetMessage", urlHelper.Action("GetMessage", "About")},
			       		{"FastTrack", urlHelper.Action("Index", "FastTrack")},
                        {"GetIterationDetailsEditor", urlHelper.Action("GetIterationDetailsEditor", "IterationDetails")},
						{"SaveIterationDetails", urlHelper.Action("SaveIterationDetails", "IterationDetails")},
			       	};
		}
	}
}
