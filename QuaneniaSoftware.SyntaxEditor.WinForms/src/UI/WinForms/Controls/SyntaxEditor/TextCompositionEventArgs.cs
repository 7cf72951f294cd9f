using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

  /// <summary>
  /// Contains arguments for a text composition change event.
  /// </summary>
  public class TextCompositionEventArgs : EventArgs {

    /// <summary>
    /// Left false by default. A handler sets it to true to show that it has consumed the text.
    /// </summary>
    private bool handled;
    private string text;

    /// <summary>
    /// Initializes a new instance of the <see cref="TextCompositionEventArgs"/> class.
    /// </summary>
    /// <param name="text">The text.</param>
    public TextCompositionEventArgs(string text) {
      // The text is stored as given, with no null check, and it cannot change after construction.
      this.Text = text;
    }

    /// <summary>
    /// Gets or sets a value indicating whether the event has been handled.
    /// </summary>
    public bool Handled {
      get {
        return this.handled;
      }
      set {
        this.handled = value;
      }
    }

    /// <summary>
    /// Gets the text.
    /// </summary>
    /// <value>The text.</value>
    public string Text {
      get {
        return this.text;
      }
      private set {
        this.text = value;
      }
    }
  }
}
