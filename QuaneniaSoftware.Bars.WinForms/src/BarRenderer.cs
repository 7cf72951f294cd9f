/*
 * Provides the common base for bar renderers. It declares the abstract drawing, arranging and
 * measuring operations for toolbars, menus, dock areas and command links, and it holds nineteen
 * layout and appearance settings plus one behavior flag that concrete renderers read. Each of the
 * nineteen settings has a backing field, a virtual Default value, a setter that raises
 * OnPropertyChanged only when the value differs, and Reset and ShouldSerialize methods that the
 * Windows Forms designer pairs with the property by name. The constructor and
 * OnSystemUserPreferenceColorChanged both go through ResetAll, which copies the defaults in
 * through those setters. A few concrete helpers draw combo box items, the customize selection
 * border, the MDI child icon and the drop indicator, and ShouldDisplayDropDownArrow uses the link
 * type and the arrow style to decide whether a link gets an arrow.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
    using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
    using QuaneniaSoftware.UI.WinForms.Drawing;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using Padding = QuaneniaSoftware.UI.WinForms.Drawing.Padding;

    /// <summary>
    /// This class cannot be created directly, so a concrete subclass must implement every abstract
    /// Draw, Arrange and Measure member. The TypeConverter attribute lets property editors such as
    /// the PropertyGrid show the renderer through GenericExpandableNullableObjectConverter.
    /// </summary>
    [TypeConverter(typeof(GenericExpandableNullableObjectConverter)), ToolboxBitmap(typeof(BarRenderer))]
    public abstract class BarRenderer : UIRenderer, IBarRenderer, IUIRenderer
    {
        /// <summary>
        /// Internal constant with the value 6, which is the same value DrawCustomizeDropIndicator
        /// scales by the control's DPI factor to get the indicator's extent.
        /// </summary>
        internal const int CustomizeDropIndicatorExtent = 6;
        /// <summary>
        /// A single static slot shared by every renderer type. IsDefaultRendererNull and
        /// GetDefaultRenderer read it as it is, without creating a renderer.
        /// </summary>
        private static BarRenderer defaultRenderer;
        /// <summary>
        /// These backing fields start at their type's zero values, and ResetAll(true) in the
        /// constructor overwrites them. Between those two points a field can hold a value that none
        /// of the Default properties produce.
        /// </summary>
        private Padding dockableToolBarDockedPadding;
        private int dockableToolBarFloatingBorderWidth;
        private Padding dockableToolBarFloatingPadding;
        private Padding dockableToolBarFloatingTitleBarPadding;
        private Padding menuBarPadding;
        private int menuDefaultColumnWidth;
        private int menuGripperHeight;
        private int menuOverflowButtonHeight;
        private int menuSeparatorHeight;
        private int menuSplitButtonPopupExtent;
        private int menuTextMarginHorizontal;
        private int menuTextMarginVertical;
        private BarPopupButtonLinkArrowStyle popupButtonLinkArrowStyle;
        /// <summary>
        /// Behavior switch that OnSystemUserPreferenceColorChanged reads directly. Unlike every
        /// other field here, ResetAll does not cover it.
        /// </summary>
        private bool resetAllPropertiesOnSystemColorChange;
        private int toolBarAscentMargin;
        private int toolBarExtentMargin;
        private int dockableToolBarGripperExtent;
        private int dockableToolBarOptionsButtonExtent;
        private int toolBarSeparatorExtent;
        private int toolBarSplitButtonPopupExtent;

        /// <summary>
        /// Subclasses pass their color scheme to UIRenderer. Once the constructor finishes, every
        /// setting holds the value of its Default property.
        /// </summary>
        protected BarRenderer(IWindowsColorScheme colorScheme) : base(colorScheme)
        {
            // The flag needs its own reset because ResetAll never touches it. ResetAll also never
            // reads the flag, so the order of these two calls does not change the result.
            this.ResetResetAllPropertiesOnSystemColorChange();
            // With force set to true, every setting is assigned its default whatever the field
            // held. ResetAll and all the Default properties are virtual, so a subclass override
            // runs here before that subclass's own constructor body. Such an override must not
            // depend on fields the subclass sets in its constructor.
            this.ResetAll(true);
        }

        /// <summary>
        /// Handles a change of a fill, border or other object the renderer holds by raising its own
        /// property change.
        /// </summary>
        /// <param name="sender">The object that changed.</param>
        /// <param name="e">The event data.</param>
        protected void OnRendererPropertyChanged(object sender, EventArgs e)
        {
            // It passes EventArgs.Empty instead of e, so listeners see one generic renderer change
            // and cannot tell which sub-object changed. Subclasses subscribe this handler to the
            // change events of the objects they own.
            this.OnPropertyChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Each concrete renderer supplies these members. The draw and arrange members receive the
        /// PaintEventArgs of the current paint pass and the bounds already laid out for the
        /// element, and the layout settings below are available to them through the properties.
        /// </summary>
        public abstract void ArrangeComboBoxChildControl(PaintEventArgs e, Rectangle bounds, BarComboBoxLink link);
        public abstract void ArrangeTextBoxChildControl(PaintEventArgs e, Rectangle bounds, BarTextBoxLink link);
        public abstract void DrawButtonLink(PaintEventArgs e, Rectangle bounds, BarButtonLink link);
        public abstract void DrawComboBoxLink(PaintEventArgs e, Rectangle bounds, BarComboBoxLink link);
        /// <summary>
        /// These two customize list members take an explicit UIElementDrawState and a BarManager
        /// rather than a single link, so the caller decides how the entry looks.
        /// </summary>
        public abstract void DrawCommandInCustomizeList(PaintEventArgs e, Rectangle bounds, BarManager barManager, BarCommand command, UIElementDrawState drawState, bool useCommandName, SizeF scaleFactor);
        public abstract void DrawCommandLinkInCustomizeList(PaintEventArgs e, Rectangle bounds, BarManager barManager, BarCommandLink commandLink, UIElementDrawState drawState, bool showShortcut);
        public abstract void DrawDockableToolBarBackground(PaintEventArgs e, Rectangle bounds, DockableToolBar toolBar);
        public abstract void DrawDockableToolBarFloatingContainerBackground(PaintEventArgs e, Rectangle bounds, DockableToolBar toolBar);
        public abstract void DrawDockableToolBarFloatingTitleBar(PaintEventArgs e, Rectangle bounds, DockableToolBar toolBar);
        public abstract void DrawDockableToolBarGripper(PaintEventArgs e, Rectangle bounds, DockableToolBar toolBar);
        public abstract void DrawDockableToolBarOptionsButton(PaintEventArgs e, Rectangle bounds, DockableToolBar toolBar, BarPopupButtonLink link);
        public abstract void DrawExpanderButtonLink(PaintEventArgs e, Rectangle bounds, BarExpanderButtonLink link);
        public abstract void DrawDockAreaBackground(PaintEventArgs e, Rectangle bounds, BarDockArea dockArea);
        public abstract void DrawLabelLink(PaintEventArgs e, Rectangle bounds, BarLabelLink link);
        public abstract void DrawMenuBackground(PaintEventArgs e, Rectangle bounds, IBarControl menu);
        public abstract void DrawMenuGripper(PaintEventArgs e, Rectangle bounds, IUIElement gripper);
        public abstract void DrawMenuOverflowButton(PaintEventArgs e, Rectangle bounds, IUIElement button, bool hasDownArrow);
        public abstract void DrawMenuSeparator(PaintEventArgs e, Rectangle bounds, BarCommandLink link, Orientation orientation);
        public abstract void DrawPopupButtonLink(PaintEventArgs e, Rectangle bounds, BarPopupButtonLink link);
        public abstract void DrawSplitButtonLink(PaintEventArgs e, Rectangle bounds, BarSplitButtonLink link);
        public abstract void DrawSystemButtonLink(PaintEventArgs e, Rectangle bounds, BarButtonLink link);
        public abstract void DrawSystemPopupButtonLink(PaintEventArgs e, Rectangle bounds, BarPopupButtonLink link);
        public abstract void DrawTextBoxLink(PaintEventArgs e, Rectangle bounds, BarTextBoxLink link);
        public abstract void DrawToolBarBackground(PaintEventArgs e, Rectangle bounds, ToolBar toolBar);
        public abstract void DrawToolBarSeparator(PaintEventArgs e, Rectangle bounds, BarCommandLink link, Orientation orientation);
        /// <summary>
        /// The measure members take a bare Graphics instead of PaintEventArgs, so layout code can
        /// call them outside a paint pass.
        /// </summary>
        public abstract Size MeasureCommandLink(Graphics g, BarCommandLink link);
        public abstract int MeasureDockableToolBarFloatingTitleBarHeight(Graphics g, DockableToolBar toolBar);
        /// <summary>
        /// These internal virtual defaults feed the constructor, the Reset methods and the
        /// ShouldSerialize methods. A subclass in the same assembly that overrides one changes the
        /// starting value and also what the designer treats as unchanged.
        /// </summary>
        internal virtual Padding DefaultDockableToolBarDockedPadding =>
            new Padding(1);

        internal virtual int DefaultDockableToolBarFloatingBorderWidth =>
            3;

        internal virtual Padding DefaultDockableToolBarFloatingPadding =>
            new Padding(0);

        internal virtual Padding DefaultDockableToolBarFloatingTitleBarPadding =>
            new Padding(2);

        internal virtual int DefaultDockableToolBarGripperExtent =>
            6;

        internal virtual int DefaultDockableToolBarOptionsButtonExtent =>
            11;

        internal virtual Padding DefaultMenuBarPadding =>
            new Padding(1, 2, 0, 2);

        /// <summary>
        /// 0x18 is 24 in decimal.
        /// </summary>
        internal virtual int DefaultMenuDefaultColumnWidth =>
            0x18;

        internal virtual int DefaultMenuGripperHeight =>
            7;

        internal virtual int DefaultMenuOverflowButtonHeight =>
            10;

        internal virtual int DefaultMenuSeparatorHeight =>
            3;

        /// <summary>
        /// 0x12 is 18 in decimal.
        /// </summary>
        internal virtual int DefaultMenuSplitButtonPopupExtent =>
            0x12;

        internal virtual int DefaultMenuTextMarginHorizontal =>
            8;

        internal virtual int DefaultMenuTextMarginVertical =>
            4;

        /// <summary>
        /// With TextOnly, ShouldDisplayDropDownArrow shows an arrow on a toolbar popup button only
        /// when that button displays no image.
        /// </summary>
        internal virtual BarPopupButtonLinkArrowStyle DefaultPopupButtonLinkArrowStyle =>
            BarPopupButtonLinkArrowStyle.TextOnly;

        /// <summary>
        /// A system color change leaves custom settings in place unless the flag is switched on.
        /// </summary>
        internal virtual bool DefaultResetAllPropertiesOnSystemColorChange =>
            false;

        internal virtual int DefaultToolBarAscentMargin =>
            1;

        internal virtual int DefaultToolBarExtentMargin =>
            3;

        internal virtual int DefaultToolBarSeparatorExtent =>
            5;

        internal virtual int DefaultToolBarSplitButtonPopupExtent =>
            10;

        /// <summary>
        /// This property sets the pattern for every setting below. Assigning a value equal to the
        /// current one, as tested by !=, does nothing. Any other value is stored and then
        /// OnPropertyChanged raises a change. The default comes from
        /// DefaultDockableToolBarDockedPadding, which is Padding(1).
        /// </summary>
        [Description("The padding inside of docked toolbars."), Category("Appearance")]
        public Padding DockableToolBarDockedPadding
        {
            get => 
                this.dockableToolBarDockedPadding;
            set
            {
                if (this.dockableToolBarDockedPadding != value)
                {
                    this.dockableToolBarDockedPadding = value;
                    this.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Starts at DefaultDockableToolBarFloatingBorderWidth, which is 3. The value is not
        /// range-checked, so zero and negative values are stored as given.
        /// </summary>
        [Description("The border width of a floating toolbar."), Category("Appearance")]
        public int DockableToolBarFloatingBorderWidth
        {
            get => 
                this.dockableToolBarFloatingBorderWidth;
            set
            {
                if (this.dockableToolBarFloatingBorderWidth != value)
                {
                    this.dockableToolBarFloatingBorderWidth = value;
                    this.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Starts at DefaultDockableToolBarFloatingPadding, which is Padding(0).
        /// </summary>
        [Description("The padding inside of floating toolbars."), Category("Appearance")]
        public Padding DockableToolBarFloatingPadding
        {
            get => 
                this.dockableToolBarFloatingPadding;
            set
            {
                if (this.dockableToolBarFloatingPadding != value)
                {
                    this.dockableToolBarFloatingPadding = value;
                    this.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Starts at DefaultDockableToolBarFloatingTitleBarPadding, which is Padding(2).
        /// </summary>
        [Category("Appearance"), Description("The padding inside of floating toolbar title bars.")]
        public Padding DockableToolBarFloatingTitleBarPadding
        {
            get => 
                this.dockableToolBarFloatingTitleBarPadding;
            set
            {
                if (this.dockableToolBarFloatingTitleBarPadding != value)
                {
                    this.dockableToolBarFloatingTitleBarPadding = value;
                    this.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Starts at 6. ResetAll restores it near the end, after the toolbar margins, but each
        /// setter is independent, so the order in which they run does not affect the stored values.
        /// </summary>
        [Description("The extent of a toolbar gripper."), Category("Appearance")]
        public int DockableToolBarGripperExtent
        {
            get => 
                this.dockableToolBarGripperExtent;
            set
            {
                if (this.dockableToolBarGripperExtent != value)
                {
                    this.dockableToolBarGripperExtent = value;
                    this.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Starts at 11 from DefaultDockableToolBarOptionsButtonExtent.
        /// </summary>
        [Description("The extent of a toolbar options button."), Category("Appearance")]
        public int DockableToolBarOptionsButtonExtent
        {
            get => 
                this.dockableToolBarOptionsButtonExtent;
            set
            {
                if (this.dockableToolBarOptionsButtonExtent != value)
                {
                    this.dockableToolBarOptionsButtonExtent = value;
                    this.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Starts at Padding(1, 2, 0, 2) from DefaultMenuBarPadding.
        /// </summary>
        [Category("Appearance"), Description("The padding inside of menu bars.")]
        public Padding MenuBarPadding
        {
            get => 
                this.menuBarPadding;
            set
            {
                if (this.menuBarPadding != value)
                {
                    this.menuBarPadding = value;
                    this.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Starts at 24 from DefaultMenuDefaultColumnWidth.
        /// </summary>
        [Description("The default width of a menu column."), Category("Appearance")]
        public int MenuDefaultColumnWidth
        {
            get => 
                this.menuDefaultColumnWidth;
            set
            {
                if (this.menuDefaultColumnWidth != value)
                {
                    this.menuDefaultColumnWidth = value;
                    this.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Starts at 7. The value is not validated, so a subclass that draws grippers gets whatever
        /// was assigned.
        /// </summary>
        [Description("The height of a menu gripper."), Category("Appearance")]
        public int MenuGripperHeight
        {
            get => 
                this.menuGripperHeight;
            set
            {
                if (this.menuGripperHeight != value)
                {
                    this.menuGripperHeight = value;
                    this.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Starts at 10 from DefaultMenuOverflowButtonHeight.
        /// </summary>
        [Description("The height of a menu overflow button."), Category("Appearance")]
        public int MenuOverflowButtonHeight
        {
            get => 
                this.menuOverflowButtonHeight;
            set
            {
                if (this.menuOverflowButtonHeight != value)
                {
                    this.menuOverflowButtonHeight = value;
                    this.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Starts at 3 from DefaultMenuSeparatorHeight.
        /// </summary>
        [Description("The height of a menu separator."), Category("Appearance")]
        public int MenuSeparatorHeight
        {
            get => 
                this.menuSeparatorHeight;
            set
            {
                if (this.menuSeparatorHeight != value)
                {
                    this.menuSeparatorHeight = value;
                    this.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Starts at 18. The toolbar counterpart, ToolBarSplitButtonPopupExtent, is kept separately
        /// and starts at 10.
        /// </summary>
        [Description("The extent of the drop-down portion of a split button in a menu."), Category("Appearance")]
        public int MenuSplitButtonPopupExtent
        {
            get => 
                this.menuSplitButtonPopupExtent;
            set
            {
                if (this.menuSplitButtonPopupExtent != value)
                {
                    this.menuSplitButtonPopupExtent = value;
                    this.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Starts at 8 from DefaultMenuTextMarginHorizontal.
        /// </summary>
        [Description("The horizontal padding around menu text."), Category("Appearance")]
        public int MenuTextMarginHorizontal
        {
            get => 
                this.menuTextMarginHorizontal;
            set
            {
                if (this.menuTextMarginHorizontal != value)
                {
                    this.menuTextMarginHorizontal = value;
                    this.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Starts at 4 from DefaultMenuTextMarginVertical.
        /// </summary>
        [Category("Appearance"), Description("The vertical padding around menu text.")]
        public int MenuTextMarginVertical
        {
            get => 
                this.menuTextMarginVertical;
            set
            {
                if (this.menuTextMarginVertical != value)
                {
                    this.menuTextMarginVertical = value;
                    this.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Unlike the appearance settings, the setter stores the value without comparing it and
        /// raises no property change. Switching the flag does not repaint anything and only affects
        /// the next system color change.
        /// </summary>
        [Description("Whether to reset all properties when a system color change event occurs."), Category("Behavior")]
        public bool ResetAllPropertiesOnSystemColorChange
        {
            get => 
                this.resetAllPropertiesOnSystemColorChange;
            set
            {
                this.resetAllPropertiesOnSystemColorChange = value;
            }
        }

        /// <summary>
        /// ShouldDisplayDropDownArrow reads the backing field directly, so a change here alters
        /// arrow decisions from the next call on. The setter's change event is what prompts a
        /// redraw.
        /// </summary>
        [Description("The arrow style to use when drawing BarPopupButtonLink command links."), Category("Appearance")]
        public BarPopupButtonLinkArrowStyle PopupButtonLinkArrowStyle
        {
            get => 
                this.popupButtonLinkArrowStyle;
            set
            {
                if (this.popupButtonLinkArrowStyle != value)
                {
                    this.popupButtonLinkArrowStyle = value;
                    this.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Starts at 1 from DefaultToolBarAscentMargin.
        /// </summary>
        [Description("The ascent margin of a toolbar."), Category("Appearance")]
        public int ToolBarAscentMargin
        {
            get => 
                this.toolBarAscentMargin;
            set
            {
                if (this.toolBarAscentMargin != value)
                {
                    this.toolBarAscentMargin = value;
                    this.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Starts at 3 from DefaultToolBarExtentMargin.
        /// </summary>
        [Description("The extent margin of a toolbar."), Category("Appearance")]
        public int ToolBarExtentMargin
        {
            get => 
                this.toolBarExtentMargin;
            set
            {
                if (this.toolBarExtentMargin != value)
                {
                    this.toolBarExtentMargin = value;
                    this.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Starts at 5 from DefaultToolBarSeparatorExtent.
        /// </summary>
        [Category("Appearance"), Description("The extent of a toolbar separator.")]
        public int ToolBarSeparatorExtent
        {
            get => 
                this.toolBarSeparatorExtent;
            set
            {
                if (this.toolBarSeparatorExtent != value)
                {
                    this.toolBarSeparatorExtent = value;
                    this.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Starts at 10 from DefaultToolBarSplitButtonPopupExtent.
        /// </summary>
        [Description("The extent of the drop-down portion of a split button in a toolbar."), Category("Appearance")]
        public int ToolBarSplitButtonPopupExtent
        {
            get => 
                this.toolBarSplitButtonPopupExtent;
            set
            {
                if (this.toolBarSplitButtonPopupExtent != value)
                {
                    this.toolBarSplitButtonPopupExtent = value;
                    this.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Draws one owner-drawn entry of a combo box link's drop-down. It fills the entry's
        /// bounds, then writes item.ToString() left-aligned and vertically centered. Colors go
        /// through ColorScheme.GetKnownColor, so the scheme decides the actual Highlight and Window
        /// colors. Subclasses may override it to change the look.
        /// </summary>
        public virtual void DrawComboBoxLinkItem(DrawItemEventArgs e, BarComboBoxLink link, object item)
        {
            // The item counts as selected only when the Selected bit is set in e.State. Other
            // state bits such as focus do not change the colors.
            bool flag = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
            if (flag)
            {
                QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill.Draw(e.Graphics, e.Bounds, base.ColorScheme.GetKnownColor(KnownColor.Highlight));
            }
            else
            {
                QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill.Draw(e.Graphics, e.Bounds, base.ColorScheme.GetKnownColor(KnownColor.Window));
            }
            // Near horizontal alignment, centered vertically and no trimming. The format is
            // created before the try block, and the finally block disposes it even if drawing
            // throws.
            StringFormat stringFormat = DrawingHelper.GetStringFormat(StringAlignment.Near, StringAlignment.Center, StringTrimming.None, false, false);
            try
            {
                // The font is taken from the link's hosted control, so link.Control must be
                // non-null when this is called.
                Font font = link.Control.Font;
                Color knownColor = flag ? base.ColorScheme.GetKnownColor(KnownColor.HighlightText) : base.ColorScheme.GetKnownColor(KnownColor.WindowText);
                // The text rectangle is shifted one unit right of the item's left edge, with the
                // width and height copied from e.Bounds.
                Rectangle textBounds = new Rectangle(e.Bounds.Left + 1, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height);
                // A null item throws here, because ToString is called on it directly.
                DrawingHelper.DrawString(e.Graphics, item.ToString(), font, knownColor, textBounds, stringFormat);
            }
            finally
            {
                if (stringFormat != null)
                {
                    stringFormat.Dispose();
                }
            }
        }

        /// <summary>
        /// Outlines a command link with an etched border in BarButtonSelectedBorder when it is the
        /// link the bar manager has selected for customizing. The manager is reached through
        /// link.BarControl.BarManager, and any missing step leaves the local null.
        /// </summary>
        public virtual void DrawCommandLinkSelectionBorder(PaintEventArgs e, Rectangle bounds, BarCommandLink link)
        {
            BarCommandLink customizeSelectedCommandLink = null;
            if (link != null)
            {
                IBarObject barControl = link.BarControl;
                if (barControl != null)
                {
                    customizeSelectedCommandLink = barControl.BarManager?.CustomizeSelectedCommandLink;
                }
            }
            // This is a reference comparison. If link is null, the local also stays null, the two
            // match and the border is drawn. If link is non-null but no manager or no selection is
            // found, nothing is drawn.
            if (customizeSelectedCommandLink == link)
            {
                QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Etched, base.ColorScheme.BarButtonSelectedBorder);
            }
        }

        /// <summary>
        /// Draws the active MDI child form's icon into bounds. Nothing is drawn when barManager is
        /// null, when no MDI child is active, or when that child has no icon.
        /// </summary>
        public static void DrawMenuBarMdiIcon(PaintEventArgs e, Rectangle bounds, BarManager barManager)
        {
            if (barManager != null)
            {
                Form activeMdiChildForm = barManager.ActiveMdiChildForm;
                if (activeMdiChildForm?.Icon != null)
                {
                    // This asks the Icon constructor for a size matching bounds. The result is a
                    // separate Icon object owned here, and the finally block disposes it after
                    // drawing.
                    Icon icon = new Icon(activeMdiChildForm.Icon, bounds.Width, bounds.Height);
                    try
                    {
                        e.Graphics.DrawIcon(icon, bounds);
                    }
                    finally
                    {
                        if (icon != null)
                        {
                            icon.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each Reset method assigns its Default value through the public setter, so a reset raises
        /// a property change only when the value actually differs. The designer finds ResetX and
        /// ShouldSerializeX for property X by name.
        /// </summary>
        public virtual void ResetDockableToolBarDockedPadding()
        {
            this.DockableToolBarDockedPadding = this.DefaultDockableToolBarDockedPadding;
        }

        public virtual void ResetDockableToolBarFloatingBorderWidth()
        {
            this.DockableToolBarFloatingBorderWidth = this.DefaultDockableToolBarFloatingBorderWidth;
        }

        public virtual void ResetDockableToolBarFloatingPadding()
        {
            this.DockableToolBarFloatingPadding = this.DefaultDockableToolBarFloatingPadding;
        }

        public virtual void ResetDockableToolBarFloatingTitleBarPadding()
        {
            this.DockableToolBarFloatingTitleBarPadding = this.DefaultDockableToolBarFloatingTitleBarPadding;
        }

        public virtual void ResetDockableToolBarGripperExtent()
        {
            this.DockableToolBarGripperExtent = this.DefaultDockableToolBarGripperExtent;
        }

        public virtual void ResetDockableToolBarOptionsButtonExtent()
        {
            this.DockableToolBarOptionsButtonExtent = this.DefaultDockableToolBarOptionsButtonExtent;
        }

        public virtual void ResetMenuBarPadding()
        {
            this.MenuBarPadding = this.DefaultMenuBarPadding;
        }

        public virtual void ResetMenuDefaultColumnWidth()
        {
            this.MenuDefaultColumnWidth = this.DefaultMenuDefaultColumnWidth;
        }

        public virtual void ResetMenuGripperHeight()
        {
            this.MenuGripperHeight = this.DefaultMenuGripperHeight;
        }

        public virtual void ResetMenuOverflowButtonHeight()
        {
            this.MenuOverflowButtonHeight = this.DefaultMenuOverflowButtonHeight;
        }

        public virtual void ResetMenuSeparatorHeight()
        {
            this.MenuSeparatorHeight = this.DefaultMenuSeparatorHeight;
        }

        public virtual void ResetMenuSplitButtonPopupExtent()
        {
            this.MenuSplitButtonPopupExtent = this.DefaultMenuSplitButtonPopupExtent;
        }

        public virtual void ResetMenuTextMarginHorizontal()
        {
            this.MenuTextMarginHorizontal = this.DefaultMenuTextMarginHorizontal;
        }

        public virtual void ResetMenuTextMarginVertical()
        {
            this.MenuTextMarginVertical = this.DefaultMenuTextMarginVertical;
        }

        public virtual void ResetPopupButtonLinkArrowStyle()
        {
            this.PopupButtonLinkArrowStyle = this.DefaultPopupButtonLinkArrowStyle;
        }

        /// <summary>
        /// Restores the nineteen appearance settings, one setter call each, so listeners may
        /// receive up to nineteen change events in one call. ResetAllPropertiesOnSystemColorChange
        /// is not included. Subclasses that add settings can override this and call the base
        /// method.
        /// </summary>
        protected virtual void ResetAll(bool force)
        {
            // With force set to true every setting is reset. With force set to false a setting is
            // reset only when ShouldSerialize reports it already equal to its default, so any
            // value that differs from its default is kept.
            if (force || !this.ShouldSerializeDockableToolBarDockedPadding())
            {
                this.ResetDockableToolBarDockedPadding();
            }
            if (force || !this.ShouldSerializeDockableToolBarFloatingBorderWidth())
            {
                this.ResetDockableToolBarFloatingBorderWidth();
            }
            if (force || !this.ShouldSerializeDockableToolBarFloatingPadding())
            {
                this.ResetDockableToolBarFloatingPadding();
            }
            if (force || !this.ShouldSerializeDockableToolBarFloatingTitleBarPadding())
            {
                this.ResetDockableToolBarFloatingTitleBarPadding();
            }
            if (force || !this.ShouldSerializeMenuBarPadding())
            {
                this.ResetMenuBarPadding();
            }
            if (force || !this.ShouldSerializeMenuDefaultColumnWidth())
            {
                this.ResetMenuDefaultColumnWidth();
            }
            if (force || !this.ShouldSerializeMenuGripperHeight())
            {
                this.ResetMenuGripperHeight();
            }
            if (force || !this.ShouldSerializeMenuOverflowButtonHeight())
            {
                this.ResetMenuOverflowButtonHeight();
            }
            if (force || !this.ShouldSerializeMenuSeparatorHeight())
            {
                this.ResetMenuSeparatorHeight();
            }
            if (force || !this.ShouldSerializeMenuSplitButtonPopupExtent())
            {
                this.ResetMenuSplitButtonPopupExtent();
            }
            if (force || !this.ShouldSerializeMenuTextMarginHorizontal())
            {
                this.ResetMenuTextMarginHorizontal();
            }
            if (force || !this.ShouldSerializeMenuTextMarginVertical())
            {
                this.ResetMenuTextMarginVertical();
            }
            if (force || !this.ShouldSerializePopupButtonLinkArrowStyle())
            {
                this.ResetPopupButtonLinkArrowStyle();
            }
            if (force || !this.ShouldSerializeToolBarAscentMargin())
            {
                this.ResetToolBarAscentMargin();
            }
            if (force || !this.ShouldSerializeToolBarExtentMargin())
            {
                this.ResetToolBarExtentMargin();
            }
            // These two gripper and options button checks come after the toolbar margins rather
            // than beside the other dockable toolbar settings. The setters do not depend on each
            // other, so the sequence does not affect the outcome.
            if (force || !this.ShouldSerializeDockableToolBarGripperExtent())
            {
                this.ResetDockableToolBarGripperExtent();
            }
            if (force || !this.ShouldSerializeDockableToolBarOptionsButtonExtent())
            {
                this.ResetDockableToolBarOptionsButtonExtent();
            }
            if (force || !this.ShouldSerializeToolBarSeparatorExtent())
            {
                this.ResetToolBarSeparatorExtent();
            }
            if (force || !this.ShouldSerializeToolBarSplitButtonPopupExtent())
            {
                this.ResetToolBarSplitButtonPopupExtent();
            }
        }

        /// <summary>
        /// Public Reset for the behavior flag. The constructor calls it before ResetAll.
        /// </summary>
        public virtual void ResetResetAllPropertiesOnSystemColorChange()
        {
            this.ResetAllPropertiesOnSystemColorChange = this.DefaultResetAllPropertiesOnSystemColorChange;
        }

        public virtual void ResetToolBarAscentMargin()
        {
            this.ToolBarAscentMargin = this.DefaultToolBarAscentMargin;
        }

        public virtual void ResetToolBarExtentMargin()
        {
            this.ToolBarExtentMargin = this.DefaultToolBarExtentMargin;
        }

        public virtual void ResetToolBarSeparatorExtent()
        {
            this.ToolBarSeparatorExtent = this.DefaultToolBarSeparatorExtent;
        }

        public virtual void ResetToolBarSplitButtonPopupExtent()
        {
            this.ToolBarSplitButtonPopupExtent = this.DefaultToolBarSplitButtonPopupExtent;
        }

        /// <summary>
        /// Each ShouldSerialize method returns true only when the current value differs from its
        /// Default property, using !=. For example, MenuDefaultColumnWidth set to 30 returns true,
        /// while 24 returns false.
        /// </summary>
        public virtual bool ShouldSerializeDockableToolBarDockedPadding() => 
            (this.DockableToolBarDockedPadding != this.DefaultDockableToolBarDockedPadding);

        public virtual bool ShouldSerializeDockableToolBarFloatingBorderWidth() => 
            (this.DockableToolBarFloatingBorderWidth != this.DefaultDockableToolBarFloatingBorderWidth);

        public virtual bool ShouldSerializeDockableToolBarFloatingPadding() => 
            (this.DockableToolBarFloatingPadding != this.DefaultDockableToolBarFloatingPadding);

        public virtual bool ShouldSerializeDockableToolBarFloatingTitleBarPadding() => 
            (this.DockableToolBarFloatingTitleBarPadding != this.DefaultDockableToolBarFloatingTitleBarPadding);

        public virtual bool ShouldSerializeDockableToolBarGripperExtent() => 
            (this.DockableToolBarGripperExtent != this.DefaultDockableToolBarGripperExtent);

        public virtual bool ShouldSerializeDockableToolBarOptionsButtonExtent() => 
            (this.DockableToolBarOptionsButtonExtent != this.DefaultDockableToolBarOptionsButtonExtent);

        public virtual bool ShouldSerializeMenuBarPadding() => 
            (this.MenuBarPadding != this.DefaultMenuBarPadding);

        public virtual bool ShouldSerializeMenuDefaultColumnWidth() => 
            (this.MenuDefaultColumnWidth != this.DefaultMenuDefaultColumnWidth);

        public virtual bool ShouldSerializeMenuGripperHeight() => 
            (this.MenuGripperHeight != this.DefaultMenuGripperHeight);

        public virtual bool ShouldSerializeMenuOverflowButtonHeight() => 
            (this.MenuOverflowButtonHeight != this.DefaultMenuOverflowButtonHeight);

        public virtual bool ShouldSerializeMenuSeparatorHeight() => 
            (this.MenuSeparatorHeight != this.DefaultMenuSeparatorHeight);

        public virtual bool ShouldSerializeMenuSplitButtonPopupExtent() => 
            (this.MenuSplitButtonPopupExtent != this.DefaultMenuSplitButtonPopupExtent);

        public virtual bool ShouldSerializeMenuTextMarginHorizontal() => 
            (this.MenuTextMarginHorizontal != this.DefaultMenuTextMarginHorizontal);

        public virtual bool ShouldSerializeMenuTextMarginVertical() => 
            (this.MenuTextMarginVertical != this.DefaultMenuTextMarginVertical);

        public virtual bool ShouldSerializePopupButtonLinkArrowStyle() => 
            (this.PopupButtonLinkArrowStyle != this.DefaultPopupButtonLinkArrowStyle);

        /// <summary>
        /// This serializes the flag only when it is true, because its default is false.
        /// </summary>
        public virtual bool ShouldSerializeResetAllPropertiesOnSystemColorChange() => 
            (this.ResetAllPropertiesOnSystemColorChange != this.DefaultResetAllPropertiesOnSystemColorChange);

        public virtual bool ShouldSerializeToolBarAscentMargin() => 
            (this.ToolBarAscentMargin != this.DefaultToolBarAscentMargin);

        public virtual bool ShouldSerializeToolBarExtentMargin() => 
            (this.ToolBarExtentMargin != this.DefaultToolBarExtentMargin);

        public virtual bool ShouldSerializeToolBarSeparatorExtent() => 
            (this.ToolBarSeparatorExtent != this.DefaultToolBarSeparatorExtent);

        public virtual bool ShouldSerializeToolBarSplitButtonPopupExtent() => 
            (this.ToolBarSplitButtonPopupExtent != this.DefaultToolBarSplitButtonPopupExtent);

        /// <summary>
        /// Draws the marker that shows where a dragged command link would land. At exactly 1x scale
        /// it strokes one-pixel polylines. At any other scale it fills a bar capped by two
        /// triangles. The before argument picks the near edge of bounds and false picks the far
        /// edge.
        /// </summary>
        internal static void DrawCustomizeDropIndicator(PaintEventArgs e, Rectangle bounds, IBarControl barControl, bool before)
        {
            SizeF dpiScaleFactor = barControl.DpiScaleFactor;
            // The unscaled extent of 6 is scaled by the control's DPI factor. Both branches
            // position the marker using this extent.
            int extent = DpiHelper.ScaleInt32(6, dpiScaleFactor);
            // The color is BarButtonSelectedBorder from the resolved renderer's scheme, the same
            // color as the customize selection border.
            Color resolvedColorScheme = barControl.RendererResolved.ResolvedColorScheme().BarButtonSelectedBorder;
            // Only an exact 1x factor in both directions takes the polyline branch. A factor such
            // as 1.25 in either axis takes the filled region branch.
            if ((dpiScaleFactor.Width == 1f) && (dpiScaleFactor.Height == 1f))
            {
                Pen pen = new Pen(resolvedColorScheme);
                try
                {
                    // For a horizontal layout that is not a popup menu display style, the marker
                    // is a vertical bar at the left or right edge of bounds. In every other case
                    // it is a horizontal bar at the top or bottom edge.
                    if ((barControl.LayoutOrientation == Orientation.Horizontal) && !barControl.DisplayStyle.IsPopupMenu())
                    {
                        // In right-to-left controls the flip makes before mean the right edge. The
                        // vertical-stacking branch below does not flip.
                        if (barControl.IsRightToLeft)
                        {
                            before = !before;
                        }
                        // Example: with extent 6 and before false, x is bounds.Right minus 6, so
                        // the marker occupies the last six columns.
                        int x = before ? bounds.Left : (bounds.Right - extent);
                        // DrawLines joins consecutive points, so the order of the points is the
                        // path of the pen. With extent 6 this draws a six-wide and a four-wide row
                        // as the top cap, the same pair mirrored at the bottom, and a two-pixel
                        // stem on columns x+2 and x+3. The joining segments between the cap rows
                        // and the stem are part of the shape.
                        e.Graphics.DrawLines(pen, new Point[] { new Point(x, bounds.Top), new Point(x + (extent - 1), bounds.Top), new Point(x + (extent - 2), bounds.Top + 1), new Point(x + 1, bounds.Top + 1), new Point(x + 2, bounds.Top + 2), new Point(x + 2, bounds.Top + 2), new Point(x + 2, bounds.Bottom - 3), new Point(x, bounds.Bottom - 1), new Point(x + (extent - 1), bounds.Bottom - 1), new Point(x + (extent - 2), bounds.Bottom - 2), new Point(x + 2, bounds.Bottom - 2), new Point(x + 3, bounds.Bottom - 3), new Point(x + 3, bounds.Top + 2) });
                    }
                    else
                    {
                        // This is the same layout rotated: y is the top of the marker band, either
                        // at bounds.Top or extent rows above bounds.Bottom.
                        int y = before ? bounds.Top : (bounds.Bottom - extent);
                        // With rows and columns swapped, this draws caps at the left and right
                        // edges of bounds and a stem along rows y+2 and y+3.
                        e.Graphics.DrawLines(pen, new Point[] { new Point(bounds.Left, y), new Point(bounds.Left, y + (extent - 1)), new Point(bounds.Left + 1, y + (extent - 2)), new Point(bounds.Left + 1, y + 1), new Point(bounds.Left + 2, y + 2), new Point(bounds.Left + 2, y + 2), new Point(bounds.Right - 3, y + 2), new Point(bounds.Right - 1, y), new Point(bounds.Right - 1, y + (extent - 1)), new Point(bounds.Right - 2, y + (extent - 2)), new Point(bounds.Right - 2, y + 2), new Point(bounds.Right - 3, y + 3), new Point(bounds.Left + 2, y + 3) });
                    }
                }
                finally
                {
                    if (pen != null)
                    {
                        pen.Dispose();
                    }
                }
            }
            else
            {
                SolidBrush brush = new SolidBrush(resolvedColorScheme);
                try
                {
                    // The bar thickness is a third of the extent, with integer division. For
                    // example, if the scaled extent is 9, the bar is 3 thick; if it is 12, the bar
                    // is 4 thick.
                    int dpiCorrectedSize = extent / 3;
                    if ((barControl.LayoutOrientation == Orientation.Horizontal) && !barControl.DisplayStyle.IsPopupMenu())
                    {
                        if (barControl.IsRightToLeft)
                        {
                            before = !before;
                        }
                        int indicatorLeft = before ? bounds.Left : (bounds.Right - extent);
                        // The bar is centered in the marker band. With extent 9 and thickness 3,
                        // it starts at indicatorLeft + 3 and spans the full height of bounds.
                        Region region = new Region(new Rectangle((indicatorLeft + ((extent - dpiCorrectedSize) / 2)), bounds.Top, dpiCorrectedSize, bounds.Height));
                        try
                        {
                            GraphicsPath startPath = new GraphicsPath();
                            try
                            {
                                // This is a downward-pointing triangle whose base runs along the
                                // top edge. With extent 9 its corners are indicatorLeft and
                                // indicatorLeft + 9, and its apex is 4.5 right and 4.5 down.
                                startPath.AddPolygon(new PointF[] { new PointF(indicatorLeft, bounds.Top), new PointF(indicatorLeft + extent, bounds.Top), new PointF(indicatorLeft + (extent / 2f), bounds.Top + (extent / 2f)) });
                                // Triangles and bar are unioned into one region and filled once,
                                // so overlapping parts are not painted twice.
                                region.Union(startPath);
                                GraphicsPath endPath = new GraphicsPath();
                                try
                                {
                                    // This is the mirror triangle at the bottom edge, pointing up
                                    // into the bar.
                                    endPath.AddPolygon(new PointF[] { new PointF(indicatorLeft, bounds.Bottom), new PointF(indicatorLeft + extent, bounds.Bottom), new PointF(indicatorLeft + (extent / 2f), bounds.Bottom - (extent / 2f)) });
                                    region.Union(endPath);
                                    e.Graphics.FillRegion(brush, region);
                                }
                                finally
                                {
                                    if (endPath != null)
                                    {
                                        endPath.Dispose();
                                    }
                                }
                            }
                            finally
                            {
                                if (startPath != null)
                                {
                                    startPath.Dispose();
                                }
                            }
                        }
                        finally
                        {
                            if (region != null)
                            {
                                region.Dispose();
                            }
                        }
                    }
                    else
                    {
                        // indicatorTop is either bounds.Top or extent rows above bounds.Bottom,
                        // depending on before.
                        int indicatorTop = before ? bounds.Top : (bounds.Bottom - extent);
                        // This is the horizontal bar of the rotated marker, centered in the band
                        // and spanning the full width of bounds.
                        Region region = new Region(new Rectangle(bounds.Left, (indicatorTop + ((extent - dpiCorrectedSize) / 2)), bounds.Width, dpiCorrectedSize));
                        try
                        {
                            GraphicsPath startPath = new GraphicsPath();
                            try
                            {
                                // A right-pointing triangle with its base on the left edge of
                                // bounds. Its apex is extent / 2 inward from that edge.
                                startPath.AddPolygon(new PointF[] { new PointF(bounds.Left, indicatorTop), new PointF(bounds.Left, indicatorTop + extent), new PointF(bounds.Left + (extent / 2f), indicatorTop + (extent / 2f)) });
                                region.Union(startPath);
                                GraphicsPath endPath = new GraphicsPath();
                                try
                                {
                                    // A left-pointing triangle with its base on the right edge of
                                    // bounds, so both triangles point toward the bar.
                                    endPath.AddPolygon(new PointF[] { new PointF(bounds.Right, indicatorTop), new PointF(bounds.Right, indicatorTop + extent), new PointF(bounds.Right - (extent / 2f), indicatorTop + (extent / 2f)) });
                                    region.Union(endPath);
                                    e.Graphics.FillRegion(brush, region);
                                }
                                finally
                                {
                                    if (endPath != null)
                                    {
                                        endPath.Dispose();
                                    }
                                }
                            }
                            finally
                            {
                                if (startPath != null)
                                {
                                    startPath.Dispose();
                                }
                            }
                        }
                        finally
                        {
                            if (region != null)
                            {
                                region.Dispose();
                            }
                        }
                    }
                }
                finally
                {
                    if (brush != null)
                    {
                        brush.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Gives hosted text boxes and combo boxes the scheme's Window and WindowText colors. Other
        /// control types, a null link and a link without a control are left untouched.
        /// </summary>
        protected void ApplyColorSchemeToBarCustomControlLink(BarCustomControlLink link)
        {
            Control control = (link == null) ? null : link.Control;
            if (control != null)
            {
                if ((control is TextBox) || (control is ComboBox))
                {
                    control.BackColor = base.ColorScheme.GetKnownColor(KnownColor.Window);
                    control.ForeColor = base.ColorScheme.GetKnownColor(KnownColor.WindowText);
                }
            }
        }

        /// <summary>
        /// Runs the base handling first, then restores all nineteen settings only when the flag is
        /// on. force is true here, so custom values are discarded as well.
        /// </summary>
        protected override void OnSystemUserPreferenceColorChanged()
        {
            base.OnSystemUserPreferenceColorChanged();
            if (this.resetAllPropertiesOnSystemColorChange)
            {
                this.ResetAll(true);
            }
        }

        /// <summary>
        /// Decides whether a command link gets a drop-down arrow. System popup buttons never get
        /// one. Popup buttons always get one inside a popup menu and otherwise depend on the arrow
        /// style. Expander and split button links always get one, and any other link type gets
        /// none.
        /// </summary>
        protected bool ShouldDisplayDropDownArrow(BarCommandLink link)
        {
            // This test comes before the BarPopupButtonLink test, so a system popup button returns
            // false even if it is also a BarPopupButtonLink.
            if (link is BarSystemPopupButtonLink)
            {
                return false;
            }
            if (link is BarPopupButtonLink)
            {
                // Inside a popup menu display style the arrow style setting is ignored.
                if (link.BarControlDisplayStyleResolved.IsPopupMenu())
                {
                    return true;
                }
                switch (this.popupButtonLinkArrowStyle)
                {
                    case BarPopupButtonLinkArrowStyle.ImageAndText:
                        return true;

                    case BarPopupButtonLinkArrowStyle.TextOnly:
                        // With TextOnly, an arrow appears only when the link is not displaying an
                        // image. For example, a link that shows an image and has one returns
                        // false, and the same link with its image hidden returns true.
                        return !link.ShouldDisplayImage() || !link.HasImage;

                    case BarPopupButtonLinkArrowStyle.ImageOnly:
                        // With ImageOnly, an arrow appears only when no text is shown, either
                        // because text display is off or because GetText returns null.
                        return !link.ShouldDisplayText() || (link.GetText() == null);
                }
                // An arrow style value outside the three listed cases gives no arrow.
                return false;
            }
            return (link is BarExpanderButtonLink) || (link is BarSplitButtonLink);
        }

        /// <summary>
        /// Lets callers test the shared static field before calling GetDefaultRenderer.
        /// </summary>
        internal static bool IsDefaultRendererNull() => 
            (defaultRenderer == null);

        internal static BarRenderer GetDefaultRenderer() => 
            defaultRenderer;
    }
}
