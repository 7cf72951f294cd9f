using System;
using System.Collections.Generic;
using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining.Implementation {

	/// <summary>
	/// Manages the outlining nodes of a document: in automatic mode they come from the outliner of the document's language,
	/// in manual mode they are added by hand. It also provides each view with the tagger of its collapsed regions.
	/// </summary>
	public class OutliningManager : IOutliningManager, ITextViewTaggerProvider {

		private OutliningMode	activeMode = OutliningMode.Automatic;
			private ICodeDocument	document;
		private bool			isDefaultExpansionPending = true;
		private OutliningNode	rootNode;

		/// <summary>
		/// Occurs when nodes are added, removed, collapsed or expanded.
		/// </summary>
		internal event EventHandler<TextSnapshotRangeEventArgs> NodesChanged;

		/// <summary>
		/// Initializes a new instance of the <see cref="OutliningManager"/> class.
		/// </summary>
		/// <param name="document">The <see cref="ICodeDocument"/> whose nodes are managed.</param>
		public OutliningManager(ICodeDocument document) {
			if (document == null)
				throw new ArgumentNullException("document");

			this.document = document;
			rootNode = new OutliningNode(this, TextSnapshotRange.Deleted, null, false);
			document.TextChanged += this.OnDocumentTextChanged;
			document.ParseDataChanged += this.OnDocumentParseDataChanged;
			document.LanguageChanged += this.OnDocumentLanguageChanged;
			this.UpdateAutomaticNodes(AutomaticOutliningUpdateTrigger.TextChanged, true);
		}

		/// <summary>
		/// Gets or sets the outlining mode in effect. A change removes every node; automatic mode then builds its nodes anew.
		/// </summary>
		/// <value>The <see cref="OutliningMode"/> in effect. The default is <see cref="OutliningMode.Automatic"/>.</value>
		public OutliningMode ActiveMode {
			get { return activeMode; }
			set {
				if (activeMode != value) {
					activeMode = value;
					rootNode = new OutliningNode(this, TextSnapshotRange.Deleted, null, false);
					isDefaultExpansionPending = true;
					if (!this.UpdateAutomaticNodes(AutomaticOutliningUpdateTrigger.TextChanged, true))
						this.OnNodesChanged(document.CurrentSnapshot.SnapshotRange);
				}
			}
		}

		/// <inheritdoc/>
		public IOutliningNode AddManualNode(TextSnapshotRange snapshotRange, IOutliningNodeDefinition definition) {
			if (activeMode != OutliningMode.Manual)
				return null;

			snapshotRange = snapshotRange.TranslateTo(document.CurrentSnapshot, TextRangeTrackingModes.Default);
			if (snapshotRange.IsDeleted || snapshotRange.IsZeroLength)
				return null;

			OutliningNode node = new OutliningNode(this, snapshotRange, definition ?? new OutliningNodeDefinition("Manual"), true);
			node.SetCollapsed(true);

			// The node goes below the innermost node that contains it and takes in the nodes it contains
			OutliningNode parent = rootNode;
			for (OutliningNode child = FindChildContaining(parent, snapshotRange); child != null; child = FindChildContaining(parent, snapshotRange))
				parent = child;
			int index = 0;
			while (index < parent.Children.Count) {
				OutliningNode child = parent.Children[index];
				TextSnapshotRange childRange = child.SnapshotRange;
				if (snapshotRange.Contains(childRange)) {
					parent.Children.RemoveAt(index);
					child.Parent = node;
					node.Children.Add(child);
				}
				else if (childRange.StartOffset < snapshotRange.StartOffset)
					index++;
				else
					break;
			}
			node.Parent = parent;
			parent.Children.Insert(index, node);

			this.OnNodesChanged(snapshotRange);
			return node;
		}

		/// <inheritdoc/>
		public void ApplyDefaultOutliningExpansion() {
			this.ChangeAll(node => node.SetCollapsed(node.Definition.IsDefaultCollapsed));
		}

		/// <summary>
		/// Sets the collapsed state of every node, then tells the listeners once.
		/// </summary>
		/// <param name="action">The action that sets the state of one node.</param>
		private void ChangeAll(Action<OutliningNode> action) {
			foreach (OutliningNode node in GetAllNodes(rootNode))
				action(node);
			this.OnNodesChanged(document.CurrentSnapshot.SnapshotRange);
		}

		/// <inheritdoc/>
		public void CollapseToDefinitions() {
			this.ChangeAll(node => node.SetCollapsed(node.Definition.IsImplementation));
		}

		/// <summary>
		/// Gets the document whose nodes are managed.
		/// </summary>
		/// <value>The <see cref="ICodeDocument"/> whose nodes are managed.</value>
		public ICodeDocument Document {
			get { return document; }
		}

		/// <inheritdoc/>
		public void ExpandAllOutlining() {
			this.ChangeAll(node => node.SetCollapsed(false));
		}

		/// <summary>
		/// Returns the child of a node whose range contains a range.
		/// </summary>
		private static OutliningNode FindChildContaining(OutliningNode node, TextSnapshotRange snapshotRange) {
			foreach (OutliningNode child in node.Children) {
				if (child.SnapshotRange.Contains(snapshotRange))
					return child;
			}
			return null;
		}

		/// <summary>
		/// Returns every node below a node, outer nodes first.
		/// </summary>
		private static IEnumerable<OutliningNode> GetAllNodes(OutliningNode node) {
			foreach (OutliningNode child in node.Children) {
				yield return child;
				foreach (OutliningNode descendant in GetAllNodes(child))
					yield return descendant;
			}
		}

		/// <summary>
		/// Returns the nodes that a view hides: each collapsed node that is not within another collapsed node.
		/// </summary>
		/// <param name="snapshotRange">The range whose collapsed nodes are returned.</param>
		/// <returns>The outermost collapsed nodes that overlap the range.</returns>
		internal IEnumerable<IOutliningNode> GetCollapsedNodes(TextSnapshotRange snapshotRange) {
			List<IOutliningNode> nodes = new List<IOutliningNode>();
			if (snapshotRange.IsDeleted || (snapshotRange.Snapshot.Document != document))
				return nodes;
			this.AddCollapsedNodes(rootNode, snapshotRange.TranslateTo(document.CurrentSnapshot, TextRangeTrackingModes.Default), nodes);
			return nodes;
		}

		private void AddCollapsedNodes(OutliningNode node, TextSnapshotRange snapshotRange, List<IOutliningNode> nodes) {
			foreach (OutliningNode child in node.Children) {
				TextSnapshotRange childRange = child.SnapshotRange;
				if (childRange.IsDeleted || (childRange.EndOffset <= snapshotRange.StartOffset))
					continue;
				if (childRange.StartOffset >= snapshotRange.EndOffset)
					break;
				if (child.IsCollapsed)
					nodes.Add(child);
				else
					this.AddCollapsedNodes(child, snapshotRange, nodes);
			}
		}

		/// <inheritdoc/>
		public OutliningState GetOutliningState(TextSnapshotRange snapshotRange) {
			snapshotRange = snapshotRange.TranslateTo(document.CurrentSnapshot, TextRangeTrackingModes.Default);
			bool isInEarlierNode = false;
			OutliningState state = this.GetOutliningState(rootNode, snapshotRange, ref isInEarlierNode);
			if (state == OutliningState.None)
				return OutliningState.None;
			return isInEarlierNode ? state : (state | OutliningState.IsTopLevel);
		}

		private OutliningState GetOutliningState(OutliningNode node, TextSnapshotRange lineRange, ref bool isInEarlierNode) {
			OutliningState state = OutliningState.None;
			foreach (OutliningNode child in node.Children) {
				TextSnapshotRange range = child.SnapshotRange;
				if (range.IsDeleted || (range.EndOffset <= lineRange.StartOffset))
					continue;
				if (range.StartOffset >= lineRange.EndOffset)
					break;

				bool startsOnLine = (range.StartOffset >= lineRange.StartOffset);
				bool endsOnLine = (range.EndOffset - 1 < lineRange.EndOffset);
				if (!startsOnLine)
					isInEarlierNode = true;

				if (child.IsCollapsed) {
					if (startsOnLine)
						state |= OutliningState.HasCollapsedNode;
				}
				else if (!startsOnLine || !endsOnLine) {
					// An expanded node within one line has nothing to show in the margin
					if (startsOnLine)
						state |= OutliningState.HasExpandedNodeStart;
					else if (endsOnLine)
						state |= OutliningState.HasExpandedNodeEnd;
					if (!endsOnLine)
						state |= OutliningState.IsOpen;
					state |= this.GetOutliningState(child, lineRange, ref isInEarlierNode);
				}
			}
			return state;
		}

		/// <inheritdoc/>
		public IEnumerable<IOutliningNode> GetStartingNodes(TextSnapshotRange snapshotRange) {
			snapshotRange = snapshotRange.TranslateTo(document.CurrentSnapshot, TextRangeTrackingModes.Default);
			List<IOutliningNode> nodes = new List<IOutliningNode>();
			this.AddStartingNodes(rootNode, snapshotRange, nodes);
			return nodes;
		}

		private void AddStartingNodes(OutliningNode node, TextSnapshotRange snapshotRange, List<IOutliningNode> nodes) {
			foreach (OutliningNode child in node.Children) {
				TextSnapshotRange range = child.SnapshotRange;
				if (range.IsDeleted || (range.EndOffset <= snapshotRange.StartOffset))
					continue;
				if (range.StartOffset >= snapshotRange.EndOffset)
					break;
				if (range.StartOffset >= snapshotRange.StartOffset)
					nodes.Add(child);
				this.AddStartingNodes(child, snapshotRange, nodes);
			}
		}

		/// <summary>
		/// Returns the collapsed-region tagger of a view.
		/// </summary>
		/// <typeparam name="T">The tag type: <see cref="ICollapsedRegionTag"/> or <see cref="IIntraTextSpacerTag"/>.</typeparam>
		/// <param name="view">The <see cref="ITextView"/> whose collapsed regions are tagged.</param>
		/// <returns>The tagger; or <see langword="null"/> for another tag type.</returns>
		public ITagger<T> GetTagger<T>(ITextView view) where T : ITag {
			if ((typeof(T) != typeof(ICollapsedRegionTag)) && (typeof(T) != typeof(IIntraTextSpacerTag)))
				return null;
			return new CollapsedRegionTagger(this, view) as ITagger<T>;
		}

		/// <summary>
		/// Gets the tag types of the taggers that <see cref="GetTagger"/> returns.
		/// </summary>
		/// <value>The <see cref="ICollapsedRegionTag"/> and <see cref="IIntraTextSpacerTag"/> types.</value>
		public IEnumerable<Type> TagTypes {
			get { return new Type[] { typeof(ICollapsedRegionTag), typeof(IIntraTextSpacerTag) }; }
		}

		private void OnDocumentLanguageChanged(object sender, SyntaxLanguageChangedEventArgs e) {
			isDefaultExpansionPending = true;
			this.UpdateAutomaticNodes(AutomaticOutliningUpdateTrigger.TextChanged, true);
		}

		private void OnDocumentParseDataChanged(object sender, EventArgs e) {
			this.UpdateAutomaticNodes(AutomaticOutliningUpdateTrigger.ParseDataChanged, false);
		}

		private void OnDocumentTextChanged(object sender, TextSnapshotChangedEventArgs e) {
			if (!this.UpdateAutomaticNodes(AutomaticOutliningUpdateTrigger.TextChanged, false)) {
				// Nodes whose text was deleted go; their children move up to their parent
				if (this.RemoveDeletedNodes(rootNode))
					this.OnNodesChanged(document.CurrentSnapshot.SnapshotRange);
			}
		}

		/// <summary>
		/// Raises the <see cref="NodesChanged"/> event.
		/// </summary>
		/// <param name="snapshotRange">The range in which nodes changed.</param>
		internal void OnNodesChanged(TextSnapshotRange snapshotRange) {
			EventHandler<TextSnapshotRangeEventArgs> handler = this.NodesChanged;
			if (handler != null)
				handler(this, new TextSnapshotRangeEventArgs(snapshotRange));
		}

		private bool RemoveDeletedNodes(OutliningNode node) {
			bool isChanged = false;
			for (int index = 0; index < node.Children.Count; index++) {
				OutliningNode child = node.Children[index];
				isChanged |= this.RemoveDeletedNodes(child);
				if (child.SnapshotRange.IsDeleted) {
					node.Children.RemoveAt(index);
					foreach (OutliningNode grandChild in child.Children)
						grandChild.Parent = node;
					node.Children.InsertRange(index, child.Children);
					index += child.Children.Count - 1;
					isChanged = true;
				}
			}
			return isChanged;
		}

		/// <inheritdoc/>
		public void RemoveAllManualNodes() {
			if (rootNode.Count > 0) {
				rootNode = new OutliningNode(this, TextSnapshotRange.Deleted, null, false);
				this.OnNodesChanged(document.CurrentSnapshot.SnapshotRange);
			}
		}

		/// <inheritdoc/>
		public bool RemoveManualNode(TextSnapshotOffset snapshotOffset) {
			if (activeMode != OutliningMode.Manual)
				return false;

			int offset = new TextSnapshotRange(snapshotOffset.Snapshot, snapshotOffset.Offset).TranslateTo(document.CurrentSnapshot, TextRangeTrackingModes.Default).StartOffset;
			OutliningNode node = null;
			for (OutliningNode child = FindChildContaining(rootNode, offset); child != null; child = FindChildContaining(child, offset))
				node = child;
			if ((node == null) || !node.IsManual)
				return false;

			OutliningNode parent = node.Parent;
			int index = parent.Children.IndexOf(node);
			parent.Children.RemoveAt(index);
			foreach (OutliningNode child in node.Children)
				child.Parent = parent;
			parent.Children.InsertRange(index, node.Children);
			this.OnNodesChanged(node.SnapshotRange);
			return true;
		}

		/// <summary>
		/// Returns the child of a node that contains an offset, its end included.
		/// </summary>
		private static OutliningNode FindChildContaining(OutliningNode node, int offset) {
			foreach (OutliningNode child in node.Children) {
				TextSnapshotRange range = child.SnapshotRange;
				if (!range.IsDeleted && (range.StartOffset <= offset) && (offset <= range.EndOffset))
					return child;
			}
			return null;
		}

		/// <inheritdoc/>
		public IOutliningNode RootNode {
			get { return rootNode; }
		}

		/// <inheritdoc/>
		public void ToggleAllOutliningExpansion() {
			bool hasCollapsedNode = false;
			foreach (OutliningNode node in GetAllNodes(rootNode))
				hasCollapsedNode |= node.IsCollapsed;
			this.ChangeAll(node => node.SetCollapsed(!hasCollapsedNode));
		}

		/// <inheritdoc/>
		public void ToggleOutliningExpansion(ITextViewLine viewLine) {
			if (viewLine == null)
				throw new ArgumentNullException("viewLine");

			TextSnapshotRange lineRange = viewLine.SnapshotRangeIncludingLineTerminator;
			foreach (IOutliningNode node in this.GetStartingNodes(lineRange)) {
				if (node.Definition.IsCollapsible) {
					node.IsCollapsed = !node.IsCollapsed;
					return;
				}
			}

			IOutliningNode innerNode = rootNode.FindNodeRecursive(lineRange.TranslateTo(document.CurrentSnapshot, TextRangeTrackingModes.Default).StartOffset);
			if (innerNode != null)
				innerNode.IsCollapsed = !innerNode.IsCollapsed;
		}

		/// <summary>
		/// Builds the nodes anew from the outliner of the document's language, if automatic outlining is in effect and the
		/// outliner updates on the trigger. Nodes that were collapsed stay collapsed.
		/// </summary>
		/// <param name="trigger">The document event that happened.</param>
		/// <param name="isForced">Whether to update whatever trigger the outliner has.</param>
		/// <returns><c>true</c> if automatic outlining is in effect and the nodes were built; otherwise, <c>false</c>.</returns>
		private bool UpdateAutomaticNodes(AutomaticOutliningUpdateTrigger trigger, bool isForced) {
			if (activeMode != OutliningMode.Automatic)
				return false;

			ISyntaxLanguage language = document.Language;
			IOutliner outliner = (language != null) ? language.GetOutliner() : null;
			if ((outliner != null) && !isForced && (outliner.UpdateTrigger != trigger))
				return false;

			// The collapsed nodes are remembered by start and definition
			HashSet<string> collapsedNodes = new HashSet<string>();
			foreach (OutliningNode node in GetAllNodes(rootNode)) {
				if (node.IsCollapsed)
					collapsedNodes.Add(node.SnapshotRange.StartOffset + ";" + node.Definition.Key);
			}

			ITextSnapshot snapshot = document.CurrentSnapshot;
			OutliningNode newRootNode = new OutliningNode(this, TextSnapshotRange.Deleted, null, false);
			IOutliningSource source = (outliner != null) ? outliner.GetOutliningSource(snapshot) : null;
			if (source != null) {
				List<PendingNode> pendingNodes = new List<PendingNode>();
				pendingNodes.Add(new PendingNode(0, null, newRootNode.Children));
				int offset = 0;
				while (offset < snapshot.Length) {
					int nextOffset = offset;
					IOutliningNodeDefinition definition;
					OutliningNodeAction action = source.GetNodeAction(ref nextOffset, out definition);
					if ((action != OutliningNodeAction.None) && (definition == null))
						throw new InvalidOperationException(SR.GetString(SRName.ExNoOutliningNodeDefinition));

					if (action == OutliningNodeAction.Start)
						pendingNodes.Add(new PendingNode(offset, definition, new List<OutliningNode>()));
					else if (action == OutliningNodeAction.End) {
						// The innermost open node of the same definition ends here, and the open nodes within it with it
						int index = pendingNodes.Count - 1;
						while ((index > 0) && (pendingNodes[index].Definition.Key != definition.Key))
							index--;
						if (index > 0)
							this.EndPendingNodes(snapshot, pendingNodes, index, offset + 1);
					}

					// Sources move the offset on to their next edge; one that stays put is moved on by a character
					offset = Math.Max(nextOffset, offset + 1);
				}

				// Nodes still open run to the end of the document
				this.EndPendingNodes(snapshot, pendingNodes, 1, snapshot.Length);
			}

			bool isDefaultExpansion = isDefaultExpansionPending;
			isDefaultExpansionPending = false;
			SetParents(newRootNode);
			foreach (OutliningNode node in GetAllNodes(newRootNode))
				node.SetCollapsed(isDefaultExpansion ? node.Definition.IsDefaultCollapsed : collapsedNodes.Contains(node.SnapshotRange.StartOffset + ";" + node.Definition.Key));

			rootNode = newRootNode;
			this.OnNodesChanged(snapshot.SnapshotRange);
			return true;
		}

		/// <summary>
		/// Ends the open nodes from an index on, innermost first, each becoming a child of the node that was open around it.
		/// </summary>
		private void EndPendingNodes(ITextSnapshot snapshot, List<PendingNode> pendingNodes, int index, int endOffset) {
			for (int pendingIndex = pendingNodes.Count - 1; pendingIndex >= index; pendingIndex--) {
				PendingNode pendingNode = pendingNodes[pendingIndex];
				pendingNodes.RemoveAt(pendingIndex);
				if (endOffset <= pendingNode.StartOffset)
					continue;

				OutliningNode node = new OutliningNode(this, new TextSnapshotRange(snapshot, pendingNode.StartOffset, endOffset), pendingNode.Definition, false);
				node.Children.AddRange(pendingNode.Children);
				pendingNodes[pendingIndex - 1].Children.Add(node);
			}
		}

		/// <summary>
		/// Points the nodes below a node at their parents.
		/// </summary>
		private static void SetParents(OutliningNode node) {
			foreach (OutliningNode child in node.Children) {
				child.Parent = node;
				SetParents(child);
			}
		}

		/// <summary>
		/// Represents a node whose start is known and whose end is not yet.
		/// </summary>
		private class PendingNode {

			internal PendingNode(int startOffset, IOutliningNodeDefinition definition, List<OutliningNode> children) {
				this.StartOffset = startOffset;
				this.Definition = definition;
				this.Children = children;
			}

			internal List<OutliningNode> Children { get; private set; }

			internal IOutliningNodeDefinition Definition { get; private set; }

			internal int StartOffset { get; private set; }

		}

	}

}
