namespace QuaneniaSoftware.Internal
{
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.UI.WinForms.Controls;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
	using System;
	using System.Drawing;

	/// <summary>
	/// Represents an adornment whose visual content is a UI element.
	/// </summary>
	internal class UIElementAdornment : Adornment
	{
		// Private fields
		private IUIElement visualElement;

		/// <summary>
		/// Initializes a new instance of the <see cref="UIElementAdornment"/> class.
		/// </summary>
		/// <param name="visualElement">The <see cref="IUIElement"/> that is the visual content of the adornment.</param>
		/// <param name="tag">The optional tag to associate with the adornment.</param>
		/// <param name="line">The <see cref="ITextViewLine"/> for which the adornment object was created.</param>
		/// <param name="snapshotRange">The range of the snapshot to which the tag originally applied.</param>
		/// <param name="trackingModes">The <see cref="TextRangeTrackingModes"/> that tell when and why <see cref="TextRange"/> tracking is applied to move the range forward and updated. This parameter is ignored when the range does not have a positive length.  If it is omitted, the default of <see cref="TextRangeTrackingModes.Default"/> is used, which provides edit and undo/redo tracking.</param>
		/// <param name="removedAction">An optional <see cref="Action{T}"/> that is fired when the adornment is removed from its various collections.</param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="visualElement"/> is <see langword="null"/>.</para>
		/// </exception>
		public UIElementAdornment(IUIElement visualElement, object tag, ITextViewLine line, TextSnapshotRange? snapshotRange, TextRangeTrackingModes? trackingModes, Action<IAdornment> removedAction)
			: base(tag, line, snapshotRange, trackingModes, removedAction)
		{
			// A null element is rejected here so that Location's getter, which dereferences
			// VisualElement without a check, never sees null.
			if (visualElement == null) throw new ArgumentNullException(nameof(visualElement));

			this.visualElement = visualElement;
		}

		public override Point Location
		{
			// Unlike the setter and Size, this getter has no null guard; it relies on the
			// constructor check.
			get { return this.VisualElement.VisualOffset; }
			set
			{
				// Setting the location arranges the element at its desired size, so the adornment
				// always takes the element's measured size rather than keeping a separate one.
				if (this.VisualElement != null) 
					this.VisualElement.Arrange(new Rectangle(value, this.VisualElement.DesiredSize));
			}
		}

		public override Size Size
		{
			get { return (this.VisualElement != null ? this.VisualElement.DesiredSize : default(Size)); }
		}

		public override void Translate(int xTranslation, int yTranslation)
		{
			// A zero translation skips the arrange pass entirely.
			if ((xTranslation != 0) || (yTranslation != 0))
			{
				Point p = this.Location;
				this.Location = new Point(p.X + xTranslation, p.Y + yTranslation);
			}
		}

		/// <summary>
		/// Gets the visual element.
		/// </summary>
		/// <value>The visual element.</value>
		public override IUIElement VisualElement
		{
			get { return this.visualElement; }
		}
	}
}
