using System;
using System.Linq;
using Pelvorix.AldaVio.Core.ConfigurableBoards.Model;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.ConfigurableBoards
{
    /// <summary>
    /// Finds a work item's column: the column stored in the mapping field while that column still
    /// shows the item's state, otherwise the first column showing its type and state.
    /// </summary>
    public class ColumnMapper : IColumnMapperRule
    {
        private readonly BoardConfiguration _boardConfiguration;
        private readonly string _boardColumnMappingField;

        public ColumnMapper(BoardConfiguration boardConfiguration, string boardColumnMappingField)
        {
            _boardConfiguration = boardConfiguration;
            _boardColumnMappingField = boardColumnMappingField;
        }

        /// <summary>
        /// Guid.Empty when no column shows the item's type and state.
        /// </summary>
        public Guid Map(IWorkItem workItem)
        {
            var columns = _boardConfiguration.Columns
                .Where(x => x.States.ContainsKey(workItem.Type) && x.States[workItem.Type].Contains(workItem.State))
                .ToList();

            Guid storedColumnId;
            if (!string.IsNullOrWhiteSpace(_boardColumnMappingField) && workItem.HasField(_boardColumnMappingField)
                && Guid.TryParse(workItem.GetString(_boardColumnMappingField, null), out storedColumnId)
                && columns.Any(x => x.Id == storedColumnId))
            {
                return storedColumnId;
            }

            var column = columns.FirstOrDefault();
            return column == null ? Guid.Empty : column.Id;
        }
    }
}
