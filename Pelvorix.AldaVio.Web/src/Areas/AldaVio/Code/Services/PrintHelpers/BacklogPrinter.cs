/*
 * Renders card field sets into a landscape PDF with four cards per page and writes it to a stream.
 * One MigraDoc table is built per card. Each table is then drawn onto the current PdfSharp page at
 * a position from CardPosition, and a fresh page with its graphics opens after every fourth card.
 * The PDF document lives as long as the instance, so each call adds to and saves the same
 * document.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using PdfSharpCore;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services.PrintHelpers
{
    public class BacklogPrinter : IBacklogPrinter
    {
        // NOTE: If you change this you will get unexpected results with the layout
        public const int CardsPerPage = 4;

        private readonly PdfDocument pdfDocument;
        private PdfPage page;
        private XGraphics graphics;
        private readonly CardPosition cardPosition;

        public BacklogPrinter()
        {
            pdfDocument = new PdfDocument();
            // The first page exists before any card is drawn, which is why PageIsFull treats index
            // 0 as not full. With an empty card list this single blank page is still saved.
            AddNewPage();
            cardPosition = new CardPosition();
        }

        public void CreatePrintableBacklog(IList<CardFields> cards, Stream stream)
        {
            var document = new Document();
            var section = document.AddSection();
            var tables = GetCardPlaceHolders(cards, section);

            var documentRendererer = new DocumentRenderer(document);
            documentRendererer.PrepareDocument();

            AddCards(tables, documentRendererer);
            pdfDocument.Save(stream);
        }

        private void AddCards(IList<Table> tables, DocumentRenderer documentRerender)
        {
            for (var i = 0; i < tables.Count; i++)
            {
                AddCard(tables[i], i, documentRerender);
            }
        }

        private void AddCard(Table table, int index, DocumentRenderer documentRerender)
        {
            if (PageIsFull(index))
            {
                AddNewPage();
            }
            var point = cardPosition.GetPosition(index);
            // The point is in centimeters and is converted to PDF units; the string argument is
            // the render width.
            documentRerender.RenderObject(graphics, XUnit.FromCentimeter(point.X), XUnit.FromCentimeter(point.Y), "40cm", table);
        }

        private void AddNewPage()
        {
            page = pdfDocument.AddPage();
            page.Orientation = PageOrientation.Landscape;
            graphics = XGraphics.FromPdfPage(page);
        }

        private bool PageIsFull(int index)
        {
            if (index == 0)
            {
                return false;
            }
            // Example: indexes 4 and 8 start pages two and three, while index 5 stays on page two.
            return index % CardsPerPage == 0;
        }

        private IList<Table> GetCardPlaceHolders(IEnumerable<CardFields> cards, Section section)
        {
            return cards.Select(card => CardLayout.CreateCardLayout(section, card)).ToList();
        }
    }
}
