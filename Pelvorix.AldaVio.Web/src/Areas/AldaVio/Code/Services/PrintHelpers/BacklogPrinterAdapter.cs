using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.Configuration.CardItems;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services.PrintHelpers
{
    /// <summary>
    /// Prints backlog items as cards. The bottom corners show the second and third sections of the
    /// item's task board card, as "label value unit".
    /// </summary>
    public class BacklogPrinterAdapter : Domain.Services.PrintHelpers.IBacklogPrinter
    {
        private readonly IConfigurationEngine configurationEngine;

        public BacklogPrinterAdapter(IConfigurationEngine configurationEngine)
        {
            this.configurationEngine = configurationEngine;
        }

        /// <summary>
        /// Each call uses a new BacklogPrinter, since a printer keeps its document.
        /// </summary>
        public void CreatePrintableBacklog(IEnumerable<IBacklogItem> backlogItems, Stream stream)
        {
            new BacklogPrinter().CreatePrintableBacklog(backlogItems.Select(CreateCard).ToList(), stream);
        }

        private CardFields CreateCard(IBacklogItem backlogItem)
        {
            var sections = configurationEngine.GetTaskBoardCardSections(backlogItem.BacklogItemType);

            return new CardFields
            {
                Id = backlogItem.Id,
                Title = backlogItem.Title,
                WorkItemType = backlogItem.BacklogItemType.Name,
                BottomLeftCorner = FormatSectionValue(backlogItem, sections.ElementAtOrDefault(1)),
                BottomRightCorner = FormatSectionValue(backlogItem, sections.ElementAtOrDefault(2))
            };
        }

        private static string FormatSectionValue(IBacklogItem backlogItem, Section section)
        {
            if (section == null)
            {
                return string.Empty;
            }

            var field = backlogItem.Fields[section.ReferenceName];
            return string.Format("{0} {1} {2}", section.FormatLabel(field.Name), field.FormatValue(), section.Unit);
        }
    }
}
