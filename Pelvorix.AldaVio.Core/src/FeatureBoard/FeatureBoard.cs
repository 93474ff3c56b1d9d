/*
 * Implements a board that handles only the project's feature work item type. The same cleanup runs
 * when a configuration is loaded and before it is saved. It switches off card options the project
 * cannot support and strips the start date, end date and System.Id fields from the feature card.
 * It then hands over to the base cleanup. The edit model applies the same field exclusion to the
 * fields offered for selection and adds the available options. All of this reads the
 * ProjectConfiguration held by the base board.
 */
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.ConfigurableBoards;
using Pelvorix.AldaVio.Core.ConfigurableBoards.Configuration;
using Pelvorix.AldaVio.Core.ConfigurableBoards.Model;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Core.Tfs.Adapter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Core.FeatureBoard
{
    public class FeatureBoard : ConfigurableBoard
    {
        /// <summary>
        /// The base board receives a one-item list, so the feature work item type is the only card
        /// type it works with.
        /// </summary>
        public FeatureBoard(Guid boardId, ProjectConfiguration projectConfiguration, IBoardService boardService, IBoardConfigurationRepository boardConfigurationRepository, IWorkItemDefinitionService workItemDefinitionService)
            : base(boardId, projectConfiguration, boardService, boardConfigurationRepository, workItemDefinitionService, new List<string>() { projectConfiguration.FeatureWorkItemType }) { }

        public override BoardConfigurationEditModel GetBoardConfigurationEditModel()
        {
            var boardConfig = GetBoardConfiguration();
            var validationParameters = GetBoardConfigurationValidationParameters(boardConfig);
            // Replaces the feature type's entry with a filtered, deferred sequence, so the editor
            // never offers start date, end date, System.Id or blank fields.
            validationParameters.ConfigurableFields[ProjectConfiguration.FeatureWorkItemType] =
                RemoveNonSelectableFields(validationParameters.ConfigurableFields[ProjectConfiguration.FeatureWorkItemType]);
            return new FeatureBoardConfigurationEditModel()
            {
                Configuration = boardConfig,
                ValidationParameters = validationParameters,
                AvailableOptions = new Common.AvailableOptions(ProjectConfiguration)
            };
        }

        protected override BoardConfiguration PreSaveCleanUp(BoardConfiguration boardConfiguration)
        {
            // Running the same two steps here and after loading means a stored configuration and a
            // submitted one end up with the same restrictions.
            boardConfiguration = UpdateOptionsBasedOnAvailableOptions(boardConfiguration);
            boardConfiguration = RemoveNonSelectableFields(boardConfiguration);
            return base.PreSaveCleanUp(boardConfiguration);
        }

        protected override BoardConfiguration PostGetCleanUp(BoardConfiguration boardConfiguration)
        {
            boardConfiguration = UpdateOptionsBasedOnAvailableOptions(boardConfiguration);
            boardConfiguration = RemoveNonSelectableFields(boardConfiguration);
            return base.PostGetCleanUp(boardConfiguration);
        }

        private BoardConfiguration UpdateOptionsBasedOnAvailableOptions(BoardConfiguration boardConfiguration)
        {
            // Only the first card of the feature type is adjusted, in place; the same
            // configuration instance is returned.
            var featureCard = boardConfiguration.Cards.FirstOrDefault(x => x.CardType == ProjectConfiguration.FeatureWorkItemType);
            if (featureCard == null) return boardConfiguration;
            var availableOptions = new Common.AvailableOptions(ProjectConfiguration);
            // Logical AND lets an option stay on only when the user enabled it and the project
            // supports it, e.g. ShowTags true with Tags false becomes false; an option that is off
            // is never turned on.
            featureCard.Options.ShowEndDate = featureCard.Options.ShowEndDate && availableOptions.EndDate;
            featureCard.Options.ShowStartDate = featureCard.Options.ShowStartDate && availableOptions.StartDate;
            featureCard.Options.ShowTags = featureCard.Options.ShowTags && availableOptions.Tags;
            return boardConfiguration;
        }

        private string[] GetNonSelectableFields()
        {
            // These reference names are excluded from every field list of the feature card.
            return new string[] { ProjectConfiguration.FeatureStartDateField, ProjectConfiguration.FeatureEndDateField, "System.Id" };
        }

        private IEnumerable<WorkItemFieldDefinition> RemoveNonSelectableFields(IEnumerable<WorkItemFieldDefinition> fieldList)
        {
            var nonSelectableFields = GetNonSelectableFields();
            return fieldList
                .Where(x => !nonSelectableFields.Contains(x.ReferenceName) && !string.IsNullOrWhiteSpace(x.ReferenceName));
        }

        private IEnumerable<string> RemoveNonSelectableFields(IEnumerable<string> fieldList)
        {
            var nonSelectableFields = GetNonSelectableFields();
            return fieldList
                .Where(x => !nonSelectableFields.Contains(x) && !string.IsNullOrWhiteSpace(x));
        }

        private BoardConfiguration RemoveNonSelectableFields(BoardConfiguration boardConfiguration)
        {
            var featureCard = boardConfiguration.Cards.FirstOrDefault(x => x.CardType == ProjectConfiguration.FeatureWorkItemType);
            if (featureCard != null)
                featureCard.Fields = RemoveNonSelectableFields(featureCard.Fields).Where(x => !string.IsNullOrWhiteSpace(x)).Distinct().ToArray();
            return boardConfiguration;
        }
    }
}
