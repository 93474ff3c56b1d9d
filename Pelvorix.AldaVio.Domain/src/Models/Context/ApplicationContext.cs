using System;
using System.Collections.Generic;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Framework.Server;
using Microsoft.TeamFoundation.ProcessConfiguration.Client;
using Microsoft.TeamFoundation.Server;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Services.Licensing;

namespace Pelvorix.AldaVio.Domain.Models.Context
{
    /// <summary>
    /// Session-backed state for one user; each property reads or writes the store through a fixed
    /// key.
    /// </summary>
    public class ApplicationContext : IApplicationContext
    {
        private const string WorkItemStoreSessionKey = "WorkItemStore";
        private const string TeamProjectCollectionSessionKey = "TfsConnection";
        private const string TfsWebContextSessionKey = "TfsWebContext";
        private const string TfsRequestContextSessionKey = "TfsRequestContext";
        private const string QueryContextSessionKey = "QueryContext";
        private const string TeamSettingsSessionKey = "TeamSettings";

        private readonly IContextStore store;

        public IProjectContext Project { get; private set; }

        public IFiltersContext Filters { get; private set; }

        public IViewContext View { get; private set; }

        public UserSettings UserSettings { get; private set; }

        public IDashboardSettings DashboardSettings { get; private set; }

        public TfsTeamProjectCollection TfsTeamProjectCollection
        {
            get { return this.GetObjectProperty<TfsTeamProjectCollection>(TeamProjectCollectionSessionKey); }
            set { SetProperty(TeamProjectCollectionSessionKey, value); }
        }

        public WorkItemStore WorkItemStore
        {
            get { return this.GetObjectProperty<WorkItemStore>(WorkItemStoreSessionKey); }
            set { SetProperty(WorkItemStoreSessionKey, value); }
        }

        public TfsWebContext TfsWebContext
        {
            get { return this.GetObjectProperty<TfsWebContext>(TfsWebContextSessionKey); }
            set { SetProperty(TfsWebContextSessionKey, value); }
        }

        public IVssRequestContext TfsRequestContext
        {
            get { return this.GetObjectProperty<IVssRequestContext>(TfsRequestContextSessionKey); }
            set { SetProperty(TfsRequestContextSessionKey, value); }
        }

        public ICommonStructureService4 CommonStructureService
        {
            get { return TfsTeamProjectCollection.GetService<ICommonStructureService4>(); }
        }

        /// <summary>
        /// The settings of the current project; without a current project they read the defaults.
        /// </summary>
        public ProjectSettings ProjectSettings
        {
            get { return new ProjectSettings(this, Project.CurrentProject == null ? Guid.Empty : Project.CurrentProject.Guid); }
        }

        public IWorkItemQueryContext QueryContext
        {
            get { return this.GetObjectProperty<IWorkItemQueryContext>(QueryContextSessionKey); }
            set { SetProperty(QueryContextSessionKey, value); }
        }

        /// <summary>
        /// Team settings read from the server during the session, by team id.
        /// </summary>
        public Dictionary<Guid, TeamSettings> TeamSettings
        {
            get { return GetPropertyOrDefault(TeamSettingsSessionKey, new Dictionary<Guid, TeamSettings>()); }
        }

        /// <summary>
        /// UserSettings is created before the contexts, which read the per-board selections from it.
        /// </summary>
        public ApplicationContext(IContextStore store, ITfsStorage tfsStorage)
        {
            this.store = store;
            UserSettings = new UserSettings(tfsStorage);
            DashboardSettings = new DashboardSettings(tfsStorage);
            Project = new ProjectContext(this);
            View = new ViewContext(this);
            Filters = new FiltersContext(this);
        }

        public bool IsExpired()
        {
            return store.IsExpired;
        }

        public void SetProperty(string key, object value)
        {
            store.SetProperty(key, value);
        }

        public T GetProperty<T>(string key)
        {
            return store.GetProperty<T>(key);
        }

        public T GetObjectProperty<T>(string key) where T : class
        {
            return store.GetObjectProperty<T>(key);
        }

        /// <summary>
        /// A stored value equal to emptyValue counts as unset; defaultValue is then saved and
        /// returned. For example, with emptyValue 0 and defaultValue 10, a missing entry becomes
        /// 10.
        /// </summary>
        public int GetIntProperty(string sessionKey, int defaultValue, int emptyValue)
        {
            var value = GetProperty<int>(sessionKey);
            if (value == emptyValue)
            {
                SetProperty(sessionKey, defaultValue);
                return defaultValue;
            }
            return value;
        }

        /// <summary>
        /// A missing or null stored value is replaced by defaultValue and saved, for value types
        /// too.
        /// </summary>
        public T GetPropertyOrDefault<T>(string sessionKey, T defaultValue)
        {
            if (GetObjectProperty<object>(sessionKey) == null)
            {
                SetProperty(sessionKey, defaultValue);
                return defaultValue;
            }
            return GetProperty<T>(sessionKey);
        }
    }
}
