/*
 * Lists comparison operators: equality, inequality, four orderings, and Under.
 */
namespace Pelvorix.AldaVio.Core.Tfs
{
    public enum Operator
    {
        Equal,
        NotEqual,
        GreaterThan,
        LowerThan,
        GreaterOrEqual,
        LowerOrEqual,
        Under
    }
}
