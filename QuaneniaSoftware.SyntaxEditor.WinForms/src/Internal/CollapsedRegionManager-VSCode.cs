/*
 * Places an inline adornment for each collapsed region tag the base manager reports, using one of
 * two rendering paths. For printer views it registers a draw callback that paints a dotted rounded
 * rectangle and the tag's text straight onto the draw context. For other views it builds a
 * CollapsedRegionAdornment element sized to the translated text bounds and adds it to the
 * adornment layer. Both paths take the foreground from the collapsed-text highlighting style when
 * one exists, and shift the text vertically by the gap between the view line's baseline and the
 * tag's baseline. Closing removes all adornments before base cleanup.
 */
using System;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal

{
    // Manages collapsed region adornments.
    internal partial class CollapsedRegionManager : IntraTextAdornmentManagerBase<ITextView, o83>
    {
        /// <summary>
        /// Static and so shared by every manager of this type; read through IsInstanceNull and
        /// GetInstance.
        /// </summary>
        internal static CollapsedRegionManager instance;
        
        /// <summary>
        /// The base manager supplies bounds already translated into view coordinates; reason is
        /// passed unchanged to the adornment layer.
        /// </summary>
        protected override void AddAdornment(AdornmentChangeReason reason, ITextViewLine viewLine, TagSnapshotRange<o83> collapsedRegionTagRange, TextBounds translatedTextBounds)
        {
            // Both branches dereference Tag and SnapshotRange, so a null range is rejected before
            // any work.
            if(ReferenceEquals(collapsedRegionTagRange, null))throw new ArgumentNullException("collapsedRegionTagRange");
            int x = translatedTextBounds.X, y = translatedTextBounds.Y, width = translatedTextBounds.Width, height = translatedTextBounds.Height;
            // Printer views get a callback adornment that carries the tag as data and tracks the
            // snapshot range with the default mode; DrawCollapsedRegion reads the tag and location
            // back when painting.
            if (View is IPrinterView)
            {
                AdornmentLayer.AddAdornment(reason, new DrawAdornmentCallback(DrawCollapsedRegion), new System.Drawing.Rectangle(x, y, width, height), collapsedRegionTagRange.Tag, viewLine, collapsedRegionTagRange.SnapshotRange, TextRangeTrackingModes.Default);
            }
            else
            {
                var collapsedRegionAdornment = new CollapsedRegionAdornment(collapsedRegionTagRange);
                collapsedRegionAdornment.GJ3(width);
                collapsedRegionAdornment.CJI(height);
                collapsedRegionAdornment.Content = collapsedRegionTagRange.Tag.Text;
                collapsedRegionAdornment.FontSize = View.DefaultFontSize;
                // Baseline gap rounded away from zero: a view line baseline of 14.0 and tag
                // baseline of 12.5 gives 1.5, which becomes 2; a gap of -1.5 becomes -2.
                collapsedRegionAdornment.wJQ((int)Math.Round((double)(viewLine.Baseline - collapsedRegionTagRange.Tag.Baseline), MidpointRounding.AwayFromZero));
                collapsedRegionAdornment.FontFamilyName = View.DefaultFontFamilyName;
                var registry = View.HighlightingStyleRegistry;
                // With no registry or no collapsed-text style, the element keeps its own default
                // foreground.
                var style = registry != null ? registry[s6.CollapsedText] : null;
                if (style != null) { if (style.Foreground.HasValue) collapsedRegionAdornment.Foreground = style.Foreground; }
                // The element is added at the bounds' top-left under the tag's key, then arranged
                // to the full width and height.
                AdornmentLayer.AddAdornment(reason, collapsedRegionAdornment, new System.Drawing.Point(x, y), collapsedRegionTagRange.Tag.Key);
                collapsedRegionAdornment.Arrange(new System.Drawing.Rectangle(x, y, width, height));
            }
        }

        public static CollapsedRegionManager Create(ITextView view)
        {
            return new CollapsedRegionManager(view);
        }
        
        /// <summary>
        /// Every adornment this manager added is removed with the ManagerClosed reason before the
        /// base class finishes closing.
        /// </summary>
        protected override void OnClosed()
        {
            AdornmentLayer.RemoveAllAdornments(AdornmentChangeReason.ManagerClosed);
            base.OnClosed();
        }
        
        /// <summary>
        /// Adornment locations are relative to the text area, so the origin is added and only the
        /// horizontal scroll is subtracted: text area X 40, location X 100, scroll 30 gives X 110.
        /// </summary>
        private void DrawCollapsedRegion(TextViewDrawContext context, IAdornment adornment)
        {
            var tag = adornment.Tag as o83;
            var view = View;
            Rectangle textAreaBounds = context.TextAreaBounds;
            var bounds = new Rectangle(new Point(textAreaBounds.X + adornment.Location.X - view.ScrollState.HorizontalAmount, textAreaBounds.Y + adornment.Location.Y), adornment.Size);
            // Nothing is painted when the adornment lies outside the current clip region.
            if (context.ClipBounds.IntersectsWith(bounds))
            {
                var registry = View.HighlightingStyleRegistry;
                var style = registry != null ? registry[s6.CollapsedText] : null;
                // Gray is the fallback when no collapsed-text style or foreground is set.
                var color = Color.Gray;
                if (style != null) { if (style.Foreground.HasValue) color = style.Foreground.Value; }
                context.DrawRoundedRectangle(bounds, 2, color, LineKind.Dot, 1f);
                // The tag may be null after the as-cast, or its text empty; then only the dotted
                // border is drawn.
                if (!string.IsNullOrEmpty(tag?.Text))
                {
                    // An unbounded layout width keeps the text from being wrapped, and only the
                    // first laid-out line is drawn.
                    using (var textLayout = context.Canvas.CreateTextLayout(tag.Text, float.MaxValue, View.DefaultFontFamilyName, View.DefaultFontSize, color))
                    {
                        // Same baseline shift as the element path, so printed and on-screen text
                        // sit at the same height.
                        int offset = (int)Math.Round((double)(adornment.ViewLine.Baseline - tag.Baseline), MidpointRounding.AwayFromZero);
                        bounds.Y += offset;
                        context.DrawText(bounds.Location, textLayout.Lines[0]);
                    }
                }
            }
        }

        internal static bool IsInstanceNull()
        {
            return instance == null;
        }

        internal static CollapsedRegionManager GetInstance()
        {
            return instance;
        }
    }
}
