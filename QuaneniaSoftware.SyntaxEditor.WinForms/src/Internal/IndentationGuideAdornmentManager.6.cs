/*
 * Draws vertical indentation guides at tab-stop columns across the visible lines of a text view.
 * On each text-area layout, OnViewTextAreaLayout refreshes a per-line indentation cache. Lines
 * with text store their own indent amount, while blank lines store a complement-encoded value that
 * DetectIndentationForBlankLine works out from the lines above. DrawAdornment reads only that
 * cache and paints one-pixel guides for each visible line. The cache is emptied while guides are
 * switched off, and OnIsActiveChanged forces a repaint so the change shows at once.
 */
namespace QuaneniaSoftware.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

    internal partial class IndentationGuideAdornmentManager : AdornmentManagerBase<ITextView>
    {
        /// <summary>
        /// Adornment owned by this manager; OnClosed takes it off the adornment layer and sets it
        /// back to null.
        /// </summary>
        private IAdornment mAdornment;
        /// <summary>
        /// Indentation per view line. Non-negative values are a text line's own IndentAmount.
        /// Negative values are the bitwise complement of a blank line's detected indentation, so 8
        /// is stored as -9 and 0 as -1, which keeps a detected zero distinct from a real one.
        /// </summary>
        private Dictionary<ITextViewLine, int> mDetectedLineDictionary;

        /// <summary>
        /// Returns the indentation a blank line should show, trying three sources in turn. First is
        /// the nearest earlier visible line already cached. Next is a line with text, searched
        /// among at most 27 lines above the first visible line. Last is the line holding the
        /// nearest non-whitespace character before where that walk stopped. Returns 0 when there is
        /// no view or no visible lines.
        /// </summary>
        private int DetectIndentationForBlankLine(ITextViewLine viewLine, Lazy<ITextBufferReader> textBufferReader, ref ITextBufferReader reusableBufferReader)
        {
            //Detect display indentation of empty line based on preceding line's whitespace (fallback to preceding lines if needed)
            int result = 0;
            if (this.View != null)
            {
                ITextViewLineCollection viewLines = this.View.VisibleViewLines;
                if ((viewLines != null) && (viewLines.Count > 0))
                {
                    /**** First pass - Trust preceding lines if cached ****/

                    //Iterate backwards for our first pass
                    int lineIndex = viewLines.IndexOf(viewLine);
                    // Serves as a found flag shared by all three passes; once set, the later
                    // passes are skipped.
                    bool firstPass = false;
                    ITextViewLine lastLine = null;
                    // The layout handler fills the cache in VisibleViewLines order, so earlier
                    // visible lines normally already have entries and this loop usually stops at
                    // the line just above; it does not run when viewLine is at index 0.
                    while (lineIndex > 0)
                    {
                        --lineIndex;

                        //Get line and its cached detected indentation
                        ITextViewLine currentViewLine = viewLines[lineIndex];
                        lastLine = currentViewLine;
                        int cachedIndentAmount;
                        if ((currentViewLine != null) && (mDetectedLineDictionary.TryGetValue(currentViewLine, out cachedIndentAmount)))
                        {
                            //Use negative cached value if set
                            if (cachedIndentAmount < 0)
                            {
                                // A cached blank-line value is decoded back to its indentation,
                                // e.g. -9 becomes 8.
                                cachedIndentAmount = ~cachedIndentAmount;
                            }

                            //Will trust preceding line's detected indentation
                            firstPass = true;
                            // result is still 0 at this point, so Math.Max simply takes the cached
                            // amount.
                            result = Math.Max(result, cachedIndentAmount);
                            break;
                        }
                    }

                    /**** Second Pass - Walk backwards on preceding pure-whitespace lines to verify indentation ****/

                    if (!firstPass)
                    {
                        // Getting here means no earlier visible line had a cache entry, so the
                        // walk begins with the line above the first visible one.
                        lastLine = viewLines[0];
                        if (lastLine != null)
                        {
                            int lineCount = 0;
                            lastLine = lastLine.PreviousLine;
                            while (lastLine != null)
                            {
                                // A qAu result below CharacterCount marks a line with text, whose
                                // own IndentAmount is then used; the caller's lazy reader and ref
                                // reader are passed straight through.
                                if (((oQ6)lastLine).qAu(textBufferReader, ref reusableBufferReader) < lastLine.CharacterCount)
                                {
                                    //If this line is NOT a pure-whitespace line, we can use its indentation
                                    firstPass = true;
                                    result = Math.Max(result, lastLine.IndentAmount);
                                    break;
                                }

                                //Move to previous line (IMPORTANT after break statement)
                                if (lastLine.IsFirstLine)
                                {
                                    // Stopping at the first line of the document leaves lastLine
                                    // on it for the third pass.
                                    break;
                                }
                                else if (lineCount++ > 25)
                                {
                                    // lineCount is compared before it is incremented, so the walk
                                    // gives up on the 27th consecutive blank line, leaving
                                    // lastLine there for the third pass.
                                    break;
                                }

                                lastLine = lastLine.PreviousLine;
                            }
                        }
                    }

                    /**** Third pass - Look for non-whitespace before its start for clues on whether to use its indentation ****/

                    if (!firstPass)
                    {
                        if (lastLine != null)
                        {
                            //Check for non-whitespace near line start
                            int checkLimit = 0;
                            // The reader starts at lastLine's start and moves backwards, so only
                            // text before that line is examined.
                            ITextSnapshotReader snapshotReader = lastLine.SnapshotRange.Snapshot.GetReader(lastLine.StartOffset);
                            while (!snapshotReader.IsAtSnapshotStart)
                            {
                                char ch = snapshotReader.ReadCharacterReverse();
                                // Tab, line feed and space are skipped; any other character ends
                                // the scan. After 10,001 skipped characters, the limit ends it
                                // too.
                                if (((ch == '\t') || (ch == '\n') || (ch == ' ')) && (checkLimit++ <= 10000))
                                {
                                    continue;
                                }

                                //If any other character or limit is reached, use detected indentation
                                result = Math.Max(result, snapshotReader.SnapshotLine.IndentAmount);
                                // The indentation comes from the line the reader sits on after
                                // stepping back, i.e. the line holding the character that stopped
                                // the scan; reaching the snapshot start instead leaves result at
                                // 0.
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Paints guides for every visible line in one pass, taking indentation only from the
        /// cache; a line with no cache entry gets no guides.
        /// </summary>
        private void DrawAdornment(TextViewDrawContext drawContext, IAdornment adornment)
        {
            ITextView view = this.View;
            // Check active and visible lines
            if (!(this.IsActive && view.VisibleViewLines != null))
            {
                return;
            }

            // Calculate area rectangle
            Rectangle area = drawContext.TextAreaBounds;

            // Iterate over each line to draw a line over each tab stop
            int tabSize = view.SyntaxEditor.Document.TabSize;
            int spaceWidth = view.DefaultSpaceWidth;
            foreach (ITextViewLine viewLine in view.VisibleViewLines)
            {
                int currentDetectedIndentAmount;
                if (mDetectedLineDictionary.TryGetValue(viewLine, out currentDetectedIndentAmount))
                {
                    //Use negative count of blank detected indentation
                    if (currentDetectedIndentAmount < 0)
                    {
                        currentDetectedIndentAmount = ~currentDetectedIndentAmount;
                    }

                    // Indentation smaller than one tab stop draws nothing.
                    if(currentDetectedIndentAmount >= tabSize)
                    {
                        int indentAmount = currentDetectedIndentAmount / tabSize;
                        int adjustment = ((currentDetectedIndentAmount % tabSize) == 0 ? 1 : 0);
                        // A guide is drawn at each whole tab stop strictly inside the indentation.
                        // With tabSize 4, an indentation of 8 gives 2 stops minus 1 for the exact
                        // fit, so one guide at column 4; an indentation of 10 gives guides at 4
                        // and 8.
                        int numLines = indentAmount - adjustment;
                        // A pure-whitespace line whose indentation lands exactly on a tab stop
                        // also gets the guide at its own column, so a blank line at 8 shows guides
                        // at 4 and 8.
                        if (((currentDetectedIndentAmount % tabSize) == 0) && viewLine.IsPureWhitespace)
                        {
                            ++numLines;
                        }

                        // Iterate over the desired number of tab stops to draw
                        for (int i = 1; i <= numLines; i++)
                        {
                            // Columns become pixels through the default space width, with stop i
                            // lying i*tabSize spaces right of the line's text edge, less the
                            // horizontal scroll. For example, spaceWidth 7, tabSize 4, i 2,
                            // TextBounds.X 5 and scroll 0 give 61.
                            int xPos = viewLine.TextBounds.X + i * spaceWidth * tabSize - view.ScrollState.HorizontalAmount;

                            // Each guide is one pixel wide, spans the line's full height, and is
                            // then passed through GetScaledBounds.
                            Rectangle lineRectangle = new Rectangle(area.X + xPos, area.Y + viewLine.Bounds.Y, 1, viewLine.Bounds.Height).GetScaledBounds();
                            drawContext.FillRectangle(lineRectangle, drawContext.IndentationGuidesBackground);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on each text-area layout. It first drops cache entries the layout made stale, then
        /// fills in entries for visible lines that are not yet cached. Removed and re-laid-out
        /// lines lose their entries outright. Blank-line entries below the earliest such line are
        /// dropped as well, because they were derived from lines above them.
        /// </summary>
        private void OnViewTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
        {
            UpdateIsActive();
            // While inactive, the cache is cleared instead, so switching guides back on recomputes
            // every visible line at the next layout.
            if (this.IsActive)
            {
                int tabSize = this.View.SyntaxEditor.Document.TabSize;

                //Remove cache values from removed lines
                Lazy<ITextBufferReader> textBufferReader;
                ITextBufferReader reusableBufferReader;
                if (mDetectedLineDictionary.Count > 0)
                {
                    // Starts at the largest possible position so TextPosition.First narrows it to
                    // the earliest start among removed and updated lines; if both collections are
                    // empty, it stays at the maximum and no blank-line entry is dropped.
                    TextPosition startViewLinePosition = new TextPosition(int.MaxValue, int.MaxValue, false);
                    foreach (ITextViewLine viewLine in e.RemovedViewLines)
                    {
                        startViewLinePosition = TextPosition.First(startViewLinePosition, viewLine.StartPosition);
                        mDetectedLineDictionary.Remove(viewLine);
                    }

                    //Remove cache values from changed lines
                    foreach (ITextViewLine viewLine in e.AddedOrUpdatedViewLines)
                    {
                        startViewLinePosition = TextPosition.First(startViewLinePosition, viewLine.StartPosition);
                        mDetectedLineDictionary.Remove(viewLine);
                    }

                    //Remove blank line values onward from those two points
                    if (mDetectedLineDictionary.Count > 0)
                    {
                        foreach (oQ6 viewLine in e.View.VisibleViewLines)
                        {
                            int resultIndentAmount;
                            // Only negative (blank-line) entries are removed here, since a text
                            // line's IndentAmount does not depend on other lines.
                            if ((viewLine.StartPosition > startViewLinePosition) && mDetectedLineDictionary.TryGetValue(viewLine, out resultIndentAmount) && (resultIndentAmount < 0))
                            {
                                mDetectedLineDictionary.Remove(viewLine);
                            }
                        }
                    }
                }

                //Start for any unknown lines
                textBufferReader = new Lazy<ITextBufferReader>(() => this.View.CurrentSnapshot.GetReader(0).BufferReader);
                // The lazily built textBufferReader above and this initially empty
                // reusableBufferReader are shared by ref across every qAu and
                // DetectIndentationForBlankLine call in the loop below.
                reusableBufferReader = null;
                // Going in VisibleViewLines order means that when a blank line is detected, the
                // visible lines above it already have entries for the first pass of
                // DetectIndentationForBlankLine.
                foreach (oQ6 viewLine in e.View.VisibleViewLines)
                {
                    if (!mDetectedLineDictionary.ContainsKey(viewLine))
                    {
                        // A line whose qAu result reaches its CharacterCount counts as blank and
                        // is stored as the complement of its detected indentation, so even a
                        // detected zero is stored as -1; every other line stores its own
                        // IndentAmount.
                        if (viewLine.qAu(textBufferReader, ref reusableBufferReader) >= viewLine.CharacterCount)
                        {
                            //Check preceding lines for detection
                            mDetectedLineDictionary[viewLine] = ~this.DetectIndentationForBlankLine(viewLine, textBufferReader, ref reusableBufferReader);
                        }
                        else if (!mDetectedLineDictionary.ContainsKey(viewLine))
                        {
                            //Add standard value if none exists yet
                            mDetectedLineDictionary[viewLine] = viewLine.IndentAmount;
                        }
                    }
                }
            }
            else if (mDetectedLineDictionary.Count > 0)
            {
                //Remove detected indentation values if unneeded
                mDetectedLineDictionary.Clear();
            }
        }

        private void UpdateIsActive()
        {
            var printerView = this.View as IPrinterView;
            // A printer view follows its print settings, and any other view follows the editor's
            // own setting.
            this.IsActive = (printerView != null ? printerView.SyntaxEditor.PrintSettings.AreIndentationGuidesVisible : this.View.SyntaxEditor.AreIndentationGuidesVisible);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.IndentationGuideAdornmentManager")]
        public static void Arm(ITextView textView)
        {
            // The new instance is not kept here; the suppression attribute silences the analyzer
            // rule about a discarded result.
            new IndentationGuideAdornmentManager(textView);
        }

        protected override void OnClosed()
        {
            // The layout handler is unhooked first, so no further layout updates touch the cache
            // while the manager closes.
            this.View.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(this.OnViewTextAreaLayout);
            if (mAdornment != null)
            {
                AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, mAdornment);
                mAdornment = null;
            }

            base.OnClosed();
        }

        protected override void OnIsActiveChanged()
        {
            // A full repaint makes guides appear or disappear as soon as the setting changes; the
            // cache itself is refreshed on the next layout.
            this.View.InvalidateRender();
        }
    }

}
