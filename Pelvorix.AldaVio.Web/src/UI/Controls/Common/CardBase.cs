namespace Pelvorix.AldaVio.Web.UI.Controls.Common
{
    using System;
    using System.Web.UI;
    using Pelvorix.AldaVio.Domain.Models;
    using Pelvorix.AldaVio.Domain.Services;
    using Pelvorix.AldaVio.Domain.Services.Configuration;
    using Pelvorix.AldaVio.Domain.Services.Configuration.CardItems;
    using Pelvorix.AldaVio.Web.Classes;
    using Pelvorix.AldaVio.Web.UI.Pages;
    using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

    /// <summary>
    /// Represents the base for a backlog card
    /// </summary>
    public class CardBase : AldaVioControl
    {
        /// <summary>
        /// Class names applied to a card depending on whether the user can write.
        /// </summary>
        private const string MoveableClass = "moveable";
        private const string UnmoveableClass = "unmoveable";
        /// <summary>
        /// The backlog item cache service
        /// </summary>
        private readonly IBacklogItemCacheService backlogItemCacheService;

        /// <summary>
        /// The backlog item
        /// </summary>
        private IBacklogItem backlogItem;
        
        protected readonly AldaVioConfiguration templateConfiguration;        

        /// <summary>
        /// Gets the backlog item.
        /// </summary>
        /// <value>The backlog item.</value>
        public IBacklogItem BacklogItem
        {
            get
            {
                // Loaded once from the cache by the id kept in view state and then reused; this is
                // null if the id is not in the current items.
                return this.backlogItem = this.backlogItem ?? backlogItemCacheService.GetCurrentBacklogItems().GetById(this.BacklogItemId);
            }

            set
            {
                this.backlogItem = value;
                // The id is kept in view state so the item can be found again after a postback.
                this.BacklogItemId = value.Id;
            }
        }

        /// <summary>
        /// Gets the icon path.
        /// </summary>
        /// <value>The icon path.</value>
        public string IconPath
        {
            get
            {
                return this.ImagesPath + WebAccessUtilities.GetWorkItemTypeIconPath(
                    this.BacklogItem.BacklogItemType.Name,
                    CurrentProject);
            }
        }

        /// <summary>
        /// Gets or sets the backlog item id.
        /// </summary>
        /// <value>The backlog item id.</value>
        protected int BacklogItemId
        {
            get
            {
                // When no id has been stored this returns 0, because Convert.ToInt32 turns null
                // into 0.
                return Convert.ToInt32(this.ViewState["BacklogItemId"]);
            }

            set
            {
                this.ViewState["BacklogItemId"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the color.
        /// </summary>
        /// <value>The name of the color.</value>
        protected string ColorName
        {
            get
            {
                if (this.ViewState["ColorName"] != null)
                {
                    return this.ViewState["ColorName"].ToString();
                }

                // With no color stored, this falls back to the default color of a new card style.
                return new CardStyle().Color;
            }

            set
            {
                this.ViewState["ColorName"] = value;
            }
        }

        /// <summary>
        /// Gets the name of the color.
        /// </summary>
        /// <value>The name of the color.</value>
        protected string StateColorName
        {
            get
            {
                // Throws if the item's type or its state is missing from the state configuration.
                return ClientContainer.Instance.Resolve<IConfigurationEngine>().GetStateColor(BacklogItem);
            }
        }

        protected string MoveableStyle
        {
            get
            {
                return this.userContext.View.CanWrite ? MoveableClass : UnmoveableClass;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CardBase"/> class.
        /// </summary>
        public CardBase()
        {
            backlogItemCacheService = ClientContainer.Instance.Resolve<IBacklogItemCacheService>();
            // Read in the constructor, so the project context must already be set when the control
            // is created.
            this.templateConfiguration = this.userContext.Project.CurrentProject.AldaVioConfiguration;
        }

        /// <summary>
        /// Pre-renders the user control.
        /// </summary>
        /// <param name="e">The e.</param>
        protected override void PreRenderUserControl(EventArgs e)
        {
            base.PreRenderUserControl(e);
            // The card style color is stored in view state for this render.
            CardStyle style = this.templateConfiguration.CardStyles.GetCardStyle(BacklogItem.BacklogItemType.Name);
            ColorName = style.Color;            
        }

        /// <summary>
        /// Determines whether this instance [can add child].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can add child]; otherwise, <c>false</c>.
        /// </returns>
        protected virtual bool CanAddChild()
        {
            
            // Check the guard
            if (!this.userContext.View.CanWrite)
            {
                // Users who cannot write may never add children, whatever the type allows.
                return false;
            }

            // Does the work item type forbid links?
            if (this.templateConfiguration.VisibleWorkItemTypes.GetWorkItemType(this.BacklogItem.BacklogItemType.Name).NoLinksAllowed)
            {
                return false;
            }

            return true;
        }
    }
}
