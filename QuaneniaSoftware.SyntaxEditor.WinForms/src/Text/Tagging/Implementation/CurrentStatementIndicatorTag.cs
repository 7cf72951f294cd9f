namespace QuaneniaSoftware.Text.Tagging.Implementation;

using System.Drawing;
using System.Drawing.Drawing2D;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;

/// <summary>
/// Represents the current statement of a debugger on a range of text: an arrow in the indicator margin, and the text's
/// highlighting.
/// </summary>
public class CurrentStatementIndicatorTag : IIndicatorTag, IClassificationTag {

	/// <summary>
	/// Gets the classification type with which the text of the current statement is highlighted.
	/// </summary>
	/// <value>The current statement display item.</value>
	public IClassificationType ClassificationType {
		get { return DisplayItemClassificationTypes.CurrentStatement; }
	}

	/// <inheritdoc/>
	public IContentProvider ContentProvider { get; set; }

	/// <summary>
	/// Draws the current statement: an arrow pointing at the text.
	/// </summary>
	/// <param name="context">The <see cref="TextViewDrawContext"/>.</param>
	/// <param name="viewLine">The <see cref="ITextViewLine"/> of the current statement.</param>
	/// <param name="tagRange">The current statement's range.</param>
	/// <param name="bounds">The bounds of the glyph.</param>
	public virtual void DrawGlyph(TextViewDrawContext context, ITextViewLine viewLine, TagSnapshotRange<IIndicatorTag> tagRange, Rectangle bounds) {
		if (context == null)
			return;

		Rectangle square = IndicatorGlyphs.GetSquare(bounds);
		using (GraphicsPath arrow = new GraphicsPath()) {
			int middle = square.Height / 2;
			arrow.AddPolygon(new Point[] {
				new Point(0, middle - square.Height / 5), new Point(square.Width / 2, middle - square.Height / 5), new Point(square.Width / 2, 0),
				new Point(square.Width, middle), new Point(square.Width / 2, square.Height), new Point(square.Width / 2, middle + square.Height / 5),
				new Point(0, middle + square.Height / 5)
			});
			context.FillGeometry(square.Location, arrow, IndicatorGlyphs.GetColor(viewLine != null ? viewLine.View : null, DisplayItemClassificationTypes.CurrentStatement, true));
		}
	}

	/// <inheritdoc/>
	public object Tag { get; set; }

}
