/*
 * Draws vertical column guide lines across the text view. On each draw the active flag is
 * refreshed first, then each configured guide's placement becomes a horizontal pixel offset from
 * the viewport's left edge plus padding, minus the horizontal scroll, and a full-height line is
 * drawn there. Activity follows the print settings for printer views and the editor's visibility
 * flag otherwise. It is also recomputed on text-area layout, and any change triggers a re-render.
 * Closing detaches the layout handler and removes the held adornment.
 */
using System;
using System.Drawing;
using QuaneniaSoftware.Products.Logging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal
{
    // Manages column guide adornments.
    internal partial class ColumnGuideManager : AdornmentManagerBase<ITextView>
    {
        private IAdornment adornment;

        private static ColumnGuideManager instance;

        private readonly Logger logger;

        /// <summary>
        /// Constructs a manager for the view; no reference is kept here.
        /// </summary>
        public static void Register(ITextView view)
        {
            new ColumnGuideManager(view);
        }

        private void DrawColumnGuides(TextViewDrawContext context, IAdornment currentAdornment)
        {
            UpdateIsActive();
            var view = View;
            var columnGuides = view.SyntaxEditor.ColumnGuides;
            // Nothing is drawn when inactive or when there are no guides.
            if (!IsActive || columnGuides == null || columnGuides.Count <= 0)
                return;

            int divisor = 1;
            // The DPI scale is rounded to a whole number away from zero, so 1.5 gives 2 and 1.25
            // gives 1; guide thickness is multiplied by it.
            int dpiScale = (int)Math.Round((double)context.DpiScale, MidpointRounding.AwayFromZero);
            var characterWidth = view.DefaultCharacterWidth;
            var bounds = context.Bounds;
            var viewportBounds = view.TextAreaViewportBounds;
            // One pixel left of the viewport edge: a viewport X of 50 gives 49.
            var left = (viewportBounds.X - 1) / divisor;
            foreach (var columnGuide in columnGuides)
            {
                double offset;
                // Column placement counts characters at the default width, Absolute is raw pixels,
                // and any other mode throws.
                switch (columnGuide.Placement)
                {
                    case ColumnGuidePlacement.Column:
                        offset = characterWidth * columnGuide.PlacementValue;
                        break;
                    case ColumnGuidePlacement.Absolute:
                        offset = columnGuide.PlacementValue;
                        break;
                    default:
                        throw new NotImplementedException($"The placement mode '{columnGuide.Placement}' is not implemented");
                }
                // Example: left 49, padding 4, column 80 at width 7 (560), scroll 100 gives x =
                // 513; the fraction is truncated by the cast.
                var x = (int)(left + view.TextAreaPadding.Left + offset - view.ScrollState.HorizontalAmount);
                var start = new Point(x, bounds.Top);
                var end = new Point(start.X, start.Y + bounds.Height);
                // A guide without its own color uses the context's column guide background.
                var color = columnGuide.Color ?? TextViewDrawContext.zcY(context.ColumnGuidesBackground).Value;
                context.DrawLine(start, end, color, columnGuide.LineKind, (float)(columnGuide.Thickness * dpiScale));
            }
        }

        
        private void OnTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
        {
            UpdateIsActive();
        }

        private void UpdateIsActive()
        {
            IsActive = ((View is IPrinterView printerView) ? printerView.SyntaxEditor.PrintSettings.AreColumnGuidesVisible : View.SyntaxEditor.AreColumnGuidesVisible);
        }

        /// <summary>
        /// The handler is detached before the adornment is removed, so a late layout event cannot
        /// flip IsActive during teardown.
        /// </summary>
        protected override void OnClosed()
        {
            View.TextAreaLayout -= OnTextAreaLayout;
            if (adornment != null)
            {
                AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, adornment);
                adornment = null;
            }
            base.OnClosed();
        }

        /// <summary>
        /// Any change in activity repaints the view so guides appear or vanish at once.
        /// </summary>
        protected override void OnIsActiveChanged()
        {
            View.InvalidateRender();
        }

        internal static bool IsInstanceNull()
        {
            return instance == null;
        }

        internal static ColumnGuideManager GetInstance()
        {
            return instance;
        }
    }
}
