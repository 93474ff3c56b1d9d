/*
 * Validates a column by passing each of its column states, together with the project, to a work
 * item type state validator.
 */
using Pelvorix.AldaVio.Domain.Projects;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Validation.ColumnItems
{
  public class ColumnValidator
  {
    public ColumnValidator()
    {
      this.WorkItemTypeState = new WorkItemTypeStateValidator();
    }

    /// <summary>
    /// The protected setter lets a derived validator replace the state check.
    /// </summary>
    protected WorkItemTypeStateValidator WorkItemTypeState { get; set; }

    public void Validate(ColumnsItems.Column column, IProject project)
    {
      foreach (var columnState in column.ColumnStates)
      {
        this.WorkItemTypeState.Validate(columnState, project);
      }
    }
  }
}
