using System;
using System.ComponentModel;
using System.Threading;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

/// <summary>
/// Represents the syntax editor control.
/// </summary>
/// <exclude />
#pragma warning disable CA1506 // Avoid excessive class coupling
public partial class SyntaxEditor : UIControl, INotifyPropertyChanged, IWeakEventListener {

	/// <summary>
	/// Adds a handler without a lock: combine with the snapshot taken, then publish only if the
	/// field still holds that snapshot, else retry with the value CompareExchange returned.
	/// Delegates are immutable, so Combine builds a new invocation list and readers holding the old
	/// one are never affected.
	/// </summary>
	private static void AddHandler<T>(ref T? field, T? value) where T : Delegate {
		T? current = field;
		T? original;
		do {
			original = current;
			T? combined = (T?)Delegate.Combine(original, value);
			// CompareExchange returns the value it found; when that equals original the swap
			// happened and the loop ends, otherwise another thread changed the field and the
			// combine is redone against its result.
			current = Interlocked.CompareExchange(ref field, combined, original);
		} while (!ReferenceEquals(current, original));
	}

	/// <summary>
	/// Mirror of AddHandler for removal. Removing a handler that was never added, or a null one,
	/// leaves the list unchanged, and the exchange still succeeds.
	/// </summary>
	private static void RemoveHandler<T>(ref T? field, T? value) where T : Delegate {
		T? current = field;
		T? original;
		do {
			original = current;
			// Remove yields null once the last handler is gone, so the field goes back to null
			// rather than to an empty delegate, and raising code must check for null.
			T? removed = (T?)Delegate.Remove(original, value);
			current = Interlocked.CompareExchange(ref field, removed, original);
		} while (!ReferenceEquals(current, original));
	}

	/// <summary>
	/// Occurs before the edit actions for completing cut, copy, and drag and drop operations are executed.
	/// </summary>
	public event EventHandler<CutCopyDragEventArgs>? CutCopyDrag {
		// Subscriptions go through the compare-exchange helpers, so handlers may be added or
		// removed from any thread without locking the control.
		add { AddHandler(ref cutCopyDragHandler, value); }
		remove { RemoveHandler(ref cutCopyDragHandler, value); }
	}

	/// <summary>
	/// Occurs when the value of the <see cref="EditorDocument" /> property changes.
	/// </summary>
	public event EventHandler<EditorDocumentChangedEventArgs>? DocumentChanged {
		add { AddHandler(ref documentChangedHandler, value); }
		remove { RemoveHandler(ref documentChangedHandler, value); }
	}

	/// <summary>
	/// Occurs when the value of the <see cref="EditorDocument.IsModified" /> property changes.
	/// </summary>
	public event EventHandler? DocumentIsModifiedChanged {
		add { AddHandler(ref documentIsModifiedChangedHandler, value); }
		remove { RemoveHandler(ref documentIsModifiedChangedHandler, value); }
	}

	/// <summary>
	/// Occurs when the value of the <see cref="EditorDocument.IsReadOnly" /> property changes.
	/// </summary>
	public event EventHandler? DocumentIsReadOnlyChanged {
		add { AddHandler(ref documentIsReadOnlyChangedHandler, value); }
		remove { RemoveHandler(ref documentIsReadOnlyChangedHandler, value); }
	}

	/// <summary>
	/// Occurs when the value of the <see cref="EditorDocument.Language" /> property changes.
	/// </summary>
	public event EventHandler<EditorDocumentLanguageChangedEventArgs>? DocumentLanguageChanged {
		add { AddHandler(ref documentLanguageChangedHandler, value); }
		remove { RemoveHandler(ref documentLanguageChangedHandler, value); }
	}

	/// <summary>
	/// Occurs asynchronously after parsing has completed on the <see cref="EditorDocument"/>.
	/// </summary>
	public event EventHandler? DocumentParseDataChanged {
		add { AddHandler(ref documentParseDataChangedHandler, value); }
		remove { RemoveHandler(ref documentParseDataChangedHandler, value); }
	}

	/// <summary>
	/// Occurs when the value of the document.<see cref="TextDocument.Snapshot">Snapshot</see> property changes.
	/// </summary>
	public event EventHandler<EditorSnapshotChangedEventArgs>? DocumentTextChanged {
		add { AddHandler(ref documentTextChangedHandler, value); }
		remove { RemoveHandler(ref documentTextChangedHandler, value); }
	}

	/// <summary>
	/// Occurs when the value of the document.<see cref="TextDocument.Snapshot">Snapshot</see> property is about to change.
	/// </summary>
	public event EventHandler<EditorSnapshotChangingEventArgs>? DocumentTextChanging {
		add { AddHandler(ref documentTextChangingHandler, value); }
		remove { RemoveHandler(ref documentTextChangingHandler, value); }
	}

	/// <summary>
	/// Occurs when the value of the <see cref="SyntaxEditorControl.IsOverwriteModeActive" /> property changes.
	/// </summary>
	public event EventHandler? IsOverwriteModeActiveChanged {
		add { AddHandler(ref isOverwriteModeActiveChangedHandler, value); }
		remove { RemoveHandler(ref isOverwriteModeActiveChangedHandler, value); }
	}

	/// <summary>
	/// Occurs when the recording state of the <see cref="SyntaxEditorControl.MacroRecordingManager" /> changes.
	/// </summary>
	public event EventHandler? MacroRecordingStateChanged {
		add { AddHandler(ref macroRecordingStateChangedHandler, value); }
		remove { RemoveHandler(ref macroRecordingStateChangedHandler, value); }
	}

	/// <summary>
	/// Occurs after a mouse up event over the view if the right mouse button activated the event.
	/// </summary>
	public event EventHandler<SyntaxEditorMenuEventArgs>? MenuRequested {
		add { AddHandler(ref menuRequestedHandler, value); }
		remove { RemoveHandler(ref menuRequestedHandler, value); }
	}

	/// <summary>
	/// Static, so every handler is held by the type rather than by any instance; a subscriber stays
	/// reachable until it removes itself.
	/// </summary>
	internal static event EventHandler<PropertyChangedEventArgs>? StaticNotification {
		// The same lock-free helper serves the static field, since concurrent subscribers from
		// different controls can race on it.
		add { AddHandler(ref staticNotificationHandler, value); }
		remove { RemoveHandler(ref staticNotificationHandler, value); }
	}

	/// <summary>
	/// Occurs after an <see cref="OverlayPane" /> is closed.
	/// </summary>
	public event EventHandler<OverlayPaneEventArgs>? OverlayPaneClosed {
		add { AddHandler(ref overlayPaneClosedHandler, value); }
		remove { RemoveHandler(ref overlayPaneClosedHandler, value); }
	}

	/// <summary>
	/// Occurs after an <see cref="OverlayPane" /> is opened.
	/// </summary>
	public event EventHandler<OverlayPaneEventArgs>? OverlayPaneOpened {
		add { AddHandler(ref overlayPaneOpenedHandler, value); }
		remove { RemoveHandler(ref overlayPaneOpenedHandler, value); }
	}

	/// <summary>
	/// Occurs before the edit actions for completing drop operations are executed.
	/// </summary>
	public event EventHandler<PasteDragDropEventArgs>? PasteDragDrop {
		add { AddHandler(ref pasteDragDropHandler, value); }
		remove { RemoveHandler(ref pasteDragDropHandler, value); }
	}

	/// <summary>
	/// Occurs when an event is raised during user interface (UI) processing of an <see cref="SyntaxEditorControl"/> that causes <see cref="IUpdateUICommand"/> commands to be updated.
	/// </summary>
	public event EventHandler? UserInterfaceUpdate {
		add { AddHandler(ref userInterfaceUpdateHandler, value); }
		remove { RemoveHandler(ref userInterfaceUpdateHandler, value); }
	}

	/// <summary>
	/// Occurs after an edit action is executed.
	/// </summary>
	public event EventHandler<EditActionEventArgs>? ViewActionExecuting {
		add { AddHandler(ref viewActionExecutingHandler, value); }
		remove { RemoveHandler(ref viewActionExecutingHandler, value); }
	}

	/// <summary>
	/// Occurs after a view has been closed.
	/// </summary>
	public event EventHandler<TextViewEventArgs>? ViewClosed {
		add { AddHandler(ref viewClosedHandler, value); }
		remove { RemoveHandler(ref viewClosedHandler, value); }
	}

	/// <summary>
	/// Occurs when the value of the view's <see cref="TextView.IsIncrementalSearchActive">IsIncrementalSearchActive</see> property has changed.
	/// </summary>
	public event EventHandler<TextViewEventArgs>? ViewIsIncrementalSearchActiveChanged {
		add { AddHandler(ref viewIsIncrementalSearchActiveChangedHandler, value); }
		remove { RemoveHandler(ref viewIsIncrementalSearchActiveChangedHandler, value); }
	}

	/// <summary>
	/// Occurs after a view has been opened.
	/// </summary>
	public event EventHandler<TextViewEventArgs>? ViewOpened {
		add { AddHandler(ref viewOpenedHandler, value); }
		remove { RemoveHandler(ref viewOpenedHandler, value); }
	}

	/// <summary>
	/// Occurs before the start of the firing of the EditorViewSearch event during searching, allowing listeners to view the ongoing search and terminate the search if desired.
	/// </summary>
	public event EventHandler<EditorViewSearchEventArgs>? ViewSearch {
		add { AddHandler(ref viewSearchHandler, value); }
		remove { RemoveHandler(ref viewSearchHandler, value); }
	}

	/// <summary>
	/// Occurs when the value of the <see cref="TextView.Selection" /> property changes.
	/// </summary>
	public event EventHandler<EditorViewSelectionEventArgs>? ViewSelectionChanged {
		add { AddHandler(ref viewSelectionChangedHandler, value); }
		remove { RemoveHandler(ref viewSelectionChangedHandler, value); }
	}

	/// <summary>
	/// Occurs after a new split was added.
	/// </summary>
	public event EventHandler? ViewSplitAdded {
		add { AddHandler(ref viewSplitAddedHandler, value); }
		remove { RemoveHandler(ref viewSplitAddedHandler, value); }
	}

}
