using System;

namespace Pelvorix.AldaVio.Domain.Models
{
    /// <summary>
    /// The value of one work item field as a backlog item holds it.
    /// </summary>
    public class BacklogItemField
    {
        public string ReferenceName { get; set; }

        /// <summary>
        /// The field's display name.
        /// </summary>
        public string Name { get; set; }

        public string HelpText { get; set; }

        public object Value { get; set; }

        public bool IsEditable { get; set; }

        /// <summary>
        /// The value as text; no value gives an empty string.
        /// </summary>
        public string FormatValue()
        {
            return Convert.ToString(Value);
        }
    }
}
