/*
 * Paints a background rectangle under each delimiter-highlight tag range. AddAdornment registers
 * one adornment per tag range, keeping the tag's bounds as location and size. Each adornment's
 * draw callback later converts that location into screen coordinates before filling it. Closing
 * the manager removes every adornment whose tag is a delimiter-highlight tag.
 */
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal;

internal partial class DelimiterHighlightAdornmentManager : DecorationAdornmentManagerBase<IEditorView, IDelimiterHighlightTag>
{
	private void DrawDelimiterHighlight(TextViewDrawContext context, IAdornment adornment)
	{
		IEditorView view = base.View;
		Rectangle textAreaBounds = context.TextAreaBounds;
		Point point = adornment.Location;
		int x = point.X + textAreaBounds.X;
		TextViewScrollState scrollState = view.ScrollState;
		point = adornment.Location;
		// The stored location is relative to the text area and unscrolled. With location (40,16),
		// text area origin (30,0) and horizontal scroll 10, the rectangle starts at (60,16).
		Rectangle bounds = new Rectangle(new Point(x - scrollState.HorizontalAmount, point.Y + textAreaBounds.Y), adornment.Size);
		context.FillRectangle(bounds, context.DelimiterMatchingBackground);
	}

	protected override void AddAdornment(AdornmentChangeReason reason, ITextViewLine viewLine, TagSnapshotRange<IDelimiterHighlightTag> tagRange, TextBounds bounds)
	{
		// A missing view or tag range is skipped silently rather than raising an exception.
		if (base.View != null && tagRange != null)
		{
			Rectangle rect = bounds.Rect;
			// ExpandBothEdges tracking lets the range grow when text is inserted at either edge. A
			// null removal callback means nothing runs when the adornment is dropped.
			base.AdornmentLayer.AddAdornment(reason, DrawDelimiterHighlight, rect, tagRange.Tag, viewLine, tagRange.SnapshotRange, TextRangeTrackingModes.ExpandBothEdges, null);
		}
	}

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.DelimiterHighlightAdornmentManager")]
	public static void Attach(IEditorView view)
	{
		new DelimiterHighlightAdornmentManager(view);
	}

	protected override void OnClosed()
	{
		// The filter is by tag type, so all delimiter highlights in the layer are removed together
		// with one change reason.
		base.AdornmentLayer.RemoveAdornments(AdornmentChangeReason.ManagerClosed, base.AdornmentLayer.FindAdornments((IAdornment adornment) => adornment.Tag is IDelimiterHighlightTag));
		base.OnClosed();
	}
}
