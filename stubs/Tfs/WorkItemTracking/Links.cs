// TFS stand-in: work item link types and the links of a work item. A hierarchy link is kept once,
// from parent to child; each work item sees it from its own end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TfsStandIn;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public struct WorkItemLinkInfo
    {
        public WorkItemLinkInfo(int sourceId, int targetId, int linkTypeId)
        {
            SourceId = sourceId;
            TargetId = targetId;
            LinkTypeId = linkTypeId;
        }

        public int SourceId { get; }

        public int TargetId { get; }

        public int LinkTypeId { get; }
    }

    public class WorkItemLinkType
    {
        public enum Topology
        {
            Network,
            DirectedNetwork,
            Dependency,
            Tree
        }

        internal WorkItemLinkType(LinkTypeData data)
        {
            Data = data;
            ForwardEnd = new WorkItemLinkTypeEnd(this, true);
            ReverseEnd = data.IsDirectional ? new WorkItemLinkTypeEnd(this, false) : ForwardEnd;
        }

        internal LinkTypeData Data { get; }

        public string ReferenceName => Data.ReferenceName;

        public WorkItemLinkTypeEnd ForwardEnd { get; }

        public WorkItemLinkTypeEnd ReverseEnd { get; }

        public Topology LinkTopology => (Topology)Enum.Parse(typeof(Topology), Data.Topology);
    }

    public class WorkItemLinkTypeEnd
    {
        internal WorkItemLinkTypeEnd(WorkItemLinkType linkType, bool forward)
        {
            LinkType = linkType;
            IsForwardLink = forward;
        }

        public WorkItemLinkType LinkType { get; }

        public bool IsForwardLink { get; }

        public int Id => IsForwardLink ? LinkType.Data.Id : -LinkType.Data.Id;

        public string Name => IsForwardLink ? LinkType.Data.ForwardName : LinkType.Data.ReverseName;

        public string ImmutableName => IsForwardLink ? LinkType.Data.ForwardImmutableName : LinkType.Data.ReverseImmutableName;

        public WorkItemLinkTypeEnd OppositeEnd => IsForwardLink ? LinkType.ReverseEnd : LinkType.ForwardEnd;
    }

    public class WorkItemLinkTypeCollection : IEnumerable<WorkItemLinkType>
    {
        private readonly List<WorkItemLinkType> linkTypes;

        internal WorkItemLinkTypeCollection(IEnumerable<WorkItemLinkType> linkTypes)
        {
            this.linkTypes = linkTypes.ToList();
            LinkTypeEnds = new WorkItemLinkTypeEndCollection(this.linkTypes.SelectMany(l => new[] { l.ForwardEnd, l.ReverseEnd }).Distinct());
        }

        public WorkItemLinkType this[string referenceName] => linkTypes.First(l => string.Equals(l.ReferenceName, referenceName, StringComparison.OrdinalIgnoreCase));

        public WorkItemLinkTypeEndCollection LinkTypeEnds { get; }

        public IEnumerator<WorkItemLinkType> GetEnumerator() => linkTypes.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class WorkItemLinkTypeEndCollection : IEnumerable<WorkItemLinkTypeEnd>
    {
        private readonly List<WorkItemLinkTypeEnd> ends;

        internal WorkItemLinkTypeEndCollection(IEnumerable<WorkItemLinkTypeEnd> ends)
        {
            this.ends = ends.ToList();
        }

        /// <summary>Finds an end by its immutable name or its display name.</summary>
        public WorkItemLinkTypeEnd this[string name] => ends.First(e => string.Equals(e.ImmutableName, name, StringComparison.OrdinalIgnoreCase) || string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));

        public IEnumerator<WorkItemLinkTypeEnd> GetEnumerator() => ends.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class WorkItemLink
    {
        public WorkItemLink(WorkItemLinkTypeEnd linkTypeEnd, int targetId)
        {
            LinkTypeEnd = linkTypeEnd;
            TargetId = targetId;
        }

        internal WorkItemLink(WorkItemLinkTypeEnd linkTypeEnd, int sourceId, int targetId) : this(linkTypeEnd, targetId)
        {
            SourceId = sourceId;
        }

        public WorkItemLinkTypeEnd LinkTypeEnd { get; }

        public int SourceId { get; internal set; }

        public int TargetId { get; }

        /// <summary>The stored link that this end stands for, parent to child for a hierarchy.</summary>
        internal bool Matches(LinkData link)
        {
            if (!ReferenceEquals(link.LinkType, LinkTypeEnd.LinkType.Data) && link.LinkType.ReferenceName != LinkTypeEnd.LinkType.ReferenceName) return false;
            if (LinkTypeEnd.IsForwardLink || !LinkTypeEnd.LinkType.Data.IsDirectional)
                return (link.SourceId == SourceId && link.TargetId == TargetId) || (!LinkTypeEnd.LinkType.Data.IsDirectional && link.SourceId == TargetId && link.TargetId == SourceId);
            return link.SourceId == TargetId && link.TargetId == SourceId;
        }
    }

    public class WorkItemLinkCollection : IEnumerable
    {
        private readonly WorkItem workItem;

        internal WorkItemLinkCollection(WorkItem workItem)
        {
            this.workItem = workItem;
        }

        private List<WorkItemLink> Links()
        {
            var links = new List<WorkItemLink>();
            TfsServer server = workItem.Store.Server;
            if (workItem.Id != 0)
            {
                lock (server.Lock)
                {
                    foreach (LinkData link in server.ActiveLinks)
                    {
                        var type = new WorkItemLinkType(link.LinkType);
                        if (link.SourceId == workItem.Id) links.Add(new WorkItemLink(type.ForwardEnd, workItem.Id, link.TargetId));
                        else if (link.TargetId == workItem.Id) links.Add(new WorkItemLink(type.ReverseEnd, workItem.Id, link.SourceId));
                    }
                }
            }
            foreach (LinkChange change in workItem.LinkChanges)
            {
                if (change.Added) links.Add(change.Link);
                else links.RemoveAll(l => l.LinkTypeEnd.ImmutableName == change.Link.LinkTypeEnd.ImmutableName && l.TargetId == change.Link.TargetId);
            }
            return links;
        }

        public int Count => Links().Count;

        public WorkItemLink this[int index] => Links()[index];

        public void Add(WorkItemLink link)
        {
            link.SourceId = workItem.Id;
            workItem.LinkChanges.Add(new LinkChange { Link = link, Added = true });
        }

        public void Remove(WorkItemLink link)
        {
            workItem.LinkChanges.Add(new LinkChange { Link = link, Added = false });
        }

        public IEnumerator GetEnumerator() => Links().GetEnumerator();
    }

    internal class LinkChange
    {
        /// <summary>The stored links that the removals among the changes take away.</summary>
        public static List<LinkData> Removed(TfsServer server, IEnumerable<LinkChange> changes)
        {
            return changes.Where(c => !c.Added).SelectMany(c => server.ActiveLinks.Where(l => c.Link.Matches(l))).ToList();
        }

        public WorkItemLink Link;
        public bool Added;

        private (int Source, int Target) Stored(WorkItem owner)
        {
            bool forward = Link.LinkTypeEnd.IsForwardLink || !Link.LinkTypeEnd.LinkType.Data.IsDirectional;
            return forward ? (owner.Id, Link.TargetId) : (Link.TargetId, owner.Id);
        }

        /// <summary>
        /// Refuses a link to a missing item, a second parent or a loop in a tree; links that the same
        /// save removes do not count.
        /// </summary>
        public void Check(TfsServer server, WorkItem owner, ICollection<LinkData> removed)
        {
            if (!Added) return;
            if (!server.WorkItems.ContainsKey(Link.TargetId))
                throw new WorkItemLinkValidationException("TF201035: The work item " + Link.TargetId + " does not exist.");
            LinkTypeData type = Link.LinkTypeEnd.LinkType.Data;
            if (type.Topology != "Tree" || owner.Id == 0) return;
            (int source, int target) = Stored(owner);
            List<LinkData> links = server.ActiveLinks.Where(l => !removed.Contains(l)).ToList();
            if (links.Any(l => l.LinkType == type && l.TargetId == target && l.SourceId != source))
                throw new WorkItemLinkValidationException("TF201065: You can not add a " + type.ForwardName + " link from work item " + source + " to work item " + target + ". A work item can only have one " + type.ReverseName + " link.");
            for (int ancestor = source; ancestor != 0;)
            {
                if (ancestor == target)
                    throw new WorkItemLinkValidationException("TF201036: You cannot add a " + type.ForwardName + " link between work items " + source + " and " + target + " because it would create a circular relationship.");
                ancestor = links.Where(l => l.LinkType == type && l.TargetId == ancestor).Select(l => l.SourceId).FirstOrDefault();
            }
        }

        public void Apply(TfsServer server, WorkItem owner, DateTime time)
        {
            Link.SourceId = owner.Id;
            (int source, int target) = Stored(owner);
            LinkTypeData type = Link.LinkTypeEnd.LinkType.Data;
            if (Added)
            {
                if (!server.ActiveLinks.Any(l => l.LinkType == type && l.SourceId == source && l.TargetId == target))
                    server.Links.Add(new LinkData { SourceId = source, TargetId = target, LinkType = type, Added = time });
            }
            else
            {
                foreach (LinkData link in server.ActiveLinks.Where(l => Link.Matches(l)).ToList()) link.Removed = time;
            }
        }
    }
}
