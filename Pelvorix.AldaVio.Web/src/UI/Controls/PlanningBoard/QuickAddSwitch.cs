/*
 * Picks CSS classes for the quick-add switch's on and off buttons from the user's
 * QuickAddVisibleState, so exactly one button shows the selected style.
 */
using Pelvorix.AldaVio.Domain.Properties;
using System.Web.UI.WebControls;

namespace Pelvorix.AldaVio.Web.UI.Controls.PlanningBoard
{
    public class QuickAddSwitch : AldaVioControl
    {
        private const string SelectedCssClass = "boardsHeaderLink_shadow";
        private const string NotSelectedCssClass = "boardsHeaderLink";

        protected string OnButtonClass { get; private set; }
        protected string OffButtonClass { get; private set; }

        protected override void RenderUserControl()
        {
            base.RenderUserControl();

            bool quickAddState = userContext.View.QuickAddVisibleState;

            // For example, when the state is true, On gets "boardsHeaderLink_shadow" and Off gets
            // "boardsHeaderLink". When it is false, the classes are swapped.
            OnButtonClass = quickAddState ? SelectedCssClass : NotSelectedCssClass;
            OffButtonClass = quickAddState ? NotSelectedCssClass : SelectedCssClass;
        }
    }
}
