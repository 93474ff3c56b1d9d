// TFS stand-in: runs a WIQL query over the in-memory work items: flat work item queries, and link
// queries in the modes MustContain (default), MayContain, DoesNotContain and Recursive (trees).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TfsStandIn;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public class Query
    {
        private readonly WorkItemStore store;
        private readonly WiqlQuery query;
        private readonly int[] ids;

        public Query(WorkItemStore store, string wiql) : this(store, wiql, (IDictionary)null)
        {
        }

        /// <summary>Reads the work items of the given ids, in the order of the ids.</summary>
        public Query(WorkItemStore store, string wiql, int[] ids) : this(store, wiql, (IDictionary)null)
        {
            this.ids = ids;
        }

        public Query(WorkItemStore store, string wiql, IDictionary context)
        {
            this.store = store;
            query = WiqlQuery.Parse(wiql, context, store.User.DisplayName);
        }

        public bool IsLinkQuery => query.IsLinkQuery;

        /// <summary>The fields to read besides those the query selects.</summary>
        public List<string> DisplayFieldList { get; } = new List<string>();

        public WorkItemCollection RunQuery()
        {
            lock (store.Server.Lock)
            {
                List<Item> items = Items().Where(i => query.Where == null || query.Where.Evaluate(new Row(i, null, null))).ToList();
                if (ids != null) items = ids.Select(id => items.FirstOrDefault(i => i.Data.Id == id)).Where(i => i != null).ToList();
                return new WorkItemCollection((ids != null ? items : Order(items)).Select(i => new WorkItem(store, i.Data, query.AsOf.HasValue ? i.Values : null)));
            }
        }

        public WorkItemLinkInfo[] RunLinkQuery()
        {
            if (!query.IsLinkQuery) throw new ValidationException("TF248018: The query is not a link query.");
            lock (store.Server.Lock)
            {
                return RunLinks().ToArray();
            }
        }

        private sealed class Item
        {
            public WorkItemData Data;
            public Dictionary<string, object> Values;
        }

        private sealed class End
        {
            public Item Target;
            public LinkTypeData Type;
            public bool Forward;

            public string ImmutableName => Forward ? Type.ForwardImmutableName : Type.ReverseImmutableName;

            public int Id => Forward || !Type.IsDirectional ? Type.Id : -Type.Id;
        }

        private IEnumerable<Item> Items()
        {
            foreach (WorkItemData data in store.Server.WorkItems.Values.OrderBy(d => d.Id))
            {
                Dictionary<string, object> values = query.AsOf.HasValue ? data.AsOf(query.AsOf.Value) : data.Current;
                if (values != null) yield return new Item { Data = data, Values = values };
            }
        }

        private IEnumerable<Item> Order(IEnumerable<Item> items)
        {
            List<Item> list = items.ToList();
            list.Sort((a, b) =>
            {
                foreach (WiqlOrder order in query.OrderBy)
                {
                    int c = WiqlValues.Compare(Value(a, order.Field.Name), Value(b, order.Field.Name));
                    if (c != 0) return order.Descending ? -c : c;
                }
                return a.Data.Id.CompareTo(b.Data.Id);
            });
            return list;
        }

        private static object Value(Item item, string field)
        {
            if (item == null) return null;
            if (item.Values.TryGetValue(field, out object value)) return value;
            FieldData definition = item.Data.Type.FindField(field);
            return definition != null && item.Values.TryGetValue(definition.ReferenceName, out value) ? value : null;
        }

        private sealed class Row : IWiqlRow
        {
            private readonly Item source;
            private readonly Item target;
            private readonly End end;

            public Row(Item source, Item target, End end)
            {
                this.source = source;
                this.target = target;
                this.end = end;
            }

            public object Value(string side, string field)
            {
                if (field.StartsWith("System.Links.", StringComparison.OrdinalIgnoreCase))
                    return end == null ? null : field.EndsWith("LinkType", StringComparison.OrdinalIgnoreCase) ? end.ImmutableName : null;
                return Query.Value(side == "Target" ? target : source, field);
            }

            public bool Ever(string side, string field, Func<object, bool> test)
            {
                Item item = side == "Target" ? target : source;
                if (item == null) return false;
                FieldData definition = item.Data.Type.FindField(field);
                string reference = definition?.ReferenceName ?? field;
                return item.Data.Revisions.Any(r => r.Values.TryGetValue(reference, out object v) && test(v));
            }
        }

        /// <summary>Sorts the top-level conditions of the WHERE clause by the side they test.</summary>
        private void Split(out List<WiqlExpression> sourceTerms, out List<WiqlExpression> targetTerms, out List<WiqlExpression> linkTerms, out List<WiqlExpression> pairTerms)
        {
            sourceTerms = new List<WiqlExpression>();
            targetTerms = new List<WiqlExpression>();
            linkTerms = new List<WiqlExpression>();
            pairTerms = new List<WiqlExpression>();
            foreach (WiqlExpression term in query.Conjuncts())
            {
                var sides = new HashSet<string>(term.Fields().Select(f => f.IsLinkField ? "Link" : f.Side ?? "Source"));
                if (sides.Count != 1) pairTerms.Add(term);
                else if (sides.Contains("Source")) sourceTerms.Add(term);
                else if (sides.Contains("Target")) targetTerms.Add(term);
                else linkTerms.Add(term);
            }
        }

        private IEnumerable<WorkItemLinkInfo> RunLinks()
        {
            Split(out List<WiqlExpression> sourceTerms, out List<WiqlExpression> targetTerms, out List<WiqlExpression> linkTerms, out List<WiqlExpression> pairTerms);
            Dictionary<int, Item> items = Items().ToDictionary(i => i.Data.Id);

            bool Matches(List<WiqlExpression> terms, Row row) => terms.All(t => t.Evaluate(row));

            List<Item> sources = Order(items.Values.Where(i => Matches(sourceTerms, new Row(i, null, null)))).ToList();

            List<End> Ends(Item from)
            {
                var ends = new List<End>();
                foreach (LinkData link in store.Server.Links.Where(l => l.Added <= (query.AsOf ?? DateTime.MaxValue) && (l.Removed == null || l.Removed > (query.AsOf ?? DateTime.MaxValue))))
                {
                    Item other = null;
                    bool forward = true;
                    if (link.SourceId == from.Data.Id) items.TryGetValue(link.TargetId, out other);
                    else if (link.TargetId == from.Data.Id)
                    {
                        items.TryGetValue(link.SourceId, out other);
                        forward = !link.LinkType.IsDirectional;
                    }
                    if (other == null) continue;
                    var end = new End { Target = other, Type = link.LinkType, Forward = forward };
                    var row = new Row(from, other, end);
                    if (Matches(linkTerms, row) && Matches(targetTerms, row) && Matches(pairTerms, row)) ends.Add(end);
                }
                return Order(ends.Select(e => e.Target)).Select(t => ends.First(e => e.Target == t)).ToList();
            }

            string mode = (query.Mode ?? "MustContain").ToLowerInvariant();
            var result = new List<WorkItemLinkInfo>();
            if (mode == "recursive")
            {
                var emitted = new HashSet<int>();
                var sourceIds = new HashSet<int>(sources.Select(s => s.Data.Id));

                void Visit(Item node)
                {
                    foreach (End end in Ends(node))
                    {
                        if (!end.Forward || emitted.Contains(end.Target.Data.Id)) continue;
                        emitted.Add(end.Target.Data.Id);
                        result.Add(new WorkItemLinkInfo(node.Data.Id, end.Target.Data.Id, end.Id));
                        Visit(end.Target);
                    }
                }

                bool HasListedParent(Item item)
                {
                    return store.Server.ActiveLinks.Any(l => l.TargetId == item.Data.Id && l.LinkType.IsDirectional && sourceIds.Contains(l.SourceId)
                        && items.ContainsKey(l.SourceId) && Matches(linkTerms, new Row(items[l.SourceId], item, new End { Target = item, Type = l.LinkType, Forward = true })));
                }

                foreach (Item root in sources.Where(s => !HasListedParent(s)).Concat(sources))
                {
                    if (emitted.Contains(root.Data.Id)) continue;
                    emitted.Add(root.Data.Id);
                    result.Add(new WorkItemLinkInfo(0, root.Data.Id, 0));
                    Visit(root);
                }
                return result;
            }

            foreach (Item source in sources)
            {
                List<End> ends = mode == "doesnotcontain" || mode == "maycontain" || mode == "mustcontain" ? Ends(source) : new List<End>();
                if (mode == "mustcontain" && ends.Count == 0) continue;
                if (mode == "doesnotcontain")
                {
                    if (ends.Count == 0) result.Add(new WorkItemLinkInfo(0, source.Data.Id, 0));
                    continue;
                }
                result.Add(new WorkItemLinkInfo(0, source.Data.Id, 0));
                result.AddRange(ends.Select(e => new WorkItemLinkInfo(source.Data.Id, e.Target.Data.Id, e.Id)));
            }
            return result;
        }
    }
}
