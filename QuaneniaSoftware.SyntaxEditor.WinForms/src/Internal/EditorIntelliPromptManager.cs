using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Keeps the open IntelliPrompt sessions of a <see cref="SyntaxEditor"/>, hands them the keys, text changes and caret
	/// moves of the editor, the most recently opened first, and opens quick info where the mouse rests.
	/// </summary>
	internal class EditorIntelliPromptManager : IIntelliPromptManager {

		private readonly SyntaxEditor syntaxEditor;
		private readonly IntelliPromptSessionCollection sessions = new IntelliPromptSessionCollection();
		private readonly Timer mouseHoverTimer;
		private Point mouseHoverLocation;

		/// <summary>
		/// Initializes a new instance of the <see cref="EditorIntelliPromptManager"/> class.
		/// </summary>
		/// <param name="syntaxEditor">The editor whose sessions are managed.</param>
		public EditorIntelliPromptManager(SyntaxEditor syntaxEditor) {
			this.syntaxEditor = syntaxEditor ?? throw new ArgumentNullException(nameof(syntaxEditor));
			this.mouseHoverTimer = new Timer() { Interval = SystemInformation.MouseHoverTime };
			this.mouseHoverTimer.Tick += this.OnMouseHoverTimerTick;

			syntaxEditor.KeyDown += this.OnEditorKeyDown;
			syntaxEditor.KeyPress += this.OnEditorKeyPress;
			syntaxEditor.MouseDown += this.OnEditorMouseDown;
			syntaxEditor.MouseMove += this.OnEditorMouseMove;
			syntaxEditor.MouseLeave += this.OnEditorMouseLeave;
			syntaxEditor.DocumentTextChanged += this.OnEditorDocumentTextChanged;
			syntaxEditor.ViewSelectionChanged += this.OnEditorViewSelectionChanged;
			syntaxEditor.Disposed += this.OnEditorDisposed;

			// The views draw their text in child controls, whose mouse events the editor does not see.
			syntaxEditor.ControlAdded += (sender, e) => this.AttachChildControl(e.Control, true);
			syntaxEditor.ControlRemoved += (sender, e) => this.AttachChildControl(e.Control, false);
			foreach (Control control in syntaxEditor.Controls)
				this.AttachChildControl(control, true);
		}

		/// <summary>
		/// Gets the collection of open sessions, in the order they were opened.
		/// </summary>
		public IIntelliPromptSessionCollection Sessions => this.sessions;

		/// <summary>
		/// Attaches to or detaches from the mouse events of a child control of the editor.
		/// </summary>
		private void AttachChildControl(Control control, bool attach) {
			if (attach) {
				control.MouseDown += this.OnChildControlMouseDown;
				control.MouseMove += this.OnChildControlMouseMove;
				control.MouseLeave += this.OnEditorMouseLeave;
			}
			else {
				control.MouseDown -= this.OnChildControlMouseDown;
				control.MouseMove -= this.OnChildControlMouseMove;
				control.MouseLeave -= this.OnEditorMouseLeave;
			}
		}

		/// <summary>
		/// Adds an opening session; the other open session of its type closes.
		/// </summary>
		/// <param name="session">The session.</param>
		internal void AddSession(IntelliPromptSessionBase session) {
			this.sessions.Add(session);
			// The editor finds the services of open sessions, so its cached lists are rebuilt.
			this.syntaxEditor.GetServiceLocator().ResetCache();
		}

		/// <summary>
		/// Closes all open sessions, the most recently opened first.
		/// </summary>
		public void CloseAllSessions() {
			this.sessions.CloseAll();
		}

		/// <summary>
		/// Returns the open sessions, the most recently opened first.
		/// </summary>
		private IntelliPromptSessionBase[] GetSessionsNewestFirst() {
			var array = new IIntelliPromptSession[this.sessions.Count];
			this.sessions.CopyTo(array, 0);
			Array.Reverse(array);
			return Array.ConvertAll(array, session => session as IntelliPromptSessionBase);
		}

		/// <summary>
		/// Returns the mouse event of a child control in the editor's coordinates.
		/// </summary>
		private static MouseEventArgs ToEditor(object sender, MouseEventArgs e) {
			var control = (Control)sender;
			return new MouseEventArgs(e.Button, e.Clicks, e.X + control.Left, e.Y + control.Top, e.Delta);
		}

		private void OnChildControlMouseDown(object sender, MouseEventArgs e) => this.OnEditorMouseDown(sender, ToEditor(sender, e));

		private void OnChildControlMouseMove(object sender, MouseEventArgs e) => this.OnEditorMouseMove(sender, ToEditor(sender, e));

		private void OnEditorDisposed(object sender, EventArgs e) {
			this.mouseHoverTimer.Dispose();
			this.CloseAllSessions();
		}

		private void OnEditorDocumentTextChanged(object sender, EditorSnapshotChangedEventArgs e) {
			foreach (var session in this.GetSessionsNewestFirst())
				if ((session != null) && session.IsOpen)
					session.OnDocumentTextChanged(e);
		}

		private void OnEditorKeyDown(object sender, KeyEventArgs e) {
			foreach (var session in this.GetSessionsNewestFirst()) {
				if ((session != null) && session.IsOpen)
					session.OnViewKeyDown(e);
				if (e.Handled)
					break;
			}
		}

		private void OnEditorKeyPress(object sender, KeyPressEventArgs e) {
			foreach (var session in this.GetSessionsNewestFirst()) {
				if ((session != null) && session.IsOpen)
					session.OnViewKeyPress(e);
				if (e.Handled)
					break;
			}
		}

		private void OnEditorMouseDown(object sender, MouseEventArgs e) {
			this.mouseHoverTimer.Stop();
			foreach (var session in this.GetSessionsNewestFirst())
				if ((session != null) && session.IsOpen)
					session.OnViewMouseDown(e);
		}

		private void OnEditorMouseLeave(object sender, EventArgs e) {
			this.mouseHoverTimer.Stop();
			this.GetMouseTrackingQuickInfoSession()?.Close(true);
		}

		private void OnEditorMouseMove(object sender, MouseEventArgs e) {
			if (e.Location == this.mouseHoverLocation)
				return;

			// The quick info request waits until the mouse rests.
			this.mouseHoverLocation = e.Location;
			this.mouseHoverTimer.Stop();
			if (e.Button == MouseButtons.None)
				this.mouseHoverTimer.Start();
		}

		private void OnEditorViewSelectionChanged(object sender, EditorViewSelectionEventArgs e) {
			foreach (var session in this.GetSessionsNewestFirst())
				if ((session != null) && session.IsOpen)
					session.OnViewSelectionChanged(e);
		}

		/// <summary>
		/// Returns the open quick info session that closes when the mouse leaves its text, or <c>null</c>.
		/// </summary>
		private QuickInfoSession GetMouseTrackingQuickInfoSession() {
			var session = this.sessions[IntelliPromptSessionTypes.QuickInfo] as QuickInfoSession;
			return ((session != null) && session.CanTrackMouse) ? session : null;
		}

		/// <summary>
		/// Asks the quick info providers for a context where the mouse rests; the first that opens a session for it wins.
		/// </summary>
		private void OnMouseHoverTimerTick(object sender, EventArgs e) {
			this.mouseHoverTimer.Stop();
			if (this.syntaxEditor.IsDisposed || (this.syntaxEditor.Document == null))
				return;

			var trackingSession = this.GetMouseTrackingQuickInfoSession();
			var hitTestResult = this.syntaxEditor.HitTest(this.mouseHoverLocation);
			var view = hitTestResult?.View as IEditorView;
			if (view != null) {
				foreach (var provider in this.syntaxEditor.GetServiceLocator().GetServices<IQuickInfoProvider>(true, view)) {
					var context = provider.GetContext(hitTestResult);
					if (context == null)
						continue;

					// The tip already shown for the same context stays as it is.
					if ((trackingSession != null) && trackingSession.IsOpen && object.Equals(trackingSession.Context, context))
						return;
					if (provider.RequestSession(view, context, true))
						return;
				}
			}

			// Nothing to show under the mouse: the tip that follows the mouse closes.
			trackingSession?.Close(true);
		}

		/// <summary>
		/// Removes a closing session.
		/// </summary>
		/// <param name="session">The session.</param>
		internal void RemoveSession(IntelliPromptSessionBase session) {
			if (this.sessions.Remove(session))
				this.syntaxEditor.GetServiceLocator().ResetCache();
		}

	}

}
