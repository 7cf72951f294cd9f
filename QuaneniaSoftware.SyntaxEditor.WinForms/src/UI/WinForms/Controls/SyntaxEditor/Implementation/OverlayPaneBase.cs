using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.UI.WinForms.Input;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

/// <summary>
/// Provides a base implementation of an object layered over the top of the text area used by a source code editor which supports the <see cref="IOverlayPane"/> interface.
/// </summary>
public abstract class OverlayPaneBase : UIControl, IOverlayPane, IKeyedObject
{
	/// <summary>
	/// Created on first access to CloseCommand and reused after that.
	/// </summary>
	private DelegateCommand<object>? closeCommand;
	private readonly string key;
	private EventHandler? closedHandler;
	private readonly IEditorView view;

	/// <summary>
	/// Occurs when the overlay pane is closed.
	/// </summary>
	public event EventHandler? Closed {
		// Lock-free subscribe. Delegates are immutable, so Combine builds a new list. The
		// compare-exchange retries if another thread changed the field in the meantime, so
		// concurrent adds are not lost.
		add {
			EventHandler? eventHandler = closedHandler;
			EventHandler? eventHandler2;
			do {
				eventHandler2 = eventHandler;
				EventHandler? value2 = (EventHandler?)Delegate.Combine(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange(ref closedHandler, value2, eventHandler2);
			} while (eventHandler != eventHandler2);
		}
		// Same retry loop as add. Removing a handler that was never added leaves the list
		// unchanged.
		remove {
			EventHandler? eventHandler = closedHandler;
			EventHandler? eventHandler2;
			do {
				eventHandler2 = eventHandler;
				EventHandler? value2 = (EventHandler?)Delegate.Remove(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange(ref closedHandler, value2, eventHandler2);
			} while (eventHandler != eventHandler2);
		}
	}

	/// <summary>
	/// Gets the command that closes the overlay pane.
	/// </summary>
	ICommand IOverlayPane.CloseCommand
		=> closeCommand ??= new DelegateCommand<object>(OnCloseCommandExecute);

	/// <summary>
	/// Gets the object's key.
	/// </summary>
	string IKeyedObject.Key 
		=> key;

	/// <summary>
	/// Gets the <see cref="Control"/> that represents the visual element.
	/// </summary>
	Control IOverlayPane.VisualElement 
		=> this;

	/// <summary>
	/// Activates the pane.
	/// </summary>
    public virtual void Activate() {
	}

	/// <summary>
	/// Closes the overlay pane.
	/// </summary>
    public virtual void Close()
	{
		// Close only raises Closed. An override that skips the base call leaves subscribers
		// unnotified.
		OnClosed();
	}

	/// <summary>
	/// Gets a value indicating how multiple instances of the overlay pane should be handled.
	/// </summary>
    public virtual OverlayPaneInstanceKind InstanceKind 
		=> OverlayPaneInstanceKind.Single;

	/// <summary>
	/// Raises the <see cref="Closed"/> event.
	/// </summary>
	protected virtual void OnClosed()
	{
		// Copied to a local so a concurrent unsubscribe can't null the field between the check and
		// the call.
		EventHandler? eventHandler = closedHandler;
		eventHandler?.Invoke(this, EventArgs.Empty);
	}

	/// <summary>
	/// Processes key data after an event occurs.
	/// </summary>
	protected sealed override void OnKeyDown(KeyEventArgs e)
	{
		if (e == null)
			throw new ArgumentNullException("e");
		// KeyDown subscribers run first. Handled is then overwritten with the ProcessKeyDown
		// result, discarding any value a subscriber set.
		base.OnKeyDown(e);
		Keys key = e.KeyCode;
		e.Handled = ProcessKeyDown(PlatformHelper.CurrentModifierKeys, key);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="OverlayPaneBase"/> class.
	/// </summary>
	/// <param name="key">The key for the instance.</param>
	/// <param name="view">The <see cref="IEditorView"/> to which the instance belongs.</param>
	/// <exception cref="ArgumentNullException">The <paramref name="key"/> is <see langword="null"/>.</exception>
	/// <exception cref="ArgumentNullException">The <paramref name="view"/> is <see langword="null"/>.</exception>
	public OverlayPaneBase(string key, IEditorView view)
	{
		// The key and view are required, so TargetView stays non-null after construction.
		this.key = key ?? throw new ArgumentNullException("key");
		this.view = view ?? throw new ArgumentNullException("view");
	}

	/// <summary>
	/// Gets a value indicating whether the overlay pane accepts the ESC key to automatically close it.
	/// </summary>
    public virtual bool AllowEscKeyToClose 
		=> true;

	/// <summary>
	/// Gets the <see cref="IWindowsColorScheme"/> associated with the overlay pane's editor or, if none is available, the color scheme of the <see cref="UIRendererManager"/>.
	/// </summary>
	protected IWindowsColorScheme ColorScheme 
		=> view.SyntaxEditor?.GetColorScheme() ?? UIRendererManager.ColorScheme;

	/// <summary>
	/// Renders the control to the specified device context.
	/// </summary>
	/// <param name="e">A <see cref="PaintEventArgs"/> containing information about the device context.</param>
	protected override void OnRender(PaintEventArgs e)
	{
		// Captured before base rendering. The border is drawn over the full client area after the
		// content.
		Rectangle clientRectangle = this.ClientRectangle;
		base.OnRender(e);
		SimpleBorderStyle borderStyle = this.BorderStyle;
		if (borderStyle != SimpleBorderStyle.None)
		{
			IEditorView? targetView = this.TargetView;
			// Falls back to gray when there is no target view.
			Color borderColor = (targetView != null) ? targetView.SyntaxEditor.BorderColor : Color.Gray;
			SimpleBorder.Draw(e.Graphics, clientRectangle, borderStyle, borderColor);
		}
	}

	/// <summary>
	/// Gets the border style to use when rendering the control.
	/// </summary>
	protected virtual SimpleBorderStyle BorderStyle 
		=> SimpleBorderStyle.Raised;

	/// <summary>
	/// Processes a command key.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		// Masking strips the modifier bits, so Escape matches with Shift, Ctrl or Alt held.
		Keys keyData2 = keyData & Keys.KeyCode;
		if (keyData2 == Keys.Escape)
		{
			this.ProcessKeyDown(PlatformHelper.CurrentModifierKeys, keyData2);
			// Escape is always reported as processed, even when AllowEscKeyToClose is false, so it
			// never reaches base command-key handling.
			return true;
		}
		return base.ProcessCmdKey(ref msg, keyData);
	}

	/// <summary>
	/// Processes a dialog key.
	/// </summary>
	protected override bool ProcessDialogKey(Keys keyData)
	{
		Keys code = keyData & Keys.KeyCode;
		// Dialog keys reach base handling only when ProcessKeyDown leaves them unprocessed.
		if (ProcessKeyDown(PlatformHelper.CurrentModifierKeys, code))
		{
			return true;
		}
		return base.ProcessDialogKey(keyData);
	}

	/// <summary>
	/// Processes a key down event.
	/// </summary>
	/// <param name="modifierKeys">A <see cref="ModifierKeys"/> value specifying which modifier keys where pressed when the key event occurred.</param>
	/// <param name="key">A <see cref="Keys"/> value specifying the key value for the key event.</param>
	/// <returns>
	///   <see langword="true"/> if the event was processed; otherwise, <see langword="false"/>.
	/// </returns>
	protected virtual bool ProcessKeyDown(ModifierKeys modifierKeys, Keys key)
	{
		// Returning false for anything else lets the caller fall back to default key handling.
		if (key == Keys.Escape && AllowEscKeyToClose)
		{
			Close();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Gets the target <see cref="IEditorView"/> for the command.
	/// </summary>
	protected IEditorView? TargetView 
		=> view;

	/// <summary>Closes this instance.</summary>
	private void OnCloseCommandExecute(object parameter)
	{
		// The command parameter is ignored.
		Close();
	}
}
