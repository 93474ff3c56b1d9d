/*
 * Builds a forest of Node<TLink> from links that carry a source id and a target id, then walks,
 * counts and slices it. BuildFromLinks makes one node per target id, attaches each node under the
 * node for its source, and makes the nodes that appear only with source 0 into roots. The tree
 * holds only root nodes; Values, Traverse and Count reach the rest through each node's own
 * recursion.
 */
namespace Pelvorix.AldaVio.Domain.Core.ProductBacklog
{
	using System.Collections.Generic;
	using System.Linq;

	public partial class NodeTree<TLink>
	{
		private readonly List<Node<TLink>> children = new List<Node<TLink>>();

		public void Add(Node<TLink> child)
		{
			children.Add(child);
		}

		public IEnumerable<Node<TLink>> Nodes => children;

		public IEnumerable<TLink> Values()
		{
			return children.SelectMany(child => child.TraverseValues());
		}

		public IEnumerable<int> Traverse()
		{
			return children.SelectMany(child => child.TraverseIds());
		}

		public int Count()
		{
			// Roots have no count of their own here; each root's Count already includes itself.
			return children.Sum(child => child.Count());
		}

		/// <summary>
		/// Takes whole root subtrees until at least minimalNumber nodes are taken, while still
		/// counting the rest for the total. Root sizes 3, 4 and 2 with minimum 5: after 3 (under 5)
		/// the second root is taken too, giving 7; the third is only counted, so taken is 7 and
		/// total is 9. A minimum of 0 or less takes nothing. The new tree shares the same node
		/// objects.
		/// </summary>
		public NodeTree<TLink> TakeAtLeastNumerOfNodes(int minimalNumber, out int numberOfNodesTaken, out int totalNumberOfNodes)
		{
			var total = new NodeTree<TLink>();
			var numberOfNodes = 0;
			var snapShot = 0;
			foreach (var child in children)
			{
				if (numberOfNodes < minimalNumber)
				{
					numberOfNodes += child.Count();
					total.Add(child);
					snapShot = numberOfNodes;
				}
				else
				{
					numberOfNodes += child.Count();
				}
			}

			numberOfNodesTaken = snapShot;
			totalNumberOfNodes = numberOfNodes;
			return total;
		}

		public static NodeTree<TLink> BuildFromLinks(ICollection<TLink> links, System.Func<TLink, int> getSource, System.Func<TLink, int> getTarget)
		{
			var tree = new NodeTree<TLink>();

			var nodes = new Dictionary<int, Node<TLink>>();

			var sources = new HashSet<int>();
			var targets = new HashSet<int>();
			
			foreach (var link in links)
			{
				var current = new Node<TLink>()
				{
					Id = getTarget(link),
					Link = link
				};

				// A stored node is replaced only while its link has source 0, so once a link with
				// a real parent is stored for a target id, later links for that id do not replace
				// it.
				if (!nodes.ContainsKey(current.Id) || getSource(nodes[current.Id].Link) == 0)
				{
					nodes[current.Id] = current;
				}

				// Despite the names, both sets hold target ids: one for ids that have a parent
				// link, the other for ids that appear with source 0.
				if (getSource(link) != 0)
					sources.Add(current.Id);
				else
					targets.Add(current.Id);
			}

			// Ids that appear only with source 0 and never under a parent become roots; for links
			// (0→1), (1→2), (1→3) only id 1 qualifies.
			var orphans = targets.Except(sources).ToArray();

			foreach (var link in links)
			{
				var target = getTarget(link);
				var source = getSource(link);

				var current = nodes[target];

				if (source == 0)
				{
					if (orphans.Contains(target))
					{
						tree.Add(current);
					}
				}
				else
				{
					// Throws KeyNotFoundException when a source id never appears as a target. A
					// target linked under two parents is added to both.
					var parent = nodes[source];

					parent.Add(current);
				}
			}
			return tree;
		}
	}
}
