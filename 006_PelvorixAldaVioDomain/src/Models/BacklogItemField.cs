namespace Pelvorix.AldaVio.Domain.Models
{
    /// <summary>
    /// The value of one work item field as a backlog item holds it.
    /// </summary>
    public class BacklogItemField
    {
        public string ReferenceName { get; set; }

        public object Value { get; set; }

        public bool IsEditable { get; set; }
    }
}
