/*
 * Checks a set of fast-track columns before they are stored and throws an AldaVioException
 * carrying a resource message at the first rule that fails. For each column in turn, the title
 * must not be blank, its name must appear only once in the set, and a nonzero maximum must not be
 * below the minimum. The blank-title check runs first, so a null name throws before the uniqueness
 * count sees it.
 */
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Models;
using System.Resources;

namespace Pelvorix.AldaVio.Domain.Repositories
{
    public class FastTrackColumnValidator
    {
        private readonly IEnumerable<FastTrackColumn> columns;

        public FastTrackColumnValidator(IEnumerable<FastTrackColumn> columns)
        {
            this.columns = columns;
        }

        public void Validate()
        {
            foreach (FastTrackColumn column in columns)
            {
                ValidateTitleIsRequired(column);
                ValidateTitleIsUnique(column);
                ValidateMinimumAndMaximum(column);
            }
        }

        private void ValidateTitleIsUnique(FastTrackColumn column)
        {
            // The count includes the column itself, so 2 means a duplicate, and the first of the
            // pair already fails. The comparison is ordinal and case-sensitive, so "Done" and
            // "done" both pass.
            int count = columns.Count(x => x.Name == column.Name);
            if (count > 1)
                throw new AldaVioException(Properties.Resources.FastTrackColumnTitleMustBeUnique);
        }

        private void ValidateMinimumAndMaximum(FastTrackColumn column)
        {
            // A maximum of 0 turns the check off: min 5 with max 0 passes, while min 5 with max 3
            // throws.
            if (column.MaximumLimit == 0)
                return;

            if (column.MinimumLimit > column.MaximumLimit)
                throw new AldaVioException(Properties.Resources.FastTrackMinimumMustBeLowerOrEqualThenMaxmimum);
        }

        private void ValidateTitleIsRequired(FastTrackColumn column)
        {
            if (string.IsNullOrEmpty(column.Name) || column.Name.Trim() == string.Empty)
                throw new AldaVioException(Properties.Resources.FastTrackColumnTitleIsRequired);
        }
    }
}
