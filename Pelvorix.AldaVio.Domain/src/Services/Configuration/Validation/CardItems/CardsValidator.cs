/*
 * Runs one shared CardValidator over every card in the collection, in order. A throw on any card
 * stops the loop, so later cards go unchecked.
 */
using Pelvorix.AldaVio.Domain.Services.Configuration.CardItems;
using Pelvorix.AldaVio.Domain.Projects;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Validation.CardItems
{
    public class CardsValidator
    {
        public void Validate(Cards cards, IProject project)
        {
            var cardValidator = new CardValidator();

            foreach (Card card in cards)
            {
                cardValidator.Validate(card, project);
            }
        }
    }
}
