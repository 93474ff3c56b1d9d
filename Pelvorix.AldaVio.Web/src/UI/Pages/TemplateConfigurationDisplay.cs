/*
 * Plain data holder for a template name and two flags: whether the template is valid and whether
 * it is applied.
 */
namespace Pelvorix.AldaVio.Web.UI.Pages
{
    public class TemplateConfigurationDisplay
    {
        public string TemplateName { get; set; }

        public bool TemplateIsValid { get; set; }

        public bool IsApplied { get; set; }
    }
}
