namespace Pelvorix.AldaVio.Web.UI.Controls.TaskBoard
{
    using System;
    using System.Linq;

    using Pelvorix.AldaVio.Domain.Extensions;
    using Pelvorix.AldaVio.Domain.Models;
    using Pelvorix.AldaVio.Domain.Services;
    using Pelvorix.AldaVio.Domain.Services.Configuration;
    using Pelvorix.AldaVio.Domain.Services.Configuration.CardItems;
    using Pelvorix.AldaVio.Domain.Services.Serialization;
    using Pelvorix.AldaVio.Domain.Settings;
    using Pelvorix.AldaVio.Web.Classes;
    using Pelvorix.AldaVio.Web.Classes.Services;
    using Pelvorix.AldaVio.Web.Classes.Session;
    using Pelvorix.AldaVio.Web.UI.Controls.Common;
    using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

    /// <summary>
    /// Represents a task board Parent Card
    /// </summary>
    public class ParentCard : CardBase
    {
        /// <summary>
        /// The main line section
        /// </summary>
        protected LiteralsSection mainLine;

        /// <summary>
        /// The first custom column section
        /// </summary>
        protected LiteralsSection customColumn1;

        /// <summary>
        /// The second custom column section
        /// </summary>
        protected LiteralsSection customColumn2;

        /// <summary>
        /// The task board control
        /// </summary>
        protected TaskBoardControl ctrTaskBoardControl;

        /// <summary>
        /// The jsonSerializer serializer
        /// </summary>
        private readonly JsonSerializationService jsonSerializer;

        /// <summary>
        /// Gets the arrow path.
        /// </summary>
        protected string ArrowPath
        {
            get
            {
                // The collapsed state is looked up by the item id kept in view state.
                if (userContext.View.TaskBoardParentsView.IsParentCollapsed(this.BacklogItemId))
                {
                    return "../../Resources/Images/arrow-expand.png";
                }

                return "../../Resources/Images/arrow-collapse.png";
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParentCard"/> class.
        /// </summary>
        public ParentCard()
        {
            jsonSerializer = ClientContainer.Instance.Resolve<JsonSerializationService>();
        }

        /// <summary>
        /// Overrides the PreRenderUserControl method.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void PreRenderUserControl(EventArgs e)
        {
            base.PreRenderUserControl(e);
            this.AddParentCardScript();
            this.ApplyConfiguration();
        }

        /// <summary>
        /// Adds the parent card script.
        /// </summary>
        private void AddParentCardScript()
        {
            // Json to manage state in the client-side
            var parentItemDto = new Classes.Dto.TaskBoardParentItemDto(BacklogItem, this.userContext.Project.CurrentProject);
            // The item is sent to the browser as JSON so the client script can track the card's
            // state.
            var json = jsonSerializer.Serialize(parentItemDto);

            // Script
            var script = string.Format("TaskBoard.parentCards.add({0});", json);

            // Register card for the client-side
            string key = string.Format("AddParentCard{0}", BacklogItemId);
            // The key holds the item id, so each card registers its own script once per page.
            Page.RegisterScript(key, script);
        }

        private void ApplyConfiguration()
        {
            // The card may define fewer than three sections; missing ones come back null and clear
            // that area.
            var sections = templateConfiguration.TaskBoard.ColumnCards.GetCard(BacklogItem.BacklogItemType).Sections;
            var backlogItem = BacklogItem;

            this.mainLine.Display(backlogItem, sections.ElementAtOrDefault(0), templateConfiguration);
            this.customColumn1.Display(backlogItem, sections.ElementAtOrDefault(1), templateConfiguration);
            this.customColumn2.Display(backlogItem, sections.ElementAtOrDefault(2), templateConfiguration);
        }

        /// <summary>
        /// Determines whether this instance can change state.
        /// </summary>
        /// <param name="backlogItem">The backlog item.</param>
        /// <returns>Whether or not the state can be changed</returns>
        protected bool CanChangeState(IBacklogItem backlogItem)
        {
            // A state change needs at least one allowed state other than the current one, and
            // write rights.
            return backlogItem.AllowedStates.Count(s => s != backlogItem.State) > 0 &&
                   userContext.View.CanWrite;
        }

        /// <summary>
        /// Gets the remove card script.
        /// </summary>
        protected string GetRemoveCardScript()
        {
            // The item id is written into the script as a number.
            return string.Format("TaskBoard.parentCards.get({0}).remove();", this.BacklogItemId);
        }

        /// <summary>
        /// Determines whether this instance [can remove card].
        /// </summary>
        /// <returns>Whether the card can be removed from the task board</returns>
        protected bool CanRemoveCard()
        {
            return ClientContainer.Instance.Resolve<IConfigurationEngine>().CanBeDeleted(BacklogItem);
        }
    }
}
