namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Input;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

/// <summary>
/// Represents a host for <see cref="EditorView"/> visual elements.
/// </summary>
[ToolboxItem(false)]
public partial class EditorViewHost : UIElement {

	private EditorViewSplitter splitter;
	private SyntaxEditor syntaxEditor;

	/// <summary>
	/// Initializes a new instance of the <see cref="EditorViewHost"/> class.
	/// </summary>
	public EditorViewHost() : base() {
		this.InitializeSplitter();
	}

	/// <summary>
	/// Initializes the splitter.
	/// </summary>
	private void InitializeSplitter() {
		this.splitter = new EditorViewSplitter();
		// The splitter stays collapsed until UpdateChildren finds a horizontal split in the layout
		// manager.
		this.splitter.Visibility = Visibility.Collapsed;
		this.splitter.DragCompleted += this.Splitter_DragCompleted;
		this.splitter.DragDelta += this.Splitter_DragDelta;
		this.splitter.Toggled += this.Splitter_Toggled;
		// The splitter is a permanent child. UpdateChildren removes only EditorView children, so
		// the splitter survives every refresh.
		this.Children.Add(this.splitter);
	}

	/// <summary>
	/// Returns the first value, kept at least 5 away from zero and from the second value.
	/// </summary>
	/// <param name="value1">The first value.</param>
	/// <param name="value2">The second value.</param>
	/// <returns>The return value.</returns>
	private static double ApplyMinMaxToValue(double value1, double value2) {
		// Clamps into the range 5 to value2 - 5, with the lower bound winning when value2 is under
		// 10. For a height of 200, a pointer at -30 gives 5, at 250 gives 195, and at 80 stays 80.
		return Math.Max(5, Math.Min(value2 - 5, value1));
	}

	/// <summary>
	/// Returns the <see cref="SyntaxEditorLayoutManager"/> for the editor view.
	/// </summary>
	private SyntaxEditorLayoutManager GetLayoutManager() {
		var syntaxEditor = this.SyntaxEditor;
		return syntaxEditor?.LayoutManager;
	}

	/// <summary>
	/// Called when the splitter drag has completed.
	/// </summary>
	/// <param name="s">The object that raised the event.</param>
	/// <param name="e">The event data.</param>
	private void Splitter_DragCompleted(object s, InputPointerEventArgs e) {
		var syntaxEditor = this.SyntaxEditor;
		if (syntaxEditor == null) return;

		var layoutManager = this.GetLayoutManager();
		if (layoutManager == null) return;

		var height = this.ActualHeight;
		var pos = e.GetPosition(this);
		var applyMinMaxToValue = EditorViewHost.ApplyMinMaxToValue(pos.Y, height);
		// The 16-pixel bands at the top and bottom count as a request to collapse the split rather
		// than to resize it. isNearTop tells ToggleSplit which edge the splitter was dropped on.
		var isNearTop = applyMinMaxToValue <= 16;
		if (applyMinMaxToValue >= height - 16 || isNearTop) layoutManager.RemoveHorizontalSplit(syntaxEditor, isNearTop);
	}

	/// <summary>
	/// Called when the splitter drag has changed.
	/// </summary>
	/// <param name="s">The object that raised the event.</param>
	/// <param name="e">The event data.</param>
	private void Splitter_DragDelta(object s, InputPointerEventArgs e) => this.UpdateSplitterPercentage(e);

	/// <summary>
	/// Called when the splitter has been toggled.
	/// </summary>
	/// <param name="s">The object that raised the event.</param>
	/// <param name="e">The event data.</param>
	private void Splitter_Toggled(object s, EventArgs e) {
		var syntaxEditor = this.SyntaxEditor;
		if (syntaxEditor == null) return;

		syntaxEditor.HasHorizontalSplit = !syntaxEditor.HasHorizontalSplit;
	}

	/// <summary>
	/// Invalidates the measurement.
	/// </summary>
	internal void InvalidateSize() => this.InvalidateMeasure();

	/// <summary>
	/// Gets the <see cref="SyntaxEditor"/> whose views the host holds.
	/// </summary>
	/// <value>The <see cref="SyntaxEditor"/>, or <c>null</c> if the host belongs to no editor.</value>
	internal SyntaxEditor SyntaxEditor => this.syntaxEditor;

	/// <summary>
	/// Called when the host becomes, or stops being, the view host of an editor.
	/// </summary>
	/// <param name="owner">The editor.</param>
	/// <param name="isRemoving"><c>true</c> if the host is leaving the editor; <c>false</c> if it is joining it.</param>
	internal void NotifyOwnerChanged(SyntaxEditor owner, bool isRemoving) {
		if (isRemoving) {
			this.UpdateChildren(owner, true);
			this.syntaxEditor = null;
		}
		else
			this.syntaxEditor = owner;
	}

	/// <summary>
	/// Lays the editor, and the host's views, out again.
	/// </summary>
	private void UpdateLayout() => this.syntaxEditor?.UpdateLayout();

	/// <summary>
	/// Called when the splitter has started dragging.
	/// </summary>
	/// <param name="e">The event data.</param>
	internal void OnSplitterDragStarted(InputPointerButtonEventArgs e) {
		if (this.splitter == null) return;
		// The split opens where the drag first moves the splitter to: a press that only clicks, as the first of a
		// double-click does, opens none (its release would close it again)
		this.splitter.StartDrag(e);
	}

	/// <summary>
	/// Updates the splitter percentage based on the data from the specified event argument.
	/// </summary>
	/// <param name="e">An <see cref="InputPointerEventArgs"/> that provides the data with which to update the splitter percentage.</param>
	private void UpdateSplitterPercentage(InputPointerEventArgs e) {
		var syntaxEditor = this.SyntaxEditor;
		if (syntaxEditor == null) return;

		// Calculate the desired height
		var height = this.ActualHeight;
		var pos = e.GetPosition(this);
		var value = EditorViewHost.ApplyMinMaxToValue(pos.Y, height);
		// The percentage is kept in the range 0.0001 to 1 so a zero or near-zero height never
		// stores zero. For a height of 200 and a clamped value of 50, the stored value is 0.25.
		syntaxEditor.HorizontalSplitPercentage = Math.Max(0.0001, Math.Min(1, value / height));

		// Update layout
		this.InvalidateArrange();
		this.UpdateLayout();
	}

	/// <summary>
	/// Updates the children.
	/// </summary>
	/// <param name="view">The <see cref="SyntaxEditor"/> for which to update the window children.</param>
	/// <param name="forceRemoveAll">Whether to forcefully remove all windows.</param>
	internal void UpdateChildren(SyntaxEditor view, bool forceRemoveAll) {
		if (view == null) throw new ArgumentNullException(nameof(view));

		// Remove any views that are not documents
		EditorView[] verticalViews = null;
		var layoutManager = view.LayoutManager;
		if (layoutManager != null) {
			// Update splitter
			var visibility = layoutManager.HasHorizontalSplit ? Visibility.Visible : Visibility.Collapsed;
			// Visibility is assigned only when it differs, to avoid redundant change work on every
			// refresh.
			if (this.splitter.Visibility != visibility) this.splitter.Visibility = visibility;

			// Collect views
			if (!forceRemoveAll && layoutManager != null) {
				verticalViews = [
								layoutManager.GetView(EditorViewPlacement.Default),
								layoutManager.GetView(EditorViewPlacement.Upper),
				];
			}
		}

		var children = this.Children;
		// The loop walks backward so RemoveAt does not shift indexes that have not been visited
		// yet.
		for (var index = children.Count - 1; index >= 0; index--) {
			if (children[index] is EditorView child) {
				// With forceRemoveAll set, or with no layout manager, verticalViews is null and
				// every EditorView child is removed.
				if (verticalViews == null || !verticalViews.Contains(child)) children.RemoveAt(index);
			}
		}

		// Add missing documents
		if (!forceRemoveAll && verticalViews != null) {
			foreach (var childView in verticalViews) {
				// A null entry means that placement has no view. Checking Contains keeps each view
				// from being added twice.
				if (childView != null && !children.Contains(childView)) children.Add(childView);
			}
		}
	}

	/// <summary>
	/// Provides the behavior for the Arrange pass of layout.
	/// </summary>
	/// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
	/// <returns>The actual size that is used after the element is arranged in layout.</returns>
	protected override Size ArrangeOverride(Size finalSize) {
		var padding = new Rectangle(Point.Empty, finalSize);
		var layoutManager = this.GetLayoutManager();
		if (layoutManager != null) {
			// Update splitter
			var availableHeight = padding.Height;
			if (layoutManager.HasHorizontalSplit) availableHeight = Math.Max(0, availableHeight - this.splitter.DesiredSize.Height);

			// Layout views
			var upperView = layoutManager.GetView(EditorViewPlacement.Upper);
			// Rounding goes away from zero here, while MeasureOverride truncates. The two passes
			// can therefore differ by one pixel for the upper view.
			var document1Height = (int)Math.Round(availableHeight * layoutManager.HorizontalSplitPercentage, MidpointRounding.AwayFromZero);
			if (upperView != null) {
				upperView.Arrange(new Rectangle(padding.X, padding.Y, padding.Width, document1Height));
			}
			var lowerView = layoutManager.GetView(EditorViewPlacement.Default);
			// The lower view gets whatever remains and is anchored to the bottom edge, so the two
			// heights always sum to availableHeight.
			var document2Height = availableHeight - document1Height;
			if (lowerView != null) lowerView.Arrange(new Rectangle(padding.X, padding.Bottom - document2Height, padding.Width, document2Height));
			// The splitter sits directly below the upper view even when the split is off; in that
			// case it is collapsed.
			this.splitter.Arrange(new Rectangle(padding.X, padding.Y + document1Height, padding.Width, this.splitter.DesiredSize.Height));
		}
		return finalSize;
	}

	/// <summary>
	/// Provides the behavior for the Measure pass of layout.
	/// </summary>
	/// <param name="g">The graphics.</param>
	/// <param name="availableSize">The size that this object can give to child objects.</param>
	/// <returns>The size that this object determines it needs during layout, based on its calculations of child object allotted sizes.</returns>
	protected override Size MeasureOverride(Graphics g, Size availableSize) {
		var desiredSize = new Size(0, 0);

		var layoutManager = this.GetLayoutManager();
		if (layoutManager != null) {
			// Measure splitter
			this.splitter.Measure(g, availableSize);
			var availableHeight = availableSize.Height;
			if (layoutManager.HasHorizontalSplit) {
				availableHeight = Math.Max(0, availableHeight - this.splitter.DesiredSize.Height);

				// Add splitter to measurement
				desiredSize.Height = desiredSize.Height + this.splitter.DesiredSize.Height;
			}

			// Measure views
			var firstDocumentViewHeight = (int)(availableHeight * layoutManager.HorizontalSplitPercentage);
			var secondDocumentViewHeight = availableHeight - firstDocumentViewHeight;

			var firstDocumentView = layoutManager.GetView(EditorViewPlacement.Upper);
			if (firstDocumentView != null) {
				firstDocumentView.Measure(g, new Size(availableSize.Width, firstDocumentViewHeight));
				desiredSize.Width = Math.Max(desiredSize.Width, firstDocumentView.DesiredSize.Width);
				desiredSize.Height = desiredSize.Height + firstDocumentView.DesiredSize.Height;
			}

			var secondDocumentView = layoutManager.GetView(EditorViewPlacement.Default);
			if (secondDocumentView != null) {
				secondDocumentView.Measure(g, new Size(availableSize.Width, secondDocumentViewHeight));
				desiredSize.Width = Math.Max(desiredSize.Width, secondDocumentView.DesiredSize.Width);
				desiredSize.Height = desiredSize.Height + secondDocumentView.DesiredSize.Height;
			}
		}
		return desiredSize;
	}

	/// <summary>
	/// Creates and returns the <see cref="IList"/> instance that is used to hold this object's children.
	/// </summary>
	/// <returns>An <see cref="IList"/> instance.</returns>
	protected override IList CreateChildren() => new UIElementCollection(this);

}
