using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using System;
using System.Drawing;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides an adornment that is drawn using a callback.
	/// </summary>
	internal class DrawAdornment : Eea
	{
		/// <summary>
		/// Required; the constructor rejects null, so DrawCallback never returns null.
		/// </summary>
		private DrawAdornmentCallback drawCallback;
		/// <summary>
		/// Starts at the default point and is only set through Location or Translate.
		/// </summary>
		private Point location;
		/// <summary>
		/// Fixed at construction; Translate moves the adornment but never resizes it.
		/// </summary>
		private Size size;

		/// <summary>
		/// Initializes a new instance of the <see cref="DrawAdornment" /> class.
		/// </summary>
		/// <param name="drawCallback"><see cref="DrawAdornmentCallback" /> used to draw the adornment.</param>
		/// <param name="size">The <see cref="Size" />.</param>
		/// <param name="tag">An optional custom tag object associated with the adornment.</param>
		/// <param name="viewLine">An optional <see cref="ITextViewLine" /> associated with the adornment.</param>
		/// <param name="locationSnapshotRange">The <see cref="TextSnapshotRange" /> that defines the <see cref="Location" />.</param>
		/// <param name="locationTrackingModes">The <see cref="TextRangeTrackingModes" />.</param>
		/// <param name="postUpdateCallback">A callback method triggered after the adornment has been updated.</param>
		public DrawAdornment(DrawAdornmentCallback drawCallback, Size size, object tag, ITextViewLine viewLine, TextSnapshotRange? locationSnapshotRange, TextRangeTrackingModes? locationTrackingModes, Action<IAdornment> postUpdateCallback)
			: base(tag, viewLine, locationSnapshotRange, locationTrackingModes, postUpdateCallback)
		{
			// Runs before the null check, so it runs even when construction then throws.
			RuntimeInitializer.Initialize();
			if (drawCallback == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(223312));
			}
			this.drawCallback = drawCallback;
			this.size = size;
		}

		/// <summary>
		/// Gets the <see cref="DrawAdornmentCallback" /> used to draw the adornment.
		/// </summary>
		/// <returns>Gets the <see cref="DrawAdornmentCallback" />.</returns>
		public override DrawAdornmentCallback DrawCallback
		{
			get
			{
				return drawCallback;
			}
		}

		/// <summary>
		/// Gets or sets the adornment's location in control coordinates.
		/// </summary>
		/// <returns>Gets the adornment's location in control coordinates.</returns>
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

		/// <summary>
		/// Gets the adornment's size.
		/// </summary>
		/// <returns>Gets the <see cref="Size" />.</returns>
		public override Size Size
		{
			get
			{
				return size;
			}
		}

		/// <summary>
		/// Translates the adornment by the specified pixels.
		/// </summary>
		/// <param name="x">The number of pixels to translate horizontally.</param>
		/// <param name="y">The number of pixels to translate vertically.</param>
		public override void Translate(int x, int y)
		{
			// Point is a value type, so the copy is changed and then assigned back through the
			// setter.
			Point newLocation = Location;
			newLocation.X += x;
			newLocation.Y += y;
			Location = newLocation;
		}
	}
}
