using System;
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
				EventHandler current = zYR;
				EventHandler previous;
				do {
					previous = current;
					// Delegate.Combine with a null previous value returns the added handler alone,
					// so the first subscription needs no special case.
					current = Interlocked.CompareExchange(ref zYR, (EventHandler)Delegate.Combine(previous, value), previous);
				} while (current != previous);
			}
			// This mirrors the add accessor, so concurrent add and remove calls cannot lose each
			// other's changes.
			remove {
				EventHandler current = zYR;
				EventHandler previous;
				do {
					previous = current;
					// Delegate.Remove returns the list unchanged when the handler was never added,
					// and returns null when the last handler is removed. In both cases the loop
					// ends after one successful exchange.
					current = Interlocked.CompareExchange(ref zYR, (EventHandler)Delegate.Remove(previous, value), previous);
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
				EventHandler current = IYs;
				EventHandler previous;
				do {
					previous = current;
					current = Interlocked.CompareExchange(ref IYs, (EventHandler)Delegate.Combine(previous, value), previous);
				} while (current != previous);
			}
			remove {
				EventHandler current = IYs;
				EventHandler previous;
				do {
					previous = current;
					current = Interlocked.CompareExchange(ref IYs, (EventHandler)Delegate.Remove(previous, value), previous);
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
				EventHandler current = bYF;
				EventHandler previous;
				do {
					previous = current;
					current = Interlocked.CompareExchange(ref bYF, (EventHandler)Delegate.Combine(previous, value), previous);
				} while (current != previous);
			}
			remove {
				EventHandler current = bYF;
				EventHandler previous;
				do {
					previous = current;
					current = Interlocked.CompareExchange(ref bYF, (EventHandler)Delegate.Remove(previous, value), previous);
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
			// KOT sees the change before any event sink or public handler. A handler that inspects
			// state kept by KOT therefore already observes this edit.
			if (KOT != null)
				KOT.eyD(e);

			// This runs even when KOT is null, so the public event does not depend on KOT being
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
			mYM?.Invoke(null, new QuaneniaSoftware.Internal.YAo(propertyName));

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
			jOc.Start(1000);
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
			var eventSinks = qON.LND<IActiveEditorViewChangeEventSink>(true, null);
			// LND may return null when there are no sinks, and that case is treated the same as an
			// empty set.
			if (eventSinks != null) {
				foreach (IActiveEditorViewChangeEventSink eventSink in eventSinks)
					eventSink.NotifyActiveEditorViewChanged(this, e);
			}

			// Event sinks are notified before the public ActiveViewChanged handlers. Reordering
			// these would change which code first sees the new active view.
			JOV?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CutCopyDrag"/> event.
		/// </summary>
		/// <param name="e">An <see cref="CutCopyDragEventArgs"/> that contains the event data.</param>
		protected virtual void OnCutCopyDrag(CutCopyDragEventArgs e) {
			oOr?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="DocumentChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EditorDocumentChangedEventArgs"/> that contains the event data.</param>
		protected virtual void OnDocumentChanged(EditorDocumentChangedEventArgs e) {
			cOv?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="DocumentIsModifiedChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnDocumentIsModifiedChanged(EventArgs e) {
			jOq?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="DocumentIsReadOnlyChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnDocumentIsReadOnlyChanged(EventArgs e) {
			SOW?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="DocumentLanguageChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EditorDocumentLanguageChangedEventArgs"/> that contains the event data.</param>
		protected virtual void OnDocumentLanguageChanged(EditorDocumentLanguageChangedEventArgs e) {
			iOX?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="DocumentParseDataChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnDocumentParseDataChanged(EventArgs e) {
			dOz?.Invoke(this, e);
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
				var eventSinks = qON.LND<IEditorDocumentTextChangeEventSink>(true, null);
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
			YYb?.Invoke(this, e);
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
				var eventSinks = qON.LND<IEditorDocumentTextChangeEventSink>(true, null);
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
			mY4?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="IsOverwriteModeActiveChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnIsOverwriteModeActiveChanged(EventArgs e) {
			SYo?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="MacroRecordingStateChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnMacroRecordingStateChanged(EventArgs e) {
			iYU?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="MenuRequested"/> event.
		/// </summary>
		/// <param name="e">A <see cref="SyntaxEditorMenuEventArgs"/> that contains the event data.</param>
		protected virtual void OnMenuRequested(SyntaxEditorMenuEventArgs e) {
			SYe?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="OverlayPaneClosed"/> event.
		/// </summary>
		/// <param name="e">An <see cref="OverlayPaneEventArgs"/> that contains the event data.</param>
		protected virtual void OnOverlayPaneClosed(OverlayPaneEventArgs e) {
			DYI?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="OverlayPaneOpened"/> event.
		/// </summary>
		/// <param name="e">An <see cref="OverlayPaneEventArgs"/> that contains the event data.</param>
		protected virtual void OnOverlayPaneOpened(OverlayPaneEventArgs e) {
			cYa?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="PasteDragDrop"/> event.
		/// </summary>
		/// <param name="e">A <see cref="PasteDragDropEventArgs"/> that contains the event data.</param>
		protected virtual void OnPasteDragDrop(PasteDragDropEventArgs e) {
			dYt?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="UserInterfaceUpdate"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnUserInterfaceUpdate(EventArgs e) {
			gY3?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ViewActionExecuting"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EditActionEventArgs"/> that contains the event data.</param>
		protected virtual void OnViewActionExecuting(EditActionEventArgs e) {
			rYO?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ViewClosed"/> event.
		/// </summary>
		/// <param name="e">A <see cref="TextViewEventArgs"/> that contains the event data.</param>
		protected virtual void OnViewClosed(TextViewEventArgs e) {
			// With null args, the view cannot be passed to qON, but the ViewClosed event is still
			// raised with the null args.
			if (e != null)
				qON.uNn(e.View);

			// Handlers run after qON.uNn has been given the view.
			BYY?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ViewIsIncrementalSearchActiveChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="TextViewEventArgs"/> that contains the event data.</param>
		protected virtual void OnViewIsIncrementalSearchActiveChanged(TextViewEventArgs e) {
			sYQ?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ViewOpened"/> event.
		/// </summary>
		/// <param name="e">A <see cref="TextViewEventArgs"/> that contains the event data.</param>
		protected virtual void OnViewOpened(TextViewEventArgs e) {
			// With null args, qON is not told about a view, but the ViewOpened event is still
			// raised.
			if (e != null)
				qON.NNK(e.View);

			// Handlers run after qON.NNK has received the view, so code reached from qON already
			// knows about it.
			PYG?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ViewSearch"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EditorViewSearchEventArgs"/> that contains the event data.</param>
		protected virtual void OnViewSearch(EditorViewSearchEventArgs e) {
			iYJ?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ViewSelectionChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EditorViewSelectionEventArgs"/> that contains the event data.</param>
		protected virtual void OnViewSelectionChanged(EditorViewSelectionEventArgs e) {
			UYZ?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ViewSplitAdded"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnViewSplitAdded(EventArgs e) {
			FYC?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ViewSplitMoved"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnViewSplitMoved(EventArgs e) {
			// The null-conditional call reads the field once. If another thread removes the last
			// handler between the check and the call, no NullReferenceException can occur, because
			// the already-read delegate is invoked.
			zYR?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ViewSplitRemoved"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnViewSplitRemoved(EventArgs e) {
			IYs?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="WordWrapModeChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnWordWrapModeChanged(EventArgs e) {
			bYF?.Invoke(this, e);
		}
	}
}
