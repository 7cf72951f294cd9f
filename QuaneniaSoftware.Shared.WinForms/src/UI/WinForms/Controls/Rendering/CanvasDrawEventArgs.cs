using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering
{
  /// <summary>
  /// Provides data for the <see cref="LCanvasBox.CanvasDraw"/> event.
  /// </summary>
  public class CanvasDrawEventArgs: EventArgs
  {
    // Private fields
    private CanvasDrawContext context;

    /// <summary>
    /// Initializes a new instance of the <see cref="CanvasDrawEventArgs"/> class.
    /// </summary>
    /// <param name="context">A <see cref="CanvasDrawContext"/> that represents the context in which to draw.</param>
    public CanvasDrawEventArgs(CanvasDrawContext context)
    {
      // Rejecting null here lets handlers read Context without a null check, since only this
      // constructor assigns it.
      if (context == null)
        throw new ArgumentNullException(ResourceStrings.ParameterCannotBeNull("context"));
      this.Context = context;
    }

    /// <summary>
    /// Gets the <see cref="CanvasDrawContext"/> representing the context in which to draw.
    /// </summary>
    /// <value>The <see cref="CanvasDrawContext"/> representing the context in which to draw.</value>
    public CanvasDrawContext Context
    {
      get { return context; }
      // The setter is private, so the context cannot be swapped once the event args are built.
      private set { context = value; }
    }

  }
}
