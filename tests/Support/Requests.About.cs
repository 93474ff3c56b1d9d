using System.IO;
using System.Text;
using System.Web;
using System.Web.Mvc;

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
            var httpContext = new Context(new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter())), "POST",
                new Files(field, text == null ? null : new File(text)));
            return program.Send(controller, action, null, "Phoenix", "Phoenix Team", httpContext, filter => filter is ValidateAntiForgeryTokenAttribute, out tempData);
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
