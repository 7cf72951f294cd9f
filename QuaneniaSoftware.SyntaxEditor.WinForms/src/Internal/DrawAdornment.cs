namespace QuaneniaSoftware.Internal {

	using System;
	using System.Drawing;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;

	/// <summary>
	/// Represents an adornment that draws using a virtualized draw callback.
	/// </summary>
	internal class DrawAdornment : AdornmentBase {

		private DrawAdornmentCallback drawCallback;
		private Point location;
		private Size size;

		/// <summary>
		/// Initializes a new instance of the <see cref="DrawAdornment"/> class.
		/// </summary>
		public DrawAdornment(DrawAdornmentCallback drawCallback, Size size, object? tag, ITextViewLine anchorLine, TextSnapshotRange? snapshotRange, TextRangeTrackingModes? trackingMode, Action<IAdornment>? customRemoveAction)
			: base(tag, anchorLine, snapshotRange, trackingMode, customRemoveAction) {
			// A null callback is rejected at construction so drawing can call it without checks.
			this.drawCallback = drawCallback ?? throw new ArgumentNullException(nameof(drawCallback));
			this.size = size;
		}
		
		/// <summary>
		/// Gets the callback used to draw the associated content.
		/// </summary>
		/// <returns>
		/// The callback used to draw the associated content.
		/// </returns>
		public override DrawAdornmentCallback DrawCallback {
			get { return this.drawCallback; }
		}

		/// <inheritdoc/>
		public override Point Location {
			get { return location; }
			set { this.location = value; }
		}
		
		/// <summary>
		/// Gets the size.
		/// </summary>
		/// <returns>
		/// The size.
		/// </returns>
		public override Size Size {
			get { return this.size; }
		}

		/// <summary>
		/// Translates the adornment.
		/// </summary>
		/// <param name="dx">The amount to translate on the X-axis.</param>
		/// <param name="dy">The amount to translate on the Y-axis.</param>
		public override void Translate(int dx, int dy) {
			// Point is a value type, so the location is copied, shifted and written back; shifting
			// the property directly would change only a copy.
			var location = this.Location;
			location.X += dx;
			location.Y += dy;
			this.Location = location;
		}

	}
	
}
