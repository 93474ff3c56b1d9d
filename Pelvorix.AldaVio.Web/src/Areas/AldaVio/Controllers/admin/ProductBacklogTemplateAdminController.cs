/*
 * Exposes admin endpoints that read and save the backlog item templates stored per project through
 * the template repository, exchanging them with the client as JSON. Reading wraps the stored list
 * in a result object, while saving deserializes the posted array and returns the repository's own
 * save result.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Newtonsoft.Json;
using Pelvorix.AldaVio.Core.ProductBacklog.Templates;
using Pelvorix.AldaVio.Core.ProductManagement;
using Pelvorix.AldaVio.Core.ProductManagement.Configuration;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.api;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.BacklogItemTemplate;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.admin
{
    [SupportedRouteArea("Admin", NavigationContextLevels.Project | NavigationContextLevels.Team)]
    [OutputCache(CacheProfile = "NoCache")]
    public class ProductBacklogTemplateAdminController : ApiControllerBase
    {
        private readonly BacklogItemTemplateRepository _backlogItemTemplateRepository;

        public ProductBacklogTemplateAdminController(BacklogItemTemplateRepository backlogItemTemplateRepository)
        {
            _backlogItemTemplateRepository = backlogItemTemplateRepository;
        }

        [HttpGet]
        public ActionResult GetTemplates(string project)
        {
            // A null from the repository becomes an empty list, so the client always receives a
            // wrapped collection rather than null.
            IEnumerable<BacklogItemTemplate> templates = _backlogItemTemplateRepository.Get(project) ?? new List<BacklogItemTemplate>();
            return Json(new AdminGetTemplatesAjaxResult<IEnumerable<BacklogItemTemplate>>(templates));
        }

        [HttpPost]
        public ActionResult SaveTemplates(string project, string templates)
        {
            // The templates arrive as one JSON array string, and the deserialized list goes to the
            // repository as is, with its save result returned unwrapped.
            List<BacklogItemTemplate> deserializeTemplates = JsonConvert.DeserializeObject<List<BacklogItemTemplate>>(templates);
            SaveResult saveResult = _backlogItemTemplateRepository.Save(project, deserializeTemplates);
            return Json(saveResult);
        }
    }
}
