using System;
using System.ComponentModel;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor
{
  /// <summary>
  /// Provides information when an <see cref="IEditAction"/> predispatch request is issued.
  /// </summary>
  public class EditActionEventArgs : CancelEventArgs
  {
    /// <summary>
    /// Cancel comes from CancelEventArgs and starts false; listeners set it to ask that the action
    /// not run.
    /// </summary>
    private IEditAction   action;
    private IEditorView   view;

    /// <summary>
    /// Initializes a new instance of the <see cref="EditActionEventArgs"/> class.
    /// </summary>
    /// <param name="view">The <see cref="IEditorView"/> that is affected.</param>
    /// <param name="action">The <see cref="IEditAction"/> to be executed.</param>
    public EditActionEventArgs(IEditorView view, IEditAction action)
    {
      // Both values are stored as given, with no null check.
      this.View = view;
      this.Action = action;
    }

    /// <summary>
    /// Gets the <see cref="IEditAction"/> to be executed.
    /// </summary>
    /// <value>The <see cref="IEditAction"/> to be executed.</value>
    public IEditAction Action
    {
      get { return this.action; }
      // Only the constructor calls this private setter, so the action cannot change while
      // listeners handle the event.
      private set { this.action = value; }
    }

    /// <summary>
    /// Gets the <see cref="IEditorView"/> that is affected.
    /// </summary>
    /// <value>The <see cref="IEditorView"/> that is affected.</value>
    public IEditorView View
    {
      get { return this.view; }
      private set { this.view = value; }
    }
  }
}
