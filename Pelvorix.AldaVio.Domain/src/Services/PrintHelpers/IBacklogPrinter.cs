/*
 * Writes a printable form of the given backlog items into a stream that the caller supplies.
 */
using Pelvorix.AldaVio.Domain.Models;
using System.Collections.Generic;
using System.IO;

namespace Pelvorix.AldaVio.Domain.Services.PrintHelpers
{
    public interface IBacklogPrinter
    {
        void CreatePrintableBacklog(IEnumerable<IBacklogItem> backlogItems, Stream stream);
    }
}
