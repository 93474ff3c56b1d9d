/*
 * Checks one card against a project. It first checks that the card's backlog item type exists,
 * then that the card's used fields exist for that type. If the type check throws, the field check
 * never runs.
 */
using Pelvorix.AldaVio.Domain.Services.Configuration.CardItems;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration.Validation.Fields;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Validation.CardItems
{
    public class CardValidator
    {
        public void Validate(Card card, IProject project)
        {
            var backlogItemTypeValidator = new BacklogItemTypeValidator();
            var fieldValidator = new FieldValidator();

            backlogItemTypeValidator.Validate(card.BacklogItemType, project);
            fieldValidator.Validate(card.UsedFields, card.BacklogItemType, project);
        }
    }
}
