namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using QuaneniaSoftware.UI.WinForms.Drawing;

	/// <summary>
	/// Represents a class containing docking glyphs that can be drawn at a fixed size or drawn at any size with vector logic.
	/// </summary>
	internal abstract class Glyphs {
		/// <summary>
		/// Each field backs one static property below and holds a single shared instance, created
		/// on first access.
		/// </summary>
		private static Glyph _closeGlyph;
		private static Glyph _optionsGlyph;
		private static Glyph _pinInGlyph;
		private static Glyph _pinOutGlyph;
		private static Glyph _scrollDownArrow;
		private static Glyph _scrollArrow;
		private static Glyph _scrollRightArrow;
		private static Glyph _scrollUpArrow;
		private static Glyph _scrollDownArrowDisabled;
		private static Glyph _scrollArrowDisabled;
		private static Glyph _scrollRightArrowDisabled;
		private static Glyph _scrollUpArrowDisabled;
		private static Glyph _tabStripOptions;
		private static Glyph _tabStripOptionsWithOverflow;
		
		/// <summary>
		/// a close button based on the current drawing scale
		/// </summary>
		public static Glyph Close {
			get {
				// Created lazily on first access, then returned for every later call. The check
				// and assignment are not synchronized.
				if (_closeGlyph == null)
					_closeGlyph = new CloseGlyph();
				return _closeGlyph;
			}
		}

		/// <summary>
		/// an options button for the auto hide strip based on the current drawing scale
		/// </summary>
		public static Glyph Options {
			get {
				if (_optionsGlyph == null)
					_optionsGlyph = new OptionsGlyph();
				return _optionsGlyph;
			}
		}

		/// <summary>
		/// a push pin in icon for the auto hide window title based on the current drawing scale
		/// </summary>
		public static Glyph PinIn {
			get {
				if (_pinInGlyph == null)
					_pinInGlyph = new PinGlyph(Orientation.Vertical);
				return _pinInGlyph;
			}
		}

		/// <summary>
		/// a push pin out icon for the auto hide window title based on the current drawing scale
		/// </summary>
		public static Glyph PinOut {
			get {
				if (_pinOutGlyph == null)
					_pinOutGlyph = new PinGlyph(Orientation.Horizontal);
				return _pinOutGlyph;
			}
		}
		
		/// <summary>Gets a scroll down (left depending on orientation) arrow that is disabled.</summary>
		/// <value>The scroll down (left depending on orientation) arrow that is disabled.</value>
		public static Glyph ScrollDownArrowDisabled {
			get {
				if (_scrollDownArrowDisabled == null)
					_scrollDownArrowDisabled = new ScrollArrowGlyph(ArrowDirection.Down, false);
				return _scrollDownArrowDisabled;
			}
		}
		
		/// <summary>Gets a scroll down (left depending on orientation) arrow that is enabled.</summary>
		/// <value>The scroll down (left depending on orientation) arrow that is enabled.</value>
		public static Glyph ScrollDownArrowEnabled {
			get {
				if (_scrollDownArrow == null)
					_scrollDownArrow = new ScrollArrowGlyph(ArrowDirection.Down, true);
				return _scrollDownArrow;
			}
		}
		
		/// <summary>Gets a scroll left arrow that is disabled.</summary>
		/// <value>The scroll left arrow that is disabled.</value>
		public static Glyph ScrollLeftArrowDisabled {
			// _scrollArrow and _scrollArrowDisabled hold the left-pointing arrows, despite their
			// unqualified names.
			get { return _scrollArrowDisabled ?? (_scrollArrowDisabled = new ScrollArrowGlyph(ArrowDirection.Left, false)); }
		}
		
		/// <summary>Gets a scroll left arrow that is enabled.</summary>
		/// <value>The scroll left arrow that is enabled.</value>
		public static Glyph ScrollLeftArrowEnabled {
			get { return _scrollArrow ?? (_scrollArrow = new ScrollArrowGlyph(ArrowDirection.Left, true)); }
		}
		
		/// <summary>Gets a scroll right arrow that is disabled.</summary>
		/// <value>The scroll right arrow that is disabled.</value>
		public static Glyph ScrollRightArrowDisabled {
			get {
				if (_scrollRightArrowDisabled == null)
					_scrollRightArrowDisabled = new ScrollArrowGlyph(ArrowDirection.Right, false);
				return _scrollRightArrowDisabled;
			}
		}
		
		/// <summary>Gets a scroll right arrow that is enabled.</summary>
		/// <value>The scroll right arrow that is enabled.</value>
		public static Glyph ScrollRightArrowEnabled {
			get {
				if (_scrollRightArrow == null)
					_scrollRightArrow = new ScrollArrowGlyph(ArrowDirection.Right, true);
				return _scrollRightArrow;
			}
		}
		
		/// <summary>Gets a scroll up (right depending on orientation) arrow that is enabled.</summary>
		/// <value>The scroll up (right depending on orientation) arrow that is enabled.</value>
		public static Glyph ScrollUpArrowEnabled {
			get { return _scrollUpArrow ?? (_scrollUpArrow = new ScrollArrowGlyph(ArrowDirection.Up, true)); }
		}
		
		/// <summary>Gets a scroll up (right depending on orientation) arrow that is disabled.</summary>
		/// <value>The scroll up (right depending on orientation) arrow that is disabled.</value>
		public static Glyph ScrollUpArrowDisabled {
			get {
				if (_scrollUpArrowDisabled == null)
					_scrollUpArrowDisabled = new ScrollArrowGlyph(ArrowDirection.Up, false);
				return _scrollUpArrowDisabled;
			}
		}
		
		/// <summary>
		/// a tab strip options image
		/// </summary>
		public static Glyph TabStripOptions {
			get {
				if (_tabStripOptions == null)
					_tabStripOptions = new TabStripOptionsGlyph(false);
				return _tabStripOptions;
			}
		}

		/// <summary>
		/// a tab strip options image for when there is an overflow
		/// </summary>
		public static Glyph TabStripOptionsWithOverflow {
			get {
				if (_tabStripOptionsWithOverflow == null)
					_tabStripOptionsWithOverflow = new TabStripOptionsGlyph(true);
				return _tabStripOptionsWithOverflow;
			}
		}

		#region CloseGlyph Class
		
		/// <summary>
		/// A vector image for a close button.
		/// </summary>
		private class CloseGlyph : Glyph {
			//----------------------------------------------------------
			/// <summary>
			/// Gets the points of the polygon to draw.
			/// </summary>
			/// <param name="scale">The scale at which to return the points.</param>
			/// <returns>A collection of points where each always has an X and Y value.</returns>
			private PointF[] GetGlyphPoints(SizeF scale) {
				// Any scale other than exactly 1 uses a 10x8 X outline made of two crossing
				// strokes, whose size GetUnscaledSize returns in step.
				if (scale.Width != 1)
					return new PointF[] {
						new PointF(0,0), new PointF(4,4), new PointF(0,8), new PointF(2,8), new PointF(5,5), new PointF(8,8),
						new PointF(10,8), new PointF(6,4), new PointF(10,0), new PointF(8,0), new PointF(5,3), new PointF(2,0)
					};
				
				// At exactly 1 a pixel-aligned outline is used instead. Its points span 0..7, one
				// less than the 8x8 size reported. The last point repeats the first to close the
				// shape.
				return new PointF[] {
					new PointF(0,0), new PointF(1,0), new PointF(3,2), new PointF(4,2), new PointF(6,0), new PointF(7,0),
					new PointF(7,1), new PointF(5,3), new PointF(5,4), new PointF(7,6), new PointF(7,7), new PointF(6,7),
					new PointF(4,5), new PointF(3,5), new PointF(1,7), new PointF(0,7), new PointF(0,6), new PointF(2,4),
					new PointF(2,3), new PointF(0,1), new PointF(0,0)
				};
			}

			//----------------------------------------------------------
			/// <summary>
			/// Draws the glyph using the specified <see cref="Graphics"/> object.
			/// </summary>
			/// <param name="graphics">The <see cref="Graphics"/> to use for drawing.</param>
			/// <param name="point">The <see cref="Point"/> where the glyph is positioned.</param>
			/// <param name="foreColor">The <see cref="Color"/> to use for the foreground of the image.</param>
			/// <param name="scale">The <see cref="SizeF"/> to use for scaling.</param>
			protected override void DrawCore(Graphics graphics, Point point, Color foreColor, SizeF scale) {
				// A fill is passed only at scale 1 or below; above 1 only the outline colour is
				// passed. A scale below 1 still takes the 10x8 point set, because GetGlyphPoints
				// tests for != 1, not <= 1.
				Color? fillColor = scale.Width <= 1 ? (Color?)foreColor : null;
				this.DrawPolygon(graphics, point, this.GetGlyphPoints(scale), fillColor, foreColor, scale);
			}
			
			//----------------------------------------------------------
			/// <summary>
			/// Returns the size of the glyph at a scale of 1.0.
			/// </summary>
			/// <param name="scale">The scale at which to return the size.</param>
			/// <returns>The <see cref="Size"/> of the glyph.</returns>
			protected override Size GetUnscaledSize(SizeF scale) {
				// These sizes must match the point set that GetGlyphPoints chooses for the same
				// scale.
				return scale.Width != 1 ? new Size(10, 8) : new Size(8, 8);
			}
		}
		
		#endregion

		#region OptionsGlyph Class
		
		/// <summary>
		/// A vector image for an options drop-down.
		/// </summary>
		private class OptionsGlyph : Glyph {
			//----------------------------------------------------------
			/// <summary>
			/// Draws the glyph using the specified <see cref="Graphics"/> object.
			/// </summary>
			/// <param name="graphics">The <see cref="Graphics"/> to use for drawing.</param>
			/// <param name="point">The <see cref="Point"/> where the glyph is positioned.</param>
			/// <param name="color">The <see cref="Color"/> to use for the foreground of the image.</param>
			/// <param name="scale">The <see cref="SizeF"/> to use for scaling.</param>
			protected override void DrawCore(Graphics graphics, Point point, Color color, SizeF scale) {
				Size size = this.GetUnscaledSize(scale);
				// The tip of the triangle sits at the horizontal middle.
				float center = size.Width / 2F;
				
				// At 1:1 the width is 7, so 3.5 is floored to 3 to keep the tip on a whole pixel.
				// At other scales the width is 8 and the middle is exactly 4.
				if (scale.Width == 1)
					center = (float)Math.Floor(center);
				
				PointF[] points = new PointF[] {
					new PointF(0, 0),
					new PointF(size.Width, 0),
					new PointF(center, size.Height)
				};
				
				this.DrawPolygon(graphics, point, points, null, color, scale);
			}
			
			//----------------------------------------------------------
			/// <summary>
			/// Returns the size of the glyph at a scale of 1.0.
			/// </summary>
			/// <param name="scale">The scale at which to return the size.</param>
			/// <returns>The <see cref="Size"/> of the glyph.</returns>
			protected override Size GetUnscaledSize(SizeF scale) {
				// The odd width of 7 at 1:1 gives a single-pixel tip column; the vector width is
				// 8.
				return scale.Width != 1 ? new Size(8, 4) : new Size(7, 4);
			}
		}
		
		#endregion

		#region PinGlyph Class
		
		/// <summary>
		/// A vector image for a push pin icon.
		/// </summary>
		private class PinGlyph : Glyph {
			private readonly Orientation _orientation;
			/// <summary>
			/// Each thread keeps its own copy of the pin region, created on first use on that
			/// thread, because a GDI+ Region object is not shared across threads here. Nothing in
			/// this class disposes it.
			/// </summary>
			[ThreadStatic] private static Region _region;

			//----------------------------------------------------------
			/// <summary>
			/// Initializes a new instance of the <see cref="PinGlyph"/> class.
			/// </summary>
			/// <param name="orientation">An <see cref="Orientation"/> that determines how the pin will drawn.</param>
			public PinGlyph(Orientation orientation) {
				_orientation = orientation;
			}

			//----------------------------------------------------------
			/// <summary>
			/// Gets the <see cref="Region"/> representing the pin.
			/// </summary>
			private static Region GlyphRegion {
				get { return _region ?? (_region = CreateGlyphRegion()); }
			}

			//----------------------------------------------------------
			/// <summary>
			/// Creates the <see cref="Region"/> for rendering the glyph.
			/// </summary>
			private static Region CreateGlyphRegion() {
				// The pin is built at 1:1 pixel units. The head is a 5x5 block at x=1 with a 2x4
				// hole at (2,1), which leaves a one-pixel frame open at the bottom edge.
				Region region = new Region(new Rectangle(1, 0, 5, 5));
				region.Exclude(new Rectangle(2, 1, 2, 4));
				// The crossbar is 7 wide at y=5. It sets the overall width of 7 that the vertical
				// size reports.
				region.Union(new Rectangle(0, 5, 7, 1));
				// The needle is 1 wide and runs from y=5 to y=8, so the shape is 9 tall. This must
				// stay in step with GetUnscaledSize, which returns 7x9.
				region.Union(new Rectangle(3, 5, 1, 4));
				return region;
			}

			//----------------------------------------------------------
			/// <summary>
			/// Draws the glyph using the specified <see cref="Graphics"/> object.
			/// </summary>
			/// <param name="graphics">The <see cref="Graphics"/> to use for drawing.</param>
			/// <param name="point">The <see cref="Point"/> where the glyph is positioned.</param>
			/// <param name="color">The <see cref="Color"/> to use for the foreground of the image.</param>
			/// <param name="scale">The <see cref="SizeF"/> to use for scaling.</param>
			protected override void DrawCore(Graphics graphics, Point point, Color color, SizeF scale) {
				// The translate, scale and rotate calls change the caller's Graphics. They are
				// made inside a temporary state so they are undone when the block ends.
				using (DrawingHelper.CreateTemporaryGraphicsState(graphics)) {
					graphics.TranslateTransform(point.X, point.Y);
					
					// At exactly 1:1 no scale transform is added, so the region's pixel rectangles
					// land on whole device pixels.
					if (scale.Width != 1 || scale.Height != 1)
						graphics.ScaleTransform(scale.Width, scale.Height);
					
					// The same region serves both pins. The horizontal pin is the vertical one
					// turned a quarter turn.
					if (_orientation == Orientation.Horizontal) {
						// A 90 degree turn maps a local (x, y) to (-y, x), which would put the pin
						// left of the origin.
						graphics.RotateTransform(90);
						// Shifting by -9, the horizontal width and also the vertical pin's height,
						// maps local y in 0..9 to x in 9..0. The rotated pin then sits in the 9x7
						// box starting at point.
						graphics.TranslateTransform(0, this.GetUnscaledSize(scale).Width * -1);
					}

					using (Brush brush = new SolidBrush(color))
						graphics.FillRegion(brush, GlyphRegion);
				}
			}
			
			//----------------------------------------------------------
			/// <summary>
			/// Returns the size of the glyph at a scale of 1.0.
			/// </summary>
			/// <param name="scale">The scale at which to return the size.</param>
			/// <returns>The <see cref="Size"/> of the glyph.</returns>
			protected override Size GetUnscaledSize(SizeF scale) {
				// The horizontal size is the vertical size with width and height swapped, matching
				// the 90 degree turn in DrawCore.
				return _orientation == Orientation.Vertical ? new Size(7, 9) : new Size(9, 7);
			}
		}
		
		#endregion
		
		#region ScrollArrowGlyph Class
		
		/// <summary>
		/// A vector image for scroll arrows.
		/// </summary>
		private class ScrollArrowGlyph : Glyph {
			private readonly ArrowDirection _direction;
			private readonly bool _isEnabled;
			
			//----------------------------------------------------------
			/// <summary>
			/// Initializes a new instance of the <see cref="ScrollArrowGlyph"/> class.
			/// </summary>
			/// <param name="direction">An <see cref="ArrowDirection"/> for the glyph.</param>
			/// <param name="isEnabled">Determines whether this scroll arrow is enabled.</param>
			public ScrollArrowGlyph(ArrowDirection direction, bool isEnabled) {
				_direction = direction;
				_isEnabled = isEnabled;
			}
			
			//----------------------------------------------------------
			/// <summary>
			/// Gets the points of the polygon to draw.
			/// </summary>
			/// <param name="scale">The scale at which to return the points.</param>
			/// <returns>A collection of points where each always has an X and Y value.</returns>
			private PointF[] GetGlyphPoints(SizeF scale) {
				// The points always use the base size and ignore the scale argument. Scaling is
				// passed on to DrawPolygon separately.
				Size unscaledSize = this.GetBaseSize();
				
				switch (_direction) {
					case ArrowDirection.Left:
						return new PointF[] {
							new PointF(unscaledSize.Width, 0),
							new PointF(unscaledSize.Width, unscaledSize.Height),
							new PointF(0, unscaledSize.Height / 2F)
						};
					case ArrowDirection.Right:
						return new PointF[] {
							new PointF(0, 0),
							new PointF(0, unscaledSize.Height),
							new PointF(unscaledSize.Width, unscaledSize.Height / 2F)
						};
					case ArrowDirection.Up:
						return new PointF[] {
							new PointF(0, unscaledSize.Height),
							new PointF(unscaledSize.Width, unscaledSize.Height),
							new PointF(unscaledSize.Width / 2F, 0)
						};
					case ArrowDirection.Down:
						return new PointF[] {
							new PointF(0, 0),
							new PointF(unscaledSize.Width, 0),
							new PointF(unscaledSize.Width / 2F, unscaledSize.Height)
						};
					// Only the four ArrowDirection values are handled; any other value throws.
					default:
						throw new InvalidEnumArgumentException("direction", (int)_direction, typeof(ArrowDirection));
				}
			}

			//----------------------------------------------------------
			/// <summary>
			/// Gets the unscaled size of the arrow.
			/// </summary>
			private Size GetBaseSize() {
				switch (_direction) {
					case ArrowDirection.Left:
					case ArrowDirection.Right:
						return new Size(4, 8);
					case ArrowDirection.Up:
					case ArrowDirection.Down:
						return new Size(8, 4);
					default:
						throw new InvalidEnumArgumentException("direction", (int)_direction, typeof(ArrowDirection));
				}
			}

			//----------------------------------------------------------
			/// <summary>
			/// Draws the glyph using the specified <see cref="Graphics"/> object.
			/// </summary>
			/// <param name="graphics">The <see cref="Graphics"/> to use for drawing.</param>
			/// <param name="point">The <see cref="Point"/> where the glyph is positioned.</param>
			/// <param name="foreColor">The <see cref="Color"/> to use for the foreground of the image.</param>
			/// <param name="scale">The <see cref="SizeF"/> to use for scaling.</param>
			protected override void DrawCore(Graphics graphics, Point point, Color foreColor, SizeF scale) {
				// A disabled arrow is passed no outline colour, only the fill, so it differs from
				// the enabled arrow only in the outline.
				Color? outlineColor = _isEnabled ? (Color?)foreColor : null;
				this.DrawPolygon(graphics, point, this.GetGlyphPoints(scale), foreColor, outlineColor, scale);
			}
			
			//----------------------------------------------------------
			/// <summary>
			/// Returns the size of the glyph at a scale of 1.0.
			/// </summary>
			/// <param name="scale">The scale at which to return the size.</param>
			/// <returns>The <see cref="Size"/> of the glyph.</returns>
			protected override Size GetUnscaledSize(SizeF scale) {
				// At 1:1 the reported size is one pixel larger in each direction than the points
				// span. For example, a left arrow spans 4x8 but reports 5x9.
				Size unscaledSize = this.GetBaseSize();
				if (scale.Width == 1)
					unscaledSize = new Size(unscaledSize.Width + 1, unscaledSize.Height + 1);
				return unscaledSize;
			}
		}
		
		#endregion
		
		#region TabStripOptionsGlyph Class
		
		/// <summary>
		/// A vector image for a tab strip options drop down.
		/// </summary>
		private class TabStripOptionsGlyph : Glyph {
			private readonly bool _hasOverflow;

			//----------------------------------------------------------
			/// <summary>
			/// Initializes a new instance of the <see cref="TabStripOptionsGlyph"/> class.
			/// </summary>
			/// <param name="hasOverflow">Determines whether the glyph will indicate overflow is available on a tab strip.</param>
			public TabStripOptionsGlyph(bool hasOverflow) {
				_hasOverflow = hasOverflow;
			}

			//----------------------------------------------------------
			/// <summary>
			/// Draws the glyph using the specified <see cref="Graphics"/> object.
			/// </summary>
			/// <param name="graphics">The <see cref="Graphics"/> to use for drawing.</param>
			/// <param name="point">The <see cref="Point"/> where the glyph is positioned.</param>
			/// <param name="color">The <see cref="Color"/> to use for the foreground of the image.</param>
			/// <param name="scale">The <see cref="SizeF"/> to use for scaling.</param>
			protected override void DrawCore(Graphics graphics, Point point, Color color, SizeF scale) {
				Size size = this.GetUnscaledSize(scale);
				
				if (_hasOverflow) {
					// The overflow marker is a bar 2 units high across the full width, drawn at
					// the top.
					Size barSize = new Size(size.Width, 2);
					PointF[] bar = new PointF[] {
						new PointF(0, 0),
						new PointF(barSize.Width, 0),
						new PointF(barSize.Width, barSize.Height),
						new PointF(0, barSize.Height)
					};
					
					this.DrawPolygon(graphics, point, bar, null, color, scale);
				}
				
				Size arrowSize = new Size(size.Width, 4);
				// The arrow takes the bottom 4 units. With a height of 8, top is 4, which leaves a
				// 2-unit gap below the bar.
				int top = size.Height - arrowSize.Height;
				// At 1:1 the width is 7 and 3.5 floors to 3. At other scales the width is 8 and
				// the middle is exactly 4.
				float center = arrowSize.Width / 2F;
				if (scale.Width == 1)
					center = (float)Math.Floor(center);
				
				PointF[] points = new PointF[] {
					new PointF(0, top),
					new PointF(arrowSize.Width, top),
					new PointF(center, top + arrowSize.Height)
				};
				
				this.DrawPolygon(graphics, point, points, null, color, scale);
			}
			
			//----------------------------------------------------------
			/// <summary>
			/// Returns the size of the glyph at a scale of 1.0.
			/// </summary>
			/// <param name="scale">The scale at which to return the size.</param>
			/// <returns>The <see cref="Size"/> of the glyph.</returns>
			protected override Size GetUnscaledSize(SizeF scale) {
				// The height is 8 at every scale, so the bar-and-arrow layout keeps the same
				// vertical spacing.
				return scale.Width == 1 ? new Size(7, 8) : new Size(8, 8);
			}
		}
		
		#endregion
	}
}
