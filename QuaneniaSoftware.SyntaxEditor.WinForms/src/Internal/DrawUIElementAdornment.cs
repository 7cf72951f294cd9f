namespace QuaneniaSoftware.Internal {

	using System;
	using System.Drawing;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.UI.WinForms.Controls;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;

	/// <summary>
	/// Represents an adornment that displays a UI element.
	/// </summary>
	internal class DrawUIElementAdornment : AdornmentBase {

		private IUIElement visualElement;

		/// <summary>
		/// Initializes a new instance of the <see cref="DrawUIElementAdornment"/> class.
		/// </summary>
		public DrawUIElementAdornment(IUIElement visualElement, object? tag, ITextViewLine anchorLine, TextSnapshotRange? snapshotRange, TextRangeTrackingModes? trackingMode, Action<IAdornment>? customRemoveAction)
			: base(tag, anchorLine, snapshotRange, trackingMode, customRemoveAction) {
			this.visualElement = visualElement ?? throw new ArgumentNullException(nameof(visualElement));
		}
		
		/// <summary>
		/// Gets or sets the location.
		/// </summary>
		/// <returns>
		/// The location.
		/// </returns>
		public override Point Location {
			// The location lives in the element's visual offset rather than a field, so it always
			// reflects the element's current arrangement.
			get { return this.VisualElement?.VisualOffset ?? default; }
			// Setting the location re-arranges the element at its desired size; the size itself is
			// never changed here.
			set { this.VisualElement?.Arrange(new Rectangle(value, this.VisualElement.DesiredSize)); }
		}
		
		/// <summary>
		/// Gets the size.
		/// </summary>
		/// <returns>
		/// The size.
		/// </returns>
		public override Size Size {
			get { return this.VisualElement?.DesiredSize ?? default; }
		}

		/// <summary>
		/// Translates the adornment.
		/// </summary>
		/// <param name="dx">The amount to translate on the X-axis.</param>
		/// <param name="dy">The amount to translate on the Y-axis.</param>
		public override void Translate(int dx, int dy) {
			// A zero shift is skipped to avoid a needless re-arrange of the element.
			if ((dx != 0) || (dy != 0)) {
				var location = this.Location;
				this.Location = new Point(location.X + dx, location.Y + dy);
			}
		}
		
		/// <summary>
		/// Gets the element to draw.
		/// </summary>
		/// <value>
		/// The element to draw.
		/// </value>
		public override IUIElement VisualElement {
			get { return this.visualElement; }
		}
	}
	
}
