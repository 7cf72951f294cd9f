namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {

	using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
	using QuaneniaSoftware.UI.WinForms.Controls.Docking.Extensions;
	using QuaneniaSoftware.UI.WinForms.Drawing;
	using System;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Security.Permissions;
	using System.Windows.Forms;
	using Padding = QuaneniaSoftware.UI.WinForms.Drawing.Padding;

	/// <summary>
	/// Represents a renderer for the classic Visual Studio 2005 tool window <see cref="TabStrip"/>.
	/// </summary>
	public class VisualStudioClassicToolWindowTabStripRenderer : VisualStudioTabStripRendererBase {

		private Color tabStripTabSelectedBorderColor;
		private Color tabStripTabUnselectedBorderColor;

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="VisualStudioClassicToolWindowTabStripRenderer"/> class with the VisualStudioClassic color scheme.
		/// </summary>
		public VisualStudioClassicToolWindowTabStripRenderer() : this(WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.VisualStudioClassic)) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VisualStudioClassicToolWindowTabStripRenderer" /> class.
		/// </summary>
		protected VisualStudioClassicToolWindowTabStripRenderer(IWindowsColorScheme colorScheme)
			: base(colorScheme) {
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Gets whether unselected tab separators are visible.
		/// </summary>
		internal override bool AreUnselectedTabSeparatorsVisible => true;

		/// <summary>
		/// Gets the radius of each tab corner.
		/// </summary>
		internal virtual int CornerRadius => 3;

		/// <summary>
		/// Creates the default background fill for the tab strip.
		/// </summary>
		/// <returns>The default background fill for the tab strip.</returns>
		internal override BackgroundFill CreateDefaultTabStripBackgroundFill() {
			// The strip background uses the scheme's Window colour rather than a gradient.
			return new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(KnownColor.Window));
		}

		/// <summary>
		/// Creates a default background fill for a tab strip button being hovered over.
		/// </summary>
		/// <returns>A default background fill for a tab strip button being hovered over.</returns>
		internal override BackgroundFill CreateDefaultTabStripButtonHotBackgroundFill() {
			// A fill supplied by the base class takes precedence. The bar-button gradient, drawn
			// at 90 degrees, is used only when the base returns null.
			return base.CreateDefaultTabStripButtonHotBackgroundFill() ??
				new MultiColorLinearGradient(this.ColorScheme.BarButtonHotBackGradientBegin, this.ColorScheme.BarButtonHotBackGradientMiddle, this.ColorScheme.BarButtonHotBackGradientEnd, 90f);
		}

		/// <summary>
		/// Creates a default border for a tab strip button being hovered over.
		/// </summary>
		/// <returns>A default border for a tab strip button being hovered over.</returns>
		internal override Border CreateDefaultTabStripButtonHotBorder() {
			// The document-window or tool-window colour is used first, and the menu border is the
			// fallback. If both are empty, the button is drawn with no border instead of an
			// invisible solid one.
			var result = DrawingHelper.ResolveFirstNonEmptyColor(this.UseDocumentWindowColorSetColors ? this.ColorScheme.DocumentWindowTabStripButtonHotBorder : this.ColorScheme.ToolWindowTabStripButtonHotBorder, this.ColorScheme.MenuBorder);
			if (!result.IsEmpty)
				return new SimpleBorder(SimpleBorderStyle.Solid, result);
			return VisualStudioTabStripRendererBase.CreateNoBorder();
		}

		/// <summary>
		/// Creates a default background fill for a tab strip button being pressed down while being hovered over.
		/// </summary>
		/// <returns>A default background fill for a tab strip button being pressed down while being hovered over.</returns>
		internal override BackgroundFill CreateDefaultTabStripButtonHotPressedBackgroundFill() {
			return base.CreateDefaultTabStripButtonHotPressedBackgroundFill() ??
				new MultiColorLinearGradient(this.ColorScheme.BarButtonPressedBackGradientBegin, this.ColorScheme.BarButtonPressedBackGradientMiddle, this.ColorScheme.BarButtonPressedBackGradientEnd, 90f);
		}

		/// <summary>
		/// Creates a default border for a tab strip button being pressed down while being hovered over.
		/// </summary>
		/// <returns>A default border for a tab strip button being pressed down while being hovered over.</returns>
		internal override Border CreateDefaultTabStripButtonHotPressedBorder() {
			// This follows the same fallback order as the hot border, but uses the pressed
			// colours.
			var result = DrawingHelper.ResolveFirstNonEmptyColor(this.UseDocumentWindowColorSetColors ? this.ColorScheme.DocumentWindowTabStripButtonPressedBorder : this.ColorScheme.ToolWindowTabStripButtonPressedBorder, this.ColorScheme.MenuBorder);
			if (!result.IsEmpty)
				return new SimpleBorder(SimpleBorderStyle.Solid, result);
			return VisualStudioTabStripRendererBase.CreateNoBorder();
		}

		/// <summary>
		/// Creates the default background fill for a tab strip page.
		/// </summary>
		/// <returns>The default background fill for a tab strip page.</returns>
		internal override BackgroundFill CreateDefaultTabStripPageDefaultBackgroundFill() {
			return new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(KnownColor.Control));
		}

		/// <summary>
		/// Creates a background fill for the tab container.
		/// </summary>
		/// <returns>A background fill for the tab container.</returns>
		/// <remarks>
		/// If a background fill is returned, you should consider overriding
		/// <see cref="TabStripTabRendererBase.MeasureTabStripTabContainerBackgroundPadding"/> to specify the padding around the original bounds of the tab container.
		/// </remarks>
		internal override BackgroundFill CreateDefaultTabStripTabContainerBackgroundFill() {
			// A horizontal centred gradient built from the form background colours, flipped so
			// that it lines up with the form's own background.
			return new TwoColorLinearGradient(this.ColorScheme.FormBackGradientBegin, this.ColorScheme.FormBackGradientEnd, 0f, TwoColorLinearGradientStyle.VerticalCentered, BackgroundFillRotationType.FlipHorizontalAndVertical);
		}

		/// <summary>
		/// Gets a rounded tab path that can be used to draw the tab border.
		/// </summary>
		/// <param name="bounds">The bounds of the tab path.</param>
		/// <param name="cornerRadius">The radius of each corner.</param>
		/// <param name="tabStripTab">A <see cref="TabStripTab"/>.</param>
		/// <returns>The <see cref="System.Drawing.Drawing2D.GraphicsPath"/> that was created.</returns>
		internal GraphicsPath CreateRoundedTabPath(Rectangle bounds, int cornerRadius, TabStripTab tabStripTab) {
			// The tab is anchored to its alignment side, so top-aligned tabs get their rounded
			// corners drawn along the top edge and stay open where they join the page.
			var anchorSide = tabStripTab.TabStrip.ResolvedTabAlignment.ToSide();
			return CreateRoundedTabPath(bounds, cornerRadius, anchorSide);
		}

		/// <summary>
		/// Gets a rounded tab path that can be used to draw the tab border.
		/// </summary>
		/// <param name="bounds">The bounds of the tab path.</param>
		/// <param name="cornerRadius">The radius of each corner.</param>
		/// <param name="anchorSide">The side the rounded tab path will be anchored to.</param>
		/// <returns>The <see cref="System.Drawing.Drawing2D.GraphicsPath"/> that was created.</returns>
		internal static GraphicsPath CreateRoundedTabPath(Rectangle bounds, int cornerRadius, Sides anchorSide) {

			// Create the return result
			GraphicsPath path = new GraphicsPath();

			// Even cornerRadius required by arc method
			int cornerRadiusEven = cornerRadius * 2;
			// Each arc is drawn in a box twice the radius on a side. With radius 3, that is a 6x6
			// box whose quarter arc meets straight lines that stop 3 pixels short of each corner.
			Rectangle arcBounds = new Rectangle(bounds.Location, new Size(cornerRadiusEven, cornerRadiusEven));

			// Generate the path
			switch (anchorSide) {

				// Anchored Left
				case Sides.Left:
					// The path stays open opposite the anchored side, so the border never draws a line
					// where the tab joins the page. Every case leaves one side out in the same
					// way.
					path.AddLine(bounds.Right, bounds.Bottom, bounds.Left + cornerRadius, bounds.Bottom); // Line from bottom right > bottom left
					arcBounds.X = bounds.Left;
					arcBounds.Y = bounds.Bottom - cornerRadiusEven;
					// The arc runs from 90 to 180 degrees clockwise from the positive x axis,
					// which rounds the bottom-left corner before the line carries on up the left
					// edge.
					path.AddArc(arcBounds, 90f, 90f);
					path.AddLine(bounds.Left, bounds.Bottom - cornerRadius, bounds.Left, bounds.Top + cornerRadius); // Line from bottom left > top left
					arcBounds.X = bounds.Left;
					arcBounds.Y = bounds.Top;
					path.AddArc(arcBounds, 180f, 90f);
					path.AddLine(bounds.Left + cornerRadius, bounds.Top, bounds.Right, bounds.Top); // Line from top left > top right
					break;

				// Anchored Right
				case Sides.Right:
					path.AddLine(bounds.Left, bounds.Top, bounds.Right - cornerRadius, bounds.Top); // Line from top left > top right
					arcBounds.X = bounds.Right - cornerRadiusEven;
					arcBounds.Y = bounds.Top;
					path.AddArc(arcBounds, 270f, 90f);
					path.AddLine(bounds.Right, bounds.Top + cornerRadius, bounds.Right, bounds.Bottom - cornerRadius); // Line from top right > bottom right
					arcBounds.X = bounds.Right - cornerRadiusEven;
					arcBounds.Y = bounds.Bottom - cornerRadiusEven;
					path.AddArc(arcBounds, 0f, 90f);
					path.AddLine(bounds.Right - cornerRadius, bounds.Bottom, bounds.Left, bounds.Bottom); // Line from bottom right > bottom left
					break;

				// Anchored Bottom
				case Sides.Bottom:
					path.AddLine(bounds.Right, bounds.Top, bounds.Right, bounds.Bottom - cornerRadius); // Line from top right > bottom right
					arcBounds.X = bounds.Right - cornerRadiusEven;
					arcBounds.Y = bounds.Bottom - cornerRadiusEven;
					path.AddArc(arcBounds, 0f, 90f);
					path.AddLine(bounds.Right - cornerRadius, bounds.Bottom, bounds.Left + cornerRadius, bounds.Bottom); // Line from bottom right > bottom left
					arcBounds.X = bounds.Left;
					arcBounds.Y = bounds.Bottom - cornerRadiusEven;
					path.AddArc(arcBounds, 90f, 90f);
					path.AddLine(bounds.Left, bounds.Bottom - cornerRadius, bounds.Left, bounds.Top); // Line from bottom left > top left
					break;

				// (Anchored Top) or (Default)
				default:
					// Top and any unrecognized side fall through to this case, which leaves the
					// bottom edge open and rounds the two top corners.
					path.AddLine(bounds.Left, bounds.Bottom, bounds.Left, bounds.Top + cornerRadius); // Line from bottom left > top left
					arcBounds.X = bounds.Left;
					arcBounds.Y = bounds.Top;
					path.AddArc(arcBounds, 180f, 90f);
					path.AddLine(bounds.Left + cornerRadius, bounds.Top, bounds.Right - cornerRadius, bounds.Top); // Line from top left > top right
					arcBounds.X = bounds.Right - cornerRadiusEven;
					arcBounds.Y = bounds.Top;
					path.AddArc(arcBounds, 270f, 90f);
					path.AddLine(bounds.Right, bounds.Top + cornerRadius, bounds.Right, bounds.Bottom); // Line from top right > bottom right
					break;
			}

			// Return the path
			return path;
		}

		/// <summary>
		/// Gets a tab path that can be used to draw the tab border.
		/// </summary>
		/// <param name="bounds">The bounds where the tab path may occur.</param>
		/// <param name="tabStripTab">A <see cref="TabStripTab"/>.</param>
		/// <param name="tabAlignment">The tab alignment.</param>
		/// <param name="borderWidth">The border width.</param>
		/// <param name="pathBounds">A <see cref="Rectangle"/> that represents the path bounds.</param>
		/// <param name="contentPadding">The content padding that was created.</param>
		/// <returns>A <see cref="GraphicsPath"/> that can be used to draw the tab border.</returns>
		internal virtual GraphicsPath CreateTabStripTabPath(Rectangle bounds, TabStripTab tabStripTab, TabStripTabAlignment tabAlignment, int borderWidth, out Rectangle pathBounds, out Padding contentPadding) {
			// The border path is built from bounds that have been adjusted for the border width,
			// so a pen of that width stays inside the tab.
			pathBounds = this.GetTabStripTabBoundsForBorderPath(bounds, tabStripTab, borderWidth);
			// The corner radius is a logical value and is scaled per tab, so rounding keeps its
			// proportions at high DPI.
			var result = this.CreateRoundedTabPath(pathBounds, tabStripTab.ScaleLogicalValue(this.CornerRadius), tabStripTab);
			// Rounded tabs add no content padding. Callers of the border draw get this empty
			// padding back.
			contentPadding = Padding.Empty;
			return result;
		}

		/// <summary>
		/// Gets a value indicating whether background matching should be on by default for contained <see cref="DockSite"/> objects.
		/// </summary>
		internal override bool DefaultMatchBackgroundToParentForm => true;

		/// <summary>
		/// Gets a value indicating whether all properties will be reset when the color scheme changes.
		/// </summary>
		internal override bool DefaultResetAllPropertiesOnSystemColorChange => true;
		
		/// <summary>
		/// Gets the default tab strip button glyph color.
		/// </summary>
		/// <returns>The default tab strip button glyph color.</returns>
		internal override Color DefaultTabStripButtonGlyphColor => DrawingHelper.ResolveFirstNonEmptyColor(base.DefaultTabStripButtonGlyphColor, this.ColorScheme.GetKnownColor(KnownColor.ControlText));

		/// <summary>
		/// Gets the default offset of a tab strip button being pressed down while being hovered over.
		/// </summary>
		internal override int DefaultTabStripButtonHotPressedOffset => 0;

		/// <summary>
		/// Gets the default tab strip tab indentation.
		/// </summary>
		internal override int DefaultTabStripTabIndent => 0;

		/// <summary>
		/// Gets the default tab strip tab overlap.
		/// </summary>
		internal override int DefaultTabStripTabOverlap => 1;

		/// <summary>
		/// Gets the default tab strip tab selected border color.
		/// </summary>
		internal virtual Color DefaultTabStripTabSelectedBorderColor => DrawingHelper.ResolveFirstNonEmptyColor(this.UseDocumentWindowColorSetColors ? this.ColorScheme.DocumentWindowTabStripTabSelectedBorder : this.ColorScheme.ToolWindowTabStripTabSelectedBorder, this.ColorScheme.GetKnownColor(KnownColor.ControlDark));

		/// <summary>
		/// Gets the default string trimming used for tab strip tab text.
		/// </summary>
		internal override StringTrimming DefaultTabStripTabTextStringTrimming => StringTrimming.EllipsisCharacter;

		/// <summary>
		/// Gets the default tab strip tab unselected border color.
		/// </summary>
		internal virtual Color DefaultTabStripTabUnselectedBorderColor => this.UseDocumentWindowColorSetColors ? this.ColorScheme.DocumentWindowTabStripTabBorder : this.ColorScheme.ToolWindowTabStripTabBorder;

		/// <summary>
		/// Draws the border, if any, around the tab strip page content.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		/// <param name="bounds">The bounds where the border should be drawn.</param>
		/// <param name="tabStrip">A <see cref="TabStrip"/>.</param>
		/// <param name="tabAlignment">The calculated tab alignment to use instead of the <see cref="TabStrip"/>'s value.</param>
		internal override void DrawTabStripPageContentBorderCore(PaintEventArgs e, Rectangle bounds, TabStrip tabStrip, TabStripTabAlignment tabAlignment) {
			// The page border uses the selected tab colour so that it joins up with the selected
			// tab's outline. An empty colour draws nothing.
			if (this.TabStripTabContainerBorderVisible) {

				// Draw basic border
				var color = this.TabStripTabSelectedBorderColor;
				if (!color.IsEmpty) {
					// With bottom tabs the bottom edge is left open, because the tabs sit on that
					// edge and continue the border there.
					if (tabAlignment == TabStripTabAlignment.Bottom)
						SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Solid, color, Sides.Left | Sides.Top | Sides.Right);
					else
						SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Solid, color);
				}
			}
		}

		/// <summary>
		/// Draws the tab strip tab background for the specified tab.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		/// <param name="bounds">The bounds where the tab should be drawn.</param>
		/// <param name="tabStripTab">A <see cref="TabStripTab"/>.</param>
		/// <param name="tabAlignment">The calculated tab alignment to use instead of the <see cref="TabStrip"/>'s value.</param>
		internal override void DrawTabStripTabBackgroundCore(PaintEventArgs e, Rectangle bounds, TabStripTab tabStripTab, TabStripTabAlignment tabAlignment) {
			// Only the thickness on the tab's alignment side sets the width of the border path, so
			// the fill and the border share the same bounds.
			var borderWidth = this.ResolveTabBorderThickness(tabStripTab, tabAlignment).ForSide(tabAlignment.ToSide());
			using (var path = this.CreateTabStripTabPath(bounds, tabStripTab, tabAlignment, borderWidth, out var pathBounds, out _)) {
				var backgroundFill = this.ResolveBackgroundFill(tabStripTab);
				if (backgroundFill != null) {
					// The container limits the clip change to this fill. Once EndContainer runs,
					// later drawing is not clipped to the tab shape.
					var graphicsContainer = e.Graphics.BeginContainer();
					e.Graphics.SetClip(path);
					backgroundFill.Draw(e.Graphics, pathBounds, tabAlignment.ToSide());
					e.Graphics.EndContainer(graphicsContainer);
				}
			}
		}

		/// <summary>
		/// Draws the tab strip tab border for the specified tab.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		/// <param name="bounds">The bounds of the tab.</param>
		/// <param name="tabStripTab">A <see cref="TabStripTab"/>.</param>
		/// <param name="tabAlignment">The calculated tab alignment to use instead of the <see cref="TabStrip"/>'s value.</param>
		internal override Padding DrawTabStripTabBorderCore(PaintEventArgs e, Rectangle bounds, TabStripTab tabStripTab, TabStripTabAlignment tabAlignment) {
			var borderWidth = this.ResolveTabBorderThickness(tabStripTab, tabAlignment).ForSide(tabAlignment.ToSide());
			using (var path = this.CreateTabStripTabPath(bounds, tabStripTab, tabAlignment, borderWidth, out var borderPathBounds, out var result)) {
				// An empty colour skips the stroke but still returns the padding, so layout stays
				// the same whether or not a border is drawn.
				var color = tabStripTab.TabStripPage.IsSelected ? this.TabStripTabSelectedBorderColor : this.TabStripTabUnselectedBorderColor;
				if (!color.IsEmpty) {
					using (var pen = new Pen(color, borderWidth))
						e.Graphics.DrawPath(pen, path);
				}
				return result;
			}
		}

		/// <summary>
		/// Determines the color to use for the inner border of a tab.
		/// </summary>
		/// <param name="tabStripTab">A <see cref="TabStripTab"/>.</param>
		/// <param name="tabAlignment">The calculated tab alignment to use instead of the <see cref="TabStrip"/>'s value.</param>
		/// <returns>
		/// A <see cref="Color"/> to use for the inner border of the specified tab, or <see cref="Color.Empty"/> to use the default.
		/// </returns>
		internal override Color ResolveTabStripTabInnerBorderColor(TabStripTab tabStripTab, TabStripTabAlignment tabAlignment) {
			// Inner borders, like separators, always take the selected border colour, whatever the
			// selection state or alignment.
			return this.TabStripTabSelectedBorderColor;
		}

		/// <summary>
		/// Gets the default incremental margin for the tab ascent.
		/// </summary>
		internal virtual int TabAscentMargin => 1;

		/// <summary>
		/// Gets the default incremental margin for the inner tab separator ascent.
		/// </summary>
		internal override int TabStripTabSeparatorInnerAscentMargin => 2;
		
		/// <summary>
		/// Gets the default incremental margin for the outer tab separator ascent.
		/// </summary>
		internal override int TabStripTabSeparatorOuterAscentMargin => 3;

		#endregion

		#region Public methods overrides

		/// <summary>
		/// Measures the size of the specified <see cref="TabStripPage"/>.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> context to use to perform the unit measurements.</param>
		/// <param name="tabStripPage">The <see cref="TabStripPage"/> whose size is to be measured.</param>
		/// <returns>The size of the specified <see cref="TabStripPage"/>.</returns>
		public override Size MeasureTabStripTab(Graphics g, TabStripPage tabStripPage) {

			// Use base implementation
			var tabSize = base.MeasureTabStripTab(g, tabStripPage);

			// Add to size
			var scaleFactor = this.ResolveScaleFactor(tabStripPage);
			// The margin is added on both sides along the strip's thickness. With a margin of 1 at
			// 150% scale, for example, the value becomes 2 when it rounds up, giving 4 extra
			// pixels.
			var margin = DpiHelper.ScaleInt32(this.TabAscentMargin, scaleFactor);

			// Horizontal strips grow taller and vertical strips grow wider, so the growth is
			// always across the tab's thickness.
			if (tabStripPage.TabStrip.Orientation == Orientation.Horizontal)
				tabSize.Height += (margin * 2);
			else
				tabSize.Width += (margin * 2);

			// Return
			return tabSize;
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Resets all configurable properties.
		/// </summary>
		/// <param name="force">Whether to reset the value of the property even if the value conditions or containing group state generally prevent it.</param>
		protected override void ResetAll(bool force) {
			// The base is reset first so that any defaults derived from base-level state are
			// current before these colours are reset to their defaults.
			base.ResetAll(force);
			// Without force, a colour is reset only when it differs from its current default, so
			// values that already match are left untouched.
			if ((force) || (this.ShouldSerializeTabStripTabSelectedBorderColor()))
				this.ResetTabStripTabSelectedBorderColor();
			if ((force) || (this.ShouldSerializeTabStripTabUnselectedBorderColor()))
				this.ResetTabStripTabUnselectedBorderColor();
		}

		/// <summary>
		/// Resolves the color of the separators.
		/// </summary>
		/// <returns>The resolved separator color.</returns>
		protected override Color ResolveSeparatorColor() {
			return this.TabStripTabSelectedBorderColor;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the border color of a selected <see cref="TabStripTab"/>.
		/// </summary>
		[Category("Appearance")]
		[Description("The border color of a selected TabStripTab.")]
		public Color TabStripTabSelectedBorderColor {
			get {
				return this.tabStripTabSelectedBorderColor;
			}
			set {
				// The change is raised only on a real change, which avoids redundant repaints when
				// a value is assigned twice.
				if (this.tabStripTabSelectedBorderColor != value) {
					this.tabStripTabSelectedBorderColor = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Sets the value of the <see cref="TabStripTabSelectedBorderColor"/> property to its default value.
		/// </summary>
		public virtual void ResetTabStripTabSelectedBorderColor() {
			this.TabStripTabSelectedBorderColor = this.DefaultTabStripTabSelectedBorderColor;
		}

		/// <summary>
		/// Gets a value indicating whether the value of the <see cref="TabStripTabSelectedBorderColor"/> property should be persisted.
		/// </summary>
		public virtual bool ShouldSerializeTabStripTabSelectedBorderColor() {
			// The default is worked out again from the colour scheme on every call, so after a
			// scheme change a value can become serializable without ever having been set.
			return this.TabStripTabSelectedBorderColor != this.DefaultTabStripTabSelectedBorderColor;
		}

		/// <summary>
		/// Gets or sets the border color of a unselected <see cref="TabStripTab"/>.
		/// </summary>
		[Category("Appearance")]
		[Description("The border color of a unselected TabStripTab.")]
		public Color TabStripTabUnselectedBorderColor {
			get {
				return this.tabStripTabUnselectedBorderColor;
			}
			set {
				if (this.tabStripTabUnselectedBorderColor != value) {
					this.tabStripTabUnselectedBorderColor = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Sets the value of the <see cref="TabStripTabUnselectedBorderColor"/> property to its default value.
		/// </summary>
		public virtual void ResetTabStripTabUnselectedBorderColor() {
			this.TabStripTabUnselectedBorderColor = this.DefaultTabStripTabUnselectedBorderColor;
		}

		/// <summary>
		/// Gets a value indicating whether the value of the <see cref="TabStripTabUnselectedBorderColor"/> property should be persisted.
		/// </summary>
		public virtual bool ShouldSerializeTabStripTabUnselectedBorderColor() {
			return this.TabStripTabUnselectedBorderColor != this.DefaultTabStripTabUnselectedBorderColor;
		}

		#endregion
	}
}
