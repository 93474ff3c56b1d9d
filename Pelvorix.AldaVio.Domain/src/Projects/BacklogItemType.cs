namespace Pelvorix.AldaVio.Domain.Projects
{
    /// <summary>
    /// A work item type as the boards see it: its name and the description of its definition.
    /// </summary>
    public class BacklogItemType
    {
        public string Name { get; set; }

        public string Description { get; set; }
    }
}
