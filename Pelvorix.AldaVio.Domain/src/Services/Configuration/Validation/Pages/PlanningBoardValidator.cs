/*
 * Validates a planning board configuration by handing its list cards to CardsValidator, which
 * throws on the first invalid card.
 */
using Pelvorix.AldaVio.Domain.Services.Configuration.Pages;
using Pelvorix.AldaVio.Domain.Services.Configuration.Validation.CardItems;
using Pelvorix.AldaVio.Domain.Projects;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Validation.Pages
{
    public class PlanningBoardValidator
    {
        /// <summary>
        /// Only the list cards are checked here.
        /// </summary>
        public void Validate(PlanningBoard planningBoard, IProject project)
        {
            // A new validator is created on every call, and it keeps no state between calls.
            var cardsValidator = new CardsValidator();

            cardsValidator.Validate(planningBoard.ListCards, project);
        }
    }
}
