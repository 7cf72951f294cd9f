using System;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Represents an adornment coupled to an <see cref="IUIElement"/> instance.
    /// </summary>
    internal class ElementAdornment : RangeBasedAdornmentBase
    {
        // Private members
        private IUIElement _visualElement;                   // Backing field for the VisualElement property

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementAdornment"/> class.
        /// </summary>
        /// <param name="visualElement">The visual element.</param>
        /// <param name="tag">The tag.</param>
        /// <param name="textViewLine">The text view line that contains the snapshot range start.</param>
        /// <param name="snapshotRange">The text range.</param>
        /// <param name="rangeTrackingModes">The mode to use for tracking range changes.</param>
        /// <param name="attachedElementDestroyedCallback">The <see cref="IAdornment"/> callback for when the attached element is destroyed.</param>
        /// <exception cref="ArgumentNullException">
        /// 	<i>visualElement</i> is <see langword="null"/>.
        /// </exception>
        public ElementAdornment(IUIElement visualElement, object tag, ITextViewLine textViewLine, TextSnapshotRange? snapshotRange, TextRangeTrackingModes? rangeTrackingModes, Action<IAdornment> attachedElementDestroyedCallback)
          : base(tag, textViewLine, snapshotRange, rangeTrackingModes, attachedElementDestroyedCallback)
        {
            // The check runs after the base constructor, so the base has already taken the tag,
            // range and callback when a null element is rejected.
            if (visualElement == null) throw new ArgumentNullException(nameof(visualElement));
            
            _visualElement = visualElement;
        }

        /// <summary>
        /// Gets or sets the position of the adornment within the text view.
        /// </summary>
        /// <value>A <see cref="Point"/> representing the position of the adornment within the text view.</value>
        public override Point Location
        {
            // The getter has no null guard, unlike the setter and Size; it relies on the
            // constructor having rejected a null element.
            get { return VisualElement.VisualOffset; }
            set
            {
                // Moving the adornment re-arranges the element at its desired size, so a change of
                // location never alters the size.
                if (VisualElement != null)
                    VisualElement.Arrange(new Rectangle(value, VisualElement.DesiredSize));
            }
        }

        /// <summary>
        /// Gets the size of the adornment within the text view.
        /// </summary>
        /// <value>A <see cref="Size"/> representing the size of the adornment within the text view.</value>
        public override Size Size
        {
            get
            {
                if (VisualElement == null)
                    return new Size();
                return VisualElement.DesiredSize;
            }
        }

        /// <summary>
        /// Translates the adornment by the specified amount.
        /// </summary>
        /// <param name="x">The X amount.</param>
        /// <param name="y">The Y amount.</param>
        public override void Translate(Int32 x, Int32 y)
        {
            // A zero offset returns early so the element is not arranged again for nothing.
            if (0 == x &&
                0 == y)
                return;
            
                // The new location is the current visual offset plus the deltas; for example (10,
                // 4) translated by (3, -2) becomes (13, 2).
                Point location = this.Location;
                this.Location = new Point(location.X + x, location.Y + y);
        }

        /// <summary>
        /// Gets the visual element.
        /// </summary>
        /// <value>The visual element.</value>
        public override IUIElement VisualElement
        {
            get { return _visualElement; }
        }
    }
}
