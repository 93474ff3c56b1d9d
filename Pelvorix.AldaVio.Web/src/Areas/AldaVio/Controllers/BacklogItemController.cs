/*
 * Serves the backlog board's requests for work items: moving them to another backlog, area or team
 * field value, changing state, reordering and reparenting them, creating, duplicating and deleting
 * them, tracking expand/collapse state and exporting the backlog as a PDF. Most actions take ids
 * as a comma-separated string, parse them, load items from the backlog item repository and hand
 * them to a domain service. Responses are an empty result, a JSON object with errorMessage or
 * failedIds, or a presenter-built view model. The ranking actions share one exception-to-message
 * mapping. ApplyRanking links each dropped item to its new parent before ranking and, when a link
 * fails with message code TF201065, returns a description of the conflict instead.
 * ForceApplyRanking unlinks each item from its current parent first and then links and ranks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Core.ProductBacklog;
using Pelvorix.AldaVio.Core.Ranking;
using Pelvorix.AldaVio.Domain;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.PrintHelpers;
using Pelvorix.AldaVio.Domain.Services.ProductManagement;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    [RequireTeam]
    [OutputCache(CacheProfile = "NoCache")]
    [SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
    public class BacklogItemController : AldaVioAgileController
    {
        /// <summary>
        /// Separates the ids in the id-list strings that most actions receive.
        /// </summary>
        const char IdSeperator = ',';
        /// <summary>
        /// Separates independent changes in ChangeBacklogItemState; each change has the form
        /// "ids:state", and its ids are separated by IdSeperator.
        /// </summary>
        const char ChangeSeperator = '|';
        readonly IBacklogItemRepository _backlogItemRepository;
        readonly IBacklogItemPresenter _backlogItemPresenter;
        readonly IBacklogItemService _backlogItemService;
        readonly IAreaRepository _areaRepository;
        readonly IProductBacklogRankingService _rankingService;
        readonly ILinkService _linkService;
        readonly IFeatureService _featureService;
        readonly IBacklogPrinter _backlogPrinter;
        readonly IConfigurationEngine _configurationEngine;
        readonly ProductBacklogLinkingService _productBacklogLinkingService;

        /// <summary>
        /// Tells the base controller that this controller works on the backlog board.
        /// </summary>
        protected override BoardType BoardType
        {
            get { return BoardType.Backlog; }
        }

        /// <summary>
        /// All collaborators are injected; the base controller takes the context initializer, which
        /// supplies the ApplicationContext used by several actions.
        /// </summary>
        public BacklogItemController(
            IApplicationContextInitializer applicationContextInitializer,
            IBacklogItemRepository backlogItemRepository,
            IBacklogItemPresenter backlogItemPresenter,
            IBacklogItemService backlogItemService,
            IAreaRepository areaRepository,
            ILinkService linkService,
            IFeatureService featureService,
            IBacklogPrinter backlogPrinter,
            IConfigurationEngine configurationEngine,
            IProductBacklogRankingService rankingService,
            ProductBacklogLinkingService productBacklogLinkingService)
            : base(applicationContextInitializer)
        {
            _backlogItemRepository = backlogItemRepository;
            _backlogItemPresenter = backlogItemPresenter;
            _backlogItemService = backlogItemService;
            _areaRepository = areaRepository;
            _linkService = linkService;
            _featureService = featureService;
            _backlogPrinter = backlogPrinter;
            _configurationEngine = configurationEngine;
            _rankingService = rankingService;
            _productBacklogLinkingService = productBacklogLinkingService;
        }

        [HttpPost]
        public ActionResult MoveBacklogItemToBacklog(int backlogItemId, int backlogId)
        {
            // The target backlog is a model that carries only its Id.
            var backlog = new Domain.Models.Backlog { Id = backlogId };
            var ids = new[] { backlogItemId };
            // The repository loads the item together with the hierarchy that moves with it; the
            // selected ids are also passed to the service beside that hierarchy.
            var backlogItems = _backlogItemRepository.GetBacklogItemHierarchyToMove(ids);
            _backlogItemService.TransferBacklogItems(backlogItems, ids, backlog);

            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult MoveBacklogItemsToBacklog(string backlogItemIds, int backlogId)
        {
            var backlog = new Domain.Models.Backlog { Id = backlogId };
            // Same flow as the single-item move, but for an id list parsed from the request
            // string.
            var ids = backlogItemIds.SplitNonEmptyIntValues(IdSeperator);
            var backlogItems = _backlogItemRepository.GetBacklogItemHierarchyToMove(ids);

            _backlogItemService.TransferBacklogItems(backlogItems, ids, backlog);

            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult ChangeBacklogItemState(string changes)
        {
            var result = new List<int>();
            // For example, "1,2:Done|3:Active" sets items 1 and 2 to Done and item 3 to Active.
            foreach (var change in changes.SplitNonEmpty(ChangeSeperator))
            {
                // The state is the text after the first colon, and any further colon-separated
                // parts are ignored; a change with no colon makes splitted[1] throw outside the
                // per-id try, and the whole request fails.
                var splitted = change.Split(':');
                var ids = splitted[0].SplitNonEmptyIntValues(IdSeperator);
                var state = splitted[1];
                // Each id is loaded and updated on its own, so a failure on one item is recorded
                // and the remaining items are still processed.
                foreach (var id in ids)
                    try
                    {
                        var backlogItem = _backlogItemRepository.GetBacklogItem(id);
                        _backlogItemService.UpdateState(backlogItem, state);
                    }
                    catch (Exception)
                    {
                        result.Add(id);
                    }
            }
            // With no failures the client gets an empty result; otherwise it gets, for example,
            // {"failedIds":[2]} when only item 2 failed.
            if (result.IsEmpty())
                return new EmptyResult();
            return Json(new { failedIds = result.ToArray() });
        }

        [HttpPost]
        public ActionResult MoveBacklogItemToArea(int backlogItemId, int areaId)
        {
            // The area is looked up by id within the current project, not globally.
            var area = _areaRepository.FindById(ApplicationContext.Project.CurrentProject.Id, areaId);
            var ids = new[] { backlogItemId };
            var backlogItems = _backlogItemRepository.GetBacklogItemHierarchyToMove(ids);
            _backlogItemService.TransferBacklogItems(backlogItems, ids, area);

            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult MoveBacklogItemToTeamField(int backlogItemId, string teamFieldValue)
        {
            // The team field target is a model that carries only the value string.
            var teamField = new Domain.Models.TeamField { Value = teamFieldValue };
            var ids = new[] { backlogItemId };
            var backlogItems = _backlogItemRepository.GetBacklogItemHierarchyToMove(ids);
            _backlogItemService.TransferBacklogItems(backlogItems, ids, teamField);

            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult MoveBacklogItemsToArea(string backlogItemIds, int areaId)
        {
            var area = _areaRepository.FindById(ApplicationContext.Project.CurrentProject.Id, areaId);
            var ids = backlogItemIds.SplitNonEmptyIntValues(IdSeperator);
            var backlogItems = _backlogItemRepository.GetBacklogItemHierarchyToMove(ids);

            _backlogItemService.TransferBacklogItems(backlogItems, ids, area);

            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult LinkBacklogItemsToFeature(string backlogItemIds, int featureId)
        {
            var ids = backlogItemIds.SplitNonEmptyIntValues(IdSeperator);
            // The service receives every item under the backlog plus the selected ids, not just
            // the selected items.
            var backlogItems = _backlogItemRepository.GetBacklogItemsUnderBacklog();
            _featureService.LinkToFeature(backlogItems: backlogItems, backlogItemIds: ids, featureId: featureId);
            return new EmptyResult();
        }

        [HttpGet]
        ActionResult ResetRanks(string project)
        {
            // Whatever message the ranking service returns is sent back as errorMessage; AllowGet
            // is needed because MVC rejects JSON responses to GET requests otherwise.
            var message = _rankingService.ResetRanks(project);
            return Json(new { errorMessage = message }, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult MoveToUnordered(string selectedIds, string project)
        {
            // Every exception is caught and turned into an errorMessage, so the client always gets
            // the same JSON shape and success shows as an empty message.
            try
            {
                var ids = selectedIds.SplitNonEmptyIntValues(IdSeperator).ToArray();
                _rankingService.MoveToUnordered(ids, project);
            }
            catch (Exception e)
            {
                return Json(new { errorMessage = GetRankingExceptionMessage(e) });
            }

            return Json(new { errorMessage = string.Empty });
        }

        /// <summary>
        /// Maps a ranking exception to the text sent to the client; both "nothing to rank"
        /// exception types give an empty message, so they look like success, and any other
        /// exception passes its Message through.
        /// </summary>
        string GetRankingExceptionMessage(Exception e)
        {
            if (e is NoItemsToRankException)
                return string.Empty;
            if (e is NoRankableItemsToRankException)
                return string.Empty;
            return e.Message;
        }

        [HttpPost]
        public ActionResult MoveToTop(string selectedIds, int nextId, string project)
        {
            try
            {
                var ids = selectedIds.SplitNonEmptyIntValues(IdSeperator).ToArray();
                // nextId is passed to the ranking service together with the selection.
                _rankingService.MoveToTop(ids, nextId, project);
            }
            catch (Exception e)
            {
                return Json(new { errorMessage = GetRankingExceptionMessage(e) });
            }

            return Json(new { errorMessage = string.Empty });
        }

        [HttpPost]
        public ActionResult MoveAfter(int previousId, string selectedIds, string project)
        {
            try
            {
                var ids = selectedIds.SplitNonEmptyIntValues(IdSeperator).ToArray();
                // Named arguments are used here because previousId comes before the ids in this
                // call.
                _rankingService.MoveAfter(previousId: previousId, idsToMove: ids, project: project);
            }
            catch (Exception e)
            {
                return Json(new { errorMessage = GetRankingExceptionMessage(e) });
            }

            return Json(new { errorMessage = string.Empty });
        }

        [HttpPost]
        public ActionResult ApplyRanking([System.Web.Http.FromBody]ChangeRankingCommand command, string project)
        {
            // Zero in PreviousId, NextId or CurrentParentId means the command has no such
            // neighbour or parent.
            var currentParentId = command.CurrentParentId;
            var previousId = command.PreviousId;
            var nextId = command.NextId;
            var ids = command.DroppedIds.ToArray();
            try
            {
                foreach (var id in ids)
                {
                    try
                    {
                        // Each dropped item is linked under the new parent before any ranking, so
                        // ranking only runs once every link has succeeded.
                        _productBacklogLinkingService.Link(currentParentId, id);
                    }
                    catch (WorkItemLinkValidationException e)
                    {
                        // Only link validation errors whose message starts with TF201065: are
                        // handled here; any other error is rethrown and ends in the outer catch as
                        // an errorMessage.
                        if (!e.Message.StartsWith("TF201065:"))
                            throw;
                        // The original parent is read from the item's current ParentId; this runs
                        // at the first conflicting id, so items earlier in the loop stay linked
                        // and no ranking takes place.
                        var item = _backlogItemRepository.GetBacklogItem(id);
                        var parentDestination = _backlogItemRepository.GetBacklogItem(currentParentId);
                        var originalParent = _backlogItemRepository.GetBacklogItem(item.ParentId);

                        // Describes the item, its original parent and the destination parent, each
                        // with id, title, type name and the color the configuration engine assigns
                        // to that type.
                        var result = new
                        {
                            WorkItem = new
                            {
                                WorkItemId = item.Id,
                                WorkItemTitle = item.Title,
                                WorkItemClass = item.BacklogItemType.Name,
                                VisualClass = _configurationEngine.GetColorFor(item.BacklogItemType.Name)
                            },
                            OriginalParent = new
                            {
                                WorkItemId = originalParent.Id,
                                WorkItemTitle = originalParent.Title,
                                WorkItemClass = originalParent.BacklogItemType.Name,
                                VisualClass = _configurationEngine.GetColorFor(originalParent.BacklogItemType.Name)
                            },
                            ParentDestination = new
                            {
                                WorkItemId = parentDestination.Id,
                                WorkItemTitle = parentDestination.Title,
                                WorkItemClass = parentDestination.BacklogItemType.Name,
                                VisualClass = _configurationEngine.GetColorFor(parentDestination.BacklogItemType.Name)
                            }
                        };

                        return Json(result);
                    }
                }

                // Example: CurrentParentId 40, PreviousId 0, NextId 0 means the items were dropped
                // onto parent 40 with no neighbours, so they go after its last rankable child;
                // PreviousId 0 with NextId 17 calls MoveToTop with 17; any nonzero PreviousId
                // calls MoveAfter.
                if (currentParentId != 0 && previousId == 0 && nextId == 0)
                {
                    var backlogItems = _backlogItemRepository.GetBacklogItemsUnderBacklog();
                    RankAfterLastChild(currentParentId, backlogItems, ids, project);
                }
                else
                {
                    if (previousId == 0)
                        _rankingService.MoveToTop(ids, nextId, project);
                    else
                        _rankingService.MoveAfter(previousId, ids, project);
                }
            }
            catch (Exception e)
            {
                return Json(new { errorMessage = GetRankingExceptionMessage(e) });
            }

            return Json(new { errorMessage = string.Empty });
        }

        [HttpGet]
        public ActionResult Get(int id)
        {
            // Any failure to load or describe the item gives an empty result instead of an error
            // response.
            try
            {
                var backlogItem = _backlogItemRepository.GetBacklogItem(id);

                return Json(
                    new
                    {
                        item = new
                        {
                            id,
                            backlogItem.Title,
                            backlogItemClass = _configurationEngine.GetColorFor(backlogItem.BacklogItemType.Name),
                            backlogItemType = backlogItem.BacklogItemType.Name,
                            rankable = backlogItem.Rankable
                        }
                    },
                    JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                return new EmptyResult();
            }
        }

        /// <summary>
        /// Unlike ApplyRanking, link conflicts are not reported and the parent-only drop case is
        /// not handled specially; Rank receives both neighbours as sent.
        /// </summary>
        [HttpPost]
        public ActionResult ForceApplyRanking(ChangeRankingCommand command, string project)
        {
            var currentParentId = command.CurrentParentId;
            var previousId = command.PreviousId;
            var nextId = command.NextId;
            var ids = command.DroppedIds.ToArray();

            try
            {
                foreach (var id in ids)
                {
                    // The item is loaded first to learn its current parent, and that link is
                    // removed before the item is linked to the new parent.
                    var item = _backlogItemRepository.GetBacklogItem(id);
                    _linkService.UnlinkRelatedItem(id, item.ParentId);
                    _productBacklogLinkingService.Link(currentParentId, id);
                }
                _rankingService.Rank(previousId: previousId, nextId: nextId, backlogItemIds: ids, project: project);
            }
            catch (Exception e)
            {
                return Json(new { errorMessage = GetRankingExceptionMessage(e) });
            }

            return Json(new { errorMessage = string.Empty });
        }

        [HttpPost]
        public ActionResult AddNewBacklogItem(string backlogItemType, string title, int parentId, int? iterationId, int? areaId)
        {
            var context = ApplicationContext.Project;
            var backlogItems = _backlogItemRepository.GetBacklogItemsUnderBacklog();
            // parent may be null, and every later default below checks for that case.
            var parent = backlogItems.GetById(parentId);
            var backlogItem = context.CurrentProject.CreateBacklogItem(backlogItemType);

            backlogItem.Title = title;
            // An explicit iterationId wins; otherwise the parent's iteration is used, or the
            // context iteration when there is no parent, so iterationId null with a parent in
            // iteration 8 gives 8.
            backlogItem.IterationId = iterationId.HasValue ? iterationId.Value : parent == null ? context.IterationId : parent.IterationId;
            backlogItem.AreaId = areaId.HasValue ? areaId.Value : parent == null ? context.AreaId : parent.AreaId;
            backlogItem.AssignedTo = string.Empty;
            // An item without a parent gets rank 0; otherwise it gets the next child rank of the
            // parent, taken from the loaded backlog items.
            backlogItem.Rank = parent == null ? 0 : backlogItems.GetNextChildRankOf(parentId);

            if (parent != null)
            {
                // A new child gets the parent's expedite flag.
                backlogItem.IsExpedite = parent.IsExpedite;
            }

            // Team field values are set only when the project has a team field configuration; an
            // empty context team field falls back to the configured default, and a parent's team
            // field takes precedence over both.
            if (context.CurrentProject.TeamFieldConfiguration != null)
            {
                var value = context.TeamField == string.Empty ? context.CurrentProject.TeamFieldConfiguration.DefaultValue : context.TeamField;
                backlogItem.TeamField = parent == null ? value : parent.TeamField;
            }

            // Save returns the new item's id, which is then linked to parentId even when no parent
            // was found among the backlog items.
            var id = _backlogItemRepository.Save(backlogItem);
            _linkService.RelinkItem(id, parentId);

            // Rankable items with a parent are placed after the parent's last rankable child,
            // using the project name from the context rather than from the request.
            if (parent != null && backlogItem.Rankable)
            {
                RankAfterLastChild(parent.Id, backlogItems, new[] { id }, context.CurrentProject.Name);
            }

            // The item is already saved at this point; an item whose type is filtered out is
            // simply not returned to the client.
            if (ApplicationContext.Filters.GetExcludedWorkItemTypes().Contains(backlogItemType))
                    return new EmptyResult();

            var viewModel = _backlogItemPresenter.GetBacklogItemViewModel(backlogItem);
            return Json(viewModel);
        }

        /// <summary>
        /// Ranks the dropped items directly after the parent's last rankable child, or after the
        /// parent itself when it has none; the dropped ids are excluded from the search so an item
        /// is never ranked after itself.
        /// </summary>
        private void RankAfterLastChild(int parentId, Domain.Models.BacklogItems backlogItems, int[] droppedItemIds, string projectName)
        {
            var lastRankableChildOfParent = backlogItems.GetLastRankableChildOf(parentId, droppedItemIds);
            // Example: parent 40 with rankable children 41 and 42, dropping 43 calls MoveAfter(42,
            // [43]); with no other rankable children it calls MoveAfter(40, [43]).
            var idUsedToRankAfterOnLastChildOfParent = lastRankableChildOfParent == null ? parentId : lastRankableChildOfParent.Id;
            _rankingService.MoveAfter(previousId: idUsedToRankAfterOnLastChildOfParent, idsToMove: droppedItemIds, project: projectName);
        }

        [HttpPost]
        public ActionResult DeleteBacklogItem(int backlogItemId)
        {
            var backlogItems = _backlogItemRepository.GetBacklogItemsUnderBacklog();
            // The delete service receives the whole backlog set together with the single id to
            // delete.
            _backlogItemService.DeleteBacklogItems(backlogItems ,new List<int>() { backlogItemId });
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult ChangeState(int backlogItemId, string allowedState)
        {
            var bi = _backlogItemRepository.GetBacklogItem(backlogItemId);
            _backlogItemService.UpdateState(bi, allowedState);

            // The item is read again after the update so the returned view model shows the stored
            // state rather than the copy passed to UpdateState.
            var backlogItem = _backlogItemRepository.GetBacklogItem(backlogItemId);
            var viewModel = _backlogItemPresenter.GetBacklogItemViewModel(backlogItem);

            return Json(viewModel);
        }

        [HttpPost]
        public ActionResult ToggleExpandCollapseParent(int backlogItemId)
        {
            var backlogItem = _backlogItemRepository.GetBacklogItem(backlogItemId);
            // Expand/collapse state is kept in the application context's planning board view, not
            // on the work item.
            ApplicationContext.View.PlanningBoardParentsView.Toggle(backlogItem: backlogItem);
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult CollapseAll(string backlogItemIds)
        {
            var ids = backlogItemIds.SplitNonEmptyIntValues(IdSeperator);
            ApplicationContext.View.PlanningBoardParentsView.Collapse(ids);
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult ExpandAll(string backlogItemIds)
        {
            var ids = backlogItemIds.SplitNonEmptyIntValues(IdSeperator);
            ApplicationContext.View.PlanningBoardParentsView.Expand(ids);
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult CollapseDoneItems(string backlogItemIds)
        {
            var ids = backlogItemIds.SplitNonEmptyIntValues(IdSeperator);
            // Calls ClearState for these ids instead of Collapse.
            ApplicationContext.View.PlanningBoardParentsView.ClearState(ids);
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult DuplicateBacklogItem(int backlogItemId, string project)
        {
            var backlogItems = _backlogItemRepository.GetBacklogItemsUnderBacklog();
            var toDuplicate = backlogItems.GetById(backlogItemId);
            // The copy is linked under the same parent as the original.
            var duplicated = _backlogItemRepository.Duplicate(toDuplicate);
            _productBacklogLinkingService.Link(toDuplicate.ParentId, duplicated.Id);
            
            // previousId is the original and nextId is 0, so the copy is ranked immediately after
            // the original.
            _rankingService.Rank(previousId: backlogItemId, nextId: 0, backlogItemIds: new[] { duplicated.Id }, project: project);

            var viewModel = _backlogItemPresenter.GetBacklogItemViewModel(duplicated);

            return Json(viewModel);
        }

        [HttpGet]
        public ActionResult PrintBacklog()
        {
            var items = _backlogItemRepository.GetBacklogItemsUnderBacklog();
            
            // The PDF is built in memory; ToArray copies the bytes, so the stream can be disposed
            // when the using block exits while the file result keeps its data.
            using (var output = new MemoryStream())
            {
                _backlogPrinter.CreatePrintableBacklog(backlogItems: items, stream: output);
                // The content-disposition header makes the browser save the response as
                // backlog.pdf instead of showing it inline.
                HttpContext.Response.AddHeader("content-disposition", "attachment; filename=backlog.pdf");

                return File(output.ToArray(), "application/pdf");
            }
        }
    }

    /// <summary>
    /// Request model for the ranking actions; the constructor sets DroppedIds to an empty list so
    /// ToArray still works when a request carries no dropped ids, and zero in the id properties
    /// means "none".
    /// </summary>
    public class ChangeRankingCommand
    {
        public ChangeRankingCommand()
        {
            DroppedIds = new List<int>();
        }
        public int CurrentParentId { get; set; }
        public int PreviousId { get; set; }
        public int NextId { get; set; }
        public IEnumerable<int> DroppedIds{ get; set; }
    }
}
