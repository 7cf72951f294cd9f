#region Using Directives

using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Drawing;

#endregion

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a text view drawing adornment.
	/// </summary>
	internal class CallbackDrawAdornment : e2J
	{

		private DrawAdornmentCallback drawCallback;

		private Point location;

		private Size size;

		/// <summary>
		/// Gets the draw callback.
		/// </summary>
		/// <value>
		/// The draw callback.
		/// </value>
		public override DrawAdornmentCallback DrawCallback
		{
			get
			{
				return this.drawCallback;
			}
		}

		/// <summary>
		/// Gets or sets the location.
		/// </summary>
		/// <value>
		/// The location.
		/// </value>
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

		/// <summary>
		/// Gets the size.
		/// </summary>
		/// <value>
		/// The size.
		/// </value>
		public override Size Size
		{
			get
			{
				return this.size;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CallbackDrawAdornment"/> class.
		/// </summary>
		/// <param name="drawCallback">The callback that is invoked when the adornment is being rendered.</param>
		/// <param name="size">The size.</param>
		/// <param name="tag">The associated tag.</param>
		/// <param name="viewLine">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine" /> that owns the adornment.</param>
		/// <param name="snapshotRange">The optional snapshot range covered by the adornment.</param>
		/// <param name="trackingModes">The optional tracking modes of the snapshot range.</param>
		/// <param name="autoTranslateCallback">The optional callback to invoke to attempt to perform automatic translation of the adornment.</param>
		public CallbackDrawAdornment(DrawAdornmentCallback drawCallback, Size size, object tag, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine viewLine, TextSnapshotRange? snapshotRange, TextRangeTrackingModes? trackingModes, Action<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.IAdornment> autoTranslateCallback) : base(tag, viewLine, snapshotRange, trackingModes, autoTranslateCallback)
		{
			// Runs before the argument check, so it runs even when the constructor throws.
			Gpi.nKaJ6i();
			// A null callback is rejected here because DrawCallback hands the stored value back
			// without checking it.
			if (drawCallback == null)
			{
				throw new System.ArgumentNullException(EncodedStrings.Get(223286));
			}
			this.drawCallback = drawCallback;
			this.size = size;
		}

		/// <contentfrom cref="F:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.IAdornment.Translate(System.Int32, System.Int32)" />
		public override void Translate(int dx, int dy)
		{
			Point point = this.Location;
			point.X = point.X + dx;
			point.Y = point.Y + dy;
			// Both offsets are applied through the Location setter. A zero move still assigns the
			// value.
			this.Location = point;
		}
	}
}
