using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Docking.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Drawing;
using Padding = QuaneniaSoftware.UI.WinForms.Drawing.Padding;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>Represents a renderer that renders <see cref="DocumentWindow" /> without rounded corners and with inner borders like WPF's Metro theme.</summary>
	public class MetroDocumentWindowTabStripRenderer : VisualStudioClassicToolWindowTabStripRenderer, IDocumentWindowTabStripRenderer, ITabStripRenderer, IUIRenderer
	{
		/// <summary>
		/// Hot-tab fill. Its PropertyChanged is forwarded to NotifyPropertyChanged while it is
		/// held, so edits to the fill object itself raise change notifications on this renderer.
		/// </summary>
		private BackgroundFill m_tabStripTabHotBackgroundFill;
		/// <summary>
		/// Fill for a selected tab whose strip lacks focus. It also supplies the content border
		/// color and is subscribed the same way as the hot fill.
		/// </summary>
		private BackgroundFill m_tabStripTabSelectedUnfocusedBackgroundFill;

		/// <summary>Initializes a new instance of the <see cref="MetroDocumentWindowTabStripRenderer" /> class.</summary>
		/// <param name="colorScheme">The color scheme.</param>
		public MetroDocumentWindowTabStripRenderer(IWindowsColorScheme colorScheme)
			: base(colorScheme)
		{
		}

		/// <summary>Releases resources allocated by this instance.</summary>
		/// <param name="disposing">
		///     <see langword="true" /> if managed resources should be disposed; otherwise, <see langword="false" />.</param>
		protected override void Dispose(bool disposing)
		{
			// The base class is disposed first. Then, only on a managed dispose, both fills are
			// unhooked so a fill that outlives the renderer no longer calls back into it.
			base.Dispose(disposing);
			if (!disposing)
				return;
			// The handler is removed before the field is cleared. Clearing first would lose the
			// reference and leave the subscription attached.
			if (this.m_tabStripTabHotBackgroundFill != null)
				this.m_tabStripTabHotBackgroundFill.PropertyChanged -= new EventHandler(this.NotifyPropertyChanged);
			this.m_tabStripTabHotBackgroundFill = null;
			if (this.m_tabStripTabSelectedUnfocusedBackgroundFill != null)
				this.m_tabStripTabSelectedUnfocusedBackgroundFill.PropertyChanged -= new EventHandler(this.NotifyPropertyChanged);
			this.m_tabStripTabSelectedUnfocusedBackgroundFill = null;
		}

		/// <summary>Gets the thickness of an accent border.</summary>
		internal int AccentBorderThickness
		{
			// The accent edge is twice the one-unit plain border. Both thickness resolvers
			// multiply this value by their unit before scaling it.
			get
			{
				return 2;
			}
		}

		/// <summary>Gets a value indicating whether the inner border of a selected <see cref="TabStripTab" /> should be visible.</summary>
		/// <value>
		///     <see langword="true" /> if the inner border of a selected <see cref="TabStripTab" /> should be visible; otherwise, <see langword="false" />.</value>
		internal override bool AreSelectedTabInnerBordersVisible
		{
			get
			{
				// Inner borders stay on for both selected and unselected tabs. The background
				// drawing shrinks the fill by the border thickness whenever the inner border is
				// visible.
				return true;
			}
		}

		/// <summary>Gets a value indicating whether the inner border of an unselected <see cref="TabStripTab" /> should be visible.</summary>
		/// <value>
		///     <see langword="true" /> if the inner border of an unselected <see cref="TabStripTab" /> should be visible; otherwise, <see langword="false" />.</value>
		internal override bool AreUnselectedTabInnerBordersVisible
		{
			get
			{
				return true;
			}
		}

		/// <summary>Gets a value indicating whether the separators of an unselected <see cref="TabStripTab" />s should be visible.</summary>
		/// <value>
		///     <see langword="true" /> if the separators of an unselected <see cref="TabStripTab" />s should be visible; otherwise, <see langword="false" />.</value>
		internal override bool AreUnselectedTabSeparatorsVisible
		{
			get
			{
				// Flat tabs are drawn without separators between unselected tabs.
				return false;
			}
		}

		/// <summary>Gets the calculated text <see cref="Color" /> for an unselected <see cref="TabStripTab" />.</summary>
		/// <value>The calculated text <see cref="Color" /> for an unselected tab.</value>
		internal override Color CalculatedTabUnselectedForeColor
		{
			get
			{
				// Unselected text is a blend of the scheme's control text and control colors with
				// weight 0.13, so it differs slightly from plain control text.
				return UIColor.FromMix(this.ColorScheme.GetKnownColor(KnownColor.ControlText), this.ColorScheme.GetKnownColor(KnownColor.Control), 0.13f).ToColor();
			}
		}

		internal override BackgroundFill CreateDefaultTabStripTabContainerBackgroundFill()
		{
			// The container background comes from the Metro dock renderer, so the tab strip
			// matches the surrounding dock container.
			return (BackgroundFill)new SolidColorBackgroundFill(MetroDockRenderer.CalculatedDockContainerBackColor(this.ColorScheme));
		}

		/// <summary>Creates the default <see cref="TabStripTabHotBackgroundFill" /> value to use when reset.</summary>
		/// <returns>The default <see cref="TabStripTabHotBackgroundFill" /> value to use when reset.</returns>
		internal virtual BackgroundFill CreateDefaultTabStripTabHotBackgroundFill()
		{
			// Falls back to the plain tab back color when the scheme defines no hot color. If both
			// are empty, no fill is produced.
			Color color = DrawingHelper.ResolveFirstNonEmptyColor(this.ColorScheme.DocumentWindowTabStripTabHotBack, this.ColorScheme.DocumentWindowTabStripTabBack);
			if (!color.IsEmpty)
				return (BackgroundFill)new SolidColorBackgroundFill(color);
			return null;
		}

		/// <summary>Creates the default <see cref="TabStripTabSelectedUnfocusedBackgroundFill" /> value to use when reset.</summary>
		/// <returns>The default <see cref="TabStripTabSelectedUnfocusedBackgroundFill" /> value to use when reset.</returns>
		internal virtual BackgroundFill CreateDefaultTabStripTabSelectedUnfocusedBackgroundFill()
		{
			// Falls back to the focused selected back color when the scheme defines no unfocused
			// selected color.
			Color color = DrawingHelper.ResolveFirstNonEmptyColor(this.ColorScheme.DocumentWindowTabStripTabSelectedUnfocusedBack, this.ColorScheme.DocumentWindowTabStripTabSelectedBack);
			if (!color.IsEmpty)
				return (BackgroundFill)new SolidColorBackgroundFill(color);
			return null;
		}

		/// <summary>Creates the default <see cref="TabStripTabUnselectedBackgroundFill" /> value to use when reset.</summary>
		/// <returns>The default <see cref="TabStripTabUnselectedBackgroundFill" /> value to use when reset.</returns>
		internal override BackgroundFill CreateDefaultTabStripTabUnselectedBackgroundFill()
		{
			// Only a non-empty scheme color yields a fill. An empty color means unselected tabs
			// get no default fill.
			Color documentWindowTabStripTabBack = this.ColorScheme.DocumentWindowTabStripTabBack;
			if (!documentWindowTabStripTabBack.IsEmpty)
				return (BackgroundFill)new SolidColorBackgroundFill(documentWindowTabStripTabBack);
			return null;
		}

		/// <summary>Gets the default margin surrounding a <see cref="TabStripPage" />.</summary>
		/// <value>The default margin surrounding a <see cref="TabStripPage" />.</value>
		internal override int DefaultTabStripPageMargin
		{
			get
			{
				// A one-unit margin around the page leaves room for the one-unit content border
				// sides.
				return 1;
			}
		}

		/// <summary>Gets the default inner margin of a <see cref="TabStripTab" />.</summary>
		/// <value>The default inner margin of a <see cref="TabStripTab" />.</value>
		internal override int DefaultTabStripTabInnerMargin
		{
			get
			{
				// Tabs have zero inner margin, zero outer margin and zero overlap, so adjacent
				// flat tabs sit edge to edge.
				return 0;
			}
		}

		/// <summary>Gets the default outer margin of a <see cref="TabStripTab" />.</summary>
		/// <value>The default outer margin of a <see cref="TabStripTab" />.</value>
		internal override int DefaultTabStripTabOuterMargin
		{
			get
			{
				return 0;
			}
		}

		/// <summary>Gets the default overlap of a <see cref="TabStripTab" />.</summary>
		/// <value>The default overlap of a <see cref="TabStripTab" />.</value>
		internal override int DefaultTabStripTabOverlap
		{
			get
			{
				return 0;
			}
		}

		/// <summary>Draws a <see cref="TabStripPage" />'s content border.</summary>
		/// <param name="e">
		///     <see cref="T:System.Windows.Forms.PaintEventArgs" /> containing data related to this event.</param>
		/// <param name="bounds">The bounds of the object to draw.</param>
		/// <param name="tabStrip">The current <see cref="TabStrip" />.</param>
		/// <param name="tabAlignment">The <see cref="TabStripTabAlignment" /> of the <see cref="TabStripTab" />.</param>
		internal override void DrawTabStripPageContentBorderCore(PaintEventArgs e, Rectangle bounds, TabStrip tabStrip, TabStripTabAlignment tabAlignment)
		{
			// The border color follows the unfocused selected fill when that fill is a solid
			// color. Any other fill type, or no fill, falls back to the dock container border
			// color.
			Color color = (this.TabStripTabSelectedUnfocusedBackgroundFill as SolidColorBackgroundFill)?.Color ?? MetroDockRenderer.CalculatedDockContainerBorderColor(this.ColorScheme);
			// The tab side is computed once and used twice: its inverse gets the thin border, and
			// the side itself gets the accent band.
			Sides side = tabAlignment.ToSide();
			if (!color.IsEmpty)
			{
				// The thin border goes on the sides given by inverting the tab side. The tab side
				// is excluded because the accent band covers it.
				Sides oppositeSide = side.Invert();
				SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Solid, color, oppositeSide);
			}
			// The accent band uses the focused selected fill only while the strip contains focus.
			// This ties the content edge to the selected tab's look.
			if (this.TabStripTabContainerBorderVisible)
			{
				BackgroundFill backgroundFill = tabStrip.ContainsFocus ? this.TabStripTabSelectedBackgroundFill : this.TabStripTabSelectedUnfocusedBackgroundFill;
				if (backgroundFill != null)
				{
					// The band's width is the tab side's entry from ResolveContentBorderThickness.
					// For top tabs that is the scaled accent value, not the one-unit width used on
					// the other sides.
					int lp = this.ResolveContentBorderThickness(tabStrip, tabAlignment).ForSide(side);
					Rectangle sideBounds = bounds.GetSideBounds(side, lp);
					backgroundFill.Draw(e.Graphics, sideBounds);
				}
			}
		}

		/// <summary>Draws a <see cref="TabStripTab" />'s background.</summary>
		/// <param name="e">
		///     <see cref="T:System.Windows.Forms.PaintEventArgs" /> containing data related to this event.</param>
		/// <param name="bounds">The bounds of the object to draw.</param>
		/// <param name="tabStripTab">The <see cref="TabStripTab" /> to draw.</param>
		/// <param name="tabAlignment">The <see cref="TabStripTabAlignment" /> of the <see cref="TabStripTab" />.</param>
		internal override void DrawTabStripTabBackgroundCore(PaintEventArgs e, Rectangle bounds, TabStripTab tabStripTab, TabStripTabAlignment tabAlignment)
		{
			// A null fill means nothing is drawn, and the inner border is not reserved either.
			BackgroundFill backgroundFill = this.ResolveBackgroundFill(tabStripTab);
			if (backgroundFill == null)
				return;
			if (this.ResolveTabStripTabIsInnerBorderVisible(tabStripTab))
			{
				// The edge facing the content is cut away by the tab border thickness on that
				// side. For top tabs, the bottom is reduced by the scaled accent value, leaving
				// that strip uncovered by the background.
				Sides side = tabAlignment.ToSide().OppositeSide();
				int lp = this.ResolveTabBorderThickness(tabStripTab, tabAlignment).ForSide(side);
				bounds = bounds.DeflateSides(tabAlignment.ToSide().OppositeSide(), lp);
			}
			backgroundFill.Draw(e.Graphics, bounds);
		}

		/// <summary>Draws a <see cref="TabStripTab" />'s border.</summary>
		/// <param name="e">
		///     <see cref="T:System.Windows.Forms.PaintEventArgs" /> containing data related to this event.</param>
		/// <param name="bounds">The bounds of the object to draw.</param>
		/// <param name="tabStripTab">The <see cref="TabStripTab" /> to draw.</param>
		/// <param name="tabAlignment">The <see cref="TabStripTabAlignment" /> of the <see cref="TabStripTab" />.</param>
		/// <returns>The thickness of the drawn border.</returns>
		internal override Padding DrawTabStripTabBorderCore(
			PaintEventArgs e,
			Rectangle bounds,
			TabStripTab tabStripTab,
			TabStripTabAlignment tabAlignment)
		{
			// Tabs draw no outline here. An empty padding tells callers that no space is taken by
			// a tab border.
			return Padding.Empty;
		}

		/// <summary>Draws a <see cref="TabStripTab" />'s inner border.</summary>
		/// <param name="e">
		///     <see cref="T:System.Windows.Forms.PaintEventArgs" /> containing data related to this event.</param>
		/// <param name="bounds">The bounds of the object to draw.</param>
		/// <param name="tabStripTab">The <see cref="TabStripTab" /> to draw.</param>
		/// <param name="tabAlignment">The <see cref="TabStripTabAlignment" /> of the <see cref="TabStripTab" />.</param>
		internal override void DrawTabStripTabInnerBorderCore(
			PaintEventArgs e,
			Rectangle bounds,
			TabStripTab tabStripTab,
			TabStripTabAlignment tabAlignment)
		{
		}

		/// <summary>Resolves the border thickness of a <see cref="TabStripPage" />'s content border.</summary>
		/// <param name="tabStrip">The current <see cref="TabStrip" />.</param>
		/// <param name="tabAlignment">The <see cref="TabStripTabAlignment" /> of the <see cref="TabStripTab" />.</param>
		internal override Padding ResolveContentBorderThickness(TabStrip tabStrip, TabStripTabAlignment tabAlignment)
		{
			// The base unit is 1. It is used unscaled for the three plain sides and, multiplied by
			// the accent thickness, as the scaled accent side.
			int lp = 1;
			// Worked number: 2 × 1 = 2, then passed through the strip's ScaleLogicalValue.
			int accentBorderThickness = tabStrip.ScaleLogicalValue(this.AccentBorderThickness * lp);
			// All four sides start at 1. Only the side facing the tabs is then replaced with the
			// accent value, e.g. for Top: Top = scaled 2, Left/Right/Bottom = 1.
			Padding padding = new Padding(lp);
			switch (tabAlignment)
			{
				case TabStripTabAlignment.Top:
					padding.Top = accentBorderThickness;
					break;
				case TabStripTabAlignment.Right:
					padding.Right = accentBorderThickness;
					break;
				case TabStripTabAlignment.Bottom:
					padding.Bottom = accentBorderThickness;
					break;
				case TabStripTabAlignment.Left:
					padding.Left = accentBorderThickness;
					break;
				default:
					// Only the four edge alignments are valid. Any other value throws.
					throw new ArgumentOutOfRangeException("tabAlignment");
			}
			return padding;
		}

		/// <summary>Resolves the border thickness of a <see cref="TabStripTab" />.</summary>
		/// <param name="tabStripTab">The <see cref="TabStripTab" /> to draw.</param>
		/// <param name="tabAlignment">The <see cref="TabStripTabAlignment" /> of the <see cref="TabStripTab" />.</param>
		internal override Padding ResolveTabBorderThickness(TabStripTab tabStripTab, TabStripTabAlignment tabAlignment)
		{
			int lp = 1;
			// Same accent math as the content border, scaled through the tab rather than the
			// strip.
			int accentBorderThickness = tabStripTab.ScaleLogicalValue(this.AccentBorderThickness * lp);
			Padding padding = new Padding(lp);
			// The accent lands on the tab edge opposite its alignment, which is the edge touching
			// the content. Top tabs get it on Bottom, Left tabs on Right.
			switch (tabAlignment)
			{
				case TabStripTabAlignment.Top:
					padding.Bottom = accentBorderThickness;
					break;
				case TabStripTabAlignment.Right:
					padding.Left = accentBorderThickness;
					break;
				case TabStripTabAlignment.Bottom:
					padding.Top = accentBorderThickness;
					break;
				case TabStripTabAlignment.Left:
					padding.Right = accentBorderThickness;
					break;
				default:
					throw new ArgumentOutOfRangeException("tabAlignment");
			}
			return padding;
		}

		/// <summary>Gets a value indicating whether to use the text color of the document window color set.</summary>
		/// <value>
		///     <see langword="true" /> if the text color of the document window color set should be used; otherwise, <see langword="false" />.</value>
		internal override bool UseDocumentWindowColorSetColors
		{
			get
			{
				// This renderer reads text colors from the document window color set.
				return true;
			}
		}

		/// <summary>Gets the <see cref="WindowsColorSchemeType" /> used as base for the colors.</summary>
		/// <value>The <see cref="WindowsColorSchemeType" /> used as base for the colors.</value>
		[DefaultValue(typeof(WindowsColorSchemeType), "Metro")]
		[Category("Appearance")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The WindowsColorSchemeType to use as a base for the colors.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual WindowsColorSchemeType BaseColorSchemeType
		{
			get
			{
				return this.ColorScheme.BaseColorSchemeType;
			}
			set
			{
				// Setting the current scheme type again does nothing, so no reset and no
				// notifications occur.
				if (this.ColorScheme.BaseColorSchemeType == value)
					return;
				// A new scheme replaces the old one before the reset, so defaults are rebuilt from
				// the new scheme's colors.
				this.ColorScheme = WindowsColorScheme.GetColorScheme(value);
				// Whether non-customized values are also reset follows
				// ResetAllPropertiesOnSystemColorChange.
				this.ResetAll(this.ResetAllPropertiesOnSystemColorChange);
			}
		}

		/// <summary>Resets all values.</summary>
		/// <param name="force">if set to <see langword="true" /> to force a reset of the internal properties.</param>
		protected override void ResetAll(bool force)
		{
			// The base class resets its properties first. Then each fill is reset when forced, or
			// when its value differs from its default, as reported by ShouldSerialize.
			base.ResetAll(force);
			if (force || this.ShouldSerializeTabStripTabHotBackgroundFill())
				this.ResetTabStripTabHotBackgroundFill();
			if (!force && !this.ShouldSerializeTabStripTabSelectedUnfocusedBackgroundFill())
				return;
			this.ResetTabStripTabSelectedUnfocusedBackgroundFill();
		}

		/// <summary>Resolves the background fill of a <see cref="TabStripTab" />.</summary>
		/// <param name="tabStripTab">The <see cref="TabStripTab" /> to draw.</param>
		/// <returns>The background fill.</returns>
		protected override BackgroundFill ResolveBackgroundFill(TabStripTab tabStripTab)
		{
			// Selected tabs check the page override first. The focused fill applies only when the
			// strip has focus. Otherwise the unfocused fill is used.
			if (tabStripTab.TabStripPage.IsSelected)
			{
				bool containsFocus = tabStripTab.TabStrip.ContainsFocus;
				// The null in the middle makes an unfocused strip skip the focused fill and fall
				// through to the unfocused one.
				return tabStripTab.TabStripPage.TabSelectedBackgroundFill ?? (containsFocus ? this.TabStripTabSelectedBackgroundFill : (BackgroundFill)null) ?? this.TabStripTabSelectedUnfocusedBackgroundFill;
			}
			// Unselected tabs use the page override first, then the hot fill while hovered, then
			// the unselected fill.
			bool hasFlag = tabStripTab.GetDrawState().HasFlag((Enum)UIElementDrawState.Hot);
			return tabStripTab.TabStripPage.TabUnselectedBackgroundFill ?? (hasFlag ? this.TabStripTabHotBackgroundFill : (BackgroundFill)null) ?? this.TabStripTabUnselectedBackgroundFill;
		}

		/// <summary>Resolves the <see cref="TabStripPage" />'s text color.</summary>
		/// <param name="tabStripPage">The <see cref="TabStripPage" />.</param>
		/// <returns>The <see cref="TabStripPage" />'s text color.</returns>
		protected override Color ResolveForeColor(TabStripPage tabStripPage)
		{
			// Disabled pages keep the base text color regardless of selection or hover.
			if (!tabStripPage.Enabled)
				return base.ResolveForeColor(tabStripPage);
			if (tabStripPage.IsSelected)
			{
				bool containsFocus = ((Control)tabStripPage.TabStrip).ContainsFocus;
				// An unfocused selected tab prefers the scheme's unfocused text color, and
				// otherwise uses the unselected text color. A focused one uses the selected text
				// color. The page override always wins.
				return DrawingHelper.ResolveFirstNonEmptyColor(tabStripPage.TabSelectedForeColor, !containsFocus ? this.ColorScheme.DocumentWindowTabStripTabSelectedUnfocusedText : Color.Empty, containsFocus ? this.TabStripTabSelectedForeColor : this.TabStripTabUnselectedForeColor);
			}
			bool hasFlag = tabStripPage.Tab.GetDrawState().HasFlag((Enum)UIElementDrawState.Hot);
			// Hovered unselected tabs take the selected text color unless the page sets its own.
			return DrawingHelper.ResolveFirstNonEmptyColor(tabStripPage.TabUnselectedForeColor, hasFlag ? this.TabStripTabSelectedForeColor : Color.Empty, this.TabStripTabUnselectedForeColor);
		}

		/// <summary>Gets the <see cref="BackgroundFill" /> for a hot <see cref="TabStripTab" />.</summary>
		/// <value>The <see cref="BackgroundFill" /> for a hot <see cref="TabStripTab" />.</value>
		[Category("Appearance")]
		[Description("The BackgroundFill for a hot TabStripTab.")]
		public BackgroundFill TabStripTabHotBackgroundFill
		{
			get
			{
				return this.m_tabStripTabHotBackgroundFill;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException();
				// Assigning the same instance again raises no change notification.
				if (this.m_tabStripTabHotBackgroundFill == value)
					return;
				// The old fill is unhooked before the new one is hooked, so only the current fill
				// forwards its changes.
				if (this.m_tabStripTabHotBackgroundFill != null)
					this.m_tabStripTabHotBackgroundFill.PropertyChanged -= new EventHandler(this.NotifyPropertyChanged);
				this.m_tabStripTabHotBackgroundFill = value;
				if (this.m_tabStripTabHotBackgroundFill != null)
					this.m_tabStripTabHotBackgroundFill.PropertyChanged += new EventHandler(this.NotifyPropertyChanged);
				// Raised once after the swap, so listeners see the new fill.
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>Resets the <see cref="TabStripTabHotBackgroundFill" /> property to its default value.</summary>
		public virtual void ResetTabStripTabHotBackgroundFill()
		{
			// The default may be null, which the setter refuses, so the field is set directly.
			this.SetFill(ref this.m_tabStripTabHotBackgroundFill, this.CreateDefaultTabStripTabHotBackgroundFill());
		}

		/// <summary>Determines if the <see cref="TabStripTabHotBackgroundFill" /> property should be serialized by a designer.</summary>
		/// <returns>
		///     <see langword="true" /> if the <see cref="TabStripTabHotBackgroundFill" /> property should be serialized by a designer; otherwise, <see langword="false" />.</returns>
		public virtual bool ShouldSerializeTabStripTabHotBackgroundFill()
		{
			// True only when the current fill differs from a freshly created default.
			return this.ShouldSerializeProperty<BackgroundFill>(this.TabStripTabHotBackgroundFill, new Func<BackgroundFill>(this.CreateDefaultTabStripTabHotBackgroundFill));
		}

		/// <summary>Gets the <see cref="BackgroundFill" /> for a selected unfocused <see cref="TabStripTab" />.</summary>
		/// <value>The <see cref="BackgroundFill" /> for a selected unfocused <see cref="TabStripTab" />.</value>
		[Category("Appearance")]
		[Description("The BackgroundFill for a selected unfocused TabStripTab.")]
		public BackgroundFill TabStripTabSelectedUnfocusedBackgroundFill
		{
			get
			{
				return this.m_tabStripTabSelectedUnfocusedBackgroundFill;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException();
				if (this.m_tabStripTabSelectedUnfocusedBackgroundFill == value)
					return;
				if (this.m_tabStripTabSelectedUnfocusedBackgroundFill != null)
					this.m_tabStripTabSelectedUnfocusedBackgroundFill.PropertyChanged -= new EventHandler(this.NotifyPropertyChanged);
				this.m_tabStripTabSelectedUnfocusedBackgroundFill = value;
				if (this.m_tabStripTabSelectedUnfocusedBackgroundFill != null)
					this.m_tabStripTabSelectedUnfocusedBackgroundFill.PropertyChanged += new EventHandler(this.NotifyPropertyChanged);
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>Resets the <see cref="TabStripTabSelectedUnfocusedBackgroundFill" /> property to its default value.</summary>
		public virtual void ResetTabStripTabSelectedUnfocusedBackgroundFill()
		{
			this.SetFill(ref this.m_tabStripTabSelectedUnfocusedBackgroundFill, this.CreateDefaultTabStripTabSelectedUnfocusedBackgroundFill());
		}

		/// <summary>Determines if the <see cref="TabStripTabSelectedUnfocusedBackgroundFill" /> property should be serialized by a designer.</summary>
		/// <returns>
		///     <see langword="true" /> if the <see cref="TabStripTabSelectedUnfocusedBackgroundFill" /> property should be serialized by a designer; otherwise, <see langword="false" />.</returns>
		public virtual bool ShouldSerializeTabStripTabSelectedUnfocusedBackgroundFill()
		{
			// Compares against a newly built default from the current scheme, so a scheme change
			// can alter the result.
			return this.ShouldSerializeProperty<BackgroundFill>(this.TabStripTabSelectedUnfocusedBackgroundFill, new Func<BackgroundFill>(this.CreateDefaultTabStripTabSelectedUnfocusedBackgroundFill));
		}
	}
}
