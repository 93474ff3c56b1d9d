/*
 * Runs CardStyleValidator over every card style in order, reusing one validator instance; an empty
 * collection passes without any check.
 */
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration.CardItems;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Validation.CardItems
{
    public class CardStylesValidator
    {
        public void Validate(CardStyles cardStyles, IProject project)
        {
            var validator = new CardStyleValidator();
            foreach (var style in cardStyles)
            {
                validator.Validate(style, project);
            }
        }
    }
}
