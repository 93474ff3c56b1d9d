/*
 * Renders one card in the planning board list view. It nests a card set holding the card's
 * children, and it fills the main line and two custom columns from the sections configured for the
 * item's type. Duplicating, approving and selecting need the host page to be a planning board and
 * the view to allow writing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Pelvorix.AldaVio.Domain.Services.Configuration.CardItems;
using Pelvorix.AldaVio.Web.UI.Pages;
using System.Web.UI.HtmlControls;
using Pelvorix.AldaVio.Web.UI.Controls.Common;
using Pelvorix.AldaVio.Web.Classes.Presenters;

namespace Pelvorix.AldaVio.Web.UI.Controls.PlanningBoard
{
    public partial class PlanningBoardListCard : Common.CardBase
    {
        protected LiteralsSection mainLine;
        protected ClassificationLinkButton classificationLinkButton;
        protected LiteralsSection customColumn1;
        protected LiteralsSection customColumn2;
        protected PlaceHolder plhCardSet;

        public PlanningBoardCardDTO PlanningBoardCard { get; set; }
        
        protected override bool CanAddChild()
        {
            return IsPlanningBoard() && base.CanAddChild();
        }

        protected bool CanDuplicate()
        {
            return IsPlanningBoard() && this.userContext.View.CanWrite;
        }

        protected bool CanApprove()
        {
            return IsPlanningBoard() && this.userContext.View.CanWrite;
        }

        /// <summary>
        /// Unlike the other checks, this one ignores the host page and write access; it asks only
        /// the project's approval settings about this item.
        /// </summary>
        protected bool CanBeApproved()
        {
            return this.userContext.Project.CurrentProject.AldaVioConfiguration.Features.Approval.CanBeApproved(this.BacklogItem);
        }

        protected bool CanSelect()
        {
            return IsPlanningBoard() && this.userContext.View.CanWrite;
        }

        protected bool IsChild()
        {
            return PlanningBoardCard.BacklogItem.IsChild;
        }

        protected string ArrowPath
        {
            get
            {
                // Shows the expand arrow while this parent is collapsed and the collapse arrow
                // otherwise.
                if (this.userContext.View.PlanningBoardParentsView.IsParentCollapsed(this.BacklogItemId)) return "../../Resources/Images/arrow-expand.png";
                return "../../Resources/Images/arrow-collapse.png";
            }
        }

        protected override void PreRenderUserControl(EventArgs e)
        {
            base.PreRenderUserControl(e);
            BindChildren();
            ApplyConfiguration();
        }

        private void ApplyConfiguration()
        {
            // ElementAtOrDefault yields null when the card type has fewer than three sections, so
            // a column may receive a null section.
            List<Section> sections = this.templateConfiguration.PlanningBoard.ListCards.GetCard(BacklogItem.BacklogItemType).Sections;
            var backlogItem = BacklogItem;
            mainLine.Display(backlogItem, sections.ElementAtOrDefault(0), templateConfiguration);
            customColumn1.Display(backlogItem, sections.ElementAtOrDefault(1), templateConfiguration);
            customColumn2.Display(backlogItem, sections.ElementAtOrDefault(2), templateConfiguration);
        }

        private void BindChildren()
        {
            // The loaded control must be a ListCardSet or the cast throws. It gets this card's id
            // as its parent and this card's children as its cards.
            ListCardSet cardSet = (ListCardSet)this.Page.LoadControl("~/AldaVio/UI/Controls/PlanningBoard/CardSet.ascx");
            cardSet.ParentId = PlanningBoardCard.BacklogItem.Id;
            cardSet.PlanningBoardCards = PlanningBoardCard.Children;
            this.plhCardSet.Controls.Add(cardSet);
        }

        protected string GetRankableClass()
        {
            // The returned CSS class marks whether the item can be ranked.
            return PlanningBoardCard.BacklogItem.Rankable ? "rankable" : "notRankable";
        }

        protected bool HasChildren()
        {
            return PlanningBoardCard.Children.Count > 0;
        }

        private bool IsPlanningBoard()
        {
            // Planning board actions depend only on the type of the host page.
            return (this.Page is IPlanningBoard);
        }
    }
}
