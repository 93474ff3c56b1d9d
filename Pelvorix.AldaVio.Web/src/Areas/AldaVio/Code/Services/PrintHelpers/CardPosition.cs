using PdfSharpCore.Drawing;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services.PrintHelpers
{
    /// <summary>
    /// Where a card goes on a landscape A4 page, in centimetres: the cards of a page stand in two
    /// rows of two, with equal gaps around them.
    /// </summary>
    public class CardPosition
    {
        private const double PageWidth = 29.7, PageHeight = 21;
        private const double HorizontalGap = (PageWidth - 2 * CardLayout.CardWidth) / 3;
        private const double VerticalGap = (PageHeight - 2 * CardLayout.CardHeight) / 3;

        public XPoint GetPosition(int cardIndex)
        {
            var indexOnPage = cardIndex % BacklogPrinter.CardsPerPage;
            var column = indexOnPage % 2;
            var row = indexOnPage / 2;

            return new XPoint(HorizontalGap + column * (CardLayout.CardWidth + HorizontalGap),
                              VerticalGap + row * (CardLayout.CardHeight + VerticalGap));
        }
    }
}
