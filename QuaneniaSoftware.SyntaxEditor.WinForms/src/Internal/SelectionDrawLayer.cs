/*
 * Paints the selection background for the visible lines of an editor view. Draw checks focus,
 * computes the scrolled text area origin and passes the selection ranges to DrawSelection.
 * DrawSelection turns each non-empty range into a SelectionGeometry and fills it with the focused
 * or inactive selection brush. Ranges are visited in collection order, starting at the one found
 * for the top visible line.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {
    internal class SelectionDrawLayer : TextViewDrawLayer {
        private static void DrawSelection(TextViewDrawContext foContext, ITextPositionRangeCollection foPositionRangeCollection, int foBaseOffsetX, int foBaseOffsetY, ITextViewLineCollection foViewLines, bool foFocused) {
            IEditorView controlView;
            controlView = foContext.View as IEditorView;
            if (controlView == null || foViewLines.Count == 0)
                return;
            // A negative search result is complemented to get the insertion index, so drawing
            // starts at the first range at or after the first visible line's start. From there
            // every remaining range is processed, and SelectionGeometry.Create returns null for
            // ones below the view.
            int i = foPositionRangeCollection.BinarySearch(foViewLines[0].StartPosition);
            if (i < 0)
                i = ~i;
            if (i < foPositionRangeCollection.Count) {
                // With more than one range, hasMultiRanges is passed as allowBlankLine so that the
                // rectangles of each range get a 1-pixel gap at their top. Block mode is read from
                // the selection's mode for each range.
                bool hasMultiRanges = foPositionRangeCollection.Count > 1;
                while (i < foPositionRangeCollection.Count) {
                    TextPositionRange range = foPositionRangeCollection[i++];
                    TextPositionRange normalPositionRange = range.NormalizedTextPositionRange;
                    if (!normalPositionRange.IsZeroLength) {
                        bool isBlockMode = controlView.Selection.Mode == SelectionModes.Block;
                        var geometries = SelectionGeometry.Create(controlView, normalPositionRange, isBlockMode, hasMultiRanges);
                        if (geometries != null) {
                            var clipDrawing = foFocused ? foContext.SelectedTextBackground : foContext.InactiveSelectedTextBackground;
                            geometries.Fill(foContext, foBaseOffsetX, foBaseOffsetY, clipDrawing);
                        }
                    }
                }
            }
        }

        public override void Draw(TextViewDrawContext foDrawContext) {
            if (foDrawContext != null) {
                IEditorView view = foDrawContext.View as IEditorView;
                if (view != null) {
                    bool focused = view.ContainsFocus;
                    // Without focus, the selection is drawn only in a multi-line editor, so an
                    // unfocused single-line editor shows none.
                    if (focused || view.SyntaxEditor.IsMultiLine) {
                        ITextViewLineCollection visibleViewLines = view.VisibleViewLines;
                        if (visibleViewLines != null) {
                            int x = foDrawContext.TextAreaBounds.X;
                            int y = foDrawContext.TextAreaBounds.Y;
                            int offsetX = -view.ScrollState.HorizontalAmount;
                            DrawSelection(foDrawContext, view.Selection.Ranges, offsetX + x, y, visibleViewLines, focused);
                        }
                    }
                }
            }
        }
    }
}
