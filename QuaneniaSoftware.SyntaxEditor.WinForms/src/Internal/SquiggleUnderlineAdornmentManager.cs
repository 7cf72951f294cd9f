using System;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using Drawing = System.Drawing;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Manages adornments used to draw squiggle underlines which highlight document text.
    /// </summary>
    internal partial class SquiggleUnderlineAdornmentManager : DecorationAdornmentManagerBase<ITextView, ISquiggleTag>
    {
        /// <summary>
        /// Adds an adornment.
        /// </summary>
        /// <param name="changeReason">The reason an adornment is being changed.</param>
        /// <param name="viewLine">The <see cref="ITextViewLine"/> to associate the adornment with.</param>
        /// <param name="snapshotRange">The <see cref="TagSnapshotRange&lt;TTag&gt;"/> to create the adornment from.</param>
        /// <param name="bounds">The <see cref="TextBounds"/> of the tag range in the <see cref="ITextViewLine"/>.</param>
        protected override void AddAdornment(AdornmentChangeReason changeReason, ITextViewLine viewLine, TagSnapshotRange<ISquiggleTag> snapshotRange, TextBounds bounds)
        {
            // Printing with squiggles turned off adds no adornments at all.
            if (!IsActive)
                return;
            
            if (viewLine == null)
                throw new ArgumentNullException(EncodedStrings.Get(28742));
            
            if (snapshotRange == null)
                throw new ArgumentNullException(EncodedStrings.Get(27272));

            // ExpandBothEdges lets the squiggle grow when text is typed at either end of the
            // tagged range.
            var bounds1 = bounds.Rect;
            this.AdornmentLayer.AddAdornment(changeReason, DrawAdornment,
                bounds1, snapshotRange.Tag, viewLine, snapshotRange.SnapshotRange, TextRangeTrackingModes.ExpandBothEdges, null);
        }
        
        /// <summary>
        /// Draws one instance of an adornment.
        /// </summary>
        /// <param name="context">The <see cref="TextViewDrawContext"/> to use for drawing.</param>
        /// <param name="adornment">The <see cref="IAdornment"/> to draw.</param>
        private void DrawAdornment(TextViewDrawContext context, IAdornment adornment) {
            var view = this.View;
            
            var textAreaBounds = context.TextAreaBounds;
            // The adornment location is unscrolled, so the horizontal scroll is subtracted here,
            // as it is for indentation guides.
            var bounds = new Drawing.Rectangle(new Drawing.Point(textAreaBounds.X + adornment.Location.X - view.ScrollState.HorizontalAmount, textAreaBounds.Y + adornment.Location.Y), adornment.Size);
            var clipBounds = context.ClipBounds;
            // Squiggles outside the clip region are skipped without resolving a color.
            if (!clipBounds.IntersectsWith(bounds))
                return;
            
            // Red is used unless the tag's classification has a style with a foreground color.
            var color = Drawing.Color.Red;
            if (adornment.Tag is ISquiggleTag tag) {
                var classificationType = tag.ClassificationType;
                if (classificationType != null) {
                    var registry = view.HighlightingStyleRegistry;
                    if (registry != null) {
                        var style = registry[classificationType];
                        if (style != null) {
                            var styleColor = style.Foreground;
                            if (styleColor.HasValue)
                                color = styleColor.Value;
                        }
                    }
                }
            }

            context.DrawSquiggleLine(bounds, color);
        }

        /// <summary>
        /// Called after <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation.AdornmentManagerBase`1.View" /> is initialized. 
        /// </summary>
        private void OnIsActiveChanged() {
            // Hide squiggles when printing if it is disabled
            var printerView = this.View as IPrinterView;
            // Non-printer views always show squiggles; only printing consults a setting.
            this.IsActive = printerView != null ? printerView.SyntaxEditor.PrintSettings.AreSquiggleLinesVisible : true;
        }

        /// <summary>
        /// Creates a <see cref="SquiggleUnderlineAdornmentManager"/> for a specific <see cref="ITextView"/>.
        /// </summary>
        /// <param name="view">The <see cref="ITextView"/> to create a <see cref="SquiggleUnderlineAdornmentManager"/> for.</param>
        /// <returns>The <see cref="SquiggleUnderlineAdornmentManager"/> that was created.</returns>
        public static SquiggleUnderlineAdornmentManager Create(ITextView view) {
            return new SquiggleUnderlineAdornmentManager(view);
        }
    }
}
