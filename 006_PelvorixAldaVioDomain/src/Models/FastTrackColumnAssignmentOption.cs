namespace Pelvorix.AldaVio.Domain.Models
{
	/// <summary>
	/// None leaves the fast-track column assignment as it is.
	/// </summary>
	public enum FastTrackColumnAssignmentOption
	{
		None,
		Assign,
		Unassign
	}
}
