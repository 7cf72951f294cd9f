/*
 * Draws vertical indentation guides for the visible lines of a text view. On each text area layout
 * it refreshes a per-line cache of indent levels: it drops entries for removed or changed lines
 * and the inferred entries after them, then fills in the missing visible lines in display order.
 * Lines holding only whitespace get a virtual level taken from the nearest indented line above,
 * stored bitwise-complemented so it can be told apart. Drawing reads only that cache. When the
 * guides are turned off, the cache is cleared and nothing is drawn.
 */
using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using Drawing = System.Drawing;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Manages the indentation guides adornment inside a text view.
    /// </summary>
    internal partial class IndentationGuideAdornmentManager : AdornmentManagerBase<ITextView>
    {
        /// <summary>
        /// Adornment removed from the layer on close; it is cleared afterwards so removal happens
        /// once.
        /// </summary>
        private IAdornment _adornment;
        /// <summary>
        /// Indent level per view line: a non-negative value is the line's own indent, and a
        /// negative value is the complement of a virtual indent (virtual 8 is stored as ~8 = -9,
        /// virtual 0 as -1), so every negative entry is virtual.
        /// </summary>
        private Dictionary<ITextViewLine, Int32> _viewLineIndentLevelLookup;

        /// <summary>
        /// Calculates the indentation amount for a line.
        /// </summary>
        /// <param name="viewLine">The <see cref="ITextViewLine"/> to retrieve the indentation amount for.</param>
        /// <param name="bufferReader">A lazily-instantiated <see cref="ITextBufferReader"/>.</param>
        /// <param name="currentSnapshotExBufferReader">A <see cref="ITextBufferReader"/> which may have been previously instantiated.</param>
        /// <returns>The indentation amount for a line.</returns>
        private Int32 CalculateVirtualIndentationAmount(ITextViewLine viewLine, Lazy<ITextBufferReader> bufferReader, ref ITextBufferReader currentSnapshotExBufferReader) {
            // Look back for closest line with indentation
            var indentAmount = 0;
            // Returns 0 when there is no view, no visible lines, or nothing indented can be found
            // above the line.
            var view = this.View;
            if (view != null)  {
                var visibleViewLines = view.VisibleViewLines;
                if (visibleViewLines != null)  {
                    if (visibleViewLines.Count > 0)  {
                        var foundAmount = false;
                        // Gives -1 for a line that is not visible, and 0 for the first visible
                        // line; both skip the backward walk.
                        var viewLineIndex = visibleViewLines.IndexOf(viewLine);
                        ITextViewLine lastViewLine = null;
                        // Layout fills the cache in display order, so an earlier visible line
                        // usually already has an entry; the first one found wins, and complemented
                        // virtual levels carry downward through runs of blank lines.
                        while (viewLineIndex > 0)  {
                            viewLineIndex--;
                            lastViewLine = visibleViewLines[viewLineIndex];
                            if (lastViewLine == null)
                                continue;
                            
                            Int32 indentLevel;
                            if (!_viewLineIndentLevelLookup.TryGetValue(lastViewLine, out indentLevel))
                                continue;
                            
                            if (indentLevel < 0)
                                indentLevel = ~indentLevel;
                            
                            foundAmount = true;
                            indentAmount = Math.Max(indentAmount, indentLevel);
                            break;
                        }

                        // Look back the total number of lines up to this point
                        if (!foundAmount)  {
                            // None of the visible lines above helped, so the search continues
                            // off-screen from the line just before the first visible one.
                            lastViewLine = visibleViewLines[0];
                            if (lastViewLine != null)  {
                                var linesChecked = 0;
                                lastViewLine = lastViewLine.PreviousLine;
                                while (lastViewLine != null)  {
                                    // A line has real content when its leading whitespace is
                                    // shorter than its character count.
                                    if (((InternalTextViewLine)lastViewLine).GetLeadingWhitespaceCount(bufferReader, ref currentSnapshotExBufferReader) < lastViewLine.CharacterCount)  {
                                        foundAmount = true;
                                        indentAmount = Math.Max(indentAmount, lastViewLine.IndentAmount);
                                        break;
                                    }

                                    if (lastViewLine.IsFirstLine)
                                        break;
                                    
                                    // Limits the off-screen walk: the counter is tested before the
                                    // increment, so at most 27 preceding lines are examined.
                                    if (linesChecked++ > 25)
                                        break;
                                    
                                    lastViewLine = lastViewLine.PreviousLine;
                                }
                            }
                        }

                        // lastViewLine is now the last off-screen line examined; if there were
                        // none, it is null and this fallback is skipped.
                        if ((!foundAmount) && (lastViewLine != null))  {
                            var pureWhitespaceCount = 0;
                            // Scans raw snapshot characters backward from that line's start,
                            // across line boundaries, to find the nearest text.
                            var reader = lastViewLine.SnapshotRange.Snapshot.GetReader(lastViewLine.StartOffset);
                            while (!reader.IsAtSnapshotStart)  {
                                var currChar = reader.ReadCharacterReverse();
                                // Only tab, newline and space count as whitespace here; after
                                // about 10,000 of them, the scan stops and uses the current line's
                                // indent anyway.
                                if ((currChar == '\t') || (currChar == '\n') || (currChar == ' '))  {
                                    if (pureWhitespaceCount++ <= 10000)
                                        continue;
                                }
                                
                                // Uses the indent of the snapshot line on which the reader
                                // stopped, which is the line holding the first non-whitespace
                                // character found.
                                indentAmount = Math.Max(indentAmount, reader.SnapshotLine.IndentAmount);
                                break;
                            }
                        }
                    }
                }
            }
            
            return indentAmount;
        }
        
        /// <summary>
        /// Draws the indentation guides of the visible view lines.
        /// </summary>
        /// <param name="context">The <see cref="TextViewDrawContext"/> to use for drawing.</param>
        /// <param name="adornment">The <see cref="IAdornment"/> to draw.</param>
        private void DrawAdornment(TextViewDrawContext context, IAdornment adornment) {
            var view = this.View;
            if (IsActive)  {
                if (view.VisibleViewLines != null)  {
                    var bounds = context.TextAreaBounds;
                    var tabSize = view.SyntaxEditor.Document.TabSize;
                    var spaceWidth = view.DefaultSpaceWidth;

                    foreach (ITextViewLine viewLine in view.VisibleViewLines)  {
                        Int32 indentLevel;
                        if (!_viewLineIndentLevelLookup.TryGetValue(viewLine, out indentLevel))
                            continue;

                        // Decodes a virtual level so blank lines draw the same guides as the code
                        // around them.
                        if (indentLevel < 0)
                            indentLevel = ~indentLevel;

                        // A level below one tab stop has no guide column to draw.
                        if (indentLevel < tabSize)
                            continue;

                        // A guide at the text itself is only drawn on lines that hold nothing but whitespace
                        var guideCount = indentLevel / tabSize - ((indentLevel % tabSize != 0) ? 0 : 1);
                        if ((indentLevel % tabSize == 0) && viewLine.IsPureWhitespace)
                            guideCount++;

                        for (var guideIndex = 1; guideIndex <= guideCount; guideIndex++)  {
                            // Guide columns are spaced one tab width apart, measured from the text
                            // start and shifted left by the horizontal scroll.
                            var x = viewLine.TextBounds.X + guideIndex * spaceWidth * tabSize - view.ScrollState.HorizontalAmount;
                            var indentationGuideRect = RectangleHelper.Adjust(new Drawing.Rectangle(bounds.X + x, bounds.Y + viewLine.Bounds.Y, 1, viewLine.Bounds.Height));
                            context.FillRectangle(indentationGuideRect, context.IndentationGuidesBackground);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Calculates indentation levels of lines.
        /// </summary>
        /// <param name="e">An <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextViewTextAreaLayoutEventArgs"/> that describes the event.</param>
        private void View_TextAreaLayout(Object sender, TextViewTextAreaLayoutEventArgs e) {
            // Re-evaluated on each layout, so changes to the visibility setting take effect here.
            this.UpdateIsActive();
            
            if (IsActive)  {
                var tabSize = View.SyntaxEditor.Document.TabSize;
                // Remove lines that are no longer visible
                if (_viewLineIndentLevelLookup.Count > 0)  {
                    // Starts at the largest possible position so the first TextPosition.First call
                    // replaces it with a real start position.
                    var firstViewLinePosition = new QuaneniaSoftware.Text.TextPosition(Int32.MaxValue, Int32.MaxValue, false);
                    foreach (var viewLine in e.RemovedViewLines)  {
                        firstViewLinePosition = QuaneniaSoftware.Text.TextPosition.First(firstViewLinePosition, viewLine.StartPosition);
                        _viewLineIndentLevelLookup.Remove(viewLine);
                    }
                    
                    // Updated lines lose their cached level so it is recomputed below, and they
                    // also count toward the earliest changed position.
                    foreach (var viewLine in e.AddedOrUpdatedViewLines)  {
                        firstViewLinePosition = QuaneniaSoftware.Text.TextPosition.First(firstViewLinePosition, viewLine.StartPosition);
                        _viewLineIndentLevelLookup.Remove(viewLine);
                    }
                    
                    // Remove virtual indent level information from lines that are after the first changed view line
                    if (_viewLineIndentLevelLookup.Count > 0)  {
                        foreach (ITextViewLine viewLine in e.View.VisibleViewLines)  {
                            Int32 indentLevel;
                            // Only virtual entries are dropped, because they were inferred from
                            // lines above that may have changed; real levels of lines that did not
                            // change stay valid.
                            if ((viewLine.StartPosition > firstViewLinePosition) && _viewLineIndentLevelLookup.TryGetValue(viewLine, out indentLevel) && (indentLevel < 0))
                                _viewLineIndentLevelLookup.Remove(viewLine);
                        }
                    }
                }

                // Ensure all visible lines have an entry in the dictionary
                var bufferReader = new Lazy<ITextBufferReader>(CreateBufferReader);
                // Shared by ref across every call in this pass so a reader set up once can be
                // reused.
                ITextBufferReader currentSnapshotExBufferReader = null;
                foreach (var viewLine in e.View.VisibleViewLines)  {
                    if (!_viewLineIndentLevelLookup.ContainsKey(viewLine))  {
                        // A line whose leading whitespace covers its whole length is blank and
                        // gets a complemented virtual level.
                        if (((InternalTextViewLine)viewLine).GetLeadingWhitespaceCount(bufferReader, ref currentSnapshotExBufferReader) >= viewLine.CharacterCount)
                            _viewLineIndentLevelLookup[viewLine] = ~this.CalculateVirtualIndentationAmount(viewLine, bufferReader, ref currentSnapshotExBufferReader);
                        else if (!_viewLineIndentLevelLookup.ContainsKey(viewLine))
                            _viewLineIndentLevelLookup[viewLine] = viewLine.IndentAmount;
                    }
                }
            } else {
                // Clears the cache so stale levels are not used when the guides are shown again.
                if (_viewLineIndentLevelLookup.Count > 0)
                    _viewLineIndentLevelLookup.Clear();
            }
        }

        /// <summary>
        /// Updates whether the manager is active.
        /// </summary>
        private void UpdateIsActive() {
            // Hide indentation guides when printing if it is disabled
            var printerView = this.View as IPrinterView;
            // Printer views follow the print settings, and all other views follow the editor's own
            // setting.
            this.IsActive = printerView != null ? printerView.SyntaxEditor.PrintSettings.AreIndentationGuidesVisible : View.SyntaxEditor.AreIndentationGuidesVisible;
        }

        /// <summary>
        /// Creates an <see cref="IndentationGuideAdornmentManager"/> for a specific <see cref="ITextView"/>.
        /// </summary>
        /// <param name="view">The <see cref="ITextView"/> to create a <see cref="IndentationGuideAdornmentManager"/> for.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.IndentationGuideAdornmentManager")]
        public static void Initialize(ITextView view)
        {
            new IndentationGuideAdornmentManager(view);
        }

        /// <summary>
        /// Called when the adornment manager is closed.
        /// </summary>
        protected override void OnClosed() {
            // Unsubscribes first so no layout event refills the cache while the manager shuts
            // down.
            View.TextAreaLayout -= View_TextAreaLayout;
            if (_adornment != null)
            {
                AdornmentLayer.RemoveAdornment(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.AdornmentChangeReason.ManagerClosed, _adornment);
                _adornment = null;
            }

            base.OnClosed();
        }
        
        /// <summary>
        /// Called after <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation.AdornmentManagerBase`1.IsActive" /> has changed. 
        /// </summary>
        protected override void OnIsActiveChanged() {
            // Forces a redraw so the guides appear or vanish at once after activity changes.
            View.InvalidateRender();
        }

        /// <summary>
        /// Creates a text buffer reader.
        /// </summary>
        private ITextBufferReader CreateBufferReader() {
            // A reader over the current snapshot from offset 0, created only through the Lazy in
            // View_TextAreaLayout.
            return View.CurrentSnapshot.GetReader(0).BufferReader;
        }
    }
}
