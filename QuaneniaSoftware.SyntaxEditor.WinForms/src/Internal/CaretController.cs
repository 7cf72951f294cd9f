namespace QuaneniaSoftware.Internal {
	
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.UI.WinForms;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	
	/// <summary>
	/// Provides logic for caret appearance and blinking.
	/// </summary>
	/// <exclude />
	internal class CaretController {
		
		/// <summary>
		/// These defaults apply only until EnsureState first copies the editor's settings.
		/// </summary>
		private int blinkInterval = 500;
		private Color caretColor;
		private CaretKind insertKind;
		private int insertWidth = 1;
		private CaretKind overwriteKind = CaretKind.Block;
		private int overwriteWidth = 1;
		private TextPosition? fixedPosition;
		private IEditorView fixedView;
		private bool isOverwriteModeActive;
		private bool isStateValid;
		private bool isVisible;
		private EditorTimer blinkTimer;
		private bool isBlinkingSuspended;
		private SyntaxEditor editor;
		
		public CaretController(SyntaxEditor editor) {
			if (editor == null) {
				throw new ArgumentNullException("editor");
			}
			this.editor = editor;
			// The timer is created through the editor so that each tick calls back into
			// OnBlinkTimerTick.
			this.blinkTimer = editor.GetTimerFactory().CreateTimer("CaretTimer", new Action(this.OnBlinkTimerTick));
		}
		
		/// <summary>
		/// Validates that the internal state of the caret is consistent with the parent <see cref="SyntaxEditor" />.
		/// </summary>
		private void EnsureState() {
			if (!this.isStateValid) {
				// A light background gets a black caret and a dark one a white caret, so the caret
				// always contrasts with the text area.
				this.caretColor = ((this.editor.ActiveView.IsDefaultBackgroundColorLight) ? Color.Black : Color.White); // Get the caret color based on the default editor background color
				// Negative intervals are clamped to zero, and zero means the timer is never
				// restarted, so the caret does not blink.
				this.blinkInterval = System.Math.Max(0, this.editor.CaretBlinkInterval);
				this.insertKind = this.editor.CaretInsertKind;
				this.insertWidth = this.editor.CaretInsertWidth;
				this.overwriteKind = this.editor.CaretOverwriteKind;
				this.overwriteWidth = this.editor.CaretOverwriteWidth;
				this.isOverwriteModeActive = this.editor.IsOverwriteModeActive;
				
				// Settings are cached until Reset clears this flag, so changes to the editor's
				// caret properties take effect only after Reset.
				this.isStateValid = true;
			}
		}
		
		/// <summary>
		/// Called when the blink timer ticks.
		/// </summary>
		private void OnBlinkTimerTick() {
			// A tick that arrives while blinking is suspended stops the timer and leaves
			// visibility as SuspendBlinking set it.
			if (this.isBlinkingSuspended) {
				this.isBlinkingSuspended = false;
				this.blinkTimer.Stop();
			}
			else {
				this.IsVisible = !this.IsVisible; // Toggle caret visibility
				// The timer is restarted on every tick, which means a single tick does not keep it
				// running on its own.
				if (this.blinkInterval > 0) {
					this.blinkTimer.Start(this.blinkInterval);
				}
			}
		}
		
		/// <summary>
		/// Resumes the timer.
		/// </summary>
		private void ResumeBlinkTimer() {
			this.isBlinkingSuspended = false;
            // A zero interval stops the timer instead of starting it, which leaves the caret
            // steady.
            if (this.blinkInterval > 0)
                this.blinkTimer.Start(this.blinkInterval);
            else
                this.blinkTimer.Stop();
        }
		
		/// <summary>
		/// Gets the color of the caret.
		/// </summary>
		/// <value>A <see cref="Color" />.</value>
		public Color CaretColor {
			get {
				this.EnsureState();
				return this.caretColor;
			}
		}
		
		/// <summary>
		/// Gets the caret's rectangle at the specified text position in the view.
		/// </summary>
		/// <param name="viewLine">The view line.</param>
		/// <param name="textPosition">The text position.</param>
		/// <returns>A <see cref="Rectangle" />.</returns>
		public Rectangle GetCaretBounds(ITextViewLine viewLine, TextPosition textPosition) {
			this.EnsureState();
			
			TextBounds charBounds = viewLine.GetCharacterBounds(textPosition);
			CaretKind caretKind = (this.isOverwriteModeActive ? this.overwriteKind : this.insertKind);
			// The configured width is clamped to between 1 and 8 pixels.
			int width = System.Math.Max(1, System.Math.Min(8, (this.isOverwriteModeActive ? this.overwriteWidth : this.insertWidth)));
            // Only 1-pixel carets are widened: at zoom 0.5 the width becomes ceil(1 / 0.5) = 2,
            // and zoom is floored at 0.25, so the widest result is 4.
            if (width == 1) {
                // Widen thin carets when zoomed out so that they remain visible
                double zoomLevel = Math.Max(0.25, viewLine.View.ZoomLevel);
                if (zoomLevel < 1)
                    width = (int)Math.Ceiling(width / zoomLevel);
            }

            // At a boundary between left-to-right and right-to-left text, a vertical caret is
            // placed against the previous character so that it sits beside the text just typed.
            if ((caretKind == CaretKind.VerticalLine) && (textPosition.Character > 0)) {
				// Only positions within the line have a previous character whose bounds can be
				// measured.
				if (textPosition <= viewLine.EndPosition) {
					TextBounds previousCharBounds = viewLine.GetCharacterBounds(new TextPosition(textPosition.Line, textPosition.Character - 1, false));
					if ((previousCharBounds.IsYValid) && (charBounds.IsRightToLeft != previousCharBounds.IsRightToLeft))
						charBounds = new TextBounds(previousCharBounds.Rect, charBounds.IsRightToLeft);
				}
			}
			
			// Y coordinates are relative to the line top, so the underline sits in the bottom
			// width pixels of the character cell.
			if (caretKind == CaretKind.HorizontalUnderline) {
				// Underlined caret
				return new Rectangle(charBounds.X, charBounds.Height - width, charBounds.Width, width);
			}
			else if (caretKind == CaretKind.Block) {
				// Block caret
				return new Rectangle(charBounds.X, 0, charBounds.Width, charBounds.Height);
			}
			else {
				// Vertical line caret
				if (charBounds.IsLeftToRight)
					return new Rectangle(charBounds.X, 0, width, charBounds.Height);
				else
					return new Rectangle(charBounds.Right - width, 0, width, charBounds.Height);
			}
		}
		
		/// <summary>
		/// Gets the fixed position of the specified view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView" /> whose fixed position is to be determined.</param>
		/// <returns>
		/// A <see cref="TextPosition" /> indicating the specified view's fixed position;
		/// otherwise null, if the specified view does not have a fixed position.
		/// </returns>
		public TextPosition? GetFixedPosition(IEditorView view) { 
			// A fixed position applies only to the view it was set for; any other view, or null,
			// gets none.
			if ((view != null) && (view == this.fixedView))
				return this.fixedPosition;
			return null;
		}
		
		/// <summary>
		/// Forgets about the fixed position, if any.
		/// </summary>
		/// <param name="invalidate">if set to <see langword="true" />, the caret will be shown when the active view has focus.</param>
		public void ClearFixedPosition(bool invalidate) { 
            // The editor is told about the bounds change only when a fixed position actually
            // existed.
            if (this.HasFixedPosition) {
                this.fixedView = null;
                this.fixedPosition = null;
                this.editor.InvalidateViews(EditorViewChangeKind.CaretBounds);
            }
            // Suspending with false hides the caret until Show is called or the timer is
            // restarted.
            this.SuspendBlinking(false);
			if (invalidate) {
				if (this.editor.ActiveView.HasFocus)
					this.Show();
			}
			this.editor.Invalidate();
			// The repaint is requested before painting is resumed.
			this.editor.ResumePainting();
		}
		
		/// <summary>
		/// Resets the caret state, causing recalculations during the next access.
		/// </summary>
		public void Reset() {
			// Clearing the flag makes the next property read reload every setting from the editor.
			this.isStateValid = false;
			this.caretColor = Color.Empty;
		}
		
		/// <summary>
		/// Gets a value indicating whether the caret is blinking.
		/// </summary>
		public bool IsBlinking {
			get {
				// A suspended caret reports that it is not blinking even if the timer is still
				// enabled, because the next tick only stops it.
				if (this.isBlinkingSuspended)
					return false;
				return this.blinkTimer.IsEnabled;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the caret is locked to a specific position.
		/// </summary>
		public bool HasFixedPosition {
			get {
				return this.fixedPosition.HasValue;
			}
		}

		/// <summary>
		/// Gets a value indicating whether overwrite mode is active.
		/// </summary>
		public bool IsOverwriteModeActive {
			get {
				this.EnsureState();
				return this.isOverwriteModeActive;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the caret is currently visible.
		/// </summary>
		public bool IsVisible {
			get {
				return this.isVisible;
			}
			private set {
				// The editor is notified only on an actual change, so repeated assignments of the
				// same value cause no extra updates.
				if (this.isVisible != value) {
					this.isVisible = value;
					this.editor.InvalidateViews(EditorViewChangeKind.CaretVisibility);
				}
			}
		}
		
		/// <summary>
		/// Shows the caret and restarts the blink timer.
		/// </summary>
		public void Show() {
			this.IsVisible = true;
			// Showing always restarts the timer from a full interval, so the caret stays visible
			// for that interval before it next toggles.
			this.ResumeBlinkTimer();
		}
		
		/// <summary>
		/// Shows the caret and restarts the blink timer if the caret is blinking.
		/// </summary>
		public void RestartBlinking() {
            // A caret that is suspended or not blinking is left as it is.
            if (this.IsBlinking)
                this.Show();
		}
		
		/// <summary>
		/// Sets the fixed position of the specified view.
		/// </summary>
		/// <param name="view">The view whose fixed position is to be set.</param>
		/// <param name="position">The position to fix the view at.</param>
		public void SetFixedPosition(IEditorView view, TextPosition position) { 
			// Change notifications are sent only when the view or the position actually differs.
			if ((this.fixedView != view) || (this.fixedPosition != position)) { 
				this.fixedView = view; 
				this.fixedPosition = position; 
                this.editor.InvalidateViews(EditorViewChangeKind.CaretBounds);
                this.editor.InvalidateViews(EditorViewChangeKind.CaretVisibility);
            } 
			// A fixed caret is shown steadily, without blinking.
			this.SuspendBlinking(true); 
			this.editor.Invalidate();
			this.editor.ResumePainting();
		}
		
		/// <summary>
		/// Suspends timer fed blinking of the caret and sets its visibility.
		/// </summary>
		/// <param name="visible">if set to <see langword="true" />, the caret is visible; otherwise, it is hidden.</param>
		public void SuspendBlinking(bool visible) { 
			// The flag is set before visibility, and the timer is not stopped here; its next tick
			// stops it.
			this.isBlinkingSuspended = true;
			this.IsVisible = visible;
		}
	}
}
