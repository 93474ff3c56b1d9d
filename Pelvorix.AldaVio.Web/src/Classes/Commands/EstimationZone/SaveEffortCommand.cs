/*
 * Saves an effort value sent as JSON onto one backlog item. The input is deserialized, the item is
 * loaded by its id, the field that configuration names as the effort field is set, and the item is
 * saved.
 */
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.Serialization;
using Pelvorix.AldaVio.Web.UI.Pages;

namespace Pelvorix.AldaVio.Web.Classes.Commands.EstimationZone
{
    public class SaveEffortCommand : IEstimationZoneCommand
    {
        private readonly IBacklogItemRepository backlogItemRepository;
        private readonly IConfigurationEngine configurationEngine;

        public SaveEffortCommand(IBacklogItemRepository backlogItemRepository, IConfigurationEngine configurationEngine)
        {
            this.backlogItemRepository = backlogItemRepository;
            // The configuration engine reads the project that is current for the request.
            this.configurationEngine = configurationEngine;
        }

        public string Execute(IEstimationZone estimationZone, string parameters)
        {
            SaveEffortInput saveEffortInput = GetEffortInput(parameters);

            var card = this.backlogItemRepository.GetBacklogItem(saveEffortInput.WorkItemId);
            // An empty or missing effort clears the field by storing null rather than an empty
            // string.
            card.Fields[this.configurationEngine.GetEffortField()].Value = string.IsNullOrEmpty(saveEffortInput.Effort) ? null : saveEffortInput.Effort;
            backlogItemRepository.Save(card);
            // The caller gets nothing back beyond an empty string.
            return string.Empty;
        }

        private static SaveEffortInput GetEffortInput(string parameters)
        {
            return new JsonSerializationService().Deserialize<SaveEffortInput>(parameters);
        }
    }
}

/// <summary>
/// Shape of the JSON input, for example {"WorkItemId": 42, "Effort": "5"}. Effort stays text and is
/// stored as given.
/// </summary>
public class SaveEffortInput
{
    public int WorkItemId { get; set; }
    
    public string Effort { get; set; }
}
