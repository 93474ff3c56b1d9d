/*
 * Task board card control. Before render it fills its three literal sections from the task board
 * card template for the item's type. It then registers a script that serializes the item to JSON
 * and adds it to the client-side parent card identified by ParentId. Helpers used by the markup
 * build the child-menu and removal scripts, and report whether the item is blocked or can be
 * deleted.
 */
using System;
using System.Linq;
using System.Web.UI;
using Pelvorix.AldaVio.Domain.Services.Serialization;
using Pelvorix.AldaVio.Web.Classes;
using Pelvorix.AldaVio.Web.Classes.Dto;
using Pelvorix.AldaVio.Domain.Services.Configuration.CardItems;
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Domain.Services.Configuration;

namespace Pelvorix.AldaVio.Web.UI.Controls.TaskBoard
{
    public partial class Card : Common.CardBase
    {
        private readonly JsonSerializationService jsonSerializer;

        public Card()
        {
            jsonSerializer = ClientContainer.Instance.Resolve<JsonSerializationService>();
        }

        /// <summary>
        /// Id of the client-side parent card that holds this card. Every generated script embeds
        /// it, so it must be set before pre-render.
        /// </summary>
        public int ParentId { get; set; }

        private Pelvorix.AldaVio.Domain.Services.Configuration.VisibleWorkItemTypes VisibleWorkItemTypes
        {
            get { return userContext.Project.CurrentProject.AldaVioConfiguration.VisibleWorkItemTypes; }
        }

        protected override void PreRenderUserControl(EventArgs e)
        {
            base.PreRenderUserControl(e);
            // Sections are filled before the add-card script is registered.
            ApplyConfiguration();
            AddCardScript();
        }

        private void AddCardScript()
        {
            var cardItemDto = new TaskBoardCardItemDto(BacklogItem, userContext.Project.CurrentProject);
            string json = jsonSerializer.Serialize(cardItemDto);

            string script = GetAddCardScript(json);
            // The key includes the item id, so cards of different items get different keys, for
            // example AddCard42.
            string key = string.Format("AddCard{0}", BacklogItemId);

            Page.RegisterScript(key, script);
        }

        private string GetAddCardScript(string json)
        {
            // For example, ParentId 3 and json {"a":1} give
            // TaskBoard.parentCards.get(3).cards.add({"a":1});.
            return string.Format("TaskBoard.parentCards.get({0}).cards.add({1});",
                                 ParentId,
                                 json);
        }

        private void ApplyConfiguration()
        {
            // Sections are matched by position: index 0 is the main line and indexes 1 and 2 are
            // the footers.
            var sections = templateConfiguration.TaskBoard.ColumnCards.GetCard(BacklogItem.BacklogItemType).Sections;
            var backlogItem = BacklogItem;

            // ElementAtOrDefault yields null when the template defines fewer than three sections,
            // so a missing section reaches Display as null.
            mainLine.Display(backlogItem, sections.ElementAtOrDefault(0), templateConfiguration);
            footerLeft.Display(backlogItem, sections.ElementAtOrDefault(1), templateConfiguration);
            footerRight.Display(backlogItem, sections.ElementAtOrDefault(2), templateConfiguration);
        }

        protected string GetAddChildScript()
        {
            // Addresses the card by ParentId and then BacklogItemId, the same pair the add script
            // used.
            return string.Format("TaskBoard.parentCards.get({0}).cards.get({1}).openAddChildMenu();", 
                                  ParentId, 
                                  BacklogItemId);
        }

        protected string GetRemoveCardScript()
        {
            return string.Format("TaskBoard.parentCards.get({0}).cards.get({1}).remove();", 
                                  ParentId, 
                                  BacklogItemId);
        }

        protected bool IsBlocked()
        {
            // An item counts as blocked only when its visible type names a blocked field and the
            // item carries that field; otherwise this returns false.
            var visibleWorkItemType = VisibleWorkItemTypes.GetWorkItemType(BacklogItem.BacklogItemType.Name);
            
            if (ContainsBlockField(visibleWorkItemType))
            {
                // The item compares its blocked field with its blocked value, without regard to case.
                return BacklogItem.IsBlocked();
            }

            return false;
        }

		protected bool CanRemoveCard()
		{
			// The deletion rule belongs to the configuration engine, which is resolved on every
			// call.
			return ClientContainer.Instance.Resolve<IConfigurationEngine>().CanBeDeleted(BacklogItem);
		}

        private bool ContainsBlockField(VisibleWorkItemType visibleWorkItemType)
        {
            // A type with no configured blocked field is treated as not blockable.
            if (visibleWorkItemType.BlockedField == null)
                return false;

            return BacklogItem.Fields.ContainsKey(visibleWorkItemType.BlockedField);
        }
    }
}
