/*
 * Project data access: projects by Guid, by name or all, plus their iterations, areas and team
 * restrictions; team queries take a flag to include hidden nodes.
 */
namespace Pelvorix.AldaVio.Core.Tfs
{
    using System;
    using System.Collections.Generic;

    public interface IProjectDao
    {
        Project GetProject(Guid projectGuid);
        Project GetProject(string projectName);
        IEnumerable<Project> GetAllProjects();


        IEnumerable<Iteration> GetAllIterations(Guid projectGuid);
        /// <summary>
        /// The team overloads that take a project name default the hidden flag to false, while
        /// those taking a Guid require it.
        /// </summary>
        IEnumerable<Iteration> GetTeamIterations(string projectName, Guid teamId, bool showHiddenIterations = false);
        IEnumerable<Iteration> GetTeamIterations(Guid projectGuid, Guid teamId, bool showHiddenIterations);
        Iteration GetIteration(Guid projectGuid, int iterationId);
        Iteration GetIteration(Guid projectGuid, string iterationPath);


        Area GetArea(Guid projectGuid, int areaId);
        Area GetArea(Guid projectGuid, string areaPath);
        
        IEnumerable<Area> GetAllAreas(Guid projectGuid);

        IEnumerable<Area> GetTeamAreas(Guid projectGuid, Guid teamId, bool showHiddenAreas);
        IEnumerable<Area> GetTeamAreas(string projectName, Guid teamId, bool showHiddenAreas = false);
        
        
        /// <summary>
        /// Takes an optional team Guid and defaults hidden iterations to false.
        /// </summary>
        TeamRestriction GetTeamRestrictions(string projectName, Guid? teamId, bool showHiddenIterations = false);
    }
}
