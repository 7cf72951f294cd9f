#region Using Directives

using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Drawing;

#endregion

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a text view element adornment.
	/// </summary>
	internal class VisualElementAdornment : e2J
	{

		private IUIElement visualElement;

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
				// The location is read from the element's visual offset; nothing separate is
				// stored. The constructor rejects a null element, so VisualElement is set whenever
				// this class's own getter is used.
				return this.VisualElement.VisualOffset;
			}
			set
			{
				if (this.VisualElement != null)
				{
					// Moving keeps the element's desired size. Only the origin changes.
					Rectangle location = new Rectangle(value, this.VisualElement.DesiredSize);
					this.VisualElement.Arrange(location);
				}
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
				if (this.VisualElement == null)
				{
					// Gives an empty size when there is no element.
					return new Size();
				}
				else
				{
					return this.VisualElement.DesiredSize;
				}
			}
		}

		/// <contentfrom cref="F:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.IAdornment.Translate(System.Int32, System.Int32)" />
		public override void Translate(int dx, int dy)
		{
			// Skips a zero move, so Arrange is not called when nothing changes.
			if (dx != 0 || dy != 0)
			{
				Point location = this.Location;
				this.Location = new Point(location.X + dx, location.Y + dy);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VisualElementAdornment"/> class.
		/// </summary>
		/// <param name="uiElement">The visual <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.IUIElement" /> associated with the adornment.</param>
		/// <param name="tag">The tag associated with the adornment.</param>
		/// <param name="viewLine">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine" /> that owns the adornment.</param>
		/// <param name="snapshotRange">The optional snapshot range covered by the adornment.</param>
		/// <param name="trackingModes">The optional tracking modes of the snapshot range.</param>
		/// <param name="autoTranslateCallback">The optional callback to invoke to attempt to perform automatic translation of the adornment.</param>
		public VisualElementAdornment(IUIElement uiElement, object tag, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine viewLine, QuaneniaSoftware.Text.TextSnapshotRange? snapshotRange, QuaneniaSoftware.Text.TextRangeTrackingModes? trackingModes, Action<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.IAdornment> autoTranslateCallback) : base(tag, viewLine, snapshotRange, trackingModes, autoTranslateCallback)
		{
			Gpi.nKaJ6i();
			if (uiElement == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(223256));
			}
			this.visualElement = uiElement;
		}

		/// <contentfrom cref="F:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.IAdornment.VisualElement" />
		public override IUIElement VisualElement
		{
			get
			{
				return this.visualElement;
			}
		}
	}
}
