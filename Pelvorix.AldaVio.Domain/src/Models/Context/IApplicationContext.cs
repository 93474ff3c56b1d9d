/*
 * Gathers everything a request works with: project, filter and view state, user, project, team and
 * dashboard settings, and query counters. It also holds TFS client objects, the web access context
 * and the server request context. A key-value property bag with typed getters and an expiry check
 * sits beside these.
 */
namespace Pelvorix.AldaVio.Domain.Models.Context
{
	using System;
	using System.Collections.Generic;
	using Microsoft.TeamFoundation.Client;
	using Microsoft.TeamFoundation.Framework.Server;
	using Microsoft.TeamFoundation.ProcessConfiguration.Client;
	using Microsoft.TeamFoundation.Server;
	using Microsoft.TeamFoundation.Server.WebAccess;
	using Microsoft.TeamFoundation.WorkItemTracking.Client;

	public interface IApplicationContext
	{
		IProjectContext Project { get; }

		IFiltersContext Filters { get; }

		WorkItemStore WorkItemStore { get; set; }

		TfsTeamProjectCollection TfsTeamProjectCollection { get; set; }

		TfsWebContext TfsWebContext { get; set; }

		IVssRequestContext TfsRequestContext { get; set; }

		ICommonStructureService4 CommonStructureService { get; }

		IViewContext View { get; }

		UserSettings UserSettings { get; }

		ProjectSettings ProjectSettings { get; }

		IDashboardSettings DashboardSettings { get; }

		IWorkItemQueryContext QueryContext { get; set; }

		Dictionary<Guid, TeamSettings> TeamSettings { get; }

		bool IsExpired();

		void SetProperty(string key, object value);

		T GetProperty<T>(string key);

		T GetObjectProperty<T>(string key) where T : class;

        T GetPropertyOrDefault<T>(string sessionKey, T defaultValue);

        /// <summary>
        /// Takes separate default and empty values, so callers can tell a missing key apart from an
        /// empty stored value.
        /// </summary>
        int GetIntProperty(string sessionKey, int defaultValue, int emptyValue);
    }
}
