using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

/// <summary>
/// Provides data for the <see cref="ITextView.TextAreaLayout"/> event: the view lines that the layout removed, and, from the
/// <see cref="ITextViewLine.Change"/> of the visible view lines, those it added or updated and those it moved.
/// </summary>
public class TextViewTextAreaLayoutEventArgs : TextViewEventArgs {
	/// <summary>
	/// Initializes a new instance of the <see cref="TextViewTextAreaLayoutEventArgs"/> class.
	/// </summary>
	/// <param name="view">The <see cref="ITextView"/> that was laid out.</param>
	/// <param name="removedViewLines">The view lines that the layout removed, or <c>null</c> if there are none.</param>
	/// <param name="isSnapshotChanged">Whether the layout follows a change of the snapshot.</param>
	/// <param name="previousTextAreaSize">The size of the text area before the layout.</param>
	/// <param name="previousScrollState">The scroll state before the layout, or <c>null</c> if the view had none.</param>
	public TextViewTextAreaLayoutEventArgs(ITextView view, IEnumerable<ITextViewLine> removedViewLines, bool isSnapshotChanged, Size previousTextAreaSize, TextViewScrollState? previousScrollState) : base(view) {
		this.RemovedViewLines = removedViewLines?.ToArray() ?? new ITextViewLine[0];
		this.IsSnapshotChanged = isSnapshotChanged;
		this.PreviousTextAreaSize = previousTextAreaSize;
		this.PreviousScrollState = previousScrollState;
	}

	/// <summary>
	/// Gets the visible view lines that the layout added or laid out again.
	/// </summary>
	/// <value>The view lines.</value>
	public IEnumerable<ITextViewLine> AddedOrUpdatedViewLines => this.GetViewLines(TextViewLineChange.AddedOrUpdated);

	/// <summary>
	/// Gets whether the layout follows a change of the snapshot.
	/// </summary>
	/// <value><c>true</c> if the snapshot changed; otherwise, <c>false</c>.</value>
	public bool IsSnapshotChanged { get; }

	/// <summary>
	/// Gets the scroll state before the layout.
	/// </summary>
	/// <value>The scroll state, or <c>null</c> if the view had none.</value>
	public TextViewScrollState? PreviousScrollState { get; }

	/// <summary>
	/// Gets the size of the text area before the layout.
	/// </summary>
	/// <value>The size of the text area.</value>
	public Size PreviousTextAreaSize { get; }

	/// <summary>
	/// Gets the view lines that the layout removed.
	/// </summary>
	/// <value>The view lines.</value>
	public IList<ITextViewLine> RemovedViewLines { get; }

	/// <summary>
	/// Gets the visible view lines that the layout moved vertically without laying them out again.
	/// </summary>
	/// <value>The view lines.</value>
	public IEnumerable<ITextViewLine> TranslatedViewLines => this.GetViewLines(TextViewLineChange.Translated);

	private IEnumerable<ITextViewLine> GetViewLines(TextViewLineChange change) {
		ITextViewLineCollection viewLines = this.View.VisibleViewLines;
		return viewLines == null ? Enumerable.Empty<ITextViewLine>() : viewLines.Where(x => x.Change == change);
	}
}
