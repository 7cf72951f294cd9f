namespace QuaneniaSoftware.Text.Tagging.Implementation;

using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;

/// <summary>
/// Represents a bookmark on a line, drawn in the indicator margin.
/// </summary>
public class BookmarkIndicatorTag : IIndicatorTag {

	private bool isEnabled = true;

	/// <inheritdoc/>
	public IContentProvider ContentProvider { get; set; }

	/// <summary>
	/// Draws the bookmark: a rounded square, filled if the bookmark is enabled.
	/// </summary>
	/// <param name="context">The <see cref="TextViewDrawContext"/>.</param>
	/// <param name="viewLine">The <see cref="ITextViewLine"/> of the bookmark.</param>
	/// <param name="tagRange">The bookmark's range.</param>
	/// <param name="bounds">The bounds of the glyph.</param>
	public virtual void DrawGlyph(TextViewDrawContext context, ITextViewLine viewLine, TagSnapshotRange<IIndicatorTag> tagRange, Rectangle bounds) {
		if (context == null)
			return;

		Rectangle square = IndicatorGlyphs.GetSquare(bounds);
		IndicatorGlyphs.DrawRoundedSquare(context, new Rectangle(square.X, square.Y + square.Height / 6, square.Width, square.Height * 2 / 3), 2f, Color.SteelBlue, isEnabled);
	}

	/// <summary>
	/// Gets or sets whether the bookmark is enabled.
	/// </summary>
	/// <value><c>true</c> if the bookmark is enabled; otherwise, <c>false</c>. The default is <c>true</c>.</value>
	public bool IsEnabled {
		get { return isEnabled; }
		set { isEnabled = value; }
	}

	/// <inheritdoc/>
	public object Tag { get; set; }

}
