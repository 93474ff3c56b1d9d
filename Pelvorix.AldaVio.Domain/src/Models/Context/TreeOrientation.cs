/*
 * Four tree orientations; Top is zero and so the default value.
 */
namespace Pelvorix.AldaVio.Domain.Models.Context
{
	public enum TreeOrientation
	{
		Top,
		Bottom,
		Left,
		Right
	}
}
