using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {

	/// <summary>
	/// The base class of the IntelliPrompt sessions: it opens the session in a view, shows its control in a popup placed
	/// at bounds in the view, receives the keys, text changes and caret moves of the view while open, and keeps the
	/// services the session offers to the editor.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
	public abstract class IntelliPromptSessionBase : IIntelliPromptSession {

		private readonly Dictionary<object, object> services = new Dictionary<object, object>();
		private readonly object syncRoot = new object();
		private IEditorView view;
		private IntelliPromptPopup popup;
		private PlacementMode placementMode;
		private IUIElement placementTarget;
		private Rectangle placementBounds;

		/// <summary>
		/// Occurs after the session has closed; <see cref="CancelEventArgs.Cancel"/> tells whether it was cancelled.
		/// </summary>
		public event EventHandler<CancelEventArgs> Closed;

		/// <summary>
		/// Occurs after a service was registered; the item is the service type.
		/// </summary>
		public event EventHandler<CollectionChangeEventArgs<object>> ServiceAdded;

		/// <summary>
		/// Occurs after a service was unregistered; the item is the service type.
		/// </summary>
		public event EventHandler<CollectionChangeEventArgs<object>> ServiceRemoved;

		/// <summary>
		/// Gets whether the session is open.
		/// </summary>
		public bool IsOpen => this.view != null;

		/// <summary>
		/// Gets the type of the session.
		/// </summary>
		public abstract IIntelliPromptSessionType SessionType { get; }

		/// <summary>
		/// Gets the object to lock on while the services are enumerated.
		/// </summary>
		public object SyncRoot => this.syncRoot;

		/// <summary>
		/// Gets the view in which the session is open, or <c>null</c>.
		/// </summary>
		public IEditorView View => this.view;

		/// <summary>
		/// Gets the popup in which the session's control is shown, or <c>null</c>.
		/// </summary>
		internal IntelliPromptPopup Popup => this.popup;

		/// <summary>
		/// Closes the session.
		/// </summary>
		/// <param name="cancelled">Whether the session is cancelled rather than completed.</param>
		public virtual void Close(bool cancelled) {
			var closingView = this.view;
			if (closingView == null)
				return;

			// The view is cleared first, so a handler reached while closing sees the session as closed.
			this.view = null;
			this.HidePopup();
			(closingView.SyntaxEditor?.IntelliPrompt as EditorIntelliPromptManager)?.RemoveSession(this);
			this.OnClosed(new CancelEventArgs(cancelled));
		}

		/// <summary>
		/// Returns the control shown in the popup, or <c>null</c> when the session shows none.
		/// </summary>
		/// <returns>The control shown in the popup, or <c>null</c>.</returns>
		protected abstract Control CreatePopupContent();

		/// <summary>
		/// Returns the service types that have a registered service.
		/// </summary>
		/// <returns>The service types.</returns>
		public IEnumerable<object> GetAllServiceTypes() {
			lock (this.syncRoot)
				return new List<object>(this.services.Keys);
		}

		/// <summary>
		/// Returns the service registered under the service type, or <c>null</c>.
		/// </summary>
		/// <param name="serviceType">The service type.</param>
		/// <returns>The service, or <c>null</c>.</returns>
		public object GetService(object serviceType) {
			if (serviceType == null)
				return null;
			lock (this.syncRoot)
				return this.services.TryGetValue(serviceType, out var service) ? service : null;
		}

		/// <summary>
		/// Returns the service registered under the type <typeparamref name="T"/>, or <c>null</c>.
		/// </summary>
		/// <typeparam name="T">The service type.</typeparam>
		/// <returns>The service, or <c>null</c>.</returns>
		public T GetService<T>() where T : class => this.GetService(typeof(T)) as T;

		/// <summary>
		/// Hides and releases the popup.
		/// </summary>
		private void HidePopup() {
			var closingPopup = this.popup;
			if (closingPopup == null)
				return;

			this.popup = null;
			closingPopup.HidePopup();
			closingPopup.Dispose();
		}

		/// <summary>
		/// Raises the <see cref="Closed"/> event.
		/// </summary>
		/// <param name="e">The event data; <see cref="CancelEventArgs.Cancel"/> tells whether the session was cancelled.</param>
		protected virtual void OnClosed(CancelEventArgs e) {
			this.Closed?.Invoke(this, e);
		}

		/// <summary>
		/// Called when the text of the view's document has changed while the session is open.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected internal virtual void OnDocumentTextChanged(EditorSnapshotChangedEventArgs e) {
		}

		/// <summary>
		/// Called when a key is pressed in the view while the session is open; set <see cref="KeyEventArgs.Handled"/> to
		/// keep the editor from processing it. By default Escape cancels the session.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected internal virtual void OnViewKeyDown(KeyEventArgs e) {
			if (e.KeyData == Keys.Escape) {
				this.Close(true);
				e.Handled = true;
			}
		}

		/// <summary>
		/// Called when a character is typed in the view while the session is open, before the editor inserts it; set
		/// <see cref="KeyPressEventArgs.Handled"/> to keep the editor from inserting it.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected internal virtual void OnViewKeyPress(KeyPressEventArgs e) {
		}

		/// <summary>
		/// Called when a mouse button is pressed in the editor while the session is open; by default the session closes.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected internal virtual void OnViewMouseDown(MouseEventArgs e) {
			this.Close(true);
		}

		/// <summary>
		/// Called when the selection of the view has changed while the session is open.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected internal virtual void OnViewSelectionChanged(EditorViewSelectionEventArgs e) {
		}

		/// <summary>
		/// Opens the session in the specified view and shows its control in a popup placed at bounds in the view.
		/// </summary>
		/// <param name="view">The view in which the session opens.</param>
		/// <param name="placementMode">Where the popup is placed relative to <paramref name="placementBounds"/>.</param>
		/// <param name="placementTarget">The element whose coordinates <paramref name="placementBounds"/> are in, or <c>null</c> for the view.</param>
		/// <param name="placementBounds">The bounds the popup belongs to.</param>
		protected void OpenCore(IEditorView view, PlacementMode placementMode, IUIElement placementTarget, Rectangle placementBounds) {
			if (view == null)
				throw new ArgumentNullException(nameof(view));
			if (this.IsOpen)
				throw new InvalidOperationException();

			this.view = view;
			this.placementMode = placementMode;
			this.placementTarget = placementTarget ?? view.VisualElement;
			this.placementBounds = placementBounds;

			// Adding the session closes the other open session of its type.
			(view.SyntaxEditor.IntelliPrompt as EditorIntelliPromptManager)?.AddSession(this);
			if (!this.IsOpen)
				return;

			var content = this.CreatePopupContent();
			if (content != null) {
				// The popup takes the size its control prefers, and the control fills it.
				content.Dock = DockStyle.Fill;
				this.popup = new IntelliPromptPopup() { PlacementMode = placementMode, PlacementTarget = this.placementTarget };
				this.popup.Controls.Add(content);
				this.Reposition();
				this.popup.ShowPopup(view.SyntaxEditor, false);
				// Shown, the control has the popup's font, which may change the size it prefers.
				this.Reposition();
			}
		}

		/// <summary>
		/// Registers the service under the service type, replacing the one there; a <c>null</c> service unregisters it.
		/// </summary>
		/// <param name="serviceType">The service type.</param>
		/// <param name="service">The service, or <c>null</c>.</param>
		public void RegisterService(object serviceType, object service) {
			if (serviceType == null)
				throw new ArgumentNullException(nameof(serviceType));

			bool removed;
			lock (this.syncRoot) {
				removed = this.services.Remove(serviceType);
				if (service != null)
					this.services[serviceType] = service;
			}
			if (removed)
				this.ServiceRemoved?.Invoke(this, new CollectionChangeEventArgs<object>(CollectionChangeAction.Remove, serviceType));
			if (service != null)
				this.ServiceAdded?.Invoke(this, new CollectionChangeEventArgs<object>(CollectionChangeAction.Add, serviceType));
		}

		/// <summary>
		/// Registers the service under the type <typeparamref name="T"/>, replacing the one there.
		/// </summary>
		/// <typeparam name="T">The service type.</typeparam>
		/// <param name="service">The service.</param>
		public void RegisterService<T>(T service) where T : class => this.RegisterService(typeof(T), service);

		/// <summary>
		/// Moves the popup to the bounds it belongs to, at the size its control prefers.
		/// </summary>
		public virtual void Reposition() {
			if ((this.popup == null) || (this.view == null))
				return;

			var bounds = this.GetPlacementBounds();
			this.popup.NegotiatePlacement(bounds);
		}

		/// <summary>
		/// Returns the bounds the popup belongs to, in the coordinates of the placement target.
		/// </summary>
		/// <returns>The bounds the popup belongs to.</returns>
		protected virtual Rectangle GetPlacementBounds() => this.placementBounds;

		/// <summary>
		/// Returns the bounds of a text range in the view, in the coordinates of the view's element, or an empty rectangle
		/// when the range is not displayed.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="textRange">The range of text.</param>
		/// <returns>The bounds of the range's first line of text.</returns>
		internal static Rectangle GetTextRangeBounds(IEditorView view, QuaneniaSoftware.Text.TextRange textRange) {
			var snapshot = view.CurrentSnapshot;
			var startOffset = Math.Max(0, Math.Min(snapshot.Length, textRange.FirstOffset));
			var endOffset = Math.Max(startOffset, Math.Min(snapshot.Length, textRange.LastOffset));
			var startBounds = view.GetCharacterBounds(snapshot.OffsetToPosition(startOffset));
			var endBounds = view.GetCharacterBounds(snapshot.OffsetToPosition(endOffset));
			if (startBounds.IsEmpty)
				return Rectangle.Empty;

			// A range that wraps to other lines is placed by its first line.
			var right = (endBounds.IsEmpty || (endBounds.Top != startBounds.Top)) ? startBounds.Right : Math.Max(startBounds.Right, endBounds.Left);
			return view.TransformFromTextArea(new Rectangle(startBounds.Left, startBounds.Top, Math.Max(1, right - startBounds.Left), startBounds.Height));
		}

	}

}
