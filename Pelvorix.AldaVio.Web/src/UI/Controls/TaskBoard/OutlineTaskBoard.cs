/*
 * Task board control that binds the hosting TaskBoard page's ParentItems to a repeater on the
 * first request. On every request it registers a client script that adds a parent card with id 0.
 * The same id 0 is used to read the collapsed state that chooses the arrow image and IsExpanded,
 * so a single TaskBoardParentsView entry drives all three. Bind is public, while RenderUserControl
 * calls it only when the request is not a postback.
 */
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Web.Classes;
using Pelvorix.AldaVio.Web.Classes.Commands;
using Pelvorix.AldaVio.Web.Classes.Dto;
using Pelvorix.AldaVio.Web.UI.Pages;
using System;
using System.Web.UI.WebControls;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Services = Pelvorix.AldaVio.Domain.Services;

namespace Pelvorix.AldaVio.Web.UI.Controls.TaskBoard
{
    public class OutlineTaskBoard : AldaVioControl
    {
        protected Repeater rptTaskBoard;
        protected TaskBoardControl ctrTaskBoardControlOrphan;

        /// <summary>
        /// Resolved in the constructor, so the container must be ready whenever this control is
        /// created.
        /// </summary>
        private readonly Services.Serialization.JsonSerializationService jsonSerializer;

        protected string ArrowPath
        {
            get
            {
                // The arrow shows "expand" while parent 0 is collapsed and "collapse" while it is
                // open.
                if (userContext.View.TaskBoardParentsView.IsParentCollapsed(0))
                {
                    return "../../Resources/Images/arrow-expand.png";
                }

                return "../../Resources/Images/arrow-collapse.png";
            }
        }

        public OutlineTaskBoard()
        {
            jsonSerializer = ClientContainer.Instance.Resolve<Services.Serialization.JsonSerializationService>();
        }

        protected override void RenderUserControl()
        {
            base.RenderUserControl();

            if (Page.IsPostBack)
            {
                return;
            }

            Bind();
        }

        protected override void PreRenderUserControl(EventArgs e)
        {
            base.PreRenderUserControl(e);

            // Registered at pre-render on every request, including postbacks, unlike the data
            // binding.
            AddOtherWorkItemScript();
        }

        public void Bind()
        {
            // The cast requires this control to sit on a UI.Pages.TaskBoard page. On any other
            // page it throws an InvalidCastException.
            rptTaskBoard.DataSource = ((UI.Pages.TaskBoard)this.Page).ParentItems;
            rptTaskBoard.DataBind();
        }

        protected bool IsExpanded()
        {
            return !userContext.View.TaskBoardParentsView.IsParentCollapsed(0);
        }

        private void AddOtherWorkItemScript()
        {
            var parentItemDto = new TaskBoardParentItemDto(0);

            var parentCardJson = jsonSerializer.Serialize(parentItemDto);

            var script = string.Format("TaskBoard.parentCards.add({0});",
                                       parentCardJson);

            // Produces the key "AddParentCard0".
            var scriptKey = string.Format("AddParentCard{0}", 0);

            Page.RegisterScript(scriptKey, script);
        }
    }
}
