using System;
using System.Collections.Generic;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.Common
{
    /// <summary>
    /// Looks iterations up in one project and keeps each one found, so items of the same
    /// iteration ask the server once.
    /// </summary>
    public class IterationProvider : IIterationProvider
    {
        private readonly Guid projectGuid;
        private readonly IIterationDao iterationDao;
        private readonly Dictionary<int, Iteration> iterations = new Dictionary<int, Iteration>();

        public IterationProvider(Guid projectGuid, IIterationDao iterationDao)
        {
            this.projectGuid = projectGuid;
            this.iterationDao = iterationDao;
        }

        /// <summary>
        /// Null when the project has no iteration with the id.
        /// </summary>
        public Iteration Get(int iterationId)
        {
            Iteration iteration;
            if (!iterations.TryGetValue(iterationId, out iteration))
            {
                try
                {
                    iteration = iterationDao.GetIteration(projectGuid, iterationId);
                }
                catch (DeniedOrNotExistException)
                {
                    iteration = null;
                }
                iterations[iterationId] = iteration;
            }
            return iteration;
        }
    }
}
