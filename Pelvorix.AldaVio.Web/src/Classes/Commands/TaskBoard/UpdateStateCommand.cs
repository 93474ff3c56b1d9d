/*
 * Handles a task-board card being moved to another column. Execute splits the comma-separated
 * parameters into item id, column type and state, and looks up the item in the backlog-item cache.
 * It then sends the state change to the task board service. Finally it returns a JSON
 * ChangeColumnCallbackDto describing the card. The callback holds the card item, the formatted
 * value of each configured card section, a matching editable flag for each section, and the state
 * colour from the configuration engine. The item is fetched from the cache before UpdateState is
 * called, and that same object is used to build the callback.
 */
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Web.Classes.Dto;
using Pelvorix.AldaVio.Web.Classes.Services;
using Pelvorix.AldaVio.Web.UI.Pages;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Services.Serialization;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

namespace Pelvorix.AldaVio.Web.Classes.Commands.TaskBoard
{
    public class UpdateStateCommand : ITaskBoardCommand
    {
        private readonly ITaskBoardService taskBoardService;
        private readonly IUserContext userContext;
        private readonly IBacklogItemCacheService backlogItemCacheService;
        private readonly JsonSerializationService jsonSerializer;

        public UpdateStateCommand(ITaskBoardService taskBoardService, IBacklogItemCacheService backlogItemCacheService, JsonSerializationService jsonSerializer, IUserContext userContext)
        {
            this.taskBoardService = taskBoardService;
            this.userContext = userContext;
            this.backlogItemCacheService = backlogItemCacheService;
            this.jsonSerializer = jsonSerializer;
        }

        /// <summary>
        /// The parameters must hold at least three comma-separated parts. For example,
        /// "42,InProgress,Active" gives item 42, column type "InProgress" and state "Active".
        /// </summary>
        public string Execute(ITaskBoard taskBoard, string parameters)
        {
            int itemId = GetIdFromParameters(parameters);
            string columnType = GetColumnTypeFromParameters(parameters);
            string state = GetStateFromParameters(parameters);

            IBacklogItem backlogItem = GetBacklogItem(itemId);

            // Update TFS
            taskBoardService.UpdateState(itemId, state, columnType);

            // Get the column the item was dropped onto and send it back to the client
            return CreateCallBack(backlogItem);
        }
        
        /// <summary>
        /// Fields and Editables are built from the same card sections in the same order, so the
        /// client can pair the nth value with the nth editable flag.
        /// </summary>
        private string CreateCallBack(IBacklogItem backlogItem)
        {
            var templateConfiguration = userContext.Project.CurrentProject.AldaVioConfiguration;

            ChangeColumnCallbackDto callback = new ChangeColumnCallbackDto
            {
                Item = new TaskBoardCardItemDto(backlogItem, userContext.Project.CurrentProject),
                BacklogItemId = backlogItem.Id,
                Fields = GetConfiguredFields(backlogItem),
                Editables = GetEditableFields(backlogItem),
                StateColorName = ClientContainer.Instance.Resolve<IConfigurationEngine>().GetStateColor(backlogItem)
            };

            return jsonSerializer.Serialize(callback);
        }

        /// <summary>
        /// Both of the user's views show the task board's column cards.
        /// </summary>
        private IEnumerable<string> GetConfiguredFields(IBacklogItem backlogItem)
        {
            // The card layout is looked up by the item's backlog item type in the task board's
            // column-card configuration.
            var taskBoardConfiguration = userContext.Project.CurrentProject.AldaVioConfiguration.TaskBoard;
            var cardList = taskBoardConfiguration.ColumnCards;
            var card = cardList.GetCard(backlogItem.BacklogItemType);

            // One formatted string is produced for each card section, found by the section's
            // reference name in the item's field collection. The result is lazy and is evaluated
            // when the DTO is serialised.
            return card.Sections
                .Select(section => backlogItem.Fields[section.ReferenceName].FormatValue());
        }

        private IEnumerable<bool> GetEditableFields(IBacklogItem backlogItem)
        {
            var templateConfiguration = userContext.Project.CurrentProject.AldaVioConfiguration;
            var taskBoardConfiguration = templateConfiguration.TaskBoard;
            var cardList = taskBoardConfiguration.ColumnCards;
            var card = cardList.GetCard(backlogItem.BacklogItemType);
            var configurationEngine = ClientContainer.Instance.Resolve<IConfigurationEngine>();

            // A field counts as editable only if the work item allows it and the configuration allows
            // it too.
            return card.Sections.Select(section => configurationEngine.IsFieldEditable(backlogItem.Fields[section.ReferenceName]));
        }

        /// <summary>
        /// Reads from the cached current backlog items rather than from the server.
        /// </summary>
        private IBacklogItem GetBacklogItem(int backlogItemId)
        {
            return backlogItemCacheService.GetCurrentBacklogItems().GetById(backlogItemId);
        }

        private static int GetIdFromParameters(string parameters)
        {
            // int.Parse throws if the first part is not an integer.
            return int.Parse(parameters.Split(',')[0]);
        }

        /// <summary>
        /// Split throws IndexOutOfRangeException when there is no second part.
        /// </summary>
        private static string GetColumnTypeFromParameters(string parameters)
        {
            return parameters.Split(',')[1];
        }

        private static string GetStateFromParameters(string parameters)
        {
            // Only the text between the second and third commas is taken as the state. Anything
            // after a third comma is ignored.
            return parameters.Split(',')[2];
        }
    }
}
