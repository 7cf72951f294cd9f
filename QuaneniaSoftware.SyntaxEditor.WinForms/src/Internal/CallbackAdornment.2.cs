/*
 * An adornment that paints through a caller-supplied draw callback, with a size fixed at
 * construction and a location that can be set or shifted. The tag, view line, snapshot range,
 * tracking modes and callback are handed to the el8 base, and this class adds only the drawing
 * callback, size and position.
 */
using System;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {
	internal class CallbackAdornment : el8 {
		public CallbackAdornment(DrawAdornmentCallback drawCallback, Size size, object tag, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine viewLine, QuaneniaSoftware.Text.TextSnapshotRange? snapshotRange, QuaneniaSoftware.Text.TextRangeTrackingModes? trackingModes, Action<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.IAdornment> callback) : base(tag, viewLine, snapshotRange, trackingModes, callback) {
			// A null draw callback is rejected up front, so DrawCallback never returns null.
			if (drawCallback == null)
				throw new ArgumentNullException(EncodedStrings.Get(35528));
			this.drawCallback = drawCallback;
			this.size = size;
		}

		public override DrawAdornmentCallback DrawCallback => drawCallback;

		private DrawAdornmentCallback drawCallback;

		private Point location;

		public override Point Location {
			get => this.location;
			set => this.location = value;
		}

		private Size size;

		public override Size Size => this.size;

		/// <summary>
		/// Shifts through the Location property, so an override of it still applies; for example
		/// (10, 20) translated by (5, -3) becomes (15, 17).
		/// </summary>
		public override void Translate(int offsetX, int offsetY) {
			var p = this.Location;
			p.X += offsetX;
			p.Y += offsetY;
			this.Location = p;
		}
	}
}
