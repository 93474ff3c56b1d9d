/*
 * Draws one area entry in the planning board's side panel. Setting Area copies its id into
 * ViewState, so the id is still there on postbacks where Area is not set again. Selected and
 * IsProjectBox compare that id with the user's current area and the project's root area. Before
 * rendering, a startup script adds the area to the client-side list, draggable unless it is the
 * root.
 */
using System;
using Pelvorix.AldaVio.Domain.Models;
using System.Web.UI;

namespace Pelvorix.AldaVio.Web.UI.Controls.PlanningBoard
{
    public partial class AreaBox : AldaVioControl
    {
        private Area area;

        protected bool Selected
        {
			get { return userContext.Project.CurrentArea.Id == AreaId; }
        }

        public Area Area
        {
            get { return area; }
            set
            {
                area = value;
                AreaId = area.Id;
            }
        }

        protected int AreaId
        {
            // Convert.ToInt32 of a missing ViewState entry gives 0.
            get { return Convert.ToInt32(ViewState["AreaId"]); }
            set { ViewState["AreaId"] = value; }
        }

        protected void RegisterDroppableAreaScript()
        {
            bool isDraggable = !IsProjectBox(); 
            // For area 12 that is not the root this gives "PlanningBoard.sidePanel.areas.add(12,
            // true);"; ToLower turns "True" into a JavaScript literal.
            string script = string.Format("PlanningBoard.sidePanel.areas.add({0}, {1});", AreaId, isDraggable.ToString().ToLower());
            // The key includes ClientID, so each AreaBox registers its own script instead of
            // sharing one key.
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), ClientID + "RegisterDroppableAreaScript", script, true);
        }

        protected bool IsProjectBox()
        {
            return AreaId == userContext.Project.RootArea.Id;
        }

        protected override void PreRenderUserControl(EventArgs e)
        {
            base.PreRenderUserControl(e);
            RegisterDroppableAreaScript();
        }

        protected string GetSelectedClass()
        {
            if (!Selected)
                return "notSelected";

            return "selected";
        }

        protected string GetActionScript()
        {
            if (!Selected)
                return string.Format("PlanningBoard.sidePanel.areas.getById({0}).selectArea();", AreaId);

            return string.Empty;
        }

        protected string GetSpacing()
        {
            if (IsProjectBox())
                return string.Empty;

            // Reads Area, not ViewState, so Area must have been set on this request; with root
            // level 1 and area level 3 this gives "child_lvl1", and a direct child of the root
            // gets "child_lvl0".
            return string.Format("child_lvl{0}", Area.Level - (userContext.Project.RootArea.Level + 1));
        }
    }
}
