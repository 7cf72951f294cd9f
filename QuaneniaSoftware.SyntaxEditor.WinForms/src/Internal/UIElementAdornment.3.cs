using System;
using System.Security.Permissions;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Resources;
using System.Drawing;

#pragma warning disable 1591
namespace QuaneniaSoftware.Internal {
	/// <devdoc>
	/// Represents an adornment that hosts an <see cref="IUIElement"/>.
	/// </devdoc>
	internal class UIElementAdornment : aYE {

		/// <summary>
		/// The element itself stores position and size; this adornment only forwards to it.
		/// </summary>
		private IUIElement visualElement;

		/// <summary>
		/// Initializes a new instance of the <see cref="UIElementAdornment"/> class.
		/// </summary>
		/// <param name="visualElement">The <see cref="IUIElement"/> to host within the adornment container.</param>
		/// <param name="tag">A user-defined tag.</param>
		/// <param name="viewLine">(Optional) The <see cref="ITextViewLine"/> the adornment is displayed on either the same logical line or wrapped line</param>
		/// <param name="snapshotRange">(Optional) The <see cref="TextSnapshotRange"/> of the adorned area.</param>
		/// <param name="trackingModes">(Optional) A <see cref="TextRangeTrackingModes"/> that defines how the adorned range responds to changes on the text buffer.</param>
		/// <param name="removeCallback">(Optional) The method that will handle removing the adornment from its container.</param>
		public UIElementAdornment(IUIElement visualElement, object tag, ITextViewLine viewLine, TextSnapshotRange? snapshotRange, TextRangeTrackingModes? trackingModes, Action<IAdornment> removeCallback)
				: base(tag, viewLine, snapshotRange, trackingModes, removeCallback) {

			if (visualElement == null)
				throw new ArgumentNullException("visualElement");

			this.visualElement = visualElement;
		}

		/// <summary>
		/// Gets or sets the <see cref="Point"/> within the text area where the adornment should be displayed.
		/// </summary>
		public override Point Location {
			get {
				// Read straight from the element, so the position always matches what is on
				// screen.
				return this.VisualElement.VisualOffset;
			}
			set {
				// Setting the location arranges the element at its current desired size, so size
				// changes are picked up on the next move.
				if (this.VisualElement != null)
					this.VisualElement.Arrange(new Rectangle(value, this.VisualElement.DesiredSize));
			}
		}

		/// <summary>
		/// Gets the <see cref="Size"/> of the adornment.
		/// </summary>
		public override Size Size {
			get {
				// Empty size keeps layout code from reading a missing element.
				if (this.VisualElement == null)
					return Size.Empty;
				return this.VisualElement.DesiredSize;
			}
		}

		/// <summary>
		/// Translates the adornment.
		/// </summary>
		public override void Translate(int deltaX, int deltaY) {
			// Skips a no-op arrange when there is no movement.
			if ((deltaX != 0) || (deltaY != 0)) {
				Point location = this.Location;
				this.Location = new Point(location.X + deltaX, location.Y + deltaY);
			}
		}

		/// <summary>
		/// Gets the visual element that is hosted by the adornment.
		/// </summary>
		/// <value>The visual element that this object represents.</value>
		public override IUIElement VisualElement {
			get {
				return this.visualElement;
			}
		}
	}

}
#pragma warning restore 1591
