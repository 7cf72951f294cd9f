/*
 * Draws the editor's column guides as vertical lines across the full height of the draw bounds,
 * for printer views and ordinary text views alike. The draw callback hPm first refreshes IsActive
 * through WPk, then turns each guide's placement into an x coordinate and draws one line per
 * guide. Text-area layout events also re-run WPk, and any change of IsActive invalidates the
 * view's render so guides appear or vanish. Closing unsubscribes the layout handler and removes
 * the manager's adornment if one is held.
 */
using QuaneniaSoftware.Products.Logging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Drawing;

namespace QuaneniaSoftware.Internal
{
	internal partial class V9A : AdornmentManagerBase<ITextView>
	{
		private IAdornment gPO;

		private readonly Logger APR;

		internal static V9A LHk;

		private void hPm(TextViewDrawContext drawContext, IAdornment adornment)
		{
			// IsActive is recomputed on every draw, so the checks below use the current setting
			// even when no layout event has fired since it changed.
			WPk();
			IColumnGuideCollection columnGuides = View.SyntaxEditor.ColumnGuides;
			if (!IsActive || columnGuides == null)
			{
				return;
			}
			if (columnGuides.Count <= 0)
			{
				return;
			}
			int defaultCharacterWidth = View.DefaultCharacterWidth;
			Rectangle bounds = drawContext.Bounds;
			Rectangle invalidBounds = View.TextAreaViewportBounds;
			// Guides are measured from one pixel left of the viewport, plus the left text padding.
			// Example: viewport X=40, padding 4, char width 7, a guide at 80 columns gives
			// 39+4+560 = 603 before scrolling.
			int num = invalidBounds.X - 1;
			foreach (IColumnGuide item in columnGuides)
			{
				double num3;
				switch (item.Placement)
				{
				case ColumnGuidePlacement.Columns:
				{
					double num2 = num + View.TextAreaPadding.Left;
					num3 = num2 + (double)(defaultCharacterWidth * item.PlacementValue);
					break;
				}
				case ColumnGuidePlacement.Absolute:
				{
					double num2 = num + View.TextAreaPadding.Left;
					num3 = num2 + item.PlacementValue;
					break;
				}
				default:
					// Any placement other than Columns or Absolute throws, so a new placement kind
					// must be handled here before it is used.
					throw new NotImplementedException(string.Format(EncodedStrings.Get(35662), item.Placement));
				}
				TextViewScrollState scrollState = View.ScrollState;
				// Subtracting the horizontal scroll amount keeps the guide aligned with its text
				// column; the double is truncated to a whole pixel.
				int num4 = (int)(num3 - scrollState.HorizontalAmount);
				Point point = new Point(num4, bounds.Top);
				Point point2 = new Point(point.X, point.Y + bounds.Height);
				// A guide's own color takes precedence; guides without one fall back to a value
				// taken from the draw context's ColumnGuidesBackground.
				Color color = item.Color ?? TextViewDrawContext.nyl(drawContext.ColumnGuidesBackground).Value;
				drawContext.DrawLine(point, point2, color, item.LineKind, (float)item.Thickness);
			}
		}

		private void IPW(object sender, TextViewTextAreaLayoutEventArgs e)
		{
			WPk();
		}

		private void WPk()
		{
			IPrinterView printerView = View as IPrinterView;
			// Printer views follow the print settings' guide visibility, all other views follow
			// the editor's own setting.
			IsActive = ((printerView != null) ? printerView.SyntaxEditor.PrintSettings.AreColumnGuidesVisible : View.SyntaxEditor.AreColumnGuidesVisible);
		}

		public static void YPA(ITextView view)
		{
			new V9A(view);
		}

		protected override void OnClosed()
		{
			View.TextAreaLayout -= IPW;
			if (gPO != null)
			{
				AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, gPO);
				gPO = null;
			}
			base.OnClosed();
		}

		protected override void OnIsActiveChanged()
		{
			View.InvalidateRender();
		}

		internal static bool nHt()
		{
			return LHk == null;
		}

		internal static V9A mHL()
		{
			return LHk;
		}
	}
}
