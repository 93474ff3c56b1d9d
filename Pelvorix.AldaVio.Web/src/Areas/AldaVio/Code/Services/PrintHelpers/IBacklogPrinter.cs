/*
 * Contract for writing a list of cards to a stream the caller supplies.
 */
using System.Collections.Generic;
using System.IO;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services.PrintHelpers
{
    public interface IBacklogPrinter
    {
        void CreatePrintableBacklog(IList<CardFields> cards, Stream stream);
    }
}
