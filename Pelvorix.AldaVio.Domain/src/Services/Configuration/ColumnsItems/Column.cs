using System.Xml.Serialization;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.ColumnsItems
{
    /// <summary>
    /// A task board column: its type, which is also its title, and the states it holds per work
    /// item type.
    /// </summary>
    public class Column
    {
        public Column()
        {
            ColumnType = string.Empty;
            ColumnStates = new ColumnStates();
        }

        [XmlAttribute]
        public string ColumnType { get; set; }

        [XmlArray, XmlArrayItem("WorkItemType")]
        public ColumnStates ColumnStates { get; set; }

        /// <summary>
        /// Whom an item moved into the column is assigned to.
        /// </summary>
        [XmlAttribute]
        public AssigneeRestrictionType AssigneeRestriction { get; set; }
    }
}
