/*
 * Carries one card's id, colour, effort, title and description as data members for serialization.
 */
using System.Runtime.Serialization;

namespace Pelvorix.AldaVio.Web.Classes.Dto
{
    public class NewPageOutputItem
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string CardColor { get; set; }

        [DataMember]
        public double Effort { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
