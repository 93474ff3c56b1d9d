namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.EstimationBoard
{
	/// <summary>
	/// One backlog item on the estimation board, with its effort.
	/// </summary>
	public class CardViewModel
	{
		public int Id { get; set; }
		public string Title { get; set; }
		public string Color { get; set; }
		public double Effort { get; set; }
		public string Description { get; set; }
	}
}
