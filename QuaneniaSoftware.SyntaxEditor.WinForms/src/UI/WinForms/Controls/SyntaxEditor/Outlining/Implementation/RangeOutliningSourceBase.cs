using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining.Implementation {
	/// <summary>
	/// Represents a base class for a RangeOutliner object outlining source edges.
	/// </summary>
	public abstract class RangeOutliningSourceBase : IOutliningSource {
		
		// Semi-private
		private List<EdgeInfo>  edgeInfoList;			// An ordered list of edge information items
		/// <summary>
		/// Set by every add and by TranslateTo; sorting and duplicate removal are deferred to the
		/// next GetNodeAction call, so a run of adds never sorts.
		/// </summary>
		private bool			isOrderingNeeded;		// A value indicating whether the GetNodeAction implementation should order the edge list first
		/// <summary>
		/// Cursor into edgeInfoList for sequential lookups; -1 means it must be found again by
		/// binary search. It must be reset whenever the list is re-sorted or replaced.
		/// </summary>
		private int				lastKnownSourceIndex;	// The index of the last known source
		/// <summary>
		/// Stays null when the constructor gets a null snapshot, and then TranslateTo never moves
		/// any edge.
		/// </summary>
		private ITextVersion	textVersion;			// The source text version

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="RangeOutliningSourceBase"/> class.
		/// </summary>
		/// <param name="snapshot">The source snapshot.</param>
		protected RangeOutliningSourceBase(ITextSnapshot snapshot) {
			edgeInfoList = new List<EdgeInfo>();
			this.lastKnownSourceIndex = -1;

			// Cache the TextVersion if the parameter was specified
			if (snapshot != null)
				this.textVersion = snapshot.Version;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Performs a binary search of the edgeInfoList to find the index where the specified offset should go.
		/// </summary>
		/// <param name="offset">The offset to search for.</param>
		/// <returns>The index where the specified offset should go.</returns>
		private int FindOrderedPosition(int offset) {
			// Perform the binary search
			int iLow = 0;
			// Valid only on a list sorted by Offset. An empty list skips the loop and returns ~0 =
			// -1.
			int iHigh = edgeInfoList.Count - 1;
			while (iLow <= iHigh) {
				// Written as low + half the span rather than (low + high) / 2, so large indexes
				// cannot overflow.
				int iMiddle = iLow + (iHigh - iLow) / 2;
				EdgeInfo testEdgeInfo = edgeInfoList[iMiddle];
				// After duplicate removal, offsets are unique, so at most one index can match.
				int result = testEdgeInfo.Offset.CompareTo(offset);
				if (result == 0)
					return iMiddle;
				else if (result > 0)
					iHigh = iMiddle - 1;
				else
					iLow = iMiddle + 1;
			}

			// Return the one's complement of the low index when no match was found
			return ~iLow;
		}

		/// <summary>
		/// Sorts the edges, removes duplicate offsets and marks the ordering as unnecessary.
		/// </summary>
		private void RemoveDuplicatesAndMarkOrderingAsUnnecessary() {
			// Mark the list as no longer needing to be ordered
			isOrderingNeeded = false;

			// Sort the edges
			edgeInfoList.Sort();

			// Remove any multiply-defined offsets
			for (int i = edgeInfoList.Count - 1; i >= 1; i--) {
				// Sorting makes equal offsets adjacent. Walking backwards keeps RemoveAt from
				// shifting entries not yet visited. Only the edge that CompareTo orders first at
				// an offset survives, so a start and an end landing on the same offset keep just
				// one.
				if (edgeInfoList[i].Offset == edgeInfoList[i - 1].Offset)
					edgeInfoList.RemoveAt(i);
			}

			// Reset the state info
			lastKnownSourceIndex = -1;
		}
		
		#endregion

		#region AddNode

		/// <summary>
		/// Adds an outlining node of the specified definition.
		/// </summary>
		/// <param name="textRange">The range of text in which the outlining node exists.</param>
		/// <param name="definition">The outlining node definition.</param>
		/// <exception cref="ArgumentNullException"><i>definition</i> is <see langword="null"/>.</exception>
		/// <remarks>The <i>definition</i> specifies the <see cref="OutliningNodeAction"/> for the specified text when the
		/// <see cref="GetNodeAction"/> method is called. Ranges shorter than 2 characters are ignored.</remarks>
		public virtual void AddNode(TextRange textRange, IOutliningNodeDefinition definition) {
			// Enforce parameter argument constraints
			if (definition == null)
				throw new ArgumentNullException("definition");
			if (!textRange.IsNormalized)
				textRange.Normalize();

			// The end edge sits on the last character inside the range; for example, range 10..15
			// gives a start edge at 10 and an end edge at 14. Requiring a length of 2 keeps the
			// two edges on different offsets, so duplicate removal cannot drop one of them.
			if (textRange.Length >= 2) {
				// Mark the list as needing to be ordered
				this.isOrderingNeeded = true;

				// Add a start node
				edgeInfoList.Add(new EdgeInfo(textRange.StartOffset, textRange.StartOffset, OutliningNodeAction.Start, definition));

				// Add an end node
				edgeInfoList.Add(new EdgeInfo(textRange.EndOffset - 1, textRange.StartOffset, OutliningNodeAction.End, definition));
			}
		}

		#endregion

		#region AddOpenNode

		/// <summary>
		/// Adds an open outlining node, which will automatically be closed when the text is rendered.
		/// </summary>
		/// <param name="startOffset">The start offset of the outlining node.</param>
		/// <param name="definition">The outlining node definition.</param>
		/// <exception cref="ArgumentNullException"><i>definition</i> is <see langword="null"/>.</exception>
		/// <remarks>The <i>definition</i> specifies the <see cref="OutliningNodeAction"/> for the specified text when the
		/// <see cref="GetNodeAction"/> method is called.
		/// </remarks>
		public virtual void AddOpenNode(int startOffset, IOutliningNodeDefinition definition) {
			// Enforce parameter argument constraints
			if (definition == null)
				throw new ArgumentNullException("definition");

			// Add a start node
			edgeInfoList.Add(new EdgeInfo(startOffset, startOffset, OutliningNodeAction.Start, definition));

			// Mark the list as needing to be ordered
			this.isOrderingNeeded = true;
		}

		#endregion

		#region GetNodeAction

		/// <summary>
		/// Returns the action that should be performed at the specified offset. If no action
		/// should be performed, returns <see cref="OutliningNodeAction.None"/>.
		/// </summary>
		/// <param name="offset">[in] The offset to search for. [out] The offset of the next edge that may contain an action.</param>
		/// <param name="definition">[out] If the return value is not None, contains the definition to use for the new node.</param>
		/// <returns>
		/// The action that should be performed at the specified offset. If no action
		/// should be performed, returns <see cref="OutliningNodeAction.None"/>.
		/// </returns>
		/// <remarks>
		/// If this method returns an action other than <see cref="OutliningNodeAction.None"/> when the same
		/// token is passed as in the previous call, the specified token will not be passed to this method
		/// in another call because a call is only made for offsets where the token starts.
		/// </remarks>
		public virtual OutliningNodeAction GetNodeAction(ref int offset, out IOutliningNodeDefinition definition) {
			// Check for unnecessary ordering
			if (this.isOrderingNeeded) 
				this.RemoveDuplicatesAndMarkOrderingAsUnnecessary();

			// Check whether the current index needs reset because it is out of range or the offset moved past it
			if (this.lastKnownSourceIndex != -1) {
				// The cached index is kept while the requested offset is at or before its edge, so
				// forward scans avoid a search on every call.
				if ((this.lastKnownSourceIndex >= edgeInfoList.Count) || (offset > edgeInfoList[this.lastKnownSourceIndex].Offset))
					this.lastKnownSourceIndex = -1;
			}

			// Check whether the edgeInfoList needs its offset index mapped
			if (this.lastKnownSourceIndex == -1) {

				// Initialize the offset index map
				this.lastKnownSourceIndex = FindOrderedPosition(offset);

				// Use the insertion position when no edge exists at the offset
				if (this.lastKnownSourceIndex < 0)
					this.lastKnownSourceIndex = ~this.lastKnownSourceIndex;
			}

			// Find and return the action for the specified offset
			if ((this.lastKnownSourceIndex < edgeInfoList.Count) && (edgeInfoList[this.lastKnownSourceIndex].Offset == offset)) {
				// Move the offset to the next edge
				if (this.lastKnownSourceIndex + 1 < edgeInfoList.Count)
					offset = edgeInfoList[this.lastKnownSourceIndex + 1].Offset;

				definition = edgeInfoList[this.lastKnownSourceIndex].Definition;
				// The post-increment moves the cursor past the consumed edge, so a call with the
				// returned offset lands on the next edge directly.
				return edgeInfoList[this.lastKnownSourceIndex++].Action;
			}

			// Move the offset to the next edge
			if (this.lastKnownSourceIndex < edgeInfoList.Count)
				offset = edgeInfoList[this.lastKnownSourceIndex].Offset;

			// No edge here: offset has been moved to the next edge so the caller can skip ahead.
			// Past the last edge, offset is left unchanged.
			definition = null;
			return OutliningNodeAction.None;
		}

		#endregion

		#region TranslateTo

		/// <summary>
		/// Translates the outlining source to the specified snapshot's text version.
		/// </summary>
		/// <param name="targetSnapshot">The target snapshot.</param>
		/// <exception cref="ArgumentNullException"><i>targetSnapshot</i> is <see langword="null"/>.</exception>
		public void TranslateTo(ITextSnapshot targetSnapshot) {
			if (targetSnapshot == null)
				throw new ArgumentNullException("targetSnapshot");

			// Ignore if there is no source version or the target document is not the same instance
			if ((this.textVersion == null) || (targetSnapshot.Document != this.textVersion.Document))
				return;

			// Ignore if no translation is needed
			if (targetSnapshot.Version == this.textVersion)
				return;

			// A new list is built because EdgeInfo fields are readonly; each edge is rebuilt with
			// its translated offset.
			List<EdgeInfo> newEdgeInfoList = new List<EdgeInfo>();

			for (int i = 0; i < edgeInfoList.Count; i++) {
				// Each edge is tracked as a zero-length range at its offset. InitialOffset is
				// copied unchanged, so tie ordering still follows the node's original start. Edges
				// may land on the same offset, which the next lookup de-duplicates.
				TextSnapshotRange range = this.textVersion.CreateRange(edgeInfoList[i].Offset, 0, TextRangeTrackingModes.DeleteWhenZeroLength | TextRangeTrackingModes.DeleteWhenSurrounded).Translate(targetSnapshot);
				newEdgeInfoList.Add(new EdgeInfo(range.StartOffset, edgeInfoList[i].InitialOffset, edgeInfoList[i].Action, edgeInfoList[i].Definition));
			}

			// Mark the edge list as needing to be reordered
			this.isOrderingNeeded = true;

			// Set the new list
			edgeInfoList = newEdgeInfoList;
			this.textVersion = targetSnapshot.Version;
			// The old cursor indexed the replaced list, so it is reset.
			lastKnownSourceIndex = -1;
		}

		#endregion

		#region EdgeInfo Structure

		/// <summary>
		/// Represents edge information.
		/// </summary>
		private struct EdgeInfo : IComparable<EdgeInfo> {
			
			/// <summary>
			/// The outlining node definition.
			/// </summary>
			public readonly IOutliningNodeDefinition Definition;
			
			/// <summary>
			/// The node action.
			/// </summary>
			public readonly OutliningNodeAction Action;
			
			/// <summary>
			/// The offset.
			/// </summary>
			public readonly int Offset;
			
			/// <summary>
			/// The initially set offset.
			/// </summary>
			public readonly int InitialOffset;

			/// <summary>
			/// Initializes a new instance of the <see cref="EdgeInfo"/> structure.
			/// </summary>
			/// <param name="offset">The offset.</param>
			/// <param name="initialOffset">The initially set offset.</param>
			/// <param name="action">The node action.</param>
			/// <param name="definition">The outlining node definition.</param>
			public EdgeInfo(int offset, int initialOffset, OutliningNodeAction action, IOutliningNodeDefinition definition) {
				this.Offset = offset;
				this.InitialOffset = initialOffset;
				this.Action = action;
				this.Definition = definition;
			}

			/// <summary>
			/// Compares the current instance with another edge info and returns an integer that
			/// indicates whether the current instance precedes, follows, or occurs in the same
			/// position in the sort order as the other object.
			/// </summary>
			/// <param name="other">Another edge info to compare to this instance.</param>
			/// <returns>
			/// A signed number indicating the relative values of this instance and the value parameter.
			/// <para>Less than zero - This instance is less than the value parameter.</para>
			/// <para>Zero - This instance is equal to the value parameter.</para>
			/// <para>Greater than zero - This instance is greater than the value parameter.</para>
			/// </returns>
			public int CompareTo(EdgeInfo other) {
				// Sort order is Offset ascending, then Action in reverse enum order, then
				// InitialOffset. This order also decides which edge survives duplicate removal.
				int result = Offset.CompareTo(other.Offset);
				if (result == 0) {
					if (Action != other.Action)
						return other.Action.CompareTo(Action);
					else
						return InitialOffset.CompareTo(other.InitialOffset);
				}

				return result;
			}

			/// <summary>
			/// Returns a <see cref="String"/> that represents the current <see cref="Object"/>.
			/// </summary>
			/// <returns>A <see cref="String"/> that represents the current <see cref="Object"/>.</returns>
			public override string ToString() {
				// The invariant culture keeps the text stable; a null Definition or Key shows as
				// "(null)".
				return String.Format(System.Globalization.CultureInfo.InvariantCulture, "Offset={0}, Action={1}, DefinitionKey={2}", this.Offset, this.Action, (this.Definition != null ? this.Definition.Key : null) ?? "(null)");
			}
		}

		#endregion
	}
}
