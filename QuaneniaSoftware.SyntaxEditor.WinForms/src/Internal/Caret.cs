namespace QuaneniaSoftware.Internal
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.Text.Implementation;
    
    /// <summary>
    /// Provides a caret that lets the user know where the next character entered from the keyboard will appear.
    /// </summary>
    internal class Caret
    {
        private Timer blinkTimer;
        private int blinkTimerIntervalCount;
        private Color color;
        private bool colorInitialized;
        private CaretKind insertKind;
        private int insertWidth;
        private CaretKind overwriteKind;
        private int overwriteWidth;
        private TextPosition? position;
        private IEditorView positionViewCache;
        private bool showOverwriteKind;
        private bool showState;
        private bool paused;
        private SyntaxEditor syntaxEditor;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Caret"/> class.
        /// </summary>
        /// <param name="syntaxEditor">The <see cref="SyntaxEditor"/>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="syntaxEditor"/> is <see langword="null"/>.</exception>
        public Caret(SyntaxEditor syntaxEditor) 
        {
            if (syntaxEditor == null) throw new ArgumentNullException("syntaxEditor");
    
            this.blinkTimerIntervalCount = 500;
            this.insertWidth = 1;
            this.overwriteKind = CaretKind.Block;
            this.overwriteWidth = 1;
    
            this.syntaxEditor = syntaxEditor;
    
            this.blinkTimer = syntaxEditor.UIInvalidationManager.CreateTimer("Caret", CaretBlinkCallbackTimerTick);
        }
    
        /// <summary> 
        /// Loads the caret settings from the editor, if they are not loaded yet.
        /// </summary>
        private void BlinkCaret() 
        {
            // Settings are read from the editor only once, on first use, and stay cached until
            // Reset clears the flag. Every public getter calls this first so that it never sees
            // unloaded defaults.
            if (this.colorInitialized) return;
            this.color = (this.syntaxEditor.ActiveView.IsDefaultBackgroundColorLight ? Color.Black : Color.White);
            // A negative blink interval from the editor is treated as 0, which turns blinking off.
            this.blinkTimerIntervalCount = Math.Max(0, this.syntaxEditor.CaretBlinkInterval);
            this.insertKind = this.syntaxEditor.CaretInsertKind;
            this.insertWidth = this.syntaxEditor.CaretInsertWidth;
            this.overwriteKind = this.syntaxEditor.CaretOverwriteKind;
            this.overwriteWidth = this.syntaxEditor.CaretOverwriteWidth;
            this.showOverwriteKind = this.syntaxEditor.IsOverwriteModeActive;
            this.colorInitialized = true;
        }
    
        #region Event Handlers 
        #region CaretBlinkCallbackTimerTick
        private void CaretBlinkCallbackTimerTick() 
        {
            // A pending pause takes effect on this tick. The caret keeps whatever visibility Pause
            // gave it and the timer stops. Later blinking needs Show or ResumeIfNeeded to restart
            // it.
            if (this.paused) 
            {
                this.paused = false;
                this.blinkTimer.Stop(); 
                return;
            }
    
            this.Visible = !this.Visible;
            // The timer is restarted by hand after each toggle, so an interval of 0 or less stops
            // blinking after this toggle.
            if (this.blinkTimerIntervalCount <= 0) return;
            this.blinkTimer.Start(this.blinkTimerIntervalCount); 
        }
        #endregion
        #endregion
    
        /// <summary>
        /// Gets the color of the caret.
        /// </summary>
        /// <returns>The <see cref="Color"/> value.</returns>
        public Color Color 
        {
            get 
            {
                this.BlinkCaret();
                return this.color;
            }
        }
        
        /// <summary>
        /// Returns the bounds of the caret at the specified character position.
        /// </summary>
        /// <param name="currentLine">The current <see cref="ITextViewLine"/>.</param>
        /// <param name="characterPosition">The <see cref="TextPosition"/>.</param>
        /// <returns>The bounds of the caret.</returns>
        public Rectangle GetBounds(ITextViewLine currentLine, TextPosition characterPosition) 
        {
            this.BlinkCaret();
    
            Rectangle result = new Rectangle();
            CaretKind caretKind;
            TextBounds characterBounds;
            TextBounds previousCharacterBounds;
            int caretWidth;
            
            characterBounds = currentLine.GetCharacterBounds(characterPosition);
            caretKind = (this.showOverwriteKind ? this.overwriteKind : this.insertKind);
    
            // Add widths
            caretWidth = Math.Max(1, Math.Min(8, this.showOverwriteKind ? this.overwriteWidth : this.insertWidth));
            
            if (caretWidth == 1) 
            {
                // A one-pixel caret is widened when zoomed out so it stays visible. The zoom is
                // floored at 0.25, so the most it grows is to 4 pixels; at zoom 0.4 it becomes
                // ceil(1 / 0.4) = 3.
                double minimumCuspWidthZoomCutoff = Math.Max(0.25, currentLine.View.ZoomLevel);
                if (minimumCuspWidthZoomCutoff < 1)
                    caretWidth = (int)Math.Ceiling(caretWidth / minimumCuspWidthZoomCutoff);
            }
        
            // At a boundary between left-to-right and right-to-left text, a vertical caret takes
            // the previous character's rectangle. This keeps it next to the text the user just
            // passed over. Character 0 has no previous character, and positions past the line end
            // are skipped.
            if ((caretKind == CaretKind.Vertical) && (characterPosition.Character > 0) && (characterPosition <= currentLine.EndPosition)) 
            {
                previousCharacterBounds = currentLine.GetCharacterBounds(new TextPosition(characterPosition.Line, characterPosition.Character - 1, false));
                if ((previousCharacterBounds.IsYValid) &&
                    (characterBounds.IsRightToLeft != previousCharacterBounds.IsRightToLeft))
                    characterBounds = new TextBounds(previousCharacterBounds.Rect, characterBounds.IsRightToLeft);
            }
    
            switch (caretKind) 
            {
                case CaretKind.HorizontalUnderline:
                    // The underline sits at the bottom of the character cell and is caretWidth
                    // pixels tall.
                    result = new Rectangle(characterBounds.X, characterBounds.Height - caretWidth, characterBounds.Width, caretWidth);
                    break;
                case CaretKind.Block:
                    result = new Rectangle(characterBounds.X, 0, characterBounds.Width, characterBounds.Height);
                    break;
                default:
                    if (characterBounds.IsLeftToRight) 
                    {
                        result = new Rectangle(characterBounds.X, 0, caretWidth, characterBounds.Height);
                    } 
                    else 
                    {
                        // In right-to-left text the bar hugs the character's right edge.
                        result = new Rectangle(characterBounds.Right - caretWidth, 0, caretWidth, characterBounds.Height);
                    }
                    
                    break;
            }
            
            return result;
        }
        
        /// <summary>
        /// Gets the position location of the caret.
        /// </summary>
        /// <param name="view">The view that the positon is in.</param>
        /// <returns>The <see cref="TextPosition"/> value.</returns>
        public TextPosition? GetPosition(IEditorView view) 
        {
            // Ensure request is for the current editor view
            if ((view == null) || (view != this.positionViewCache)) return null;
            
            return this.position;
        }
    
        /// <summary>
        /// Hides the caret.
        /// </summary>
        /// <param name="andRedraw">if set to <see langword="true"/> the caret is shown again when the view has focus.</param>
        public void Hide(bool andRedraw) 
        {
            if (this.HasValue) 
            {
                this.positionViewCache = null;
                this.position = null;
                this.syntaxEditor.SetInvalidateFlags(SyntaxEditorInvalidateFlags.DocumentAll);
            }
            
            // Hiding pauses the caret with it invisible. The caret redraws only if it was asked to
            // and the active view has focus.
            this.Pause(false);
            
            if (andRedraw && this.syntaxEditor.ActiveView.HasFocus) 
                this.Show();
            
            this.syntaxEditor.Invalidate();
            this.syntaxEditor.ResumePainting();
        }
    
        /// <summary>
        /// Resets the caret.
        /// </summary>
        public void Reset() 
        {
            // Clearing the flag forces the next read to reload colour, width, kind and blink
            // settings from the editor.
            this.color = Color.Empty;
            this.colorInitialized = false;
        }
        
        /// <summary>
        /// Shows the caret and restarts its blinking.
        /// </summary>
        public void Show() 
        {
            this.Visible = true;
            this.RenewTimer();
        }
        
        /// <summary>
        /// Sets the position of the caret.
        /// </summary>
        /// <param name="view">The <see cref="IEditorView"/>.</param>
        /// <param name="value">The <see cref="TextPosition"/>.</param>
        public void SetPosition(IEditorView view, TextPosition value) 
        {
            // The editor is invalidated only when the view or the position really changes. Even
            // so, every call pauses the caret so it stays solid while it moves, then invalidates
            // the control and resumes painting.
            if ((this.positionViewCache != view) ||
                (!this.position.HasValue) ||
                (this.position.Value != value))
            {
                this.positionViewCache = view;
                this.position = value;
                this.syntaxEditor.SetInvalidateFlags(SyntaxEditorInvalidateFlags.DocumentAll);
                this.syntaxEditor.SetInvalidateFlags(SyntaxEditorInvalidateFlags.HintLayout);
            }
            
            // Pausing with the caret shown keeps it steady during typing until the next timer tick
            // stops the timer.
            this.Pause(true);
            this.syntaxEditor.Invalidate();
            this.syntaxEditor.ResumePainting();
        }
        
        private void RenewTimer() 
        {
            this.paused = false;
            // A blink interval of 0 or less leaves the caret steady instead of starting a timer
            // with no delay.
            if (this.blinkTimerIntervalCount <= 0)
            {
                this.blinkTimer.Stop();
                return;
            }
            
            this.blinkTimer.Start(this.blinkTimerIntervalCount);
        }
        
        /// <summary>
        /// Gets a value indicating whether the caret is blinking.
        /// </summary>
        public bool IsBlinking 
        {
            get { return !this.paused && this.blinkTimer.IsEnabled; }
        }
    
        /// <summary>
        /// Gets a value indicating whether overwrite mode is active.
        /// </summary>
        public bool IsOverwriteModeActive 
        {
            get 
            {
                this.BlinkCaret();
                return this.showOverwriteKind;
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether the caret is visible.
        /// </summary>
        public bool Visible 
        {
            get { return this.showState; }
            private set 
            {
                // The hint layout is flagged as invalid only when visibility really changes, so
                // repeated sets cause no redraw.
                if (this.showState != value) 
                {
                    this.showState = value;
                    this.syntaxEditor.SetInvalidateFlags(SyntaxEditorInvalidateFlags.HintLayout);
                }
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether the caret has a position.
        /// </summary>
        public bool HasValue 
        {
            get { return this.position.HasValue; }
        }
    
        /// <summary>
        /// Pauses the caret blinking at the next timer tick.
        /// </summary>
        /// <param name="showCaret">if set to <see langword="true"/> the caret is shown.</param>
        public void Pause(bool showCaret) 
        {
            this.paused = true;
            this.Visible = showCaret;
        }
    
        /// <summary>
        /// Shows the caret and restarts its blinking, if it is blinking.
        /// </summary>
        public void ResumeIfNeeded() 
        {
            if (this.IsBlinking) 
                this.Show();
        }
    }
    }
