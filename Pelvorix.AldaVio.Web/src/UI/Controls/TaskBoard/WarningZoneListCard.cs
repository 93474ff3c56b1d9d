/*
 * Registers client script that puts a backlog item's card in a parent card's warning-zone list on
 * the task board. At pre-render the item is turned into a DTO, serialized to JSON and passed to a
 * script that is registered on the page. The other helpers build client calls on the same card, to
 * open its add-child menu or remove it, and a check asks the configuration engine whether the item
 * can be deleted. ParentId must be set before pre-render because every script embeds it.
 */
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Web.Classes.Dto;
using System;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.Serialization;
using Pelvorix.AldaVio.Web.Classes;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

namespace Pelvorix.AldaVio.Web.UI.Controls.TaskBoard
{
    public class WarningZoneListCard : Pelvorix.AldaVio.Web.UI.Controls.Common.CardBase
    {
        readonly JsonSerializationService jsonSerializer;

        public int ParentId
        {
            get;
            set;
        }

        public WarningZoneListCard()
        {
            this.jsonSerializer = ClientContainer.Instance.Resolve<JsonSerializationService>();
        }

        protected override void PreRenderUserControl(EventArgs e)
        {
            base.PreRenderUserControl(e);

            AddCardScript();
        }

        private void AddCardScript()
        {
            var card = new TaskBoardCardItemDto(BacklogItem, userContext.Project.CurrentProject);
            var json = jsonSerializer.Serialize(card);
            var script = GetAddCardScript(json);
            // The key is per item, so each card registers its own script; for example, item 42
            // gives "AddCard42".
            var scriptKey = string.Format("AddCard{0}", BacklogItemId);
            this.Page.RegisterScript(scriptKey, script);
        }

        protected string GetAddCardScript(string json)
        {
            // With ParentId 7, this yields "TaskBoard.parentCards.get(7).warningZoneCards.add("
            // followed by the JSON and ");".
            return string.Format("TaskBoard.parentCards.get({0}).warningZoneCards.add({1});", ParentId, json);
        }

        protected string GetAddChildScript()
        {
            return string.Format("TaskBoard.parentCards.get({0}).warningZoneCards.get({1}).openAddChildMenu();", ParentId, BacklogItemId);
        }

        protected string GetRemoveCardScript()
        {
            return string.Format("TaskBoard.parentCards.get({0}).warningZoneCards.get({1}).remove();", ParentId, BacklogItemId);
        }

        protected bool CanRemoveCard()
        {
            return ClientContainer.Instance.Resolve<IConfigurationEngine>().CanBeDeleted(BacklogItem);
        }
    }
}
