/*
 * A clause with a settable string Value and a redeclared ToString.
 */
namespace Pelvorix.AldaVio.Domain.Daos.Wiql
{
	public interface ICloakedStateClause
	{
		string Value { get; set; }

		string ToString();
	}
}
