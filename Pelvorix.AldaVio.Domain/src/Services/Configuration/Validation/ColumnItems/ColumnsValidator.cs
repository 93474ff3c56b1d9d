/*
 * Validates a column set in two passes: first each column through ColumnValidator, then the rule
 * that ColumnType values must not repeat.
 */
using System.Linq;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Services.Configuration.ColumnsItems;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Validation.ColumnItems
{
    public class ColumnsValidator
    {
        public ColumnsValidator()
        {
            ColumnValidator = new ColumnValidator();
        }

        /// <summary>
        /// Protected and settable, so a derived class can replace the per-column check.
        /// </summary>
        protected ColumnValidator ColumnValidator { get; set; }

        /// <summary>
        /// All columns are checked before uniqueness, so a column error is reported first. No two
        /// columns may share a ColumnType.
        /// </summary>
        public void Validate(Columns columns, IProject project)
        {
            foreach (Column column in columns)
            {
                ColumnValidator.Validate(column, project);
            }
            // Groups the columns by ColumnType and takes the first group with more than one
            // member. For example, types A, B, A give group A, whose key goes into the message;
            // only that first duplicate is reported.
            var sharedColumnType = columns.GroupBy(c => c.ColumnType).FirstOrDefault(g => g.Count() > 1);
            if (sharedColumnType != null)
            {
                throw new ConfigurationValidationException(string.Format(Resources.ColumnTypeMustBeUnique, sharedColumnType.Key));
            }
        }
    }
}
