using System;
using System.Drawing;

using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// An adornment with no element of its own: its content is painted by the callback, with size
	/// fixed at construction and location moved by Translate.
	/// </summary>
	internal class DrawCallbackAdornment : KnU {

		// Fields
		private DrawAdornmentCallback drawCallback;
		private Point location;
		private Size size;

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		/// <param name="drawCallback">A <see cref="DrawAdornmentCallback"/> that will draw the adornment content.</param>
		/// <param name="size">The <see cref="Size"/>.</param>
		/// <param name="tag">An optional user-defined object to tag the adornment with.</param>
		/// <param name="viewLine">The <see cref="ITextViewLine"/> the adornment is positioned in.</param>
		/// <param name="snapshotRange">The <see cref="TextSnapshotRange"/> the adornment is contained in.</param>
		/// <param name="rangeTrackingModes">The <see cref="TextRangeTrackingModes"/> that represent how the adornment should respond to text changes in the snapshot range.</param>
		/// <param name="removeCallback">A delegate that receives a callback when the adornment is removed.</param>
		/// <exception cref="ArgumentNullException"><paramref name="drawCallback"/> is <c>null</c>.</exception>
		public DrawCallbackAdornment(DrawAdornmentCallback drawCallback, Size size, object tag, ITextViewLine viewLine, TextSnapshotRange? snapshotRange, TextRangeTrackingModes? rangeTrackingModes, Action<IAdornment> removeCallback)
			: base(tag, viewLine, snapshotRange, rangeTrackingModes, removeCallback) {
			// The callback is the only way this adornment draws, so it is required; the other
			// arguments go to the base unchecked.
			if (drawCallback == null)
				throw new ArgumentNullException(EncodedStrings.Get(35528));
			this.drawCallback = drawCallback;
			this.size = size;
		}
		#endregion

		#region DrawCallback

		/// <summary>
		/// Gets the callback to use to draw the adornment..
		/// </summary>
		/// <value>A <see cref="DrawAdornmentCallback"/>.</value>
		public override DrawAdornmentCallback DrawCallback {
			get {
				return drawCallback;
			}
		}
		#endregion

		#region Location

		/// <summary>
		/// Gets or sets the location of the adornment.
		/// </summary>
		/// <value>A <see cref="Point"/>.</value>
		public override Point Location {
			get {
				return location;
			}
			set {
				// Location is a value type, so the comparison only skips a redundant store.
				if (location != value)
					location = value;
			}
		}
		#endregion

		#region Size

		/// <summary>
		/// Gets the size of the adornment.
		/// </summary>
		/// <value>A <see cref="Size"/>.</value>
		public override Size Size {
			get {
				return size;
			}
		}
		#endregion

		#region Translate

		/// <summary>
		/// Offsets the location by the given dX and dY values.
		/// </summary>
		/// <param name="dX">The value to add to the <see cref="IAdornment.Location"/>.X property.</param>
		/// <param name="dY">The value to add to the <see cref="IAdornment.Location"/>.Y property.</param>
		public override void Translate(int dX, int dY) {
			// Point is a struct, so the copy is changed and written back through the setter; e.g.
			// location (10, 20) translated by (5, -3) becomes (15, 17).
			var point = Location;
			point.X += dX;
			point.Y += dY;
			Location = point;
		}
		#endregion
	}

}
