/*
 * Serves the estimation board: Index resets the page to 1 and renders every estimation item, and
 * ChangePage moves through that list one page at a time. SaveEffort writes one item's effort
 * field. The settings actions keep the board's iteration and area on
 * ApplicationContext.UserSettings, and store only ids that have first passed through the backlog
 * and area validators. ChangePage builds on the page number stored by Index or by earlier
 * ChangePage calls.
 */
using System;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Filters;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.EstimationBoard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.EstimationBoard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    [RequireTeam]
    [SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
    [OutputCache(CacheProfile = "NoCache")]
    public class EstimationBoardController : AldaVioAgileController
    {
        private readonly IBacklogItemRepository backlogItemRepository;
        private readonly IBacklogService backlogService;
        private readonly IAreaRepository areaRepository;
        private readonly IEstimationBoardPresenter estimationBoardPresenter;
        private readonly IConfigurationEngine configurationEngine;

        protected override BoardType BoardType => BoardType.EstimationBoard;

        public EstimationBoardController(
            IApplicationContextInitializer applicationContextInitializer,
            IBacklogItemRepository backlogItemRepository,
            IEstimationBoardPresenter estimationBoardPresenter,
            IConfigurationEngine configurationEngine,
            IBacklogService backlogService,
            IAreaRepository areaRepository)
            : base(applicationContextInitializer)
        {
            this.backlogItemRepository = backlogItemRepository;
            this.estimationBoardPresenter = estimationBoardPresenter;
            this.configurationEngine = configurationEngine;
            this.backlogService = backlogService;
            this.areaRepository = areaRepository;
        }

        [HttpGet]
        [ValidateLicense("{38A43B67-B475-4F6E-BAD7-361AC67104EB}")]
        [ValidateConfiguration]
        public ActionResult Index()
        {
            // Every full load starts on the first page, no matter what page was stored before.
            ApplicationContext.UserSettings.EstimationBoardCurrentPage = 1;

            // ChangePage reads only the entry at index 0 of this same result.
            var dictionary = backlogItemRepository.GetEstimationBoardBacklogItems();
            var viewModel = estimationBoardPresenter.GetEstimationBoardViewModel(dictionary);

            return View(viewModel);
        }

        [HttpPost]
        public ActionResult SaveEffort(int id, string value)
        {
            var backlogItem = backlogItemRepository.GetBacklogItem(id);
            // The effort field name comes from configuration; an empty or null value stores null
            // and clears the field.
            backlogItem.Fields[configurationEngine.GetEffortField()].Value = string.IsNullOrEmpty(value)
                ? null
                : value;

            backlogItemRepository.Save(backlogItem);

            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult ChangePage(int pageStep)
        {
            // The step is added without clamping, so page 3 with step -1 stores 2, and page 1 with
            // step -1 stores 0.
            var newPageNumber = ApplicationContext.UserSettings.EstimationBoardCurrentPage + pageStep;
            ApplicationContext.UserSettings.EstimationBoardCurrentPage = newPageNumber;
            var backlogItems = backlogItemRepository.GetEstimationBoardBacklogItems()[0];
            var pageViewModel = estimationBoardPresenter.GetCurrentPageViewModel(backlogItems);

            // Only the "Backlog" partial is returned, so the page replaces just the list.
            return PartialView("Backlog", pageViewModel);
        }

        [HttpGet]
        public ActionResult GetSettingsEditor()
        {
            var settings = ApplicationContext.UserSettings;
            // The stored ids are checked again on every open, and the checked values are saved
            // back before the editor model is built, so the saved settings match what the editor
            // shows.
            var iterationId = backlogService.VerifyBacklog(
                ApplicationContext.Project.CurrentProject,
                settings.EstimationBoardIterationId);
            var areaId = areaRepository.ValidateArea(
                ApplicationContext.Project.CurrentProject,
                settings.EstimationBoardAreaId);

            settings.EstimationBoardIterationId = iterationId;
            settings.EstimationBoardAreaId = areaId;

            var viewModel = estimationBoardPresenter.GetSettingsEditorViewModel(iterationId, areaId);

            return PartialView("SettingsEditor", viewModel);
        }

        [HttpPost]
        public ActionResult SaveSettings(int iterationId, int areaId)
        {
            // The values stored are those returned by the validators, not the posted ids.
            ApplicationContext.UserSettings.EstimationBoardIterationId = backlogService.VerifyBacklog(
                ApplicationContext.Project.CurrentProject,
                iterationId);
            ApplicationContext.UserSettings.EstimationBoardAreaId = areaRepository.ValidateArea(
                ApplicationContext.Project.CurrentProject,
                areaId);

            return new EmptyResult();
        }
    }
}
