namespace Pelvorix.AldaVio.Domain.Models
{
    /// <summary>
    /// The value of one work item field as a backlog item holds it.
    /// </summary>
    public class BacklogItemField
    {
        public object Value { get; set; }
    }
}
