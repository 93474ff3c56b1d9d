namespace Pelvorix.AldaVio.Domain.Models.Context
{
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
		Other
	}
}
