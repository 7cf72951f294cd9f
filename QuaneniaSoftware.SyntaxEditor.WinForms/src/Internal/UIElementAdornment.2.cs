using System;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Represents an adornment hosting an <see cref="IUIElement"/>.
	/// </summary>
	internal class UIElementAdornment : AdornmentBase {

		private IUIElement visualElement;

		/// <summary>
		/// Initializes a new instance of the <see cref="UIElementAdornment"/> class.
		/// </summary>
		/// <param name="visualElement">A <see cref="IUIElement"/> instance that represents the adornment visualElement.</param>
		/// <param name="tag">The object containing information about the adornment.</param>
		/// <param name="viewLine">The <see cref="ITextViewLine"/> associated with the adornment.</param>
		/// <param name="trackingSpan">The <see cref="TextSnapshotRange"/> that is tracked.  If not specified, the length of the range specified by <paramref name="tag"/> is used.</param>
		/// <param name="trackingMode">The tracking mode to use.  If not specified, the <see cref="QuaneniaSoftware.Text.TextRangeTrackingModes.Default"/> tracking mode is used.</param>
		/// <param name="removedCallback">An <see cref="Action"/> that is called when the adornment is removed.</param>
		public UIElementAdornment(IUIElement visualElement, object tag, ITextViewLine viewLine, QuaneniaSoftware.Text.TextSnapshotRange? trackingSpan, QuaneniaSoftware.Text.TextRangeTrackingModes? trackingMode, Action<IAdornment> removedCallback)
			: base(tag, viewLine, trackingSpan, trackingMode, removedCallback) {

			// A null element is rejected, so VisualElement is never null after construction and
			// the later null checks only guard subclasses.
			this.visualElement = visualElement ?? throw new ArgumentNullException(nameof(visualElement));
		}

		/// <summary>
		/// Gets or sets the location of the adornment.
		/// </summary>
		/// <value>A <see cref="Point"/> that specifies the location of the adornment.</value>
		public override Point Location {
			// The location is read back from the element's visual offset rather than stored, so it
			// stays in step with the last Arrange.
			get { return this.VisualElement.VisualOffset; }
			set {
				// Setting the location re-arranges the element at its desired size; the size
				// itself cannot be set here.
				if (this.VisualElement != null)
					this.VisualElement.Arrange(new Rectangle(value, this.VisualElement.DesiredSize));
			}
		}

		/// <summary>
		/// Gets the size of the adornment.
		/// </summary>
		/// <value>A <see cref="Size"/> that specifies the size of the adornment.</value>
		public override Size Size {
			get {
				if (this.VisualElement != null)
					return this.VisualElement.DesiredSize;

				// With no element the adornment reports an empty size.
				return new Size();
			}
		}

		/// <summary>
		/// Translates the adornment by the specified offsets.
		/// </summary>
		/// <param name="dx">The amount to translate in the x direction.</param>
		/// <param name="dy">The amount to translate in the y direction.</param>
		public override void Translate(int dx, int dy) {
			// A zero offset skips the Arrange call, avoiding a needless layout pass.
			if ((dx != 0) || (dy != 0)) {
				var locationCached = this.Location;
				// The new point is built from the current offset, so translations add up; moving
				// by (3, 0) twice shifts X by 6.
				this.Location = new Point(locationCached.X + dx, locationCached.Y + dy);
			}
		}

		/// <summary>
		/// Gets the <see cref="IUIElement"/> element used to draw the adornment.
		/// </summary>
		/// <value>A <see cref="IUIElement"/> instance that represents the adornment visualElement.</value>
		public override IUIElement VisualElement {
			get { return this.visualElement; }
		}
	}
}
