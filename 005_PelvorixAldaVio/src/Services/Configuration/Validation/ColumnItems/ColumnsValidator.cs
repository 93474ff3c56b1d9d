using System.Linq;
using Pelvorix.AldaVio.Exceptions;
using Pelvorix.AldaVio.Projects;
using Pelvorix.AldaVio.Properties;
using Pelvorix.AldaVio.Services.Configuration.ColumnsItems;

namespace Pelvorix.AldaVio.Services.Configuration.Validation.ColumnItems
{
    public class ColumnsValidator
    {
        public ColumnsValidator()
        {
            ColumnValidator = new ColumnValidator();
        }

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
            if (columns.GroupBy(c => c.ColumnType).Any(g => g.Count() > 1))
            {
                throw new ConfigurationValidationException(Resources.ColumnTypeMustBeUnique);
            }
        }
    }
}
