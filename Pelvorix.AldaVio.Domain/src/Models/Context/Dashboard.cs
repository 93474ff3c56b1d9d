namespace Pelvorix.AldaVio.Domain.Models.Context {
	public class Dashboard : IDashboard {
        public const string MyDashboard = "my";

        public const string TeamDashboard = "team";

		private readonly IApplicationContext applicationContext;

		public Dashboard(IApplicationContext applicationContext) {
			this.applicationContext = applicationContext;
		}

		/// <summary>
		/// Any context other than Personal maps to the team dashboard, which matches DashboardSettings
		/// writing to the team store for every name but "my".
		/// </summary>
		public string DashboardName() {
			return (applicationContext.View.DashboardContext == DashboardContext.Personal) ? MyDashboard : TeamDashboard;
		}
	}
}
