/*
 * Keeps one filled rectangle marker for each visible selection range end, or for a single position
 * when DLm on the settings object from n48 returns one. Update resets primaryIndex and hands the
 * visible view lines to UpdateLocations. UpdateLocations reuses or grows a pool of adornments
 * through GetAdornment, places each marker and trims unused ones. It then calls UpdateColors,
 * which also refreshes opacities. Opacity depends on IsCaretVisible, set by UpdateCaretVisibility,
 * and on overwrite mode. The primary marker's index, found during placement, sets its color and
 * opacity.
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

namespace QuaneniaSoftware.Internal;

internal partial class ModifiedPageMarkerManager : AdornmentManagerBase<IEditorView>
{
    private void UpdateLocations(ITextPositionRangeCollection ranges, ITextViewLineCollection viewLines)
    {
        // Counts markers placed in this pass and is also their index into the pool.
        int num = 0;
        if (viewLines.Count > 0)
        {
            int num2 = ranges.BinarySearch(viewLines[0].StartPosition);
            if (num2 < 0)
            {
                // A negative search result is complemented into the index of the first range after
                // the first line's start.
                num2 = ~num2;
            }
            if (num2 < ranges.Count)
            {
                TextPosition endPosition = ranges[num2].EndPosition;
                vWw caretSettings = View.SyntaxEditor.n48();
                foreach (ITextViewLine textViewLine in viewLines)
                {
                    TextPosition startPosition = textViewLine.StartPosition;
                    TextPosition maxPosition = textViewLine.MaxPosition;
                    while (num2 < ranges.Count)
                    {
                        // Only a range whose end falls between this line's start and max position
                        // gets a marker here.
                        if (endPosition >= startPosition && endPosition <= maxPosition)
                        {
                            if (endPosition.HasFarAffinity && endPosition == maxPosition && !textViewLine.HasHardLineBreak && !textViewLine.IsLastLine)
                            {
                                // A far-affinity end exactly at the max of a soft-wrapped,
                                // non-last line belongs to the next line, so the same range is
                                // checked again there.
                                break;
                            }
                            Rectangle bounds = caretSettings.sL8(textViewLine, endPosition);
                            // primaryIndex stores the marker's index, not the range's: if ranges 3
                            // and 5 are visible and 5 is primary, it becomes 1.
                            if (num2 == ranges.PrimaryIndex)
                            {
                                primaryIndex = num;
                            }
                            IAdornment adornment = GetAdornment(caretSettings, num++);
                            adornment.Location = new Point(bounds.X, textViewLine.TextBounds.Y + bounds.Y);
                            if (adornment.VisualElement is ModifiedLineMarker modifiedLineMarker)
                            {
                                modifiedLineMarker.MarkerWidth = bounds.Width;
                                modifiedLineMarker.MarkerHeight = bounds.Height;
                            }
                        }
                        // An end past this line waits, unadvanced, for a later line.
                        if (endPosition > maxPosition)
                        {
                            break;
                        }
                        num2++;
                        if (num2 >= ranges.Count)
                        {
                            break;
                        }
                        endPosition = ranges[num2].EndPosition;
                    }
                    if (num2 >= ranges.Count)
                    {
                        break;
                    }
                }
            }
        }
        // Pooled markers beyond those placed in this pass are removed.
        RemoveAdornmentsStarting(num);
        // Colors and opacities must follow placement, because primaryIndex is only known after the
        // loop.
        UpdateColors();
    }

    public void Update()
    {
        IEditorView view = View;
        if (view == null)
        {
            // Without a view or its visible lines, the markers stay where they were.
            return;
        }
        ITextViewLineCollection visibleViewLines = view.VisibleViewLines;
        if (visibleViewLines == null)
        {
            return;
        }
        TextPosition? caretPosition = view.SyntaxEditor.n48().DLm(view);
        // A position from DLm replaces the selection with a single collapsed range, whose primary
        // index is 0.
        ITextPositionRangeCollection ranges = caretPosition.HasValue ? TextPositionRange.CreateCollection(new TextPositionRange[]
        {
                new TextPositionRange(caretPosition.Value)
        }, 0) : view.Selection.Ranges;
        // The reset keeps a stale index from marking the wrong marker as primary when the primary
        // range is off screen.
        primaryIndex = -1;
        UpdateLocations(ranges, visibleViewLines);
    }

    public static ModifiedPageMarkerManager Create(IEditorView view)
    {
        return new ModifiedPageMarkerManager(view);
    }

    protected override void OnClosed()
    {
        View.TextAreaLayout -= HandleTextAreaLayout;
        RemoveAdornmentsStarting(0);
        base.OnClosed();
    }

    private void HandleTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
    {
        Update();
    }

    private IAdornment GetAdornment(vWw caretSettings, int index)
    {
        if (adornments == null)
        {
            adornments = new List<IAdornment>();
        }
        // A new marker starts at the origin with the current color and opacity; UpdateLocations
        // then moves it.
        if (index >= adornments.Count)
        {
            UIElement visualElement = CreateMarker(View, caretSettings.Btf(), GetOpacity(caretSettings));
            IAdornment item = AdornmentLayer.AddAdornment(AdornmentChangeReason.Other, visualElement, new Point(0, 0), this, null);
            adornments.Add(item);
        }
        // Callers pass indexes in order from 0, so the clamp returns index itself.
        int adornmentIndex = Math.Min(adornments.Count - 1, index);
        return adornments[adornmentIndex];
    }

    public bool IsCaretVisible
    {
        get
        {
            return isCaretVisible;
        }
        private set
        {
            if (isCaretVisible == value)
            {
                return;
            }
            isCaretVisible = value;
            // Opacities are reapplied only when the value actually changes.
            UpdateOpacities(View.SyntaxEditor.n48());
        }
    }

    private double GetOpacity(vWw caretSettings)
    {
        if (!IsCaretVisible)
        {
            return 0.0;
        }
        if (!caretSettings.IsOverwriteModeActive)
        {
            return 1.0;
        }
        // Overwrite mode draws markers at 30% opacity.
        return 0.3;
    }

    private void RemoveAdornmentsStarting(int index)
    {
        if (adornments == null || index >= adornments.Count)
        {
            return;
        }
        // Removal from the layer runs backwards, then the list is trimmed: count 5 and index 2
        // removes 4, 3 and 2.
        for (int i = adornments.Count - 1; i >= index; i--)
        {
            AdornmentLayer.RemoveAdornment(AdornmentChangeReason.Other, adornments[i]);
        }
        adornments.RemoveRange(index, adornments.Count - index);
    }

    private void UpdateOpacities(vWw caretSettings)
    {
        if (adornments == null || adornments.Count <= 0)
        {
            return;
        }
        double opacity = GetOpacity(caretSettings);
        for (int i = adornments.Count - 1; i >= 0; i--)
        {
            if (adornments[i].VisualElement is ModifiedLineMarker marker)
            {
                if (caretSettings.Rti())
                {
                    marker.MarkerOpacity = opacity;
                }
                else
                {
                    // Non-primary markers are dimmed to 40%; in overwrite mode that is 0.4 × 0.3 =
                    // 0.12.
                    marker.MarkerOpacity = (i == primaryIndex ? 1.0 : 0.4) * opacity;
                }
            }
        }
    }

    public void UpdateColors()
    {
        if (adornments == null || adornments.Count <= 0)
        {
            return;
        }
        vWw caretSettings = View.SyntaxEditor.n48();
        UpdateOpacities(caretSettings);
        Color caretColor = caretSettings.Btf();
        // Separate primary and secondary colors apply only when more than one marker exists and
        // Rti holds.
        bool hasMultipleCarets = adornments.Count > 1;
        for (int i = adornments.Count - 1; i >= 0; i--)
        {
            if (adornments[i].VisualElement is ModifiedLineMarker marker)
            {
                Color color;
                if (hasMultipleCarets && caretSettings.Rti())
                {
                    color = (i == primaryIndex) ? caretSettings.xt1() : caretSettings.VtF();
                }
                else
                {
                    color = caretColor;
                }
                if (marker.MarkerColor != color)
                {
                    marker.MarkerColor = color;
                }
            }
        }
    }

    public void UpdateCaretVisibility()
    {
        IEditorView view = View;
        vWw caretSettings = view.SyntaxEditor.n48();
        // Visibility first requires LtK; then, if Ltb holds, it needs a position from DLm,
        // otherwise an active view.
        IsCaretVisible = caretSettings.LtK() && (caretSettings.Ltb() ? caretSettings.DLm(view).HasValue : view.IsActive);
    }

    private static UIElement CreateMarker(IEditorView view, Color color, double opacity)
    {
        ModifiedLineMarker marker = new ModifiedLineMarker();
        marker.MarkerColor = color;
        marker.MarkerOpacity = opacity;
        // The view is kept so OnRender can check UseInvertedCaret.
        marker.EditorView = view;
        return marker;
    }

    private List<IAdornment> adornments;
    private bool isCaretVisible;
    private int primaryIndex;

    /// <summary>
    /// A non-hit-testable element sized to MarkerWidth by MarkerHeight that fills its bounds with
    /// MarkerColor.
    /// </summary>
    private class ModifiedLineMarker : UIElement
    {
        protected override Size MeasureOverride(Graphics g, Size availableSize)
        {
            return new Size(MarkerWidth, MarkerHeight);
        }

        public int MarkerHeight
        {
            get
            {
                return height;
            }
            set
            {
                if (height != value)
                {
                    height = value;
                    // A size change triggers a new measure, while an opacity change only triggers
                    // a repaint.
                    InvalidateMeasure();
                }
            }
        }

        public override bool ContainsLocation(Point location)
        {
            return false;
        }

        protected override void OnRender(PaintEventArgs e)
        {
            if (opacity == 0.0)
            {
                // Zero opacity draws nothing, even in inverted-caret mode.
                return;
            }
            if (opacity > 0.0)
            {
                IEditorView editorView = EditorView;
                bool? useInvertedCaret = editorView?.SyntaxEditor?.UseInvertedCaret;
                if (useInvertedCaret.GetValueOrDefault())
                {
                    // In inverted mode the bounds are queued for inversion instead of being
                    // filled, so color and partial opacity are ignored.
                    AddPendingGraphicsInversion(Bounds);
                    return;
                }
            }
            Color color = MarkerColor;
            if (opacity < 1.0)
            {
                // Alpha comes from the clamped opacity and is truncated: 0.3 gives 76 and 0.12
                // gives 30.
                color = Color.FromArgb((int)(Math.Max(0.0, Math.Min(1.0, opacity)) * 255.0), color);
            }
            using (SolidBrush solidBrush = new SolidBrush(color))
            {
                e.Graphics.FillRectangle(solidBrush, Bounds);
            }
        }

        public double MarkerOpacity
        {
            get
            {
                return opacity;
            }
            set
            {
                if (opacity != value)
                {
                    opacity = value;
                    Invalidate();
                }
            }
        }

        public IEditorView EditorView
        {
            get
            {
                return editorView;
            }
            set
            {
                editorView = value;
            }
        }

        public int MarkerWidth
        {
            get
            {
                return width;
            }
            set
            {
                if (width != value)
                {
                    width = value;
                    InvalidateMeasure();
                }
            }
        }

        public Color MarkerColor
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        public ModifiedLineMarker()
        {
            IkO.ThSqmJ();
        }

        private int height;
        private double opacity;
        private int width;
        private Color color;
        private IEditorView editorView;
    }
}
