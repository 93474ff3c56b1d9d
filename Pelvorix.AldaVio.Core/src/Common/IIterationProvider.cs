/*
 * Resolves one iteration from its numeric id alone, with no project argument.
 */
namespace Pelvorix.AldaVio.Core.Common
{
    using Tfs;

    public interface IIterationProvider
    {
        Iteration Get(int iterationId);
    }
}
