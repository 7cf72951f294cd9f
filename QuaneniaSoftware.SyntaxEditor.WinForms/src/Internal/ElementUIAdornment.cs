/*
 * Keeps an adornment's position inside a UI element rather than in a field. Reading Location
 * returns the element's visual offset, and writing it re-arranges the element at that point with
 * its desired size. Size mirrors the desired size.
 */
using System;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal;

internal class ElementUIAdornment : Kej
{
	// 定义私有字段
	private IUIElement visualElement;

	// 定义构造函数
	public ElementUIAdornment(IUIElement visualElement, object tag, ITextViewLine viewLine, TextSnapshotRange? snapshotRange, TextRangeTrackingModes? trackingModes, Action<IAdornment> removedCallback)
		: base(tag, viewLine, snapshotRange, trackingModes, removedCallback)
	{
		if (visualElement == null)
		{
			// Rejecting null here lets the Location getter read VisualElement without a null
			// check.
			throw new ArgumentNullException("visualElement");
		}
		this.visualElement = visualElement;
	}

	// 定义 Location 属性的 get 和 set 方法
	public override Point Location
	{
		get
		{
			return VisualElement.VisualOffset;
		}
		set
		{
			if (VisualElement != null)
			{
				// Arranging at the element's own desired size means setting Location can never
				// resize the element.
				VisualElement.Arrange(new Rectangle(value, VisualElement.DesiredSize));
			}
		}
	}

	// 定义 Size 属性的 get 方法
	public override Size Size
	{
		get
		{
			return (VisualElement != null) ? VisualElement.DesiredSize : new Size(0, 0);
		}
	}

	// 定义 Translate 方法
	public override void Translate(int horizontalOffset, int verticalOffset)
	{
		// A zero offset on both axes skips the Arrange call entirely.
		if (horizontalOffset != 0 || verticalOffset != 0)
		{
			Point location = Location;
			Location = new Point(location.X + horizontalOffset, location.Y + verticalOffset);
		}
	}

	// 定义 VisualElement 属性的 get 方法
	public override IUIElement VisualElement => visualElement;
}
