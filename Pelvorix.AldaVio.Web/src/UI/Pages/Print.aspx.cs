/*
 * Sends the current backlog items to the browser as a downloadable PDF of cards. RenderPage runs
 * the base rendering, resolves the cache and printer services, and then replaces the response with
 * the PDF. Each card's corner texts come from the task board column card sections configured for
 * that item's type.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.Configuration.CardItems;
using Pelvorix.AldaVio.Web.Classes;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services.PrintHelpers;

namespace Pelvorix.AldaVio.Web.UI.Pages
{
    public class Print : AldaVioPage
    {
        private IBacklogItemCacheService backlogItemCacheService;
        private IBacklogPrinter backlogPrinter;

        protected override void RenderPage()
        {
            base.RenderPage();

            // Both services must be resolved before RenderResponse, which uses them through the
            // fields.
            backlogItemCacheService = ClientContainer.Instance.Resolve<IBacklogItemCacheService>();
            backlogPrinter = ClientContainer.Instance.Resolve<IBacklogPrinter>();

            RenderResponse();
        }

        private void RenderResponse()
        {
            // ToList runs the lazy CreateCards iterator fully, so every item and configuration
            // lookup happens before printing starts.
            var cards = CreateCards().ToList();

            using (var stream = new MemoryStream())
            {
                backlogPrinter.CreatePrintableBacklog(cards, stream);

                // Clearing content and headers drops anything already buffered, so the body holds
                // only the PDF bytes.
                Response.ClearContent();
                Response.ClearHeaders();
                Response.ContentType = "application/pdf";
                Response.AddHeader("Content-Disposition", "attachment;filename=aldavio.pdf");
                Response.BinaryWrite(stream.ToArray());
                Response.End();
            }
        }

        private IEnumerable<CardFields> CreateCards()
        {
            var templateConfiguration = userContext.Project.CurrentProject.AldaVioConfiguration;
            var backlogItems = backlogItemCacheService.GetCurrentBacklogItems();

            foreach (var backlogItem in backlogItems)
            {
                // The card layout is chosen by the item's type.
                var sections = templateConfiguration.TaskBoard.ColumnCards.GetCard(backlogItem.BacklogItemType).Sections;

                // The corners take sections at index 1 and 2. ElementAtOrDefault gives null when
                // there are fewer sections, so with two sections bottom-left comes from section 1
                // and bottom-right is empty.
                yield return new CardFields
                {
                    Id = backlogItem.Id,
                    Title = backlogItem.Title,
                    WorkItemType = backlogItem.BacklogItemType.Name,

                    BottomLeftCorner = FormatSectionValue(backlogItem, sections.ElementAtOrDefault(1)),
                    BottomRightCorner = FormatSectionValue(backlogItem, sections.ElementAtOrDefault(2))
                };
            }
        }

        private static string FormatSectionValue(IBacklogItem backlogItem, Section section)
        {
            if (section == null)
            {
                return string.Empty;
            }

            // The field is looked up by the section's ReferenceName. The parts are joined with
            // spaces; for example, label "Effort", value "5" and unit "h" give "Effort 5 h", and
            // an empty unit leaves a trailing space.
            var field = backlogItem.Fields[section.ReferenceName];
            var label = section.FormatLabel(field.Name);
            var value = field.FormatValue();
            var unit = section.Unit;

            return string.Format("{0} {1} {2}", label, value, unit);
        }
    }
}
