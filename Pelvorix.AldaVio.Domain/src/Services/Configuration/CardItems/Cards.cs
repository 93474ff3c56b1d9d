using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Projects;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.CardItems
{
    public class Cards : List<Card>
    {
        /// <summary>
        /// A type with no card of its own gets an empty card, so it shows no sections and uses no
        /// fields.
        /// </summary>
        public Card GetCard(BacklogItemType backlogItemType)
        {
            return this.FirstOrDefault(card => card.BacklogItemType == backlogItemType.Name) ?? new Card { BacklogItemType = backlogItemType.Name };
        }
    }
}
