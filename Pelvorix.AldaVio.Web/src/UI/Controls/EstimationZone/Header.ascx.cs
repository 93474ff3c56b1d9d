/*
 * Header control code-behind whose Page_Load does nothing.
 */
using System;

namespace Pelvorix.AldaVio.Web.UI.Controls.EstimationZone
{
	public partial class Header : AldaVioControl
	{
		protected void Page_Load(object sender, EventArgs e)
		{
		}
	}
}
