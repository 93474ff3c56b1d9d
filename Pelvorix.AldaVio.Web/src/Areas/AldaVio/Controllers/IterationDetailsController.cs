/*
 * Supports editing the details of a single iteration: the sprint goal, planned and actual budgets,
 * the retrospective notes and an associated board. The editor action loads the iteration's backlog
 * for the current project together with all fast-track boards, and the presenter turns them into a
 * partial view. A GET endpoint returns the mapping from iteration to board id as JSON. The save
 * action writes one IterationDetails record with the posted values.
 */
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Domain;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
	[RequireTeam]
	[OutputCache(CacheProfile = "NoCache")]
	[SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
	public class IterationDetailsController : AldaVioAgileController
	{
		private readonly IBacklogRepository backlogRepository;
		private readonly IIterationDetailsRepository iterationDetailsRepository;
		private readonly IIterationDetailsPresenter iterationDetailsPresenter;
		private readonly IFastTrackBoardRepository fastTrackBoardRepository;
		private readonly ICustomBoardService customBoardService;

		protected override BoardType BoardType => BoardType.Backlog;

		public IterationDetailsController(IApplicationContextInitializer applicationContextInitializer, IBacklogRepository backlogRepository, IIterationDetailsRepository iterationDetailsRepository, IIterationDetailsPresenter iterationDetailsPresenter, IFastTrackBoardRepository fastTrackBoardRepository, ICustomBoardService customBoardService) : base(applicationContextInitializer)
		{
			this.iterationDetailsRepository = iterationDetailsRepository;
			this.iterationDetailsPresenter = iterationDetailsPresenter;
			this.fastTrackBoardRepository = fastTrackBoardRepository;
			this.customBoardService = customBoardService;
			this.backlogRepository = backlogRepository;
		}
	    [HttpPost]
        public ActionResult GetIterationDetailsEditor(int iterationId, bool sprintGoalOnly)
        {
	        // Every step inside the try shares one catch, so a failure while loading the backlog
	        // or boards, or while building the view model, ends the same way.
	        try 
				{
			    var backlog = backlogRepository.GetBacklog(ApplicationContext.Project.CurrentProject, iterationId, true);
			
                var fastTrackBoards = fastTrackBoardRepository.FindAll();
                var iterationDetailsViewModel = iterationDetailsPresenter.GetIterationDetailsViewModel(backlog, fastTrackBoards, sprintGoalOnly);
                return PartialView("IterationDetailsEditor", iterationDetailsViewModel);
	        }
			catch (Exception)
			{
		        // Whatever the original exception, the caller receives an ArgumentException
		        // carrying the resource message about setting a sprint goal for another project's
		        // iteration; the original exception is not attached.
		        throw new ArgumentException(Domain.Properties.Resources.CannotSetSprintGoalForIterationOfOtherProject);
	        }
        }
        
        [HttpGet]
        public ActionResult GetBoardIdByIteration()
        {
            // Each dictionary entry becomes an anonymous object, so the pair ("Sprint 1", "b7")
            // serializes as {"iteration":"Sprint 1","board":"b7"} inside the boardIdByIteration
            // array.
            var listObj = new List<object>();
            foreach (KeyValuePair<string, string> x in this.customBoardService.GetBoardIdByIteration())
            {
                listObj.Add(new { iteration = x.Key, board = x.Value });
            }

            // AllowGet is needed because this action answers GET and MVC's Json refuses GET by
            // default.
            return this.Json(new { boardIdByIteration = listObj }, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
	    public ActionResult SaveIterationDetails(int iterationId, int plannedBudget, int actualBudget, string sprintGoal, string boardId, string retrospectiveNotes)
        {
            // The record is built straight from the posted values. The budgets arrive as
            // already-bound ints, so values that do not bind fail before this line runs.
            this.iterationDetailsRepository.SaveIterationDetails(new IterationDetails
            {
                IterationId = iterationId,
                PlannedBudget = plannedBudget,
                ActualBudget = actualBudget,
                SprintGoal = HttpUtility.UrlDecode(sprintGoal),
                RetrospectiveNotes = HttpUtility.UrlDecode(retrospectiveNotes),
				BoardId = boardId
			});

            // An empty result means the client learns of success only from the response status.
            return new EmptyResult();
        }
    }
}
