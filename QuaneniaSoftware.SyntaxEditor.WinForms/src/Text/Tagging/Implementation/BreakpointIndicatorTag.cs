namespace QuaneniaSoftware.Text.Tagging.Implementation;

using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;

/// <summary>
/// Represents a breakpoint on a range of text: a glyph in the indicator margin, and the text's highlighting.
/// </summary>
public class BreakpointIndicatorTag : IIndicatorTag, IClassificationTag {

	private bool isEnabled = true;

	/// <summary>
	/// Gets the classification type with which the text of the breakpoint is highlighted.
	/// </summary>
	/// <value>The breakpoint enabled or disabled display item.</value>
	public IClassificationType ClassificationType {
		get { return isEnabled ? DisplayItemClassificationTypes.BreakpointEnabled : DisplayItemClassificationTypes.BreakpointDisabled; }
	}

	/// <inheritdoc/>
	public IContentProvider ContentProvider { get; set; }

	/// <summary>
	/// Draws the breakpoint: a circle in the breakpoint color, filled if the breakpoint is enabled.
	/// </summary>
	/// <param name="context">The <see cref="TextViewDrawContext"/>.</param>
	/// <param name="viewLine">The <see cref="ITextViewLine"/> of the breakpoint.</param>
	/// <param name="tagRange">The breakpoint's range.</param>
	/// <param name="bounds">The bounds of the glyph.</param>
	public virtual void DrawGlyph(TextViewDrawContext context, ITextViewLine viewLine, TagSnapshotRange<IIndicatorTag> tagRange, Rectangle bounds) {
		if (context == null)
			return;

		Rectangle square = IndicatorGlyphs.GetSquare(bounds);
		Color color = IndicatorGlyphs.GetColor(viewLine != null ? viewLine.View : null, DisplayItemClassificationTypes.BreakpointEnabled, true);
		IndicatorGlyphs.DrawRoundedSquare(context, square, square.Width / 2f, color, isEnabled);
	}

	/// <summary>
	/// Gets or sets whether the breakpoint is enabled.
	/// </summary>
	/// <value><c>true</c> if the breakpoint is enabled; otherwise, <c>false</c>. The default is <c>true</c>.</value>
	public bool IsEnabled {
		get { return isEnabled; }
		set { isEnabled = value; }
	}

	/// <inheritdoc/>
	public object Tag { get; set; }

}
