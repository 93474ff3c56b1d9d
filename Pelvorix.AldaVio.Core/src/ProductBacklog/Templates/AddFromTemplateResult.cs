using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.ProductBacklog.Templates
{
    /// <summary>
    /// What applying a template created under ParentId; Message is empty when every item was
    /// created.
    /// </summary>
    public class AddFromTemplateResult
    {
        public string Message { get; set; }
        public int NumberOfCreatedItems { get; set; }
        public List<int> CreatedItemIds { get; set; }
        public int ParentId { get; set; }
    }
}
