/*
 * Keeps a cursor into a tree of nodes whose start and end offsets are stored relative to their
 * parent's start, and edits that tree as ranges are added, closed or removed and as text is
 * inserted or deleted. The cursor is made of the current node, a child index within it and a stack
 * of ancestor entries; offsetBase holds the absolute start of the current node's parent, so
 * absolute positions are rebuilt by summing starts on the way down. Most public methods first
 * position the cursor with Aug, then walk with ru2, PopToParent and childIndex++. They report each
 * changed span to the manager through qH4. Copies made by Gu7, IuS and EuH carry their own
 * ancestor list but share the nodes, so edits through any copy change the same tree.
 */
using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;

namespace QuaneniaSoftware.Internal
{
	internal class Eb
	{
		/// <summary>
		/// Saved parent and the child index the cursor was at within it, so PopToParent can resume
		/// the walk at the same sibling.
		/// </summary>
		private struct AncestorEntry
		{
			public int ChildIndex;

			public At Node;

			public AncestorEntry(At node, int childIndex)
			{
				RuntimeInitializer.Initialize();
				Node = node;
				ChildIndex = childIndex;
			}
		}

		/// <summary>
		/// Absolute start of the current node's parent: the sum of the starts of every node pushed
		/// so far, root included; zero at the root.
		/// </summary>
		private int offsetBase;

		private At currentNode;

		private KJ manager;

		/// <summary>
		/// Position among the current node's children: the child to descend into next, or an
		/// insertion point, so it can equal the child count.
		/// </summary>
		private int childIndex;

		/// <summary>
		/// Index 0 is the immediate parent and the last entry is the root; null until the first
		/// PushChild.
		/// </summary>
		private List<AncestorEntry> ancestors;

		public Eb(KJ manager, At node)
		{
			RuntimeInitializer.Initialize();
			this.manager = manager;
			currentNode = node;
		}

		/// <summary>
		/// Copies the ancestor list so the new cursor can move without disturbing this one; the
		/// nodes themselves stay shared.
		/// </summary>
		private Eb(Eb source)
		{
			RuntimeInitializer.Initialize();
			offsetBase = source.offsetBase;
			currentNode = source.currentNode;
			manager = source.manager;
			if (source.ancestors != null && source.ancestors.Count > 0)
			{
				ancestors = new List<AncestorEntry>(source.ancestors);
			}
			childIndex = source.childIndex;
		}

		private bool IsOffsetInChild(int index, int offset)
		{
			if (index < 0)
			{
				return false;
			}
			if (!currentNode.mHp())
			{
				return false;
			}
			if (index >= currentNode.dHB().Count)
			{
				return false;
			}
			int relativeOffset = offset - offsetBase - currentNode.puU();
			if (currentNode.dHB()[index].puU() > relativeOffset)
			{
				return false;
			}
			return GetChildEndOffset(index) > relativeOffset;
		}

		/// <summary>
		/// Moves the current node's children, from childIndex on, that start at or after endOffset
		/// into target at insertIndex, rebasing them by offsetDelta into target's coordinates.
		/// Children ending before endOffset stay. A child starting at endOffset - 1 is removed and
		/// its children lifted. A child straddling endOffset is searched recursively and then given
		/// an open end (-1). Returns endOffset raised to the last child's end.
		/// </summary>
		private int TransferChildren(At target, int insertIndex, int offsetDelta, int endOffset)
		{
			int result = endOffset;
			if (!currentNode.mHp())
			{
				return result;
			}
			result = Math.Max(result, currentNode.dHB()[currentNode.dHB().Count - 1].Xub());
			while (childIndex < currentNode.dHB().Count)
			{
				int childStart = currentNode.dHB()[childIndex].puU();
				if (offsetDelta + childStart >= endOffset)
				{
					while (childIndex < currentNode.dHB().Count)
					{
						At child = currentNode.dHB()[childIndex];
						child.Xue(child.puU() + offsetDelta);
						if (!child.mHv())
						{
							child.Qu4(child.Xub() + offsetDelta);
						}
						target.dHB().Insert(insertIndex++, child);
						currentNode.dHB().RemoveAt(childIndex);
					}
					return result;
				}
				if (offsetDelta + childStart == endOffset - 1)
				{
					ru2(childIndex);
					SuD(true);
					continue;
				}
				int childEnd = GetChildEndOffset(childIndex);
				if (offsetDelta + childEnd < endOffset)
				{
					childIndex++;
					continue;
				}
				ru2(childIndex);
				TransferChildren(target, insertIndex, offsetDelta + currentNode.puU(), endOffset);
				PopToParent();
				if (childIndex < currentNode.dHB().Count)
				{
					currentNode.dHB()[childIndex++].Qu4(-1);
				}
			}
			return result;
		}

		/// <summary>
		/// The root counts as containing every offset, so upward searches stop there.
		/// </summary>
		private bool ContainsOffset(int offset)
		{
			if (currentNode.kHW())
			{
				return true;
			}
			int relativeOffset = offset - offsetBase;
			if (currentNode.puU() > relativeOffset)
			{
				return false;
			}
			return GetEndOffset() > relativeOffset;
		}

		/// <summary>
		/// Calls lHU on the cursor's node and on each non-root ancestor for which XH0() holds,
		/// walking a copy so this cursor stays put.
		/// </summary>
		private void NotifyCollapsedNodes()
		{
			if (currentNode.kHW())
			{
				return;
			}
			if (currentNode.XH0())
			{
				manager.lHU(this, (bool?)false);
			}
			if (!HasCollapsedAncestor())
			{
				return;
			}
			Eb eb = EuH();
			if (eb == null)
			{
				return;
			}
			while (!eb.luT().kHW())
			{
				if (eb.luT().XH0())
				{
					manager.lHU(eb, (bool?)false);
				}
				eb.zu6();
			}
		}

		/// <summary>
		/// A child for which mHv() holds has no stored end and ends where the current node ends,
		/// rebased into the current node's coordinates.
		/// </summary>
		private int GetChildEndOffset(int index)
		{
			At child = currentNode.dHB()[index];
			if (child.mHv())
			{
				return GetEndOffset() - currentNode.puU();
			}
			return child.Xub();
		}

		/// <summary>
		/// Returns the end in the parent's coordinates. For an mHv() node it climbs ancestors until
		/// one has a stored end, subtracting each ancestor's start to come back down; if none has
		/// one, it uses manager.FHs(). Example: parent at 10 with end 50, current node open: result
		/// 50 - 10 = 40, and Kun gives offsetBase + 40.
		/// </summary>
		private int GetEndOffset()
		{
			if (!currentNode.mHv())
			{
				return currentNode.Xub();
			}
			int delta = 0;
			if (ancestors != null)
			{
				foreach (AncestorEntry entry in ancestors)
				{
					delta -= entry.Node.puU();
					if (!entry.Node.mHv())
					{
						return entry.Node.Xub() + delta;
					}
				}
			}
			return manager.FHs() + delta;
		}

		private bool HasCollapsedAncestor()
		{
			foreach (AncestorEntry entry in ancestors)
			{
				if (entry.Node.XH0())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Adding the current start to offsetBase lets Uuc turn the child's relative start into an
		/// absolute one.
		/// </summary>
		private void PushChild(At child)
		{
			if (ancestors == null)
			{
				ancestors = new List<AncestorEntry>(2);
			}
			ancestors.Insert(0, new AncestorEntry(currentNode, childIndex));
			offsetBase += currentNode.puU();
			currentNode = child;
			childIndex = 0;
		}

		/// <summary>
		/// A no-op at the root.
		/// </summary>
		private void PopToParent()
		{
			if (ancestors == null || ancestors.Count == 0)
			{
				return;
			}
			AncestorEntry entry = ancestors[0];
			ancestors.RemoveAt(0);
			offsetBase -= entry.Node.puU();
			currentNode = entry.Node;
			childIndex = entry.ChildIndex;
		}

		/// <summary>
		/// Adds a node for range. First, nodes around the start that begin at range start or end
		/// before range end are removed with their children lifted. Then nodes around range end - 1
		/// that start inside the range but do not end exactly at range end are removed too. The new
		/// node is inserted at the start, and later siblings beginning before its end move into it.
		/// Always returns true.
		/// </summary>
		public bool cul(IOutliningNodeDefinition definition, TextRange range)
		{
			Aug(range.StartOffset);
			while (!currentNode.kHW())
			{
				if (Uuc() == range.StartOffset || Kun() < range.EndOffset)
				{
					SuD(true);
				}
				else
				{
					break;
				}
			}
			Aug(range.EndOffset - 1);
			// Nodes starting inside the range and ending exactly at range end are kept and stepped
			// over; they become children of the new node below.
			while (!currentNode.kHW() && Uuc() >= range.StartOffset)
			{
				if (Kun() != range.EndOffset)
				{
					SuD(true);
				}
				else
				{
					zu6();
				}
			}
			Aug(range.StartOffset);
			At node = new At(definition);
			node.Xue(range.StartOffset - offsetBase - currentNode.puU());
			node.Qu4(range.EndOffset - offsetBase - currentNode.puU());
			currentNode.dHB().Insert(childIndex++, node);
			while (childIndex < currentNode.dHB().Count)
			{
				At child = currentNode.dHB()[childIndex];
				if (child.puU() >= node.Xub())
				{
					break;
				}
				currentNode.dHB().RemoveAt(childIndex);
				// Rebase into the new node's coordinates. Example: new node at 10, child at 14-18
				// becomes 4-8.
				child.Xue(child.puU() - node.puU());
				if (!child.mHv())
				{
					child.Qu4(child.Xub() - node.puU());
				}
				node.dHB().Add(child);
			}
			Aug(range.StartOffset);
			manager.qH4(new TextSnapshotRange(((ITextDocument)manager.Document).CurrentSnapshot, range));
			return true;
		}

		/// <summary>
		/// Inserts a zero-length node at the current childIndex, so the cursor must already be
		/// positioned at offset. It then enters the node and opens its end with bu9, which takes in
		/// the following siblings.
		/// </summary>
		public void Vu1(IOutliningNodeDefinition definition, int offset)
		{
			At node = new At(definition);
			node.Xue(offset - offsetBase - currentNode.puU());
			node.Qu4(node.puU());
			currentNode.dHB().Insert(childIndex, node);
			manager.qH4(new TextSnapshotRange(((ITextDocument)manager.Document).CurrentSnapshot, offset, offset));
			ru2(childIndex);
			bu9();
		}

		/// <summary>
		/// Climbs past nodes not containing offset, enters the child holding it, and returns the
		/// absolute start of the child at the cursor, or the last offset inside the current node if
		/// no child is left.
		/// </summary>
		public int Jui(int offset)
		{
			if (offset < manager.FHs())
			{
				if (!ContainsOffset(offset))
				{
					while (!currentNode.kHW())
					{
						PopToParent();
						childIndex++;
						if (ContainsOffset(offset))
						{
							break;
						}
					}
				}
				if (currentNode.mHp() && childIndex < currentNode.dHB().Count && IsOffsetInChild(childIndex, offset))
				{
					PushChild(currentNode.dHB()[childIndex]);
				}
			}
			if (currentNode.mHp() && childIndex < currentNode.dHB().Count)
			{
				return offsetBase + currentNode.puU() + currentNode.dHB()[childIndex].puU();
			}
			return offsetBase + GetEndOffset() - 1;
		}

		/// <summary>
		/// One step of a depth-first walk: enter the child at childIndex, or climb and move to the
		/// next sibling. With skipCollapsed, children of nodes for which XH0() holds are skipped.
		/// Returns false once the root has no children left.
		/// </summary>
		public bool Mu5(bool skipCollapsed)
		{
			if (!skipCollapsed || !currentNode.XH0())
			{
				if (currentNode.mHp() && childIndex < currentNode.dHB().Count)
				{
					ru2(childIndex);
					return true;
				}
			}
			if (currentNode.kHW())
			{
				return false;
			}
			PopToParent();
			childIndex++;
			return Mu5(skipCollapsed);
		}

		public Eb IuS(int index)
		{
			if (index >= 0 && index < currentNode.dHB().Count)
			{
				Eb eb = new Eb(this);
				eb.childIndex = index;
				eb.PushChild(currentNode.dHB()[index]);
				return eb;
			}
			return null;
		}

		public Eb Gu7()
		{
			return new Eb(this);
		}

		public Eb EuH()
		{
			if (currentNode.kHW())
			{
				return null;
			}
			Eb eb = new Eb(this);
			eb.PopToParent();
			return eb;
		}

		/// <summary>
		/// Gives the current node a stored end at offset and moves children starting at or after it
		/// out to the parent, right after this node. Throws if offset is not past the node's start.
		/// The cursor ends on the parent, at the next sibling.
		/// </summary>
		public void vuu(int offset)
		{
			if (currentNode.kHW())
			{
				return;
			}
			int relativeOffset = offset - offsetBase;
			if (currentNode.puU() >= relativeOffset)
			{
				throw new ArgumentOutOfRangeException(EncodedStrings.Get(38944), EncodedStrings.Get(38960));
			}
			// Children need moving only if some remain at the cursor and the last one is open (-1)
			// or reaches the new end in the parent's coordinates.
			bool flag = currentNode.mHp() && childIndex < currentNode.dHB().Count && (currentNode.dHB()[currentNode.dHB().Count - 1].Xub() == -1 || currentNode.dHB()[currentNode.dHB().Count - 1].Xub() + currentNode.puU() >= relativeOffset);
			currentNode.Qu4(relativeOffset);
			int endOffset = relativeOffset;
			if (flag)
			{
				// A copy walks the children so this cursor stays on the node; the returned end
				// widens the reported span.
				endOffset = Gu7().TransferChildren(ancestors[0].Node, ancestors[0].ChildIndex + 1, currentNode.puU(), relativeOffset);
			}
			int num = offsetBase + endOffset;
			manager.qH4(new TextSnapshotRange(((ITextDocument)manager.Document).CurrentSnapshot, Uuc(), num));
			PopToParent();
			childIndex++;
		}

		public int Kun()
		{
			return offsetBase + GetEndOffset();
		}

		public TextSnapshotRange NuN()
		{
			return new TextSnapshotRange(((ITextDocument)manager.Document).CurrentSnapshot, Uuc(), Kun());
		}

		public int Uuc()
		{
			return offsetBase + currentNode.puU();
		}

		public At luT()
		{
			return currentNode;
		}

		/// <summary>
		/// Binary search in the style of List.BinarySearch: returns the index of the child
		/// containing offset, or the complement of its insertion point. Example: children 0-5 and
		/// 10-20, offset 7: mid 0 moves low to 1, mid 1 moves high to 0, so ~1 is returned.
		/// </summary>
		public int Ju8(int offset)
		{
			if (!currentNode.mHp())
			{
				return -1;
			}
			int relativeOffset = offset - offsetBase - currentNode.puU();
			int low = 0;
			int high = currentNode.dHB().Count - 1;
			while (low <= high)
			{
				int mid = (low + high) / 2;
				int childStart = currentNode.dHB()[mid].puU();
				if (relativeOffset >= childStart && relativeOffset < GetChildEndOffset(mid))
				{
					return mid;
				}
				if (relativeOffset >= childStart)
				{
					low = mid + 1;
				}
				else
				{
					high = mid - 1;
				}
			}
			// -1 is ~0: the offset lies before every child.
			if (high < 0)
			{
				return -1;
			}
			if (relativeOffset >= currentNode.dHB()[high].puU())
			{
				return ~(high + 1);
			}
			return ~high;
		}

		public KJ Fuh()
		{
			return manager;
		}

		/// <summary>
		/// Climbs to the outermost non-root ancestor for which XH0() holds. Entries are scanned
		/// from the root inward. After a climb the remaining entries are the already rejected outer
		/// ones, and Math.Min keeps index inside the shrunken list.
		/// </summary>
		public void dux()
		{
			if (ancestors == null)
			{
				return;
			}
			for (int index = ancestors.Count - 1; index >= 0; index--)
			{
				At node = ancestors[index].Node;
				if (node == null || !node.XH0() || node.kHW())
				{
					continue;
				}
				while (luT() != node)
				{
					zu6();
					index = Math.Min(index, ancestors.Count);
				}
			}
		}

		public void ru2(int index)
		{
			if (index >= 0 && currentNode.mHp() && index < currentNode.dHB().Count)
			{
				childIndex = index;
				PushChild(currentNode.dHB()[index]);
			}
		}

		/// <summary>
		/// Resets to the root, then descends into the deepest node containing offset, leaving
		/// childIndex at the insertion point. When offset equals manager.FHs(), it follows trailing
		/// mHv() children instead and points past the last child.
		/// </summary>
		public void Aug(int offset)
		{
			IuE();
			if (offset == manager.FHs())
			{
				while (currentNode.mHp() && currentNode.dHB()[currentNode.dHB().Count - 1].mHv())
				{
					ru2(currentNode.dHB().Count - 1);
				}
				childIndex = currentNode.mHp() ? currentNode.dHB().Count : 0;
				return;
			}
			while (true)
			{
				int index = Ju8(offset);
				if (index < 0)
				{
					childIndex = ~index;
					return;
				}
				childIndex = index;
				PushChild(currentNode.dHB()[childIndex]);
			}
		}

		public void zu6()
		{
			if (!currentNode.kHW())
			{
				PopToParent();
			}
		}

		public int EuA()
		{
			if (ancestors == null)
			{
				return 0;
			}
			return ancestors.Count;
		}

		/// <summary>
		/// Gives the current node an open end (-1) and moves its later siblings into it. They go
		/// under the deepest chain of trailing mHv() children, rebased by the starts summed along
		/// that chain. Siblings whose rebased start is not positive are dropped. Reports the span
		/// from the old end to the new one.
		/// </summary>
		public void bu9()
		{
			if (currentNode.kHW() || currentNode.mHv())
			{
				return;
			}
			int oldEnd = Kun();
			currentNode.Qu4(-1);
			if (currentNode.XH0())
			{
				manager.lHU(this, (bool?)false);
			}
			At parent = ancestors[0].Node;
			int index = ancestors[0].ChildIndex + 1;
			if (parent.mHp() && index < parent.dHB().Count)
			{
				At target = currentNode;
				// Example: node at 10 with no open last child; a sibling at 30 becomes its child
				// at 20.
				int delta = -target.puU();
				while (target.mHp() && target.dHB()[target.dHB().Count - 1].mHv())
				{
					target = target.dHB()[target.dHB().Count - 1];
					delta -= target.puU();
				}
				while (index < parent.dHB().Count)
				{
					At sibling = parent.dHB()[index];
					parent.dHB().RemoveAt(index);
					sibling.Xue(sibling.puU() + delta);
					if (sibling.puU() <= 0)
					{
						continue;
					}
					if (!sibling.mHv())
					{
						sibling.Qu4(sibling.Xub() + delta);
					}
					target.dHB().Add(sibling);
				}
			}
			manager.qH4(new TextSnapshotRange(((ITextDocument)manager.Document).CurrentSnapshot, oldEnd, Kun()));
		}

		/// <summary>
		/// Removes the current node from its parent, reporting its span before the cursor moves.
		/// With keepChildren its children are lifted into its slot, rebased by its start.
		/// childIndex is unchanged, so it then points at the first lifted child or the next
		/// sibling.
		/// </summary>
		public void SuD(bool keepChildren)
		{
			if (currentNode.kHW())
			{
				return;
			}
			At node = currentNode;
			manager.qH4(NuN());
			PopToParent();
			if (!currentNode.mHp())
			{
				return;
			}
			if (childIndex >= currentNode.dHB().Count)
			{
				return;
			}
			int index = childIndex;
			currentNode.dHB().RemoveAt(index);
			if (!keepChildren)
			{
				return;
			}
			foreach (At child in node.dHB())
			{
				child.Xue(child.puU() + node.puU());
				if (!child.mHv())
				{
					child.Qu4(child.Xub() + node.puU());
				}
				currentNode.dHB().Insert(index++, child);
			}
		}

		/// <summary>
		/// The root is the last ancestor entry.
		/// </summary>
		public void IuE()
		{
			offsetBase = 0;
			childIndex = 0;
			if (ancestors != null && ancestors.Count > 0)
			{
				currentNode = ancestors[ancestors.Count - 1].Node;
				ancestors.Clear();
			}
		}

		/// <summary>
		/// Updates the tree for the deletion of length characters at offset. Returns the furthest
		/// absolute end of any node removed there, never less than offset. Visited nodes are
		/// shortened, removed or shifted back.
		/// </summary>
		public int Puy(int offset, int length)
		{
			int result = offset;
			Aug(offset);
			NotifyCollapsedNodes();
			// A node starting exactly at the deletion is removed, but its children survive.
			if (!currentNode.kHW() && offset == Uuc())
			{
				result = Math.Max(result, Kun());
				SuD(true);
			}
			if (currentNode.mHp() && childIndex < currentNode.dHB().Count)
			{
				ru2(childIndex);
			}
			int endOffset = offset + length;
			while (!currentNode.kHW())
			{
				bool descend = false;
				bool removed = false;
				if (offset > Uuc())
				{
					if (endOffset >= Kun())
					{
						if (manager.ActiveMode != OutliningMode.Automatic)
						{
							result = Math.Max(result, Kun());
							// SuD moves the node's children, which lie before the deletion, up into
							// its place; the walk goes on after them.
							int movedCount = currentNode.mHp() ? currentNode.dHB().Count : 0;
							SuD(true);
							childIndex += movedCount;
							removed = true;
							descend = true;
						}
						else
						{
							bu9();
							descend = true;
						}
					}
					else
					{
						// The deletion ends inside the node, so only its end moves back. Example:
						// end 50, length 5 gives 45.
						if (!currentNode.mHv())
						{
							At node = currentNode;
							node.Qu4(node.Xub() - length);
						}
						descend = true;
					}
				}
				else if (endOffset > Uuc())
				{
					// The node starts inside the deletion and is removed, dropping its children
					// too when the deletion covers its whole span.
					result = Math.Max(result, Kun());
					if (endOffset >= Kun())
					{
						SuD(false);
					}
					else
					{
						SuD(true);
					}
					removed = true;
					descend = true;
				}
				else
				{
					// The node lies after the deletion and shifts back. Its children are relative
					// to it, so they are not visited.
					At node = currentNode;
					node.Xue(node.puU() - length);
					if (!currentNode.mHv())
					{
						node.Qu4(node.Xub() - length);
					}
				}
				if (descend && currentNode.mHp() && childIndex < currentNode.dHB().Count)
				{
					ru2(childIndex);
					continue;
				}
				// A removal leaves the cursor on the parent with the next node already at
				// childIndex, so only nodes that were not removed pop and advance.
				if (!(removed && descend))
				{
					PopToParent();
				}
				if (!removed)
				{
					childIndex++;
				}
				if (currentNode.mHp() && childIndex < currentNode.dHB().Count)
				{
					ru2(childIndex);
				}
			}
			return result;
		}

		/// <summary>
		/// Updates the tree for the insertion of length characters at offset. Nodes starting at or
		/// after offset move forward. Ends move for every visited node with a stored end, including
		/// ancestors reached when a level runs out of siblings. Example: inserting 3 at 20 moves a
		/// sibling at 25-30 to 28-33 and a containing node at 10-40 to 10-43.
		/// </summary>
		public void fuK(int offset, int length)
		{
			Aug(offset);
			if (offset > Uuc())
			{
				NotifyCollapsedNodes();
			}
			// A node beginning exactly at offset is itself shifted by the loop; otherwise the walk
			// starts at the first child after the insertion point.
			if (currentNode.kHW() || offset > Uuc())
			{
				if (currentNode.mHp() && childIndex < currentNode.dHB().Count)
				{
					ru2(childIndex);
				}
			}
			while (!currentNode.kHW())
			{
				At node = currentNode;
				if (offset <= Uuc())
				{
					node.Xue(node.puU() + length);
				}
				if (!currentNode.mHv())
				{
					node.Qu4(node.Xub() + length);
				}
				PopToParent();
				childIndex++;
				if (currentNode.mHp() && childIndex < currentNode.dHB().Count)
				{
					ru2(childIndex);
				}
			}
		}
	}
}
