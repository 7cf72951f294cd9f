/*
 * An adornment that draws itself through a supplied callback instead of a visual element, with a
 * fixed size and a settable location; the tag, view line, range, tracking modes and removal
 * callback go to the Ggw base.
 */
using System;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;

namespace QuaneniaSoftware.Internal
{
	internal class DrawCallbackAdornment : Ggw
	{
		private DrawAdornmentCallback drawCallback;

		private Point location;

		private Size size;

		/// <summary>
		/// The callback is required, and the size stays fixed for the adornment's life because Size
		/// has no setter.
		/// </summary>
		public DrawCallbackAdornment(DrawAdornmentCallback drawCallback, Size size, object tag, ITextViewLine viewLine, TextSnapshotRange? snapshotRange, TextRangeTrackingModes? trackingModes, Action<IAdornment> removedCallback) : base(tag, viewLine, snapshotRange, trackingModes, removedCallback)
		{
			RuntimeInitializer.Initialize();
			if (drawCallback == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(220478));
			}
			this.drawCallback = drawCallback;
			this.size = size;
		}

		public override DrawAdornmentCallback DrawCallback
		{
			get
			{
				return this.drawCallback;
			}
		}

		public override Point Location
		{
			get
			{
				return this.location;
			}
			set
			{
				this.location = value;
			}
		}

		public override Size Size
		{
			get
			{
				return this.size;
			}
		}

		/// <summary>
		/// Shifts the location by the given amounts: (10, 5) moved by (3, −2) becomes (13, 3).
		/// </summary>
		public override void Translate(int x, int y)
		{
			Point location = this.Location;
			location.X += x;
			location.Y += y;
			this.Location = location;
		}
	}
}
