/*
 * Holds the current project selection: project, backlogs, areas, team, user, iteration and area
 * ids, team field and loaded backlog items, all settable.
 */
namespace Pelvorix.AldaVio.Domain.Models.Context
{
	using System.Collections.Generic;
	using Pelvorix.AldaVio.Domain.Projects;

	public interface IProjectContext
	{
		/// <summary>
		/// Backlogs keyed by an integer id, held alongside the single current and root backlog.
		/// </summary>
		Dictionary<int, Backlog> CurrentBacklogs { get; set; }

		IProject CurrentProject { get; set; }

		Backlog CurrentBacklog { get; set; }

		Backlog RootBacklog { get; set; }

		Area CurrentArea { get; set; }

		Area RootArea { get; set; }

		string ActiveTeam { get; set; }

		string ActiveUser { get; set; }

		int AreaId { get; set; }

		int IterationId { get; set; }

		bool RetainSelectionAcrossBoards { get; set; }

		string TeamField { get; set; }

		BacklogItems CurrentBacklogItems { get; set; }
	}
}
