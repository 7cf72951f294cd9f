/*
 * Holds a draw callback, a fixed size and a mutable location for an adornment painted through the
 * callback. Translate moves it by changing only the location.
 */
using System;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal;

internal class ElementAdornment : Kej
{
	private DrawAdornmentCallback drawCallback;

	private Point location;

	private Size size;

	public override DrawAdornmentCallback DrawCallback => drawCallback;

	public override Point Location
	{
		get
		{
			return location;
		}
		set
		{
			location = value;
		}
	}

	public override Size Size => size;

	public ElementAdornment(DrawAdornmentCallback adornmentCallback, Size size, object tag, ITextViewLine viewLine, TextSnapshotRange? snapshotRange, TextRangeTrackingModes? trackingModes, Action<IAdornment> removedCallback)
		: base(tag, viewLine, snapshotRange, trackingModes, removedCallback)
	{
		if (adornmentCallback == null)
		{
			// The callback is required because DrawCallback returns it without any check.
			throw new ArgumentNullException("adornmentCallback");
		}
		drawCallback = adornmentCallback;
		this.size = size;
	}

	public override void Translate(int horizontalOffset, int verticalOffset)
	{
		Point point = Location;
		// The offsets are added directly: location (5,10) translated by (3,-2) becomes (8,8).
		point.X += horizontalOffset;
		point.Y += verticalOffset;
		Location = point;
	}
}
