/*
 * Data contract with a work item's title and description as serializable strings.
 */
using System.Runtime.Serialization;

namespace Pelvorix.AldaVio.Web.Classes.Dto
{
    [DataContract]
    public class WorkItemDetailsDto
    {
        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
