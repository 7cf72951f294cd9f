/*
 * Draws vertical column guide lines across the whole draw area when guides are turned on, reading
 * the print settings for a printer view and the editor setting otherwise. Draw refreshes the
 * active state before painting, and a layout notification refreshes it too. Each change of the
 * active state invalidates the view's render, so the guides appear or disappear without waiting
 * for other repaints.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Products.Logging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {
	internal partial class WhitespaceAdornmentCollection : AdornmentManagerBase<ITextView> {

		private IAdornment _adornment;
		private readonly Logger logger;
		
		private void Draw(TextViewDrawContext drawContext, IAdornment adornment) {
			this.UpdateIsActive();
			ITextView textView = this.View;
			IColumnGuideCollection columnGuides = textView.SyntaxEditor.ColumnGuides;
			// Nothing is drawn while inactive or when the editor has no guides.
			if (IsActive && (columnGuides != null) && (columnGuides.Count > 0)) {
				const int ColumnGuideLineSpacing = 1;
				int defaultCharacterWidth = textView.DefaultCharacterWidth;
				Rectangle bounds = drawContext.Bounds;
				Rectangle textAreaBounds = textView.TextAreaViewportBounds;

				// With a spacing of 1, the division leaves the value unchanged, so left is one
				// pixel before the text area's X.
				int left = (textAreaBounds.X - 1) / ColumnGuideLineSpacing;

				foreach (IColumnGuide guide in columnGuides) {
					double offset;
					switch (guide.Placement) {
						case ColumnGuidePlacement.Character:
							// Character placement multiplies by the default character width: 80
							// with an 8-pixel width gives an offset of 640. Absolute placement
							// uses the value as pixels.
							offset = defaultCharacterWidth * guide.PlacementValue;
							break;
						case ColumnGuidePlacement.Absolute:
							offset = guide.PlacementValue;
							break;
						default:
							throw new NotSupportedException(String.Format("Column guide placement '{0}' is not supported.", guide.Placement));
					}

					Padding textAreaPadding = textView.TextAreaPadding;
					// With left 19, padding 4, offset 640 and a horizontal scroll of 100, x = 563.
					// The fraction is truncated by the int cast.
					int x = (int)(left + textAreaPadding.Left + offset - textView.ScrollState.HorizontalAmount);
					Point start = new Point(x, bounds.Top);
					Point end = new Point(start.X, start.Y + bounds.Height);
					// A guide with no color of its own takes the draw context's column-guide
					// background color.
					Color color = guide.Color ?? TextViewDrawContext.ResolveColor(drawContext.ColumnGuidesBackground).Value;
					drawContext.DrawLine(start, end, color, guide.LineKind, (float)guide.Thickness);
				}
			}
		}

		private void OnLayout(object sender, TextViewTextAreaLayoutEventArgs e) {
			this.UpdateIsActive();
		}

		// Sets IsActive based on the print settings or editor area guides visible state
		private void UpdateIsActive() {
			IPrinterView printerView = this.View as IPrinterView;
			// Printer views follow PrintSettings, so printed output can show guides independently
			// of the on-screen setting.
			this.IsActive = (printerView != null ? printerView.SyntaxEditor.PrintSettings.AreColumnGuidesVisible : this.View.SyntaxEditor.AreColumnGuidesVisible);
		}
		
		public static void ADD(ITextView view) {
			new WhitespaceAdornmentCollection(view);
		}
		
		protected override void OnClosed() {
			this.View.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(this.OnLayout);
			
			if (this._adornment != null) {
				AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, this._adornment);
				this._adornment = null;
			}
			
			base.OnClosed();
		}

		/// <summary>
		/// Guides are painted during the view's render, so a full render invalidation is needed for
		/// a change of the active state to show.
		/// </summary>
		protected override void OnIsActiveChanged() {
			this.View.InvalidateRender();
		}
	}
}
