namespace QuaneniaSoftware.UI.WinForms.Drawing
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using WF = System.Windows.Forms;

	/// <summary>
	/// Represents a themed rendering system.
	/// </summary>
	public class ThemedToolStripProfessionalRenderer : WF.ToolStripProfessionalRenderer
	{
		/// <summary>
		/// Typed reference to the same table given to the base, used to reach ColorScheme and
		/// ColorSchemeResolved without casting.
		/// </summary>
		private readonly ThemedProfessionalColorTable colorTable;
		/// <summary>
		/// Shared by every renderer instance and keyed by scale and color. Bitmaps are handed out
		/// as menu images without copies and are never removed or disposed here, so no caller may
		/// dispose one.
		/// </summary>
		private static readonly Dictionary<string, Image> richMenuImageCheckBitmaps = new Dictionary<string, Image>();

		/// <summary>
		/// Initializes a new instance of the `ThemedToolStripProfessionalRenderer` class.
		/// </summary>
		public ThemedToolStripProfessionalRenderer() : this(new ThemedProfessionalColorTable())
		{
		}

		/// <summary>
		/// Initializes a new instance of the `ThemedToolStripProfessionalRenderer` class.
		/// </summary>
		/// <param name="colorTable">The associated <see cref="ThemedProfessionalColorTable"/>.</param>
		private ThemedToolStripProfessionalRenderer(ThemedProfessionalColorTable colorTable) : base(colorTable)
		{
			this.colorTable = colorTable;
		}

		/// <summary>
		/// Gets the actual <see cref="IWindowsColorScheme"/> to use when drawing. If the <see cref="ThemedToolStripProfessionalRenderer.ColorScheme"/> property is <see langword="null"/>, the <see cref="WindowsColorScheme.WindowsDefault"/> instance is returned.
		/// </summary>
		/// <value>The actual <see cref="IWindowsColorScheme"/> to use when drawing.</value>
		internal IWindowsColorScheme ColorSchemeResolved => colorTable.ColorSchemeResolved;

		/// <summary>
		/// Gets or sets the <see cref="IWindowsColorScheme"/> to use when drawing.
		/// </summary>
		/// <value>The <see cref="IWindowsColorScheme"/> to use when drawing.</value>
		public IWindowsColorScheme ColorScheme
		{
			get
			{
				return colorTable.ColorScheme;
			}
			set
			{
				// The renderer keeps no scheme of its own. The table reads it on every color
				// lookup, so a new scheme applies at the next paint, though nothing here triggers
				// that repaint.
				colorTable.ColorScheme = value;
			}
		}

		/// <summary>
		/// Draws a check as a six-point polygon on a grid six units wide and five tall, with each
		/// axis scaled separately. With scale 2 and origin (9,10), the tip point (6,0) lands at
		/// (21,10). Filling and then outlining in the same color adds the pen width around the
		/// edge, so the one-unit-thick stroke stays visible.
		/// </summary>
		private static void DrawCheckMark(
			Graphics g,
			Color color,
			int startX,
			int startY,
			SizeF scaleSize)
		{
			var checkPoints = new PointF[]
			{
				new PointF(startX + (0.0f * scaleSize.Width), startY + (2.0f * scaleSize.Height)),
				new PointF(startX + (2.0f * scaleSize.Width), startY + (4.0f * scaleSize.Height)),
				new PointF(startX + (6.0f * scaleSize.Width), startY + (0.0f * scaleSize.Height)),
				new PointF(startX + (6.0f * scaleSize.Width), startY + (1.0f * scaleSize.Height)),
				new PointF(startX + (2.0f * scaleSize.Width), startY + (5.0f * scaleSize.Height)),
				new PointF(startX + (0.0f * scaleSize.Width), startY + (3.0f * scaleSize.Height)),
			};
			using (Brush brush = new SolidBrush(color))
			{
				g.FillPolygon(brush, checkPoints);
				using (Pen pen = new Pen(color))
					g.DrawPolygon(pen, checkPoints);
			}
		}

		/// <summary>
		/// Returns the cached check bitmap for a scale and color, drawing it on first request;
		/// repeated requests return the same instance.
		/// </summary>
		private static Image GetCachedRichCheckMark(SizeF scaleSize, Color color)
		{
			// The key uses the ToString text of both values, so a named color and an ARGB color
			// with the same components give different keys and separate bitmaps.
			string key = $"{scaleSize}|{color}";
			if (!richMenuImageCheckBitmaps.TryGetValue(key, out var image))
			{
				// The mark is centered in a 16x16 cell scaled to the DPI, and Math.Min clamps the
				// 7 and 6 to the bitmap size before scaling. For example, a 32x32 bitmap with
				// scaled extents 14 and 12 gives startX (32-14)/2 = 9 and startY (32-12)/2 = 10.
				// Odd remainders round toward the top-left.
				var size = DpiHelper.ScaleSize(new Size(16, 16), scaleSize);
				int startX = (size.Width - DpiHelper.ScaleInt32(Math.Min(7, size.Width), scaleSize)) / 2,
					startY = (size.Height - DpiHelper.ScaleInt32(Math.Min(6, size.Height), scaleSize)) / 2;
				// A new Bitmap is 32-bit ARGB and fully transparent, so only the mark's pixels
				// cover the menu background.
				image = new Bitmap(size.Width, size.Height);
				using (var g = Graphics.FromImage(image))
				{
					DrawCheckMark(g, color, startX, startY, scaleSize);
					// The entry is added only after drawing succeeds; an exception from
					// DrawCheckMark leaves the cache without it.
					richMenuImageCheckBitmaps[key] = image;
				}
			}
			return image;
		}

		/// <summary>
		/// Adds a control item to this ToolStripRenderer.
		/// </summary>
		/// <param name="item">An editable representation of this control.</param>
		protected override void InitializeItem(WF::ToolStripItem item)
		{
			// A checked menu item with neither Image nor ImageIndex gets the shared check bitmap
			// as its Image, using the owner's scale and the scheme's text color at this moment.
			// Once it has that Image, OnRenderItemCheck no longer draws its own mark for the item.
			if (item is WF::ToolStripMenuItem menuItem)
				if (menuItem.ImageIndex == -1)
					if ((menuItem.Image == null) && menuItem.Checked)
					{
						var scaleSize = DpiHelper.GetDpiScale(item.Owner);
						menuItem.Image = ThemedToolStripProfessionalRenderer.GetCachedRichCheckMark(scaleSize, this.ColorSchemeResolved.BarButtonText);
					}
			base.InitializeItem(item);
		}

		/// <summary>
		/// Raises the <see cref="WF::ToolStripProfessionalRenderer.RenderArrow"/> event.
		/// </summary>
		/// <param name="e">A <see cref="WF::ToolStripArrowRenderEventArgs"/> that contains the event data.</param>
		protected override void OnRenderArrow(WF::ToolStripArrowRenderEventArgs e)
		{
			// Arrows take the scheme's button text color, matching the text of non-status items.
			e.ArrowColor = this.ColorSchemeResolved.BarButtonText;
			base.OnRenderArrow(e);
		}

		/// <summary>
		/// Raises the <see cref="WF::ToolStripProfessionalRenderer.RenderItemCheck"/> event.
		/// </summary>
		/// <param name="e">A <see cref="WF::ToolStripItemImageRenderEventArgs"/> that contains the event data.</param>
		protected override void OnRenderItemCheck(WF::ToolStripItemImageRenderEventArgs e)
		{
			// The base implementation is never called, so this method alone paints the check area:
			// a flat fill, an optional mark and a border.
			Rectangle rect = new Rectangle(e.ImageRectangle.X, e.ImageRectangle.Y, e.ImageRectangle.Width, e.ImageRectangle.Height);
			using (Brush brush = new SolidBrush(this.colorTable.CheckSelectedBackground))
			{
				e.Graphics.FillRectangle(brush, rect);
				if (e.Item is WF::ToolStripMenuItem menuItem)
				{
					// Items with an Image or ImageIndex get no mark drawn here.
					if ((menuItem.Image == null) && (menuItem.ImageIndex == -1))
					{
						// The bitmap is drawn at its own size from the top-left corner of
						// ImageRectangle, not stretched to fit it.
						var image = ThemedToolStripProfessionalRenderer.GetCachedRichCheckMark(DpiHelper.GetDpiScale(menuItem.Owner), this.ColorSchemeResolved.BarButtonText);
						if (image != null)
							e.Graphics.DrawImageUnscaled(image, e.ImageRectangle);
					}
				}
				// The border sits one pixel outside the fill on each side; a 16x16 rectangle at
				// (3,2) becomes 18x18 at (2,1).
				rect.Inflate(1, 1);

				// ButtonSelectedBorder maps to the scheme's checked-button border color.
				SimpleBorder.Draw(e.Graphics, rect, SimpleBorderStyle.Solid, this.colorTable.ButtonSelectedBorder);
			}
		}

		/// <summary>
		/// Raises the <see cref="WF::ToolStripProfessionalRenderer.RenderItemImage"/> event.
		/// </summary>
		/// <param name="e">A <see cref="WF::ToolStripItemImageRenderEventArgs"/> that contains the event data.</param>
		protected override void OnRenderItemImage(WF::ToolStripItemImageRenderEventArgs e)
		{
			// Images whose size differs from the image rectangle are drawn through DrawingHelper
			// into the full rectangle. Only exact-size images and a null image reach the base
			// renderer.
			if ((e.Image != null) && (e.Image.Size != e.ImageRectangle.Size))
				DrawingHelper.DrawImage(e.Graphics, e.Image, e.ImageRectangle.X, e.ImageRectangle.Y, e.ImageRectangle.Width, e.ImageRectangle.Height, 1f, RotateFlipType.RotateNoneFlipNone);
			else
				base.OnRenderItemImage(e);
		}

		/// <summary>
		/// Raises the <see cref="WF::ToolStripProfessionalRenderer.RenderItemText"/> event.
		/// </summary>
		/// <param name="e">A <see cref="WF::ToolStripItemTextRenderEventArgs"/> that contains the event data.</param>
		protected override void OnRenderItemText(WF::ToolStripItemTextRenderEventArgs e)
		{
			// The color is set before calling the base, which draws with e.TextColor. Status
			// labels use the status bar text color and every other item uses the button text
			// color, replacing any ForeColor.
			if (e.Item is ToolStripStatusLabel)
				e.TextColor = this.ColorSchemeResolved.StatusBarPanelText;
			else
				e.TextColor = this.ColorSchemeResolved.BarButtonText;
			base.OnRenderItemText(e);
		}

		/// <summary>
		/// Represents the color table for a <see cref="ThemedToolStripProfessionalRenderer"/>.
		/// </summary>
		private class ThemedProfessionalColorTable : ProfessionalColorTable
		{
			/// <summary>
			/// Null until a scheme is set. Every override below reads ColorSchemeResolved on each
			/// call, so the table never holds stale colors after the scheme changes. The three
			/// check backgrounds, both status strip ends and the pressed top-level menu gradient
			/// each resolve to a single color, giving flat fills. MenuItemBorder and
			/// MenuItemSelected pass the menu-specific hot color ahead of the general button hot
			/// color to ResolveFirstNonEmptyColor.
			/// </summary>
			private IWindowsColorScheme colorScheme;

			/// <summary>
			/// Initializes a new instance of the `ThemedProfessionalColorTable` class.
			/// </summary>
			public ThemedProfessionalColorTable() : this(null)
			{
			}

			/// <summary>
			/// Initializes a new instance of the `ThemedProfessionalColorTable` class.
			/// </summary>
			/// <param name="colorScheme">The <see cref="IWindowsColorScheme"/> for a <see cref="ThemedProfessionalColorTable"/>.</param>
			public ThemedProfessionalColorTable(IWindowsColorScheme colorScheme)
			{
				// Assigns through the property; the parameterless constructor passes null, which
				// leaves the Windows default scheme in effect.
				this.ColorScheme = colorScheme;
			}

			/// <summary>
			/// Gets the actual <see cref="IWindowsColorScheme"/> to use when drawing. If the <see cref="ThemedProfessionalColorTable.ColorScheme"/> property is <see langword="null"/>, the <see cref="WindowsColorScheme.WindowsDefault"/> instance is returned.
			/// </summary>
			/// <value>The actual <see cref="IWindowsColorScheme"/> to use when drawing.</value>
			internal IWindowsColorScheme ColorSchemeResolved => colorScheme ?? WindowsColorScheme.WindowsDefault;

			/// <summary>
			/// Gets or sets the <see cref="IWindowsColorScheme"/> to use when drawing. This value will be <see langword="null"/> by default.
			/// </summary>
			/// <value>The <see cref="IWindowsColorScheme"/> to use when drawing.</value>
			public IWindowsColorScheme ColorScheme
			{
				get
				{
					return colorScheme;
				}
				set
				{
					// No change notification is raised; renderers and strips see the new scheme
					// only when they next paint.
					this.colorScheme = value;
				}
			}

			/// <summary>
			/// Gets the starting color of the gradient used when the button is checked.
			/// </summary>
			/// <value>The starting color of the gradient used when the button is checked.</value>
			public override Color ButtonCheckedGradientBegin => this.ColorSchemeResolved.BarButtonCheckedBackGradientBegin;

			/// <summary>
			/// Gets the end color of the gradient used when the button is checked.
			/// </summary>
			/// <value>The end color of the gradient used when the button is checked.</value>
			public override Color ButtonCheckedGradientEnd => this.ColorSchemeResolved.BarButtonCheckedBackGradientEnd;

			/// <summary>
			/// Gets the middle color of the gradient used when the button is checked.
			/// </summary>
			/// <value>The middle color of the gradient used when the button is checked.</value>
			public override Color ButtonCheckedGradientMiddle => this.ColorSchemeResolved.BarButtonCheckedBackGradientMiddle;

			/// <summary>
			/// Gets the solid color used when the button is checked.
			/// </summary>
			/// <value>The solid color used when the button is checked.</value>
			public override Color ButtonCheckedHighlight => this.ColorSchemeResolved.BarButtonCheckedBack;

			/// <summary>
			/// Gets the border color to use with the <see cref="ProfessionalColorTable.ButtonCheckedHighlight"/> color.
			/// </summary>
			/// <value>The border color to use with the <see cref="ProfessionalColorTable.ButtonCheckedHighlight"/> color.</value>
			public override Color ButtonCheckedHighlightBorder => this.ColorSchemeResolved.BarButtonCheckedBorder;

			/// <summary>
			/// Gets the border color to use with the borders of highlight regions.
			/// </summary>
			/// <value>The border color to use with the borders of highlight regions.</value>
			public override Color ButtonPressedBorder => this.ColorSchemeResolved.BarButtonPressedBorder;

			/// <summary>
			/// Gets the starting color of the gradient used when the button is pressed.
			/// </summary>
			/// <value>The starting color of the gradient used when the button is pressed.</value>
			public override Color ButtonPressedGradientBegin => this.ColorSchemeResolved.BarButtonPressedBackGradientBegin;

			/// <summary>
			/// Gets the end color of the gradient used when the button is pressed.
			/// </summary>
			/// <value>The end color of the gradient used when the button is pressed.</value>
			public override Color ButtonPressedGradientEnd => this.ColorSchemeResolved.BarButtonPressedBackGradientEnd;

			/// <summary>
			/// Gets the middle color of the gradient used when the button is pressed.
			/// </summary>
			/// <value>The middle color of the gradient used when the button is pressed.</value>
			public override Color ButtonPressedGradientMiddle => this.ColorSchemeResolved.BarButtonPressedBackGradientMiddle;

			/// <summary>
			/// Gets the solid color used when the button is pressed.
			/// </summary>
			/// <value>The solid color used when the button is pressed.</value>
			public override Color ButtonPressedHighlight => this.ColorSchemeResolved.BarButtonHotBack;

			/// <summary>
			/// Gets the border color to use with the <see cref="ProfessionalColorTable.ButtonPressedHighlight"/> color.
			/// </summary>
			/// <value>The border color to use with the <see cref="ProfessionalColorTable.ButtonPressedHighlight"/> color.</value>
			public override Color ButtonPressedHighlightBorder => this.ColorSchemeResolved.BarButtonHotBorder;

			/// <summary>
			/// Gets the border color to use with the borders of highlight regions.
			/// </summary>
			/// <value>The border color to use with the borders of highlight regions.</value>
			public override Color ButtonSelectedBorder => this.ColorSchemeResolved.BarButtonCheckedBorder;

			/// <summary>
			/// Gets the starting color of the gradient used when the button is selected.
			/// </summary>
			/// <value>The starting color of the gradient used when the button is selected.</value>
			public override Color ButtonSelectedGradientBegin => this.ColorSchemeResolved.BarButtonHotBackGradientBegin;

			/// <summary>
			/// Gets the end color of the gradient used when the button is selected.
			/// </summary>
			/// <value>The end color of the gradient used when the button is selected.</value>
			public override Color ButtonSelectedGradientEnd => this.ColorSchemeResolved.BarButtonHotBackGradientEnd;

			/// <summary>
			/// Gets the middle color of the gradient used when the button is selected.
			/// </summary>
			/// <value>The middle color of the gradient used when the button is selected.</value>
			public override Color ButtonSelectedGradientMiddle => this.ColorSchemeResolved.BarButtonHotBackGradientMiddle;

			/// <summary>
			/// Gets the starting color of the gradient used when the item is checked and selected.
			/// </summary>
			/// <value>The starting color of the gradient used when the item is checked and selected.</value>
			public override Color CheckBackground => this.ColorSchemeResolved.BarButtonCheckedBack;

			/// <summary>
			/// Gets the end color of the gradient used when the item is checked and selected.
			/// </summary>
			/// <value>The end color of the gradient used when the item is checked and selected.</value>
			public override Color CheckPressedBackground => this.ColorSchemeResolved.BarButtonCheckedBack;

			/// <summary>
			/// Gets the middle color of the gradient used when the item is checked and selected.
			/// </summary>
			/// <value>The middle color of the gradient used when the item is checked and selected.</value>
			public override Color CheckSelectedBackground => this.ColorSchemeResolved.BarButtonCheckedBack;

			/// <summary>
			/// Gets dark color for the grip.
			/// </summary>
			/// <value>The <see cref="Color"/> used for the grip.</value>
			public override Color GripDark => this.ColorSchemeResolved.ToolBarGripperDark;

			/// <summary>
			/// Gets light color for the grip.
			/// </summary>
			/// <value>The <see cref="Color"/> used for the grip.</value>
			public override Color GripLight => this.ColorSchemeResolved.ToolBarGripperLight;

			/// <summary>
			/// Gets the starting color of the gradient used in the image margin of a <see cref="ToolStripDropDown"/>.
			/// </summary>
			/// <value>The starting color of the gradient used in the image margin of a <see cref="WF::ToolStripDropDown"/>.</value>
			public override Color ImageMarginGradientBegin => this.ColorSchemeResolved.MenuIconColumnBackGradientBegin;

			/// <summary>
			/// Gets the end color of the gradient used in the image margin of a <see cref="ToolStripDropDown"/>.
			/// </summary>
			/// <value>The end color of the gradient used in the image margin of a <see cref="WF::ToolStripDropDown"/>.</value>
			public override Color ImageMarginGradientEnd => this.ColorSchemeResolved.MenuIconColumnBackGradientEnd;

			/// <summary>
			/// Gets the middle color of the gradient used in the image margin of a <see cref="ToolStripDropDown"/>.
			/// </summary>
			/// <value>The middle color of the gradient used in the image margin of a <see cref="WF::ToolStripDropDown"/>.</value>
			public override Color ImageMarginGradientMiddle => this.ColorSchemeResolved.MenuIconColumnBackGradientMiddle;

			/// <summary>
			/// Gets the border color to use on a <see cref="MenuStrip"/>.
			/// </summary>
			/// <value>The border color to use on a <see cref="WF::MenuStrip"/>.</value>
			public override Color MenuBorder => this.ColorSchemeResolved.MenuBorder;

			/// <summary>
			/// Gets the border color to use with a <see cref="ToolStripMenuItem"/>.
			/// </summary>
			/// <value>The border color to use with a <see cref="WF::ToolStripMenuItem"/>.</value>
			public override Color MenuItemBorder => DrawingHelper.ResolveFirstNonEmptyColor(this.ColorSchemeResolved.BarButtonMenuHotBorder, this.ColorSchemeResolved.BarButtonHotBorder);

			/// <summary>
			/// Gets the starting color of the gradient used when a top-level <see cref="WF::ToolStripMenuItem"/> is pressed.
			/// </summary>
			/// <value>The starting color of the gradient used when a top-level <see cref="WF::ToolStripMenuItem"/> is pressed.</value>
			public override Color MenuItemPressedGradientBegin => this.ColorSchemeResolved.MenuBack;

			/// <summary>
			/// Gets the end color of the gradient used when a top-level <see cref="WF::ToolStripMenuItem"/> is pressed.
			/// </summary>
			/// <value>The end color of the gradient used when a top-level <see cref="WF::ToolStripMenuItem"/> is pressed.</value>
			public override Color MenuItemPressedGradientEnd => this.ColorSchemeResolved.MenuBack;

			/// <summary>
			/// Gets the middle color of the gradient used when a top-level <see cref="WF::ToolStripMenuItem"/> is pressed.
			/// </summary>
			/// <value>The middle color of the gradient used when a top-level <see cref="WF::ToolStripMenuItem"/> is pressed.</value>
			public override Color MenuItemPressedGradientMiddle => this.ColorSchemeResolved.MenuBack;

			/// <summary>
			/// Gets the solid background color of the <see cref="ToolStripMenuItem"/> when the menu item is selected.
			/// </summary>
			/// <value>The solid background color of the <see cref="WF::ToolStripMenuItem"/> when the menu item is selected.</value>
			public override Color MenuItemSelected => DrawingHelper.ResolveFirstNonEmptyColor(this.ColorSchemeResolved.BarButtonMenuHotBack, this.ColorSchemeResolved.BarButtonHotBack);

			/// <summary>
			/// Gets the starting color of the gradient used when a top-level <see cref="WF::ToolStripMenuItem"/> is selected.
			/// </summary>
			/// <value>The starting color of the gradient used when a top-level <see cref="WF::ToolStripMenuItem"/> is selected.</value>
			public override Color MenuItemSelectedGradientBegin => this.ColorSchemeResolved.BarButtonHotBackGradientBegin;

			/// <summary>
			/// Gets the end color of the gradient used when a top-level <see cref="WF::ToolStripMenuItem"/> is selected.
			/// </summary>
			/// <value>The end color of the gradient used when a top-level <see cref="WF::ToolStripMenuItem"/> is selected.</value>
			public override Color MenuItemSelectedGradientEnd => this.ColorSchemeResolved.BarButtonHotBackGradientBegin;

			/// <summary>
			/// Gets the starting color of the gradient used in the <see cref="MenuStrip"/>.
			/// </summary>
			/// <value>The starting color of the gradient used in the <see cref="WF::MenuStrip"/>.</value>
			public override Color MenuStripGradientBegin => this.ColorSchemeResolved.FormBackGradientBegin;

			/// <summary>
			/// Gets the end color of the gradient used in the <see cref="MenuStrip"/>.
			/// </summary>
			/// <value>The end color of the gradient used in the <see cref="WF::MenuStrip"/>.</value>
			public override Color MenuStripGradientEnd => this.ColorSchemeResolved.FormBackGradientEnd;

			/// <summary>
			/// Gets the starting color of the gradient used in the <see cref="ToolStripOverflowButton"/>.
			/// </summary>
			/// <value>The starting color of the gradient used in the <see cref="WF::ToolStripOverflowButton"/>.</value>
			public override Color OverflowButtonGradientBegin => this.ColorSchemeResolved.ToolBarOptionsBackGradientBegin;

			/// <summary>
			/// Gets the end color of the gradient used in the <see cref="ToolStripOverflowButton"/>.
			/// </summary>
			/// <value>The end color of the gradient used in the <see cref="WF::ToolStripOverflowButton"/>.</value>
			public override Color OverflowButtonGradientEnd => this.ColorSchemeResolved.ToolBarOptionsBackGradientEnd;

			/// <summary>
			/// Gets the middle color of the gradient used in the <see cref="ToolStripOverflowButton"/>.
			/// </summary>
			/// <value>The middle color of the gradient used in the <see cref="WF::ToolStripOverflowButton"/>.</value>
			public override Color OverflowButtonGradientMiddle => this.ColorSchemeResolved.ToolBarOptionsBackGradientMiddle;

			/// <summary>
			/// Gets dark color to use for the <see cref="ToolStripSeparator"/>.
			/// </summary>
			/// <value>The <see cref="Color"/> to use for the <see cref="WF::ToolStripSeparator"/>.</value>
			public override Color SeparatorDark => this.ColorSchemeResolved.ToolBarSeparatorDark;

			/// <summary>
			/// Gets light color to use for the <see cref="ToolStripSeparator"/>.
			/// </summary>
			/// <value>The <see cref="Color"/> to use for the <see cref="WF::ToolStripSeparator"/>.</value>
			public override Color SeparatorLight => this.ColorSchemeResolved.ToolBarSeparatorLight;

			/// <summary>
			/// Gets the starting color of the gradient used in the <see cref="StatusStrip"/>.
			/// </summary>
			/// <value>The starting color of the gradient used in the <see cref="WF::StatusStrip"/>.</value>
			public override Color StatusStripGradientBegin => this.ColorSchemeResolved.StatusBarBack;

			/// <summary>
			/// Gets the end color of the gradient used in the <see cref="StatusStrip"/>.
			/// </summary>
			/// <value>The end color of the gradient used in the <see cref="WF::StatusStrip"/>.</value>
			public override Color StatusStripGradientEnd => this.ColorSchemeResolved.StatusBarBack;

			/// <summary>
			/// Gets the color to use for the border of the <see cref="ToolStrip"/>.
			/// </summary>
			/// <value>The <see cref="Color"/> to use for the border of the <see cref="WF::ToolStrip"/>.</value>
			public override Color ToolStripBorder => this.ColorSchemeResolved.MenuBorder;

			/// <summary>
			/// Gets the solid backcolor of the drop down.
			/// </summary>
			/// <value>The solid backcolor of the drop down.</value>
			public override Color ToolStripDropDownBackground => this.ColorSchemeResolved.MenuBack;

			/// <summary>
			/// Gets the starting color of the gradient used in the <see cref="ToolStrip"/>.
			/// </summary>
			/// <value>The starting color of the gradient used in the <see cref="WF::ToolStrip"/>.</value>
			public override Color ToolStripGradientBegin => this.ColorSchemeResolved.ToolBarBackGradientBegin;

			/// <summary>
			/// Gets the end color of the gradient used in the <see cref="ToolStrip"/>.
			/// </summary>
			/// <value>The end color of the gradient used in the <see cref="WF::ToolStrip"/>.</value>
			public override Color ToolStripGradientEnd => this.ColorSchemeResolved.ToolBarBackGradientEnd;

			/// <summary>
			/// Gets the middle color of the gradient used in the <see cref="ToolStrip"/>.
			/// </summary>
			/// <value>The middle color of the gradient used in the <see cref="WF::ToolStrip"/>.</value>
			public override Color ToolStripGradientMiddle => this.ColorSchemeResolved.ToolBarBackGradientMiddle;

			/// <summary>
			/// Gets the starting color of the gradient used in the container of a <see cref="ToolStripContainer"/>.
			/// </summary>
			/// <value>The starting color of the gradient used in the container of a <see cref="WF::ToolStripContainer"/>.</value>
			public override Color RaftingContainerGradientBegin => this.ColorSchemeResolved.FormBackGradientBegin;

			/// <summary>
			/// Gets the end color of the gradient used in the container of a <see cref="ToolStripContainer"/>.
			/// </summary>
			/// <value>The end color of the gradient used in the container of a <see cref="WF::ToolStripContainer"/>.</value>
			public override Color RaftingContainerGradientEnd => this.ColorSchemeResolved.FormBackGradientEnd;

			/// <summary>
			/// Gets the starting color of the gradient used in the <see cref="ToolStripContentPanel"/>.
			/// </summary>
			/// <value>The starting color of the gradient used in the <see cref="WF::ToolStripContentPanel"/>.</value>
			public override Color ToolStripContentPanelGradientBegin => this.ColorSchemeResolved.ToolBarBackGradientBegin;

			/// <summary>
			/// Gets the end color of the gradient used in the <see cref="ToolStripContentPanel"/>.
			/// </summary>
			/// <value>The end color of the gradient used in the <see cref="WF::ToolStripContentPanel"/>.</value>
			public override Color ToolStripContentPanelGradientEnd => this.ColorSchemeResolved.ToolBarBackGradientEnd;

			/// <summary>
			/// Gets the starting color of the gradient used in the panels of a <see cref="ToolStripPanel"/>.
			/// </summary>
			/// <value>The starting color of the gradient used in the panels of a <see cref="WF::ToolStripPanel"/>.</value>
			public override Color ToolStripPanelGradientBegin => this.ColorSchemeResolved.ToolBarBackGradientBegin;

			/// <summary>
			/// Gets the end color of the gradient used in the panels of a <see cref="ToolStripPanel"/>.
			/// </summary>
			/// <value>The end color of the gradient used in the panels of a <see cref="WF::ToolStripPanel"/>.</value>
			public override Color ToolStripPanelGradientEnd => this.ColorSchemeResolved.ToolBarBackGradientEnd;
		}
	}
}
