using System.Collections.Generic;
using Pelvorix.AldaVio.Projects;

namespace Pelvorix.AldaVio.Models
{
    /// <summary>
    /// Contain all type in domain aggregate.
    /// </summary>
    public interface IBacklogItem
    {
        /// <summary>
        /// Fields containing specific or common informations.
        /// </summary>
        Dictionary<string, BacklogItemField> Fields { get; }

        /// <summary>
        /// Project taken by this backlog item.
        /// </summary>
        IProject Project { get; }

        /// <summary>
        /// Actual type of this aggregate type.
        /// </summary>
        BacklogItemType BacklogItemType { get; }

        /// <summary>
        /// Take the backlog item iteration id.
        /// </summary>
        int IterationId { get; set; }

        /// <summary>
        /// Take the area id.
        /// </summary>
        int AreaId { get; set; }

        /// <summary>
        /// Take the backlog item id.
        /// </summary>
        int Id { get; set; }

        /// <summary>
        /// Take the work item last modification date and time.
        /// </summary>
        System.DateTime ChangedDate { get; set; }

        /// <summary>
        /// Indicates the state of this work item.
        /// </summary>
        string State { get; set; }

        /// <summary>
        /// Indicates if this backlog item is assigned to a user.
        /// </summary>
        bool IsAssigned { get; }

        /// <summary>
        /// Take the parent id.
        /// </summary>
        int ParentId { get; set; }

        /// <summary>
        /// Indicates if this backlog item is a child type in Tree mode.
        /// </summary>
        bool IsChild { get; }

        /// <summary>
        /// Take the rank value to use when we need to display in specific order.
        /// </summary>
        double Rank { get; set; }

        /// <summary>
        /// Take allowed states of this work item.
        /// </summary>
        List<string> AllowedStates { get; }

        /// <summary>
        /// Indicates if this item has at least one children.
        /// </summary>
        bool HasChildren { get; set; }

        /// <summary>
        /// Take the name of the user who is assigned to this work item.
        /// </summary>
        string AssignedTo { get; set; }

        /// <summary>
        /// Test if this backlog item is not in Done state ignoring upper and lower case.
        /// </summary>
        bool IsNotDone { get; set; }

        /// <summary>
        /// Take the column type.
        /// </summary>
        string ColumnType { get; set; }

        /// <summary>
        /// Indicates if this backlog item is the same type or one of type in the list.
        /// </summary>
        bool IsIn(string type);

        /// <summary>
        /// Take a value representing where this backlog item can be ranked or not.
        /// </summary>
        bool Rankable { get; set; }

        /// <summary>
        /// Take the backlog item title.
        /// </summary>
        string Title { get; set; }

    }
}
