using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Installers;
using TfsStandIn;

namespace Pelvorix.AldaVio.Tests.Support
{
    public static partial class Requests
    {
        /// <summary>
        /// Posts a file to a team's page as a multipart form does, and gives the data kept for the
        /// next request; a null text sends the form with no file. The anti-forgery token that a
        /// browser sends with the page's form is not made here, so that filter is left out.
        /// </summary>
        public static ActionResult Upload(this DomainContainer program, string controller, string action, string field, string text, out TempDataDictionary tempData)
        {
            var route = new RouteData();
            route.Values["collection"] = TfsServer.Instance.CollectionName;
            route.Values["project"] = "Phoenix";
            route.Values["team"] = "Phoenix Team";
            route.Values["controller"] = controller;
            route.Values["action"] = action;
            route.DataTokens["area"] = "AldaVio";

            var httpContext = new UploadContext(new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter())), field, text);
            var type = typeof(Bootstrapper).Assembly.GetTypes().Single(t => t.Name == controller + "Controller");
            var instance = (Controller)program.Container.Resolve(type);
            var invoker = new UploadInvoker();
            instance.ActionInvoker = invoker;
            instance.TempDataProvider = new TempData();
            ((IController)instance).Execute(new RequestContext(httpContext, route));
            tempData = instance.TempData;
            return invoker.Result;
        }

        private sealed class UploadInvoker : ControllerActionInvoker
        {
            public ActionResult Result { get; private set; }

            protected override FilterInfo GetFilters(ControllerContext controllerContext, ActionDescriptor actionDescriptor)
            {
                var filters = base.GetFilters(controllerContext, actionDescriptor);
                filters.AuthorizationFilters.Remove(filters.AuthorizationFilters.Single(f => f is ValidateAntiForgeryTokenAttribute));
                return filters;
            }

            protected override ResultExecutedContext InvokeActionResultWithFilters(ControllerContext controllerContext, System.Collections.Generic.IList<IResultFilter> filters, ActionResult actionResult)
            {
                Result = actionResult;
                return new ResultExecutedContext(controllerContext, actionResult, false, null);
            }
        }

        private sealed class UploadContext : HttpContextWrapper
        {
            private readonly HttpRequestBase request;

            public UploadContext(HttpContext context, string field, string text) : base(context)
            {
                request = new UploadRequest(context.Request, field, text);
            }

            public override HttpRequestBase Request => request;
        }

        private sealed class UploadRequest : HttpRequestWrapper
        {
            private readonly HttpFileCollectionBase files;

            public UploadRequest(HttpRequest request, string field, string text) : base(request)
            {
                files = new Files(field, text == null ? null : new File(text));
            }

            public override string HttpMethod => "POST";

            public override HttpFileCollectionBase Files => files;
        }

        private sealed class Files : HttpFileCollectionBase
        {
            private readonly string field;
            private readonly HttpPostedFileBase file;

            public Files(string field, HttpPostedFileBase file)
            {
                this.field = field;
                this.file = file;
            }

            public override HttpPostedFileBase this[string name] => name == field ? file : null;

            public override HttpPostedFileBase this[int index] => file;

            public override System.Collections.Generic.IList<HttpPostedFileBase> GetMultiple(string name) => name == field && file != null ? new[] { file } : new HttpPostedFileBase[0];

            public override string[] AllKeys => new[] { field };

            public override int Count => file == null ? 0 : 1;
        }

        private sealed class File : HttpPostedFileBase
        {
            private readonly byte[] content;

            public File(string text)
            {
                content = Encoding.UTF8.GetBytes(text);
            }

            public override int ContentLength => content.Length;

            public override string FileName => "licence.key";

            public override Stream InputStream => new MemoryStream(content);
        }
    }
}
