/*
 * Three states for a parent: None, Collapsed or Expanded; None is zero and so the default.
 */
namespace Pelvorix.AldaVio.Domain.Models.Context
{
	public enum ParentState
	{
		None,
		Collapsed,
		Expanded
	}
}
