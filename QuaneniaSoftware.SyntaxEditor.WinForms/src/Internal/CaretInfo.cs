using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Provides information about a caret.
	/// </summary>
	internal class CaretInfo {

		/// <summary>
		/// These defaults only hold until CheckActiveViewColors first copies the editor settings
		/// in.
		/// </summary>
		private int caretBlinkInterval = 500;
		private Color defaultColorInLightBack;
		private CaretKind insertKind;
		private int insertWidth = 1;
		private CaretKind overtypeKind = CaretKind.Block;
		private int overtypeWidth = 1;
		/// <summary>
		/// Set together with view; a position counts only for the view it was set for.
		/// </summary>
		private TextPosition? position;
		private IEditorView view;
		private bool isOvertypeModeActive;
		private bool isInitialized;
		private bool isVisible;
		private TimerEx timer;
		/// <summary>
		/// Set when blinking should stop; the timer is stopped at its next tick rather than at
		/// once.
		/// </summary>
		private bool timerDisabled;
		private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor ownerEditor;

		/// <summary>
		/// Initializes a new instance of the <see cref="CaretInfo" /> class.
		/// </summary>
		/// <param name="ownerEditor">The <see cref="SyntaxEditor" /> that owns this descriptor.</param>
		public CaretInfo(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor ownerEditor) {
			if (ownerEditor == null) throw new ArgumentNullException("ownerEditor");
			this.ownerEditor = ownerEditor;
			// The timer comes from the editor's shared UI timer manager and calls OnTimerCallback
			// on each tick.
			this.timer = ownerEditor.SharedUITimerManager.CreateTimer("CaretBlinkTimer", new Action(this.OnTimerCallback));
		}
		
		/// <summary>
		/// Updates the cached caret settings if necessary.
		/// </summary>
		private void CheckActiveViewColors() {
			// Settings are read once and cached; InvalidateCachedColors clears the flag so the
			// next read picks up changes.
			if (this.isInitialized) return;
			
			// Update caret colors based on whether the current view has a light background color
			this.defaultColorInLightBack = (this.ownerEditor.ActiveView.IsDefaultBackgroundColorLight ? Color.Black : Color.White);
			
			// Update caret blink interval
			this.caretBlinkInterval = Math.Max(0, this.ownerEditor.CaretBlinkInterval);
				
			// Update caret kinds
			this.insertKind = this.ownerEditor.CaretInsertKind;
			// Widths are stored as given; GetRectangle clamps them to 1 through 8 when drawing.
			this.insertWidth = this.ownerEditor.CaretInsertWidth;
			this.overtypeKind = this.ownerEditor.CaretOverwriteKind;
			this.overtypeWidth = this.ownerEditor.CaretOverwriteWidth;
			
			// Update caret state
			this.isOvertypeModeActive = this.ownerEditor.IsOverwriteModeActive;
			
			// Mark as initialized
			this.isInitialized = true;
		}
		
		/// <summary>
		/// Resets the blink interval timer to it's start state.
		/// </summary>
		private void ResetBlinkInterval() {
			// Clearing this first stops a pending stop request from killing the timer just
			// restarted below.
			this.timerDisabled = false;

			// A zero or negative interval turns blinking off, leaving the caret in its current
			// visibility.
			if (this.caretBlinkInterval <= 0) {
				// If the interval is 0, stop the timer
				this.timer.Stop();
			}
			else {
				// Restart the timer
				this.timer.Start(this.caretBlinkInterval);
			}
		}

		/// <summary>
		/// Occurs when the timer calls back to blink the caret.
		/// </summary>
		private void OnTimerCallback() {

			// Check if the timer should really be disabled
			if (this.timerDisabled) {
				// The flag is consumed here so a later Flash or ResetBlinkInterval starts from a
				// clean state.
				this.timerDisabled = false;
				this.timer.Stop();
				return;
			}

			// Toggle the visibility state
			this.ChangeVisibilityState(!this.IsVisible);

			// If the interval is zero, leave the timer alone
			if (this.caretBlinkInterval <= 0)
				return;

			// Refresh the timer
			this.timer.Start(this.caretBlinkInterval);
		}
		
		/// <summary>
		/// Gets the current caret color.
		/// </summary>
		/// <value>The current <see cref="Color" />.</value>
		public Color Color {
			get {
				// Reading the color triggers the lazy load of all caret settings, not just the
				// color.
				this.CheckActiveViewColors();
				return this.defaultColorInLightBack;
			}
		}
		
		/// <summary>
		/// Gets the <see cref="Rectangle" /> that defines a graphical representation of the caret.
		/// </summary>
		/// <param name="line">The <see cref="ITextViewLine" /> on which to measure the caret.</param>
		/// <param name="position">The <see cref="TextPosition" /> at which to measure the caret.</param>
		/// <returns>A <see cref="Rectangle" /> that defines the caret.</returns>
		public Rectangle GetRectangle(ITextViewLine line, TextPosition position) {

			// Check active view colors
			this.CheckActiveViewColors();

			// Get the position's bounds
			TextBounds position1Bounds = line.GetCharacterBounds(position);
			
			// Overtype mode picks the overwrite settings; otherwise the insert settings apply.
			CaretKind kind = this.isOvertypeModeActive ? this.overtypeKind : this.insertKind;
			
			// Calculate the width
			int width = Math.Max(1, Math.Min(8, this.isOvertypeModeActive ? this.overtypeWidth : this.insertWidth));
			// Only a one-pixel caret is widened when zoomed out, so it stays visible. For example,
			// at zoom 0.5 the width becomes ceil(1 / 0.5) = 2; zoom is floored at 0.25, so the
			// width is at most 4.
			if (width == 1) {
				double zoomLevel = Math.Max(0.25, (double)line.View.ZoomLevel);
				if (zoomLevel < 1)
					width = (int)Math.Ceiling(width / zoomLevel);
			}

			// At a boundary between left-to-right and right-to-left text, the vertical bar uses
			// the previous character's bounds so it sits against the text just typed.
			if ((kind == CaretKind.VerticalLine) && (position.Character > 0) && (position <= line.EndPosition)) {
				TextBounds position2Bounds = line.GetCharacterBounds(new TextPosition(position.Line, position.Character - 1, false));
				// The previous bounds are only used when they have a valid Y, so a bad measurement
				// never moves the caret.
				if ((position2Bounds.IsYValid) && (position1Bounds.IsRightToLeft != position2Bounds.IsRightToLeft)) {
					position1Bounds = new TextBounds(position2Bounds.Rect, position1Bounds.IsRightToLeft);
				}
			}

			// An underline sits at the bottom of the character cell. For example, with height 16
			// and width 2, it spans y from 14 to 16.
			if (kind == CaretKind.HorizontalUnderline) {
				// Horizontal underline cursor
				return new Rectangle(position1Bounds.X, position1Bounds.Height - width, position1Bounds.Width, width);
			}

			// A block caret covers the whole character cell and ignores the configured width.
			if (kind == CaretKind.Block) {
				// Block cursor
				return new Rectangle(position1Bounds.X, 0, position1Bounds.Width, position1Bounds.Height);
			}

			// Vertical bar cursor
			if (position1Bounds.IsLeftToRight) {
				// In left-to-right text the bar sits at the left edge of the character.
				return new Rectangle(position1Bounds.X, 0, width, position1Bounds.Height);
			}
			else {
				// In right-to-left text the bar hugs the right edge, so it sits before the
				// character in reading order.
				return new Rectangle(position1Bounds.Right - width, 0, width, position1Bounds.Height);
			}
		}

		/// <summary>
		/// Gets the overtype caret <see cref="TextPosition" /> used to override the editor's displayed caret.
		/// </summary>
		/// <value>A <see cref="TextPosition" /> instance, or <see langword="null" /> if no override is in place.</value>
		/// <remarks>
		/// <para>This is useful when drag-dropping via Ole to another editor that supports it.  The caret needs to
		/// move to follow the mouse, but the real caret can't move or the Ole drag-drop will not know where to insert
		/// the text.</para>
		/// </remarks>
		public TextPosition? GetOvertypePosition(IEditorView view) {
			// An override set for one view must not move the caret in another view.
			if ((view == null) || (view != this.view))
				return null;
			return this.position;
		}

		/// <summary>
		/// Clears the overtype position override and stops the caret from blinking.
		/// </summary>
		/// <param name="flash">Whether to make the caret visible again if the active view has focus.</param>
		public void ClearOvertypePosition(bool flash) {
			// State is invalidated only when an override existed, but the blink stop and repaint
			// below always run.
			if (this.HasOvertypePosition) {
				this.view = null;
				this.position = null;
				this.ownerEditor.InvalidateState(EditorState.CaretPaintVisibilityState);
			}

			// The timer stops at its next tick, and the caret is hidden until Flash runs.
			this.StopBlinkInterval(false);

			if (flash) {
				// The caret is only shown again when the active view has focus.
				if (this.ownerEditor.ActiveView.HasFocus)
					this.Flash();
			}

			this.ownerEditor.Invalidate();
			// Paired with the suspend that is expected to come before this call; this method
			// doesn't call it itself.
			this.ownerEditor.ResumePainting();
		}
		
		/// <summary>
		/// Gets a value indicating whether the overwrite mode is active.
		/// </summary>
		/// <value><c>true</c> if the overwrite mode is active; otherwise, <c>false</c>.</value>
		public bool IsOverwriteModeActive {
			get {
				this.CheckActiveViewColors();
				return this.isOvertypeModeActive;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the caret is currently displayed.
		/// </summary>
		/// <value><c>true</c> if the caret is currently displayed; otherwise, <c>false</c>.</value>
		/// <remarks>
		/// <para>A caret may be enabled and not visible.  Blinking alternates the caret's visibility regularly.</para>
		/// </remarks>
		public bool IsVisible {
			get { return this.isVisible; }
		}
		
		/// <summary>
		/// Changes the visibility state.
		/// </summary>
		/// <param name="isVisible">if set to <c>true</c> makes the caret visible, otherwise hides the caret.</param>
		private void ChangeVisibilityState(bool isVisible) {
			if (this.isVisible != isVisible) {
				this.isVisible = isVisible;
				this.ownerEditor.InvalidateState(EditorState.CaretVisibilityState);
			}
		}
		
		/// <summary>
		/// Makes the caret visible.
		/// </summary>
		public void Flash() {
			this.ChangeVisibilityState(true);
			this.ResetBlinkInterval();
		}
		
		/// <summary>
		/// Restarts the blink interval timer if the caret is enabled.
		/// </summary>
		/// <remarks>
		/// <para>The timer keeps track of when to change the caret's displayed state.</para>
		/// </remarks>
		public void RestartBlinkInterval() {
			if (this.IsEnabled) {
				this.Flash();
			}
		}

		/// <summary>
		/// Invalidates the cached color information.
		/// </summary>
		public void InvalidateCachedColors() {
			this.defaultColorInLightBack = Color.Empty;
			this.isInitialized = false;
		}
		
		/// <summary>
		/// Gets a value indicating whether the caret is enabled.
		/// </summary>
		/// <value><c>true</c> if the caret is enabled; otherwise, <c>false</c>.</value>
		/// <remarks>
		/// <para>A caret may be enabled and not visible.  Blinking alternates the caret's visibility regularly.</para>
		/// </remarks>
		public bool IsEnabled {
			// A pending stop request counts as disabled even while the timer is still running.
			get { return this.timerDisabled == false && this.timer.IsEnabled; }
		}

		/// <summary>
		/// Gets a value indicating whether the caret has an overtype position override.
		/// </summary>
		/// <value><c>true</c> if the caret has an overtype position override; otherwise, <c>false</c>.</value>
		/// <remarks>
		/// <para>This is useful when drag-dropping via Ole to another editor that supports it.  The caret needs to
		/// move to follow the mouse, but the real caret can't move or the Ole drag-drop will not know where to insert
		/// the text.</para>
		/// </remarks>
		public bool HasOvertypePosition {
			// Any non-null position counts as an override, whatever view it was set with.
			get { return (this.position != null); }
		}
		
		/// <summary>
		/// Stops the blink interval timer on its next tick and sets the visibility state.
		/// </summary>
		/// <param name="isVisible">Whether the caret should remain visible.</param>
		public void StopBlinkInterval(bool isVisible) {
			// The stop is deferred to the timer callback, which clears the flag and stops the
			// timer.
			this.timerDisabled = true;
			this.ChangeVisibilityState(isVisible);
		}
		
		/// <summary>
		/// Updates <see cref="GetOvertypePosition" />.
		/// </summary>
		/// <param name="view">An <see cref="IEditorView" />.</param>
		/// <param name="position">A <see cref="TextPosition" />.</param>
		public void UpdateOvertypePosition(IEditorView view, TextPosition position) {
			// Invalidation only happens on a real change, but blinking stops and a repaint runs on
			// every call.
			if ((this.view != view) || (this.position != position)) {
				this.view = view;
				this.position = position;
				
				this.ownerEditor.InvalidateState(EditorState.CaretPaintVisibilityState);
				this.ownerEditor.InvalidateState(EditorState.CaretVisibilityState);
			}
			
			// Blinking stops with the caret held visible so the drop point stays shown while
			// dragging.
			this.StopBlinkInterval(true);
			this.ownerEditor.Invalidate();
			this.ownerEditor.ResumePainting();
		}
	}
}
