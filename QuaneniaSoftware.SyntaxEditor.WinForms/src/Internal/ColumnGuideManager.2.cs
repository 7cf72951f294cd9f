/*
 * Draws vertical column guide lines across the text area, at positions given in character columns
 * or in absolute pixels, offset by the horizontal scroll. Whether guides show follows the print
 * settings for printer views and the editor setting otherwise. That state is refreshed on every
 * layout and at each draw, and a change invalidates rendering.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using QuaneniaSoftware.Products.Logging;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {
	
	internal partial class ColumnGuideManager : AdornmentManagerBase<ITextView> {
		/// <summary>
		/// Each line runs the full height of the draw bounds. For example, with viewport X 41 (so
		/// left 40), padding 4, guide at 80 columns, character width 7 and scroll 100, x = 40 + 4 +
		/// 560 − 100 = 504.
		/// </summary>
		private void DrawColumnGuides(TextViewDrawContext context, IAdornment adornment) {
			this.UpdateIsActive();
			ITextView view = base.View;
			IColumnGuideCollection guides = view.SyntaxEditor.ColumnGuides;
			if (this.IsActive && guides != null && guides.Count > 0) {
				int characterWidth = view.DefaultCharacterWidth;
				Rectangle bounds = context.Bounds;
				Rectangle viewportBounds = view.TextAreaViewportBounds;
				int left = (viewportBounds.X - 1) / 1;
				foreach (IColumnGuide guide in guides) {
					double offset;
					switch (guide.Placement) {
						case ColumnGuidePlacement.Columns:
							int columns = guide.PlacementValue;
							offset = (characterWidth * columns);
							break;
						case ColumnGuidePlacement.Absolute:
							offset = guide.PlacementValue;
							break;
						default:
							// A placement other than Columns or Absolute throws.
							throw new NotImplementedException(string.Format(EncodedStrings.Get(35662), guide.Placement));
					}
					int x = (int) (left + view.TextAreaPadding.Left + offset - view.ScrollState.HorizontalAmount);
					Point startPoint = new Point(x, bounds.Top);
					Point endPoint = new Point(startPoint.X, startPoint.Y + bounds.Height);
					// A guide without its own color uses the context's column guide background.
					Color color = guide.Color ?? TextViewDrawContext.aQR(context.ColumnGuidesBackground).Value;
					context.DrawLine(startPoint, endPoint, color, guide.LineKind, (float)guide.Thickness);
				}
			}	
		}
		
		/// <summary>
		/// Only constructs the manager; no reference is kept here.
		/// </summary>
		public static void Attach(ITextView view) {
			new ColumnGuideManager(view);
		}

		private IAdornment adornment;
		private readonly Logger logger = Logger.Get(EncodedStrings.Get(35517));

		private void OnTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e) {
			this.UpdateIsActive();
		}

		private void UpdateIsActive() {
			if (View is IPrinterView iPrinterView)
				this.IsActive = iPrinterView.SyntaxEditor.PrintSettings.AreColumnGuidesVisible;
			else
				this.IsActive = View.SyntaxEditor.AreColumnGuidesVisible;
		}

		/// <summary>
		/// Unhooks layout and removes the adornment if one is held.
		/// </summary>
		protected override void OnClosed() {
			base.View.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(this.OnTextAreaLayout);
			if (this.adornment != null) {
				AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, this.adornment);
				this.adornment = null;
			}
			base.OnClosed();
		}

		protected override void OnIsActiveChanged() => base.View.InvalidateRender();
	}
}
