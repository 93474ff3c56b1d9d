using System.Runtime.Serialization;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Projects;

namespace Pelvorix.AldaVio.Web.Classes.Dto
{
    /// <summary>
    /// A card of the task board for the board's script.
    /// </summary>
    [DataContract]
    public class TaskBoardCardItemDto
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string WorkItemType { get; set; }

        [DataMember]
        public string State { get; set; }

        [DataMember]
        public string AssignedTo { get; set; }

        [DataMember]
        public string AssignmentField { get; set; }

        public TaskBoardCardItemDto(IBacklogItem backlogItem, IProject project)
        {
            Id = backlogItem.Id;
            Title = backlogItem.Title;
            WorkItemType = backlogItem.BacklogItemType.Name;
            State = backlogItem.State;
            AssignedTo = backlogItem.AssignedTo;
            // The lookup uses WorkItemType as set above, so that assignment must come first; the
            // name must be one of the project's visible work item types.
            AssignmentField = project.AldaVioConfiguration.VisibleWorkItemTypes.GetWorkItemType(WorkItemType).AssignmentField;
        }
    }
}
