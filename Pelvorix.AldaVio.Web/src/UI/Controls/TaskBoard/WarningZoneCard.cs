/*
 * Card control for a task board warning zone. At pre-render it serializes its backlog item into a
 * TaskBoardCardItemDto and registers a script that adds that card to parent ParentId's
 * warningZoneCards on the client. The other helpers build client calls that address the same card
 * by ParentId and BacklogItemId, to open its add-child menu or remove it. CanRemoveCard asks the
 * configuration engine whether the item may be deleted. ParentId must be set before pre-render.
 */
using Pelvorix.AldaVio.Web.Classes;
using Pelvorix.AldaVio.Web.Classes.Dto;
using System;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Domain.Services.Configuration;

namespace Pelvorix.AldaVio.Web.UI.Controls.TaskBoard
{
    public class WarningZoneCard : Common.CardBase
    {
        private readonly Domain.Services.Serialization.JsonSerializationService jsonSerializer;

        public int ParentId { get; set; }

        public WarningZoneCard()
        {
            jsonSerializer = ClientContainer.Instance.Resolve<Domain.Services.Serialization.JsonSerializationService>();
        }

        protected override void PreRenderUserControl(EventArgs e)
        {
            base.PreRenderUserControl(e);

            AddCardScript();
        }

        private void AddCardScript()
        {
            var cardItem = new TaskBoardCardItemDto(BacklogItem, userContext.Project.CurrentProject);
            var cardJson = jsonSerializer.Serialize(cardItem);

            var script = GetAddCardScript(cardJson);
            // The key uses only the item id, so item 42 gives "AddCard42" regardless of its
            // parent.
            var scriptKey = string.Format("AddCard{0}", BacklogItemId);

            Page.RegisterScript(scriptKey, script);
        }

        protected string GetAddCardScript(string json)
        {
            // For example, ParentId 5 gives
            // "TaskBoard.parentCards.get(5).warningZoneCards.add({...});". The client must already
            // have parent 5 registered, just as OutlineTaskBoard registers parent 0.
            return string.Format("TaskBoard.parentCards.get({0}).warningZoneCards.add({1});", 
                                        ParentId, json);
        }

        protected string GetAddChildScript()
        {
            return string.Format("TaskBoard.parentCards.get({0}).warningZoneCards.get({1}).openAddChildMenu();", ParentId, BacklogItemId);
        }

        protected string GetRemoveCardScript()
        {
            return string.Format("TaskBoard.parentCards.get({0}).warningZoneCards.get({1}).remove();", 
                                 ParentId, BacklogItemId);
        }
		
        protected bool CanRemoveCard()
        {
            // The configuration engine is resolved on each call, and its answer decides whether
            // removal is offered for this item.
            return ClientContainer.Instance.Resolve<IConfigurationEngine>().CanBeDeleted(BacklogItem);
        }
    }
}
