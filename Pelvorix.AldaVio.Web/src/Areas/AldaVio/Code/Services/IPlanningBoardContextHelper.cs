/*
 * Sets the side panel tab shown in the view by parsing a tab name, ignoring case, into a
 * SidePanelTab value.
 */
using Pelvorix.AldaVio.Domain.Models.Context;
using System;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services
{
    public interface IPlanningBoardContextHelper
    {
        void SelectTab(string tab);
    }

    public class PlanningBoardContextHelper : IPlanningBoardContextHelper
    {
        private readonly IApplicationContext applicationContext;

        public PlanningBoardContextHelper(IApplicationContext applicationContext)
        {
            this.applicationContext = applicationContext;
        }

        public void SelectTab(string tab)
        {
            // Enum.Parse throws on null or unknown names, so callers must pass a valid member
            // name.
            applicationContext.View.SelectedTab = (SidePanelTab)Enum.Parse(typeof(SidePanelTab), tab, true);
        }
    }
}
