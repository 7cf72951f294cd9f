using System;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Represents a class that maintains the squiggle decoration adornments for a text view.
    /// </summary>
    internal partial class SquiggleAdornmentManager : DecorationAdornmentManagerBase<ITextView, ISquiggleTag>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SquiggleAdornmentManager"/> class.
        /// </summary>
        /// <param name="view">The text view.</param>
        public SquiggleAdornmentManager(ITextView view) : base(view, AdornmentLayerDefinitions.Decorations, false)
        {
            this.RefreshIsActive();
        }

        // Private methods
        /// <summary>
        /// Draws the adornment.
        /// </summary>
        /// <param name="drawContext">The <see cref="TextViewDrawContext"/> to use when drawing.</param>
        /// <param name="adornment">The <see cref="IAdornment"/> to draw.</param>
        private void DrawAdornment(TextViewDrawContext drawContext, IAdornment adornment)
        {
            var textView = this.View;
            Rectangle displayAdornmentBounds = default(Rectangle);
            var textAreaBounds = drawContext.TextAreaBounds;
            // Adornment locations are in text-area coordinates, so the text area origin is added
            // and the horizontal scroll is subtracted; there is no vertical scroll term.
            displayAdornmentBounds = new Rectangle(new Point((textAreaBounds.X + adornment.Location.X) - textView.ScrollState.HorizontalAmount, textAreaBounds.Y + adornment.Location.Y), adornment.Size);
            
            // Draw the squiggle line
            var squiggleTag = adornment.Tag as ISquiggleTag;
            
            // Red is the fallback whenever the tag, its classification type, the style registry,
            // the style or its foreground is missing.
            var squiggleColor = Color.Red;
            if (squiggleTag != null)
            {
                var classificationType = squiggleTag.ClassificationType;
                if (classificationType != null)
                {
                    var highlightingStyleRegistry = textView.HighlightingStyleRegistry;
                    if (highlightingStyleRegistry != null)
                    {
                        var highlightingStyle = highlightingStyleRegistry[classificationType];
                        if (highlightingStyle != null)
                        {
                            var foregroundColor = highlightingStyle.Foreground;
                            if (foregroundColor.HasValue)
                                squiggleColor = foregroundColor.Value;
                        }
                    }
                }
            }
            
            var clipRect = drawContext.ClipBounds;
            // Squiggles outside the clip bounds are skipped so only the invalidated region is
            // drawn.
            if (clipRect.IntersectsWith(displayAdornmentBounds))
                drawContext.DrawSquiggleLine(displayAdornmentBounds, squiggleColor);
        }

        /// <summary>
        /// Refreshes the <see cref="IsActive"/> state.
        /// </summary>
        private void RefreshIsActive()
        {
            // Squiggles are always active on screen views; on a printer view they follow the
            // editor's print settings.
            this.IsActive = !(this.View is IPrinterView) || ((IPrinterView)this.View).SyntaxEditor.PrintSettings.AreSquiggleLinesVisible;
        }
        
        /// <summary>
        /// Adds an adornment to the manager.
        /// </summary>
        /// <param name="changeReason">The <see cref="AdornmentChangeReason"/> that caused the adornment to be added.</param>
        /// <param name="textViewLine">The <see cref="ITextViewLine"/> that begins the range of the adornment in the text view.</param>
        /// <param name="tagSnapshotRange">A <see cref="TagSnapshotRange{T}"/> that entirely defines the tagged range and provides access to the <see cref="ITag"/> object.  A null value indicates a marker tag.</param>
        /// <param name="textBounds">The <see cref="TextBounds"/> where the adornment will be drawn.</param>
        /// <exception cref="ArgumentNullException">
        /// 	<i>textViewLine</i> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// 	<i>tagSnapshotRange</i> is <see langword="null"/>.
        /// </exception>
        protected override void AddAdornment(AdornmentChangeReason changeReason, ITextViewLine textViewLine, TagSnapshotRange<ISquiggleTag> tagSnapshotRange, TextBounds textBounds)
        {
            // An inactive manager ignores the call before the arguments are checked, so null
            // arguments do not throw while printing with squiggles hidden.
            if (!this.IsActive)
                return;
            
            // Verify parameters
            if (textViewLine == null) throw new ArgumentNullException(nameof(textViewLine));
            // Both edges expand, so text typed at either end of the tagged range stays underlined.
            if (tagSnapshotRange == null) throw new ArgumentNullException(nameof(tagSnapshotRange));
            
            // Prepare the adornment
            var bounds = textBounds.Rect;
            // An error at the very end of the text has no character to underline: it gets a space's width (one past a line's
            // end underlines the line break)
            if (bounds.Width == 0)
                bounds.Width = this.View.DefaultSpaceWidth;
            
            // Create a new adornment
            this.AdornmentLayer.AddAdornment(changeReason, new DrawAdornmentCallback(this.DrawAdornment), bounds, tagSnapshotRange.Tag, textViewLine, tagSnapshotRange.SnapshotRange, TextRangeTrackingModes.ExpandFirstEdge | TextRangeTrackingModes.ExpandLastEdge, (Action<IAdornment>)null);
        }
        
        /// <summary>
        /// Creates a new instance of the <see cref="SquiggleAdornmentManager"/> class.
        /// </summary>
        /// <param name="view">The text view.</param>
        /// <returns>The new instance.</returns>
        public static SquiggleAdornmentManager Create(ITextView view)
        {
            // This factory is the only way shown to create the manager.
            return new SquiggleAdornmentManager(view);
        }
    }
}
