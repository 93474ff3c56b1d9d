/*
 * Holds the XML-mapped planning board settings: the list cards and a page size. It can also look
 * up the field names that the card for a given backlog item type uses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Pelvorix.AldaVio.Domain.Services.Configuration.CardItems;
using Pelvorix.AldaVio.Domain.Projects;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Pages
{
    [XmlRoot]
    public class PlanningBoard
    {
        public PlanningBoard()
        {
            ListCards = new Cards();
        }

        [XmlArray]
        public Cards ListCards { get; set; }

        /// <summary>
        /// Number of backlog items loaded per page of the planning board.
        /// </summary>
        [XmlAttribute]
        public int PageSize { get; set; }

        public List<string> GetUsedFields(BacklogItemType backlogItemType)
        {
            // Copying into a HashSet removes duplicate field names, and the caller gets a fresh
            // list it can modify.
            var fields = new HashSet<string>(ListCards.GetCard(backlogItemType).UsedFields);
            return fields.ToList();
        }
    }
}
