/*
 * Holds a tree node with an integer id, a link value and child nodes, and walks its subtree lazily
 * in pre-order. The paired methods recurse into each other, and the children are assumed to form a
 * tree.
 */
namespace Pelvorix.AldaVio.Domain.Core.ProductBacklog
{
	using System.Collections.Generic;
	using System.Linq;

	public partial class NodeTree<TLink>
	{
		public class Node<T>
		{
			public int Id { get; set; }
			public T Link { get; set; }
			private List<Node<T>> children = new List<Node<T>>();

			public void Add(Node<T> child)
			{
				this.children.Add(child);
			}

			/// <summary>
			/// Yields descendant ids only, without this node's own id; TraverseIds puts this node's
			/// id first.
			/// </summary>
			public IEnumerable<int> Traverse()
			{
				return children.SelectMany(child => child.TraverseIds());
			}

			public IEnumerable<int> TraverseIds()
			{
				yield return Id;

				foreach (var childId in Traverse())
				{
					yield return childId;
				}
			}

			public int Count()
			{
				// Counts this node plus every descendant, so a leaf counts as 1.
				return 1 + children.Sum(child => child.Count());
			}

			public IEnumerable<T> Values()
			{
				return children.SelectMany(child => child.TraverseValues());
			}

			public IEnumerable<T> TraverseValues()
			{
				yield return Link;

				foreach (var childLink in Values())
				{
					yield return childLink;
				}
			}
		}
	}
}
