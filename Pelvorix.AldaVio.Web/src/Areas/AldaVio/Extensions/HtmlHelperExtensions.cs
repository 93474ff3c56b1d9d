/*
 * Renders view-model data as markup: custom field cells for three board view models, and script
 * tags that declare JavaScript variables holding JSON. The three CreateCustomField overloads pick
 * a field by index from their model. Each then passes it to a shared builder along with a CSS
 * prefix for its board.
 */
using System.Linq;
using System.Web.Mvc;
using System.Web.Script.Serialization;

using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard;


namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Extensions
{
    public static class HtmlHelperExtensions
    {
        public static MvcHtmlString CreateCustomField(this HtmlHelper<BacklogItemViewModel> htmlHelper, int index)
        {
            BacklogItemViewModel viewModel = htmlHelper.ViewData.Model;
            // ElementAtOrDefault returns null for an index past the end, and the shared builder
            // turns that into empty output.
            CustomFieldViewModel customFieldViewModel = viewModel.CustomFields.ElementAtOrDefault(index);

            return CreateCustomField(customFieldViewModel, index, "planningBoardCardColumn");
        }

        public static MvcHtmlString CreateCustomField(this HtmlHelper<CardItemViewModel> htmlHelper, int index)
        {
            CardItemViewModel viewModel = htmlHelper.ViewData.Model;
            CustomFieldViewModel customFieldViewModel = viewModel.CustomFields.ElementAtOrDefault(index);

            return CreateCustomField(customFieldViewModel, index, "taskBoardCardColumn");
        }

        public static MvcHtmlString CreateCustomField(this HtmlHelper<ParentItemViewModel> htmlHelper, int index)
        {
            ParentItemViewModel viewModel = htmlHelper.ViewData.Model;
            // Parent rows read the fields of their nested BacklogItem.
            CustomFieldViewModel customFieldViewModel = viewModel.BacklogItem.CustomFields.ElementAtOrDefault(index);

            return CreateCustomField(customFieldViewModel, index, "taskBoardParentColumn");
        }

        public static MvcHtmlString CreateCustomField(CustomFieldViewModel customFieldViewModel, int index, string cssClass)
        {
            if (customFieldViewModel == null)
                return MvcHtmlString.Empty;

            TagBuilder columnDiv = new TagBuilder("div");
            // The column class is the prefix plus the one-based position. For example, index 0
            // with taskBoardCardColumn gives taskBoardCardColumn1.
            columnDiv.AddCssClass(string.Format("{0}{1}", cssClass, index + 1));
            columnDiv.AddCssClass("ellipsis");
            columnDiv.AddCssClass(customFieldViewModel.EditableCssClass);
            columnDiv.MergeAttribute("data-referencename", customFieldViewModel.ReferenceName);

            // data-decimalprecision is written only when a precision is set.
            if (customFieldViewModel.DecimalPrecision.HasValue)
                columnDiv.MergeAttribute("data-decimalprecision", customFieldViewModel.DecimalPrecision.ToString());

            columnDiv.MergeAttribute("title", customFieldViewModel.HelpText);

            // The cell text is the field's own ToString, HTML-encoded by SetInnerText.
            columnDiv.SetInnerText(customFieldViewModel.ToString());

            return MvcHtmlString.Create(columnDiv.ToString());
        }

        public static MvcHtmlString RenderClientModel(this HtmlHelper htmlHelper)
        {
            // The model must implement IClientViewModel, or the cast throws an
            // InvalidCastException.
            var viewModel = ((IClientViewModel) htmlHelper.ViewData.Model).ToClientContext();

            var serializer = new JavaScriptSerializer();
            string jsonModel = serializer.Serialize(viewModel);

            TagBuilder tag = new TagBuilder("script");
            tag.Attributes.Add("type", "text/javascript");
            // The JSON goes into InnerHtml without encoding so it stays valid script, and it
            // declares a page-level clientContext variable.
            tag.InnerHtml = string.Format("var clientContext = {0};", jsonModel);

            return MvcHtmlString.Create(tag.ToString());
        }

        public static MvcHtmlString RenderJsonModel(this HtmlHelper htmlHelper, object model, string name)
        {
            var serializer = new JavaScriptSerializer();
            string jsonModel = serializer.Serialize(model);

            TagBuilder tag = new TagBuilder("script");
            tag.Attributes.Add("type", "text/javascript");
            // name is inserted as the variable name exactly as given, so it must be a valid
            // JavaScript identifier.
            tag.InnerHtml = string.Format("var {0} = {1};", name, jsonModel);

            return MvcHtmlString.Create(tag.ToString());
        }
    }
}
