using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.ProductManagement.Configuration;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Services.Licensing;

namespace Pelvorix.AldaVio.Core.ProductBacklog.Templates
{
    /// <summary>
    /// Keeps a project's backlog item templates as one JSON project setting, and creates a
    /// template's items under a backlog item.
    /// </summary>
    public class BacklogItemTemplateRepository
    {
        /// <summary>
        /// All templates of a project are stored under this one key, so every save replaces the
        /// whole list.
        /// </summary>
        private const string TemplatesRegistryKey = "productbacklog/templates";

        private readonly ITfsStorage _storage;
        private readonly IProjectDao _projectDao;
        private readonly IWorkItemDao _workItemDao;
        private readonly IWorkItemDefinitionService _workItemDefinitionService;

        public BacklogItemTemplateRepository(ITfsStorage storage, IProjectDao projectDao, IWorkItemDao workItemDao, IWorkItemDefinitionService workItemDefinitionService)
        {
            _storage = storage;
            _projectDao = projectDao;
            _workItemDao = workItemDao;
            _workItemDefinitionService = workItemDefinitionService;
        }

        /// <summary>
        /// A project without saved templates gives an empty list.
        /// </summary>
        public IEnumerable<BacklogItemTemplate> Get(string project)
        {
            // A missing setting reads as null, which gives an empty list just as blank JSON does.
            var json = _storage.ReadProjectSetting<string>(GetProjectGuid(project), TemplatesRegistryKey, null);
            if (string.IsNullOrWhiteSpace(json)) return new List<BacklogItemTemplate>();

            // A null result from deserializing also gives an empty list.
            return JsonHelper.Deserialize<List<BacklogItemTemplate>>(json) ?? new List<BacklogItemTemplate>();
        }

        /// <summary>
        /// Replaces all templates of the project; nothing is stored when a template is invalid.
        /// </summary>
        public SaveResult Save(string project, List<BacklogItemTemplate> templates)
        {
            // Saving null stores an empty list, which removes all templates of the project.
            templates = templates ?? new List<BacklogItemTemplate>();
            var projectGuid = GetProjectGuid(project);
            // Validation runs before any write and stops at the first invalid template.
            var validation = Validate(templates, GetWorkItemTypes(projectGuid));
            if (!validation.IsValid)
            {
                return new SaveResult { Success = false, Message = validation.Message };
            }

            try
            {
                _storage.WriteProjectSetting(projectGuid, TemplatesRegistryKey, JsonHelper.Serialize(templates));
            }
            catch (Exception)
            {
                // Any storage failure becomes a failed result, and the exception's message is not
                // passed on.
                return new SaveResult { Success = false, Message = Resources.ProductBacklogTemplatesCouldNotBeSaved };
            }

            return new SaveResult { Success = true, Message = Resources.ProductBacklogTemplatesHasBeenSaved };
        }

        /// <summary>
        /// Creates the template's items under parentId, each item's children under the item, all
        /// in the parent's area and iteration. An item that fails is reported in the message and
        /// its children are skipped; the others are still created.
        /// </summary>
        public AddFromTemplateResult AddFromTemplate(string project, int parentId, string templateName)
        {
            var result = new AddFromTemplateResult { ParentId = parentId, CreatedItemIds = new List<int>(), Message = string.Empty };
            // Names match exactly and case-sensitively; with duplicate names only the first
            // template is applied.
            var template = Get(project).FirstOrDefault(x => x.Name == templateName);
            if (template == null || template.Items == null || !template.Items.Any())
            {
                result.Message = Resources.WorkItemMustExistInTemplate;
                return result;
            }

            // The parent is read once, and its area and iteration are given to items on every
            // level.
            var parent = _workItemDao.Get(parentId);
            // Types are checked against the project as it is now, not as when the template was
            // saved.
            var workItemTypes = GetWorkItemTypes(GetProjectGuid(project));
            var messages = new List<string>();
            Create(project, template.Items, parentId, parent, workItemTypes, result.CreatedItemIds, messages);

            result.NumberOfCreatedItems = result.CreatedItemIds.Count;
            // Messages are joined with spaces, so the message is empty when every item was
            // created.
            result.Message = string.Join(" ", messages);
            return result;
        }

        private void Create(string project, IEnumerable<BacklogItemTemplateItem> items, int parentId, IWorkItem parent,
            ICollection<string> workItemTypes, List<int> createdItemIds, List<string> messages)
        {
            foreach (var item in items)
            {
                // An item of an unknown type is skipped together with all its children.
                if (!workItemTypes.Contains(item.WorkItemType))
                {
                    messages.Add(Resources.ProductBacklogApplyTemplateNotFound.Replace("$workitemname$", item.WorkItemType));
                    continue;
                }

                try
                {
                    var command = new CreateWorkItemCommand { Project = project, Type = item.WorkItemType, Title = item.Title, ParentId = parentId };
                    // Nested items also take the top parent's area and iteration, since parent is
                    // passed down unchanged.
                    command.Set("System.AreaPath", parent.Area);
                    command.Set("System.IterationPath", parent.Iteration);
                    var created = _workItemDao.CreateWorkItem(command);
                    // The id is added before the children are created, so the ids are in
                    // depth-first creation order.
                    createdItemIds.Add(created.Id);
                    Create(project, item.Children ?? new List<BacklogItemTemplateItem>(), created.Id, parent, workItemTypes, createdItemIds, messages);
                }
                catch (Exception e)
                {
                    messages.Add(Resources.ProductBacklogApplyTemplateWorkItemError
                        .Replace("$workitemName$", item.Title)
                        .Replace("$errormessage$", e.Message));
                }
            }
        }

        /// <summary>
        /// Every template needs a name and at least one item; every item needs a title and a work
        /// item type of the project.
        /// </summary>
        private static ValidationResult Validate(IEnumerable<BacklogItemTemplate> templates, ICollection<string> workItemTypes)
        {
            foreach (var template in templates)
            {
                if (string.IsNullOrWhiteSpace(template.Name))
                {
                    return new ValidationResult { IsValid = false, Message = Resources.ProductBacklogTemplatesValidattionNoName };
                }

                // Nested items are checked too. A template whose Items is null flattens to nothing
                // and fails the empty check.
                var items = Flatten(template.Items).ToList();
                if (!items.Any() || items.Any(x => string.IsNullOrWhiteSpace(x.Title) || string.IsNullOrWhiteSpace(x.WorkItemType)))
                {
                    return new ValidationResult { IsValid = false, Message = Resources.ProductBacklogTemplatesValidattionEmtpy.Replace("$$", template.Name) };
                }

                // Type names must match exactly, since List<string>.Contains compares ordinally.
                var unknownType = items.FirstOrDefault(x => !workItemTypes.Contains(x.WorkItemType));
                if (unknownType != null)
                {
                    return new ValidationResult { IsValid = false, Message = Resources.ProductBacklogTemplatesValidattionInvalidItems.Replace("$$", unknownType.WorkItemType) };
                }
            }

            return new ValidationResult { IsValid = true, Message = string.Empty };
        }

        private static IEnumerable<BacklogItemTemplateItem> Flatten(IEnumerable<BacklogItemTemplateItem> items)
        {
            // Null children count as none. The result lists each item before its children.
            return (items ?? new List<BacklogItemTemplateItem>())
                .SelectMany(x => new[] { x }.Concat(Flatten(x.Children)));
        }

        private ICollection<string> GetWorkItemTypes(Guid projectGuid)
        {
            return _workItemDefinitionService.GetTypeDefinitions(projectGuid).Select(x => x.Name).ToList();
        }

        private Guid GetProjectGuid(string project)
        {
            return new Guid(_projectDao.GetProject(project).Guid);
        }
    }
}
