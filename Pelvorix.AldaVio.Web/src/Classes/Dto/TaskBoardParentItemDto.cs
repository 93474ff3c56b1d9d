using System.Runtime.Serialization;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Projects;

namespace Pelvorix.AldaVio.Web.Classes.Dto
{
    /// <summary>
    /// A row of the task board for the board's script: a parent card, or row 0 for the items
    /// without a parent.
    /// </summary>
    [DataContract]
    public class TaskBoardParentItemDto
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public TaskBoardCardItemDto Item { get; set; }

        public TaskBoardParentItemDto(int id)
        {
            Id = id;
        }

        public TaskBoardParentItemDto(IBacklogItem backlogItem, IProject project) : this(backlogItem.Id)
        {
            Item = new TaskBoardCardItemDto(backlogItem, project);
        }
    }
}
