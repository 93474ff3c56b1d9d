using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;

namespace Pelvorix.AldaVio.Web.Classes.WebRuntime
{
    /// <summary>
    /// Holds back a page's HTML and writes it on with the board tabs appended to the portal's tab
    /// table.
    /// </summary>
    public class PageFilter : Stream
    {
        /// <summary>
        /// A response filter: ASP.NET writes the page here instead of straight to the client.
        /// </summary>
        private readonly Stream output;
        private readonly CultureInfo culture;
        private readonly HttpApplication application;
        /// <summary>
        /// Every write is buffered, because the tabs are inserted into the complete page text and a
        /// single write may end in the middle of the tab table.
        /// </summary>
        private readonly MemoryStream page = new MemoryStream();

        public PageFilter(Stream output, CultureInfo culture, HttpApplication application)
        {
            this.output = output;
            this.culture = culture;
            this.application = application;
        }

        public override bool CanRead => false;

        public override bool CanSeek => false;

        public override bool CanWrite => true;

        public override long Length => page.Length;

        public override long Position { get => page.Position; set => throw new NotSupportedException(); }

        public override void Write(byte[] buffer, int offset, int count)
        {
            page.Write(buffer, offset, count);
        }

        /// <summary>
        /// Nothing is written on flush; output goes out only on Close, once the page is complete.
        /// </summary>
        public override void Flush()
        {
        }

        public override void Close()
        {
            // The response's own encoding is used to decode and re-encode, so the bytes the client
            // receives match the declared charset.
            Encoding encoding = application.Response.ContentEncoding;
            byte[] html = encoding.GetBytes(new TabAppender(culture).AppendTabs(encoding.GetString(page.ToArray())));
            output.Write(html, 0, html.Length);
            // Closing the filter also closes the response stream it wraps.
            output.Close();
            base.Close();
        }

        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
