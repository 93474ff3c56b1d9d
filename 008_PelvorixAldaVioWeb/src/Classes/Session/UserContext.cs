using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Settings;

namespace Pelvorix.AldaVio.Web.Classes.Session
{
    /// <summary>
    /// Session-backed state for one user; each property reads or writes the store through a fixed
    /// key.
    /// </summary>
    public class UserContext : IUserContext, Models.Context.IApplicationContext
    {
        private const string CurrentMonikerSessionKey = "CurrentMoniker";
        private const string WorkItemStoreSessionKey = "TfsConnection";
        /// <summary>
        /// This key has the same value as WorkItemStoreSessionKey, and both properties below use
        /// it, so setting one replaces the other.
        /// </summary>
        private const string TeamProjectCollectionSessionKey = "TfsConnection";

        private readonly IContextStore store;

        public Models.Context.IProjectContext Project { get; private set; }
        public Models.Context.IFiltersContext Filters { get; private set; }
        public Models.Context.IFavoritesContext Favorites { get; private set; }
        public IViewContext View { get; private set; }
        public UserSettings UserSettings { get; private set; }

        public TfsTeamProjectCollection TeamProjectCollection
        {
            get { return this.GetProperty<TfsTeamProjectCollection>(TeamProjectCollectionSessionKey); }
            set { SetProperty(TeamProjectCollectionSessionKey, value); }
        }

        public WorkItemStore WorkItemStore
        {
            get { return this.GetProperty<WorkItemStore>(TeamProjectCollectionSessionKey); }
            set { SetProperty(TeamProjectCollectionSessionKey, value); }
        }


        public Moniker CurrentMoniker
        {
            get { return this.GetProperty<Moniker>(CurrentMonikerSessionKey); }
            set { SetProperty(CurrentMonikerSessionKey, value); }
        }

        /// <summary>
        /// UserSettings is created before FavoritesContext, which takes it as an argument.
        /// </summary>
        public UserContext(IContextStore store, ISettingsService settingsService)
        {
            this.store = store;
            UserSettings = new UserSettings(this, settingsService);
            Project = new ProjectContext(this);
            Favorites = new FavoritesContext(UserSettings);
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


        public bool IsFavoriteArea(int areaId)
        {
            return !Favorites.ExcludedFavoriteAreas.Contains(areaId);
        }

        public bool IsFavoriteIteration(int iterationId)
        {
            return !Favorites.ExcludedFavoriteIterations.Contains(iterationId);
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
        /// A null stored value is replaced by defaultValue and saved; for value types the null
        /// check is never true, so the default is never applied.
        /// </summary>
        public T GetPropertyOrDefault<T>(string sessionKey, T defaultValue)
        {
            var value = GetProperty<T>(sessionKey);

            if (value == null)
            {
                SetProperty(sessionKey, defaultValue);
                return defaultValue;
            }

            return value;
        }
    }
}
