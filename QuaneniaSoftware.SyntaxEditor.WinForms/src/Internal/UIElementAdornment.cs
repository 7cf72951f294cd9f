using System;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.Internal
{
  ///////////////////////////////////////////////////////////////////////////////
  /// <summary>
  /// Represents a base <see cref="IAdornment"/> that is supported by an <see cref="IUIElement"/>.
  /// </summary>
  /// <remarks>
  /// This code is not intended to be used directly from your code.
  /// </remarks>
  internal class UIElementAdornment : AdornmentBase
  {
    /// <summary>
    /// Never null after construction, though Location and Size still check for null.
    /// </summary>
    private IUIElement _visualElement;

    ///////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Initializes a new instance of the <see cref="UIElementAdornment"/> class.
    /// </summary>
    /// <param name="visualElement">The <see cref="IUIElement"/> that will draw the adornment.</param>
    /// <param name="tag">The tag to associate with the adornment.</param>
    /// <param name="viewLine">The <see cref="ITextViewLine"/> to associate with the adornment, or null to not associate an <see cref="ITextViewLine"/>.</param>
    /// <param name="snapshotRange">A <see cref="TextSnapshotRange"/> to associate with the adornment, or null to not associate a snapshot.</param>
    /// <param name="rangeTrackingModes">The <see cref="TextRangeTrackingModes"/> to apply to the adornment, or null to not apply any modes.</param>
    /// <param name="removeAction">The callback method to invoke before the adornment is removed.</param>
    /// <exception cref="ArgumentNullException">
    /// 	<para><paramref name="visualElement"/> is a null reference (Nothing in Visual Basic).</para>
    /// </exception>
    public UIElementAdornment(IUIElement visualElement,
      object tag, ITextViewLine viewLine, TextSnapshotRange? snapshotRange,
      TextRangeTrackingModes? rangeTrackingModes, Action<IAdornment> removeAction)
      : base(tag, viewLine, snapshotRange, rangeTrackingModes, removeAction)
    {
      if (visualElement == null)
        throw new ArgumentNullException("visualElement");
      this._visualElement = visualElement;
    }

    ///////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Gets or sets the location of the <see cref="IAdornment"/>.
    /// </summary>
    /// <value>A <see cref="Point"/> that indicates the location of the <see cref="IAdornment"/> within the window.</value>
    public override Point Location
    {
      // The location is read from the element's visual offset, so it matches the last arrangement.
      get { return this.VisualElement.VisualOffset; }
      set
      {
        if (this.VisualElement == null)
          return;

        // Setting the location arranges the element at its desired size; there is no separate
        // stored point.
        this.VisualElement.Arrange(new Rectangle(value, this.VisualElement.DesiredSize));
      }
    }

    ///////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Gets the size of the <see cref="IAdornment"/>.
    /// </summary>
    /// <value>A <see cref="Size"/> that indicates the size of the <see cref="IAdornment"/>.</value>
    public override Size Size
    {
      get
      {
        if (this.VisualElement == null)
          return Size.Empty;
        return this.VisualElement.DesiredSize;
      }
    }

    ///////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// When overridden in a derived class, translates the adornment by the specified offsets.
    /// </summary>
    /// <param name="dx">The horizontal offset to translate by.</param>
    /// <param name="dy">The vertical offset to translate by.</param>
    public override void Translate(int dx, int dy)
    {
      // A zero offset skips the arrange call and the layout work it causes.
      if ((dx != 0) || (dy != 0))
      {
        Point p = this.Location;
        this.Location = new Point(p.X + dx, p.Y + dy);
      }
    }

    ///////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Gets the <see cref="IUIElement"/> that is drawing the <see cref="IAdornment"/>.
    /// </summary>
    /// <value>The <see cref="IUIElement"/> that is drawing the <see cref="IAdornment"/>.</value>
    public override IUIElement VisualElement
    {
      get { return this._visualElement; }
    }
  }
}
