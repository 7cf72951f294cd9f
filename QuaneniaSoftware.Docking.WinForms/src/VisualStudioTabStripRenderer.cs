using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.Docking.Extensions;
using Padding = QuaneniaSoftware.UI.WinForms.Drawing.Padding;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>
	/// Represents a base TabStripRenderer with an appearance similar to Visual Studio.
	/// </summary>
	public abstract class VisualStudioTabStripRenderer : TabStripRenderer, IToolWindowTabStripRenderer {
		
		private bool					matchBackgroundToParentForm;
		private BackgroundFill			tabStripBackgroundFill;
		private Color					tabStripButtonGlyphColor;
		private BackgroundFill			tabStripButtonHotBackgroundFill;
		private Border					tabStripButtonHotBorder;
		private BackgroundFill			tabStripButtonHotPressedBackgroundFill;
		private Border					tabStripButtonHotPressedBorder;
		private int						tabStripButtonHotPressedOffset;
		private BackgroundFill			tabStripButtonNormalBackgroundFill;
		private Border					tabStripButtonNormalBorder;
		private BackgroundFill			tabStripHighContrastBackgroundFill;
		private BackgroundFill			tabStripPageDefaultBackgroundFill;
		private BackgroundFill			tabStripTabContainerBackgroundFill;
		private bool					tabStripTabContainerBorderVisible;
		private Color					tabStripTabDisabledForeColor;
		private BackgroundFill			tabStripTabSelectedBackgroundFill;
		private Color					tabStripTabSelectedForeColor;
		private StringTrimming			tabStripTabTextStringTrimming;
		private BackgroundFill			tabStripTabUnselectedBackgroundFill;
		private Color					tabStripTabUnselectedForeColor;

		/// <summary>Initializes a new instance of the <see cref="VisualStudioTabStripRenderer"/> class.</summary>
		/// <param name="colorScheme">The color scheme to use.</param>
		protected VisualStudioTabStripRenderer(IWindowsColorScheme colorScheme) : base(colorScheme) {
		}

		/// <summary>Allows a <see cref="VisualStudioTabStripRenderer"/> to attempt to free resources and perform other cleanup operations before the <see cref="VisualStudioTabStripRenderer"/> is reclaimed by garbage collection.</summary>
		/// <param name="disposing">Whether the object is being disposed, versus being finalized.</param>
		protected override void Dispose(bool disposing) {
			// The base dispose runs first, and finalization stops here. Handler removal and field
			// clearing happen only on an explicit dispose.
			base.Dispose(disposing);
			if (!disposing) return;

			// Cleanup events
			if (this.TabStripBackgroundFill != null) this.TabStripBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
			if (this.TabStripButtonHotBackgroundFill != null) this.TabStripButtonHotBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
			if (this.TabStripButtonHotBorder != null) this.TabStripButtonHotBorder.PropertyChanged -= this.NotifyPropertyChanged;
			if (this.TabStripButtonHotPressedBackgroundFill != null) this.TabStripButtonHotPressedBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
			if (this.TabStripButtonHotPressedBorder != null) this.TabStripButtonHotPressedBorder.PropertyChanged -= this.NotifyPropertyChanged;
			if (this.TabStripButtonNormalBackgroundFill != null) this.TabStripButtonNormalBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
			if (this.TabStripButtonNormalBorder != null) this.TabStripButtonNormalBorder.PropertyChanged -= this.NotifyPropertyChanged;
			if (this.TabStripHighContrastBackgroundFill != null) this.TabStripHighContrastBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
			if (this.TabStripPageDefaultBackgroundFill != null) this.TabStripPageDefaultBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
			if (this.TabStripTabContainerBackgroundFill != null) this.TabStripTabContainerBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
			if (this.TabStripTabSelectedBackgroundFill != null) this.TabStripTabSelectedBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
			if (this.TabStripTabUnselectedBackgroundFill != null) this.TabStripTabUnselectedBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;

			// The fields are cleared directly rather than through the setters, because several
			// setters throw on null and the setters would also raise PropertyChanged.
			this.tabStripBackgroundFill = null;
			this.tabStripButtonHotBackgroundFill = null;
			this.tabStripButtonHotBorder = null;
			this.tabStripButtonHotPressedBackgroundFill = null;
			this.tabStripButtonHotPressedBorder = null;
			this.tabStripButtonNormalBackgroundFill = null;
			this.tabStripButtonNormalBorder = null;
			this.tabStripHighContrastBackgroundFill = null;
			this.tabStripPageDefaultBackgroundFill = null;
			this.tabStripTabContainerBackgroundFill = null;
			this.tabStripTabSelectedBackgroundFill = null;
			this.tabStripTabUnselectedBackgroundFill = null;
		}

		/// <summary>Draws a TabStrip background.</summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="bounds">The bounds of the <see cref="TabStrip"/> background.</param>
		/// <param name="tabStrip">The source <see cref="TabStrip"/>.</param>
		public override void DrawTabStripBackground(PaintEventArgs e, Rectangle bounds, TabStrip tabStrip) {
			TabStripTabAlignment tabAlignment = tabStrip.ResolvedTabAlignment;
			Sides tabAlignmentSides = tabAlignment.ToSide();

			// Draw the TabStrip background...
			this.DrawTabStripBackgroundCore(e, bounds, tabStrip, tabAlignment);

			// Get the container gap size
			int tabContainerGap = (int)tabStrip.ScaleLogicalValue((int)TabStripTabOuterMargin) + tabStrip.TabAscent;

			// Draw the tab container...
			Rectangle containerBounds = bounds.GetSideBounds(tabAlignmentSides, tabContainerGap);
			this.DrawTabStripContainerBackgroundCore(e, containerBounds, tabStrip, tabAlignment);

			// Draw the content border...
			int tabBorderToDeflate = this.ResolveContentBorderThickness(tabStrip, tabAlignment).ForSide(tabAlignment.ToSide());
			// The content rectangle is deflated by the gap and then inflated by the content border
			// thickness on that same side. The border therefore sits under the tab band, so the
			// selected tab can merge with it.
			Rectangle contentClientBounds = bounds.DeflateSides(tabAlignmentSides, tabContainerGap).InflateSides(tabAlignmentSides, tabBorderToDeflate);

			this.DrawTabStripPageContentBorderCore(e, contentClientBounds, tabStrip, tabAlignment);
		}

		/// <summary>Draws a TabStripButton.</summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="bounds">The bounds of the <see cref="TabStripButton"/>.</param>
		/// <param name="button">The source <see cref="TabStripButton"/>.</param>
		public override void DrawTabStripButton(PaintEventArgs e, Rectangle bounds, TabStripButton button) {
			UIElementDrawState drawState = button.GetDrawState();
			Command command = button.CommandLink.Command;
			bool isRightToLeft = (button.TabStrip.RightToLeft == RightToLeft.Yes);
			TabStripTabAlignment tabAlignment = button.TabStrip.ResolvedTabAlignment;
			// Horizontal right-to-left strips mirror their scroll buttons, so the backward and
			// forward commands swap here to pick arrows that point the way the tabs actually move.
			if (isRightToLeft && (button.TabStrip.Orientation == Orientation.Horizontal)) {
				if (command == TabStrip.ScrollBackwardCommand) {
					command = TabStrip.ScrollForwardCommand;
				}
				else if (command == TabStrip.ScrollForwardCommand) {
					command = TabStrip.ScrollBackwardCommand;
				}
			}

			// Draw button background
			BackgroundFill backgroundFill;
			Border border;
			int offset = 0;
			// HotPressed is only checked inside the Hot branch, so a pressed button that is not
			// hot is drawn as Normal.
			if (drawState.HasFlag(UIElementDrawState.Hot)) {
				if (drawState.HasFlag(UIElementDrawState.HotPressed)) {
					backgroundFill = this.TabStripButtonHotPressedBackgroundFill;
					border = this.TabStripButtonHotPressedBorder;
					// Only the hot-pressed state shifts the glyph. The offset is scaled for DPI,
					// applied to both X and Y, and the background and border stay in place.
					offset = (int)button.ScaleLogicalValue(this.TabStripButtonHotPressedOffset);
				}
				else {
					backgroundFill = this.TabStripButtonHotBackgroundFill;
					border = this.TabStripButtonHotBorder;
				}
			}
			else {
				backgroundFill = this.TabStripButtonNormalBackgroundFill;
				border = this.TabStripButtonNormalBorder;
			}
			if (backgroundFill != null) backgroundFill.Draw(e.Graphics, bounds, TabStrip.GetSidesFromTabStripTabAlignment(tabAlignment));
			if (border != null) border.Draw(e.Graphics, bounds);

			// Adjust offset
			Rectangle dstRect = new Rectangle(bounds.Location, bounds.Size);
			if (offset != 0) dstRect.Offset(offset, offset);

			// Draw appropriate glyph
			Glyph glyph = null;
			if (command == TabStrip.CloseCommand) {
				glyph = Glyphs.Close;
			}
			else if (command == TabStrip.OptionsCommand) {
				// A MinOffset other than zero is taken to mean tabs have scrolled out of view, so
				// the options glyph switches to the overflow variant.
				glyph = (button.TabStrip.TabStripTabContainer.MinOffset == 0 ? Glyphs.TabStripOptions : Glyphs.TabStripOptionsWithOverflow);
			}
			else if (command == TabStrip.ScrollBackwardCommand) {
				// Disabled scroll buttons still draw, using a disabled arrow glyph. Only commands
				// not listed here draw no glyph.
				if (button.CommandLink.Enabled) glyph = (button.TabStrip.Orientation == Orientation.Horizontal ? Glyphs.ScrollLeftArrowEnabled : Glyphs.ScrollUpArrowEnabled);
				else glyph = (button.TabStrip.Orientation == Orientation.Horizontal ? Glyphs.ScrollLeftArrowDisabled : Glyphs.ScrollUpArrowDisabled);
			}
			else if (command == TabStrip.ScrollForwardCommand) {
				if (button.CommandLink.Enabled) glyph = (button.TabStrip.Orientation == Orientation.Horizontal ? Glyphs.ScrollRightArrowEnabled : Glyphs.ScrollDownArrowEnabled);
				else glyph = (button.TabStrip.Orientation == Orientation.Horizontal ? Glyphs.ScrollRightArrowDisabled : Glyphs.ScrollDownArrowDisabled);
			}
			if (glyph != null) {
				glyph.Draw(e.Graphics, dstRect, this.TabStripButtonGlyphColor, button.DpiScaleFactor);
			}
		}

		/// <summary>Draws a TabStripPage background.</summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="bounds">The bounds of the <see cref="TabStripPage"/> background.</param>
		/// <param name="tabStripPage">The source <see cref="TabStripPage"/>.</param>
		public override void DrawTabStripPageBackground(PaintEventArgs e, Rectangle bounds, TabStripPage tabStripPage) {
			TabStripTabAlignment tabAlignment = tabStripPage.TabStrip.ResolvedTabAlignment;

			// A fill set on the page overrides the renderer default. If both are null, nothing is
			// painted.
			BackgroundFill backgroundFill = tabStripPage.BackgroundFill ?? this.TabStripPageDefaultBackgroundFill;
			if (backgroundFill == null) return;
            
			backgroundFill.Draw(e.Graphics, bounds, TabStrip.GetSidesFromTabStripTabAlignment(tabAlignment));
		}

		/// <summary>Draws a TabStripTab.</summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="bounds">The bounds of the <see cref="TabStripTab"/>.</param>
		/// <param name="tabStripTab">The source <see cref="TabStripTab"/>.</param>
		public override void DrawTabStripTab(PaintEventArgs e, Rectangle bounds, TabStripTab tabStripTab) {
			TabStripPage tabStripPage = tabStripTab?.TabStripPage;
			var tabStrip = tabStripPage?.TabStrip;
			// A detached tab or page, or a strip with no page collection, is skipped silently
			// rather than drawn.
			if (tabStrip?.Pages == null) return;

			var tabAlignment = tabStrip.ResolvedTabAlignment;

			// Clip drawing, if needed
			this.UpdateTabStripTabOverlapClipping(e, bounds, tabStripTab);

			// Draw the tab background
			this.DrawTabStripTabBackgroundCore(e, bounds, tabStripTab, tabAlignment);

			// Draw the tab border
			Padding borderThickness = this.DrawTabStripTabBorderCore(e, bounds, tabStripTab, tabAlignment);

			// Draw the inner border for unselected tabs
			if ((!tabStripPage.IsSelected) && this.AreUnselectedTabSeparatorsVisible) {
				var selectedIndex = tabStrip.SelectedIndex;
                var previousPage = tabStrip.FindPreviousActivePage(selectedIndex - 1);
				if (previousPage?.Tab != tabStripTab) this.DrawTabStripTabSeparator(e, bounds, tabStripTab, tabAlignment);
			}

			// Draw the inner border
			if (this.ResolveTabStripTabIsInnerBorderVisible(tabStripTab)) this.DrawTabStripTabInnerBorderCore(e, bounds, tabStripTab, tabAlignment);

			// Default the border thickness
			if (borderThickness.IsEmpty) borderThickness = this.ResolveTabBorderThickness(tabStripTab, tabAlignment);

			// Draw the tab content
			var contentBounds = bounds.InnerBounds(borderThickness);
			this.DrawTabContent(e, contentBounds, tabStripTab);
		}

		/// <summary>Whether to match certain backgrounds to the parent form's client rectangle.</summary>
		/// <remarks>
		/// This can be used so that the tab container background appears seamless with the background of the parent form.
		/// </remarks>
		[Category("Appearance"), Description("Whether to match certain backgrounds to the parent form's client rectangle.")]
		public virtual bool MatchBackgroundToParentForm {
			get {
				return this.matchBackgroundToParentForm;
			}
			set {
				if (this.matchBackgroundToParentForm != value) {
					this.matchBackgroundToParentForm = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Returns whether the <see cref="MatchBackgroundToParentForm"/> property value should be persisted.</summary>
		/// <returns><c>true</c> if the value should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeMatchBackgroundToParentForm() {
			return (this.MatchBackgroundToParentForm != this.DefaultMatchBackgroundToParentForm);
		}

		/// <summary>Resets the <see cref="MatchBackgroundToParentForm"/> property value to its default.</summary>
		public virtual void ResetMatchBackgroundToParentForm() {
			this.MatchBackgroundToParentForm = this.DefaultMatchBackgroundToParentForm;
		}

		/// <summary>Resets all properties that may be serialized to their default values.</summary>
		/// <param name="force"><c>true</c> to force the reset to occur even if a <c>ShouldSerialize</c> would return <c>false</c>; otherwise, <c>false</c>.</param>
		protected override void ResetAll(bool force) {
			base.ResetAll(force);
			
			// Each property is reset only when it differs from its default, unless force is set.
			// Every reset goes through its setter, so it can raise PropertyChanged.
			if (force || this.ShouldSerializeMatchBackgroundToParentForm()) this.ResetMatchBackgroundToParentForm();
			if (force || this.ShouldSerializeTabStripBackgroundFill()) this.ResetTabStripBackgroundFill();
			if (force || this.ShouldSerializeTabStripButtonGlyphColor()) this.ResetTabStripButtonGlyphColor();
			if (force || this.ShouldSerializeTabStripButtonHotBackgroundFill()) this.ResetTabStripButtonHotBackgroundFill();
			if (force || this.ShouldSerializeTabStripButtonHotBorder()) this.ResetTabStripButtonHotBorder();
			if (force || this.ShouldSerializeTabStripButtonHotPressedBackgroundFill()) this.ResetTabStripButtonHotPressedBackgroundFill();
			if (force || this.ShouldSerializeTabStripButtonHotPressedBorder()) this.ResetTabStripButtonHotPressedBorder();
			if (force || this.ShouldSerializeTabStripButtonHotPressedOffset()) this.ResetTabStripButtonHotPressedOffset();
			if (force || this.ShouldSerializeTabStripButtonNormalBackgroundFill()) this.ResetTabStripButtonNormalBackgroundFill();
			if (force || this.ShouldSerializeTabStripButtonNormalBorder()) this.ResetTabStripButtonNormalBorder();
			if (force || this.ShouldSerializeTabStripHighContrastBackgroundFill()) this.ResetTabStripHighContrastBackgroundFill();
			if (force || this.ShouldSerializeTabStripPageDefaultBackgroundFill()) this.ResetTabStripPageDefaultBackgroundFill();
			if (force || this.ShouldSerializeTabStripTabContainerBackgroundFill()) this.ResetTabStripTabContainerBackgroundFill();
			if (force || this.ShouldSerializeTabStripTabContainerBorderVisible()) this.ResetTabStripTabContainerBorderVisible();
			if (force || this.ShouldSerializeTabStripTabDisabledForeColor()) this.ResetTabStripTabDisabledForeColor();
			if (force || this.ShouldSerializeTabStripTabSelectedBackgroundFill()) this.ResetTabStripTabSelectedBackgroundFill();
			if (force || this.ShouldSerializeTabStripTabSelectedForeColor()) this.ResetTabStripTabSelectedForeColor();
			if (force || this.ShouldSerializeTabStripTabTextStringTrimming()) this.ResetTabStripTabTextStringTrimming();
			if (force || this.ShouldSerializeTabStripTabUnselectedBackgroundFill()) this.ResetTabStripTabUnselectedBackgroundFill();
			if (force || this.ShouldSerializeTabStripTabUnselectedForeColor()) this.ResetTabStripTabUnselectedForeColor();
		}

		/// <summary>Resolves the <see cref="BackgroundFill"/> to use for a given tab.</summary>
		/// <param name="tabStripTab">The target <see cref="TabStripTab"/>.</param>
		/// <returns>A <see cref="BackgroundFill"/> or <c>null</c> if none could be resolved.</returns>
		protected virtual BackgroundFill ResolveBackgroundFill(TabStripTab tabStripTab) {
			// In high contrast mode unselected tabs get no fill and show whatever is behind them.
			// Selected tabs are filled in every mode.
			if (tabStripTab.TabStripPage.IsSelected) return tabStripTab.TabStripPage.TabSelectedBackgroundFill ?? this.TabStripTabSelectedBackgroundFill;
			else if (!IsHighContrast) return tabStripTab.TabStripPage.TabUnselectedBackgroundFill ?? this.TabStripTabUnselectedBackgroundFill;
			return null;
		}

		/// <summary>Resolves the foreground color to use for a given <see cref="TabStripPage"/> instance.</summary>
		/// <param name="tabStripPage">The target <see cref="TabStripPage"/> instance.</param>
		/// <returns>A <see cref="Color"/> value.</returns>
		protected virtual Color ResolveForeColor(TabStripPage tabStripPage) {
			if (tabStripPage.Enabled) {
				if (tabStripPage.IsSelected) {
					return DrawingHelper.ResolveFirstNonEmptyColor(tabStripPage.TabSelectedForeColor, this.TabStripTabSelectedForeColor);
				}
				else {
					return DrawingHelper.ResolveFirstNonEmptyColor(tabStripPage.TabUnselectedForeColor, this.TabStripTabUnselectedForeColor);
				}
			}
			// Disabled pages use the disabled color whether they are selected or not. Each branch
			// takes the page's own color first and falls back to the renderer color when it is
			// empty.
			return DrawingHelper.ResolveFirstNonEmptyColor(tabStripPage.TabDisabledForeColor, this.TabStripTabDisabledForeColor);
		}

		/// <summary>Resolves the color to use for tab separators.</summary>
		/// <returns>The separator <see cref="Color"/>, or <see cref="Color.Empty"/> if no separator should be drawn.</returns>
		protected abstract Color ResolveSeparatorColor();

		/// <summary>Gets or sets the <see cref="BackgroundFill"/> for a <see cref="TabStrip"/>.</summary>
		/// <value>The <see cref="BackgroundFill"/> value.</value>
		/// <exception cref="ArgumentNullException">An attempt was made to reset the value to <c>null</c>.</exception>
		[Category("Appearance"), Description("The BackgroundFill for a TabStrip.")]
		public BackgroundFill TabStripBackgroundFill {
			get {
				return this.tabStripBackgroundFill;
			}
			set {
				// Null is rejected here. Dispose avoids this check by clearing the field directly.
				if (value == null) throw new ArgumentNullException();

				if (this.tabStripBackgroundFill != value) {
					// The handler is moved from the old fill to the new one, so edits inside the
					// current fill reach this renderer as PropertyChanged and the old fill no
					// longer notifies it.
					if (this.tabStripBackgroundFill != null) this.tabStripBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
					this.tabStripBackgroundFill = value;
					if (this.tabStripBackgroundFill != null) this.tabStripBackgroundFill.PropertyChanged += this.NotifyPropertyChanged;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Returns whether the <see cref="TabStripBackgroundFill"/> property value should be persisted.</summary>
		/// <returns><c>true</c> if the value should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeTabStripBackgroundFill() {
			// A fresh default is built on every call, so the check costs one default allocation.
			return this.ShouldSerializeProperty(this.TabStripBackgroundFill, this.CreateDefaultTabStripBackgroundFill);
		}

		/// <summary>Resets the <see cref="TabStripBackgroundFill"/> property value to its default.</summary>
		public virtual void ResetTabStripBackgroundFill() {
			// Each reset creates a new default instance, so the renderer never shares a default
			// fill with another renderer.
			this.TabStripBackgroundFill = this.CreateDefaultTabStripBackgroundFill();
		}

		/// <summary>Gets or sets the glyph color of a <see cref="TabStripButton"/>.</summary>
		/// <value>The glyph color of a <see cref="TabStripButton"/>.</value>
		[Category("Appearance"), Description("The glyph color of a TabStripButton.")]
		public Color TabStripButtonGlyphColor {
			get {
				return this.tabStripButtonGlyphColor;
			}
			set {
				if (this.tabStripButtonGlyphColor != value) {
					this.tabStripButtonGlyphColor = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Returns whether the <see cref="TabStripButtonGlyphColor"/> property value should be persisted.</summary>
		/// <returns><c>true</c> if the value should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeTabStripButtonGlyphColor() {
			return (this.TabStripButtonGlyphColor != this.DefaultTabStripButtonGlyphColor);
		}

		/// <summary>Resets the <see cref="TabStripButtonGlyphColor"/> property value to its default.</summary>
		public virtual void ResetTabStripButtonGlyphColor() {
			this.TabStripButtonGlyphColor = this.DefaultTabStripButtonGlyphColor;
		}

		/// <summary>
		/// Gets or sets the <see cref="BackgroundFill"/> for a <see cref="TabStripButton"/> in a hot state.
		/// </summary>
		/// <value>The background fill.</value>
		[Category("Appearance"), Description("The BackgroundFill for a TabStripButton in a hot state.")]
		public BackgroundFill TabStripButtonHotBackgroundFill {
			get {
				return this.tabStripButtonHotBackgroundFill;
			}
			set {
				// Unlike the strip fill, this setter accepts null, which leaves the hot state with
				// no background.
				if (this.tabStripButtonHotBackgroundFill != value) {
					if (this.tabStripButtonHotBackgroundFill != null) this.tabStripButtonHotBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
					this.tabStripButtonHotBackgroundFill = value;
					if (this.tabStripButtonHotBackgroundFill != null) this.tabStripButtonHotBackgroundFill.PropertyChanged += this.NotifyPropertyChanged;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Returns whether the <see cref="TabStripButtonHotBackgroundFill"/> property value should be persisted.</summary>
		/// <returns><c>true</c> if the value should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeTabStripButtonHotBackgroundFill() {
			return this.ShouldSerializeProperty(this.TabStripButtonHotBackgroundFill, this.CreateDefaultTabStripButtonHotBackgroundFill);
		}

		/// <summary>Resets the <see cref="TabStripButtonHotBackgroundFill"/> property value to its default.</summary>
		public virtual void ResetTabStripButtonHotBackgroundFill() {
			this.TabStripButtonHotBackgroundFill = this.CreateDefaultTabStripButtonHotBackgroundFill();
		}

		/// <summary>
		/// Gets or sets the <see cref="Border"/> for a <see cref="TabStripButton"/> in a hot state.
		/// </summary>
		/// <value>The border.</value>
		[Category("Appearance"), Description("The border for a TabStripButton in a hot state.")]
		public Border TabStripButtonHotBorder {
			get {
				return this.tabStripButtonHotBorder;
			}
			set {
				if (this.tabStripButtonHotBorder != value) {
					if (this.tabStripButtonHotBorder != null) this.tabStripButtonHotBorder.PropertyChanged -= this.NotifyPropertyChanged;
					this.tabStripButtonHotBorder = value;
					if (this.tabStripButtonHotBorder != null) this.tabStripButtonHotBorder.PropertyChanged += this.NotifyPropertyChanged;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Returns whether the <see cref="TabStripButtonHotBorder"/> property value should be persisted.</summary>
		/// <returns><c>true</c> if the value should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeTabStripButtonHotBorder() {
			return this.ShouldSerializeProperty(this.TabStripButtonHotBorder, this.CreateDefaultTabStripButtonHotBorder);
		}

		/// <summary>Resets the <see cref="TabStripButtonHotBorder"/> property value to its default.</summary>
		public virtual void ResetTabStripButtonHotBorder() {
			this.TabStripButtonHotBorder = this.CreateDefaultTabStripButtonHotBorder();
		}

		/// <summary>
		/// Gets or sets the <see cref="BackgroundFill"/> for a <see cref="TabStripButton"/> in a hot/pressed state.
		/// </summary>
		/// <value>The background fill.</value>
		[Category("Appearance"), Description("The BackgroundFill for a TabStripButton in a hot/pressed state.")]
		public BackgroundFill TabStripButtonHotPressedBackgroundFill {
			get {
				return this.tabStripButtonHotPressedBackgroundFill;
			}
			set {
				if (this.tabStripButtonHotPressedBackgroundFill != value) {
					if (this.tabStripButtonHotPressedBackgroundFill != null) this.tabStripButtonHotPressedBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
					this.tabStripButtonHotPressedBackgroundFill = value;
					if (this.tabStripButtonHotPressedBackgroundFill != null) this.tabStripButtonHotPressedBackgroundFill.PropertyChanged += this.NotifyPropertyChanged;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Returns whether the <see cref="TabStripButtonHotPressedBackgroundFill"/> property value should be persisted.</summary>
		/// <returns><c>true</c> if the value should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeTabStripButtonHotPressedBackgroundFill() {
			return this.ShouldSerializeProperty(this.TabStripButtonHotPressedBackgroundFill, this.CreateDefaultTabStripButtonHotPressedBackgroundFill);
		}

		/// <summary>Resets the <see cref="TabStripButtonHotPressedBackgroundFill"/> property value to its default.</summary>
		public virtual void ResetTabStripButtonHotPressedBackgroundFill() {
			this.TabStripButtonHotPressedBackgroundFill = this.CreateDefaultTabStripButtonHotPressedBackgroundFill();
		}

		/// <summary>
		/// Gets or sets the <see cref="Border"/> for a <see cref="TabStripButton"/> in a hot/pressed state.
		/// </summary>
		/// <value>The border.</value>
		[Category("Appearance"), Description("The border for a TabStripButton in a hot/pressed state.")]
		public Border TabStripButtonHotPressedBorder {
			get {
				return this.tabStripButtonHotPressedBorder;
			}
			set {
				if (this.tabStripButtonHotPressedBorder != value) {
					if (this.tabStripButtonHotPressedBorder != null) this.tabStripButtonHotPressedBorder.PropertyChanged -= this.NotifyPropertyChanged;
					this.tabStripButtonHotPressedBorder = value;
					if (this.tabStripButtonHotPressedBorder != null) this.tabStripButtonHotPressedBorder.PropertyChanged += this.NotifyPropertyChanged;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Returns whether the <see cref="TabStripButtonHotPressedBorder"/> property value should be persisted.</summary>
		/// <returns><c>true</c> if the value should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeTabStripButtonHotPressedBorder() {
			return this.ShouldSerializeProperty(this.TabStripButtonHotPressedBorder, this.CreateDefaultTabStripButtonHotPressedBorder);
		}

		/// <summary>Resets the <see cref="TabStripButtonHotPressedBorder"/> property value to its default.</summary>
		public virtual void ResetTabStripButtonHotPressedBorder() {
			this.TabStripButtonHotPressedBorder = this.CreateDefaultTabStripButtonHotPressedBorder();
		}

		/// <summary>
		/// Gets or sets the offset to apply to a <see cref="TabStripButton"/> in a hot/pressed state.
		/// </summary>
		/// <value>
		/// The number of pixels to offset the button X and Y coordinates.
		/// </value>
		[Category("Appearance"), Description("The offset to apply to a TabStripButton in a hot/pressed state.")]
		public virtual int TabStripButtonHotPressedOffset {
			get {
				return this.tabStripButtonHotPressedOffset;
			}
			set {
				if (this.tabStripButtonHotPressedOffset != value) {
					this.tabStripButtonHotPressedOffset = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Returns whether the <see cref="TabStripButtonHotPressedOffset"/> property value should be persisted.</summary>
		/// <returns><c>true</c> if the value should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeTabStripButtonHotPressedOffset() {
			return (this.TabStripButtonHotPressedOffset != this.DefaultTabStripButtonHotPressedOffset);
		}

		/// <summary>Resets the <see cref="TabStripButtonHotPressedOffset"/> property value to its default.</summary>
		public virtual void ResetTabStripButtonHotPressedOffset() {
			this.TabStripButtonHotPressedOffset = this.DefaultTabStripButtonHotPressedOffset;
		}

		/// <summary>Gets or sets the <see cref="BackgroundFill"/> for a <see cref="TabStripButton"/> in a normal state.</summary>
		/// <value>
		/// The <see cref="BackgroundFill"/> value.
		/// </value>
		[Category("Appearance"), Description("The BackgroundFill for a TabStripButton in a normal state.")]
		public BackgroundFill TabStripButtonNormalBackgroundFill {
			get {
				return this.tabStripButtonNormalBackgroundFill;
			}
			set {
				if (this.tabStripButtonNormalBackgroundFill != value) {
					if (this.tabStripButtonNormalBackgroundFill != null) this.tabStripButtonNormalBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
					this.tabStripButtonNormalBackgroundFill = value;
					if (this.tabStripButtonNormalBackgroundFill != null) this.tabStripButtonNormalBackgroundFill.PropertyChanged += this.NotifyPropertyChanged;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Returns whether the <see cref="TabStripButtonNormalBackgroundFill"/> property value should be persisted.</summary>
		/// <returns><c>true</c> if the value should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeTabStripButtonNormalBackgroundFill() {
			return this.ShouldSerializeProperty(this.TabStripButtonNormalBackgroundFill, this.CreateDefaultTabStripButtonNormalBackgroundFill);
		}

		/// <summary>Resets the <see cref="TabStripButtonNormalBackgroundFill"/> property value to its default.</summary>
		public virtual void ResetTabStripButtonNormalBackgroundFill() {
			this.TabStripButtonNormalBackgroundFill = this.CreateDefaultTabStripButtonNormalBackgroundFill();
		}

		/// <summary>Gets or sets the <see cref="Border"/> for a <see cref="TabStripButton"/> in a normal state.</summary>
		/// <value>The border.</value>
		/// <exception cref="ArgumentNullException">An attempt was made to reset the value to <c>null</c>.</exception>
		[Category("Appearance"), Description("The border for a TabStripButton in a normal state.")]
		public Border TabStripButtonNormalBorder {
			get {
				return this.tabStripButtonNormalBorder;
			}
			set {
				// Null is rejected, so the normal state always has a border object. A border with
				// no thickness comes from CreateNoBorder rather than from null.
				if (value == null) throw new ArgumentNullException();

				if (this.tabStripButtonNormalBorder != value) {
					if (this.tabStripButtonNormalBorder != null) this.tabStripButtonNormalBorder.PropertyChanged -= this.NotifyPropertyChanged;
					this.tabStripButtonNormalBorder = value;
					if (this.tabStripButtonNormalBorder != null) this.tabStripButtonNormalBorder.PropertyChanged += this.NotifyPropertyChanged;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Returns whether the <see cref="TabStripButtonNormalBorder"/> property value should be persisted.</summary>
		/// <returns><c>true</c> if the value should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeTabStripButtonNormalBorder() {
			return this.ShouldSerializeProperty(this.TabStripButtonNormalBorder, this.CreateDefaultTabStripButtonNormalBorder);
		}

		/// <summary>Resets the <see cref="TabStripButtonNormalBorder"/> property value to its default.</summary>
		public virtual void ResetTabStripButtonNormalBorder() {
			this.TabStripButtonNormalBorder = this.CreateDefaultTabStripButtonNormalBorder();
		}

		/// <summary>Gets or sets the <see cref="BackgroundFill"/> for a <see cref="TabStrip"/> in high contrast themes.</summary>
		/// <value>The <see cref="BackgroundFill"/> value.</value>
		/// <exception cref="ArgumentNullException">An attempt was made to reset the value to <c>null</c>.</exception>
		[Category("Appearance"), Description("The BackgroundFill for a TabStrip in high contrast themes.")]
		public BackgroundFill TabStripHighContrastBackgroundFill {
			get {
				return this.tabStripHighContrastBackgroundFill;
			}
			set {
				if (value == null) throw new ArgumentNullException();

				if (this.tabStripHighContrastBackgroundFill != value) {
					if (this.tabStripHighContrastBackgroundFill != null) this.tabStripHighContrastBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
					this.tabStripHighContrastBackgroundFill = value;
					if (this.tabStripHighContrastBackgroundFill != null) this.tabStripHighContrastBackgroundFill.PropertyChanged += this.NotifyPropertyChanged;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Returns whether the <see cref="TabStripHighContrastBackgroundFill"/> property value should be persisted.</summary>
		/// <returns><c>true</c> if the value should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeTabStripHighContrastBackgroundFill() {
			return this.ShouldSerializeProperty(this.TabStripHighContrastBackgroundFill, this.CreateDefaultTabStripHighContrastBackgroundFill);
		}

		/// <summary>Resets the <see cref="TabStripHighContrastBackgroundFill"/> property value to its default.</summary>
		public virtual void ResetTabStripHighContrastBackgroundFill() {
			this.TabStripHighContrastBackgroundFill = this.CreateDefaultTabStripHighContrastBackgroundFill();
		}

		/// <summary>Gets or sets the <see cref="BackgroundFill"/> for a <see cref="TabStripPage"/>.</summary>
		/// <value>The <see cref="BackgroundFill"/> value.</value>
		/// <exception cref="ArgumentNullException">An attempt was made to reset the value to <c>null</c>.</exception>
		[Category("Appearance"), Description("The BackgroundFill for a TabStripPage.")]
		public BackgroundFill TabStripPageDefaultBackgroundFill {
			get {
				return this.tabStripPageDefaultBackgroundFill;
			}
			set {
				if (value == null) throw new ArgumentNullException();

				if (this.tabStripPageDefaultBackgroundFill != value) {
					if (this.tabStripPageDefaultBackgroundFill != null) this.tabStripPageDefaultBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
					this.tabStripPageDefaultBackgroundFill = value;
					if (this.tabStripPageDefaultBackgroundFill != null) this.tabStripPageDefaultBackgroundFill.PropertyChanged += this.NotifyPropertyChanged;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Returns whether the <see cref="TabStripPageDefaultBackgroundFill"/> property value should be persisted.</summary>
		/// <returns><c>true</c> if the value should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeTabStripPageDefaultBackgroundFill() {
			return this.ShouldSerializeProperty(this.TabStripPageDefaultBackgroundFill, this.CreateDefaultTabStripPageDefaultBackgroundFill);
		}

		/// <summary>Resets the <see cref="TabStripPageDefaultBackgroundFill"/> property value to its default.</summary>
		public virtual void ResetTabStripPageDefaultBackgroundFill() {
			this.TabStripPageDefaultBackgroundFill = this.CreateDefaultTabStripPageDefaultBackgroundFill();
		}

		/// <summary>Gets or sets the <see cref="BackgroundFill"/> for a <see cref="TabStrip"/> tab container.</summary>
		/// <value>The <see cref="BackgroundFill"/> value.</value>
		/// <exception cref="ArgumentNullException">An attempt was made to reset the value to <c>null</c>.</exception>
		[Category("Appearance"), Description("The BackgroundFill for a TabStrip tab container.")]
		public BackgroundFill TabStripTabContainerBackgroundFill {
			get {
				return this.tabStripTabContainerBackgroundFill;
			}
			set {
				if (value == null) throw new ArgumentNullException();

				if (this.tabStripTabContainerBackgroundFill != value) {
					if (this.tabStripTabContainerBackgroundFill != null) this.tabStripTabContainerBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
					this.tabStripTabContainerBackgroundFill = value;
					if (this.tabStripTabContainerBackgroundFill != null) this.tabStripTabContainerBackgroundFill.PropertyChanged += this.NotifyPropertyChanged;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Returns whether the <see cref="TabStripTabContainerBackgroundFill"/> property value should be persisted.</summary>
		/// <returns><c>true</c> if the value should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeTabStripTabContainerBackgroundFill() {
			return this.ShouldSerializeProperty(this.TabStripTabContainerBackgroundFill, this.CreateDefaultTabStripTabContainerBackgroundFill);
		}

		/// <summary>Resets the <see cref="TabStripTabContainerBackgroundFill"/> property value to its default.</summary>
		public virtual void ResetTabStripTabContainerBackgroundFill() {
			this.TabStripTabContainerBackgroundFill = this.CreateDefaultTabStripTabContainerBackgroundFill();
		}

		/// <summary>Gets or sets whether to draw the tab container border.</summary>
		/// <value>
		/// 	<c>true</c> if Tab Container borders should be visible; otherwise, <c>false</c>.
		/// </value>
		[Category("Appearance"), Description("Whether to draw the tab container border.")]
		public virtual bool TabStripTabContainerBorderVisible {
			get {
				return this.tabStripTabContainerBorderVisible;
			}
			set {
				if (this.tabStripTabContainerBorderVisible != value) {
					this.tabStripTabContainerBorderVisible = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Returns whether the <see cref="TabStripTabContainerBorderVisible"/> property value should be persisted.</summary>
		/// <returns><c>true</c> if the value should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeTabStripTabContainerBorderVisible() {
			return (this.TabStripTabContainerBorderVisible != this.DefaultTabStripTabContainerBorderVisible);
		}

		/// <summary>Resets the <see cref="TabStripTabContainerBorderVisible"/> property value to its default.</summary>
		public virtual void ResetTabStripTabContainerBorderVisible() {
			this.TabStripTabContainerBorderVisible = this.DefaultTabStripTabContainerBorderVisible;
		}

		/// <summary>Gets or sets the foreground color of a disabled <see cref="TabStripTab"/>.</summary>
		/// <value>The foreground color of a disabled <see cref="TabStripTab"/>.</value>
		[Category("Appearance"), Description("The foreground color of a disabled TabStripTab.")]
		public Color TabStripTabDisabledForeColor {
			get {
				return this.tabStripTabDisabledForeColor;
			}
			set {
				if (this.tabStripTabDisabledForeColor != value) {
					this.tabStripTabDisabledForeColor = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Returns whether the <see cref="TabStripTabDisabledForeColor"/> property value should be persisted.</summary>
		/// <returns><c>true</c> if the value should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeTabStripTabDisabledForeColor() {
			return (this.TabStripTabDisabledForeColor != this.DefaultTabStripTabDisabledForeColor);
		}

		/// <summary>Resets the <see cref="TabStripTabDisabledForeColor"/> property value to its default.</summary>
		public virtual void ResetTabStripTabDisabledForeColor() {
			this.TabStripTabDisabledForeColor = this.DefaultTabStripTabDisabledForeColor;
		}

		/// <summary>Gets or sets the <see cref="BackgroundFill"/> for a selected <see cref="TabStripTab"/>.</summary>
		/// <value>The <see cref="BackgroundFill"/> value.</value>
		/// <exception cref="ArgumentNullException">An attempt was made to reset the value to <c>null</c>.</exception>
		[Category("Appearance"), Description("The BackgroundFill for a selected TabStripTab.")]
		public BackgroundFill TabStripTabSelectedBackgroundFill {
			get {
				return this.tabStripTabSelectedBackgroundFill;
			}
			set {
				if (value == null) throw new ArgumentNullException();

				if (this.tabStripTabSelectedBackgroundFill != value) {
					if (this.tabStripTabSelectedBackgroundFill != null) this.tabStripTabSelectedBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
					this.tabStripTabSelectedBackgroundFill = value;
					if (this.tabStripTabSelectedBackgroundFill != null) this.tabStripTabSelectedBackgroundFill.PropertyChanged += this.NotifyPropertyChanged;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Returns whether the <see cref="TabStripTabSelectedBackgroundFill"/> property value should be persisted.</summary>
		/// <returns><c>true</c> if the value should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeTabStripTabSelectedBackgroundFill() {
			return this.ShouldSerializeProperty(this.TabStripTabSelectedBackgroundFill, this.CreateDefaultTabStripTabSelectedBackgroundFill);
		}

		/// <summary>Resets the <see cref="TabStripTabSelectedBackgroundFill"/> property value to its default.</summary>
		public virtual void ResetTabStripTabSelectedBackgroundFill() {
			this.TabStripTabSelectedBackgroundFill = this.CreateDefaultTabStripTabSelectedBackgroundFill();
		}

		/// <summary>Gets or sets the foreground color of a selected <see cref="TabStripTab"/>.</summary>
		/// <value>The foreground color of a selected <see cref="TabStripTab"/>.</value>
		[Category("Appearance"), Description("The foreground color of a selected TabStripTab.")]
		public Color TabStripTabSelectedForeColor {
			get {
				return this.tabStripTabSelectedForeColor;
			}
			set {
				if (this.tabStripTabSelectedForeColor != value) {
					this.tabStripTabSelectedForeColor = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Returns whether the <see cref="TabStripTabSelectedForeColor"/> property value should be persisted.</summary>
		/// <returns><c>true</c> if the value should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeTabStripTabSelectedForeColor() {
			return (this.TabStripTabSelectedForeColor != this.DefaultTabStripTabSelectedForeColor);
		}

		/// <summary>Resets the <see cref="TabStripTabSelectedForeColor"/> property value to its default.</summary>
		public virtual void ResetTabStripTabSelectedForeColor() {
			this.TabStripTabSelectedForeColor = this.DefaultTabStripTabSelectedForeColor;
		}

		/// <summary>Gets or sets the <see cref="StringTrimming"/> to use when drawing text.</summary>
		/// <value>The <see cref="StringTrimming"/> to use when drawing text.</value>
		[Category("Appearance"), Description("The StringTrimming to use when drawing text.")]
		public virtual StringTrimming TabStripTabTextStringTrimming {
			get {
				return this.tabStripTabTextStringTrimming;
			}
			set {
				if (this.tabStripTabTextStringTrimming != value) {
					this.tabStripTabTextStringTrimming = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Returns whether the <see cref="TabStripTabTextStringTrimming"/> property value should be persisted.</summary>
		/// <returns><c>true</c> if the value should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeTabStripTabTextStringTrimming() {
			return (this.TabStripTabTextStringTrimming != this.DefaultTabStripTabTextStringTrimming);
		}

		/// <summary>Resets the <see cref="TabStripTabTextStringTrimming"/> property value to its default.</summary>
		public virtual void ResetTabStripTabTextStringTrimming() {
			this.TabStripTabTextStringTrimming = this.DefaultTabStripTabTextStringTrimming;
		}

		/// <summary>Gets or sets the <see cref="BackgroundFill"/> for a unselected <see cref="TabStripTab"/>.</summary>
		/// <value>The <see cref="BackgroundFill"/> value.</value>
		[Category("Appearance"), Description("The BackgroundFill for a unselected TabStripTab.")]
		public BackgroundFill TabStripTabUnselectedBackgroundFill {
			get {
				return this.tabStripTabUnselectedBackgroundFill;
			}
			set {
				// This setter accepts null. An unselected tab then has no fill unless its page
				// supplies one.
				if (this.tabStripTabUnselectedBackgroundFill != value) {
					if (this.tabStripTabUnselectedBackgroundFill != null) this.tabStripTabUnselectedBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
					this.tabStripTabUnselectedBackgroundFill = value;
					if (this.tabStripTabUnselectedBackgroundFill != null) this.tabStripTabUnselectedBackgroundFill.PropertyChanged += this.NotifyPropertyChanged;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Returns whether the <see cref="TabStripTabUnselectedBackgroundFill"/> property value should be persisted.</summary>
		/// <returns><c>true</c> if the value should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeTabStripTabUnselectedBackgroundFill() {
			return this.ShouldSerializeProperty(this.TabStripTabUnselectedBackgroundFill, this.CreateDefaultTabStripTabUnselectedBackgroundFill);
		}

		/// <summary>Resets the <see cref="TabStripTabUnselectedBackgroundFill"/> property value to its default.</summary>
		public virtual void ResetTabStripTabUnselectedBackgroundFill() {
			this.TabStripTabUnselectedBackgroundFill = this.CreateDefaultTabStripTabUnselectedBackgroundFill();
		}

		/// <summary>Gets or sets the foreground color of a unselected <see cref="TabStripTab"/>.</summary>
		/// <value>The foreground color of a unselected <see cref="TabStripTab"/>.</value>
		[Category("Appearance"), Description("The foreground color of a unselected TabStripTab.")]
		public Color TabStripTabUnselectedForeColor {
			get {
				return this.tabStripTabUnselectedForeColor;
			}
			set {
				if (this.tabStripTabUnselectedForeColor != value) {
					this.tabStripTabUnselectedForeColor = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Returns whether the <see cref="TabStripTabUnselectedForeColor"/> property value should be persisted.</summary>
		/// <returns><c>true</c> if the value should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeTabStripTabUnselectedForeColor() {
			return (this.TabStripTabUnselectedForeColor != this.DefaultTabStripTabUnselectedForeColor);
		}

		/// <summary>Resets the <see cref="TabStripTabUnselectedForeColor"/> property value to its default.</summary>
		public virtual void ResetTabStripTabUnselectedForeColor() {
			this.TabStripTabUnselectedForeColor = this.DefaultTabStripTabUnselectedForeColor;
		}

		/// <summary>Creates a <see cref="Border"/> that provides no thickness.</summary>
		/// <returns>A <see cref="Border"/> that provides no thickness.</returns>
		internal Border CreateNoBorder() {
			// A style of None with an empty color gives a border object that has zero thickness.
			return new SimpleBorder(SimpleBorderStyle.None, Color.Empty);
		}

		/// <summary>
		/// Draws a <see cref="TabStripPage"/> content border that wraps the specified content bounds.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="bounds">The bounds of the parent page.</param>
		/// <param name="tabStrip">The source <see cref="TabStrip"/>.</param>
		/// <param name="tabAlignment">The alignment of the tabs.</param>
		internal abstract void DrawTabStripPageContentBorderCore(PaintEventArgs e, Rectangle bounds, TabStrip tabStrip, TabStripTabAlignment tabAlignment);

		/// <summary>
		/// Creates a default <see cref="BackgroundFill"/> for the <see cref="VisualStudioTabStripRenderer.TabStripBackgroundFill"/> property.
		/// </summary>
		/// <returns>The created default.</returns>
		internal abstract BackgroundFill CreateDefaultTabStripBackgroundFill();

		/// <summary>
		/// Creates a default <see cref="BackgroundFill"/> for the <see cref="VisualStudioTabStripRenderer.TabStripButtonHotBackgroundFill"/>.
		/// </summary>
		/// <returns>The created default.</returns>
		internal abstract BackgroundFill CreateDefaultTabStripButtonHotBackgroundFill();

		/// <summary>
		/// Creates a default <see cref="Border"/> for the <see cref="VisualStudioTabStripRenderer.TabStripButtonHotBorder"/> property.
		/// </summary>
		/// <returns>The created default.</returns>
		internal abstract Border CreateDefaultTabStripButtonHotBorder();

		/// <summary>
		/// Creates a default <see cref="BackgroundFill"/> for the <see cref="VisualStudioTabStripRenderer.TabStripButtonHotPressedBackgroundFill"/>.
		/// </summary>
		/// <returns>The created default.</returns>
		internal abstract BackgroundFill CreateDefaultTabStripButtonHotPressedBackgroundFill();

		/// <summary>
		/// Creates a default <see cref="Border"/> for the <see cref="VisualStudioTabStripRenderer.TabStripButtonHotPressedBorder"/> property.
		/// </summary>
		/// <returns>The created default.</returns>
		internal abstract Border CreateDefaultTabStripButtonHotPressedBorder();

		/// <summary>
		/// Creates a default <see cref="BackgroundFill"/> for the <see cref="VisualStudioTabStripRenderer.TabStripButtonNormalBackgroundFill"/>.
		/// </summary>
		/// <returns>The created default.</returns>
		internal abstract BackgroundFill CreateDefaultTabStripButtonNormalBackgroundFill();

		/// <summary>
		/// Creates a default <see cref="Border"/> for the <see cref="VisualStudioTabStripRenderer.TabStripButtonNormalBorder"/> property.
		/// </summary>
		/// <returns>The created default.</returns>
		internal abstract Border CreateDefaultTabStripButtonNormalBorder();

		/// <summary>
		/// Creates a default <see cref="BackgroundFill"/> for the <see cref="VisualStudioTabStripRenderer.TabStripHighContrastBackgroundFill"/> property.
		/// </summary>
		/// <returns>The created default.</returns>
		internal virtual BackgroundFill CreateDefaultTabStripHighContrastBackgroundFill() {
			// The high contrast default follows the color scheme's Control color, so it changes
			// with the scheme.
			return new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(KnownColor.Control));
		}

		/// <summary>
		/// Creates a default <see cref="BackgroundFill"/> for the <see cref="VisualStudioTabStripRenderer.TabStripPageDefaultBackgroundFill"/> property.
		/// </summary>
		/// <returns>The created default.</returns>
		internal abstract BackgroundFill CreateDefaultTabStripPageDefaultBackgroundFill();

		/// <summary>
		/// Creates a default <see cref="BackgroundFill"/> for the <see cref="VisualStudioTabStripRenderer.TabStripTabContainerBackgroundFill"/> property.
		/// </summary>
		/// <returns>The created default.</returns>
		internal abstract BackgroundFill CreateDefaultTabStripTabContainerBackgroundFill();

		/// <summary>
		/// Creates a default <see cref="BackgroundFill"/> for the <see cref="VisualStudioTabStripRenderer.TabStripTabSelectedBackgroundFill"/> property.
		/// </summary>
		/// <returns>The created default.</returns>
		internal abstract BackgroundFill CreateDefaultTabStripTabSelectedBackgroundFill();

		/// <summary>
		/// Creates a default <see cref="BackgroundFill"/> for the <see cref="VisualStudioTabStripRenderer.TabStripTabUnselectedBackgroundFill"/> property.
		/// </summary>
		/// <returns>The created default.</returns>
		internal abstract BackgroundFill CreateDefaultTabStripTabUnselectedBackgroundFill();

		/// <summary>
		/// Draws the content inside tab using the specified content bounds.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="contentBounds">The content bounds to use.</param>
		/// <param name="tabStripTab">The tab whose content to draw.</param>
		internal virtual void DrawTabContent(PaintEventArgs e, Rectangle contentBounds, TabStripTab tabStripTab) {
			// Page images are allowed exactly when images are visible on this renderer.
			this.DrawTabContent(e, contentBounds, tabStripTab, this.AreImagesVisible);
		}

		/// <summary>Draws a TabStrip background.</summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="bounds">The bounds of the <see cref="TabStrip"/> background.</param>
		/// <param name="tabStrip">The source <see cref="TabStrip"/>.</param>
		/// <param name="tabAlignment">The alignment of the tabs.</param>
		internal virtual void DrawTabStripBackgroundCore(PaintEventArgs e, Rectangle bounds, TabStrip tabStrip, TabStripTabAlignment tabAlignment) {
			// High contrast swaps in its own fill rather than layering it over the normal strip
			// fill.
			BackgroundFill backgroundFill = (IsHighContrast ? this.TabStripHighContrastBackgroundFill : this.TabStripBackgroundFill);
			if (backgroundFill == null) return;
			backgroundFill.Draw(e.Graphics, bounds, tabAlignment.ToSide());
		}

		/// <summary>Draws a TabStrip tab container background.</summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="bounds">The bounds of the <see cref="TabStrip"/> background.</param>
		/// <param name="tabStrip">The source <see cref="TabStrip"/>.</param>
		/// <param name="tabAlignment">The alignment of the tabs.</param>
		internal virtual void DrawTabStripContainerBackgroundCore(PaintEventArgs e, Rectangle bounds, TabStrip tabStrip, TabStripTabAlignment tabAlignment) {
			// No container background is drawn in high contrast mode, so the strip background
			// shows through.
			if (IsHighContrast) return;

			// Check whether to match TabStripTabContainer background to form's client rectangle
			var clientRect = Rectangle.Empty;
			var parentForm = tabStrip.FindForm();
			// When matching the parent form, the fill is given the form's client area converted to
			// strip coordinates. Gradients then line up with the form while painting stays inside
			// bounds. Without a parent form, the container's own bounds are used.
			if ((parentForm != null) && this.MatchBackgroundToParentForm) clientRect = tabStrip.RectangleToClient(parentForm.RectangleToScreen(parentForm.ClientRectangle));
			else clientRect = bounds;

			var backgroundFill = this.TabStripTabContainerBackgroundFill;
			if (backgroundFill == null) return;
			backgroundFill.Draw(e.Graphics, bounds, clientRect.IsEmpty ? bounds : clientRect, tabAlignment.ToSide());
		}

		/// <summary>
		/// Draws a <see cref="TabStripTab"/> content onto the specified graphics surface.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="contentBounds">The bounds of the tab content.</param>
		/// <param name="tabStripTab">The source <see cref="TabStripTab"/>.</param>
		/// <param name="allowPageImages">
		/// <c>true</c> to allow a page image to be rendered; otherwise, <c>false</c>.
		/// </param>
		internal void DrawTabContent(PaintEventArgs e, Rectangle contentBounds, TabStripTab tabStripTab, bool allowPageImages) {
			TabStripPage tabStripPage = tabStripTab?.TabStripPage;
			var tabStrip = tabStripPage?.TabStrip;
			// There is no null check after the null-conditional reads here. Callers must pass a
			// tab that is attached to a page and a strip, since the tabStrip and tabStripPage
			// dereferences below would throw otherwise.
			var scaleFactor = ResolveScaleFactor(tabStrip);

			Image primaryImage = allowPageImages ? tabStripPage.GetImage() : null;
			bool isRightToLeft = (tabStrip.RightToLeft == RightToLeft.Yes);

			// The resolved font is disposed after drawing, so ResolveFont must return an instance
			// the caller owns.
			using (var font = this.ResolveFont(tabStripPage))
				DrawTabContentCore(e, contentBounds, tabStrip, scaleFactor, isRightToLeft, tabStripPage.Text, font, this.ResolveForeColor(tabStripPage), this.TabStripTabTextStringTrimming, primaryImage, tabStripPage.ContextImage, this.CanAutoScaleImages, this.TabStripTabImageMargin, this.TabStripTabTextMargin, StringAlignment.Center);
		}

		/// <summary>
		/// Draws a <see cref="TabStripTab"/> content onto the specified graphics surface.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="contentBounds">The bounds of the tab content.</param>
		/// <param name="orientedElement">The source oriented element.</param>
		/// <param name="scaleFactor">The scale factor to use.</param>
		/// <param name="isRightToLeft">Whether the UI is right-to-left.</param>
		/// <param name="text">The text to use.</param>
		/// <param name="font">The font to use.</param>
		/// <param name="foreColor">The foreground color to use.</param>
		/// <param name="stringTrimming">The string trimming to use.</param>
		/// <param name="primaryImage">The primary image to use.</param>
		/// <param name="contextImage">The context image to use.</param>
		/// <param name="canAutoScaleImages">A value indicating whether images should be auto-scaled.</param>
		/// <param name="logicalImageMargin">The logical margin to apply around any images.</param>
		/// <param name="logicalTextMargin">The logical margin to apply around any text.</param>
		/// <param name="ascentStringAlignment">The <see cref="StringAlignment"/> to use along the ascent axis.  Default is <see cref="StringAlignment.Center"/>.</param>
		internal static void DrawTabContentCore(PaintEventArgs e, Rectangle contentBounds, IOrientedElement orientedElement, SizeF scaleFactor, bool isRightToLeft, string text, Font font, Color foreColor, StringTrimming stringTrimming, Image primaryImage, Image contextImage, bool canAutoScaleImages, int logicalImageMargin, int logicalTextMargin, StringAlignment ascentStringAlignment = StringAlignment.Center) {
			Rectangle bounds = contentBounds;
			bool isVertical = (orientedElement.Orientation == Orientation.Vertical);

			// Compute scaled image sizes and margins
			Size primaryImageSize = DpiHelper.GetScaledImageSize(primaryImage, scaleFactor, canAutoScaleImages);
			Size contextImageSize = ResolveScaledContextImageSize(contextImage, scaleFactor, canAutoScaleImages);
			// The layout is reversed only for right-to-left in horizontal orientation. Vertical
			// strips always lay out in the same order.
			bool isReversed = orientedElement.GetOrientedValue(isRightToLeft, false);
			int imageMargin = DpiHelper.ScaleInt32(logicalImageMargin, scaleFactor);
			int textMargin = DpiHelper.ScaleInt32(logicalTextMargin, scaleFactor);

			bool hasPrimaryImage = (primaryImage != null) && (primaryImageSize.Width > 0) && (primaryImageSize.Height > 0);
			bool hasText = !string.IsNullOrWhiteSpace(text);
			// A context image is only shown alongside text. With no text it is never drawn, even
			// if space allows.
			bool hasContextImage = hasText && (contextImage != null) && (contextImageSize.Width > 0) && (contextImageSize.Height > 0);

			// Compute the extent that the content would ideally require
			Func<int> getIdealContentExtent = () => {
				int extent = 0;
				if (hasPrimaryImage) {
					extent += primaryImageSize.Width;
					// The image margin is only counted when text follows the primary image. A lone
					// image is centered instead, so it has no gap to reserve.
					if (hasText) extent += imageMargin;
				}
				if (hasText) {
					// Text reserves its margin on both sides, which matches the 2 * textMargin
					// deflation applied before the text is drawn.
					extent += 2 * textMargin;
					if (hasContextImage) extent += contextImageSize.Width + imageMargin;
				}
				return extent;
			};

			// Drop content that doesn't fit, first the context image, then the text, then the primary image
			int availableExtent = orientedElement.GetSizeExtent(bounds);
			// Content is dropped in a fixed order: the context image goes first, then the text,
			// then the primary image. The ideal extent is recomputed after each drop because every
			// flag feeds getIdealContentExtent. For example, with a 16px primary image, a 4px
			// image margin, a 3px text margin and a 12px context image, the ideal extent is
			// 16+4+6+12+4 = 42. In a 30px tab the context image is dropped, leaving 26, so the
			// text and primary image stay.
			if (getIdealContentExtent() > availableExtent) {
				hasContextImage = false;
				if (getIdealContentExtent() > availableExtent) {
					hasText = false;
					if (getIdealContentExtent() > availableExtent) hasPrimaryImage = false;
				}
			}

			// Draw the primary image
			if (hasPrimaryImage) {
				int extentPosition;
				if (hasText) {
					int reservedExtent = imageMargin + primaryImageSize.Width;
					if (isReversed) {
						// When reversed, the primary image sits at the far edge and the text area
						// shrinks from that end, so the text keeps its near origin.
						extentPosition = orientedElement.GetOrientedValue(bounds.Right, bounds.Bottom) - reservedExtent;
						orientedElement.PerformOrientedAction(() => bounds.Width -= reservedExtent, () => bounds.Height -= reservedExtent);
					}
					else {
						extentPosition = orientedElement.GetOrientedValue(bounds.Left, bounds.Top) + imageMargin;
						orientedElement.PerformOrientedAction(
							() => { bounds.Width -= reservedExtent; bounds.Offset(reservedExtent, 0); },
							() => { bounds.Height -= reservedExtent; bounds.Offset(0, reservedExtent); });
					}
				}
				else {
					// Center the image when there is no text
					extentPosition = orientedElement.GetOrientedValue(bounds.Left, bounds.Top) + (orientedElement.GetSizeExtent(bounds) - primaryImageSize.Width) / 2;
				}

				// The image is centered on the ascent axis within the remaining bounds.
				double ascentOffset = (orientedElement.GetSizeAscent(bounds) - primaryImageSize.Height) / 2d;
				// Horizontal layouts round the half-pixel remainder down and vertical layouts
				// round it up. Changing either direction shifts the images by one pixel in that
				// orientation.
				orientedElement.PerformOrientedAction(() => ascentOffset = Math.Floor(ascentOffset), () => ascentOffset = Math.Ceiling(ascentOffset));
				int ascentPosition = orientedElement.GetOrientedValue(bounds.Top, bounds.Left) + (int)ascentOffset;

				DrawImage(e.Graphics, primaryImage, orientedElement.CreateRect(extentPosition, ascentPosition, primaryImageSize.Width, primaryImageSize.Height), true, isVertical);
			}

			// Draw the context image on the opposite side of the text
			if (hasText && hasContextImage) {
				int extentPosition;
				int reservedExtent = imageMargin + contextImageSize.Width;
				if (isReversed) {
					// The context image goes to the side opposite the primary image. When reversed
					// that is the near edge, so the remaining bounds are shifted past it.
					extentPosition = orientedElement.GetOrientedValue(bounds.Left, bounds.Top) + imageMargin;
					orientedElement.PerformOrientedAction(
						() => { bounds.Width -= reservedExtent; bounds.Offset(reservedExtent, 0); },
						() => { bounds.Height -= reservedExtent; bounds.Offset(0, reservedExtent); });
				}
				else {
					extentPosition = orientedElement.GetOrientedValue(bounds.Right, bounds.Bottom) - imageMargin - contextImageSize.Width;
					orientedElement.PerformOrientedAction(() => bounds.Width -= reservedExtent, () => bounds.Height -= reservedExtent);
				}

				double ascentOffset = (orientedElement.GetSizeAscent(bounds) - contextImageSize.Height) / 2d;
				orientedElement.PerformOrientedAction(() => ascentOffset = Math.Floor(ascentOffset), () => ascentOffset = Math.Ceiling(ascentOffset));
				int ascentPosition = orientedElement.GetOrientedValue(bounds.Top, bounds.Left) + (int)ascentOffset;

				DrawImage(e.Graphics, contextImage, orientedElement.CreateRect(extentPosition, ascentPosition, contextImageSize.Width, contextImageSize.Height), true, isVertical);
			}

			// Draw the text
			if (!hasText) return;

			// The text margin is removed here, after both images have taken their extents, so the
			// text only gets the space between them.
			orientedElement.PerformOrientedAction(
				() => { bounds.Width -= 2 * textMargin; bounds.Offset(textMargin, 0); },
				() => { bounds.Height -= 2 * textMargin; bounds.Offset(0, textMargin); });

			using (StringFormat stringFormat = DrawingHelper.GetStringFormat(StringAlignment.Near, ascentStringAlignment, StringTrimming.None, false, isVertical)) {
				// With trimming None the text is drawn without measuring. Otherwise it is measured
				// first, and a trimming format is used only when the text would overflow, so text
				// that fits is never altered.
				if (stringTrimming == StringTrimming.None) {
					DrawingHelper.DrawString(e.Graphics, text, font, foreColor, bounds, stringFormat);
				}
				else {
					Size textSize = DrawingHelper.MeasureString(e.Graphics, text, font, stringFormat);
					// Only the extent axis is compared, because trimming only acts along the text
					// direction. The ascent is left to the string alignment.
					if (orientedElement.GetSizeExtent(bounds) >= orientedElement.GetSizeExtent(textSize)) {
						DrawingHelper.DrawString(e.Graphics, text, font, foreColor, bounds, stringFormat);
					}
					else {
						// Trim the text since it doesn't fit
						using (StringFormat trimmingStringFormat = DrawingHelper.GetStringFormat(StringAlignment.Near, ascentStringAlignment, stringTrimming, false, isVertical))
							DrawingHelper.DrawString(e.Graphics, text, font, foreColor, bounds, trimmingStringFormat);
					}
				}
			}
		}

		/// <summary>Draws a tab strip tab separator.</summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="bounds">The bounds of the tab strip tab separator.</param>
		/// <param name="tabStripTab">The source <see cref="TabStripTab"/>.</param>
		/// <param name="tabAlignment">The alignment of the tabs.</param>
		internal virtual void DrawTabStripTabSeparator(PaintEventArgs e, Rectangle bounds, TabStripTab tabStripTab, TabStripTabAlignment tabAlignment) {
			var separatorColor = this.ResolveSeparatorColor();
			// An empty separator color means no separator is drawn.
			if (separatorColor.IsEmpty) return;

			var tabStrip = tabStripTab.TabStrip;
			var resolvedTabAlignment = tabStrip.ResolvedTabAlignment;
			bool isRightToLeft = (tabStrip.RightToLeft == RightToLeft.Yes);
			bool isVertical = (tabStrip.Orientation == Orientation.Vertical);

			// Get the scale factor
			var scaleFactor = ResolveScaleFactor(tabStripTab);

			// These names do not match their content. "left" holds the last pixel column (Right -
			// 1) and "right" holds the last pixel row (Bottom - 1), which is where the separator
			// line is placed.
			int left = bounds.Right - 1, right = bounds.Bottom - 1;
			int outerMargin = DpiHelper.ScaleInt32(this.TabStripTabSeparatorOuterAscentMargin, scaleFactor), innerMargin = DpiHelper.ScaleInt32(this.TabStripTabSeparatorInnerAscentMargin, scaleFactor);
			var opSide = tabAlignment.ToSide().OppositeSide();
			// The tab border thickness on the side away from the tab edge is subtracted, so the
			// separator stops short of that border instead of crossing it.
			int delta = (this.ResolveTabBorderThickness(tabStripTab, tabAlignment).ForSide(opSide));

			using (var p = new Pen(separatorColor)) {
				if (isVertical) {
					// Draw a horizontal line
					int y = right;
					// Right and Bottom alignment place the inner margin and border at the start of
					// the line. Other alignments place them at the end, because the content edge
					// flips.
					if (resolvedTabAlignment == TabStripTabAlignment.Right) e.Graphics.DrawLine(p, bounds.Left + delta + innerMargin, y, left - outerMargin, y);
					else e.Graphics.DrawLine(p, bounds.Left + outerMargin, y, left - delta - innerMargin, y);
				}
				else {
					// Draw a vertical line
					int x = isRightToLeft ? bounds.Left : left;
					if (resolvedTabAlignment == TabStripTabAlignment.Bottom) e.Graphics.DrawLine(p, x, bounds.Top + delta + innerMargin, x, right - outerMargin);
					else e.Graphics.DrawLine(p, x, bounds.Top + outerMargin, x, right - delta - innerMargin);
				}
			}
		}

		/// <summary>Draws a <see cref="TabStripTab"/> background.</summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="bounds">The bounds of the <see cref="TabStripTab"/>.</param>
		/// <param name="tabStripTab">The source <see cref="TabStripTab"/>.</param>
		/// <param name="tabAlignment">The alignment of the tabs.</param>
		internal virtual void DrawTabStripTabBackgroundCore(PaintEventArgs e, Rectangle bounds, TabStripTab tabStripTab, TabStripTabAlignment tabAlignment) {
			BackgroundFill backgroundFill = this.ResolveBackgroundFill(tabStripTab);
			if (backgroundFill == null) return;
			backgroundFill.Draw(e.Graphics, bounds, tabAlignment.ToSide());
		}

		/// <summary>
		/// Draws a <see cref="TabStripTab"/> border.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="bounds">The tab bounds.</param>
		/// <param name="tabStripTab">The source <see cref="TabStripTab"/>.</param>
		/// <param name="tabAlignment">The alignment to which the tab is being rendered.</param>
		/// <returns>The actual <see cref="Padding"/> used to draw the border.</returns>
		internal virtual Padding DrawTabStripTabBorderCore(PaintEventArgs e, Rectangle bounds, TabStripTab tabStripTab, TabStripTabAlignment tabAlignment) {
			return Padding.Empty;
		}

		/// <summary>
		/// Draws a <see cref="TabStripTab"/> inner border (the border drawn at the opposite alignment).
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="bounds">The tab bounds.</param>
		/// <param name="tabStripTab">The source <see cref="TabStripTab"/>.</param>
		/// <param name="tabAlignment">The alignment to which the tab is being rendered.</param>
		internal virtual void DrawTabStripTabInnerBorderCore(PaintEventArgs e, Rectangle bounds, TabStripTab tabStripTab, TabStripTabAlignment tabAlignment) {
			Color innerBorderColor = this.ResolveTabStripTabInnerBorderColor(tabStripTab, tabAlignment);
			// The base color is empty, so no inner border is drawn unless a subclass supplies a
			// color.
			if (innerBorderColor.IsEmpty) return;

			// The inner border goes on the side away from the tab alignment, which is the edge
			// facing the page content.
			Sides innerBorderSide = tabAlignment.ToSide().OppositeSide();

			SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Solid, innerBorderColor, innerBorderSide);
		}

		/// <summary>Gets the <see cref="TabStripTab"/> bounds to use for drawing the border path.</summary>
		/// <param name="bounds">The tab bounds.</param>
		/// <param name="tabStripTab">The target <see cref="TabStripTab"/>.</param>
		/// <param name="borderWidth">The width of the border to draw.</param>
		/// <returns>The <see cref="Rectangle"/> to use for the tab border.</returns>
		internal Rectangle GetTabStripTabBoundsForBorderPath(Rectangle bounds, TabStripTab tabStripTab, int borderWidth) {
			TabStripTabAlignment tabAlignment = tabStripTab.TabStrip.ResolvedTabAlignment;

			Rectangle pathBounds = bounds;
			// The border width is taken from the extent axis, and for Bottom or Right alignment
			// the rectangle is also shifted back. This lets a stroked path stay inside the tab.
			if (tabStripTab.TabStrip.Orientation == Orientation.Vertical) pathBounds.Height -= borderWidth;
			else pathBounds.Width -= borderWidth;
			if (tabAlignment == TabStripTabAlignment.Bottom) pathBounds.Y -= borderWidth;
			else if (tabAlignment == TabStripTabAlignment.Right) pathBounds.X -= borderWidth;
			return pathBounds;
		}

		/// <summary>Returns a mix color for a specified HLS value.</summary>
		/// <param name="h">An HLS hue value.</param>
		/// <param name="s">An HLS saturation value.</param>
		/// <returns>A <see cref="Color"/> value.</returns>
		internal static Color GetMixColorForHLS(float h, float s) {
			Color mixColor;

			// Hue is in degrees, 0 to 360. The Salmon branch wraps around 0 and covers above 330
			// and up to 30. The OldLace branch is reached only for values no range matches, such
			// as NaN.
			if (h > 30 && h <= 80) {
				mixColor = System.Drawing.Color.Khaki;
			}
			else if (h > 80 && h <= 150) {
				mixColor = System.Drawing.Color.PaleGreen;
			}
			else if (h > 150 && h <= 210) {
				mixColor = System.Drawing.Color.PaleTurquoise;
			}
			else if (h > 210 && h <= 245) {
				mixColor = System.Drawing.Color.LightSkyBlue;
			}
			else if (h > 245 && h <= 295) {
				mixColor = System.Drawing.Color.MediumPurple;
			}
			else if (h > 295 && h <= 330) {
				mixColor = System.Drawing.Color.LightPink;
			}
			else if (h > 330 || h <= 30) {
				mixColor = System.Drawing.Color.Salmon;
			}
			else {
				mixColor = System.Drawing.Color.OldLace;
			}

			return mixColor;
		}

		/// <summary>
		/// Raises the property changed notification when a child appearance object changes.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		internal void NotifyPropertyChanged(object sender, EventArgs e) {
			// Change notifications from child fills and borders are forwarded unchanged as this
			// renderer's own property change.
			this.OnPropertyChanged(e);
		}
		
		/// <summary>
		/// Resolves the inner border color to use for a given tab.
		/// </summary>
		/// <param name="tabStripTab">The target <see cref="TabStripTab"/>.</param>
		/// <param name="tabAlignment">The alignment to which the tab is being rendered.</param>
		/// <returns>The resolved <see cref="Color"/> to use for the border color.</returns>
		internal virtual Color ResolveTabStripTabInnerBorderColor(TabStripTab tabStripTab, TabStripTabAlignment tabAlignment) {
			return Color.Empty;
		}

		/// <summary>
		/// Resolves whether to draw the inner border for a given tab.
		/// </summary>
		/// <param name="tabStripTab">The target <see cref="TabStripTab"/>.</param>
		/// <returns><c>true</c> if the border should be drawn; otherwise, <c>false</c>.</returns>
		internal bool ResolveTabStripTabIsInnerBorderVisible(TabStripTab tabStripTab) {
			// Whether a tab gets an inner border depends only on whether its page is selected. By
			// default only unselected tabs get one.
			return tabStripTab.TabStripPage.IsSelected ? this.AreSelectedTabInnerBordersVisible : this.AreUnselectedTabInnerBordersVisible;
		}

		/// <summary>Returns whether a property value differs from its default and should be persisted.</summary>
		/// <typeparam name="T">The type of the property value.</typeparam>
		/// <param name="currentValue">The current property value.</param>
		/// <param name="defaultValue">A function that creates the default value.</param>
		/// <returns><c>true</c> if the value should be persisted; otherwise, <c>false</c>.</returns>
		internal bool ShouldSerializeProperty<T>(T currentValue, Func<T> defaultValue) where T : class {
			// A null factory is treated as a null default. If the current value is null, it is
			// persisted only when a default exists. Otherwise the value is compared with a freshly
			// created default through Equals, so fill and border types need value equality, or a
			// fresh default would always read as changed.
			T defaultInstance = (defaultValue != null ? defaultValue() : null);
			if (currentValue == null) return (defaultInstance != null);
			return !currentValue.Equals(defaultInstance);
		}

		/// <summary>
		/// Gets the logical margin between a tab separator and the inner edge of the tab.
		/// </summary>
		/// <value>The logical margin between a tab separator and the inner edge of the tab.</value>
		internal virtual int TabStripTabSeparatorInnerAscentMargin {
			get {
				return 0;
			}
		}

		/// <summary>
		/// Gets the logical margin between a tab separator and the outer edge of the tab.
		/// </summary>
		/// <value>The logical margin between a tab separator and the outer edge of the tab.</value>
		internal virtual int TabStripTabSeparatorOuterAscentMargin {
			get {
				return 0;
			}
		}

		/// <summary>Clips drawing of a tab so that it doesn't paint over the area overlapped by its preceding tab.</summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="tabStripTabBounds">The tab bounds.</param>
		/// <param name="tabStripTab">The target <see cref="TabStripTab"/>.</param>
		internal virtual void UpdateTabStripTabOverlapClipping(PaintEventArgs e, Rectangle tabStripTabBounds, TabStripTab tabStripTab) {
			// A zero or negative overlap means tabs don't overlap, so no clipping is applied.
			if (this.TabStripTabOverlap <= 0) return;

			int overlap = tabStripTab.ScaleLogicalValue(this.TabStripTabOverlap);
			// The first page has nothing before it to overlap, and the selected tab is drawn
			// unclipped so it appears on top of its neighbours.
			if ((tabStripTab.TabStrip.Pages.IndexOf(tabStripTab.TabStripPage) == 0) || tabStripTab.TabStripPage.IsSelected) return;

			tabStripTab.TabStrip.PerformOrientedAction(
				() => {
					bool isRightToLeft = (tabStripTab.TabStrip.RightToLeft == RightToLeft.Yes);
					// In left-to-right order the overlapped strip is on the left, so the clip
					// starts overlap pixels in. In right-to-left order the clip keeps the left
					// edge and narrows from the right. The intersection keeps the clip inside the
					// existing paint clip.
					e.Graphics.SetClip(Rectangle.Intersect(Rectangle.Truncate(e.Graphics.ClipBounds), new Rectangle(tabStripTabBounds.Left + (isRightToLeft ? 0 : overlap), tabStripTabBounds.Top, tabStripTabBounds.Width - overlap, tabStripTabBounds.Height)));
				},
				() => {
					e.Graphics.SetClip(Rectangle.Intersect(Rectangle.Truncate(e.Graphics.ClipBounds), new Rectangle(tabStripTabBounds.Left, tabStripTabBounds.Top + overlap, tabStripTabBounds.Width, tabStripTabBounds.Height - overlap)));
				});
		}
				
		/// <summary>
		/// Whether to draw inner borders for selected tabs.
		/// </summary>
		internal virtual bool AreSelectedTabInnerBordersVisible {
			get {
				return false;
			}
		}

		/// <summary>
		/// Whether to draw inner borders for unselected tabs.
		/// </summary>
		internal virtual bool AreUnselectedTabInnerBordersVisible {
			get {
				return true;
			}
		}

		/// <summary>
		/// Whether to draw separators for unselected tabs.
		/// </summary>
		internal virtual bool AreUnselectedTabSeparatorsVisible {
			get {
				return false;
			}
		}

		/// <summary>
		/// Gets the calculated color of the tab unselected fore color property.
		/// </summary>
		/// <value>The calculated color of the tab unselected fore color property.</value>
		internal virtual Color CalculatedTabUnselectedForeColor {
			get {
				Color color = this.ColorScheme.GetKnownColor(KnownColor.Control);

				// This one control color gets a fixed result. Every other color goes through the
				// low-saturation or hue-mix path below.
				if ((color.R == 236) && (color.G == 233) && (color.B == 216)) return Color.FromArgb(129, 126, 115);

				Color color1 = Color.Empty;
				UIColor color2 = UIColor.FromArgb(color);

				// Near-grey control colors, with saturation below 0.15, have no meaningful hue, so
				// a fixed light color is mixed instead of one picked by hue.
				if (color2.Saturation < 0.15f) color1 = Color.FromArgb(248, 249, 242);
				else color1 = GetMixColorForHLS(color2.Hue, color2.Saturation);

				// The result blends the control text color with the chosen mix color at a 0.35
				// ratio.
				return UIColor.FromMix(this.ColorScheme.GetKnownColor(KnownColor.ControlText), color1, 0.35f).ToColor();
			}
		}
		
		/// <summary>
		/// Gets the default value of the <see cref="VisualStudioTabStripRenderer.TabStripButtonHotPressedOffset"/> property.
		/// </summary>
		/// <value>The default value of the <see cref="VisualStudioTabStripRenderer.TabStripButtonHotPressedOffset"/> property.</value>
		internal abstract int DefaultTabStripButtonHotPressedOffset {
			get;
		}

		/// <summary>Gets the default value of the <see cref="VisualStudioTabStripRenderer.MatchBackgroundToParentForm"/> property.</summary>
		/// <value>The default value of the <see cref="VisualStudioTabStripRenderer.MatchBackgroundToParentForm"/> property.</value>
		internal virtual bool DefaultMatchBackgroundToParentForm {
			get {
				return false;
			}
		}

		/// <summary>
		/// Gets the default value of the <see cref="VisualStudioTabStripRenderer.TabStripButtonGlyphColor"/> property.
		/// </summary>
		/// <value>The default value of the <see cref="VisualStudioTabStripRenderer.TabStripButtonGlyphColor"/> property.</value>
		internal abstract Color DefaultTabStripButtonGlyphColor {
			get;
		}

		/// <summary>Gets the standard <see cref="Color"/> to use for the <see cref="VisualStudioTabStripRenderer.TabStripTabDisabledForeColor"/> property.</summary>
		internal abstract Color DefaultTabStripTabDisabledForeColor {
			get;
		}

		/// <summary>Gets the standard <see cref="Color"/> to use for the <see cref="VisualStudioTabStripRenderer.TabStripTabSelectedForeColor"/> property.</summary>
		internal abstract Color DefaultTabStripTabSelectedForeColor {
			get;
		}

		/// <summary>
		/// Gets the default value of the <see cref="VisualStudioTabStripRenderer.TabStripTabTextStringTrimming"/> property.
		/// </summary>
		/// <value>The default value of the <see cref="VisualStudioTabStripRenderer.TabStripTabTextStringTrimming"/> property.</value>
		internal abstract StringTrimming DefaultTabStripTabTextStringTrimming {
			get;
		}

		/// <summary>Gets the standard <see cref="Color"/> to use for the <see cref="VisualStudioTabStripRenderer.TabStripTabUnselectedForeColor"/> property.</summary>
		internal abstract Color DefaultTabStripTabUnselectedForeColor {
			get;
		}

		/// <summary>
		/// Gets the default value of the <see cref="VisualStudioTabStripRenderer.TabStripTabContainerBorderVisible"/> property.
		/// </summary>
		/// <value>The default value of the <see cref="VisualStudioTabStripRenderer.TabStripTabContainerBorderVisible"/> property.</value>
		internal virtual bool DefaultTabStripTabContainerBorderVisible {
			get {
				return true;
			}
		}

		/// <summary>Draws the specified <see cref="Image"/> inside a given bounds.</summary>
		/// <param name="g">The source <see cref="Graphics"/> instance.</param>
		/// <param name="image">An <see cref="Image"/> instance.</param>
		/// <param name="bounds">The source bounds.</param>
		/// <param name="isEnabled">Whether the image appears enabled or disabled.</param>
		/// <param name="isVertical">Whether the image is rotated for vertical display.</param>
		internal static void DrawImage(Graphics g, Image image, Rectangle bounds, bool isEnabled, bool isVertical) {
			Image drawImage = null;
			bool isDisposable = false;

			try {
				// Create a disabled copy if not enabled
				if (isEnabled) drawImage = image;
				else {
					// A disabled image is drawn into a new bitmap that this method owns and
					// disposes in the finally block.
					drawImage = new Bitmap(image.Width, image.Height);
					isDisposable = true;
					using (Graphics imageG = Graphics.FromImage(drawImage)) ControlPaint.DrawImageDisabled(imageG, image, 0, 0, Color.White);
				}

				// Rotate image, working on a copy so the source image is left untouched
				if (isVertical) {
					// Rotation changes the image in place, so an enabled image is cloned before
					// rotating to leave the caller's image untouched.
					if (!isDisposable) {
						drawImage = (Image)drawImage.Clone();
						isDisposable = true;
					}
					// After a 90-degree rotation the width and height swap. Callers size the
					// bounds through the oriented element to account for this.
					drawImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
				}

				// Draw image
				if (bounds.Width <= image.Width) g.DrawImageUnscaled(drawImage, bounds);
				else {
					// Scale image
					using (var scaledDrawImage = DpiHelper.GetScaledImage(drawImage, bounds.Size))
						g.DrawImageUnscaled(scaledDrawImage, bounds);
				}
			}
			finally {
				// Dispose the image
				if (isDisposable && (drawImage != null)) drawImage.Dispose();
			}
		}
	}

}
