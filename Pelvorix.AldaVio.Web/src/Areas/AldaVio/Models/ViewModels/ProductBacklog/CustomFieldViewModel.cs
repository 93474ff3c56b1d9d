/*
 * Display and editing data for one custom field: label, value, units, help text and decimal
 * precision.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog
{
	public class CustomFieldViewModel
	{
		public string Label { get; set; }
		public string Value { get; set; }
		public string Units { get; set; }
		public string HelpText { get; set; }
		public string EditableCssClass { get; set; }
		public bool UseSections { get; set; }
		public string ReferenceName { get; set; }
		public int? DecimalPrecision { get; set; }
		public int Index { get; set; }

		/// <summary>
		/// Joins label, value and units with single spaces, and a null part becomes empty: label
		/// Effort, value 5 and units h give "Effort 5 h".
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0} {1} {2}", Label, Value, Units);
		}
	}
}
