using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Models
{
    /// <summary>
    /// An area node of the project, with the areas below it.
    /// </summary>
    public class Area
    {
        public Area()
        {
            ChildAreas = new List<Area>();
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }

        public int Level { get; set; }

        public List<Area> ChildAreas { get; private set; }

        /// <summary>
        /// Moves the items into this area.
        /// </summary>
        public void Assign(IEnumerable<IBacklogItem> backlogItems)
        {
            foreach (var backlogItem in backlogItems)
                backlogItem.AreaId = Id;
        }
    }
}
