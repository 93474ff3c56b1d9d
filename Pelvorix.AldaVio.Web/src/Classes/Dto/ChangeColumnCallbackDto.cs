using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pelvorix.AldaVio.Web.Classes.Dto
{
    /// <summary>
    /// A card moved to another column, as the task board's script redraws it.
    /// </summary>
    [DataContract]
    public class ChangeColumnCallbackDto
    {
        [DataMember]
        public TaskBoardCardItemDto Item { get; set; }

        [DataMember]
        public int BacklogItemId { get; set; }

        [DataMember]
        public IEnumerable<string> Fields { get; set; }

        [DataMember]
        public IEnumerable<bool> Editables { get; set; }

        [DataMember]
        public string StateColorName { get; set; }
    }
}
