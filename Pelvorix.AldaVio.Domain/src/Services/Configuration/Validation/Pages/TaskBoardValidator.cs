using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration.Pages;
using Pelvorix.AldaVio.Domain.Services.Configuration.Validation.CardItems;
using Pelvorix.AldaVio.Domain.Services.Configuration.Validation.ColumnItems;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Validation.Pages
{
    public class TaskBoardValidator
    {
        /// <summary>
        /// The columns are checked before the column cards.
        /// </summary>
        public void Validate(TaskBoard taskBoard, IProject project)
        {
            var columnsValidator = new ColumnsValidator();
            var cardsValidator = new CardsValidator();

            // If the column check throws, the cards are never checked.
            columnsValidator.Validate(taskBoard.Columns, project);
            cardsValidator.Validate(taskBoard.ColumnCards, project);
        }
    }
}
