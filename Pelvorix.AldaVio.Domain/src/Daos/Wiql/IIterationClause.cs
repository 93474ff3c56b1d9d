/*
 * Exposes an iteration clause only through a redeclared ToString, which any object.ToString
 * override satisfies.
 */
namespace Pelvorix.AldaVio.Domain.Daos.Wiql
{
	public interface IIterationClause
	{
		string ToString();
	}
}
