namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

/// <summary>
/// The members of <see cref="SyntaxEditor"/> that its other parts call and that the editor's construction, document, views and
/// keys need.
/// </summary>
public partial class SyntaxEditor
{
	private EditorView gestureView;
	private bool isShown;

	/// <summary>
	/// Occurs when an editor asks every editor to close its overlay panes with a key.
	/// </summary>
	internal static event EventHandler<OverlayPaneKeyEventArgs> OverlayPaneEditorClosing;

	/// <summary>
	/// Occurs when the editor is shown.
	/// </summary>
	internal event EventHandler Shown;

	/// <summary>
	/// Occurs when the editor is hidden.
	/// </summary>
	internal event EventHandler Hidden;

	/// <summary>
	/// Creates the parts that the editor's properties need before the first document is set: the layout of its views, the
	/// factories of their margins and the timer of the user interface update.
	/// </summary>
	private void InitializeComponent()
	{
		this.layoutManager = new SyntaxEditorLayoutManager();
		this.InitializeMarginFactories();
	}

	/// <summary>
	/// Gets the timer that raises <see cref="UserInterfaceUpdate"/> a while after the caret or selection moves; it is
	/// made on first use, since the constructor makes the timer factory after <see cref="InitializeComponent"/>.
	/// </summary>
	private EditorTimer UserInterfaceUpdateTimer
	{
		get
		{
			if (this.userInterfaceUpdateTimer == null)
				this.userInterfaceUpdateTimer = this.GetTimerFactory().CreateTimer("UserInterfaceUpdate", new Action(this.SendUserInterfaceUpdate));
			return this.userInterfaceUpdateTimer;
		}
	}

	/// <summary>
	/// Gets the manager of the editor's views and of their split.
	/// </summary>
	internal SyntaxEditorLayoutManager LayoutManager
	{
		get { return this.layoutManager; }
	}

	/// <summary>
	/// Asks every editor to close its overlay panes with a key.
	/// </summary>
	/// <param name="key">The key of the overlay panes, or <c>null</c> for all of them.</param>
	private static void CloseAllOverlayPanes(string key)
	{
		OverlayPaneEditorClosing?.Invoke(null, new OverlayPaneKeyEventArgs(key));
	}

	#region Document

	/// <summary>
	/// Listens to the events of a document that the editor follows.
	/// </summary>
	/// <param name="newDocument">The document.</param>
	private void AttachToDocument(IEditorDocument newDocument)
	{
		this.textSnapshotChanged = new WeakEventListener<SyntaxEditor, TextSnapshotChangedEventArgs>(this,
			(SyntaxEditor editor, object sender, TextSnapshotChangedEventArgs e) => editor.NotifyNewDocumentTextChanged(sender, e),
			listener => newDocument.TextChanged -= listener.OnEvent);
		newDocument.TextChanged += this.textSnapshotChanged.OnEvent;

		this.textSnapshotChanging = new WeakEventListener<SyntaxEditor, TextSnapshotChangingEventArgs>(this,
			(SyntaxEditor editor, object sender, TextSnapshotChangingEventArgs e) => editor.NotifyNewDocumentTextChanging(sender, e),
			listener => newDocument.TextChanging -= listener.OnEvent);
		newDocument.TextChanging += this.textSnapshotChanging.OnEvent;

		this.notifyLanguageChanged = new WeakEventListener<SyntaxEditor, SyntaxLanguageChangedEventArgs>(this,
			(SyntaxEditor editor, object sender, SyntaxLanguageChangedEventArgs e) => editor.Document_LanguageChanged(sender, e),
			listener => newDocument.LanguageChanged -= listener.OnEvent);
		newDocument.LanguageChanged += this.notifyLanguageChanged.OnEvent;
	}

	/// <summary>
	/// Called when settings of the document changed, such as its tab size: the views lay their text out again.
	/// </summary>
	private void ApplyDocumentSettings()
	{
		this.InvalidateViews(EditorViewChangeKind.RenderData);
	}

	/// <summary>
	/// Returns the state of the document that the editor tracks: whether its text changed since it was loaded or its undo
	/// history was cleared.
	/// </summary>
	/// <returns><c>true</c> if the document is modified; <c>false</c> if not; <c>null</c> if the editor has no document.</returns>
	private bool? GetTrackedState()
	{
		return this.documentTextTracker?.IsModified;
	}

	/// <summary>
	/// Raises <see cref="DocumentIsModifiedChanged"/> when the tracked state of the document changed.
	/// </summary>
	/// <param name="oldState">The state before.</param>
	/// <param name="newState">The state now.</param>
	private void UpdateTrackedState(bool? oldState, bool? newState)
	{
		if (oldState != newState)
			this.SendDocumentIsModifiedChanged();
	}

	/// <summary>
	/// Called when the cached text timer ticks: the control's own text takes the document's text when text data binding is on.
	/// </summary>
	private void ProcessCachedTextSnapshot()
	{
		if (this.IsTextDataBindingEnabled && this.CanSynchronizeText())
			this.SynchronizeText(true);
	}

	/// <summary>
	/// Sets the control's own text to the document's text, without raising <see cref="Control.TextChanged"/>.
	/// </summary>
	/// <param name="text">The text.</param>
	private void SetCachedText(string text)
	{
		this.SetTextWithoutRaisingEvent(text);
	}

	/// <summary>
	/// Returns whether the control's own text and the document's text can be synchronized.
	/// </summary>
	/// <returns><c>true</c> if the editor has a document; otherwise, <c>false</c>.</returns>
	private bool CanSynchronizeText()
	{
		return this.Document != null;
	}

	/// <summary>
	/// Called, on the control's thread, after the document's parse data changed.
	/// </summary>
	/// <param name="state">Not used.</param>
	private void OnDeferredDocumentUpdate(object state)
	{
		this.SendDocumentParseDataChanged();
		this.InvalidateViews(EditorViewChangeKind.Render);
	}

	#endregion

	#region Views

	/// <summary>
	/// Runs an action on a view, or on the active view when none is given.
	/// </summary>
	/// <param name="action">The action.</param>
	/// <param name="targetView">The view, or <c>null</c>.</param>
	private void ExecuteActiveViewAction(Action<IEditorView> action, IEditorView targetView)
	{
		IEditorView view = targetView ?? this.ActiveView;
		if (view != null)
			action(view);
	}

	/// <summary>
	/// Returns the view that takes the current touch gesture.
	/// </summary>
	/// <returns>The view, or <c>null</c>.</returns>
	private EditorView GetGestureView()
	{
		return this.gestureView;
	}

	/// <summary>
	/// Sets the view that takes the current touch gesture.
	/// </summary>
	/// <param name="value">The view, or <c>null</c>.</param>
	private void SetGestureView(EditorView value)
	{
		this.gestureView = value;
	}

	/// <summary>
	/// Called, when the application is idle, after the focused view changed: the views are drawn again when no later change
	/// came in meanwhile.
	/// </summary>
	/// <param name="counter">The count of changes when this one was queued.</param>
	private void OnFocusedViewChangedDeferred(int counter)
	{
		if (counter == this.focusedViewChangedCounter)
			this.InvalidateViews(EditorViewChangeKind.Render);
	}

	/// <summary>
	/// Called when the registry of highlighting styles changed: the views lay their text out again.
	/// </summary>
	private void OnStyleRegistryChanged()
	{
		this.InvalidateViews(EditorViewChangeKind.RenderData);
	}

	/// <summary>
	/// Called when the renderer changed: the views are laid out and drawn again.
	/// </summary>
	/// <param name="state">Not used.</param>
	private void OnUpdateView(object state)
	{
		this.InvalidateViews(EditorViewChangeKind.All);
	}

	/// <summary>
	/// Called when overwrite mode is turned on or off.
	/// </summary>
	private void OnIsOverwriteModeActivePropertyChanged()
	{
		this.SendIsOverwriteModeActiveChanged();
	}

	/// <summary>
	/// Updates the carets after a setting of theirs changed.
	/// </summary>
	private void UpdateCaret()
	{
		this.InvalidateViews(EditorViewChangeKind.Caret);
	}

	/// <summary>
	/// Shows the override cursor over the editor's views, or their own cursor when there is none.
	/// </summary>
	private void UpdateCursor()
	{
		foreach (EditorView view in this.AllEditorViews)
			view.CanvasControl.Cursor = this.OverrideCursor ?? Cursors.IBeam;
	}

	/// <summary>
	/// Wraps the lines of the views again after the word wrap mode changed.
	/// </summary>
	private void RecalculateWrapInformation()
	{
		this.SendWordWrapModeChanged();
	}

	/// <summary>
	/// Stops the timer of the pending user interface update.
	/// </summary>
	private void CancelDeferredUpdate()
	{
		this.UserInterfaceUpdateTimer.Stop();
	}

	/// <summary>
	/// Returns whether the editor was last seen shown.
	/// </summary>
	private bool GetIsShown()
	{
		return this.isShown;
	}

	/// <summary>
	/// Sets whether the editor was last seen shown.
	/// </summary>
	private void SetIsShown(bool value)
	{
		this.isShown = value;
	}

	private void RaiseShown(object sender, EventArgs e)
	{
		this.Shown?.Invoke(sender, e);
	}

	private void RaiseHidden(object sender, EventArgs e)
	{
		this.Hidden?.Invoke(sender, e);
	}

	#endregion

	#region Keys

	/// <summary>
	/// Handles a key or a typed character in a view: a typed character is typed at the selection, and a key runs the edit
	/// action bound to it.
	/// </summary>
	/// <param name="view">The view, or <c>null</c>.</param>
	/// <param name="keys">The key with its modifiers, or <see cref="Keys.None"/> for a typed character.</param>
	/// <param name="ch">The typed character.</param>
	/// <returns><c>true</c> if the key or character was handled; otherwise, <c>false</c>.</returns>
	/// <remarks>
	/// While an incremental search runs, a key other than a modifier or the incremental search commands goes to the search
	/// first: Backspace and Escape stay there, and any other key ends the search and then does its own work.
	/// </remarks>
	private bool ProcessKeyInput(IEditorView view, Keys keys, char ch)
	{
		if (view == null)
			return false;
		if ((keys != Keys.None) && (view.Searcher is EditorViewSearcher searcher) && searcher.IsIncrementalSearchActive)
		{
			Keys keyCode = keys & Keys.KeyCode;
			Commands.Command command = this.GetBoundCommand(keys);
			if ((keyCode != Keys.ShiftKey) && (keyCode != Keys.ControlKey) && (keyCode != Keys.Menu)
				&& !(command is EditActions.IncrementalSearchAction) && !(command is EditActions.ReverseIncrementalSearchAction)
				&& searcher.ProcessIncrementalSearchKey(keys))
				return true;
		}
		return this.PerformEditAction(view, keys, ch);
	}

	#endregion

	#region Painting

	/// <summary>
	/// Paints the editor's background, which shows between split views, in the control color of its renderer's scheme
	/// (the editor's <see cref="BackColor"/> is the text's background).
	/// </summary>
	/// <param name="e">The paint data.</param>
	protected override void OnPaintBackground(PaintEventArgs e)
	{
		using (var brush = new System.Drawing.SolidBrush(this.GetColorScheme().GetKnownColor(System.Drawing.KnownColor.Control)))
			e.Graphics.FillRectangle(brush, this.ClientRectangle);
	}

	#endregion

	#region Pointer

	/// <summary>
	/// Raises the editor's pointer events for the pointer over a view's canvas, a child control of the editor, at the
	/// canvas location moved into the editor's coordinates (hosts and the IntelliPrompt hover listen to the editor's).
	/// </summary>
	/// <param name="canvas">The view's canvas.</param>
	/// <param name="e">The canvas's event data.</param>
	/// <param name="kind">The event.</param>
	internal void OnViewCanvasMouseEvent(Control canvas, MouseEventArgs e, ViewMouseEventKind kind)
	{
		var args = new MouseEventArgs(e.Button, e.Clicks, e.X + canvas.Left, e.Y + canvas.Top, e.Delta);
		switch (kind)
		{
			case ViewMouseEventKind.Down:
				this.OnMouseDown(args);
				break;
			case ViewMouseEventKind.Move:
				this.OnMouseMove(args);
				break;
			case ViewMouseEventKind.Up:
				this.OnMouseUp(args);
				break;
			case ViewMouseEventKind.DoubleClick:
				this.OnMouseDoubleClick(args);
				break;
		}
	}

	/// <summary>
	/// Raises the editor's <see cref="Control.MouseLeave"/> event when the pointer leaves a view's canvas.
	/// </summary>
	internal void OnViewCanvasMouseLeave()
	{
		if (!this.ClientRectangle.Contains(this.PointToClient(Control.MousePosition)))
			this.OnMouseLeave(EventArgs.Empty);
	}

	/// <summary>
	/// Scrolls the view under the pointer (the active view where unfocused views do not scroll) by the wheel's turn; the
	/// wheel reaches the editor, the control with the focus, and not the views' canvases.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected override void OnMouseWheel(MouseEventArgs e)
	{
		base.OnMouseWheel(e);
		EditorView view = this.ActiveView as EditorView;
		if (this.CanPointerWheelScrollUnfocusedViews)
		{
			foreach (EditorViewPlacement placement in new[] { EditorViewPlacement.Upper, EditorViewPlacement.Lower })
			{
				// The pointer, in the editor's coordinates: the event's location is in those of the control under it
				if ((this.GetView(placement) is EditorView placed) && placed.CanvasControl.Bounds.Contains(this.PointToClient(Control.MousePosition)))
					view = placed;
			}
		}
		view?.ScrollByPointerWheel(e.Delta);
	}

	#endregion
}
