/*
 * Exposes an area clause only through a redeclared ToString, which any ordinary object.ToString
 * override satisfies.
 */
namespace Pelvorix.AldaVio.Domain.Daos.Wiql
{
	public interface IAreaClause
	{
		string ToString();
	}
}
