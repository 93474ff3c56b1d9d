/*
 * Holds the label, value, units, help text and editability of one configured card field for the
 * markup to render. Display fills them from a backlog item and a section, or clears them when the
 * card has no such section.
 */
namespace Pelvorix.AldaVio.Web.UI.Controls.Common
{
    using System;
    using Pelvorix.AldaVio.Domain.Models;
    using Pelvorix.AldaVio.Domain.Properties;
    using Pelvorix.AldaVio.Domain.Services.Configuration;
    using Pelvorix.AldaVio.Domain.Services.Configuration.CardItems;
    using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

    public class LiteralsSection : AldaVioControl
    {
        /// <summary>
        /// Gets or sets the CSS class.
        /// </summary>
        /// <value>The CSS class.</value>
        public string CssClass { get; set; }

        /// <summary>
        /// Determines whether [hide tooltip].
        /// </summary>
        public bool HideTooltip { get; set; }

        protected string Id { get; set; }

        protected string Label { get; set; }

        protected string Value { get; set; }

        protected string Units { get; set; }

        protected string HelpText { get; set; }

        protected string Editable { get; set; }

        protected bool UseSections { get; set; }

        /// <summary>
        /// Displays the specified section of the backlog item.
        /// </summary>
        /// <param name="backlogItem">The backlog item.</param>
        /// <param name="section">The section to display.</param>
        /// <param name="templateConfiguration">The template configuration.</param>
        public void Display(IBacklogItem backlogItem, Section section, AldaVioConfiguration templateConfiguration)
        {           
            // Cards with fewer sections than slots pass null here, as ParentCard does through
            // ElementAtOrDefault, so the slot renders empty.
            if (section == null)
            {
                ClearValues();
                return;
            }

            var field = backlogItem.Fields[section.ReferenceName];

            // Dots are replaced so the reference name can serve as an element id, so A.B.C becomes
            // A_B_C.
            this.Id = section.ReferenceName.Replace('.', '_');
            this.Label = section.FormatLabel(field.Name);
            this.Value = field.FormatValue();
            this.Units = section.Unit;
            this.HelpText = field.HelpText;

            // The configuration engine decides whether the field is editable; when it allows
            // edits, Editable holds the text "editable".
            this.UseSections = ClientContainer.Instance.Resolve<IConfigurationEngine>().IsFieldEditable(field);
            if (this.UseSections)
            {
                this.Editable = "editable";
            }
        }

        /// <summary>
        /// Sets every text value to empty rather than null, so the markup renders nothing for the
        /// slot.
        /// </summary>
        private void ClearValues()
        {
            this.Id = string.Empty;
            this.Label = string.Empty;
            this.Value = string.Empty;
            this.Units = string.Empty;
            this.HelpText = string.Empty;
            this.Editable = string.Empty;
        }
    }
}
