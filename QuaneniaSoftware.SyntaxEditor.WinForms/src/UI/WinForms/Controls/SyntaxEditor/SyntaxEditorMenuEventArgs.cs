using System;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {
  /// <summary>
  /// Represents context relating to a shortcut menu at a specific location within a code editor.
  /// </summary>
  public class SyntaxEditorMenuEventArgs : EventArgs {

    /// <summary>
    /// Both fields are set once in the constructor and have private setters, so handlers can read
    /// but not change the kind or the hit location.
    /// </summary>
    private IHitTestResult hitTestResult;
    private SyntaxEditorMenuKind kind;

    /// <summary>
    /// The assigned context menu that will be displayed.
    /// </summary>
    private ContextMenuStrip menu;

    /// <summary>
    /// Initializes a new instance of the <see cref="SyntaxEditorMenuEventArgs"/> class.
    /// </summary>
    /// <param name="kind">The <see cref="SyntaxEditorMenuKind"/> for which this indicates information.</param>
    /// <param name="hitTestResult">The <see cref="IHitTestResult"/> object representing the location at which the shortcut menu will be displayed.</param>
    internal SyntaxEditorMenuEventArgs(SyntaxEditorMenuKind kind, IHitTestResult hitTestResult) {
      // Assigns through the private setters, so any logic later added to them also runs at
      // construction.
      this.Kind = kind;
      this.HitTestResult = hitTestResult;
    }

    /// <summary>
    /// Gets an <see cref="IHitTestResult"/> object representing the location at which the shortcut menu will be displayed.
    /// </summary>
    public IHitTestResult HitTestResult {
      get {
        return this.hitTestResult;
      }
      private set {
        this.hitTestResult = value;
      }
    }

    /// <summary>
    /// Gets the <see cref="SyntaxEditorMenuKind"/> for which this indicates information.
    /// </summary>
    public SyntaxEditorMenuKind Kind {
      get {
        return this.kind;
      }
      private set {
        this.kind = value;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="ContextMenuStrip"/> that corresponds to the specified kind of shortcut menu.
    /// </summary>
    public ContextMenuStrip Menu {
      get {
        return this.menu;
      }
      // This is the only member handlers can change. Setting it replaces the shortcut menu that
      // will be shown, and null is stored as given.
      set {
        this.menu = value;
      }
    }
  }
}
