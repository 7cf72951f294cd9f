using System;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.Internal
{
  ///////////////////////////////////////////////////////////////////////////////
  /// <summary>
  /// Represents a base <see cref="IAdornment"/> that allows drawing via a callback.
  /// </summary>
  /// <remarks>
  /// This code is not intended to be used directly from your code.
  /// </remarks>
  internal class DrawableAdornment : AdornmentBase
  {
    /// <summary>
    /// Never null; the constructor rejects a null callback.
    /// </summary>
    private DrawAdornmentCallback _drawAdornmentCallback;
    /// <summary>
    /// Starts at the origin until the layer sets a location.
    /// </summary>
    private Point _point;
    private Size _size;

    ///////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Initializes a new instance of the <see cref="DrawableAdornment"/> class.
    /// </summary>
    /// <param name="drawAdornmentCallback">The <see cref="DrawAdornmentCallback"/> that will draw the adornment.</param>
    /// <param name="size">The size of the adornment.</param>
    /// <param name="tag">The tag to associate with the adornment.</param>
    /// <param name="viewLine">The <see cref="ITextViewLine"/> to associate with the adornment, or null to not associate an <see cref="ITextViewLine"/>.</param>
    /// <param name="snapshotRange">A <see cref="TextSnapshotRange"/> to associate with the adornment, or null to not associate a snapshot.</param>
    /// <param name="rangeTrackingModes">The <see cref="TextRangeTrackingModes"/> to apply to the adornment, or null to not apply any modes.</param>
    /// <param name="removeAction">The callback method to invoke before the adornment is removed.</param>
    /// <exception cref="ArgumentNullException">
    /// 	<para><paramref name="drawAdornmentCallback"/> is a null reference (Nothing in Visual Basic).</para>
    /// </exception>
    public DrawableAdornment(DrawAdornmentCallback drawAdornmentCallback, Size size, object tag, ITextViewLine viewLine, TextSnapshotRange? snapshotRange, TextRangeTrackingModes? rangeTrackingModes, Action<IAdornment> removeAction)
      : base(tag, viewLine, snapshotRange, rangeTrackingModes, removeAction)
    {
      if (drawAdornmentCallback == null)
        throw new ArgumentNullException("drawAdornmentCallback");
      this._drawAdornmentCallback = drawAdornmentCallback;
      // Size is fixed at construction; only the location changes afterwards.
      this._size = size;
    }

    ///////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Gets the <see cref="DrawAdornmentCallback"/> that will draw the adornment.
    /// </summary>
    /// <value>The <see cref="DrawAdornmentCallback"/> that will draw the adornment.</value>
    public override DrawAdornmentCallback DrawCallback
    {
      get { return this._drawAdornmentCallback; }
    }
    
    ///////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Gets or sets the location of the <see cref="IAdornment"/>.
    /// </summary>
    /// <value>A <see cref="Point"/> that indicates the location of the <see cref="IAdornment"/> within the window.</value>
    public override Point Location
    {
      get { return this._point; }
      set { this._point = value; }
    }

    ///////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Gets the size of the <see cref="IAdornment"/>.
    /// </summary>
    /// <value>A <see cref="Size"/> that indicates the size of the <see cref="IAdornment"/>.</value>
    public override Size Size
    {
      get { return this._size; }
    }

    ///////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// When overridden in a derived class, translates the adornment by the specified offsets.
    /// </summary>
    /// <param name="dx">The horizontal offset to translate by.</param>
    /// <param name="dy">The vertical offset to translate by.</param>
    public override void Translate(int dx, int dy)
    {
        // Point is a value type, so the copy is changed and written back through the setter.
        Point p = this.Location;
        p.X += dx;
        p.Y += dy;
        this.Location = p;
    }
  }
}
