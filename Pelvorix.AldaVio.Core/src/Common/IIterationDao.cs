/*
 * Declares lookups of project iterations: one by numeric id or by path, all iterations of a
 * project, and those of one team, with a flag for hidden iterations.
 */
namespace Pelvorix.AldaVio.Core.Common
{
    using System;
    using System.Collections.Generic;
    using Tfs;
    public interface IIterationDao
    {
        Iteration GetIteration(Guid projectGuid, int iterationId);
        Iteration GetIteration(Guid projectGuid, string iterationPath);
        IEnumerable<Iteration> GetAllIterations(Guid projectGuid);
        IEnumerable<Iteration> GetTeamIterations(string projectName, Guid teamId, bool showHiddenIterations);
        /// <summary>
        /// The two team overloads differ only in naming the project by name or by Guid.
        /// </summary>
        IEnumerable<Iteration> GetTeamIterations(Guid projectGuid, Guid teamId, bool showHiddenIterations);
        IEnumerable<Iteration> GetTeamIterationRestrictionsUnder(string iterationPath, string projectName, Guid teamId, bool showHiddenIterations);
    }
}
