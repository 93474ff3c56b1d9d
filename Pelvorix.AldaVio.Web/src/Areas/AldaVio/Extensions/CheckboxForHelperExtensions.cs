/*
 * Adds a CheckBoxFor overload that turns an anonymous attribute object into a dictionary and, when
 * isDisabled is true, adds a disabled attribute before calling the standard MVC CheckBoxFor.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Web.Mvc;
using System.Web.Mvc.Html;


namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Extensions
{
    public static class CheckboxForHelperExtensions
    {
        public static MvcHtmlString CheckBoxFor<TModel>(this HtmlHelper<TModel> helper, Expression<Func<TModel, bool>> expression, object htmlAttributes,bool isDisabled)
        {
            // Public property names are used as the attribute names without changes, and a null
            // htmlAttributes throws when GetType is called.
            var attributes = htmlAttributes.GetType().GetProperties().ToDictionary(p => p.Name, p => p.GetValue(htmlAttributes, null));
            if (isDisabled)
                attributes["disabled"] = "disabled";
            return helper.CheckBoxFor(expression, attributes);
        }
    }
}
