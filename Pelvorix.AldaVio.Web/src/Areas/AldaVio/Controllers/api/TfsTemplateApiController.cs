/*
 * Lets the client see which DateTime fields a work item type has and add missing fields to its
 * template. GetDateFieldReferences lists the type's DateTime fields flagged as existing. It then
 * appends the two AldaVio date fields flagged as not existing when they are absent, so the client
 * can offer to add them. AddFieldToTemplate adds a field to a work item type through the project
 * repository and then clears the definition service cache. FieldDef is the shape used both for the
 * returned list and for the posted body.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Core.Tfs.Adapter;
using Pelvorix.AldaVio.Domain;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.api
{
    [OutputCache(CacheProfile = "NoCache")]
    [SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
    public class TfsTemplateApiController : ApiControllerBase
    {
        private readonly IWorkItemDefinitionService _workItemDefinitionService;
        private readonly IProjectConfigurationService _projectConfigurationService;
        private readonly IProjectRepository _projectRepository;

        public TfsTemplateApiController(IWorkItemDefinitionService workItemDefinitionService, IProjectConfigurationService projectConfigurationService, IProjectRepository projectRepository)
        {
            _workItemDefinitionService = workItemDefinitionService;
            _projectConfigurationService = projectConfigurationService;
            _projectRepository = projectRepository;

            // BoardType, inherited from ApiControllerBase, is set to the feature board.
            BoardType = BoardType.FeatureBoard;
        }

        [System.Web.Mvc.HttpGet]
        public ActionResult GetDateFieldReferences(string project, string workItemType)
        {
            var projectConfiguration = _projectConfigurationService.GetProjectConfiguration(project);

            var fieldDefinitions = _workItemDefinitionService.GetWorkItemFieldDefinitions(projectConfiguration.ProjectName, workItemType);

            // Only fields whose type is DateTime are kept, and each starts flagged as present in
            // the template.
            var refs = fieldDefinitions
                .Where(f => f.Type == Core.Tfs.Common.WorkItemFieldType.DateTime)
                .Select(f => new FieldDef
                {
                    RefName = f.ReferenceName,
                    ExistingInTemplate = true
                })
                .ToList();

            // If the template already has AldaVio.StartDate as a DateTime field, it stays flagged
            // true and only AldaVio.EndDate is appended, flagged false.
            AddField(refs, "AldaVio.StartDate");
            AddField(refs, "AldaVio.EndDate");

            return Json(new { fields = refs });
        }

        /// <summary>
        /// Appends fieldRef, flagged as not in the template, only when no entry already has that
        /// reference name. The comparison uses string inequality, so it is ordinal and
        /// case-sensitive.
        /// </summary>
        private static void AddField(List<FieldDef> refs, string fieldRef)
        {
            if (refs.All(f => f.RefName != fieldRef))
                refs.Add(new FieldDef
                {
                    RefName = fieldRef,
                    ExistingInTemplate = false
                });
        }

        [System.Web.Mvc.HttpPost]
        public ActionResult AddFieldToTemplate(string project, [FromBody] FieldDef fieldDef)
        {
            try
            {
                var projectConfiguration = _projectConfigurationService.GetProjectConfiguration(project);

                _projectRepository.GetProject(project).AddFieldToWorkItemType(fieldDef.WorkItemType, fieldDef.RefName, fieldDef.Name, fieldDef.FieldType);

                // The cache is cleared after the change so that a following GetDateFieldReferences
                // reads the updated definitions instead of cached ones.
                _workItemDefinitionService.ClearCache();

                return Json(fieldDef);
            }
            catch (System.Exception ex)
            {
                // Any exception gives a 400 response with a message naming the field and work item
                // type, plus the exception text.
                return Json(System.Net.HttpStatusCode.BadRequest, string.Format(Domain.Properties.Resources.UnableToAddField, fieldDef.RefName, fieldDef.WorkItemType), ex.Message);
            }
        }
    }

    /// <summary>
    /// Posted bodies use WorkItemType, RefName, Name and FieldType. The field listing fills only
    /// RefName and ExistingInTemplate.
    /// </summary>
    public class FieldDef
    {
        public string WorkItemType { get; set; }
        public string Name { get; set; }
        public string RefName { get; set; }
        public string FieldType { get; set; }
        public string Reportable { get; set; }
        public bool ExistingInTemplate { get; set; }
    }
}
