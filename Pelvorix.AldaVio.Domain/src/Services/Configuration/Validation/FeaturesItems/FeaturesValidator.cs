using System;
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Validation.FeaturesItems
{
    public class FeaturesValidator
    {
        /// <summary>
        /// A configured feature field that is a system field, that the project lacks, or whose
        /// type doesn't fit is marked not valid, and its feature leaves it aside. Wrong
        /// transitions throw, as in the approval and commitment validators. The fast track field
        /// is not checked: the boards add it to the types themselves.
        /// </summary>
        public void Validate(Features features, List<string> systemFields, IProject project)
        {
            ValidateField(features.RankField, systemFields, project, project.IsNumeric);
            ValidateField(features.Statistics.WorkRemainingField, systemFields, project, project.IsNumeric);
            ValidateField(features.Statistics.OriginalEstimateField, systemFields, project, project.IsNumeric);
            ValidateField(features.Statistics.StoryPointsField, systemFields, project, project.IsNumeric);
            ValidateField(features.Statistics.BusinessValueField, systemFields, project, project.IsNumeric);
            ValidateField(features.ProductManagement.StartDateField, systemFields, project, project.IsDateTime);
            ValidateField(features.ProductManagement.EndDateField, systemFields, project, project.IsDateTime);

            new ApprovalValidator().Validate(features.Approval, project);
            new CommitmentValidator().Validate(features.Commitment, project);
        }

        private static void ValidateField(FeatureField field, List<string> systemFields, IProject project, Func<string, bool> hasExpectedType)
        {
            if (field.IsEmpty)
            {
                return;
            }

            if (systemFields.Contains(field.ReferenceName) || !project.ContainsField(field.ReferenceName) || !hasExpectedType(field.ReferenceName))
            {
                field.IsNotValid = true;
            }
        }
    }
}
