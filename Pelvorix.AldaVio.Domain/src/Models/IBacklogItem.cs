/*
 * Describes a backlog item: its typed fields by name, project, type, iteration and area, parent
 * link, rank, state and assignment. It also holds the names of the fields used for assignment,
 * blocking, rank, fast track and team.
 */
namespace Pelvorix.AldaVio.Domain.Models
{
	using System;
	using System.Collections.Generic;
	using Pelvorix.AldaVio.Domain.Projects;

	public interface IBacklogItem
    {
		/// <summary>
		/// Fields are keyed by string; the lookup is whatever the implementer's dictionary comparer
		/// gives.
		/// </summary>
		Dictionary<string, BacklogItemField> Fields { get; }
		IProject Project { get; }
		BacklogItemType BacklogItemType { get; }

		int IterationId { get; set; }
		int AreaId { get; set; }
		int Id { get; set; }
		DateTime ChangedDate { get; set; }
		string State { get; set; }
		bool IsAssigned { get; }
		int ParentId { get; set; }
		bool IsChild { get; }
		/// <summary>
		/// Rank is nullable, so an item can lack a rank while still reporting Rankable.
		/// </summary>
		long? Rank { get; set; }
		List<string> AllowedStates { get; }
        bool HasChildren { get; set; }
        string AssignedTo { get; set; }
		bool IsNotDone { get; set; }
		bool IsInProgress { get; set; }

		string ColumnType { get; set; }

		bool IsIn(string type);
		bool Rankable { get; set; }
		string Title { get; set; }
		string AssignedToField { get; set; }
		string BlockedField { get; set; }
		string BlockedValue { get; set; }
		string RankField { get; set; }
		string FastTrackStateField { get; set; }
		bool FastTrackEnabled { get; set; }
		/// <summary>
		/// Read-only, while FastTrackStateField and FastTrackEnabled are settable.
		/// </summary>
		string FastTrackState { get; }
		bool IsBlocked();
		bool TeamFieldEnabled { get; set; }
		string TeamFieldReferenceName { get; set; }
		string TeamField { get; set; }
		bool IsExpedite { get; set; }
	}
}
