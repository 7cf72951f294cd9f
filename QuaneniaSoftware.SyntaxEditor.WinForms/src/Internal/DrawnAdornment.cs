/*
 * Defines an adornment that paints itself through a supplied callback and has a fixed size. The
 * callback and size are set once in the constructor. Only the location changes afterwards, either
 * by direct assignment or by Translate shifting it by a delta.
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

    internal class DrawnAdornment : TQs
    {
        private DrawAdornmentCallback mDrawCallback;
        private Point mLocation;
        private Size mSize;

        public DrawnAdornment(DrawAdornmentCallback drawCallback, Size size, object tag, ITextViewLine viewLine, System.Nullable<TextSnapshotRange> snapshotRange, System.Nullable<TextRangeTrackingModes> trackingModes, Action<IAdornment> removalCallback) : 
                base(tag, viewLine, snapshotRange, trackingModes, removalCallback)
        {
            // The callback is the only way this adornment gets painted, so a null one is refused
            // before the object is built.
            if (drawCallback == null)
            {
                throw new ArgumentNullException("drawCallback");
            }
            this.mDrawCallback = drawCallback;
            this.mSize = size;
        }

        public override DrawAdornmentCallback DrawCallback
        {
            get {
                return this.mDrawCallback;
            }
        }

        public override Point Location
        {
            get {
                return this.mLocation;
            }
            set {
                this.mLocation = value;
            }
        }

        public override Size Size
        {
            get {
                return this.mSize;
            }
        }

        public override void Translate(int xDifference, int yDifference)
        {
            // Point is a struct, so a copy is shifted and written back through the setter; for
            // example, (10, 20) translated by (5, -3) becomes (15, 17).
            Point location = this.Location;
            location.X += xDifference;
            location.Y += yDifference;
            this.Location = location;
        }
    }

}
