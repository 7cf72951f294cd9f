using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Represents what lies under a point of a <see cref="SyntaxEditor"/>: a view, its margin, text area, line, position or scroll bar.
	/// </summary>
	public interface IHitTestResult {

		/// <summary>
		/// Gets the intra-text spacer under the point, if any.
		/// </summary>
		/// <value>The tagged range of the spacer, or <c>null</c>.</value>
		TagSnapshotRange<IIntraTextSpacerTag> IntraTextSpacerTag { get; }

		/// <summary>
		/// Gets the point, in the editor's client coordinates.
		/// </summary>
		/// <value>The point.</value>
		Point Location { get; }

		/// <summary>
		/// Gets the offset of <see cref="Position"/>.
		/// </summary>
		/// <value>The offset, or -1 if there is no position.</value>
		int Offset { get; }

		/// <summary>
		/// Gets the text position nearest the point.
		/// </summary>
		/// <value>The <see cref="TextPosition"/>, or <see cref="TextPosition.Empty"/>.</value>
		TextPosition Position { get; }

		/// <summary>
		/// Gets the snapshot that <see cref="Position"/> refers to.
		/// </summary>
		/// <value>The <see cref="ITextSnapshot"/>, or <c>null</c>.</value>
		ITextSnapshot Snapshot { get; }

		/// <summary>
		/// Gets the editor that was tested.
		/// </summary>
		/// <value>The <see cref="SyntaxEditor"/>.</value>
		SyntaxEditor SyntaxEditor { get; }

		/// <summary>
		/// Gets the point in the coordinates of the view's text area.
		/// </summary>
		/// <value>The point.</value>
		Point TextAreaLocation { get; }

		/// <summary>
		/// Gets what lies under the point.
		/// </summary>
		/// <value>A <see cref="HitTestResultType"/> value.</value>
		HitTestResultType Type { get; }

		/// <summary>
		/// Gets the view under the point.
		/// </summary>
		/// <value>The <see cref="IEditorView"/>, or <c>null</c>.</value>
		IEditorView View { get; }

		/// <summary>
		/// Gets the view line under the point.
		/// </summary>
		/// <value>The <see cref="ITextViewLine"/>, or <c>null</c>.</value>
		ITextViewLine ViewLine { get; }

		/// <summary>
		/// Gets the margin under the point.
		/// </summary>
		/// <value>The <see cref="IEditorViewMargin"/>, or <c>null</c>.</value>
		IEditorViewMargin ViewMargin { get; }

		/// <summary>
		/// Gets the visual element under the point.
		/// </summary>
		/// <value>The <see cref="IUIElement"/>, or <c>null</c>.</value>
		IUIElement VisualElement { get; }

		/// <summary>
		/// Returns a reader of the snapshot, at <see cref="Offset"/>.
		/// </summary>
		/// <returns>An <see cref="ITextSnapshotReader"/>, or <c>null</c>.</returns>
		ITextSnapshotReader GetReader();

	}

}
