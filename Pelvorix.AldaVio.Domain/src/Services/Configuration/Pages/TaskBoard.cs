using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration.CardItems;
using Pelvorix.AldaVio.Domain.Services.Configuration.ColumnsItems;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Pages
{
    /// <summary>
    /// The task board's columns, in board order, and the cards shown in them.
    /// </summary>
    [XmlRoot]
    public class TaskBoard
    {
        public TaskBoard()
        {
            Columns = new Columns();
            ColumnCards = new Cards();
        }

        [XmlArray, XmlArrayItem("Column")]
        public Columns Columns { get; set; }

        [XmlArray]
        public Cards ColumnCards { get; set; }

        /// <summary>
        /// Fields come from the one column card for this type, with duplicates removed.
        /// </summary>
        public List<string> GetUsedFields(BacklogItemType backlogItemType)
        {
            var fields = new HashSet<string>(ColumnCards.GetCard(backlogItemType).UsedFields);
            return fields.ToList();
        }
    }
}
