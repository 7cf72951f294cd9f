/*
 * Tracks the caret for a SyntaxEditor: the view and position it sits at, how it is drawn, and
 * whether it is in the shown or hidden half of a blink. Colors and caret settings are read lazily
 * from the control and its active view's highlighting registry on first use, and read again after
 * InvalidateColors. Blinking runs on a UI timer whose tick flips IsBlinkState. StopBlinking only
 * sets a pending flag, and the next tick stops the timer instead of flipping. Each change to the
 * position or blink state invalidates the matching editor part so the caret is repainted.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

#endregion

namespace QuaneniaSoftware.Internal;

internal class SyntaxEditorCaret
{
	#region Private Fields

	private Color _backgroundColor;
	/// <summary>
	/// This is the interval passed to the timer between toggles. Initialization overwrites it, and
	/// a value of zero stops blinking.
	/// </summary>
	private int _blinkInterval = 500;
	private Color _foregroundColor;
	private Color _foregroundSecondaryColor;
	private CaretKind _insertKind;
	private int _insertWidth = 1;
	private bool _isBlinkState;
	/// <summary>
	/// Set by StopBlinking and consumed by the next timer tick, which then stops the timer instead
	/// of toggling.
	/// </summary>
	private bool _isBlinkStopPending;
	/// <summary>
	/// Guards InitializeColors. InvalidateColors clears it so the settings are read again.
	/// </summary>
	private bool _isInitialized;
	private bool _isOverwriteModeActive;
	private CaretKind _overwriteKind = CaretKind.Block;
	private int _overwriteWidth = 1;
	/// <summary>
	/// This value is only meaningful together with _view. GetPosition hands it out only for that
	/// same view.
	/// </summary>
	private TextPosition? _position;
	private readonly UITimer _timer;
	private IEditorView _view;
	private readonly SyntaxEditor _control;

	#endregion

	#region Constructors and Destructor

	public SyntaxEditorCaret(SyntaxEditor control)
	{
		if (control == null)
			throw new ArgumentNullException("control");
		_control = control;

		// Create the blink timer
		_timer = control.GetUITimerManager().CreateUITimer("CaretBlink", this.OnCaretBlinkTimerTick);
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// Reads the colors and caret settings once, so the getters and GetPaintRect can call this on
	/// every paint cheaply. It requires the control to have an ActiveView.
	/// </summary>
	private void InitializeColors()
	{
		// Quit if the colors have already been determined
		if (_isInitialized)
			return;

		// The background is chosen to contrast with the editor: black on a light default
		// background, white on a dark one.
		_backgroundColor = (_control.ActiveView.IsDefaultBackgroundColorLight) ? Color.Black : Color.White;

		var registry = _control.ActiveView.HighlightingStyleRegistry;
		var isDark = registry.CurrentColorPalette == registry.DarkColorPalette;

		// Each color falls back in this order: the explicit highlighting style, then the current
		// palette's entry, then a built-in default picked by whether the dark palette is active.
		var defaultForegroundColorPrimary = registry[EditorHighlightingStyle.CaretPrimary]?.Foreground ??
			registry.CurrentColorPalette.GetForeground("CaretPrimary") ??
			DisplayItemClassificationTypeProvider.GetDefaultColor("CaretPrimary", isDark);
		var defaultForegroundColorSecondary = registry[EditorHighlightingStyle.CaretSecondary]?.Foreground ??
			registry.CurrentColorPalette.GetForeground("CaretSecondary") ??
			DisplayItemClassificationTypeProvider.GetDefaultColor("CaretSecondary", isDark);

		// The flag and both foreground fields are set only when both colors resolved. Otherwise
		// they keep their previous values.
		if (defaultForegroundColorPrimary.HasValue && defaultForegroundColorSecondary.HasValue)
		{
			this.IsForegroundColorCustomized = true;
			_foregroundColor = defaultForegroundColorPrimary.Value;
			_foregroundSecondaryColor = defaultForegroundColorSecondary.Value;
		}

		// A negative interval from the control becomes zero, which later disables blinking.
		_blinkInterval = Math.Max(0, _control.CaretBlinkInterval);
		_insertKind = _control.CaretInsertKind;
		_insertWidth = _control.CaretInsertWidth;
		_overwriteKind = _control.CaretOverwriteKind;
		_overwriteWidth = _control.CaretOverwriteWidth;
		_isOverwriteModeActive = _control.IsOverwriteModeActive;
		_isInitialized = true;
	}

	private void OnCaretBlinkTimerTick()
	{
		// A pending stop is applied on the tick, so the caret stays in the state that StopBlinking
		// chose.
		if (_isBlinkStopPending)
		{
			_isBlinkStopPending = false;
			_timer.Stop();
		}
		else
		{
			this.IsBlinkState = !this.IsBlinkState;

			// The timer is started again on each tick with the current interval, unless the
			// interval is zero.
			if (_blinkInterval > 0)
				_timer.Start(_blinkInterval);
		}
	}

	private void ResumeBlinkTimer()
	{
		// Resuming cancels any pending stop, so the next tick toggles instead of stopping.
		_isBlinkStopPending = false;
		if (_blinkInterval > 0)
			_timer.Start(_blinkInterval);
		else
			_timer.Stop();
	}

	#endregion

	#region Public Methods

	public Color BackgroundColor
	{
		get
		{
			this.InitializeColors();
			return _backgroundColor;
		}
	}

	public Color ForegroundColor
	{
		get
		{
			this.InitializeColors();
			return _foregroundColor;
		}
	}

	public Color ForegroundSecondaryColor
	{
		get
		{
			this.InitializeColors();
			return _foregroundSecondaryColor;
		}
	}

	public Rectangle GetPaintRect(ITextViewLine viewLine, TextPosition position)
	{
		this.InitializeColors();

		// Width is clamped to between one and eight scaled pixels. For example, with a scale of 2,
		// a configured width of 1 becomes max(2, min(16, 1)) = 2, and a configured 20 becomes 16.
		var scaleFactorWidth = (int)Math.Round((double)_control.DpiScaleFactor.Width, MidpointRounding.AwayFromZero);

		// Get the character bounds
		var charBounds = viewLine.GetCharacterBounds(position);

		var kind = _isOverwriteModeActive ? _overwriteKind : _insertKind;
		var width = Math.Max(scaleFactorWidth, Math.Min(8 * scaleFactorWidth, _isOverwriteModeActive ? _overwriteWidth : _insertWidth));

		// Adjust a single-pixel width for the zoom level
		if (width == 1)
		{
			// At zoom levels below 1, a one-pixel caret is widened: zoom 0.5 gives ceiling(1 /
			// 0.5) = 2, and zoom 0.1 is clamped to 0.25, giving 4.
			var zoomLevel = Math.Max(0.25, (double)viewLine.View.ZoomLevel);
			if (zoomLevel < 1)
				width = (int)Math.Ceiling(width / zoomLevel);
		}

		// Only the vertical caret adjusts for mixed text direction. The check Character > 0
		// ensures a previous character exists.
		if ((kind == CaretKind.Vertical) && (position.Character > 0) && (position <= viewLine.EndPosition))
		{
			// Use the previous character's bounds when the text direction changes at the position
			var previousCharBounds = viewLine.GetCharacterBounds(new TextPosition(position.Line, position.Character - 1, false));
			// Takes the previous character's rectangle but keeps the current character's direction
			// flag.
			if ((previousCharBounds.IsYValid) && (charBounds.IsRightToLeft != previousCharBounds.IsRightToLeft))
				charBounds = new TextBounds(previousCharBounds.Rect, charBounds.IsRightToLeft);
		}

		switch (kind)
		{
			case CaretKind.HorizontalUnderline:
				// An underline spans the full character width and is width pixels tall at the
				// bottom of the character bounds.
				return new Rectangle(charBounds.X, charBounds.Height - width, charBounds.Width, width);

			case CaretKind.Block:
				// A block covers the whole character cell and ignores the configured width.
				return new Rectangle(charBounds.X, 0, charBounds.Width, charBounds.Height);

			default:
				// A vertical bar, which also covers any other kind, hugs the left edge for
				// left-to-right text and the right edge for right-to-left text.
				if (charBounds.IsLeftToRight)
					return new Rectangle(charBounds.X, 0, width, charBounds.Height);
				return new Rectangle(charBounds.Right - width, 0, width, charBounds.Height);
		}
	}

	public TextPosition? GetPosition(IEditorView view)
	{
		// Returns null for any view other than the one the caret last moved to, including null.
		return ((view != null) && (view == _view)) ? _position : null;
	}

	public bool IsForegroundColorCustomized { get; private set; }

	public bool IsBlinkState
	{
		get => _isBlinkState;
		private set
		{
			// Invalidating only on a real change avoids redraws when the same state is set
			// repeatedly.
			if (_isBlinkState != value)
			{
				_isBlinkState = value;
				_control.InvalidateParts(EditorInvalidationFlags.CaretVisibility);
			}
		}
	}

	public void Reset(bool restartBlinking)
	{
		if (this.HasPosition)
		{
			_view = null;
			_position = null;
			_control.InvalidateParts(EditorInvalidationFlags.CaretPosition);
		}

		// Stops blinking with the caret hidden. Show below can immediately make it visible again.
		this.StopBlinking(false);

		if (restartBlinking && _control.ActiveView.HasFocus)
			this.Show();

		_control.Invalidate();
		_control.ResumePainting();
	}

	public void InvalidateColors()
	{
		// Only the background and the flag are reset. The next getter reruns InitializeColors and
		// re-reads every setting.
		_backgroundColor = default;
		_isInitialized = false;
	}

	/// <summary>
	/// True only while the timer is enabled and no stop is pending, which means the caret is
	/// actively blinking.
	/// </summary>
	public bool IsTimerAllowed => !_isBlinkStopPending && _timer.IsEnabled;

	public bool HasPosition => _position != null;

	public bool IsOverwriteModeActive
	{
		get
		{
			this.InitializeColors();
			return _isOverwriteModeActive;
		}
	}

	public void Show()
	{
		// Makes the caret visible immediately and restarts the timer, so the next toggle comes a
		// full interval later.
		this.IsBlinkState = true;
		this.ResumeBlinkTimer();
	}

	public void ResetBlink()
	{
		// Restarts only a blink that is already running; a stopped caret stays stopped.
		if (this.IsTimerAllowed)
			this.Show();
	}

	public void MoveTo(IEditorView view, TextPosition position)
	{
		// Check for a change
		if ((_view != view) || (_position != position))
		{
			_view = view;
			_position = position;
			_control.InvalidateParts(EditorInvalidationFlags.CaretPosition);
			_control.InvalidateParts(EditorInvalidationFlags.CaretVisibility);
		}

		// After every move the caret is forced visible and a stop is scheduled, so the next tick
		// halts the timer with the caret shown.
		this.StopBlinking(true);
		_control.Invalidate();
		_control.ResumePainting();
	}

	public void StopBlinking(bool isBlinkState)
	{
		// The timer keeps running here; the flag takes effect on its next tick.
		_isBlinkStopPending = true;
		this.IsBlinkState = isBlinkState;
	}

	#endregion
}
