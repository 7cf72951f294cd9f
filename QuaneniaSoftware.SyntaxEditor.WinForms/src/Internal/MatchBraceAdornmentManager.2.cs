/*
 * Paints one caret-sized indicator as a filled rectangle, sized by Width and Height and tinted by
 * Color with an alpha taken from Opacity. A size change forces a new measure, while an opacity
 * change only forces a repaint. When the owning editor uses an inverted caret, a visible indicator
 * queues an inversion of its bounds instead of painting color.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal {
	internal partial class MatchBraceAdornmentManager {

		private class IndicatorElement : UIElement {

			private int _height;
			private double _opacity;
			private int _width;
			private Color _color;
			private IEditorView _view;
			
			/// <summary>
			/// Always false, so the indicator never claims a point as its own during hit testing.
			/// </summary>
			public override bool ContainsLocation(Point location) {
				return false;
			}

			/// <summary>
			/// The setter does not invalidate, so a new color appears only on the next repaint, for
			/// example one triggered by an Opacity change.
			/// </summary>
			public Color Color {
				get { return this._color; }
				set { this._color = value; }
			}
			
			public int Height {
				get { return this._height; }
				set {
					if (this._height != value) {
						this._height = value;
						this.InvalidateMeasure();
					}
				}
			}

			protected override Size MeasureOverride(Graphics context, Size proposedSize) {
				return new Size(this.Width, this.Height);
			}

			protected override void OnRender(PaintEventArgs drawContext) {
				if (this._opacity == 0)
					return;
					
				// Any positive opacity takes the inverted-caret path, so in that mode the color
				// and alpha below are never used.
				if (this._opacity > 0) {
					ITextView view = this.View;
					if (view?.SyntaxEditor?.UseInvertedCaret == true) {
						this.AddPendingGraphicsInversion(this.Bounds);
						return;
					}
				}

				Color color = this.Color;
				// The opacity is clamped to the 0..1 range and then scaled to an alpha byte with
				// truncation: 0.4 gives alpha 102, and a negative value gives 0. At an opacity of
				// 1 or more, the color is used as set.
				if (this._opacity < 1)
					color = Color.FromArgb((int)(Math.Max(0, Math.Min(1, this._opacity)) * 255), color);

				using (SolidBrush brush = new SolidBrush(color))
					drawContext.Graphics.FillRectangle(brush, this.Bounds);
			}

			public double Opacity {
				get { return this._opacity; }
				set {
					if (this._opacity != value) {
						this._opacity = value;
						this.Invalidate();
					}
				}
			}
			
			public IEditorView View {
				get { return this._view; }
				set { this._view = value; }
			}

			public int Width {
				get { return this._width; }
				set {
					if (this._width != value) {
						this._width = value;
						this.InvalidateMeasure();
					}
				}
			}
		}
	}
}
