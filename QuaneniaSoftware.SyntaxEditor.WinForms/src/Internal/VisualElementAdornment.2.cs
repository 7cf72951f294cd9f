/*
 * Defines an adornment backed by a UI element, whose own layout holds its position and size.
 * Reading Location returns the element's visual offset, and setting it arranges the element at the
 * new point at its desired size. Size is likewise the desired size, so nothing is stored apart
 * from the element itself.
 */
namespace QuaneniaSoftware.Internal
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.UI.WinForms.Controls;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;

    internal class VisualElementAdornment : TQs
    {
        private IUIElement mVisualElement;

        public VisualElementAdornment(IUIElement visualElement, object tag, ITextViewLine viewLine, System.Nullable<TextSnapshotRange> snapshotRange, System.Nullable<TextRangeTrackingModes> trackingModes, Action<IAdornment> removalCallback) : 
                base(tag, viewLine, snapshotRange, trackingModes, removalCallback)
        {
            // Every position and size query goes through the element, so a null one is refused
            // here.
            if (visualElement == null)
            {
                throw new ArgumentNullException("visualElement");
            }
            this.mVisualElement = visualElement;
        }

        public override Point Location
        {
            get {
                return this.VisualElement.VisualOffset;
            }
            set {
                if (this.VisualElement != null)
                {
                    // Arranging at the element's current desired size moves it without changing
                    // its size.
                    this.VisualElement.Arrange(new Rectangle(value, this.VisualElement.DesiredSize));
                }
            }
        }

        public override Size Size
        {
            get {
                if (this.VisualElement == null)
                {
                    return new Size();
                }
                return this.VisualElement.DesiredSize;
            }
        }

        public override void Translate(int xDifference, int yDifference)
        {
            // A zero shift skips the Arrange call entirely; otherwise the new location is the old
            // one plus the delta, e.g. (4, 8) shifted by (0, 12) becomes (4, 20).
            if ((xDifference != 0) || (yDifference != 0))
            {
                Point location = this.Location;
                this.Location = new Point(location.X + xDifference, location.Y + yDifference);
            }
        }

        public override IUIElement VisualElement
        {
            get {
                return this.mVisualElement;
            }
        }
    }

}
