using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.ProductBacklog.Templates
{
    /// <summary>
    /// One work item of a template, with the items to be created under it.
    /// </summary>
    public class BacklogItemTemplateItem
    {
        public BacklogItemTemplateItem()
        {
            Children = new List<BacklogItemTemplateItem>();
        }

        public string WorkItemType { get; set; }
        public string Title { get; set; }
        public List<BacklogItemTemplateItem> Children { get; set; }
    }
}
