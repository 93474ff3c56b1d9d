/*
 * Validates one card style by passing its backlog item type name, together with the project, to
 * BacklogItemTypeValidator.
 */
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration.CardItems;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Validation.CardItems
{
    public class CardStyleValidator
    {
        public void Validate(CardStyle style, IProject project)
        {
            var validator = new BacklogItemTypeValidator();
            validator.Validate(style.BacklogItemType, project);
        }
    }
}
