using System;
using System.Security.Permissions;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Resources;

#pragma warning disable 1591
namespace QuaneniaSoftware.Internal {
	/// <devdoc>
	/// Represents an adornment drawn using draw callback.
	/// </devdoc>
	internal class CallbackAdornment : aYE {

		/// <summary>
		/// Never null after construction; the constructor rejects null.
		/// </summary>
		private DrawAdornmentCallback drawCallback;
		/// <summary>
		/// Starts at the origin until the layer positions it through the setter or Translate.
		/// </summary>
		private Point location = Point.Empty;
		/// <summary>
		/// Fixed at construction; this adornment is never resized.
		/// </summary>
		private Size size;

		/// <summary>
		/// Initializes a new instance of the <see cref="CallbackAdornment"/> class.
		/// </summary>
		/// <param name="drawCallback">The method that will handle drawing the adornment.</param>
		/// <param name="size">The <see cref="Size"/> of the adornment.</param>
		/// <param name="tag">A user-defined tag.</param>
		/// <param name="viewLine">(Optional) The <see cref="ITextViewLine"/> the adornment is displayed on either the same logical line or wrapped line.</param>
		/// <param name="snapshotRange">(Optional) The <see cref="TextSnapshotRange"/> of the adorned area.</param>
		/// <param name="trackingModes">(Optional) A <see cref="TextRangeTrackingModes"/> that defines how the adornment's <see cref="TextSnapshotRange"/> responds to changes on the text buffer.</param>
		/// <param name="removeCallback">(Optional) The method that will handle removing the adornment from its container.</param>
		public CallbackAdornment(DrawAdornmentCallback drawCallback, Size size, object tag, ITextViewLine viewLine, TextSnapshotRange? snapshotRange, TextRangeTrackingModes? trackingModes, Action<IAdornment> removeCallback)
				: base(tag, viewLine, snapshotRange, trackingModes, removeCallback) {

			// The callback is the only way this adornment draws, so a null one is refused up
			// front.
			if (drawCallback == null)
				throw new ArgumentNullException("drawCallback");

			this.drawCallback = drawCallback;
			this.size = size;
		}

		/// <summary>
		/// Gets the method that will handle drawing the adornment.
		/// </summary>
		public override DrawAdornmentCallback DrawCallback {
			get { return this.drawCallback; }
		}

		/// <summary>
		/// Gets or sets the <see cref="Point"/> within the text area where the adornment should be displayed.
		/// </summary>
		public override Point Location {
			get { return this.location; }
			set { this.location = value; }
		}

		/// <summary>
		/// Gets the <see cref="Size"/> of the adornment.
		/// </summary>
		public override Size Size {
			get { return this.size; }
		}

		/// <summary>
		/// Translates the adornment.
		/// </summary>
		public override void Translate(int deltaX, int deltaY) {
			// Point is a value type, so the copy is changed and written back through the setter.
			Point location = this.Location;
			location.X += deltaX;
			location.Y += deltaY;
			this.Location = location;
		}
	}
}
#pragma warning restore 1591
