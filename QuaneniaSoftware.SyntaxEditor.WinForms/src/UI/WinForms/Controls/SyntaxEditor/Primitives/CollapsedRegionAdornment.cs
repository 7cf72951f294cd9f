/*
 * Draws the box that stands in for a collapsed outlining region in the editor canvas, and expands
 * that region on a double-click. The owner sets the content, font, colour and size properties;
 * MeasureOverride reports the given size and OnRender draws a rounded border with the content text
 * centred inside it. The input adapter sends primary pointer presses to
 * OnInputAdapterPointerPressed. That handler finds the outlining node at the tag range's start in
 * the document's current snapshot and focuses the view. It then compares the press with the
 * previous one to decide between a single click and a double-click.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.UI.WinForms.Input;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

/// <summary>Represents a collapsed region in the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorView" />.</summary>
[ToolboxItem(false)]
public class CollapsedRegionAdornment : UIElement
{
	/// <summary>
	/// A translated range that shrinks to zero length or is surrounded by an edit comes back
	/// deleted, and the press handler checks IsDeleted before using any offset.
	/// </summary>
	private const TextRangeTrackingModes TrackingModes = TextRangeTrackingModes.DeleteWhenZeroLength | TextRangeTrackingModes.DeleteWhenSurrounded;

	private const InputAdapterEventKinds PointerPressedEventKinds = InputAdapterEventKinds.PointerPressed;

	private const InputDeviceKind TouchDeviceKind = InputDeviceKind.Touch;

	private InputAdapter m_InputAdapter;

	/// <summary>
	/// Time and position of the previous press, compared with the current press to detect a
	/// double-click. Starting at DateTime.Today gives the first press an earlier timestamp to
	/// compare against.
	/// </summary>
	private DateTime m_LastPress;

	private Point m_LastPressPosition;

	private TagSnapshotRange<ICollapsedRegionTag> m_TagRange;

	private string m_Content;

	private string m_FontFamilyName;

	private float m_FontSize;

	private Color? m_Foreground;

	/// <summary>
	/// The owner assigns these three sizes; MeasureOverride reports width and height, and OnRender
	/// moves the text down by the top offset.
	/// </summary>
	private int m_AdornmentHeight;

	private int m_AdornmentWidth;

	private int m_AdornmentTopOffset;

	internal CollapsedRegionAdornment(TagSnapshotRange<ICollapsedRegionTag> tagRange)
	{
		m_LastPress = DateTime.Today;
		if (tagRange == null)
		{
			throw new ArgumentNullException(QuaneniaSoftware.Internal.EncodedStrings.Get(29350));
		}
		m_TagRange = tagRange;
		// The adapter is attached at construction, so presses are handled for the whole life of
		// the element.
		AttachInputAdapter();
	}

	private void AttachInputAdapter()
	{
		m_InputAdapter = new InputAdapter(this);
		m_InputAdapter.PointerPressed += OnInputAdapterPointerPressed;
		m_InputAdapter.AttachedEventKinds = PointerPressedEventKinds;
	}

	private void OnInputAdapterPointerPressed(object sender, InputPointerButtonEventArgs e)
	{
		if (e == null || !e.IsPrimaryButton)
		{
			return;
		}
		// Marked handled before the lookups, so every early return below still swallows the press.
		e.Handled = true;
		DateTime lastPress = m_LastPress;
		Point lastPressPosition = m_LastPressPosition;
		m_LastPress = DateTime.Now;
		m_LastPressPosition = e.GetPosition(this);

		IOutliningNode outliningNode = null;
		TextSnapshotRange textSnapshotRange = m_TagRange.SnapshotRange;
		IEditorDocument editorDocument = textSnapshotRange.Snapshot.Document as IEditorDocument;
		if (editorDocument != null && editorDocument.OutliningManager != null)
		{
			textSnapshotRange = m_TagRange.SnapshotRange;
			// The tag range may come from an older snapshot, so it is moved to the current
			// snapshot to match offsets in the outlining tree.
			TextSnapshotRange documentRange = textSnapshotRange.TranslateTo(editorDocument.CurrentSnapshot, TrackingModes);
			if (!documentRange.IsDeleted)
			{
				outliningNode = editorDocument.OutliningManager.RootNode.FindNodeRecursive(documentRange.StartOffset);
			}
		}
		if (outliningNode == null)
		{
			return;
		}

		EditorView editorView = TextViewCanvasControl.FindView(this) as EditorView;
		if (editorView == null)
		{
			return;
		}
		TextSnapshotRange nodeRange = outliningNode.SnapshotRange;
		// The node's range is translated only when it belongs to the same document as the view's
		// snapshot.
		if (nodeRange.Snapshot.Document == editorView.CurrentSnapshot.Document)
		{
			nodeRange = nodeRange.TranslateTo(editorView.CurrentSnapshot, TrackingModes);
		}
		editorView.Focus(FocusState.Programmatic);
		// The stored position is converted from element coordinates to view coordinates. The next
		// press is compared against this converted value.
		m_LastPressPosition = editorView.CanvasToView(this.TransformToAncestor(editorView.CanvasControl).Transform(m_LastPressPosition));

		if (ControlHelper.IsDoubleClick(lastPressPosition, m_LastPressPosition, lastPress, m_LastPress, e.DeviceKind == TouchDeviceKind))
		{
			// A double-click on a node that cannot collapse does nothing more than focus the view.
			if (!outliningNode.Definition.IsCollapsible)
			{
				return;
			}
			outliningNode.IsCollapsed = false;
			if (!nodeRange.IsDeleted)
			{
				// After expanding, the caret moves to the start of the region, unless the region's
				// range was deleted.
				editorView.Selection.StartOffset = nodeRange.StartOffset;
			}
		}
		else if (!nodeRange.IsDeleted)
		{
			// A single click on a live region clears Handled, so the press carries on to other
			// handlers.
			e.Handled = false;
		}
	}

	internal TextSnapshotRange SnapshotRange => m_TagRange.SnapshotRange;

	internal string Text => m_TagRange.Tag.Text;

	internal string Content
	{
		get
		{
			return m_Content;
		}
		set
		{
			m_Content = value;
		}
	}

	internal string FontFamilyName
	{
		get
		{
			return m_FontFamilyName;
		}
		set
		{
			m_FontFamilyName = value;
		}
	}

	internal float FontSize
	{
		get
		{
			return m_FontSize;
		}
		set
		{
			m_FontSize = value;
		}
	}

	internal Color? Foreground
	{
		get
		{
			return m_Foreground;
		}
		set
		{
			m_Foreground = value;
		}
	}

	internal int AdornmentHeight
	{
		get
		{
			return m_AdornmentHeight;
		}
		set
		{
			m_AdornmentHeight = value;
		}
	}

	internal int AdornmentWidth
	{
		get
		{
			return m_AdornmentWidth;
		}
		set
		{
			m_AdornmentWidth = value;
		}
	}

	internal int AdornmentTopOffset
	{
		get
		{
			return m_AdornmentTopOffset;
		}
		set
		{
			m_AdornmentTopOffset = value;
		}
	}

	public override Cursor GetCursor(Point point)
	{
		return Cursors.Arrow;
	}

	protected override Size MeasureOverride(Graphics g, Size availableSize)
	{
		return new Size(AdornmentWidth, AdornmentHeight);
	}

	protected override void OnRender(PaintEventArgs e)
	{
		Rectangle bounds = this.Bounds;
		// Bounds of 2 pixels or less in either direction draw nothing.
		if (bounds.Width <= 2 || bounds.Height <= 2)
		{
			return;
		}
		if (e == null)
		{
			return;
		}
		Graphics graphics = e.Graphics;
		// When Foreground is null, gray is used for both the border and the text.
		Color color = Foreground ?? Color.Gray;
		using (Pen pen = new Pen(color))
		{
			DrawingHelper.DrawRoundedRectangle(graphics, bounds, 2, 2, pen);
		}
		if (!string.IsNullOrEmpty(Content))
		{
			FontFamily fontFamily = new FontFamily(FontFamilyName);
			try
			{
				// The font size is scaled by this element's DPI factor, so text keeps its size on
				// high-DPI displays.
				float size = DpiHelper.AutoScaleFontSize(FontSize, this.DpiScaleFactor);
				using Font font = new Font(fontFamily, size, FontStyle.Regular);
				using StringFormat format = DrawingHelper.GetStringFormat(StringAlignment.Center, StringAlignment.Near, StringTrimming.None, false, false);
				// The text is centred horizontally and placed at the top, below the offset.
				bounds.Y += AdornmentTopOffset;
				DrawingHelper.DrawString(graphics, Content, font, color, bounds, format);
			}
			finally
			{
				// The font family is created on each render and released here even if drawing
				// throws.
				fontFamily?.Dispose();
			}
		}
	}
}
