using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.ProductBacklog.Templates
{
    /// <summary>
    /// A named set of child items that can be added under a backlog item in one step.
    /// </summary>
    public class BacklogItemTemplate
    {
        public BacklogItemTemplate()
        {
            Items = new List<BacklogItemTemplateItem>();
        }

        public string Name { get; set; }
        public List<BacklogItemTemplateItem> Items { get; set; }
    }
}
