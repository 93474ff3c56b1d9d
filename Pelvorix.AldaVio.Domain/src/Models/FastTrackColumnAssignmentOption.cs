namespace Pelvorix.AldaVio.Domain.Models
{
	/// <summary>
	/// Donotchange leaves the fast-track column assignment as it is.
	/// </summary>
	public enum FastTrackColumnAssignmentOption
	{
		Donotchange,
		Assign,
		Unassign
	}
}
