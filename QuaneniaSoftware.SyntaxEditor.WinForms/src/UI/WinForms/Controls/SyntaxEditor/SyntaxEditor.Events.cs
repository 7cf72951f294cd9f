using System;
using System.ComponentModel;
using System.Threading;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

    /// <summary>
    /// An advanced text editor that provides syntax highlighting, intelli-sense, and other features for multiple programming languages.
    /// </summary>
	public partial class SyntaxEditor {

		/// <summary>
		/// Occurs after the view splitter bar has been positioned.
		/// </summary>
		public event EventHandler ViewSplitMoved {
			// The handler list is swapped lock-free. The delegate in the field is never modified
			// in place. A new combined delegate is built from the value just read and stored only
			// if the field still holds that value. If another thread changed the field in the
			// meantime, CompareExchange returns the newer value and the loop retries with it.
			add {
				EventHandler current = viewSplitMovedHandler;
				EventHandler previous;
				do {
					previous = current;
					// Delegate.Combine with a null previous value returns the added handler alone,
					// so the first subscription needs no special case.
					current = Interlocked.CompareExchange(ref viewSplitMovedHandler, (EventHandler)Delegate.Combine(previous, value), previous);
				} while (current != previous);
			}
			// This mirrors the add accessor, so concurrent add and remove calls cannot lose each
			// other's changes.
			remove {
				EventHandler current = viewSplitMovedHandler;
				EventHandler previous;
				do {
					previous = current;
					// Delegate.Remove returns the list unchanged when the handler was never added,
					// and returns null when the last handler is removed. In both cases the loop
					// ends after one successful exchange.
					current = Interlocked.CompareExchange(ref viewSplitMovedHandler, (EventHandler)Delegate.Remove(previous, value), previous);
				} while (current != previous);
			}
		}

		/// <summary>
		/// Occurs after a view splitter bar has been removed.
		/// </summary>
		public event EventHandler ViewSplitRemoved {
			// This uses the same compare-and-swap retry loop as the ViewSplitMoved accessors. It
			// only differs in the backing field.
			add {
				EventHandler current = viewSplitRemovedHandler;
				EventHandler previous;
				do {
					previous = current;
					current = Interlocked.CompareExchange(ref viewSplitRemovedHandler, (EventHandler)Delegate.Combine(previous, value), previous);
				} while (current != previous);
			}
			remove {
				EventHandler current = viewSplitRemovedHandler;
				EventHandler previous;
				do {
					previous = current;
					current = Interlocked.CompareExchange(ref viewSplitRemovedHandler, (EventHandler)Delegate.Remove(previous, value), previous);
				} while (current != previous);
			}
		}

		/// <summary>
		/// Occurs after the <see cref="WordWrapMode"/> has been changed.
		/// </summary>
		public event EventHandler WordWrapModeChanged {
			// This uses the same compare-and-swap retry loop as the ViewSplitMoved accessors. It
			// only differs in the backing field.
			add {
				EventHandler current = wordWrapModeChangedHandler;
				EventHandler previous;
				do {
					previous = current;
					current = Interlocked.CompareExchange(ref wordWrapModeChangedHandler, (EventHandler)Delegate.Combine(previous, value), previous);
				} while (current != previous);
			}
			remove {
				EventHandler current = wordWrapModeChangedHandler;
				EventHandler previous;
				do {
					previous = current;
					current = Interlocked.CompareExchange(ref wordWrapModeChangedHandler, (EventHandler)Delegate.Remove(previous, value), previous);
				} while (current != previous);
			}
		}

		/// <summary>
		/// Raises the <see cref="ActiveViewChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EditorViewChangedEventArgs"/> that contains the event data.</param>
		internal void SendActiveViewChanged(EditorViewChangedEventArgs e) =>
			OnActiveViewChanged(e);

		/// <summary>
		/// Raises the <see cref="CutCopyDrag"/> event.
		/// </summary>
		/// <param name="e">An <see cref="CutCopyDragEventArgs"/> that contains the event data.</param>
		internal void SendCutCopyDrag(CutCopyDragEventArgs e) =>
			OnCutCopyDrag(e);

		/// <summary>
		/// Raises the <see cref="DocumentChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EditorDocumentChangedEventArgs"/> that contains the event data.</param>
		internal void SendDocumentChanged(EditorDocumentChangedEventArgs e) =>
			OnDocumentChanged(e);

		/// <summary>
		/// Raises the <see cref="DocumentIsModifiedChanged"/> event.
		/// </summary>
		internal void SendDocumentIsModifiedChanged() =>
			OnDocumentIsModifiedChanged(EventArgs.Empty);

		/// <summary>
		/// Raises the <see cref="DocumentIsReadOnlyChanged"/> event.
		/// </summary>
		internal void SendDocumentIsReadOnlyChanged() =>
			OnDocumentIsReadOnlyChanged(EventArgs.Empty);

		/// <summary>
		/// Raises the <see cref="DocumentLanguageChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EditorDocumentLanguageChangedEventArgs"/> that contains the event data.</param>
		internal void SendDocumentLanguageChanged(EditorDocumentLanguageChangedEventArgs e) =>
			OnDocumentLanguageChanged(e);

		/// <summary>
		/// Raises the <see cref="DocumentParseDataChanged"/> event.
		/// </summary>
		internal void SendDocumentParseDataChanged() =>
			OnDocumentParseDataChanged(EventArgs.Empty);

		/// <summary>
		/// Raises the <see cref="DocumentTextChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EditorSnapshotChangedEventArgs"/> that contains the event data.</param>
		internal void SendDocumentTextChanged(EditorSnapshotChangedEventArgs e) {
			// LayoutManager sees the change before any event sink or public handler. A handler that inspects
			// state kept by LayoutManager therefore already observes this edit.
			if (LayoutManager != null)
				LayoutManager.NotifySnapshotChanged(e);

			// This runs even when LayoutManager is null, so the public event does not depend on LayoutManager being
			// set.
			OnDocumentTextChanged(e);
		}

		/// <summary>
		/// Raises the <see cref="DocumentTextChanging"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EditorSnapshotChangingEventArgs"/> that contains the event data.</param>
		internal void SendDocumentTextChanging(EditorSnapshotChangingEventArgs e) =>
			OnDocumentTextChanging(e);

		/// <summary>
		/// Raises the <see cref="IsOverwriteModeActiveChanged"/> event.
		/// </summary>
		internal void SendIsOverwriteModeActiveChanged() =>
			OnIsOverwriteModeActiveChanged(EventArgs.Empty);

		/// <summary>
		/// Raises the <see cref="MacroRecordingStateChanged"/> event.
		/// </summary>
		internal void SendMacroRecordingStateChanged() =>
			OnMacroRecordingStateChanged(EventArgs.Empty);

		/// <summary>
		/// Raises the <see cref="MenuRequested"/> event.
		/// </summary>
		/// <param name="e">A <see cref="SyntaxEditorMenuEventArgs"/> that contains the event data.</param>
		internal void SendMenuRequested(SyntaxEditorMenuEventArgs e) =>
			OnMenuRequested(e);

		/// <summary>
		/// Raises the <see cref="PropertyChanged"/> event.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		internal static void SendPropertyChanged(string propertyName) =>
			staticNotificationHandler?.Invoke(null, new PropertyChangedEventArgs(propertyName));

		/// <summary>
		/// Raises the <see cref="OverlayPaneClosed"/> event.
		/// </summary>
		/// <param name="e">An <see cref="OverlayPaneEventArgs"/> that contains the event data.</param>
		internal void SendOverlayPaneClosed(OverlayPaneEventArgs e) =>
			OnOverlayPaneClosed(e);

		/// <summary>
		/// Raises the <see cref="OverlayPaneOpened"/> event.
		/// </summary>
		/// <param name="e">An <see cref="OverlayPaneEventArgs"/> that contains the event data.</param>
		internal void SendOverlayPaneOpened(OverlayPaneEventArgs e) =>
			OnOverlayPaneOpened(e);

		/// <summary>
		/// Raises the <see cref="PasteDragDrop"/> event.
		/// </summary>
		/// <param name="e">A <see cref="PasteDragDropEventArgs"/> that contains the event data.</param>
		internal void SendPasteDragDrop(PasteDragDropEventArgs e) =>
			OnPasteDragDrop(e);

		/// <summary>
		/// Raises the <see cref="UserInterfaceUpdate"/> event.
		/// </summary>
		internal void SendUserInterfaceUpdate() =>
			OnUserInterfaceUpdate(EventArgs.Empty);

		/// <summary>
		/// Raises the <see cref="ViewActionExecuting"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EditActionEventArgs"/> that contains the event data.</param>
		internal void SendViewActionExecuting(EditActionEventArgs e) =>
			OnViewActionExecuting(e);

		/// <summary>
		/// Raises the <see cref="ViewClosed"/> event.
		/// </summary>
		/// <param name="e">A <see cref="TextViewEventArgs"/> that contains the event data.</param>
		internal void SendViewClosed(TextViewEventArgs e) =>
			OnViewClosed(e);

		/// <summary>
		/// Raises the <see cref="ViewIsIncrementalSearchActiveChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="TextViewEventArgs"/> that contains the event data.</param>
		internal void SendViewIsIncrementalSearchActiveChanged(TextViewEventArgs e) =>
			OnViewIsIncrementalSearchActiveChanged(e);

		/// <summary>
		/// Raises the <see cref="ViewOpened"/> event.
		/// </summary>
		/// <param name="e">A <see cref="TextViewEventArgs"/> that contains the event data.</param>
		internal void SendViewOpened(TextViewEventArgs e) =>
			OnViewOpened(e);

		/// <summary>
		/// Raises the <see cref="ViewSearch"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EditorViewSearchEventArgs"/> that contains the event data.</param>
		internal void SendViewSearch(EditorViewSearchEventArgs e) =>
			OnViewSearch(e);

		/// <summary>
		/// Raises the <see cref="ViewSelectionChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EditorViewSelectionEventArgs"/> that contains the event data.</param>
		internal void SendViewSelectionChanged(EditorViewSelectionEventArgs e) {
			// The timer is restarted on every selection change, before handlers run. Rapid
			// selection changes keep pushing its expiry back rather than queuing one tick per
			// change.
			this.UserInterfaceUpdateTimer.Start(1000);
			OnViewSelectionChanged(e);
		}

		/// <summary>
		/// Raises the <see cref="ViewSplitAdded"/> event.
		/// </summary>
		internal void SendViewSplitAdded() =>
			OnViewSplitAdded(EventArgs.Empty);

		/// <summary>
		/// Raises the <see cref="ViewSplitMoved"/> event.
		/// </summary>
		internal void SendViewSplitMoved() =>
			OnViewSplitMoved(EventArgs.Empty);

		/// <summary>
		/// Raises the <see cref="ViewSplitRemoved"/> event.
		/// </summary>
		internal void SendViewSplitRemoved() =>
			OnViewSplitRemoved(EventArgs.Empty);

		/// <summary>
		/// Raises the <see cref="WordWrapModeChanged"/> event.
		/// </summary>
		internal void SendWordWrapModeChanged() =>
			OnWordWrapModeChanged(EventArgs.Empty);

		/// <summary>
		/// Raises the <see cref="ActiveViewChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EditorViewChangedEventArgs"/> that contains the event data.</param>
		protected virtual void OnActiveViewChanged(EditorViewChangedEventArgs e) {
			// Notify any active event sinks
			var eventSinks = languageManager.GetServices<IActiveEditorViewChangeEventSink>(true, null);
			// LND may return null when there are no sinks, and that case is treated the same as an
			// empty set.
			if (eventSinks != null) {
				foreach (IActiveEditorViewChangeEventSink eventSink in eventSinks)
					eventSink.NotifyActiveEditorViewChanged(this, e);
			}

			// Event sinks are notified before the public ActiveViewChanged handlers. Reordering
			// these would change which code first sees the new active view.
			ActiveViewChanged?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CutCopyDrag"/> event.
		/// </summary>
		/// <param name="e">An <see cref="CutCopyDragEventArgs"/> that contains the event data.</param>
		protected virtual void OnCutCopyDrag(CutCopyDragEventArgs e) {
			cutCopyDragHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="DocumentChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EditorDocumentChangedEventArgs"/> that contains the event data.</param>
		protected virtual void OnDocumentChanged(EditorDocumentChangedEventArgs e) {
			documentChangedHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="DocumentIsModifiedChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnDocumentIsModifiedChanged(EventArgs e) {
			documentIsModifiedChangedHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="DocumentIsReadOnlyChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnDocumentIsReadOnlyChanged(EventArgs e) {
			documentIsReadOnlyChangedHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="DocumentLanguageChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EditorDocumentLanguageChangedEventArgs"/> that contains the event data.</param>
		protected virtual void OnDocumentLanguageChanged(EditorDocumentLanguageChangedEventArgs e) {
			documentLanguageChangedHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="DocumentParseDataChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnDocumentParseDataChanged(EventArgs e) {
			documentParseDataChangedHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="DocumentTextChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EditorSnapshotChangedEventArgs"/> that contains the event data.</param>
		protected virtual void OnDocumentTextChanged(EditorSnapshotChangedEventArgs e) {
			// Notify any event sinks
			if ((e != null) && (!e.Handled)) {
				// Sinks are skipped entirely when the args are null or already marked handled. The
				// public event below is still raised in both cases.
				var eventSinks = languageManager.GetServices<IEditorDocumentTextChangeEventSink>(true, null);
				if (eventSinks != null) {
					// Sinks are notified in the order returned. As soon as one sets Handled, the
					// remaining sinks are not called.
					foreach (IEditorDocumentTextChangeEventSink eventSink in eventSinks) {
						eventSink.NotifyDocumentTextChanged(this, e);
						// Handled is checked after each sink, not before the first, because the
						// outer condition already guarantees it starts false.
						if (e.Handled)
							break;
					}
				}
			}

			// The public event fires whether or not a sink handled the change. Handlers should
			// check e.Handled themselves if they must respect it.
			documentTextChangedHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="DocumentTextChanging"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EditorSnapshotChangingEventArgs"/> that contains the event data.</param>
		protected virtual void OnDocumentTextChanging(EditorSnapshotChangingEventArgs e) {
			// Notify any event sinks
			if ((e != null) && (!e.Handled)) {
				// This follows the same rules as the changed notification. Sinks are skipped when
				// the args are null or already handled.
				var eventSinks = languageManager.GetServices<IEditorDocumentTextChangeEventSink>(true, null);
				if (eventSinks != null) {
					// A sink that sets Handled stops later sinks from seeing this pending change.
					// The public DocumentTextChanging event is still raised afterwards.
					foreach (IEditorDocumentTextChangeEventSink eventSink in eventSinks) {
						eventSink.NotifyDocumentTextChanging(this, e);
						if (e.Handled)
							break;
					}
				}
			}

			// The public event is raised after all sinks, so handlers see any Handled value a sink
			// set.
			documentTextChangingHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="IsOverwriteModeActiveChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnIsOverwriteModeActiveChanged(EventArgs e) {
			isOverwriteModeActiveChangedHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="MacroRecordingStateChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnMacroRecordingStateChanged(EventArgs e) {
			macroRecordingStateChangedHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="MenuRequested"/> event.
		/// </summary>
		/// <param name="e">A <see cref="SyntaxEditorMenuEventArgs"/> that contains the event data.</param>
		protected virtual void OnMenuRequested(SyntaxEditorMenuEventArgs e) {
			menuRequestedHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="OverlayPaneClosed"/> event.
		/// </summary>
		/// <param name="e">An <see cref="OverlayPaneEventArgs"/> that contains the event data.</param>
		protected virtual void OnOverlayPaneClosed(OverlayPaneEventArgs e) {
			overlayPaneClosedHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="OverlayPaneOpened"/> event.
		/// </summary>
		/// <param name="e">An <see cref="OverlayPaneEventArgs"/> that contains the event data.</param>
		protected virtual void OnOverlayPaneOpened(OverlayPaneEventArgs e) {
			overlayPaneOpenedHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="PasteDragDrop"/> event.
		/// </summary>
		/// <param name="e">A <see cref="PasteDragDropEventArgs"/> that contains the event data.</param>
		protected virtual void OnPasteDragDrop(PasteDragDropEventArgs e) {
			pasteDragDropHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="UserInterfaceUpdate"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnUserInterfaceUpdate(EventArgs e) {
			userInterfaceUpdateHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ViewActionExecuting"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EditActionEventArgs"/> that contains the event data.</param>
		protected virtual void OnViewActionExecuting(EditActionEventArgs e) {
			viewActionExecutingHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ViewClosed"/> event.
		/// </summary>
		/// <param name="e">A <see cref="TextViewEventArgs"/> that contains the event data.</param>
		protected virtual void OnViewClosed(TextViewEventArgs e) {
			// With null args, the view cannot be passed to languageManager, but the ViewClosed event is still
			// raised with the null args.
			if (e != null)
				languageManager.NotifyViewDetached(e.View);

			// Handlers run after languageManager.uNn has been given the view.
			viewClosedHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ViewIsIncrementalSearchActiveChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="TextViewEventArgs"/> that contains the event data.</param>
		protected virtual void OnViewIsIncrementalSearchActiveChanged(TextViewEventArgs e) {
			viewIsIncrementalSearchActiveChangedHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ViewOpened"/> event.
		/// </summary>
		/// <param name="e">A <see cref="TextViewEventArgs"/> that contains the event data.</param>
		protected virtual void OnViewOpened(TextViewEventArgs e) {
			// With null args, languageManager is not told about a view, but the ViewOpened event is still
			// raised.
			if (e != null)
				languageManager.NotifyViewAttached(e.View);

			// Handlers run after languageManager.NNK has received the view, so code reached from languageManager already
			// knows about it.
			viewOpenedHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ViewSearch"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EditorViewSearchEventArgs"/> that contains the event data.</param>
		protected virtual void OnViewSearch(EditorViewSearchEventArgs e) {
			viewSearchHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ViewSelectionChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EditorViewSelectionEventArgs"/> that contains the event data.</param>
		protected virtual void OnViewSelectionChanged(EditorViewSelectionEventArgs e) {
			viewSelectionChangedHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ViewSplitAdded"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnViewSplitAdded(EventArgs e) {
			viewSplitAddedHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ViewSplitMoved"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnViewSplitMoved(EventArgs e) {
			// The null-conditional call reads the field once. If another thread removes the last
			// handler between the check and the call, no NullReferenceException can occur, because
			// the already-read delegate is invoked.
			viewSplitMovedHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ViewSplitRemoved"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnViewSplitRemoved(EventArgs e) {
			viewSplitRemovedHandler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="WordWrapModeChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnWordWrapModeChanged(EventArgs e) {
			wordWrapModeChangedHandler?.Invoke(this, e);
		}
	}
}
