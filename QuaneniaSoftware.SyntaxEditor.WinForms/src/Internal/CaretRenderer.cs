namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
	
	/// <summary>
	/// Provides a mechanism for displaying a text caret.
	/// </summary>
	internal class CaretRenderer
	{
		private readonly SyntaxEditor editor;
		private IEditorView view;
		private TextPosition? position;
		private Color defaultColor;
		private Color primaryColor;
		private Color secondaryColor;
		private int blinkInterval = 500;
		private bool hasCustomColors;
		private bool isLoaded;
		private CaretKind insertKind;
		private int insertWidth = 1;
		private CaretKind overwriteKind = CaretKind.Block;
		private int overwriteWidth = 1;
		private bool isOverwriteModeActive;
		private readonly beI blinkTimer;
		private bool isCaretVisible;
		private bool isBlinkPaused;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="CaretRenderer"/> class.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/> that owns this instance.</param>
		public CaretRenderer(SyntaxEditor editor)
		{
			RuntimeInitializer.Initialize();
			// The editor is required because the blink timer and all caret settings come from it.
			this.editor = editor ?? throw new ArgumentNullException(EncodedStrings.Get(29572));
			
			// Create the blink timer
			this.blinkTimer = editor.HmI().EdY(EncodedStrings.Get(218966), this.OnBlinkTimerTick);
		}
		
		#region Properties
		
		/// <summary>
		/// Values are read lazily on first use and cached until Reset clears the loaded flag.
		/// </summary>
		private void EnsureLoaded()
		{
			if (this.isLoaded)
				return;

			// Preload all colors upfront in case they need to be computed
			this.defaultColor = (this.editor.ActiveView.IsDefaultBackgroundColorLight ? Color.Black : Color.White);
			IHighlightingStyleRegistry highlightingStyleRegistry = this.editor.ActiveView.HighlightingStyleRegistry;
			// Palette identity is compared so fallback colors match a dark or light scheme.
			bool isDarkPaletteActive = highlightingStyleRegistry.CurrentColorPalette == highlightingStyleRegistry.DarkColorPalette;
			// Lookup order is the registered style, then the current palette, then a built-in
			// default.
			Color? primaryForeground = highlightingStyleRegistry[xm.CaretPrimary]?.Foreground ??
				(highlightingStyleRegistry.CurrentColorPalette.GetForeground(EncodedStrings.Get(23030)) ??
				DisplayItemClassificationTypeProvider.jTj(EncodedStrings.Get(23030), isDarkPaletteActive));
			Color? secondaryForeground = highlightingStyleRegistry[xm.CaretSecondary]?.Foreground ??
				(highlightingStyleRegistry.CurrentColorPalette.GetForeground(EncodedStrings.Get(23076)) ??
				DisplayItemClassificationTypeProvider.jTj(EncodedStrings.Get(23076), isDarkPaletteActive));

			// Custom colors are used only when both are found; otherwise the primary and secondary
			// fields keep their earlier values.
			if (primaryForeground.HasValue && secondaryForeground.HasValue)
			{
				this.HasCustomColors = true;
				this.primaryColor = primaryForeground.Value;
				this.secondaryColor = secondaryForeground.Value;
			}
			
			// Load caret properties from the control
			this.blinkInterval = Math.Max(0, this.editor.CaretBlinkInterval);
			this.insertKind = this.editor.CaretInsertKind;
			this.insertWidth = this.editor.CaretInsertWidth;
			this.overwriteKind = this.editor.CaretOverwriteKind;
			this.overwriteWidth = this.editor.CaretOverwriteWidth;
			this.isOverwriteModeActive = this.editor.IsOverwriteModeActive;
			
			this.isLoaded = true;
		}
		
		/// <summary>
		/// Gets the default caret color, which contrasts with the default background.
		/// </summary>
		public Color DefaultColor {
			get {
				this.EnsureLoaded();
				return this.defaultColor;
			}
		}
		
		/// <summary>
		/// Gets the primary caret color.
		/// </summary>
		public Color PrimaryColor {
			get {
				this.EnsureLoaded();
				return this.primaryColor;
			}
		}
		
		/// <summary>
		/// Gets the secondary caret color.
		/// </summary>
		public Color SecondaryColor {
			get {
				this.EnsureLoaded();
				return this.secondaryColor;
			}
		}
		
		/// <summary>
		/// Gets whether both the primary and secondary caret colors were found.
		/// </summary>
		public bool HasCustomColors {
			get { return this.hasCustomColors; }
			private set { this.hasCustomColors = value; }
		}
		
		/// <summary>
		/// Gets whether the caret is overwrite mode.
		/// </summary>
		/// <value><see langword="true"/> if the caret is overwrite mode; otherwise, <see langword="false"/>.</value>
		public bool IsOverwriteModeActive {
			get {
				this.EnsureLoaded();
				return this.isOverwriteModeActive;
			}
		}
		
		/// <summary>
		/// Gets whether the caret is in the visible phase of its blink cycle.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if the caret is in the visible phase of its blink cycle; otherwise, <see langword="false"/>.
		/// </value>
		public bool IsCaretVisible {
			get { return this.isCaretVisible; }
			private set {
				// Unchanged values return early so no redundant paint notification is sent.
				if (this.isCaretVisible == value)
					return;
				this.isCaretVisible = value;
				this.editor.nmv(tri.AfterPaintNotification);
			}
		}
		
		/// <summary>
		/// Gets whether there is an active caret.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if there is an active caret; otherwise, <see langword="false"/>.
		/// </value>
		public bool HasCaret {
			get { return this.position.HasValue; }
		}
		
		#endregion
		
		#region Methods
		
		/// <summary>
		/// Calculates the bounds of the specified position.
		/// </summary>
		/// <param name="line">The <see cref="ITextViewLine"/> the position is on.</param>
		/// <param name="position">The <see cref="TextPosition"/> to get the bounds for.</param>
		/// <returns>The bounds of the specified position.</returns>
		public Rectangle GetCaretBounds(ITextViewLine line, TextPosition position)
		{
			this.EnsureLoaded();

			// Scale is rounded to a whole number, e.g. 1.5 becomes 2, and used as the minimum
			// width.
			int displayScale = (int) Math.Round(this.editor.DpiScaleFactor.Width, MidpointRounding.AwayFromZero);

			TextBounds characterBounds = line.GetCharacterBounds(position);
			
			// Calculate the caret kind and (maximum) width
			CaretKind caretKind = (this.isOverwriteModeActive ? this.overwriteKind : this.insertKind);
			// Width is clamped between the scale and eight times it, e.g. at scale 2 a setting of
			// 20 becomes 16 and 1 becomes 2.
			int caretWidth = Math.Max(displayScale, Math.Min(8 * displayScale, this.isOverwriteModeActive ? this.overwriteWidth : this.insertWidth));
			
			// Only a width of exactly 1, possible only at scale 1, is widened for zoom; at 0.5
			// zoom it becomes 2.
			if (caretWidth == 1)
			{
				// Account for when the zoom level is maxed-out at 25%
				//  it is scaled down too much when rendered and becomes invisible
				double zoomLevel = Math.Max(0.25, line.View.ZoomLevel);
				if (zoomLevel < 1)
					caretWidth = (int) Math.Ceiling(caretWidth / zoomLevel);
			}
			
			// Use the prior character's bounds when the text direction changes at the position
			if (caretKind == CaretKind.Block && position.Character > 0 && position <= line.EndPosition)
			{
				TextBounds priorCharacterBounds = line.GetCharacterBounds(new TextPosition(position.Line, position.Character - 1, false));
				if (priorCharacterBounds.IsYValid && characterBounds.IsRightToLeft != priorCharacterBounds.IsRightToLeft)
					characterBounds = new TextBounds(priorCharacterBounds.Rect, characterBounds.IsRightToLeft);
			}
			
			switch (caretKind)
			{
				case CaretKind.HorizontalUnderline:
					// The underline sits at the bottom of the character box, caretWidth pixels
					// tall.
					return new Rectangle(characterBounds.X, characterBounds.Height - caretWidth, characterBounds.Width, caretWidth);
					
				case CaretKind.Block:
					return new Rectangle(characterBounds.X, 0, characterBounds.Width, characterBounds.Height);
			}
			
			// Vertical carets hug the leading edge: left for left-to-right text, right for
			// right-to-left.
			if (characterBounds.IsLeftToRight)
				return new Rectangle(characterBounds.X, 0, caretWidth, characterBounds.Height);
			else
				return new Rectangle(characterBounds.Right - caretWidth, 0, caretWidth, characterBounds.Height);
		}
		
		/// <summary>
		/// Returns the position of the caret, if the specified view has an active caret; otherwise, <see langword="null"/>.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> to check.</param>
		/// <returns>
		/// The position of the caret, if the specified view has an active caret; otherwise, <see langword="null"/>.
		/// </returns>
		public TextPosition? GetCaretPosition(IEditorView view)
		{
			// Only the view the caret was last set in reports a position; others get null.
			if ((view == null) || (view != this.view))
				return null;
			return this.position;
		}
		
		/// <summary>
		/// Resets the caret state so that it will be loaded from the editor the next time it is needed.
		/// </summary>
		public void Reset()
		{
			this.isLoaded = false;
			// Clearing the loaded flag does not clear custom colors or the custom-colors flag.
			this.defaultColor = new Color();
		}
		
		/// <summary>
		/// Gets whether the caret is currently blinking.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if the caret is currently blinking; otherwise, <see langword="false"/>.
		/// </value>
		public bool IsBlinking {
			get { return (this.isBlinkPaused ? false : this.blinkTimer.IsEnabled); }
		}
		
		/// <summary>
		/// Toggles the caret's blink phase, or stops the timer if blinking is paused.
		/// </summary>
		private void OnBlinkTimerTick()
		{
			// A tick while paused ends the pause and stops the timer instead of toggling
			// visibility.
			if (this.isBlinkPaused)
			{
				this.isBlinkPaused = false;
				this.blinkTimer.Stop();
				return;
			}
			this.IsCaretVisible = !this.IsCaretVisible;
			// With an interval of zero the caret toggles once and the timer is not restarted.
			if (this.blinkInterval > 0)
				this.blinkTimer.Start(this.blinkInterval);
		}
		
		/// <summary>
		/// Restarts the blink cycle if the caret is blinking.
		/// </summary>
		public void RestartBlinking()
		{
			if (this.IsBlinking)
				this.StartBlinking();
		}
		
		/// <summary>
		/// Pauses blinking the caret.
		/// </summary>
		public void PauseBlinking(bool isVisible)
		{
			this.isBlinkPaused = true;
			
			this.IsCaretVisible = isVisible;
		}
		
		/// <summary>
		/// Resumes the caret blinking.
		/// </summary>
		private void ResumeBlinking()
		{
			this.isBlinkPaused = false;
				
			// A zero interval keeps the caret fixed; the timer is stopped instead of started.
			if (this.blinkInterval <= 0)
			{
				this.blinkTimer.Stop();
				return;
			}

			this.blinkTimer.Start(this.blinkInterval);
		}
		
		/// <summary>
		/// Sets the caret's position.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> the caret is displayed in.</param>
		/// <param name="position">The <see cref="TextPosition"/> to set the caret to.</param>
		public void SetCaret(IEditorView view, TextPosition position)
		{
			// Notifications fire only on a real change, but blinking is paused and the editor
			// repainted every call.
			if ((this.view != view) || (this.position != position))
			{
				this.view = view;
				this.position = position;
				this.editor.nmv(tri.CaretPositionChange);
				this.editor.nmv(tri.AfterPaintNotification);
			}
			
			// The caret is held visible after a move; the next timer tick clears the pause and
			// stops the timer.
			this.PauseBlinking(true);

			this.editor.Invalidate();
			
			this.editor.ResumePainting();
		}

		/// <summary>
		/// Hides the caret.
		/// </summary>
		public void HideCaret(bool startBlinking)
		{
			if (this.HasCaret)
			{
				// Hide current caret
				this.view = null;
				this.position = null;
				this.editor.nmv(tri.CaretPositionChange);
			}
			
			this.PauseBlinking(false);
			// Blinking restarts only when requested and the active view has focus.
			if (startBlinking && this.editor.ActiveView.HasFocus)
				this.StartBlinking();
			this.editor.Invalidate();
			
			this.editor.ResumePainting();
		}
		
		/// <summary>
		/// Starts blinking the caret.
		/// </summary>
		public void StartBlinking()
		{
			// Visibility is set first so the cycle always starts in the visible phase.
			this.IsCaretVisible = true;
			this.ResumeBlinking();
		}
		
		#endregion
	}
}
