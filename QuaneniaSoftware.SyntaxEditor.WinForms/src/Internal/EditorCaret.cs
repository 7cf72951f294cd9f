namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents the caret.
	/// </summary>
	/// <seealso cref="SyntaxEditor.Caret"/>
	internal class EditorCaret
	{
		#region Private Fields

		/// <summary>
		/// Blink period in milliseconds; zero or less means the timer is not restarted and the
		/// caret stays as it is.
		/// </summary>
		private int blinkInterval;
		private System.Drawing.Color caretColor;
		private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.CaretKind insertKind;
		private int insertWidth;
		private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.CaretKind overwriteKind;
		private int overwriteWidth;
		private System.Nullable<QuaneniaSoftware.Text.TextPosition> activationPosition;
		private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView activeView;
		private bool isOverwriteModeActive;
		/// <summary>
		/// While true, the fields above hold values read from the editor; Invalidate clears this
		/// flag so they are read again.
		/// </summary>
		private bool isSettingsCached;
		private bool isCaretVisible;
		private QuaneniaSoftware.Internal.ReC blinkTimer;
		/// <summary>
		/// Set to ask the next timer tick to stop instead of toggling, so a stop requested between
		/// ticks takes effect without racing the timer.
		/// </summary>
		private bool isAnimationStopped;
		private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor syntaxEditor;

		#endregion

		#region Construction / Destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="EditorCaret"/>, which is specific to the specified
		/// <see cref="SyntaxEditor"/>.
		/// </summary>
		/// <param name="syntaxEditor">The <see cref="SyntaxEditor"/> that owns the <see cref="EditorCaret"/>.</param>
		public EditorCaret(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor syntaxEditor)
		{
			// These defaults apply until EnsureSettings first copies the real editor settings.
			this.blinkInterval = 500;
			this.insertWidth = 1;
			this.overwriteKind = QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.CaretKind.Block;
			this.overwriteWidth = 1;
			if (syntaxEditor == null)
			{
				throw new System.ArgumentNullException("syntaxEditor");
			}
			this.syntaxEditor = syntaxEditor;
			// The timer is created through the editor and calls OnBlinkTimerTick on each tick, so
			// the editor must be assigned before this.
			this.blinkTimer = syntaxEditor.dEu().b15("Caret Blink Timer", new System.Action(this.OnBlinkTimerTick));
		}

		#endregion

		#region Private Methods

		private void EnsureSettings()
		{
			if (this.isSettingsCached)
			{
				return;
			}
			// A white caret is chosen on dark backgrounds and black on light ones, so it stays
			// visible.
			this.caretColor = (!this.syntaxEditor.ActiveView.IsDefaultBackgroundColorLight) ? System.Drawing.Color.White : System.Drawing.Color.Black;
			// Negative intervals are clamped to zero, which the blink code treats as not blinking.
			this.blinkInterval = System.Math.Max(0, this.syntaxEditor.CaretBlinkInterval);
			this.insertKind = this.syntaxEditor.CaretInsertKind;
			this.insertWidth = this.syntaxEditor.CaretInsertWidth;
			this.overwriteKind = this.syntaxEditor.CaretOverwriteKind;
			this.overwriteWidth = this.syntaxEditor.CaretOverwriteWidth;
			this.isOverwriteModeActive = this.syntaxEditor.IsOverwriteModeActive;
			// This is set last, so a throw from any settings read above leaves the cache marked
			// stale and it is read again next time.
			this.isSettingsCached = true;
		}

		/// <summary>
		/// Each tick flips visibility and rearms the timer, so the timer runs one tick at a time
		/// rather than repeating.
		/// </summary>
		private void OnBlinkTimerTick()
		{
			if (!this.isAnimationStopped)
			{
				this.SetIsCaretVisible(!this.GetIsCaretVisible());
				// With a zero interval the timer is not rearmed, so the caret keeps the state it
				// was just toggled into.
				if (this.blinkInterval > 0)
				{
					this.blinkTimer.Start(this.blinkInterval);
				}
			}
			else
			{
				// A pending stop is consumed here: the flag resets so a later Show can blink
				// again, and the timer is stopped.
				this.isAnimationStopped = false;
				this.blinkTimer.Stop();
			}
		}

		/// <summary>
		/// This clears any pending stop before arming, so the next tick toggles instead of
		/// stopping.
		/// </summary>
		private void RestartBlinkTimer()
		{
			this.isAnimationStopped = false;
			if (this.blinkInterval > 0)
			{
				this.blinkTimer.Start(this.blinkInterval);
			}
			else
			{
				this.blinkTimer.Stop();
			}
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Returns the color of the caret.
		/// </summary>
		/// <returns>The color of the caret.</returns>
		public System.Drawing.Color GetColor()
		{
			// Settings are loaded lazily, so the color reflects the editor's background the first
			// time it is needed after invalidation.
			this.EnsureSettings();
			return this.caretColor;
		}

		/// <summary>
		/// Returns the bounds of the active caret.
		/// </summary>
		/// <param name="viewLine">The view line.</param>
		/// <param name="caretPosition">The caret position.</param>
		/// <returns>The bounds of the active caret.</returns>
		public System.Drawing.Rectangle GetBounds(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine viewLine, QuaneniaSoftware.Text.TextPosition caretPosition)
		{
			this.EnsureSettings();
			// The DPI factor rounds to a whole pixel multiplier; for example 1.5 gives 2, and 1.0
			// gives 1.
			int scale = (int)System.Math.Round((double)this.syntaxEditor.DpiScaleFactor.Width, System.MidpointRounding.AwayFromZero);
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextBounds textBounds = viewLine.GetCharacterBounds(caretPosition);
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.CaretKind caretKind = (this.isOverwriteModeActive ? this.overwriteKind : this.insertKind);
			// The width is held between one scale unit and eight; at scale 2 a width setting of 1
			// becomes 2 and 20 becomes 16.
			int width = System.Math.Max(scale, System.Math.Min(8 * scale, (this.isOverwriteModeActive ? this.overwriteWidth : this.insertWidth)));
			// Only a one-pixel caret is widened when zoomed out, so a thin line does not disappear
			// once the view is scaled down.
			if (width == 1)
			{
				// Zoom is floored at 0.25, so a one-pixel caret grows to at most 4 pixels; at zoom
				// 0.5 it becomes 2.
				double zoomLevel = System.Math.Max(0.25, (double)viewLine.View.ZoomLevel);
				if (zoomLevel < 1.0)
				{
					width = (int)System.Math.Ceiling(width / zoomLevel);
				}
			}

			// Use the previous character's bounds when the flow direction changes at the caret
			if ((caretKind == QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.CaretKind.Vertical) && (caretPosition.Character > 0) && (caretPosition <= viewLine.EndPosition))
			{
				// Character-1 is valid because of the check above that Character is greater than
				// zero.
				QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextBounds previousBounds = viewLine.GetCharacterBounds(new QuaneniaSoftware.Text.TextPosition(caretPosition.Line, caretPosition.Character - 1, false));
				// Only a valid previous box that differs in direction replaces the current one,
				// and the current direction is kept for placement below.
				if ((previousBounds.IsYValid) && (textBounds.IsRightToLeft != previousBounds.IsRightToLeft))
				{
					textBounds = new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextBounds(previousBounds.Rect, textBounds.IsRightToLeft);
				}
			}

			switch (caretKind)
			{
				case QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.CaretKind.HorizontalUnderline:
					// The underline sits at the bottom of the character box, width pixels high.
					return new System.Drawing.Rectangle(textBounds.X, textBounds.Height - width, textBounds.Width, width);
				case QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.CaretKind.Block:
					// A block covers the whole character cell and ignores the computed width.
					return new System.Drawing.Rectangle(textBounds.X, 0, textBounds.Width, textBounds.Height);
				default:
					if (textBounds.IsLeftToRight)
					{
						return new System.Drawing.Rectangle(textBounds.X, 0, width, textBounds.Height);
					}
					// In right-to-left text the bar is drawn on the right edge of the character
					// box.
					return new System.Drawing.Rectangle(textBounds.Right - width, 0, width, textBounds.Height);
			}
		}

		/// <summary>
		/// Returns the position the caret was originally placed at within the specified <see cref="IEditorView"/> if the caret is currently
		/// active within the <see cref="IEditorView"/>; otherwise, <see langword="null"/>.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> to verify.</param>
		/// <returns>The position the caret was originally placed at within the specified <see cref="IEditorView"/> if the caret is currently
		/// active within the <see cref="IEditorView"/>; otherwise, <see langword="null"/>.</returns>
		public System.Nullable<QuaneniaSoftware.Text.TextPosition> GetActivationPosition(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView view)
		{
			// Only the view that holds the caret reports a position, and a null view never
			// matches, even when no view is active.
			if ((view == null) || (view != this.activeView))
			{
				return null;
			}
			return this.activationPosition;
		}

		/// <summary>
		/// Deactivates the caret within its <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView"/>.
		/// </summary>
		/// <param name="animateDeactivation">
		/// If <see langword="true"/>, the caret is shown again when the active view has focus; otherwise, <see langword="false"/>.
		/// </param>
		public void Deactivate(bool animateDeactivation)
		{
			// Active state and view are cleared together so GetIsActive and GetActivationPosition
			// stay consistent.
			if (this.GetIsActive())
			{
				this.activeView = null;
				this.activationPosition = null;
				this.syntaxEditor.JEi(ArD.ActiveViewChange);
			}
			// Animation stops with the caret hidden first; it is shown again only if a fade-out is
			// asked for and the view has focus.
			this.StopAnimation(false);
			if ((animateDeactivation) && (this.syntaxEditor.ActiveView.HasFocus))
			{
				this.Show();
			}
			((System.Windows.Forms.Control)this.syntaxEditor).Invalidate();
			// Painting is resumed after invalidation so the caret change is drawn in the same
			// pass.
			this.syntaxEditor.ResumePainting();
		}

		/// <summary>
		/// Invalidates the cached caret settings so that they are reloaded the next time they are needed.
		/// </summary>
		public void Invalidate()
		{
			this.isSettingsCached = false;
			// The color is reset with the flag, so a stale color cannot be returned if a reload is
			// skipped.
			this.caretColor = default(System.Drawing.Color);
		}

		/// <summary>
		/// Gets a value indicating whether the caret is actively using a timer to animate itself.
		/// </summary>
		/// <value><see langword="true"/> if the caret is being animated; otherwise, <see langword="false"/>.</value>
		public bool GetIsAnimating()
		{
			// A timer that is still enabled does not count as animating once a stop is pending.
			return !this.isAnimationStopped && this.blinkTimer.IsEnabled;
		}

		/// <summary>
		/// Gets a value indicating whether the caret is active within its <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView"/>.
		/// </summary>
		/// <value>Indicates whether the caret is active within its <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView"/>.</value>
		/// <remarks>
		/// A caret must be active within an <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView"/> to appear; however, the caret will not have the appearance
		/// of being focused/animated unless the <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView"/> has input focus.
		/// </remarks>
		public bool GetIsActive()
		{
			// Activity is keyed on the position alone; Deactivate clears it together with the
			// view.
			return this.activationPosition.HasValue;
		}

		/// <summary>
		/// Gets a value that determines if the caret is in in overwrite mode.
		/// </summary>
		/// <value><see langword="true"/> if the caret is in overwrite mode; otherwise, <see langword="false"/>.</value>
		/// <seealso cref="SyntaxEditor.IsOverwriteModeActive"/>
		public bool IsOverwriteModeActive
		{
			get
			{
				this.EnsureSettings();
				return this.isOverwriteModeActive;
			}
		}

		/// <summary>
		/// Returns a value indicating whether the caret is currently visible within its blink cycle.
		/// </summary>
		/// <returns>A value indicating whether the caret is currently visible within its blink cycle.</returns>
		public bool GetIsCaretVisible()
		{
			return this.isCaretVisible;
		}

		private void SetIsCaretVisible(bool caretIsVisible)
		{
			if (this.isCaretVisible != caretIsVisible)
			{
				this.isCaretVisible = caretIsVisible;
				// The editor is notified only on an actual change, so repeated calls with the same
				// value cause no redraw.
				this.syntaxEditor.JEi(ArD.CaretVisibility);
			}
		}

		/// <summary>
		/// Shows the caret unconditionally.
		/// </summary>
		/// <remarks>Use this method to show the caret if it is not already visible.</remarks>
		public void Show()
		{
			this.SetIsCaretVisible(true);
			this.RestartBlinkTimer();
		}

		/// <summary>
		/// Shows the caret if it is currently animating.
		/// </summary>
		/// <remarks>Use this method to ensure the caret is visible if it is currently animating.  If the caret is not animating,
		/// this call has no effect.</remarks>
		public void ShowIfAnimating()
		{
			if (this.GetIsAnimating())
			{
				this.Show();
			}
		}

		/// <summary>
		/// Activates the caret within its <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView"/>.
		/// </summary>
		/// <param name="view">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView"/> it is being activated within.</param>
		/// <param name="activationPosition">The position to move the caret to during the activation.</param>
		/// <remarks>
		/// Activating the caret does not relinquish control from another object (such as the previously active 
		/// <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView"/>).
		/// </remarks>
		public void Activate(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView view, QuaneniaSoftware.Text.TextPosition activationPosition)
		{
			// Change events fire only if the view or position differs, but animation and repaint
			// always run.
			if ((this.activeView != view) || (this.activationPosition != activationPosition))
			{
				this.activeView = view;
				this.activationPosition = new System.Nullable<QuaneniaSoftware.Text.TextPosition>(activationPosition);
				this.syntaxEditor.JEi(ArD.ActiveViewChange);
				this.syntaxEditor.JEi(ArD.CaretVisibility);
			}
			// The caret is frozen visible on activation; blinking resumes only when Show restarts
			// the timer.
			this.StopAnimation(true);
			((System.Windows.Forms.Control)this.syntaxEditor).Invalidate();
			this.syntaxEditor.ResumePainting();
		}

		/// <summary>
		/// Stops animating the caret.
		/// </summary>
		/// <param name="freezeCaret">
		/// If <see langword="true"/>, the caret remains visible while it is not animating; otherwise, 
		/// <see langword="false"/> and the caret is hidden.
		/// </param>
		public void StopAnimation(bool freezeCaret)
		{
			// The flag is read on the next tick, which then stops the timer rather than toggling
			// visibility.
			this.isAnimationStopped = true;
			this.SetIsCaretVisible(freezeCaret);
		}
		#endregion
	}
}
