/*
 * Data-contract DTO carrying an id, an approval flag and a next child rank, all three serialized
 * as data members.
 */
using System.Runtime.Serialization;

namespace Pelvorix.AldaVio.Web.Classes.Dto
{
    [DataContract]
    public class QuickAddResultDto
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public bool CanBeApproved { get; set; }

        [DataMember]
        public int NextChildRank { get; set; }
    }
}
