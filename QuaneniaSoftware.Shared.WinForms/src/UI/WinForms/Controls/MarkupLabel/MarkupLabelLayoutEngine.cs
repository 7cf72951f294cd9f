using System;
using System.Drawing;
namespace QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

using System.Collections;
using QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Represents an engine that can perform layout of the child <see cref="MarkupLabelUIElement"/> instances.
/// </summary>
internal class MarkupLabelLayoutEngine {
    /// <summary>The logical padding around the content.</summary>
    private const int CELL_PADDING = 2;

    /// <summary>The DPI scale factor.</summary>
    private SizeF dpiScaleFactor;

    /// <summary>Gets the horizontal padding scaled for the current DPI.</summary>
    /// <value>The horizontal padding.</value>
    private int HorizontalPadding => DpiHelper.ScaleInt32(CELL_PADDING, DpiScaleFactor);

    /// <summary>Gets the vertical padding scaled for the current DPI.</summary>
    /// <value>The vertical padding.</value>
    private int VerticalPadding => DpiHelper.ScaleInt32(CELL_PADDING, DpiScaleFactor);

    /// <summary>
    /// Gets or sets the scaling factor of the control's DPI to the default DPI.  When DPI is 96, it is 1.0.
    /// </summary>
    /// <value>The DPI scale factor.</value>
    internal SizeF DpiScaleFactor {
        get => dpiScaleFactor;
        set => dpiScaleFactor = value;
    }

    /// <summary>Determines the preferred size of the element and its children.</summary>
    /// <param name="bounds">The bounds provided for the element and its children.</param>
    /// <param name="collection">
    /// The collection of a <see cref="MarkupLabelUIElement"/> elements whose children will be measured.
    /// </param>
    /// <returns>The preferred size of the element and its children based on the specified bounds.</returns>
    internal Size GetPreferredSize(Rectangle bounds, IList collection) {
        // Padding is taken off before wrapping and added back at the end, so wrapping happens
        // inside the padded area.
        bounds.Inflate(-HorizontalPadding, -VerticalPadding);

        var left = bounds.Left;
        var lineHeight = 0;
        // Tracks the smallest and largest descent on the current line. Min starts at int.MaxValue
        // to mean no element has been seen yet.
        var range = new Range(int.MaxValue, 0);
        var galleySize = new Size(0, 0);

        for (var i = 0; i < collection.Count; i++) {
            var uiElement = (MarkupLabelUIElement)collection[i];
            if (uiElement == null || ((IUIElement)uiElement).Visibility == Visibility.Collapsed) continue;

            int descent;
            // Break on a hard break, or when the element would pass the right edge. The left check
            // keeps an element wider than the area from first closing an empty line.
            if (uiElement.HardLineBreakBefore || (left != bounds.Left && left + uiElement.DesiredSize.Width > bounds.Right)) {
                // Complete the current line
                if (range.Min == int.MaxValue) range.Min = 0;
                // Line height is the tallest part above the baseline plus the deepest descent. For
                // example, 16 with descent 3 and 20 with descent 0 gives 20 + 3 = 23.
                lineHeight += range.Max;
                galleySize.Width = Math.Max(galleySize.Width, left - bounds.Left);
                galleySize.Height += lineHeight;

                // Start a new line with the element
                range = new Range(int.MaxValue, 0);
                descent = uiElement.Descent;
                if (descent < range.Min) range.Min = descent;
                if (descent > range.Max) range.Max = descent;
                left = bounds.Left + uiElement.DesiredSize.Width;
                // The new line's height above the baseline starts from the element that broke it.
                lineHeight = uiElement.DesiredSize.Height - descent;
            }
            else {
                descent = uiElement.Descent;
                if (descent < range.Min) range.Min = descent;
                if (descent > range.Max) range.Max = descent;
                left += uiElement.DesiredSize.Width;
                lineHeight = Math.Max(lineHeight, uiElement.DesiredSize.Height - descent);
            }
        }

        galleySize.Width = Math.Max(galleySize.Width, left - bounds.Left);
        // Closes the last line. With an empty collection this adds nothing, so the result is only
        // the padding, 4 by 4 at a scale of 1.
        galleySize.Height += lineHeight + range.Max;

        galleySize.Width += 2 * HorizontalPadding;
        galleySize.Height += 2 * VerticalPadding;
        return galleySize;
    }

    /// <summary>Performs an arrange of the child elements.</summary>
    /// <param name="bounds">The bounds provided for the element and its children.</param>
    /// <param name="collection">
    /// The collection of a <see cref="MarkupLabelUIElement"/> elements whose children will be arranged.
    /// </param>
    internal void PerformLayout(Rectangle bounds, IList collection) {
        bounds.Inflate(-HorizontalPadding, -VerticalPadding);

        var left = bounds.Left;
        var top = bounds.Top;
        var lineStartIndex = 0;
        var lineHeight = 0;
        var lineDescent = 0;

        // Places elements start through end so that each baseline sits baselineOffset above the
        // line's bottom.
        void arrangeLine(Rectangle arrangeBounds, IList collection, int start, int end, int baselineOffset) {
            var left = arrangeBounds.Left;
            for (var i = start; i <= end; i++) {
                var uiElement = (MarkupLabelUIElement)collection[i];
                if (uiElement == null || ((IUIElement)uiElement).Visibility == Visibility.Collapsed) continue;
                var descent = uiElement.Descent;

                // For example, bottom 40, offset 3, height 16, descent 3: top = 40 - 3 - 13 = 24,
                // so the baseline lands at 37.
                var top = arrangeBounds.Bottom - baselineOffset - (uiElement.DesiredSize.Height - descent);
                uiElement.Arrange(new Rectangle(left, top, uiElement.DesiredSize.Width, uiElement.DesiredSize.Height));

                // White space at the start of a line takes no room
                if (uiElement is MarkupLabelWhitespaceUIElement && i == start) continue;
                left += uiElement.DesiredSize.Width;
            }
        }

        for (var i = 0; i < collection.Count; i++) {
            var uiElement = (MarkupLabelUIElement)collection[i];
            if (uiElement == null || ((IUIElement)uiElement).Visibility == Visibility.Collapsed) continue;

            int descent;
            if (uiElement.HardLineBreakBefore || (left != bounds.Left && left + uiElement.DesiredSize.Width > bounds.Right)) {
                lineHeight += lineDescent;
                // The line ends just before the element that breaks it. Null or collapsed entries
                // in the range are skipped inside arrangeLine.
                arrangeLine(new Rectangle(bounds.Left, top, left - bounds.Left, lineHeight), collection, lineStartIndex, i - 1, lineDescent);

                descent = uiElement.Descent;
                // Negative descents are clamped to zero, so the baseline offset is never negative.
                lineDescent = Math.Max(0, descent);
                left = uiElement is MarkupLabelWhitespaceUIElement ? bounds.Left : bounds.Left + uiElement.DesiredSize.Width;
                top += lineHeight;
                lineHeight = uiElement.DesiredSize.Height - descent;
                lineStartIndex = i;
            }
            else {
                descent = uiElement.Descent;
                lineDescent = Math.Max(lineDescent, descent);
                left += uiElement.DesiredSize.Width;
                lineHeight = Math.Max(lineHeight, uiElement.DesiredSize.Height - descent);
            }
        }

        lineHeight += lineDescent;
        // The final line runs to the last index. With an empty collection start is 0 and end is
        // -1, so nothing is arranged.
        arrangeLine(new Rectangle(bounds.Left, top, left - bounds.Left, lineHeight), collection, lineStartIndex, collection.Count - 1, lineDescent);
    }
}
