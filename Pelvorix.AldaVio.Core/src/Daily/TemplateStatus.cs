namespace Pelvorix.AldaVio.Core.Daily
{
    /// <summary>
    /// One state of one work item type of the project's process template.
    /// </summary>
    public class TemplateStatus
    {
        public string WorkItemType { get; set; }

        public string State { get; set; }
    }
}
