/*
 * Draws one caret rectangle for each selection range end that falls on a visible view line,
 * reusing a list of adornments kept in the adornment layer. UpdateAdornments chooses the ranges (a
 * single position when Xwd returns one, otherwise the selection ranges), resets primaryIndex, and
 * calls PositionAdornments. PositionAdornments walks the ranges and the view lines in step,
 * creating or moving adornments in order, then drops surplus ones and restyles the rest through
 * UpdateColors. The AreCaretsVisible setter, driven by UpdateVisibility, re-applies opacities.
 * Layout events rerun UpdateAdornments, and OnClosed unsubscribes and removes every adornment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;

namespace QuaneniaSoftware.Internal {
internal partial class CaretAdornmentManager : AdornmentManagerBase<IEditorView> {
    /// <summary>
    /// Created on first use; entry i is the i-th caret placed in the latest positioning pass, and
    /// entries past that count are removed.
    /// </summary>
    private List<IAdornment> adornments;
    private bool areCaretsVisible;
    /// <summary>
    /// Index into adornments of the caret for the primary range, or -1 when UpdateAdornments reset
    /// it and the primary range was not on a visible line.
    /// </summary>
    private int primaryIndex;

    /// <summary>
    /// Callers pass a count that grows by one per call, so at most one adornment is appended per
    /// call, and Math.Min keeps the read in range. New elements start at (0, 0) with the NwW color
    /// and the current opacity until PositionAdornments moves them.
    /// </summary>
    private IAdornment GetOrCreateAdornment(Xrn settings, int index) {
        if (adornments == null) {
            adornments = new List<IAdornment>();
        }
        if (index >= adornments.Count) {
            UIElement element = CreateCaretElement(View, settings.NwW(), GetOpacity(settings));
            IAdornment adornment = AdornmentLayer.AddAdornment(AdornmentChangeReason.Other, element, new Point(0, 0), this, null);
            adornments.Add(adornment);
        }
        return adornments[Math.Min(adornments.Count - 1, index)];
    }
    /// <summary>
    /// Base opacity shared by all carets: 0 hides them, overwrite mode gives 0.3, and 1.0
    /// otherwise; UpdateOpacities may scale it down further.
    /// </summary>
    private double GetOpacity(Xrn settings) {
        if (!AreCaretsVisible) {
            return 0.0;
        }
        if (settings.IsOverwriteModeActive) {
            return 0.3;
        }
        return 1.0;
    }
    private void OnTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e) {
        UpdateAdornments();
    }
    private void RemoveAdornments(int startIndex) {
        if (adornments == null || startIndex >= adornments.Count) {
            return;
        }
        // Takes each surplus adornment out of the layer before trimming the list, so the list and
        // the layer stay matched.
        for (int index = adornments.Count - 1; index >= startIndex; index--) {
            AdornmentLayer.RemoveAdornment(AdornmentChangeReason.Other, adornments[index]);
        }
        adornments.RemoveRange(startIndex, adornments.Count - startIndex);
    }
    private void UpdateOpacities(Xrn settings) {
        if (adornments == null || adornments.Count <= 0) {
            return;
        }
        double opacity = GetOpacity(settings);
        for (int index = adornments.Count - 1; index >= 0; index--) {
            CaretElement element = adornments[index].VisualElement as CaretElement;
            if (element == null) {
                continue;
            }
            // When NwV() is false, carets other than the primary are dimmed to 0.4 of the base.
            // For example, a base of 0.3 gives 0.3 for the primary and 0.12 for the others; with
            // primaryIndex at -1 every caret gets 0.12.
            if (settings.NwV()) {
                element.CaretOpacity = opacity;
            } else {
                element.CaretOpacity = ((index == primaryIndex) ? 1.0 : 0.4) * opacity;
            }
        }
    }
    /// <summary>
    /// Relies on ranges being sorted, since it starts from a binary search and then only moves
    /// forward; count is the number of carets placed so far.
    /// </summary>
    private void PositionAdornments(ITextPositionRangeCollection ranges, ITextViewLineCollection viewLines) {
        int count = 0;
        if (viewLines.Count > 0) {
            // A negative result is complemented with ~ into the insertion index, following the
            // usual binary-search convention, so the walk starts at the first range not before the
            // first visible line.
            int rangeIndex = ranges.BinarySearch(viewLines[0].StartPosition);
            if (rangeIndex < 0) {
                rangeIndex = ~rangeIndex;
            }
            if (rangeIndex < ranges.Count) {
                // Each caret marks the end position of its range.
                TextPosition position = ranges[rangeIndex].EndPosition;
                Xrn settings = View.SyntaxEditor.Lmb();
                foreach (ITextViewLine viewLine in viewLines) {
                    TextPosition startPosition = viewLine.StartPosition;
                    TextPosition maxPosition = viewLine.MaxPosition;
                    // Consumes ranges while their end lies on this line. A position past
                    // maxPosition is kept for the next line, and one before startPosition is
                    // skipped.
                    while (rangeIndex < ranges.Count) {
                        if (position >= startPosition && position <= maxPosition) {
                            // A far-affinity position exactly at the end of a soft-wrapped line
                            // belongs to the next view line, so the loop leaves rangeIndex as it
                            // is and the same position is tested against the next line.
                            if (position.HasFarAffinity && position == maxPosition && !viewLine.HasHardLineBreak && !viewLine.IsLastLine) {
                                break;
                            }
                            Rectangle bounds = settings.Bw0(viewLine, position);
                            if (rangeIndex == ranges.PrimaryIndex) {
                                primaryIndex = count;
                            }
                            IAdornment adornment = GetOrCreateAdornment(settings, count++);
                            Rectangle textBounds = viewLine.TextBounds;
                            // Bw0 bounds are relative to the line vertically, so the line's text
                            // top is added to Y.
                            adornment.Location = new Point(bounds.X, textBounds.Y + bounds.Y);
                            CaretElement element = adornment.VisualElement as CaretElement;
                            if (element != null) {
                                element.CaretWidth = bounds.Width;
                                element.CaretHeight = bounds.Height;
                            }
                        }
                        if (position > maxPosition) {
                            break;
                        }
                        if (++rangeIndex >= ranges.Count) {
                            break;
                        }
                        position = ranges[rangeIndex].EndPosition;
                    }
                    if (rangeIndex >= ranges.Count) {
                        break;
                    }
                }
            }
        }
        // If no lines were visible, count is 0 and every adornment is removed. UpdateColors then
        // also re-applies opacities with the new primaryIndex.
        RemoveAdornments(count);
        UpdateColors();
    }
    public static CaretAdornmentManager Create(IEditorView view) {
        CaretAdornmentManager result = new CaretAdornmentManager(view);
        return result;
    }
    public bool AreCaretsVisible {
        get {
            return areCaretsVisible;
        }
        // Acts only on a real change and then restyles the existing elements; it creates and moves
        // no adornment.
        private set {
            if (areCaretsVisible == value) {
                return;
            }
            areCaretsVisible = value;
            UpdateOpacities(View.SyntaxEditor.Lmb());
        }
    }
    protected override void OnClosed() {
        View.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(OnTextAreaLayout);
        RemoveAdornments(0);
        base.OnClosed();
    }
    public void UpdateColors() {
        if (adornments == null || adornments.Count <= 0) {
            return;
        }
        Xrn settings = View.SyntaxEditor.Lmb();
        UpdateOpacities(settings);
        Color color = settings.NwW();
        // Distinct primary and secondary colors apply only when more than one caret is shown and
        // NwV() is true; a single caret always gets NwW().
        bool hasMultiple = adornments.Count > 1;
        for (int index = adornments.Count - 1; index >= 0; index--) {
            CaretElement element = adornments[index].VisualElement as CaretElement;
            if (element == null) {
                continue;
            }
            Color caretColor = (hasMultiple && settings.NwV()) ? ((index == primaryIndex) ? settings.iwe() : settings.lwI()) : color;
            if (element.CaretColor != caretColor) {
                element.CaretColor = caretColor;
            }
        }
    }
    public void UpdateAdornments() {
        IEditorView view = View;
        if (view == null) {
            return;
        }
        ITextViewLineCollection visibleViewLines = view.VisibleViewLines;
        if (visibleViewLines == null) {
            return;
        }
        // When Xwd yields a position, a one-range collection at it with primary index 0 replaces
        // the selection. primaryIndex is reset so that an old value does not survive when the
        // primary caret is not visible.
        TextPosition? position = view.SyntaxEditor.Lmb().Xwd(view);
        ITextPositionRangeCollection ranges;
        if (position.HasValue) {
            ranges = TextPositionRange.CreateCollection(new TextPositionRange[] { new TextPositionRange(position.Value) }, 0);
        } else {
            ranges = view.Selection.Ranges;
        }
        primaryIndex = -1;
        PositionAdornments(ranges, visibleViewLines);
    }
    public void UpdateVisibility() {
        IEditorView view = View;
        Xrn settings = view.SyntaxEditor.Lmb();
        // Carets are visible only when I1T() holds; then y18() chooses whether visibility follows
        // Xwd returning a position or the view being active.
        AreCaretsVisible = settings.I1T() && (settings.y18() ? settings.Xwd(view).HasValue : view.IsActive);
    }
    private static UIElement CreateCaretElement(IEditorView view, Color color, double opacity) {
        CaretElement element = new CaretElement();
        element.CaretColor = color;
        element.CaretOpacity = opacity;
        element.EditorView = view;
        return element;
    }

    /// <summary>
    /// Rectangle sized by CaretWidth and CaretHeight that never reports a hit. Size changes
    /// invalidate measure and opacity changes invalidate rendering, but color changes invalidate
    /// nothing.
    /// </summary>
    private class CaretElement : UIElement {
        private int caretHeight;
        private double caretOpacity;
        private int caretWidth;
        private Color caretColor;
        private IEditorView editorView;

        public override bool ContainsLocation(Point location) {
            return false;
        }
        public Color CaretColor {
            get {
                return caretColor;
            }
            set {
                caretColor = value;
            }
        }
        public int CaretHeight {
            get {
                return caretHeight;
            }
            set {
                if (caretHeight != value) {
                    caretHeight = value;
                    InvalidateMeasure();
                }
            }
        }
        protected override Size MeasureOverride(Graphics graphics, Size availableSize) {
            return new Size(CaretWidth, CaretHeight);
        }
        /// <summary>
        /// Zero opacity draws nothing. A positive opacity with UseInvertedCaret queues an inversion
        /// of Bounds instead of a fill. Otherwise the fill's alpha is the opacity clamped to [0, 1]
        /// times 255, so 0.4 gives 102, and a negative opacity is filled with alpha 0.
        /// </summary>
        protected override void OnRender(PaintEventArgs e) {
            if (caretOpacity == 0.0) {
                return;
            }
            if (caretOpacity > 0.0) {
                IEditorView view = EditorView;
                var syntaxEditor = (view != null) ? view.SyntaxEditor : null;
                bool useInvertedCaret = syntaxEditor != null && syntaxEditor.UseInvertedCaret;
                if (useInvertedCaret) {
                    AddPendingGraphicsInversion(Bounds);
                    return;
                }
            }
            Color color = CaretColor;
            if (caretOpacity < 1.0) {
                color = Color.FromArgb((int)(Math.Max(0.0, Math.Min(1.0, caretOpacity)) * 255.0), color);
            }
            using (SolidBrush brush = new SolidBrush(color)) {
                e.Graphics.FillRectangle(brush, Bounds);
            }
        }
        public double CaretOpacity {
            get {
                return caretOpacity;
            }
            set {
                if (caretOpacity != value) {
                    caretOpacity = value;
                    Invalidate();
                }
            }
        }
        public IEditorView EditorView {
            get {
                return editorView;
            }
            set {
                editorView = value;
            }
        }
        public int CaretWidth {
            get {
                return caretWidth;
            }
            set {
                if (caretWidth != value) {
                    caretWidth = value;
                    InvalidateMeasure();
                }
            }
        }
        public CaretElement() {
            RuntimeInitializer.Initialize();
        }
    }
}
}
