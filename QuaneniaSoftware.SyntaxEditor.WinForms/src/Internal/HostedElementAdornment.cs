using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using Drawing = System.Drawing;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Represents an adornment for an <see cref="IUIElement"/> that is hosted within an <see cref="ITextView"/>.
    /// </summary>
    internal class HostedElementAdornment : UIElementAdornment
    {
        /// <summary>
        /// The hosted element.
        /// </summary>
        private readonly IUIElement _hostedElement;

        /// <summary>
        /// Initializes a new instance of the <see cref="HostedElementAdornment"/> class.
        /// </summary>
        /// <param name="element">The <see cref="IUIElement"/> to use as this adornment.</param>
        /// <param name="tag">The tag that is associated with this adornment.</param>
        /// <param name="viewLine">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine"/> this adornment is mapped to.</param>
        /// <param name="snapshotRange">The position range in the associated <see cref="QuaneniaSoftware.Text.TextSnapshot"/> that the adornment should be anchored on; or <c>null</c> for a zero-length position range.</param>
        /// <param name="tracking">The <see cref="TextRangeTrackingModes"/> to use when the adornment is anchored at a position range.</param>
        /// <param name="closeHandler">An <see cref="Action{T}"/> to execute when the adornment is closed.</param>
        /// <exception cref="ArgumentNullException"><paramref name="element"/> is <c>null</c>.</exception>
        public HostedElementAdornment(IUIElement element, Object tag, ITextViewLine viewLine, QuaneniaSoftware.Text.TextSnapshotRange? snapshotRange, TextRangeTrackingModes? tracking, Action<IAdornment> closeHandler)
            : base(tag, viewLine, snapshotRange, tracking, closeHandler)
        {
            // Rejected here because VisualElement returns this field unchecked, so a non-null
            // element keeps Location, Size and Translate working.
            if (element == null) {
                throw new ArgumentNullException(EncodedStrings.Get(35498));
            }
            
            _hostedElement = element;
        }

        /// <summary>
        /// Gets or sets a pixel Drawing.Point describing the location of the adornment in view coordinates.
        /// </summary>
        public override Drawing.Point Location {
            // The hosted element is never null after construction, so the getter reads it
            // directly.
            get { return this.VisualElement.VisualOffset; }
            set {
                // Moving the adornment re-arranges the element at its desired size; the size
                // itself never changes here.
                var visualElement = this.VisualElement;
                if (visualElement != null)
                    visualElement.Arrange(new Drawing.Rectangle(value, visualElement.DesiredSize));
            }
        }

        /// <summary>
        /// Gets a size describing the size of the adornment.
        /// </summary>
        public override Drawing.Size Size {
            get {
                var visualElement = this.VisualElement;
                // Guards overriding VisualElement with a null result; the adornment then reports
                // an empty size.
                if (visualElement == null)
                    return Drawing.Size.Empty;
                
                return visualElement.DesiredSize;
            }
        }

        /// <summary>
        /// Translates the visual representation by the specified offsets.
        /// </summary>
        /// <param name="x">The horizontal offset.</param>
        /// <param name="y">The vertical offset.</param>
        public override void Translate(Int32 x, Int32 y) {
            // A zero offset skips the Arrange call and the layout work it triggers.
            if ((x != 0) || (y != 0)) {
                var location = this.Location;
                // Goes through the Location setter so the element is re-arranged at the shifted
                // point.
                this.Location = new Drawing.Point(location.X + x, location.Y + y);
            }
        }

        /// <summary>
        /// Gets the <see cref="QuaneniaSoftware.UI.WinForms.Controls.IUIElement"/> that represents the visual element of the adornment.
        /// </summary>
        /// <value>The visual element that represents the adornment.</value>
        public override IUIElement VisualElement {
            // The same element instance is returned for the adornment's whole lifetime.
            get { return _hostedElement; }
        }
    }
}
