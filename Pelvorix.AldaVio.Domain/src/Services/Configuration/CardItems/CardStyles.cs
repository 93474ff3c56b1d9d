using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.CardItems
{
    public class CardStyles : List<CardStyle>
    {
        /// <summary>
        /// A type with no style of its own gets a new default style for that type.
        /// </summary>
        public CardStyle GetCardStyle(string backlogItemType)
        {
            return this.FirstOrDefault(style => style.BacklogItemType == backlogItemType) ?? new CardStyle(backlogItemType);
        }
    }
}
