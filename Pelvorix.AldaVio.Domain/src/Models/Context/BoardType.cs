namespace Pelvorix.AldaVio.Domain.Models.Context
{
	/// <summary>
	/// The board a request is made for. Names that the pages of one board use stand for that board.
	/// </summary>
	public enum BoardType
	{
		PlanningBoard,
		TaskBoard,
		CustomBoards,
		Dashboard,
		EstimationBoard,
		Daily,
		ProductManagement,
		Admin,
		Other,
		ProductBacklog = PlanningBoard,
		Planning = PlanningBoard,
		Backlog = PlanningBoard,
		FastTrack = CustomBoards,
		Estimation = EstimationBoard,
		DailyBoard = Daily,
		Standup = Daily,
		Product = ProductManagement,
		Relationship = ProductManagement,
		Features = ProductManagement,
		FeatureBoard = ProductManagement,
		Settings = Admin,
		ProjectLevel = Other + 1,
		About,
		AnyBoard,
		Diagnostics,
		InvalidLicense,
		Survey
	}
}
