/*
 * Draws vertical column guide lines across a text view through the DrawColumnGuides callback.
 * Whether the guides show comes from the editor's AreColumnGuidesVisible, or from the print
 * settings for a printer view. This is refreshed both on text-area layout and at the start of each
 * draw, and any change in IsActive invalidates the view's render so the guides appear or vanish.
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
	internal partial class ColumnGuideAdornmentManager : AdornmentManagerBase<ITextView>
	{
		private IAdornment adornment;

		private readonly Logger logger;

		private void DrawColumnGuides(TextViewDrawContext context, IAdornment drawnAdornment)
		{
			UpdateIsActive();
			ITextView view = base.View;
			IColumnGuideCollection columnGuideCollection = view.SyntaxEditor.ColumnGuides;
			if (!IsActive || columnGuideCollection == null || columnGuideCollection.Count <= 0)
				return;

			int interval = 1;
			// DPI scale is rounded away from zero, so 1.5 gives 2 and a guide of thickness 1 is
			// drawn 2 pixels wide.
			int scale = (int)Math.Round((double)context.DpiScale, MidpointRounding.AwayFromZero);
			int defaultCharacterWidth = view.DefaultCharacterWidth;
			Rectangle bounds = context.Bounds;
			Rectangle textAreaViewportBounds = view.TextAreaViewportBounds;
			// The offset is the viewport's X minus one; for example, viewport X 50 gives 49.
			int offset = (textAreaViewportBounds.X - 1) / interval;

			foreach (IColumnGuide item in columnGuideCollection)
			{
				double placement;
				switch (item.Placement)
				{
					// Characters places the guide at a multiple of the default character width,
					// for example 80 × 8 = 640 pixels; Absolute takes the value as pixels; any
					// other placement throws.
					case ColumnGuidePlacement.Characters:
						placement = defaultCharacterWidth * item.PlacementValue;
						break;
					case ColumnGuidePlacement.Absolute:
						placement = item.PlacementValue;
						break;
					default:
						throw new NotImplementedException(string.Format("A case for the ColumnGuidePlacement value {0} must be handled.", item.Placement));
				}

				// Continuing the example, padding 4 and no scroll put the line at 49 + 4 + 640 =
				// 693; the line runs the full height of the draw bounds.
				int x = (int)((double)(offset + view.TextAreaPadding.Left) + placement - (double)view.ScrollState.HorizontalAmount);
				Point point = new Point(x, bounds.Top);
				Point point2 = new Point(point.X, point.Y + bounds.Height);

				// A guide without its own color falls back to Pt8 applied to the context's
				// ColumnGuidesBackground.
				Color? colorNullable = item.Color;
				Color color = (colorNullable == null)
					? TextViewDrawContext.Pt8(context.ColumnGuidesBackground).Value
					: colorNullable.GetValueOrDefault();

				context.DrawLine(point, point2, color, item.LineKind, (float)(item.Thickness * scale));
			}
		}

		private void OnViewTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
		{
			UpdateIsActive();
		}

		private void UpdateIsActive()
		{
			if (!(base.View is IPrinterView))
			{
				IsActive = base.View.SyntaxEditor.AreColumnGuidesVisible;
			}
			else
			{
				IsActive = ((IPrinterView)base.View).SyntaxEditor.PrintSettings.AreColumnGuidesVisible;
			}
		}

		public static void Attach(ITextView view)
		{
			new ColumnGuideAdornmentManager(view);
		}

		protected override void OnClosed()
		{
			// Unhooks the layout handler and removes the adornment, if one is held, before the
			// base closes.
			base.View.TextAreaLayout -= OnViewTextAreaLayout;

			if (adornment != null)
			{
				base.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, adornment);
				adornment = null;
			}

			base.OnClosed();
		}

		protected override void OnIsActiveChanged()
		{
			base.View.InvalidateRender();
		}
	}
}
