using System;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Manages drawing carets in a <see cref="SyntaxEditor" /> control.
	/// </summary>
	internal class CaretManager
	{

		/// <summary>
		/// Initializes a new instance of <see cref="CaretManager" />.
		/// </summary>
		/// <param name="editor">The editor control associated with the handler.</param>
		public CaretManager(SyntaxEditor editor)
		{
			if (editor == null)
				throw new ArgumentNullException(nameof(editor));

			// The timer is one-shot, so the blink handler restarts it after each tick to keep
			// blinking.
			this.blinkTimer = editor.TimerProvider.CreateOneShotComponentTimer("CaretBlink", this.Editor_OnCaretBlink);
			// Defaults of 500 ms, width 1 and a block overwrite caret stand until the first cache
			// fill copies the editor's settings.
			this.caretBlinkInterval = 500;
			this.caretInsertWidth = 1;
			this.caretOverwriteKind = CaretKind.Block;
			this.caretOverwriteWidth = 1;

			this.editor = editor;
		}

		/// <summary>
		/// Called when the caret blink timer elapses.
		/// </summary>
		private void Editor_OnCaretBlink()
		{
			// A pending reset means the caret was just moved or shown, so this tick stops the
			// timer instead of toggling visibility.
			if (!this.blinkTimerResetPending)
			{
				this.IsVisible = !this.IsVisible;

				// A blink interval of zero disables blinking; the timer is then left stopped after
				// this toggle.
				if (this.caretBlinkInterval > 0)
					this.blinkTimer.Start(this.caretBlinkInterval);
			}
			else
			{
				this.blinkTimerResetPending = false;
				this.blinkTimer.Stop();
			}
		}

		/// <summary>
		/// Resets the caret blink timer.
		/// </summary>
		private void ResetTimer()
		{
			// Clearing the pending flag first makes the next tick toggle visibility again rather
			// than stopping.
			this.blinkTimerResetPending = false;
			if (this.caretBlinkInterval > 0)
				this.blinkTimer.Start(this.caretBlinkInterval);
			else
				this.blinkTimer.Stop();
		}

		/// <summary>
		/// Gets the caret background color.
		/// </summary>
		/// <value><see cref="System.Drawing.Color" />.</value>
		public System.Drawing.Color CaretBackgroundColor
		{
			get
			{
				this.CacheThemeCaretColors();
				return this.caretBackgroundColor;
			}
		}

		/// <summary>
		/// Gets the caret primary line color.
		/// </summary>
		/// <value><see cref="System.Drawing.Color" />.</value>
		public System.Drawing.Color CaretPrimaryLineColor
		{
			get
			{
				this.CacheThemeCaretColors();
				return this.caretPrimaryLineColor;
			}
		}

		/// <summary>
		/// Gets the caret secondary line color.
		/// </summary>
		/// <value><see cref="System.Drawing.Color" />.</value>
		public System.Drawing.Color CaretSecondaryLineColor
		{
			get
			{
				this.CacheThemeCaretColors();
				return this.caretSecondaryLineColor;
			}
		}

		/// <summary>
		/// Gets the rectangle for the caret.
		/// </summary>
		/// <param name="viewLine">The <see cref="TextView" /> whose caret should be drawn.</param>
		/// <param name="caretPos">The <see cref="TextPosition" />.</param>
		/// <returns>The <see cref="System.Drawing.Rectangle" />.</returns>
		public System.Drawing.Rectangle GetCaretRectangle(ITextViewLine viewLine, TextPosition caretPos)
		{
			this.CacheThemeCaretColors();

			// One device pixel at the current DPI, rounded away from zero; at 150 % scaling 1.5
			// becomes 2.
			int scaledPixel = (int)Math.Round(this.editor.DpiScaleFactor.Width, MidpointRounding.AwayFromZero);

			TextBounds bounds = viewLine.GetCharacterBounds(caretPos);

			var kind = (this.IsOverwriteModeActive) ? this.caretOverwriteKind : this.caretInsertKind;
			// Width is clamped to between one and eight scaled pixels; at 2 px per pixel a width
			// of 20 becomes 16 and 0 becomes 2.
			var width = Math.Max(scaledPixel, Math.Min(scaledPixel * 8, (this.IsOverwriteModeActive) ? this.caretOverwriteWidth : this.caretInsertWidth));

			// Only a one-pixel caret is widened when zoomed out, so it stays visible; at zoom 0.5
			// it becomes 2, and zoom is floored at 0.25 so at most 4.
			if (width == 1)
			{
				double viewZoomLevel = Math.Max(0.25, viewLine.View.ZoomLevel);

				if (viewZoomLevel < 1)
					width = (int)Math.Ceiling(width / viewZoomLevel);
			}

			// At a boundary between right-to-left and left-to-right text the previous character's
			// bounds are used, so the caret sits next to the character just typed.
			if ((kind == CaretKind.Text) && (caretPos.Character > 0) && (caretPos <= viewLine.EndPosition))
			{
				// Attempt to get the caret width from the previous character
				TextBounds previousBounds = viewLine.GetCharacterBounds(new TextPosition(caretPos.Line, caretPos.Character - 1));
				if ((previousBounds.IsYValid) && (bounds.IsRightToLeft != previousBounds.IsRightToLeft))
					bounds = new TextBounds(previousBounds.Rect, bounds.IsRightToLeft);
			}

			if (kind == CaretKind.HorizontalUnderline)
			{
				return new System.Drawing.Rectangle(bounds.X, bounds.Height - width, bounds.Width, width);
			}
			else if (kind == CaretKind.Block)
			{
				return new System.Drawing.Rectangle(bounds.X, 0, bounds.Width, bounds.Height);
			}
			else
			{
				// In right-to-left text the bar is drawn at the right edge of the character cell.
				if (bounds.IsLeftToRight)
					return new System.Drawing.Rectangle(bounds.X, 0, width, bounds.Height);
				else
					return new System.Drawing.Rectangle(bounds.Right - width, 0, width, bounds.Height);
			}
		}

		/// <summary>
		/// Gets the location of the caret if it should be drawn.
		/// </summary>
		/// <param name="View">The <see cref="TextView" />.</param>
		/// <returns>The <see cref="TextPosition" />.</returns>
		public TextPosition? GetCaretPositionIfShowable(IEditorView View)
		{
			// Only the view that last received SetCaretPosition shows the caret; others get null.
			if ((View == null) || (View != this.activeView))
				return null;

			return this.caretPosition;
		}

		#region Private Methods

		/// <summary>
		/// Caches the caret colors and caret settings from the editor and its current color palette, if not already cached.
		/// </summary>
		private void CacheThemeCaretColors()
		{
			// All caret settings are read once and reused until InvalidateHeaderCache clears the
			// flag.
			if (this.headerCachePopulated)
				return;

			// The background is the opposite of the view's default background brightness, so the
			// caret contrasts with it.
			this.caretBackgroundColor = (this.editor.ActiveView.IsDefaultBackgroundColorLight ? System.Drawing.Color.Black : System.Drawing.Color.White);

			IHighlightingStyleRegistry registry = this.editor.ActiveView.HighlightingStyleRegistry;
			bool isDarkPalette = (registry.CurrentColorPalette == registry.DarkColorPalette);

			// Colour comes from the registry style first, then the current palette, then the
			// built-in default for light or dark palettes.
			System.Drawing.Color? primaryLineColor = registry[DisplayItemClassificationTypes.CaretPrimary]?.Foreground
				?? registry.CurrentColorPalette.GetForeground(DisplayItemClassificationTypes.CaretPrimary.Key)
				?? DisplayItemClassificationTypeProvider.GetDefaultForeground(DisplayItemClassificationTypes.CaretPrimary.Key, isDarkPalette);

			System.Drawing.Color? secondaryLineColor = registry[DisplayItemClassificationTypes.CaretSecondary]?.Foreground
				?? registry.CurrentColorPalette.GetForeground(DisplayItemClassificationTypes.CaretSecondary.Key)
				?? DisplayItemClassificationTypeProvider.GetDefaultForeground(DisplayItemClassificationTypes.CaretSecondary.Key, isDarkPalette);

			// Line colours are updated only when both resolve; otherwise the previous values and
			// HasCaretLineColors stay as they were.
			if (primaryLineColor.HasValue && secondaryLineColor.HasValue)
			{
				this.HasCaretLineColors = true;
				this.caretPrimaryLineColor = primaryLineColor.Value;
				this.caretSecondaryLineColor = secondaryLineColor.Value;
			}

			// Negative blink intervals are treated as zero, which disables blinking.
			this.caretBlinkInterval = Math.Max(0, this.editor.CaretBlinkInterval);
			this.caretInsertKind = this.editor.CaretInsertKind;
			this.caretInsertWidth = this.editor.CaretInsertWidth;
			this.caretOverwriteKind = this.editor.CaretOverwriteKind;
			this.caretOverwriteWidth = this.editor.CaretOverwriteWidth;
			this.overwriteModeActive = this.editor.IsOverwriteModeActive;
			this.headerCachePopulated = true;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets a value indicating if the caret is active.
		/// </summary>
		/// <value><c>true</c> if the caret is active; otherwise, <c>false</c>.</value>
		public bool IsActive => (this.caretPosition != null);

		/// <summary>
		/// Gets whether the caret blink timer is running without a pending reset.
		/// </summary>
		/// <value><c>true</c> if the caret is actively animating; otherwise, <c>false</c>.</value>
		public bool IsAnimating => !this.blinkTimerResetPending && this.blinkTimer.IsEnabled;

		/// <summary>
		/// Gets whether caret primary and secondary line colors are available.
		/// </summary>
		/// <value><c>true</c> if both caret line colors are available; otherwise, <c>false</c>.</value>
		public bool HasCaretLineColors { get; private set; }

		/// <summary>
		/// Gets whether the caret is in overwrite mode.
		/// </summary>
		/// <value><c>true</c> in overwrite mode; otherwise, <c>false</c>.</value>
		public bool IsOverwriteModeActive
		{
			get
			{
				this.CacheThemeCaretColors();
				return this.overwriteModeActive;
			}
		}

		/// <summary>
		/// Gets a value indicating if the caret is considered visible.
		/// </summary>
		/// <value>A value indicating if the caret is considered visible.</value>
		public bool IsVisible
		{
			get => this.caretVisible;
			private set
			{
				if (this.caretVisible != value)
				{
					this.caretVisible = value;
					this.editor.InvalidatePaintingFlags(PaintingFlags.Caret);
				}
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Sets the caret position within the view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView" /> hosting the location.</param>
		/// <param name="caretPosition">The <see cref="TextPosition" /> of the caret.</param>
		public void SetCaretPosition(IEditorView view, TextPosition caretPosition)
		{
			// Painting flags are only invalidated when the view or position actually changes.
			if ((this.activeView != view) || (this.caretPosition != caretPosition))
			{
				this.activeView = view;
				this.caretPosition = caretPosition;
				this.editor.InvalidatePaintingFlags(PaintingFlags.EditorView);
				this.editor.InvalidatePaintingFlags(PaintingFlags.Caret);
			}

			// Marks a reset as pending so the next tick stops the blink; ShowCaret restarts it.
			this.UpdateCaret(true);

			((Control)this.editor).Invalidate();
			this.editor.ResumePainting();
		}

		/// <summary>
		/// Invalidates the cached caret colors to force updated colors to be returned for the next painting operation.
		/// </summary>
		public void InvalidateHeaderCache()
		{
			// Clearing the flag makes the next colour or setting read reload all cached values
			// from the editor.
			this.caretBackgroundColor = System.Drawing.Color.Empty;
			this.headerCachePopulated = false;
		}

		/// <summary>
		/// Resets the caret timer and places the caret in a visible state.
		/// </summary>
		public void ShowCaret()
		{
			this.IsVisible = true;
			this.ResetTimer();
		}

		/// <summary>
		/// Shows the caret by resetting the caret timer if animation is active.
		/// </summary>
		public void ShowCaretIfAnimating()
		{
			if (this.IsAnimating)
				this.ShowCaret();
		}

		/// <summary>
		/// Clears the caret position and stops caret animation.
		/// </summary>
		/// <param name="reapplyVisibleCaret"><c>true</c> if the visible caret should be reapplied.</param>
		public void StopCaretAnimation(bool reapplyVisibleCaret)
		{
			if (this.IsActive)
			{
				this.activeView = null;
				this.caretPosition = null;
				this.editor.InvalidatePaintingFlags(PaintingFlags.EditorView);
			}

			this.UpdateCaret(false);

			// The caret is only shown again when the active view has focus.
			if (reapplyVisibleCaret && this.editor.ActiveView.HasFocus)
				this.ShowCaret();

			((Control)this.editor).Invalidate();
			this.editor.ResumePainting();
		}

		/// <summary>
		/// Flags the blink timer for a reset and sets whether the caret is visible.
		/// </summary>
		/// <param name="visible"><c>true</c> if the caret should be visible; otherwise, <c>false</c>.</param>
		public void UpdateCaret(bool visible)
		{
			// The next timer tick sees this flag and stops the timer instead of toggling, holding
			// the caret in the given state.
			this.blinkTimerResetPending = true;
			this.IsVisible = visible;
		}

		#endregion

		#region Private Fields

		private int caretBlinkInterval;
		private System.Drawing.Color caretBackgroundColor, caretPrimaryLineColor, caretSecondaryLineColor;
		private CaretKind caretInsertKind;
		private int caretInsertWidth;
		private CaretKind caretOverwriteKind;
		private int caretOverwriteWidth;
		private TextPosition? caretPosition;
		private IEditorView? activeView;
		private bool caretVisible, blinkTimerResetPending;
		private bool headerCachePopulated;
		private bool overwriteModeActive;
		private readonly OneShotComponentTimer blinkTimer;
		private readonly SyntaxEditor editor;

		#endregion

	}

}
