/*
 * Tracks whether keyboard focus is still inside one SyntaxEditor and raises FocusLost once it is
 * not. UpdateFocus drives it: while HasFocus holds, it subscribes to LostFocus on the control
 * returned by MAR.lPc, and that event calls UpdateFocus again. So each focus move re-checks until
 * focus leaves the editor, when the subscription is dropped and FocusLost fires. Watching starts
 * only after a first UpdateFocus call.
 */
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal
{
  internal class SyntaxEditorFocusTracker : DisposableObject
  {
    private Control watchedControl;
    private SyntaxEditor syntaxEditor;
    private EventHandler focusLost;
    private static SyntaxEditorFocusTracker instance;

    /// <summary>
    /// Both accessors retry a compare-exchange until no other thread changed focusLost between the
    /// read and the swap, so concurrent subscriptions are not lost.
    /// </summary>
    public event EventHandler FocusLost
    {
      add
      {
        EventHandler eventHandler = focusLost;
        EventHandler eventHandler1;
        do
        {
          eventHandler1 = eventHandler;
          eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref focusLost, (EventHandler) Delegate.Combine(eventHandler1, value), eventHandler1);
        }
        while (eventHandler != eventHandler1);
      }
      remove
      {
        EventHandler eventHandler = focusLost;
        EventHandler eventHandler1;
        do
        {
          eventHandler1 = eventHandler;
          eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref focusLost, (EventHandler) Delegate.Remove(eventHandler1, value), eventHandler1);
        }
        while (eventHandler != eventHandler1);
      }
    }

    public SyntaxEditorFocusTracker(SyntaxEditor syntaxEditor)
    {
      if (syntaxEditor == null)
        throw new ArgumentNullException(EncodedStrings.Get(29668));
      this.syntaxEditor = syntaxEditor;
    }

    /// <summary>
    /// Only one control is watched at a time. Passing the same control returns early so the handler
    /// is never attached twice, and null only detaches.
    /// </summary>
    private void SetWatchedControl(Control control)
    {
      if (this.watchedControl == control)
        return;
      if (this.watchedControl != null)
        this.watchedControl.LostFocus -= new EventHandler(this.OnWatchedControlLostFocus);
      this.watchedControl = control;
      if (this.watchedControl == null)
        return;
      this.watchedControl.LostFocus += new EventHandler(this.OnWatchedControlLostFocus);
    }

    /// <summary>
    /// Starts with the control itself and climbs the Parent chain, returning the first whose
    /// runtime type is T or derived from it, else null.
    /// </summary>
    private static T FindAncestor<T>(Control control) where T : Control
    {
      for (; control != null; control = control.Parent)
      {
        if (typeof (T).IsAssignableFrom(control.GetType()))
          return control as T;
      }
      return default (T);
    }

    private void OnWatchedControlLostFocus(object sender, EventArgs e) => this.UpdateFocus();

    /// <summary>
    /// Detaching here stops the watched control's event from keeping this tracker referenced.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      this.SetWatchedControl(null);
    }

    public bool HasFocus
    {
      get
      {
        if (this.syntaxEditor.ActiveView != null)
        {
          if (MAR.DPB(this.syntaxEditor.ActiveView))
            return true;
          // Each pass jumps to the nearest @do ancestor and continues from its I1E result as a
          // Control, ending when that is null.
          for (Control control = MAR.lPc(); control != null; control = SyntaxEditorFocusTracker.FindAncestor<@do>(control)?.I1E() as Control)
          {
            if ((object) SyntaxEditorFocusTracker.FindAncestor<SyntaxEditor>(control) == (object) this.syntaxEditor)
              return true;
          }
        }
        return false;
      }
    }

    public void UpdateFocus()
    {
      // If HasFocus is true but MAR.lPc returns null, control falls through and FocusLost is still
      // raised.
      if (this.HasFocus)
      {
        Control focusedControl = MAR.lPc();
        if (focusedControl != null)
        {
          this.SetWatchedControl(focusedControl);
          return;
        }
      }
      this.SetWatchedControl(null);
      // Copying to a local keeps a concurrent removal from nulling the delegate between the check
      // and the call.
      EventHandler handler = this.focusLost;
      if (handler == null)
        return;
      handler(this, EventArgs.Empty);
    }

    internal static bool IsInstanceNull() => SyntaxEditorFocusTracker.instance == null;

    internal static SyntaxEditorFocusTracker GetInstance() => SyntaxEditorFocusTracker.instance;
  }
}
