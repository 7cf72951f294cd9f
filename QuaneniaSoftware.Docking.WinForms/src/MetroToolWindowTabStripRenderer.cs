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
	/// <summary>Represents a renderer that renders <see cref="ToolWindow" />s without rounded corners and with inner borders like WPF's Metro theme.</summary>
	public class MetroToolWindowTabStripRenderer : VisualStudioClassicToolWindowTabStripRenderer
	{
		/// <summary>
		/// Hot-tab fill. While it is held, its PropertyChanged is forwarded to
		/// NotifyPropertyChanged.
		/// </summary>
		private BackgroundFill m_tabStripTabHotBackgroundFill;

		/// <summary>Initializes a new instance of the <see cref="MetroToolWindowTabStripRenderer" /> class.</summary>
		/// <param name="colorScheme">The color scheme.</param>
		public MetroToolWindowTabStripRenderer(IWindowsColorScheme colorScheme)
			: base(colorScheme)
		{
		}

		/// <summary>Releases resources allocated by this instance.</summary>
		/// <param name="disposing">
		///     <see langword="true" /> if managed resources should be disposed; otherwise, <see langword="false" />.</param>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// Only a managed dispose with a fill present needs the handler removed.
			if (!disposing || this.m_tabStripTabHotBackgroundFill == null)
				return;
			this.m_tabStripTabHotBackgroundFill.PropertyChanged -= new EventHandler(this.NotifyPropertyChanged);
			this.m_tabStripTabHotBackgroundFill = null;
		}

		/// <summary>Gets a value indicating whether the separators of an unselected <see cref="TabStripTab" />s should be visible.</summary>
		/// <value>
		///     <see langword="true" /> if the separators of an unselected <see cref="TabStripTab" />s should be visible; otherwise, <see langword="false" />.</value>
		internal override bool AreUnselectedTabSeparatorsVisible
		{
			get
			{
				// Tool window tabs also omit separators between unselected tabs.
				return false;
			}
		}

		internal override BackgroundFill CreateDefaultTabStripTabContainerBackgroundFill()
		{
			// Matches the dock container background, as the document renderer does.
			return (BackgroundFill)new SolidColorBackgroundFill(MetroDockRenderer.CalculatedDockContainerBackColor(this.ColorScheme));
		}

		/// <summary>Creates the default <see cref="TabStripTabHotBackgroundFill" /> value to use when reset.</summary>
		/// <returns>The default <see cref="TabStripTabHotBackgroundFill" /> value to use when reset.</returns>
		internal virtual BackgroundFill CreateDefaultTabStripTabHotBackgroundFill()
		{
			// Uses only the scheme's tool window hot color, with no fallback. An empty color gives
			// no default fill.
			Color toolWindowTabStripTabHotBack = this.ColorScheme.ToolWindowTabStripTabHotBack;
			if (!toolWindowTabStripTabHotBack.IsEmpty)
				return (BackgroundFill)new SolidColorBackgroundFill(toolWindowTabStripTabHotBack);
			return null;
		}

		/// <summary>Gets the default value for the <see cref="TabStrip.AreImagesVisible" /> property.</summary>
		/// <value>The default value for the <see cref="TabStrip.AreImagesVisible" /> property.</value>
		internal override bool DefaultAreImagesVisible
		{
			get
			{
				// Tool window tabs hide images by default.
				return false;
			}
		}

		/// <summary>Gets the default inner margin of a <see cref="TabStripTab" />.</summary>
		/// <value>The default inner margin of a <see cref="TabStripTab" />.</value>
		internal override int DefaultTabStripTabInnerMargin
		{
			get
			{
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

		/// <summary>Gets the default value of the <see cref="TabStripTabSelectedBorderColor" /> property.</summary>
		/// <value>The default value of the <see cref="TabStripTabSelectedBorderColor" /> property.</value>
		internal override Color DefaultTabStripTabSelectedBorderColor
		{
			get
			{
				// The border color follows whichever color set this renderer draws from, either
				// document window or tool window.
				if (!this.UseDocumentWindowColorSetColors)
					return this.ColorScheme.ToolWindowTabStripTabSelectedBorder;
				return this.ColorScheme.DocumentWindowTabStripTabSelectedBorder;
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
			// An empty selected border color skips the whole content border, including the side
			// facing the tabs.
			Color tabStripTabSelectedBorderColor = this.TabStripTabSelectedBorderColor;
			if (tabStripTabSelectedBorderColor.IsEmpty)
				return;
			Sides side = tabAlignment.ToSide();
			Sides oppositeSide = side.Invert();
			// The thin border goes on the sides given by inverting the tab side. The tab side
			// itself is added only when the container border is visible.
			SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Solid, tabStripTabSelectedBorderColor, oppositeSide);
			if (this.TabStripTabContainerBorderVisible)
				SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Solid, tabStripTabSelectedBorderColor, side);
		}

		/// <summary>Draws a <see cref="TabStripTab" />'s background.</summary>
		/// <param name="e">
		///     <see cref="T:System.Windows.Forms.PaintEventArgs" /> containing data related to this event.</param>
		/// <param name="bounds">The bounds of the object to draw.</param>
		/// <param name="tabStripTab">The <see cref="TabStripTab" /> to draw.</param>
		/// <param name="tabAlignment">The <see cref="TabStripTabAlignment" /> of the <see cref="TabStripTab" />.</param>
		internal override void DrawTabStripTabBackgroundCore(PaintEventArgs e, Rectangle bounds, TabStripTab tabStripTab, TabStripTabAlignment tabAlignment)
		{
			BackgroundFill backgroundFill = this.ResolveBackgroundFill(tabStripTab);
			if (backgroundFill == null)
				return;
			// The fill is told which side the tabs sit on, so the fill can orient itself to that
			// side.
			backgroundFill.Draw(e.Graphics, bounds, tabAlignment.ToSide());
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
			// Selected tabs use the selected border color. Unselected tabs use the unselected
			// color. An empty color draws nothing.
			Color tabStripTabUnselectedBorderColor = tabStripTab.TabStripPage.IsSelected ? this.TabStripTabSelectedBorderColor : this.TabStripTabUnselectedBorderColor;
			if (tabStripTabUnselectedBorderColor.IsEmpty)
				return Padding.Empty;
			Sides oppositeSide = tabAlignment.ToSide().OppositeSide();
			// The border is drawn on the sides given by inverting the side opposite the alignment.
			// Empty padding is still returned, so no layout space is reserved.
			SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Solid, tabStripTabUnselectedBorderColor, oppositeSide.Invert());
			return Padding.Empty;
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
				// The same scheme type is a no-op. A new type swaps the scheme before rebuilding
				// defaults.
				if (this.ColorScheme.BaseColorSchemeType == value)
					return;
				this.ColorScheme = WindowsColorScheme.GetColorScheme(value);
				this.ResetAll(this.ResetAllPropertiesOnSystemColorChange);
			}
		}

		/// <summary>Resets all values.</summary>
		/// <param name="force">if set to <see langword="true" /> to force a reset of the internal properties.</param>
		protected override void ResetAll(bool force)
		{
			base.ResetAll(force);
			// The hot fill resets when forced or when it differs from its default.
			if (!force && !this.ShouldSerializeTabStripTabHotBackgroundFill())
				return;
			this.ResetTabStripTabHotBackgroundFill();
		}

		/// <summary>Resolves the background fill of a <see cref="TabStripTab" />.</summary>
		/// <param name="tabStripTab">The <see cref="TabStripTab" /> to draw.</param>
		/// <returns>The background fill.</returns>
		protected override BackgroundFill ResolveBackgroundFill(TabStripTab tabStripTab)
		{
			bool hasFlag = tabStripTab.GetDrawState().HasFlag((Enum)UIElementDrawState.Hot);
			BackgroundFill backgroundFill = null;
			// The hot fill applies only to hovered, unselected tabs and never in high contrast
			// mode. Every other case falls through to the base resolution.
			if (hasFlag && !tabStripTab.TabStripPage.IsSelected && !TabStripRenderer.IsHighContrast)
				backgroundFill = this.TabStripTabHotBackgroundFill;
			return backgroundFill ?? base.ResolveBackgroundFill(tabStripTab);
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
				// The same instance is ignored. Otherwise the old fill is unhooked before the new
				// one is hooked, and one change is raised.
				if (this.m_tabStripTabHotBackgroundFill == value)
					return;
				if (this.m_tabStripTabHotBackgroundFill != null)
					this.m_tabStripTabHotBackgroundFill.PropertyChanged -= new EventHandler(this.NotifyPropertyChanged);
				this.m_tabStripTabHotBackgroundFill = value;
				if (this.m_tabStripTabHotBackgroundFill != null)
					this.m_tabStripTabHotBackgroundFill.PropertyChanged += new EventHandler(this.NotifyPropertyChanged);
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
			// True only when the current fill differs from the scheme-derived default.
			return this.ShouldSerializeProperty<BackgroundFill>(this.TabStripTabHotBackgroundFill, new Func<BackgroundFill>(this.CreateDefaultTabStripTabHotBackgroundFill));
		}
	}
}
