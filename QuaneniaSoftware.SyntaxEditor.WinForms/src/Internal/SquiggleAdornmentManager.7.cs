/*
 * Draws squiggle underlines for squiggle-tagged text ranges in a text view. While the manager is
 * active, AddAdornment registers an adornment for each tag range, with DrawAdornment as its paint
 * callback. DrawAdornment moves the adornment into text-area coordinates and skips it when it lies
 * outside the clip region. Otherwise it draws the squiggle in the foreground colour of the tag's
 * highlighting style. UpdateIsActive turns squiggles off only for printer views whose print
 * settings hide them.
 */
namespace QuaneniaSoftware.Internal
{
    using System;
    using System.Drawing;
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.Text.Tagging;
    using QuaneniaSoftware.UI.WinForms.Controls;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

    internal partial class SquiggleAdornmentManager : DecorationAdornmentManagerBase<ITextView, ISquiggleTag>
    {
        private void DrawAdornment(TextViewDrawContext drawContext, IAdornment adornment)
        {
            Point point;
            ITextView view = this.View;
            Rectangle textAreaBounds = drawContext.TextAreaBounds;
            // Location ignores horizontal scrolling, so the text-area origin is added and the
            // scroll amount subtracted; point captures the location once for both axes.
            Rectangle rectangle2 = new Rectangle(new Point(textAreaBounds.X + (point = adornment.Location).X - view.ScrollState.HorizontalAmount, textAreaBounds.Y + point.Y), adornment.Size);
            Rectangle clipBounds = drawContext.ClipBounds;
            // An adornment outside the clip region is not drawn at all.
            if (clipBounds.IntersectsWith(rectangle2))
            {
                // Red is used whenever the tag, its classification type, the style registry, the
                // matching style or that style's foreground is missing.
                Color color = Color.Red;
                ISquiggleTag tag = adornment.Tag as ISquiggleTag;
                if (tag != null)
                {
                    IClassificationType classificationType = tag.ClassificationType;
                    if (classificationType != null)
                    {
                        IHighlightingStyleRegistry registry = view.HighlightingStyleRegistry;
                        if (registry != null)
                        {
                            IHighlightingStyle entity = registry[classificationType];
                            if (entity != null)
                            {
                                Color? nullable = entity.Foreground;
                                if (nullable.HasValue)
                                {
                                    color = entity.Foreground.Value;
                                }
                            }
                        }
                    }
                }
                drawContext.DrawSquiggleLine(rectangle2, color);
            }
        }

        protected override void AddAdornment(AdornmentChangeReason changeReason, ITextViewLine viewLine, TagSnapshotRange<ISquiggleTag> tagSnapshotRange, TextBounds bounds)
        {
            // While inactive, nothing is added and the null checks below are not reached.
            if (this.IsActive)
            {
                if (viewLine == null)
                {
                    throw new ArgumentNullException("viewLine");
                }
                if (tagSnapshotRange == null)
                {
                    throw new ArgumentNullException("tagSnapshotRange");
                }
                Rectangle propertyValue = bounds.Rect;
                // The adornment tracks its range with ExpandBothEdges, and no removal callback is
                // passed.
                AdornmentLayer.AddAdornment(changeReason, new DrawAdornmentCallback(this.DrawAdornment), propertyValue, tagSnapshotRange.Tag, viewLine, tagSnapshotRange.SnapshotRange, TextRangeTrackingModes.ExpandBothEdges, null);
            }
        }

        public static SquiggleAdornmentManager Arm(ITextView textView)
        {
            // Unlike the Arm methods of the other managers here, this one returns the new instance
            // to its caller.
            return new SquiggleAdornmentManager(textView);
        }

        private void UpdateIsActive()
        {
            var printerView = this.View as IPrinterView;
            // Any view that is not a printer view always shows squiggles.
            this.IsActive = (printerView != null ? printerView.SyntaxEditor.PrintSettings.AreSquiggleLinesVisible : true);
        }
    }

}
