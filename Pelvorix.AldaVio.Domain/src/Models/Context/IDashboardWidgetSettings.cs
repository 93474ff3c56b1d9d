/*
 * Per-dashboard settings for each dashboard widget kind, each keyed by dashboard name. The kinds
 * are hour and story-point burndowns, the sunset graph with CCF and EVM variants, the budget
 * graph, the work item list, the sprint goal and the velocity chart. Most kinds store project,
 * team, an ignore-team-classification flag and iteration or area ids. Several project and team
 * getters take a second project or team name argument, while others take only the dashboard name.
 * Callers must match each signature exactly.
 */
namespace Pelvorix.AldaVio.Domain.Models.Context
{
	public interface IDashboardWidgetSettings
	{
		/// <summary>
		/// Setters here take the value first and the dashboard name second. The string pairs
		/// compile either way, so swapped arguments store under the wrong key.
		/// </summary>
		void SetHourBurndownProject(string value, string dashboardName);

		string GetHourBurndownProject(string dashboardName, string projectName);

		void SetHourBurndownTeam(string value, string dashboardName);

		string GetHourBurndownTeam(string dashboardName, string team);

		void SetHourBurndownIgnoreTeamClassification(bool value, string dashboardName);

		bool GetHourBurndownIgnoreTeamClassification(string dashboardName);

		void SetHourBurndownIterationId(int value, string dashboardName);

		int GetHourBurndownIterationId(string dashboardName);

		void SetHourBurndownAreaId(int value, string dashboardName);

		int GetHourBurndownAreaId(string dashboardName);

		/// <summary>
		/// The burndowns keep previous iteration and area ids next to the current ones.
		/// </summary>
		void SetHourBurndownPreviousIterationId(int value, string dashboardName);

		int GetHourBurndownPreviousIterationId(string dashboardName);

		void SetHourBurndownPreviousAreaId(int value, string dashboardName);

		int GetHourBurndownPreviousAreaId(string dashboardName);


		/// <summary>
		/// Story-point burndown members mirror the hour burndown set one for one.
		/// </summary>
		void SetStoryPointBurndownProject(string value, string dashboardName);

		string GetStoryPointBurndownProject(string dashboardName, string projectName);

		void SetStoryPointBurndownTeam(string value, string dashboardName);

		string GetStoryPointBurndownTeam(string dashboardName, string team);

		void SetStoryPointBurndownIgnoreTeamClassification(bool value, string dashboardName);

		bool GetStoryPointBurndownIgnoreTeamClassification(string dashboardName);

		void SetStoryPointBurndownIterationId(int value, string dashboardName);

		int GetStoryPointBurndownIterationId(string dashboardName);

		void SetStoryPointBurndownAreaId(int value, string dashboardName);

		int GetStoryPointBurndownAreaId(string dashboardName);

		void SetStoryPointBurndownPreviousIterationId(int value, string dashboardName);

		int GetStoryPointBurndownPreviousIterationId(string dashboardName);

		void SetStoryPointBurndownPreviousAreaId(int value, string dashboardName);

		int GetStoryPointBurndownPreviousAreaId(string dashboardName);


		/// <summary>
		/// The sunset graph stores a root iteration id rather than a plain iteration id.
		/// </summary>
		void SetSunsetGraphProject(string value, string dashboardName);

		string GetSunsetGraphProject(string dashboardName, string projectName);

		void SetSunsetGraphTeam(string value, string dashboardName);

		string GetSunsetGraphTeam(string dashboardName);

		void SetSunsetGraphIgnoreTeamClassification(bool value, string dashboardName);

		bool GetSunsetGraphIgnoreTeamClassification(string dashboardName);

		void SetSunsetGraphRootIterationId(int value, string dashboardName);

		int GetSunsetGraphRootIterationId(string dashboardName);

		void SetSunsetGraphAreaId(int value, string dashboardName);

		int GetSunsetGraphAreaId(string dashboardName);


		/// <summary>
		/// The CCF and EVM root iteration ids are declared here; their project, team and flag
		/// members come after the work item list set.
		/// </summary>
		void SetSunsetCCFRootIterationId(int value, string dashboardName);

		int GetSunsetCCFRootIterationId(string dashboardName);

		void SetSunsetEVMRootIterationId(int value, string dashboardName);

		int GetSunsetEVMRootIterationId(string dashboardName);


		/// <summary>
		/// The budget graph's iteration id is declared apart from its project, team and flag
		/// members further down.
		/// </summary>
		void SetBudgetGraphIterationId(int value, string dashboardName);

		int GetBudgetGraphIterationId(string dashboardName);


		void SetWorkItemListProject(string value, string dashboardName);

		string GetWorkItemListProject(string dashboardName, string projectName);

		void SetWorkItemListTeam(string value, string dashboardName);

		string GetWorkItemListTeam(string dashboardName);

		void SetWorkItemListIgnoreTeamClassification(bool value, string dashboardName);

		bool GetWorkItemListIgnoreTeamClassification(string dashboardName);

		void SetWorkItemListIterationId(int value, string dashboardName);

		int GetWorkItemListIterationId(string dashboardName);

		void SetWorkItemListAreaId(int value, string dashboardName);

		int GetWorkItemListAreaId(string dashboardName);

		void SetSunsetCCFProject(string value, string dashboardName);

		string GetSunsetCCFProject(string dashboardName, string projectName);

		void SetSunsetCCFTeam(string value, string dashboardName);

		string GetSunsetCCFTeam(string dashboardName, string team);

		void SetSunsetCCFIgnoreTeamClassification(bool value, string dashboardName);

		bool GetSunsetCCFIgnoreTeamClassification(string dashboardName);

		void SetSunsetEVMProject(string value, string dashboardName);

		string GetSunsetEVMProject(string dashboardName, string projectName);

		void SetSunsetEVMTeam(string value, string dashboardName);

		string GetSunsetEVMTeam(string dashboardName, string team);

		void SetSunsetEVMIgnoreTeamClassification(bool value, string dashboardName);

		bool GetSunsetEVMIgnoreTeamClassification(string dashboardName);

		void SetBudgetGraphProject(string value, string dashboardName);

		string GetBudgetGraphProject(string dashboardName, string projectName);

		void SetBudgetGraphTeam(string value, string dashboardName);

		string GetBudgetGraphTeam(string dashboardName, string team);

		void SetBudgetGraphIgnoreTeamClassification(bool value, string dashboardName);

		bool GetBudgetGraphIgnoreTeamClassification(string dashboardName);

		/// <summary>
		/// The sprint goal stores one iteration id and no area id.
		/// </summary>
		void SetSprintGoalProject(string value, string dashboardName);

		string GetSprintGoalProject(string dashboardName, string projectName);

		void SetSprintGoalTeam(string value, string dashboardName);

		string GetSprintGoalTeam(string dashboardName);

		void SetSprintGoalIgnoreTeamClassification(bool value, string dashboardName);

		bool GetSprintGoalIgnoreTeamClassification(string dashboardName);

		void SetSprintGoalIterationId(int value, string dashboardName);

		int GetSprintGoalIterationId(string dashboardName);
		
		/// <summary>
		/// Velocity chart setters reverse the order, taking the dashboard name first and the value
		/// second, unlike every setter above.
		/// </summary>
		void SetVelocityChartProject(string dashboardName, string value);

		string GetVelocityChartProject(string dashboardName, string projectName);

		void SetVelocityChartTeam(string dashboardName, string value);		

		string GetVelocityChartTeam(string dashboardName, string team);

		void SetVelocityChartIgnoreTeamClassification(string dashboardName, bool value);

		bool GetVelocityChartIgnoreTeamClassification(string dashboardName);

		void SetVelocityChartSelectedArea(string dashboardName, int value);

		int GetVelocityChartSelectedArea(string dashboardName);

		/// <summary>
		/// Selected iterations are read as a list of ints but written through one string.
		/// </summary>
		System.Collections.Generic.List<int> GetVelocityChartSelectedIterations(string dashboardName);

		void SetVelocityChartSelectedIterations(string dashboardName, string value);

		/// <summary>
		/// Clears the stored widget settings for one dashboard name.
		/// </summary>
		void Clear(string dashboardName);
	}
}
