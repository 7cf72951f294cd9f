/*
 * Supplies the Office-classic default fills and metrics for bars, and paints the dockable toolbar
 * gripper and options button. The CreateDefault overrides build each fill from the current
 * ColorScheme: a solid fill when the relevant gradient stops are equal, and a gradient otherwise.
 * The metric overrides return fixed integers that do not depend on the scheme. The two Draw
 * overrides read the toolbar's DpiScaleFactor and scale most of their offsets through DpiHelper.
 * The options button picks one of three ToolBarDefaultOptionsButton fills from the link's draw
 * state, and BaseColorSchemeType replaces the whole ColorScheme before calling ResetAll.
 */
using QuaneniaSoftware.UI.WinForms.Drawing;
using System.Windows.Forms;
using System;
using GC = System.GC;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms.VisualStyles;
using System.ComponentModel.Design.Serialization;
using SWF = System.Windows.Forms;
using System.ComponentModel.Design;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	/// <summary>
	/// OfficeClassicBarRenderer - <c>WindowsClassicBarRenderer</c> subclass applying custom default metrics and graphics only.
	/// </summary>
	[TypeConverter(typeof(OfficeClassicBarRendererConverter))]
    public partial class OfficeClassicBarRenderer : WindowsClassicBarRenderer {
		
		/// <summary>
		/// Initializes a new instance of the OfficeClassicBarRenderer class.
		/// </summary>
		/// <param name="colorScheme">The <see cref="QuaneniaSoftware.UI.WinForms.Drawing.IWindowsColorScheme"/> to use as a base for the colors.</param>
		public OfficeClassicBarRenderer(QuaneniaSoftware.UI.WinForms.Drawing.IWindowsColorScheme colorScheme) : base(colorScheme) { }

		/// <summary>
		/// Initializes a new instance of the OfficeClassicBarRenderer class with the default color scheme.
		/// </summary>
		public OfficeClassicBarRenderer() : this(WindowsColorSchemeType.Unknown) { }

		/// <summary>
		/// Initializes a new instance of the OfficeClassicBarRenderer class.
		/// </summary>
		/// <param name="colorSchemeType">The <see cref="QuaneniaSoftware.UI.WinForms.Drawing.WindowsColorSchemeType"/> to use as a base for the colors.</param>
		public OfficeClassicBarRenderer(QuaneniaSoftware.UI.WinForms.Drawing.WindowsColorSchemeType colorSchemeType) : this(new WindowsColorScheme(colorSchemeType)) { }
		
		/// <summary>
		/// Returns the default <c>DockAreaBackgroundFill</c>.
		/// </summary>
        internal override QuaneniaSoftware.UI.WinForms.Drawing.BackgroundFill CreateDefaultDockAreaBackgroundFill() {
            // Equal begin and end colors give a flat fill. Otherwise a two-color gradient at angle
            // 0 runs from FormBackGradientBegin to FormBackGradientEnd.
            if (this.ColorScheme.FormBackGradientBegin == this.ColorScheme.FormBackGradientEnd) 
                return new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(this.ColorScheme.FormBackGradientBegin);
			else													  
                return new QuaneniaSoftware.UI.WinForms.Drawing.TwoColorLinearGradient(this.ColorScheme.FormBackGradientBegin, this.ColorScheme.FormBackGradientEnd, 0, QuaneniaSoftware.UI.WinForms.Drawing.TwoColorLinearGradientStyle.Normal); 
		}

		/// <summary>
		/// Returns the default <c>MenuDefaultAddRemoveButtonsColumnBackgroundFill</c>.
		/// </summary>
        internal override QuaneniaSoftware.UI.WinForms.Drawing.BackgroundFill CreateDefaultMenuDefaultAddRemoveButtonsColumnBackgroundFill()
        {
            // Only the End stop of the menu icon column gradient is used, so this column is a flat
            // fill in the last color of the image column's gradient.
            return new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(this.ColorScheme.MenuIconColumnBackGradientEnd);
		}

		/// <summary>
		/// Returns the default <c>MenuDefaultImageColumnBackgroundFill</c>.
		/// </summary>
        internal override QuaneniaSoftware.UI.WinForms.Drawing.BackgroundFill CreateDefaultMenuDefaultImageColumnBackgroundFill()
        {
            // A solid fill results only when all three stops are equal. Both other paths build the
            // same three-stop gradient at angle 0, so the nesting matters only for that one case.
            // For example, if Begin equals Middle but End differs, the result is still the
            // gradient.
            if (this.ColorScheme.MenuIconColumnBackGradientBegin == this.ColorScheme.MenuIconColumnBackGradientMiddle)
            {
                if (this.ColorScheme.MenuIconColumnBackGradientBegin == this.ColorScheme.MenuIconColumnBackGradientEnd)
                    return new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(this.ColorScheme.MenuIconColumnBackGradientBegin);
                else
                    return new QuaneniaSoftware.UI.WinForms.Drawing.MultiColorLinearGradient(this.ColorScheme.MenuIconColumnBackGradientBegin, this.ColorScheme.MenuIconColumnBackGradientMiddle, this.ColorScheme.MenuIconColumnBackGradientEnd, 0f);
            }
            else
                return new QuaneniaSoftware.UI.WinForms.Drawing.MultiColorLinearGradient(this.ColorScheme.MenuIconColumnBackGradientBegin, this.ColorScheme.MenuIconColumnBackGradientMiddle, this.ColorScheme.MenuIconColumnBackGradientEnd, 0f);
		}
		
		/// <summary>
		/// Returns the default <c>ToolBarDefaultBackgroundFill</c>.
		/// </summary>
        internal override QuaneniaSoftware.UI.WinForms.Drawing.BackgroundFill CreateDefaultToolBarDefaultBackgroundFill()
        {
            // Same rule as the image column, written as one condition, but the gradient runs at 90
            // degrees with BackgroundFillRotationType.FromEndpoints.
            if (this.ColorScheme.ToolBarBackGradientBegin == this.ColorScheme.ToolBarBackGradientMiddle &&
                this.ColorScheme.ToolBarBackGradientBegin == this.ColorScheme.ToolBarBackGradientEnd)
                return new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(this.ColorScheme.ToolBarBackGradientBegin);
            else
                return new QuaneniaSoftware.UI.WinForms.Drawing.MultiColorLinearGradient(this.ColorScheme.ToolBarBackGradientBegin, this.ColorScheme.ToolBarBackGradientMiddle, this.ColorScheme.ToolBarBackGradientEnd, 90f, BackgroundFillRotationType.FromEndpoints);
		}

		/// <summary>
		/// Returns the default <c>ToolBarDefaultCommandLinkSelectedBackgroundFill</c>.
		/// </summary>
        internal override QuaneniaSoftware.UI.WinForms.Drawing.BackgroundFill CreateDefaultToolBarDefaultCommandLinkSelectedBackgroundFill()
        {
            // Reuses the menu icon column colors rather than any toolbar colors. The structure
            // matches the image column fill, but the gradient runs at 90 degrees instead of 0.
            if (this.ColorScheme.MenuIconColumnBackGradientBegin == this.ColorScheme.MenuIconColumnBackGradientMiddle)
            {
                if (this.ColorScheme.MenuIconColumnBackGradientBegin == this.ColorScheme.MenuIconColumnBackGradientEnd)
                    return new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(this.ColorScheme.MenuIconColumnBackGradientBegin);
                else
                    return new QuaneniaSoftware.UI.WinForms.Drawing.MultiColorLinearGradient(this.ColorScheme.MenuIconColumnBackGradientBegin, this.ColorScheme.MenuIconColumnBackGradientMiddle, this.ColorScheme.MenuIconColumnBackGradientEnd, 90f);
            }
            else
                return new QuaneniaSoftware.UI.WinForms.Drawing.MultiColorLinearGradient(this.ColorScheme.MenuIconColumnBackGradientBegin, this.ColorScheme.MenuIconColumnBackGradientMiddle, this.ColorScheme.MenuIconColumnBackGradientEnd, 90f);
		}

		/// <summary>
		/// Gets the default <c>DockableToolBarOptionsButtonExtent</c>.
		/// </summary>
		internal override Int32 DefaultDockableToolBarOptionsButtonExtent {
			get {
				// A fixed value; it is neither scaled here nor taken from the color scheme.
				return 13;	
			}
		}
		
		/// <summary>
		/// Gets the default <c>ToolBarSeparatorExtent</c>.
		/// </summary>
		internal override Int32 DefaultToolBarSeparatorExtent {
			get {
				// The separator metrics that follow are fixed values: extent 6, near and far
				// padding 3 each, and line offset 1.
				return 6;	
			}
		}
		
		/// <summary>
		/// Gets the default <c>ToolBarSeparatorFarExtentPadding</c>.
		/// </summary>
		internal override Int32 DefaultToolBarSeparatorFarExtentPadding {
			get {
				return 3;	
			}
		}
		
		/// <summary>
		/// Gets the default <c>ToolBarSeparatorLineOffset</c>.
		/// </summary>
		internal override Int32 DefaultToolBarSeparatorLineOffset {
			get {
				return 1;	
			}
		}
		
		/// <summary>
		/// Gets the default <c>ToolBarSeparatorNearExtentPadding</c>.
		/// </summary>
		internal override Int32 DefaultToolBarSeparatorNearExtentPadding {
			get {
				return 3;	
			}
		}

		/// <summary>
		/// isDown selects the down-pointing glyph and false selects the right-pointing one.
		/// Horizontal toolbars pass false and vertical toolbars pass true.
		/// </summary>
		private void DrawOverflowGlyph(Graphics graphics, Int32 x, Int32 y, Color color, Boolean isDown, SizeF scaleFactor) {
			(isDown ? Glyphs.Office2003OptionsOverflowDown : Glyphs.Office2003OptionsOverflowRight).Draw(graphics, new Point(x, y), color, scaleFactor);
		}

		/// <summary>
		/// Gets or sets the <c>WindowsColorSchemeType</c> to use as a base for the colors.
		/// </summary>
		[Category("Appearance"), DefaultValue(WindowsColorSchemeType.Unknown), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), RefreshProperties(RefreshProperties.All), Description("The WindowsColorSchemeType to use as a base for the colors.")]
		public QuaneniaSoftware.UI.WinForms.Drawing.WindowsColorSchemeType BaseColorSchemeType {
			
			get {
				// No separate field backs this property; the value lives in the color scheme.
				// OfficeClassicBarRendererConverter serializes the renderer as a call to the
				// WindowsColorSchemeType constructor with this value.
				return this.ColorScheme.BaseColorSchemeType;
			}
			
			set {
                // Setting the current value again is a no-op, so the scheme is not rebuilt and
                // ResetAll does not run.
                if (this.ColorScheme.BaseColorSchemeType != value) {
                    // The whole scheme object is replaced, so every color read through ColorScheme
                    // afterward comes from the new base type.
                    this.ColorScheme = QuaneniaSoftware.UI.WinForms.Drawing.WindowsColorScheme.GetColorScheme(value);
					// Runs after the swap, so anything ResetAll re-derives reads the new scheme.
					this.ResetAll(this.ResetAllPropertiesOnSystemColorChange);
				}
			}
		
		}
		
		/// <summary>
		/// Occurs when a <c>DockableToolBar</c> gripper needs to be drawn.
		/// </summary>
		/// <param name="e">A <c>PaintEventArgs</c> that contains the event data.</param>
		/// <param name="bounds">The bounds of the element.</param>
		/// <param name="toolBar">The <c>DockableToolBar</c> that is partially drawing.</param>
		public override void DrawDockableToolBarGripper(System.Windows.Forms.PaintEventArgs e, Rectangle bounds, DockableToolBar toolBar) {
		  // All scaled offsets in the gripper come from the toolbar's own DPI factor, so each
		  // toolbar can scale differently.
		  SizeF scaleFactor = toolBar.DpiScaleFactor;
          // h is the offset of the light square behind each dark dot.
          int h = DpiHelper.ScaleInt32(1, scaleFactor);

          // Each dot cell is 3 by 3 at 100% scale, and cells are separated by one scaled pixel.
          Size size = DpiHelper.ScaleSize(new Size(3, 3), scaleFactor);
		  // A non-horizontal (vertical) toolbar gets a row of dots across its width; a horizontal
		  // toolbar gets a column of dots down its height.
		  if (toolBar.Orientation != Orientation.Horizontal) {
			// Nine scaled pixels of the width are held back before dots are counted. At scale 1
			// with a width of 30: (30-9)/(3+1) = 5 dots. A width below 9 gives zero or a negative
			// count, and the loop then draws nothing.
			int colCount = (bounds.Width - DpiHelper.ScaleInt32(9, scaleFactor)) / (size.Width + DpiHelper.ScaleInt32(1, scaleFactor));
			// The gaps between dots are added unscaled as colCount-1. With 5 dots: 5*3+4 = 19.
			Size totalSize = new Size(colCount * size.Width + (colCount - 1), size.Height);
			// Centers the run of dots. With width 30 and total 19, x = Left+5.
			Int32 x = bounds.Left + (bounds.Width - totalSize.Width) / 2;
			// Centers one dot vertically, then moves it down one unscaled pixel.
			Int32 y = bounds.Top + (bounds.Height - size.Height) / 2 + 1;
			for (Int32 col = 0; col < colCount; col++) {
              // The light square is drawn first, offset down and right by h. The dark square drawn
              // next overlaps it, leaving a light edge on the bottom and right.
              SolidColorBackgroundFill.Draw(e.Graphics, new Rectangle(x + h, y + h, size.Width - DpiHelper.ScaleInt32(1, scaleFactor), size.Height - DpiHelper.ScaleInt32(1, scaleFactor)), DecorationLightColor);
              SolidColorBackgroundFill.Draw(e.Graphics, new Rectangle(x, y, size.Width - DpiHelper.ScaleInt32(1, scaleFactor), size.Height - DpiHelper.ScaleInt32(1, scaleFactor)), DecorationDarkColor);
			  // Advances one cell plus a one-pixel gap, which matches the spacing used in the
			  // count.
			  x += size.Width + DpiHelper.ScaleInt32(1, scaleFactor);
			}
		  } else {
			// Same counting as the vertical case, applied to the height. For example, a height of
			// 25 at scale 1 gives (25-9)/4 = 4 dots.
			int rowCount = (bounds.Height - DpiHelper.ScaleInt32(9, scaleFactor)) / (size.Height + DpiHelper.ScaleInt32(1, scaleFactor));
			// With 4 dots the column is 4*3+3 = 15 tall.
			Size totalSize = new Size(size.Width, rowCount * size.Height + (rowCount - 1));
			Int32 x = bounds.Left + (bounds.Width - totalSize.Width) / 2 + 1;
			Int32 y = bounds.Top + (bounds.Height - totalSize.Height) / 2;
			for (Int32 row = 0; row < rowCount; row++) {
			  // In this branch the square size subtracts an unscaled 1, not a scaled one.
			  SolidColorBackgroundFill.Draw(e.Graphics, new Rectangle(x + h, y + h, size.Width - 1, size.Height - 1), DecorationLightColor);
			  SolidColorBackgroundFill.Draw(e.Graphics, new Rectangle(x, y, size.Width - 1, size.Height - 1), DecorationDarkColor);
			  y += size.Height + DpiHelper.ScaleInt32(1, scaleFactor);
			}
		  }
		}
		
		/// <summary>
		/// Occurs when a <c>DockableToolBar</c> options button needs to be drawn.
		/// </summary>
		/// <param name="e">A <c>PaintEventArgs</c> that contains the event data.</param>
		/// <param name="bounds">The bounds of the element.</param>
		/// <param name="toolBar">The <c>DockableToolBar</c> that is partially drawing.</param>
		/// <param name="link">The <c>BarPopupButtonLink</c> being drawn.</param>
		public override void DrawDockableToolBarOptionsButton(System.Windows.Forms.PaintEventArgs e, Rectangle bounds, DockableToolBar toolBar, BarPopupButtonLink link) {
          SizeF scaleFactor = toolBar.DpiScaleFactor;
          // The draw state is a flag set. Each of the three flags below is tested on its own, so
          // several can be true at once.
          UIElementDrawState drawState = link.GetDrawState();
          bool isActive = ((drawState & UIElementDrawState.Active) == UIElementDrawState.Active);
          bool isHot = ((drawState & UIElementDrawState.Hot) == UIElementDrawState.Hot);
          bool hasContainsMouse = ((drawState & UIElementDrawState.ContainsMouse) == UIElementDrawState.ContainsMouse);

          // Right-to-left mirrors the outline of a horizontal toolbar's button. The vertical
          // branch ignores this value.
          bool isRightToLeft = toolBar.IsRightToLeft;

          if (toolBar.Orientation == Orientation.Horizontal) {
			// The outline is a polygon with cut corners. Its point offsets (2, 3, 0.001) are in
			// unscaled pixels, and the GraphicsPath is disposed by the using block.
			using (GraphicsPath pathOutline = new GraphicsPath()) {
				if (isRightToLeft)
					pathOutline.AddLines(new PointF[] {
                                                 new PointF(bounds.Right+0.001f, bounds.Top-0.001f), 
                                                   new PointF(bounds.Left+2, bounds.Top),
                                                  new PointF(bounds.Left, bounds.Top+2),		 
                                              new PointF(bounds.Left, bounds.Bottom-3),
                                           new PointF(bounds.Left+3, bounds.Bottom),
                                         new PointF(bounds.Right+1, bounds.Bottom),
                                        new PointF(bounds.Right-2, bounds.Bottom-3),
                                               new PointF(bounds.Right-2, bounds.Top+2),
                                                      new PointF(bounds.Right, bounds.Top)}
					                );
				else
					pathOutline.AddLines(new PointF[] {
                                                  new PointF(bounds.Left-0.001f, bounds.Top-0.001f), 
                                                   new PointF(bounds.Right-2, bounds.Top),
                                                  new PointF(bounds.Right, bounds.Top+2),		 
                                              new PointF(bounds.Right, bounds.Bottom-3),
                                           new PointF(bounds.Right-3, bounds.Bottom),
                                         new PointF(bounds.Left-1, bounds.Bottom),
                                        new PointF(bounds.Left+2, bounds.Bottom-3),
                                               new PointF(bounds.Left+2, bounds.Top+2),
                                                      new PointF(bounds.Left, bounds.Top)}
					                );
				// Closing the figure joins the last point back to the first, so FillPath covers
				// the whole shape.
				pathOutline.CloseFigure();

				// Priority order: an open popup or the mouse inside gives the pressed fill;
				// otherwise active or hot gives the hot fill; otherwise the plain fill. For
				// example, a hot button with its popup open draws as pressed.
				if (link.HasActivePopup || hasContainsMouse) {
					// Each brush is created for these bounds with Sides.Left and disposed right
					// after the fill.
					using(Brush brush = ToolBarDefaultOptionsButtonPressedBackgroundFill.GetBrush(bounds, QuaneniaSoftware.UI.WinForms.Drawing.Sides.Left))
						e.Graphics.FillPath(brush, pathOutline);
				} else if (isActive || isHot) {
					using(Brush brush = ToolBarDefaultOptionsButtonHotBackgroundFill.GetBrush(bounds, QuaneniaSoftware.UI.WinForms.Drawing.Sides.Left))
						e.Graphics.FillPath(brush, pathOutline);
				} else {
					using(Brush brush = ToolBarDefaultOptionsButtonBackgroundFill.GetBrush(bounds, QuaneniaSoftware.UI.WinForms.Drawing.Sides.Left))
						e.Graphics.FillPath(brush, pathOutline);
				}
				// The arrow box is 6 by 6 at 100% scale, and offset is the shadow shift.
				Size size = DpiHelper.ScaleSize(new Size(6, 6), scaleFactor);
				Int32 offset = DpiHelper.ScaleInt32(1, scaleFactor);

				// Centered horizontally, then nudged 2 pixels right, or 1 pixel left in
				// right-to-left. At scale 1 with Left 0 and Width 13: x = (13-6)/2+2 = 5.
				Int32 x = bounds.Left + (bounds.Width - size.Width) / 2 + DpiHelper.ScaleInt32(isRightToLeft ? -1 : 2, scaleFactor);
				// Sits 3 scaled pixels above the bottom. With Bottom 24: y = 24-6-3 = 15.
				Int32 y = bounds.Bottom - size.Height - DpiHelper.ScaleInt32(3, scaleFactor);

				// White is drawn first, shifted by offset. The black arrow drawn over it leaves a
				// white edge below and to the right.
				DrawOptionsButtonArrowDecoration(e.Graphics, x + offset, y + offset, Color.White, false, scaleFactor);
				DrawOptionsButtonArrowDecoration(e.Graphics, x, y, Color.Black, false, scaleFactor);

				// The overflow glyph appears only when some command links did not fit on the
				// toolbar.
				if (toolBar.HasOverflowedCommandLinks) {
					size = DpiHelper.ScaleSize(new Size(6, 3), scaleFactor);

					x = bounds.Left + (bounds.Width - size.Width) / 2 + DpiHelper.ScaleInt32(isRightToLeft ? -1 : 1, scaleFactor);
					// Centers the 3-pixel-tall glyph in the space between the top and the arrow's
					// y. With Top 0 and y 15: (15-3)/2 = 6.
					y = bounds.Top + (y - bounds.Top - size.Height) / 2;

					// The same white-then-black pairing as the arrow.
					DrawOverflowGlyph(e.Graphics, x + offset, y + offset, Color.White, false, scaleFactor);
					DrawOverflowGlyph(e.Graphics, x, y, Color.Black, false, scaleFactor);
				}
			}
		  } else {
			// The vertical outline is not mirrored for right-to-left, and its fills below use
			// Sides.Bottom instead of Sides.Left.
			using (GraphicsPath pathOutline = new GraphicsPath()) {
			  pathOutline.AddLines(new PointF[] {
                                           new PointF(bounds.Left-0.001f, bounds.Top-1-0.001f),
                                            new PointF(bounds.Left+2, bounds.Top+2),
                                        new PointF(bounds.Right-3, bounds.Top+2),
                                        new PointF(bounds.Right, bounds.Top-1),
                                        new PointF(bounds.Right, bounds.Bottom-3),
                                        new PointF(bounds.Right-3, bounds.Bottom),
                                        new PointF(bounds.Left+2, bounds.Bottom),
                                        new PointF(bounds.Left, bounds.Bottom-3),
                                        new PointF(bounds.Left, bounds.Top)}
				                  );
			  // Closes the outline back to its first point so the fill is complete.
			  pathOutline.CloseFigure();

			  // The same priority as the horizontal branch: pressed, then hot or active, then
			  // plain.
			  if (link.HasActivePopup || hasContainsMouse) {
				using(Brush brush = ToolBarDefaultOptionsButtonPressedBackgroundFill.GetBrush(bounds, QuaneniaSoftware.UI.WinForms.Drawing.Sides.Bottom))
					e.Graphics.FillPath(brush, pathOutline);
			  } else if (isActive || isHot) {
				using(Brush brush = ToolBarDefaultOptionsButtonHotBackgroundFill.GetBrush(bounds, QuaneniaSoftware.UI.WinForms.Drawing.Sides.Bottom))
				  e.Graphics.FillPath(brush, pathOutline);
			  } else {
				using(Brush brush = ToolBarDefaultOptionsButtonBackgroundFill.GetBrush(bounds, QuaneniaSoftware.UI.WinForms.Drawing.Sides.Bottom))
				  e.Graphics.FillPath(brush, pathOutline);
			  }
			  Size size = DpiHelper.ScaleSize(new Size(6, 6), scaleFactor);
			  Int32 offset = DpiHelper.ScaleInt32(1, scaleFactor);

			  // The arrow sits near the left edge: Left+6-3, or Left+3 at scale 1. It is centered
			  // vertically and moved down 2 pixels.
			  Int32 x = bounds.Left + size.Width - DpiHelper.ScaleInt32(3, scaleFactor);
			  Int32 y = bounds.Top + (bounds.Height - size.Height) / 2 + DpiHelper.ScaleInt32(2, scaleFactor);

			  // true selects the vertical form of the arrow decoration, again white first, then
			  // black.
			  DrawOptionsButtonArrowDecoration(e.Graphics, x + offset, y + offset, Color.White, true, scaleFactor);
			  DrawOptionsButtonArrowDecoration(e.Graphics, x, y, Color.Black, true, scaleFactor);

			  if (toolBar.HasOverflowedCommandLinks) {
				// The overflow glyph is 3 wide and 6 tall here, pointing down.
				size = DpiHelper.ScaleSize(new Size(3, 6), scaleFactor);

				// Centers the glyph in the space to the right of the 6-pixel arrow. With Left 0
				// and Right 24 at scale 1: arrow x = 3, so the glyph x = 3+6+(24-9-3)/2 = 15.
				x = x + DpiHelper.ScaleInt32(6, scaleFactor) + (bounds.Right - (x + DpiHelper.ScaleInt32(6, scaleFactor)) - size.Width) / 2;
				// Centered vertically, then moved down one scaled pixel.
				y = bounds.Top + (bounds.Height - size.Height) / 2 + DpiHelper.ScaleInt32(1, scaleFactor);

				// The same white-then-black pairing as the arrow.
				DrawOverflowGlyph(e.Graphics, x + offset, y + offset, Color.White, true, scaleFactor);
				DrawOverflowGlyph(e.Graphics, x, y, Color.Black, true, scaleFactor);
			  }
			}
		  }
		}
    }
}
