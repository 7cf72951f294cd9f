using System;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Represents an adornment drawn using a delegate.
	/// </summary>
	internal class MethodDrawAdornment : AdornmentBase {

		/// <summary>
		/// The callback is fixed at construction and never null, so DrawCallback can be invoked
		/// without a check.
		/// </summary>
		private DrawAdornmentCallback drawCallback;
		/// <summary>
		/// Location starts at the default point until the layer sets it, while size stays fixed for
		/// the adornment's life.
		/// </summary>
		private Point location;
		private Size size;

		/// <summary>
		/// Initializes a new instance of the <see cref="MethodDrawAdornment"/> class.
		/// </summary>
		/// <param name="drawCallback">A <see cref="DrawAdornmentCallback"/> that draws the adornment.</param>
		/// <param name="size">The <see cref="Size"/> of the adornment.</param>
		/// <param name="tag">The object containing information about the adornment.</param>
		/// <param name="viewLine">The <see cref="ITextViewLine"/> associated with the adornment.</param>
		/// <param name="trackingSpan">The <see cref="TextSnapshotRange"/> that is tracked.  If not specified, the length of the range specified by <paramref name="tag"/> is used.</param>
		/// <param name="trackingMode">The tracking mode to use.  If not specified, the <see cref="TextRangeTrackingModes.Default"/> tracking mode is used.</param>
		/// <param name="removedCallback">An <see cref="Action"/> that is called when the adornment is removed.</param>
		public MethodDrawAdornment(DrawAdornmentCallback drawCallback, Size size, object tag, ITextViewLine viewLine, QuaneniaSoftware.Text.TextSnapshotRange? trackingSpan, QuaneniaSoftware.Text.TextRangeTrackingModes? trackingMode, Action<IAdornment> removedCallback)
			: base(tag, viewLine, trackingSpan, trackingMode, removedCallback) {
			// Rejecting a null callback here keeps DrawCallback non-null for every caller.
			this.drawCallback = drawCallback ?? throw new ArgumentNullException(nameof(drawCallback));
			this.size = size;
		}

		/// <summary>
		/// Gets the <see cref="DrawAdornmentCallback"/> that draws the adornment.
		/// </summary>
		/// <value>A <see cref="DrawAdornmentCallback"/> that draws the adornment.</value>
		public override DrawAdornmentCallback DrawCallback {
			get { return this.drawCallback; }
		}

		/// <summary>
		/// Gets or sets the location of the adornment.
		/// </summary>
		/// <value>A <see cref="Point"/> that specifies the location of the adornment.</value>
		public override Point Location {
			get { return this.location; }
			set { this.location = value; }
		}

		/// <summary>
		/// Gets the size of the adornment.
		/// </summary>
		/// <value>A <see cref="Size"/> that specifies the size of the adornment.</value>
		public override Size Size {
			get { return this.size; }
		}

		/// <summary>
		/// Translates the adornment by the specified offsets.
		/// </summary>
		/// <param name="dx">The amount to translate in the x direction.</param>
		/// <param name="dy">The amount to translate in the y direction.</param>
		public override void Translate(int dx, int dy) {
			// Point is a value type, so the copy is changed and then written back; editing
			// Location.X directly would change only a temporary copy.
			var locationCached = this.Location;
			locationCached.X += dx;
			locationCached.Y += dy;
			// Assigning through the property keeps any override of Location in the path.
			this.Location = locationCached;
		}
	}
}
