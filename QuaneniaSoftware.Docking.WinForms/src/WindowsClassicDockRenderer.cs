/*
 * Paints and measures the docking UI: auto-hide tabs and their strip panel, dock container title
 * bars and their buttons, dock object splitters, and tabbed MDI areas. Every public appearance
 * property has a backing field, a default source, a Reset… method and a ShouldSerialize… test, and
 * ResetAll walks all of them. The default source is either a Default… getter or a CreateDefault…
 * factory reading the color scheme or a constant. Fill and border values are subscribed so that
 * edits inside them re-raise this renderer's PropertyChanged, and Dispose removes those
 * subscriptions. The drawing methods first resolve values that depend on state (selected tab,
 * focused container, hot or pressed button), then paint with them.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
    using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
    using QuaneniaSoftware.UI.WinForms.Drawing;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    
    
    /// <summary>Represents a classic Windows dock renderer.</summary>
    public class WindowsClassicDockRenderer : DockRenderer {
        /// <summary>
        /// Base color for the two-line edge drawn on auto-hide container splitters.
        /// DrawDockObjectSplitter derives darker or lighter shades from it according to the
        /// container's dock side, and an empty color skips those lines entirely.
        /// </summary>
        private Color autoHideSplitterBorderBaseColor;
        
        /// <summary>
        /// Fill and border fields are managed through their setters. Each object assigned gets
        /// OnFillOrBorderPropertyChanged attached, so an edit made to the object itself is reported
        /// as a change of this renderer. The handler is detached when the field is replaced or the
        /// renderer is disposed.
        /// </summary>
        private BackgroundFill autoHideTabSelectedBackgroundFill;
        
        private Color autoHideTabSelectedBorderColor;
        
        private Color autoHideTabSelectedForeColor;
        
        /// <summary>
        /// Backs AutoHideTabStripPanelBackgroundFill. DrawAutoHideTabStripPanelBackground calls
        /// Draw on this field with no null check, and the property setter rejects null.
        /// </summary>
        private BackgroundFill autoHideTabStripPanelBackgroundFill;
        
        private BackgroundFill autoHideTabUnselectedBackgroundFill;
        
        private Color autoHideTabUnselectedBorderColor;
        
        private Color autoHideTabUnselectedForeColor;
        
        private BackgroundFill dockContainerBackgroundFill;
        
        /// <summary>
        /// Title bar values come in active and inactive pairs, chosen by whether the container
        /// contains focus. Button values come in normal, hot and hot-pressed sets, chosen from the
        /// button's draw state flags.
        /// </summary>
        private BackgroundFill dockContainerTitleBarActiveBackgroundFill;
        
        private Border dockContainerTitleBarActiveBorder;
        
        private Color dockContainerTitleBarActiveForeColor;
        
        private Color dockContainerTitleBarActiveButtonHotGlyphColor;
        
        private Color dockContainerTitleBarActiveButtonHotPressedGlyphColor;
        
        private Color dockContainerTitleBarActiveButtonNormalGlyphColor;
        
        private BackgroundFill dockContainerTitleBarButtonHotBackgroundFill;
        
        private Border dockContainerTitleBarButtonHotBorder;
        
        private BackgroundFill dockContainerTitleBarButtonHotPressedBackgroundFill;
        
        private Border dockContainerTitleBarButtonHotPressedBorder;
        
        /// <summary>
        /// Shift in unscaled pixels applied to a title bar button's glyph while it is both hot and
        /// pressed; the default is 1.
        /// </summary>
        private int dockContainerTitleBarButtonHotPressedOffset;
        
        private BackgroundFill dockContainerTitleBarButtonNormalBackgroundFill;
        
        private Border dockContainerTitleBarButtonNormalBorder;
        
        private BackgroundFill dockContainerTitleBarInactiveBackgroundFill;
        
        private Border dockContainerTitleBarInactiveBorder;
        
        private Color dockContainerTitleBarInactiveForeColor;
        
        private Color dockContainerTitleBarInactiveButtonHotGlyphColor;
        
        private Color dockContainerTitleBarInactiveButtonHotPressedGlyphColor;
        
        private Color dockContainerTitleBarInactiveButtonNormalGlyphColor;
        
        /// <summary>
        /// Title bar spacing in unscaled pixels. The inner margin is removed below the bar and the
        /// outer margin above it. The padding is added twice to the measured bar height. The
        /// defaults are 2, 2 and 0.
        /// </summary>
        private int dockContainerTitleBarInnerMargin;
        
        private int dockContainerTitleBarOuterMargin;
        
        private int dockContainerTitleBarPadding;
        
        private BackgroundFill dockObjectSplitterBackgroundFill;
        
        /// <summary>
        /// When true, the strip panel and splitter fills get the owning form's client area, mapped
        /// into the control's coordinates, as their second rectangle instead of the control's own
        /// bounds. The protected constructor sets it to true.
        /// </summary>
        private bool useFormClipBounds;
        
        /// <summary>
        /// MDI appearance: the root container fill, the two colors of its double frame, and the
        /// default fill used when a TabbedMdiWindow has no fill of its own.
        /// </summary>
        private BackgroundFill tabbedMdiRootContainerBackgroundFill;
        
        private Color tabbedMdiRootContainerInnerBorderColor;
        
        private Color tabbedMdiRootContainerOuterBorderColor;
        
        private BackgroundFill tabbedMdiWindowBackgroundFill;

        /// <summary>
        /// Shared static instance read by HasNoInstance and GetInstance.
        /// </summary>
        private static WindowsClassicDockRenderer instance;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="WindowsClassicDockRenderer"/> class with the Windows Classic color scheme.
        /// </summary>
        public WindowsClassicDockRenderer() : this(WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.WindowsClassic)) {
        }

        /// <summary>
        /// Passes the scheme to the base renderer, which exposes it as ColorScheme to every default
        /// factory and getter below. Only useFormClipBounds is set here. The appearance fields keep
        /// their language defaults (null, empty color, zero) until a Reset… method or ResetAll
        /// assigns them.
        /// </summary>
        protected WindowsClassicDockRenderer(IWindowsColorScheme colorScheme) : 
                base(colorScheme) {
            this.useFormClipBounds = true;
        }
        
        /// <summary>
        /// Lets the base class dispose first. On explicit disposal it then detaches the change
        /// handler from every fill and border and clears each field. After that, none of those
        /// objects holds a delegate to this renderer or can raise its PropertyChanged. Color and
        /// integer fields hold nothing to release and are left as they are.
        /// </summary>
        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
            // On the finalizer path (disposing false) the managed fill and border objects are not
            // touched, as is usual for managed references during finalization.
            if (disposing) {
                if ((this.autoHideTabSelectedBackgroundFill != null)) {
                    this.autoHideTabSelectedBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    this.autoHideTabSelectedBackgroundFill = null;
                }
                if ((this.autoHideTabStripPanelBackgroundFill != null)) {
                    this.autoHideTabStripPanelBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    this.autoHideTabStripPanelBackgroundFill = null;
                }
                if ((this.autoHideTabUnselectedBackgroundFill != null)) {
                    this.autoHideTabUnselectedBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    this.autoHideTabUnselectedBackgroundFill = null;
                }
                if ((this.dockContainerBackgroundFill != null)) {
                    this.dockContainerBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    this.dockContainerBackgroundFill = null;
                }
                if ((this.dockContainerTitleBarActiveBackgroundFill != null)) {
                    this.dockContainerTitleBarActiveBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    this.dockContainerTitleBarActiveBackgroundFill = null;
                }
                if ((this.dockContainerTitleBarActiveBorder != null)) {
                    this.dockContainerTitleBarActiveBorder.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    this.dockContainerTitleBarActiveBorder = null;
                }
                if ((this.dockContainerTitleBarButtonHotBackgroundFill != null)) {
                    this.dockContainerTitleBarButtonHotBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    this.dockContainerTitleBarButtonHotBackgroundFill = null;
                }
                if ((this.dockContainerTitleBarButtonHotBorder != null)) {
                    this.dockContainerTitleBarButtonHotBorder.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    this.dockContainerTitleBarButtonHotBorder = null;
                }
                if ((this.dockContainerTitleBarButtonHotPressedBackgroundFill != null)) {
                    this.dockContainerTitleBarButtonHotPressedBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    this.dockContainerTitleBarButtonHotPressedBackgroundFill = null;
                }
                if ((this.dockContainerTitleBarButtonHotPressedBorder != null)) {
                    this.dockContainerTitleBarButtonHotPressedBorder.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    this.dockContainerTitleBarButtonHotPressedBorder = null;
                }
                if ((this.dockContainerTitleBarButtonNormalBackgroundFill != null)) {
                    this.dockContainerTitleBarButtonNormalBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    this.dockContainerTitleBarButtonNormalBackgroundFill = null;
                }
                if ((this.dockContainerTitleBarButtonNormalBorder != null)) {
                    this.dockContainerTitleBarButtonNormalBorder.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    this.dockContainerTitleBarButtonNormalBorder = null;
                }
                if ((this.dockContainerTitleBarInactiveBackgroundFill != null)) {
                    this.dockContainerTitleBarInactiveBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    this.dockContainerTitleBarInactiveBackgroundFill = null;
                }
                if ((this.dockContainerTitleBarInactiveBorder != null)) {
                    this.dockContainerTitleBarInactiveBorder.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    this.dockContainerTitleBarInactiveBorder = null;
                }
                if ((this.dockObjectSplitterBackgroundFill != null)) {
                    this.dockObjectSplitterBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    this.dockObjectSplitterBackgroundFill = null;
                }
                if ((this.tabbedMdiRootContainerBackgroundFill != null)) {
                    this.tabbedMdiRootContainerBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    this.tabbedMdiRootContainerBackgroundFill = null;
                }
                if ((this.tabbedMdiWindowBackgroundFill != null)) {
                    this.tabbedMdiWindowBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    this.tabbedMdiWindowBackgroundFill = null;
                }
            }
        }

        /// <summary>
        /// Derives the strip panel color from the scheme's Control color in four cases. Two exact
        /// Control colors map to fixed colors. Any other Control color is converted to HLS. A
        /// low-saturation color is mixed toward a lightened near-white, while a more saturated one
        /// is mixed with a color matched to its hue and then lightened.
        /// </summary>
        private static Color GetDefaultAutoHideTabStripPanelBackColor(IWindowsColorScheme colorScheme) {
            Color knownColor = colorScheme.GetKnownColor(KnownColor.Control);

            // The exact RGB test ignores alpha, so any alpha with these three components matches.
            // A single component off by one falls through to the HLS branches.
            if (((knownColor.R == 212) 
                        && ((knownColor.G == 208) 
                        && (knownColor.B == 200)))) {
                return Color.FromArgb(247, 243, 233);
            }
            else {
                if (((knownColor.R == 192) 
                            && ((knownColor.G == 192) 
                            && (knownColor.B == 192)))) {
                    return Color.FromArgb(227, 227, 227);
                }
                else {
                    // From here, saturation alone picks the branch. For example, a Control color
                    // of (200,200,200) has zero saturation and takes the near-white branch, while
                    // a clearly tinted color takes the hue branch.
                    UIColor hlsColor = UIColor.FromColor(knownColor);

                    if ((hlsColor.HlsSaturation < 0.15F)) {
                        var colorGray = Color.FromArgb(248, 249, 242);
                        // ControlPaint.Light with 0.5 moves the near-white halfway toward its
                        // lightest shade before it is mixed with the Control color at weight 0.75.
                        UIColor uiColor = UIColor.FromMix(knownColor, ControlPaint.Light(colorGray, 0.5F), 0.75);
                        return uiColor.ToColor();
                    }
                    else {
                        // GetMixColorForHLS picks the mix color from the hue alone, so the result
                        // follows the Control color's tint. The 0.25 mix is then moved 0.75 of the
                        // way toward ControlPaint's lightest shade.
                        Color mixColor = VisualStudioTabStripRendererBase.GetMixColorForHLS(hlsColor.HlsHue);
                        UIColor uiColor = UIColor.FromMix(knownColor, mixColor, 0.25);
                        return ControlPaint.Light(uiColor.ToColor(), 0.75F);
                    }
                }
            }
        }
        
        /// <summary>
        /// Builds the auto-hide tab text color by mixing ControlText, not Control, toward a lighter
        /// color. One exact Control color maps to a fixed color. A low-saturation Control color
        /// mixes ControlText with a fixed near-white at 0.35, and a tinted one mixes it with the
        /// hue-matched color at 0.35. Both the selected and the unselected fore color defaults call
        /// this, so they start out equal.
        /// </summary>
        private static Color GetDefaultAutoHideTabForeColor(IWindowsColorScheme colorScheme) {
            Color knownColor = colorScheme.GetKnownColor(KnownColor.Control);

            if (((knownColor.R == 236) 
                        && ((knownColor.G == 233) 
                        && (knownColor.B == 216)))) {
                return Color.FromArgb(129, 126, 115);
            }
            else {
                UIColor hlsColor = UIColor.FromColor(knownColor);

                // Only the Control color's saturation and hue choose the branch; the color
                // actually mixed is ControlText, fetched separately from the scheme.
                if ((hlsColor.HlsSaturation < 0.15F)) {
                    var colorGray = Color.FromArgb(248, 249, 242);
                    UIColor uiColor = UIColor.FromMix(colorScheme.GetKnownColor(KnownColor.ControlText), colorGray, 0.35F);
                    return uiColor.ToColor();
                }
                else {
                    Color mixColor = VisualStudioTabStripRendererBase.GetMixColorForHLS(hlsColor.HlsHue);
                    UIColor uiColor = UIColor.FromMix(colorScheme.GetKnownColor(KnownColor.ControlText), mixColor, 0.35F);
                    return uiColor.ToColor();
                }
            }
        }
        
        /// <summary>
        /// Each default factory creates a new object on every call. Reset… methods assign the
        /// result through the setter, and ShouldSerialize… passes the factory itself to the base
        /// comparison helper. The selected and unselected tab fills both default to the same solid
        /// Control fill.
        /// </summary>
        internal virtual BackgroundFill CreateDefaultAutoHideTabSelectedBackgroundFill() {
            return new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(KnownColor.Control));
        }
        
        /// <summary>
        /// Wraps the computed panel color in a solid fill. The color is recomputed from the current
        /// scheme each time, so a reset after a scheme change picks up the new value.
        /// </summary>
        internal virtual BackgroundFill CreateDefaultAutoHideTabStripPanelBackgroundFill() {
            return new SolidColorBackgroundFill(WindowsClassicDockRenderer.GetDefaultAutoHideTabStripPanelBackColor(this.ColorScheme));
        }
        
        internal virtual BackgroundFill CreateDefaultAutoHideTabUnselectedBackgroundFill() {
            return new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(KnownColor.Control));
        }
        
        internal virtual BackgroundFill CreateDefaultDockContainerBackgroundFill() {
            return new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(KnownColor.Control));
        }
        
        /// <summary>
        /// ResolveFirstNonEmptyColor receives the scheme's dedicated active title color first and
        /// the system ActiveCaption color second. If the resolved color is empty, the factory
        /// returns null. The setter accepts null, and the title bar drawing skips a null fill.
        /// </summary>
        internal virtual BackgroundFill CreateDefaultDockContainerTitleBarActiveBackgroundFill() {
            Color c = DrawingHelper.ResolveFirstNonEmptyColor(new Color[] {
                        this.ColorScheme.DockContainerTitleBarActiveBack,
                        this.ColorScheme.GetKnownColor(KnownColor.ActiveCaption)});
            if (!(c.IsEmpty)) {
                return new SolidColorBackgroundFill(c);
            }
            return null;
        }
        
        /// <summary>
        /// Active title bars have no visible border by default. This property's setter rejects
        /// null, so a reset depends on CreateNoBorder returning an object.
        /// </summary>
        internal virtual Border CreateDefaultDockContainerTitleBarActiveBorder() {
            return base.CreateNoBorder();
        }
        
        /// <summary>
        /// Hot buttons get no fill by default. Null is allowed here, and
        /// DrawDockContainerTitleBarButton skips a null fill with its null-conditional call.
        /// </summary>
        internal virtual BackgroundFill CreateDefaultDockContainerTitleBarButtonHotBackgroundFill() {
            return null;
        }
        
        /// <summary>
        /// The three button border factories map an empty scheme color to CreateNoBorder and a set
        /// color to a SimpleBorder whose style marks the state: etched when hot, bump when pressed,
        /// flat when normal.
        /// </summary>
        internal virtual Border CreateDefaultDockContainerTitleBarButtonHotBorder() {
            Color c = this.ColorScheme.DockContainerTitleBarButtonHotBorder;
            if (c.IsEmpty) {
                return base.CreateNoBorder();
            }
            return new SimpleBorder(SimpleBorderStyle.Etched, c);
        }
        
        /// <summary>
        /// A pressed fill exists only when the scheme defines a pressed back color; otherwise null
        /// is returned and no fill is painted for that state.
        /// </summary>
        internal virtual BackgroundFill CreateDefaultDockContainerTitleBarButtonHotPressedBackgroundFill() {
            Color c = this.ColorScheme.DockContainerTitleBarButtonPressedBack;
            if (!(c.IsEmpty)) {
                return new SolidColorBackgroundFill(c);
            }
            return null;
        }
        
        internal virtual Border CreateDefaultDockContainerTitleBarButtonHotPressedBorder() {
            Color c = this.ColorScheme.DockContainerTitleBarButtonPressedBorder;
            if (c.IsEmpty) {
                return base.CreateNoBorder();
            }
            return new SimpleBorder(SimpleBorderStyle.Bump, c);
        }
        
        /// <summary>
        /// Returns null when the scheme color is unset, which matches its setter accepting null.
        /// The normal border's setter rejects null, so its factory falls back to CreateNoBorder
        /// instead.
        /// </summary>
        internal virtual BackgroundFill CreateDefaultDockContainerTitleBarButtonNormalBackgroundFill() {
            Color c = this.ColorScheme.DockContainerTitleBarButtonBack;
            if (c.IsEmpty) {
                return null;
            }
            return new SolidColorBackgroundFill(c);
        }
        
        internal virtual Border CreateDefaultDockContainerTitleBarButtonNormalBorder() {
            Color c = this.ColorScheme.DockContainerTitleBarButtonBorder;
            if (c.IsEmpty) {
                return base.CreateNoBorder();
            }
            return new SimpleBorder(SimpleBorderStyle.Flat, c);
        }
        
        /// <summary>
        /// The inactive title fill comes only from the scheme's title bar back color, with no
        /// system color fallback, so an empty scheme color means no fill.
        /// </summary>
        internal virtual BackgroundFill CreateDefaultDockContainerTitleBarInactiveBackgroundFill() {
            Color c = this.ColorScheme.DockContainerTitleBarBack;
            if (!(c.IsEmpty)) {
                return new SolidColorBackgroundFill(c);
            }
            return null;
        }
        
        /// <summary>
        /// Builds a sunken SimpleBorder even when the scheme's border color is empty.
        /// DrawDockContainerBackground also draws this border around the sides and bottom of the
        /// container below the title.
        /// </summary>
        internal virtual Border CreateDefaultDockContainerTitleBarInactiveBorder() {
            return new SimpleBorder(SimpleBorderStyle.Sunken, this.ColorScheme.DockContainerTitleBarBorder);
        }
        
        internal virtual BackgroundFill CreateDefaultDockObjectSplitterBackgroundFill() {
            return new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(KnownColor.Control));
        }
        
        /// <summary>
        /// Splitters, dock containers and MDI windows default to a Control fill, while the MDI root
        /// container uses the system AppWorkspace color.
        /// </summary>
        internal virtual BackgroundFill CreateDefaultTabbedMdiRootContainerBackgroundFill() {
            return new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(KnownColor.AppWorkspace));
        }
        
        internal virtual BackgroundFill CreateDefaultTabbedMdiWindowBackgroundFill() {
            return new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(KnownColor.Control));
        }
        
        /// <summary>
        /// Default getters are computed from the current ColorScheme on every read.
        /// ShouldSerialize… comparisons therefore follow the active scheme, and a value equal to
        /// the current default is not serialized.
        /// </summary>
        internal virtual Color DefaultAutoHideSplitterBorderBaseColor {
            get {
                return this.ColorScheme.GetKnownColor(KnownColor.Control);
            }
        }
        
        internal virtual Color DefaultAutoHideTabSelectedBorderColor {
            get {
                return this.ColorScheme.GetKnownColor(KnownColor.ControlDark);
            }
        }
        
        internal virtual Color DefaultAutoHideTabSelectedForeColor {
            get {
                return WindowsClassicDockRenderer.GetDefaultAutoHideTabForeColor(this.ColorScheme);
            }
        }
        
        internal virtual Color DefaultAutoHideTabUnselectedBorderColor {
            get {
                return this.ColorScheme.GetKnownColor(KnownColor.ControlDark);
            }
        }
        
        internal virtual Color DefaultAutoHideTabUnselectedForeColor {
            get {
                return WindowsClassicDockRenderer.GetDefaultAutoHideTabForeColor(this.ColorScheme);
            }
        }
        
        /// <summary>
        /// Chains the scheme's active title text color with the system ActiveCaptionText. The
        /// active glyph defaults below build on this getter, so it is their last fallback.
        /// </summary>
        internal virtual Color DefaultDockContainerTitleBarActiveForeColor {
            get {
                return DrawingHelper.ResolveFirstNonEmptyColor(new Color[] {
                            this.ColorScheme.DockContainerTitleBarActiveText,
                            this.ColorScheme.GetKnownColor(KnownColor.ActiveCaptionText)});
            }
        }
        
        /// <summary>
        /// The active hot glyph default is exactly the default active title text color, with no
        /// scheme-specific override.
        /// </summary>
        internal virtual Color DefaultDockContainerTitleBarActiveButtonHotGlyphColor {
            get {
                return this.DefaultDockContainerTitleBarActiveForeColor;
            }
        }
        
        /// <summary>
        /// The active and inactive pressed glyph defaults both try the scheme's pressed glyph color
        /// first and then fall back to the matching default title text color.
        /// </summary>
        internal virtual Color DefaultDockContainerTitleBarActiveButtonHotPressedGlyphColor {
            get {
                return DrawingHelper.ResolveFirstNonEmptyColor(new Color[] {
                            this.ColorScheme.DockContainerTitleBarButtonPressedGlyph,
                            this.DefaultDockContainerTitleBarActiveForeColor});
            }
        }
        
        internal virtual Color DefaultDockContainerTitleBarActiveButtonNormalGlyphColor {
            get {
                return DrawingHelper.ResolveFirstNonEmptyColor(new Color[] {
                            this.ColorScheme.DockContainerTitleBarButtonActiveGlyph,
                            this.DefaultDockContainerTitleBarActiveForeColor});
            }
        }
        
        internal virtual int DefaultDockContainerTitleBarButtonHotPressedOffset {
            get {
                return 1;
            }
        }
        
        /// <summary>
        /// Inactive title text uses the scheme's title bar text color, falling back to the system
        /// ControlText.
        /// </summary>
        internal virtual Color DefaultDockContainerTitleBarInactiveForeColor {
            get {
                return DrawingHelper.ResolveFirstNonEmptyColor(new Color[] {
                            this.ColorScheme.DockContainerTitleBarText,
                            this.ColorScheme.GetKnownColor(KnownColor.ControlText)});
            }
        }
        
        internal virtual Color DefaultDockContainerTitleBarInactiveButtonHotGlyphColor {
            get {
                return DrawingHelper.ResolveFirstNonEmptyColor(new Color[] {
                            this.ColorScheme.DockContainerTitleBarButtonHotGlyph,
                            this.DefaultDockContainerTitleBarInactiveForeColor});
            }
        }
        
        internal virtual Color DefaultDockContainerTitleBarInactiveButtonHotPressedGlyphColor {
            get {
                return DrawingHelper.ResolveFirstNonEmptyColor(new Color[] {
                            this.ColorScheme.DockContainerTitleBarButtonPressedGlyph,
                            this.DefaultDockContainerTitleBarInactiveForeColor});
            }
        }
        
        /// <summary>
        /// Returned as is, with no fallback, so it can be empty.
        /// ResolveDockContainerTitleBarButtonGlyphColor then substitutes the title bar fore color
        /// at draw time.
        /// </summary>
        internal virtual Color DefaultDockContainerTitleBarInactiveButtonNormalGlyphColor {
            get {
                return this.ColorScheme.DockContainerTitleBarButtonGlyph;
            }
        }
        
        /// <summary>
        /// Integer layout defaults are constants in unscaled pixels; every caller scales them by
        /// the control's DPI factor before use.
        /// </summary>
        internal virtual int DefaultDockContainerTitleBarInnerMargin {
            get {
                return 2;
            }
        }
        
        internal virtual int DefaultDockContainerTitleBarOuterMargin {
            get {
                return 2;
            }
        }
        
        internal virtual int DefaultDockContainerTitleBarPadding {
            get {
                return 0;
            }
        }
        
        /// <summary>
        /// Most defaults here come from system colors through the scheme, and this override sets
        /// the base flag for resetting all properties after a system color change to true.
        /// </summary>
        internal override bool DefaultResetAllPropertiesOnSystemColorChange {
            get {
                return true;
            }
        }
        
        /// <summary>
        /// The MDI frame is two rings: the outer color on the bounds and the inner color one pixel
        /// inside. By default these are ControlDark outside and Control inside.
        /// </summary>
        internal virtual Color DefaultTabbedMdiRootContainerInnerBorderColor {
            get {
                return this.ColorScheme.GetKnownColor(KnownColor.Control);
            }
        }
        
        internal virtual Color DefaultTabbedMdiRootContainerOuterBorderColor {
            get {
                return this.ColorScheme.GetKnownColor(KnownColor.ControlDark);
            }
        }
        
        /// <summary>
        /// Fixed, non-overridable text spacing in unscaled pixels. Drawing keeps 4 pixels clear on
        /// each horizontal side of the title text. Measuring adds 2 above and 2 below the text
        /// height.
        /// </summary>
        internal int DockContainerTitleBarTextMargin {
            get {
                return 4;
            }
        }
        
        internal int DockContainerTitleBarTextPadding {
            get {
                return 2;
            }
        }
        
        /// <summary>Draws the border of the specified <see cref="AutoHideTab"/> to the specified<see cref="Graphics"/> context.</summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        /// <param name="bounds">A <see cref="Rectangle"/> that represents the bounds to draw within.</param>
        /// <param name="autoHideTab">The current <see cref="AutoHideTab"/>.</param>
        /// <param name="tabSide">The <see cref="Sides"/> value indicating which side the tab is on.</param>
        internal virtual void DrawAutoHideTabBorderCore(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, AutoHideTab autoHideTab, Sides tabSide) {
            // Draws a flat border on the sides obtained by inverting tabSide. These are the same
            // sides that DrawAutoHideTab insets by one pixel for the fill and content. An empty
            // resolved color skips the border, and DrawAutoHideTab then does not inset either.
            Color borderColor = this.ResolveAutoHideTabBorderColor(autoHideTab);
            if (!(borderColor.IsEmpty)) {
                Sides borderSides = tabSide.Invert();
                SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Flat, borderColor, borderSides);
            }
        }
        
        /// <summary>Draws the content of the specified <see cref="AutoHideTab"/> to the specified<see cref="Graphics"/> context.</summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        /// <param name="contentBounds">A <see cref="Rectangle"/> that represents the bounds of the content to draw within.</param>
        /// <param name="autoHideTab">The current <see cref="AutoHideTab"/>.</param>
        /// <param name="allowToolWindowImages">Whether to allow tool window images.</param>
        internal void DrawAutoHideTabContent(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle contentBounds, AutoHideTab autoHideTab, bool allowToolWindowImages) {
            // Gathers the tab's text, fore color, font and optional image and hands them to the
            // shared tab content painter, centered, with no trimming. The font from
            // ResolveAutoHideTabFont is disposed in the finally block, even if drawing throws.
            AutoHideTabStripPanel panel = autoHideTab.AutoHideTabGroup.AutoHideTabStripPanel;
            SizeF dpiScale = panel.DpiScaleFactor;
            // When images are not allowed, only the main image is withheld; the tool window's
            // context image is still passed.
            Image image = (allowToolWindowImages ? autoHideTab.ToolWindow.GetImage() : null);
            Font runtimeFont = this.ResolveAutoHideTabFont(autoHideTab);
            try {
                VisualStudioTabStripRendererBase.DrawTabContentCore(
                    e, 
                    contentBounds, 
                    panel, 
                    dpiScale, 
                    autoHideTab.IsRightToLeft, 
                    this.ResolveAutoHideTabText(autoHideTab), 
                    runtimeFont, 
                    this.ResolveAutoHideTabForeColor(autoHideTab), 
                    StringTrimming.None, 
                    image, 
                    autoHideTab.ToolWindow.ContextImage, 
                    true, 
                    this.AutoHideTabImageMargin, 
                    this.AutoHideTabTextMargin, 
                    StringAlignment.Center);
                return;
            }
            finally {
                runtimeFont?.Dispose();
            }
        }
        
        /// <summary>Draws the background border of the title bar of the specified <see cref="DockContainer"/> to the specified<see cref="Graphics"/> context.</summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        /// <param name="bounds">A <see cref="Rectangle"/> that represents the bounds to draw within.</param>
        /// <param name="dockContainer">The current <see cref="DockContainer"/>.</param>
        internal virtual void DrawDockContainerTitleBarBackgroundBorderCore(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, DockContainer dockContainer) {
            // The border follows keyboard focus through ResolveDockContainerTitleBarBorder. A null
            // border is skipped without error.
            Border border = this.ResolveDockContainerTitleBarBorder(dockContainer);
            if ((border == null)) {
                return;
            }
            border.Draw(e.Graphics, bounds);
        }
        
        /// <summary>Draws the foreground text of the title bar of the specified <see cref="DockContainer"/> to the specified<see cref="Graphics"/> context.</summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        /// <param name="bounds">A <see cref="Rectangle"/> that represents the bounds to draw within.</param>
        /// <param name="dockContainer">The current <see cref="DockContainer"/>.</param>
        /// <returns>The area the text was drawn at.</returns>
        internal virtual Rectangle DrawDockContainerTitleBarForegroundTextCore(PaintEventArgs e, Rectangle bounds, DockContainer dockContainer) {
            // Draws the selected tool window's title and returns where it went, or Rectangle.Empty
            // when nothing was drawn. The text is laid out inside the bounds minus the scaled text
            // margin on the left and right. It is vertically centered and cut with an ellipsis.
            // The returned rectangle keeps that layout's position but is narrowed to the measured
            // text width.
            var dpiScale = dockContainer.DpiScaleFactor;

            // Do not show text when the control is too narrow
            if (bounds.Width <= DpiHelper.ScaleInt32(2 * AutoHideTabTextMargin, dpiScale))
                return Rectangle.Empty;

            // Null or empty text returns early. ResolveDockContainerTitleBarText already turns
            // whitespace-only titles into null, so those end here as well.
            var text = ResolveDockContainerTitleBarText(dockContainer);
            if (string.IsNullOrEmpty(text))
                return Rectangle.Empty;

            // Only RightToLeft.Yes selects far alignment; No and Inherit both keep the text at the
            // near edge.
            var hAlignment = dockContainer.RightToLeft == RightToLeft.Yes ? StringAlignment.Far : StringAlignment.Near;
            using (var stringFormat = DrawingHelper.GetStringFormat(hAlignment, StringAlignment.Center, StringTrimming.EllipsisCharacter))
            {
                using (var font = ResolveDockContainerTitleBarFont(dockContainer))
                {
                    var foreColor = ResolveDockContainerTitleBarForeColor(dockContainer);

                    var textMargin = DpiHelper.ScaleInt32(DockContainerTitleBarTextMargin, dpiScale);
                    // Example with a scale that leaves values unchanged: bounds 100 wide become 92
                    // wide, starting 4 pixels in, before the string is drawn.
                    var boundsToDrawIn = bounds.DeflateSides(Sides.Left | Sides.Right, textMargin);
                    DrawingHelper.DrawString(e.Graphics, text, font, foreColor, boundsToDrawIn, stringFormat);

                    // Trim the width to the measured text width
                    var textSize = DrawingHelper.MeasureString(e.Graphics, text, font, stringFormat);
                    // If the text measures 50 wide, the result is 50 wide at the deflated origin.
                    // Text that needed an ellipsis keeps the full 92, since Math.Min never widens
                    // the rectangle.
                    boundsToDrawIn.Width = System.Math.Min(boundsToDrawIn.Width, textSize.Width);
                    return boundsToDrawIn;
                }
            }
        }
        
        /// <summary>Handles a property change of a fill or border.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        private void OnFillOrBorderPropertyChanged(object sender, EventArgs e) {
            // Forwards any change inside a subscribed fill or border as this renderer's own
            // property change, reusing the incoming EventArgs. The sender is not examined, so
            // every subscribed object is handled alike.
            base.OnPropertyChanged(e);
        }
        
        /// <summary>Resolves the <see cref="BackgroundFill"/> used to draw the background of the specified auto hide tab.</summary>
        /// <returns>The resolved <see cref="BackgroundFill"/>.</returns>
        internal virtual BackgroundFill ResolveAutoHideTabBackgroundFill(AutoHideTab autoHideTab) {
            // Selected and unselected tabs have separate fills, border colors and fore colors. The
            // three Resolve… methods for tabs share this IsSelected test, so an override changing
            // one state rule should change all three to keep a tab consistent.
            if (autoHideTab.IsSelected) {
                return this.AutoHideTabSelectedBackgroundFill;
            }
            return this.AutoHideTabUnselectedBackgroundFill;
        }
        
        /// <summary>Resolves the border color to draw for a the specified auto hide tab.</summary>
        /// <returns>A <see cref="Color"/> used to draw the border.</returns>
        internal virtual Color ResolveAutoHideTabBorderColor(AutoHideTab autoHideTab) {
            if (autoHideTab.IsSelected) {
                return this.AutoHideTabSelectedBorderColor;
            }
            return this.AutoHideTabUnselectedBorderColor;
        }
        
        /// <summary>Resolves the fore color to draw for a the specified auto hide tab.</summary>
        /// <returns>A <see cref="Color"/> used to draw the fore color.</returns>
        internal virtual Color ResolveAutoHideTabForeColor(AutoHideTab autoHideTab) {
            if (autoHideTab.IsSelected) {
                return this.AutoHideTabSelectedForeColor;
            }
            return this.AutoHideTabUnselectedForeColor;
        }
        
        /// <summary>Resolves the <see cref="Border"/> used to draw the border of the title bar of the specified <see cref="DockContainer"/>.</summary>
        /// <returns>The resolved <see cref="Border"/>.</returns>
        internal virtual Border ResolveDockContainerTitleBarBorder(DockContainer dockContainer) {
            // Active versus inactive is decided by ContainsFocus, which is true when the container
            // or any child control has input focus. The background fill resolver below uses the
            // same test.
            if (!(dockContainer.ContainsFocus)) {
                return this.DockContainerTitleBarInactiveBorder;
            }
            return this.DockContainerTitleBarActiveBorder;
        }
        
        /// <summary>Resolves the <see cref="BackgroundFill"/> used to draw the background of the title bar of the specified <see cref="DockContainer"/>.</summary>
        /// <returns>The resolved <see cref="BackgroundFill"/>.</returns>
        internal virtual BackgroundFill ResolveDockContainerTitleBarBackgroundFill(DockContainer dockContainer) {
            if (!(dockContainer.ContainsFocus)) {
                return this.DockContainerTitleBarInactiveBackgroundFill;
            }
            return this.DockContainerTitleBarActiveBackgroundFill;
        }
        
        /// <summary>Resolves the <see cref="BackgroundFill"/> used to draw the background of the specified title bar button.</summary>
        /// <param name="button">The <see cref="DockContainerTitleBarButton"/> to resolve the <see cref="BackgroundFill"/> for.</param>
        /// <param name="state">The <see cref="UIElementDrawState"/> to resolve the <see cref="BackgroundFill"/> for.</param>
        /// <param name="isActive">A value indicating whether the dock container is active.</param>
        /// <returns>A <see cref="BackgroundFill"/>.</returns>
        internal virtual BackgroundFill ResolveDockContainerTitleBarButtonBackgroundFill(DockContainerTitleBarButton button, UIElementDrawState state, bool isActive) {
            // Hot tracking is checked first and pressed only within it. A Pressed flag without
            // HotTracking therefore resolves to the normal fill.
            if (state.HasFlag(UIElementDrawState.HotTracking)) {
                if (state.HasFlag(UIElementDrawState.Pressed)) {
                    return this.DockContainerTitleBarButtonHotPressedBackgroundFill;
                }
                return this.DockContainerTitleBarButtonHotBackgroundFill;
            }
            return this.DockContainerTitleBarButtonNormalBackgroundFill;
        }
        
        /// <summary>Resolves the <see cref="Border"/> used to draw the border of the specified title bar button.</summary>
        /// <param name="button">The <see cref="DockContainerTitleBarButton"/> to resolve the <see cref="Border"/> for.</param>
        /// <param name="state">The <see cref="UIElementDrawState"/> to resolve the <see cref="Border"/> for.</param>
        /// <param name="isActive">A value indicating whether the dock container is active.</param>
        /// <returns>A <see cref="Border"/>.</returns>
        internal virtual Border ResolveDockContainerTitleBarButtonBorder(DockContainerTitleBarButton button, UIElementDrawState state, bool isActive) {
            // Same state ladder as the fill: hot and pressed, then hot, then normal.
            if (state.HasFlag(UIElementDrawState.HotTracking)) {
                if (state.HasFlag(UIElementDrawState.Pressed)) {
                    return this.DockContainerTitleBarButtonHotPressedBorder;
                }
                return this.DockContainerTitleBarButtonHotBorder;
            }
            return this.DockContainerTitleBarButtonNormalBorder;
        }
        
        /// <summary>Resolves the <see cref="Glyph"/> used to draw the specified title bar button.</summary>
        /// <param name="button">The <see cref="DockContainerTitleBarButton"/> to resolve the <see cref="Glyph"/> for.</param>
        /// <returns>A <see cref="Glyph"/>.</returns>
        internal virtual Glyph ResolveDockContainerTitleBarButtonGlyph(DockContainerTitleBarButton button, UIElementDrawState state, bool isActive) {
            // Picks the glyph by comparing the button's command with the DockManager command
            // objects. A button bound to any other command yields null, and
            // DrawDockContainerTitleBarButton then draws no glyph.
            if ((button.CommandLink.Command == DockManager.CloseCommand)) {
                return Glyphs.Close;
            }
            if ((button.CommandLink.Command == DockManager.AutoHideCommand)) {
                // The auto-hide button shows PinOut while the selected tool window is already
                // auto-hidden, and PinIn otherwise, including when no tool window is selected.
                if (((button.DockContainer.SelectedToolWindow != null) 
                            && (button.DockContainer.SelectedToolWindow.State == ToolWindowState.AutoHide))) {
                    return Glyphs.PinOut;
                }
                return Glyphs.PinIn;
            }
            if ((button.CommandLink.Command == DockManager.OptionsCommand)) {
                return Glyphs.Options;
            }
            return null;
        }
        
        /// <summary>Resolves the glyph <see cref="Color"/> used to draw the specified title bar button.</summary>
        /// <param name="button">The <see cref="DockContainerTitleBarButton"/> to resolve the <see cref="Glyph"/> for.</param>
        /// <param name="state">The <see cref="UIElementDrawState"/> to resolve the <see cref="Glyph"/> for.</param>
        /// <param name="isActive">A value indicating whether the dock container is active.</param>
        /// <returns>A <see cref="Color"/>.</returns>
        internal virtual Color ResolveDockContainerTitleBarButtonGlyphColor(DockContainerTitleBarButton button, UIElementDrawState state, bool isActive) {
            // Chooses one of six glyph colors by state (normal, hot, hot and pressed) and by
            // isActive, then replaces an empty result with the title bar fore color. For example,
            // an inactive container whose inactive normal glyph color is unset draws normal-state
            // glyphs in the inactive title text color.
            Color glyphColor;
            if (state.HasFlag(UIElementDrawState.HotTracking)) {
                if (state.HasFlag(UIElementDrawState.Pressed)) {
                    glyphColor = (isActive ? this.DockContainerTitleBarActiveButtonHotPressedGlyphColor : this.DockContainerTitleBarInactiveButtonHotPressedGlyphColor);
                }
                else {
                    glyphColor = (isActive ? this.DockContainerTitleBarActiveButtonHotGlyphColor : this.DockContainerTitleBarInactiveButtonHotGlyphColor);
                }
            }
            else {
                glyphColor = (isActive ? this.DockContainerTitleBarActiveButtonNormalGlyphColor : this.DockContainerTitleBarInactiveButtonNormalGlyphColor);
            }
            if (glyphColor.IsEmpty) {
                glyphColor = this.ResolveDockContainerTitleBarForeColor(button.DockContainer, isActive);
            }
            return glyphColor;
        }
        
        /// <summary>Resolves the title bar <see cref="Font"/> to draw for a the specified <see cref="DockContainer"/>.</summary>
        /// <returns>A <see cref="Font"/> used to draw the title bar content.</returns>
        internal virtual Font ResolveDockContainerTitleBarFont(DockContainer dockContainer) {
            // Scales the configured title bar font by the container's DPI factor. The drawing and
            // measuring callers in this class wrap the result in using blocks.
            SizeF dpiScale = dockContainer.DpiScaleFactor;
            return DpiHelper.AutoScaleFont(this.DockContainerTitleBarFont, dpiScale);
        }
        
        /// <summary>Resolves the title bar foreground <see cref="Color"/> to use for a the specified<see cref="DockContainer"/>.</summary>
        /// <returns>A <see cref="Color"/> used to draw the title bar foreground.</returns>
        internal virtual Color ResolveDockContainerTitleBarForeColor(DockContainer dockContainer) {
            // Convenience overload that derives isActive from ContainsFocus and delegates to the
            // two-argument overload.
            bool isActive = dockContainer.ContainsFocus;
            return this.ResolveDockContainerTitleBarForeColor(dockContainer, isActive);
        }
        
        /// <summary>Resolves the title bar foreground <see cref="Color"/> to use for a the specified<see cref="DockContainer"/>.</summary>
        /// <returns>A <see cref="Color"/> used to draw the title bar foreground.</returns>
        internal virtual Color ResolveDockContainerTitleBarForeColor(DockContainer dockContainer, bool isActive) {
            if (!(dockContainer.ContainsFocus)) {
                return this.DockContainerTitleBarInactiveForeColor;
            }
            return this.DockContainerTitleBarActiveForeColor;
        }
        
        /// <summary>Resolves the title bar text to display for a the specified <see cref="DockContainer"/>.</summary>
        /// <returns>A string used to draw the title bar text.</returns>
        internal virtual string ResolveDockContainerTitleBarText(DockContainer dockContainer) {
            // Tolerates a null container and a null selected tool window. A null TitleBarText
            // falls back to Text, but an empty or blank TitleBarText does not: the whitespace test
            // then returns null, and callers treat null as no title.
            ToolWindow window = dockContainer?.SelectedToolWindow;
            var text = window?.TitleBarText ?? window?.Text;
            if (!string.IsNullOrWhiteSpace(text))
                return text;
            return null;
        }
        
        [Category("Appearance")]
        [Description("The base border color to use for an auto-hide splitter")]
        public Color AutoHideSplitterBorderBaseColor {
            get {
                return this.autoHideSplitterBorderBaseColor;
            }
            set {
                // Color equality in System.Drawing also compares names, so assigning a named color
                // whose ARGB matches the stored unnamed color still counts as a change and raises
                // PropertyChanged.
                if ((this.autoHideSplitterBorderBaseColor == value)) {
                    return;
                }
                this.autoHideSplitterBorderBaseColor = value;
                // The setters raise the base PropertyChanged with EventArgs.Empty only on an
                // actual change, so assigning the same value again sends no notification.
                base.OnPropertyChanged(EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Reset… methods assign through the public setter, so change notification and, for fills
        /// and borders, subscription handling both run. This is the standard Reset/ShouldSerialize
        /// pattern that the property grid and ResetAll rely on.
        /// </summary>
        public virtual void ResetAutoHideSplitterBorderBaseColor() {
            this.AutoHideSplitterBorderBaseColor = this.DefaultAutoHideSplitterBorderBaseColor;
        }
        
        /// <summary>
        /// Compares against the scheme's current Control color. After a scheme or system color
        /// change, a value that matched the old default may start to serialize.
        /// </summary>
        public virtual bool ShouldSerializeAutoHideSplitterBorderBaseColor() {
            return (this.AutoHideSplitterBorderBaseColor != this.DefaultAutoHideSplitterBorderBaseColor);
        }
        
        [Description("The BackgroundFill for a selected AutoHideTab.")]
        [Category("Appearance")]
        public BackgroundFill AutoHideTabSelectedBackgroundFill {
            get {
                return this.autoHideTabSelectedBackgroundFill;
            }
            set {
                if ((this.autoHideTabSelectedBackgroundFill != value)) {
                    if ((this.autoHideTabSelectedBackgroundFill != null)) {
                        // The old object is detached before the field is overwritten. Detaching
                        // afterwards would lose the reference and leave a handler on the old fill.
                        this.autoHideTabSelectedBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    }
                    this.autoHideTabSelectedBackgroundFill = value;
                    // Null is accepted for this fill: the subscription is skipped, and
                    // ResolveAutoHideTabBackgroundFill's caller checks for null before drawing.
                    if ((this.autoHideTabSelectedBackgroundFill != null)) {
                        this.autoHideTabSelectedBackgroundFill.PropertyChanged += this.OnFillOrBorderPropertyChanged;
                    }
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        public virtual void ResetAutoHideTabSelectedBackgroundFill() {
            this.AutoHideTabSelectedBackgroundFill = this.CreateDefaultAutoHideTabSelectedBackgroundFill();
        }
        
        public virtual bool ShouldSerializeAutoHideTabSelectedBackgroundFill() {
            // Passes the current fill and the default factory to the base ShouldSerializeProperty
            // helper.
            return this.ShouldSerializeProperty<BackgroundFill>(this.AutoHideTabSelectedBackgroundFill, CreateDefaultAutoHideTabSelectedBackgroundFill);
        }
        
        [Category("Appearance")]
        [Description("The border color of a selected AutoHideTab.")]
        public Color AutoHideTabSelectedBorderColor {
            get {
                return this.autoHideTabSelectedBorderColor;
            }
            set {
                if ((this.autoHideTabSelectedBorderColor == value)) {
                    return;
                }
                this.autoHideTabSelectedBorderColor = value;
                base.OnPropertyChanged(EventArgs.Empty);
            }
        }
        
        public virtual void ResetAutoHideTabSelectedBorderColor() {
            this.AutoHideTabSelectedBorderColor = this.DefaultAutoHideTabSelectedBorderColor;
        }
        
        public virtual bool ShouldSerializeAutoHideTabSelectedBorderColor() {
            // The selected and unselected border defaults are both ControlDark, so the two states
            // look alike at the edge by default.
            return (this.AutoHideTabSelectedBorderColor != this.DefaultAutoHideTabSelectedBorderColor);
        }
        
        [Description("The foreground color of a selected AutoHideTab.")]
        [Category("Appearance")]
        public Color AutoHideTabSelectedForeColor {
            get {
                return this.autoHideTabSelectedForeColor;
            }
            set {
                if ((this.autoHideTabSelectedForeColor != value)) {
                    this.autoHideTabSelectedForeColor = value;
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        public virtual void ResetAutoHideTabSelectedForeColor() {
            this.AutoHideTabSelectedForeColor = this.DefaultAutoHideTabSelectedForeColor;
        }
        
        public virtual bool ShouldSerializeAutoHideTabSelectedForeColor() {
            // Both tab fore color defaults come from the same derived color, so customizing the
            // selected color alone makes only this property serialize.
            return (this.AutoHideTabSelectedForeColor != this.DefaultAutoHideTabSelectedForeColor);
        }
        
        [Description("The BackgroundFill for an AutoHideTabStripPanel.")]
        [Category("Appearance")]
        public BackgroundFill AutoHideTabStripPanelBackgroundFill {
            get {
                return this.autoHideTabStripPanelBackgroundFill;
            }
            set {
                // Null is rejected with ArgumentNullException. DrawAutoHideTabStripPanelBackground
                // calls Draw on the field without checking it, so the following null test on the
                // new value always sees an object.
                if ((value == null)) {
                    throw new System.ArgumentNullException();
                }
                if ((this.autoHideTabStripPanelBackgroundFill != value)) {
                    if ((this.autoHideTabStripPanelBackgroundFill != null)) {
                        this.autoHideTabStripPanelBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    }
                    this.autoHideTabStripPanelBackgroundFill = value;
                    if ((this.autoHideTabStripPanelBackgroundFill != null)) {
                        this.autoHideTabStripPanelBackgroundFill.PropertyChanged += this.OnFillOrBorderPropertyChanged;
                    }
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }
        
        public virtual void ResetAutoHideTabStripPanelBackgroundFill() {
            // Builds a fresh default fill from the current scheme; the setter then detaches the
            // old fill and attaches this one.
            this.AutoHideTabStripPanelBackgroundFill = this.CreateDefaultAutoHideTabStripPanelBackgroundFill();
        }
        
        public virtual bool ShouldSerializeAutoHideTabStripPanelBackgroundFill() {
            return this.ShouldSerializeProperty<BackgroundFill>(this.AutoHideTabStripPanelBackgroundFill, CreateDefaultAutoHideTabStripPanelBackgroundFill);
        }
        
        [Description("The BackgroundFill for a unselected AutoHideTab.")]
        [Category("Appearance")]
        public BackgroundFill AutoHideTabUnselectedBackgroundFill {
            get {
                return this.autoHideTabUnselectedBackgroundFill;
            }
            set {
                if ((this.autoHideTabUnselectedBackgroundFill != value)) {
                    if ((this.autoHideTabUnselectedBackgroundFill != null)) {
                        this.autoHideTabUnselectedBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    }
                    this.autoHideTabUnselectedBackgroundFill = value;
                    if ((this.autoHideTabUnselectedBackgroundFill != null)) {
                        this.autoHideTabUnselectedBackgroundFill.PropertyChanged += this.OnFillOrBorderPropertyChanged;
                    }
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        public virtual void ResetAutoHideTabUnselectedBackgroundFill() {
            this.AutoHideTabUnselectedBackgroundFill = this.CreateDefaultAutoHideTabUnselectedBackgroundFill();
        }
        
        public virtual bool ShouldSerializeAutoHideTabUnselectedBackgroundFill() {
            return this.ShouldSerializeProperty<BackgroundFill>(this.AutoHideTabUnselectedBackgroundFill, CreateDefaultAutoHideTabUnselectedBackgroundFill);
        }
        
        [Category("Appearance")]
        [Description("The border color of a unselected AutoHideTab.")]
        public Color AutoHideTabUnselectedBorderColor {
            get {
                return this.autoHideTabUnselectedBorderColor;
            }
            set {
                // The unselected border color is used by DrawAutoHideTab both to draw the border
                // and, when empty, to skip the one-pixel inset of the content area.
                if ((this.autoHideTabUnselectedBorderColor != value)) {
                    this.autoHideTabUnselectedBorderColor = value;
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        public virtual void ResetAutoHideTabUnselectedBorderColor() {
            this.AutoHideTabUnselectedBorderColor = this.DefaultAutoHideTabUnselectedBorderColor;
        }
        
        public virtual bool ShouldSerializeAutoHideTabUnselectedBorderColor() {
            return (this.AutoHideTabUnselectedBorderColor != this.DefaultAutoHideTabUnselectedBorderColor);
        }
        
        [Category("Appearance")]
        [Description("The foreground color of a unselected AutoHideTab.")]
        public Color AutoHideTabUnselectedForeColor {
            get {
                return this.autoHideTabUnselectedForeColor;
            }
            set {
                if ((this.autoHideTabUnselectedForeColor != value)) {
                    this.autoHideTabUnselectedForeColor = value;
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        public virtual void ResetAutoHideTabUnselectedForeColor() {
            this.AutoHideTabUnselectedForeColor = this.DefaultAutoHideTabUnselectedForeColor;
        }
        
        public virtual bool ShouldSerializeAutoHideTabUnselectedForeColor() {
            return (this.AutoHideTabUnselectedForeColor != this.DefaultAutoHideTabUnselectedForeColor);
        }
        
        [Category("Appearance")]
        [Description("The BackgroundFill for a DockContainer.")]
        public BackgroundFill DockContainerBackgroundFill {
            get {
                return this.dockContainerBackgroundFill;
            }
            set {
                // Null is rejected here, although DrawDockContainerBackground also checks the fill
                // for null before drawing.
                if ((value == null)) {
                    throw new System.ArgumentNullException();
                }
                if ((this.dockContainerBackgroundFill != value)) {
                    if ((this.dockContainerBackgroundFill != null)) {
                        this.dockContainerBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    }
                    this.dockContainerBackgroundFill = value;
                    if ((this.dockContainerBackgroundFill != null)) {
                        this.dockContainerBackgroundFill.PropertyChanged += this.OnFillOrBorderPropertyChanged;
                    }
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        public virtual void ResetDockContainerBackgroundFill() {
            this.DockContainerBackgroundFill = this.CreateDefaultDockContainerBackgroundFill();
        }
        
        public virtual bool ShouldSerializeDockContainerBackgroundFill() {
            return this.ShouldSerializeProperty<BackgroundFill>(this.DockContainerBackgroundFill, CreateDefaultDockContainerBackgroundFill);
        }
        
        [Category("Appearance")]
        [Description("The BackgroundFill for an active DockContainer title bar.")]
        public BackgroundFill DockContainerTitleBarActiveBackgroundFill {
            get {
                return this.dockContainerTitleBarActiveBackgroundFill;
            }
            set {
                if ((this.dockContainerTitleBarActiveBackgroundFill != value)) {
                    if ((this.dockContainerTitleBarActiveBackgroundFill != null)) {
                        this.dockContainerTitleBarActiveBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    }
                    this.dockContainerTitleBarActiveBackgroundFill = value;
                    if ((this.dockContainerTitleBarActiveBackgroundFill != null)) {
                        this.dockContainerTitleBarActiveBackgroundFill.PropertyChanged += this.OnFillOrBorderPropertyChanged;
                    }
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }
        
        public virtual void ResetDockContainerTitleBarActiveBackgroundFill() {
            // May assign null when both candidate colors are empty. The setter accepts null, and
            // the title bar background drawing then skips the fill.
            this.DockContainerTitleBarActiveBackgroundFill = this.CreateDefaultDockContainerTitleBarActiveBackgroundFill();
        }
        
        public virtual bool ShouldSerializeDockContainerTitleBarActiveBackgroundFill() {
            return this.ShouldSerializeProperty<BackgroundFill>(this.DockContainerTitleBarActiveBackgroundFill, CreateDefaultDockContainerTitleBarActiveBackgroundFill);
        }
        
        [Category("Appearance")]
        [Description("The border for an active DockContainer title bar.")]
        public Border DockContainerTitleBarActiveBorder {
            get {
                return this.dockContainerTitleBarActiveBorder;
            }
            set {
                // Rejects null, so ResetDockContainerTitleBarActiveBorder depends on
                // CreateNoBorder returning an object rather than null.
                if ((value == null)) {
                    throw new System.ArgumentNullException();
                }
                if ((this.dockContainerTitleBarActiveBorder != value)) {
                    if ((this.dockContainerTitleBarActiveBorder != null)) {
                        this.dockContainerTitleBarActiveBorder.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    }
                    this.dockContainerTitleBarActiveBorder = value;
                    if ((this.dockContainerTitleBarActiveBorder != null)) {
                        this.dockContainerTitleBarActiveBorder.PropertyChanged += this.OnFillOrBorderPropertyChanged;
                    }
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        public virtual void ResetDockContainerTitleBarActiveBorder() {
            this.DockContainerTitleBarActiveBorder = this.CreateDefaultDockContainerTitleBarActiveBorder();
        }
        
        public virtual bool ShouldSerializeDockContainerTitleBarActiveBorder() {
            return this.ShouldSerializeProperty<Border>(this.DockContainerTitleBarActiveBorder, CreateDefaultDockContainerTitleBarActiveBorder);
        }
        
        [Category("Appearance")]
        [Description("The foreground color of an active DockContainer title bar.")]
        public Color DockContainerTitleBarActiveForeColor {
            // The active glyph defaults read the default active title color, not this property. A
            // custom value here leaves the glyph colors at their scheme-derived values unless they
            // are set too.
            get {
                return this.dockContainerTitleBarActiveForeColor;
            }
            set {
                if ((this.dockContainerTitleBarActiveForeColor != value)) {
                    this.dockContainerTitleBarActiveForeColor = value;
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }
        
        public virtual void ResetDockContainerTitleBarActiveForeColor() {
            this.DockContainerTitleBarActiveForeColor = this.DefaultDockContainerTitleBarActiveForeColor;
        }
        
        public virtual bool ShouldSerializeDockContainerTitleBarActiveForeColor() {
            return (this.DockContainerTitleBarActiveForeColor != this.DefaultDockContainerTitleBarActiveForeColor);
        }
        
        [Description("The glyph color of an active DockContainer title bar button in a hot state.")]
        [Category("Appearance")]
        public Color DockContainerTitleBarActiveButtonHotGlyphColor {
            get {
                return this.dockContainerTitleBarActiveButtonHotGlyphColor;
            }
            set {
                // Empty glyph colors are allowed; at draw time an empty value falls back to the
                // title bar fore color.
                if ((this.dockContainerTitleBarActiveButtonHotGlyphColor != value)) {
                    this.dockContainerTitleBarActiveButtonHotGlyphColor = value;
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }
        
        public virtual void ResetDockContainerTitleBarActiveButtonHotGlyphColor() {
            this.DockContainerTitleBarActiveButtonHotGlyphColor = this.DefaultDockContainerTitleBarActiveButtonHotGlyphColor;
        }
        
        public virtual bool ShouldSerializeDockContainerTitleBarActiveButtonHotGlyphColor() {
            // The default follows the default active title text color, so changing
            // DockContainerTitleBarActiveForeColor does not change what counts as default here.
            return (this.DockContainerTitleBarActiveButtonHotGlyphColor != this.DefaultDockContainerTitleBarActiveButtonHotGlyphColor);
        }
        
        [Description("The glyph color of an active DockContainer title bar button in a hot/pressed state.")]
        [Category("Appearance")]
        public Color DockContainerTitleBarActiveButtonHotPressedGlyphColor {
            get {
                return this.dockContainerTitleBarActiveButtonHotPressedGlyphColor;
            }
            set {
                if ((this.dockContainerTitleBarActiveButtonHotPressedGlyphColor != value)) {
                    this.dockContainerTitleBarActiveButtonHotPressedGlyphColor = value;
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        public virtual void ResetDockContainerTitleBarActiveButtonHotPressedGlyphColor() {
            this.DockContainerTitleBarActiveButtonHotPressedGlyphColor = this.DefaultDockContainerTitleBarActiveButtonHotPressedGlyphColor;
        }
        
        public virtual bool ShouldSerializeDockContainerTitleBarActiveButtonHotPressedGlyphColor() {
            return (this.DockContainerTitleBarActiveButtonHotPressedGlyphColor != this.DefaultDockContainerTitleBarActiveButtonHotPressedGlyphColor);
        }
        
        [Category("Appearance")]
        [Description("The glyph color of an active DockContainer title bar button in a normal state.")]
        public Color DockContainerTitleBarActiveButtonNormalGlyphColor {
            get {
                return this.dockContainerTitleBarActiveButtonNormalGlyphColor;
            }
            set {
                if ((this.dockContainerTitleBarActiveButtonNormalGlyphColor != value)) {
                    this.dockContainerTitleBarActiveButtonNormalGlyphColor = value;
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }
        
        public virtual void ResetDockContainerTitleBarActiveButtonNormalGlyphColor() {
            this.DockContainerTitleBarActiveButtonNormalGlyphColor = this.DefaultDockContainerTitleBarActiveButtonNormalGlyphColor;
        }
        
        public virtual bool ShouldSerializeDockContainerTitleBarActiveButtonNormalGlyphColor() {
            return (this.DockContainerTitleBarActiveButtonNormalGlyphColor != this.DefaultDockContainerTitleBarActiveButtonNormalGlyphColor);
        }
        
        [Category("Appearance")]
        [Description("The BackgroundFill for a DockContainerTitleBarButton in a hot state.")]
        public BackgroundFill DockContainerTitleBarButtonHotBackgroundFill {
            get {
                return this.dockContainerTitleBarButtonHotBackgroundFill;
            }
            set {
                if ((this.dockContainerTitleBarButtonHotBackgroundFill != value)) {
                    if ((this.dockContainerTitleBarButtonHotBackgroundFill != null)) {
                        this.dockContainerTitleBarButtonHotBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    }
                    this.dockContainerTitleBarButtonHotBackgroundFill = value;
                    if ((this.dockContainerTitleBarButtonHotBackgroundFill != null)) {
                        this.dockContainerTitleBarButtonHotBackgroundFill.PropertyChanged += this.OnFillOrBorderPropertyChanged;
                    }
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }
        
        public virtual void ResetDockContainerTitleBarButtonHotBackgroundFill() {
            // Assigns null by default. The setter detaches any previous hot fill and leaves
            // nothing subscribed.
            this.DockContainerTitleBarButtonHotBackgroundFill = this.CreateDefaultDockContainerTitleBarButtonHotBackgroundFill();
        }
        
        public virtual bool ShouldSerializeDockContainerTitleBarButtonHotBackgroundFill() {
            return this.ShouldSerializeProperty<BackgroundFill>(this.DockContainerTitleBarButtonHotBackgroundFill, CreateDefaultDockContainerTitleBarButtonHotBackgroundFill);
        }
        
        [Category("Appearance")]
        [Description("The border for a DockContainerTitleBarButton in a hot state.")]
        public Border DockContainerTitleBarButtonHotBorder {
            get {
                return this.dockContainerTitleBarButtonHotBorder;
            }
            set {
                if ((this.dockContainerTitleBarButtonHotBorder != value)) {
                    if ((this.dockContainerTitleBarButtonHotBorder != null)) {
                        this.dockContainerTitleBarButtonHotBorder.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    }
                    this.dockContainerTitleBarButtonHotBorder = value;
                    if ((this.dockContainerTitleBarButtonHotBorder != null)) {
                        this.dockContainerTitleBarButtonHotBorder.PropertyChanged += this.OnFillOrBorderPropertyChanged;
                    }
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        public virtual void ResetDockContainerTitleBarButtonHotBorder() {
            // May produce a no-border object when the scheme has no hot border color; unlike the
            // active border, this setter would also accept null.
            this.DockContainerTitleBarButtonHotBorder = this.CreateDefaultDockContainerTitleBarButtonHotBorder();
        }
        
        public virtual bool ShouldSerializeDockContainerTitleBarButtonHotBorder() {
            return this.ShouldSerializeProperty<Border>(this.DockContainerTitleBarButtonHotBorder, CreateDefaultDockContainerTitleBarButtonHotBorder);
        }
        
        [Category("Appearance")]
        [Description("The BackgroundFill for a DockContainerTitleBarButton in a hot/pressed state.")]
        public BackgroundFill DockContainerTitleBarButtonHotPressedBackgroundFill {
            get {
                return this.dockContainerTitleBarButtonHotPressedBackgroundFill;
            }
            set {
                if ((this.dockContainerTitleBarButtonHotPressedBackgroundFill != value)) {
                    if ((this.dockContainerTitleBarButtonHotPressedBackgroundFill != null)) {
                        this.dockContainerTitleBarButtonHotPressedBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    }
                    this.dockContainerTitleBarButtonHotPressedBackgroundFill = value;
                    if ((this.dockContainerTitleBarButtonHotPressedBackgroundFill != null)) {
                        this.dockContainerTitleBarButtonHotPressedBackgroundFill.PropertyChanged += this.OnFillOrBorderPropertyChanged;
                    }
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        public virtual void ResetDockContainerTitleBarButtonHotPressedBackgroundFill() {
            // Assigns null when the scheme has no pressed back color; the pressed state then
            // paints no fill of its own.
            this.DockContainerTitleBarButtonHotPressedBackgroundFill = this.CreateDefaultDockContainerTitleBarButtonHotPressedBackgroundFill();
        }
        
        public virtual bool ShouldSerializeDockContainerTitleBarButtonHotPressedBackgroundFill() {
            return this.ShouldSerializeProperty<BackgroundFill>(this.DockContainerTitleBarButtonHotPressedBackgroundFill, CreateDefaultDockContainerTitleBarButtonHotPressedBackgroundFill);
        }
        
        [Description("The border for a DockContainerTitleBarButton in a hot/pressed state.")]
        [Category("Appearance")]
        public Border DockContainerTitleBarButtonHotPressedBorder {
            get {
                return this.dockContainerTitleBarButtonHotPressedBorder;
            }
            set {
                if ((this.dockContainerTitleBarButtonHotPressedBorder != value)) {
                    if ((this.dockContainerTitleBarButtonHotPressedBorder != null)) {
                        this.dockContainerTitleBarButtonHotPressedBorder.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    }
                    this.dockContainerTitleBarButtonHotPressedBorder = value;
                    if ((this.dockContainerTitleBarButtonHotPressedBorder != null)) {
                        this.dockContainerTitleBarButtonHotPressedBorder.PropertyChanged += this.OnFillOrBorderPropertyChanged;
                    }
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        public virtual void ResetDockContainerTitleBarButtonHotPressedBorder() {
            this.DockContainerTitleBarButtonHotPressedBorder = this.CreateDefaultDockContainerTitleBarButtonHotPressedBorder();
        }
        
        public virtual bool ShouldSerializeDockContainerTitleBarButtonHotPressedBorder() {
            return this.ShouldSerializeProperty<Border>(this.DockContainerTitleBarButtonHotPressedBorder, CreateDefaultDockContainerTitleBarButtonHotPressedBorder);
        }
        
        [Category("Appearance")]
        [Description("The offset to apply to a DockContainerTitleBarButton in a hot/pressed state.")]
        public virtual int DockContainerTitleBarButtonHotPressedOffset {
            get {
                return this.dockContainerTitleBarButtonHotPressedOffset;
            }
            set {
                // Any integer is stored, including zero (no shift) and negative values.
                // DrawDockContainerTitleBarButton applies it only when the button is both hot and
                // pressed.
                if ((this.dockContainerTitleBarButtonHotPressedOffset != value)) {
                    this.dockContainerTitleBarButtonHotPressedOffset = value;
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }
        
        public virtual void ResetDockContainerTitleBarButtonHotPressedOffset() {
            // Restores the constant default of 1.
            this.DockContainerTitleBarButtonHotPressedOffset = this.DefaultDockContainerTitleBarButtonHotPressedOffset;
        }
        
        public virtual bool ShouldSerializeDockContainerTitleBarButtonHotPressedOffset() {
            return (this.DockContainerTitleBarButtonHotPressedOffset != this.DefaultDockContainerTitleBarButtonHotPressedOffset);
        }
        
        [Description("The BackgroundFill for a DockContainerTitleBarButton in a normal state.")]
        [Category("Appearance")]
        public BackgroundFill DockContainerTitleBarButtonNormalBackgroundFill {
            get {
                return this.dockContainerTitleBarButtonNormalBackgroundFill;
            }
            set {
                if ((this.dockContainerTitleBarButtonNormalBackgroundFill != value)) {
                    if ((this.dockContainerTitleBarButtonNormalBackgroundFill != null)) {
                        this.dockContainerTitleBarButtonNormalBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    }
                    this.dockContainerTitleBarButtonNormalBackgroundFill = value;
                    if ((this.dockContainerTitleBarButtonNormalBackgroundFill != null)) {
                        this.dockContainerTitleBarButtonNormalBackgroundFill.PropertyChanged += this.OnFillOrBorderPropertyChanged;
                    }
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }
        
        public virtual void ResetDockContainerTitleBarButtonNormalBackgroundFill() {
            this.DockContainerTitleBarButtonNormalBackgroundFill = this.CreateDefaultDockContainerTitleBarButtonNormalBackgroundFill();
        }
        
        public virtual bool ShouldSerializeDockContainerTitleBarButtonNormalBackgroundFill() {
            return this.ShouldSerializeProperty<BackgroundFill>(this.DockContainerTitleBarButtonNormalBackgroundFill, CreateDefaultDockContainerTitleBarButtonNormalBackgroundFill);
        }
        
        [Category("Appearance")]
        [Description("The border for a DockContainerTitleBarButton in a normal state.")]
        public Border DockContainerTitleBarButtonNormalBorder {
            get {
                return this.dockContainerTitleBarButtonNormalBorder;
            }
            set {
                // Null is rejected, so ResetDockContainerTitleBarButtonNormalBorder relies on
                // CreateNoBorder for an unset scheme color.
                if ((value == null)) {
                    throw new System.ArgumentNullException();
                }
                if ((this.dockContainerTitleBarButtonNormalBorder != value)) {
                    if ((this.dockContainerTitleBarButtonNormalBorder != null)) {
                        this.dockContainerTitleBarButtonNormalBorder.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    }
                    this.dockContainerTitleBarButtonNormalBorder = value;
                    if ((this.dockContainerTitleBarButtonNormalBorder != null)) {
                        this.dockContainerTitleBarButtonNormalBorder.PropertyChanged += this.OnFillOrBorderPropertyChanged;
                    }
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        public virtual void ResetDockContainerTitleBarButtonNormalBorder() {
            this.DockContainerTitleBarButtonNormalBorder = this.CreateDefaultDockContainerTitleBarButtonNormalBorder();
        }
        
        public virtual bool ShouldSerializeDockContainerTitleBarButtonNormalBorder() {
            return this.ShouldSerializeProperty<Border>(this.DockContainerTitleBarButtonNormalBorder, CreateDefaultDockContainerTitleBarButtonNormalBorder);
        }
        
        [Category("Appearance")]
        [Description("The foreground color of an inactive DockContainer title bar.")]
        public Color DockContainerTitleBarInactiveForeColor {
            get {
                return this.dockContainerTitleBarInactiveForeColor;
            }
            set {
                if ((this.dockContainerTitleBarInactiveForeColor != value)) {
                    this.dockContainerTitleBarInactiveForeColor = value;
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        public virtual void ResetDockContainerTitleBarInactiveForeColor() {
            // Restores the scheme's title text color, or ControlText when the scheme leaves it
            // empty.
            this.DockContainerTitleBarInactiveForeColor = this.DefaultDockContainerTitleBarInactiveForeColor;
        }
        
        public virtual bool ShouldSerializeDockContainerTitleBarInactiveForeColor() {
            return (this.DockContainerTitleBarInactiveForeColor != this.DefaultDockContainerTitleBarInactiveForeColor);
        }
        
        [Category("Appearance")]
        [Description("The glyph color of an inactive DockContainer title bar button in a hot state.")]
        public Color DockContainerTitleBarInactiveButtonHotGlyphColor {
            get {
                return this.dockContainerTitleBarInactiveButtonHotGlyphColor;
            }
            set {
                if ((this.dockContainerTitleBarInactiveButtonHotGlyphColor != value)) {
                    this.dockContainerTitleBarInactiveButtonHotGlyphColor = value;
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }
        
        public virtual void ResetDockContainerTitleBarInactiveButtonHotGlyphColor() {
            this.DockContainerTitleBarInactiveButtonHotGlyphColor = this.DefaultDockContainerTitleBarInactiveButtonHotGlyphColor;
        }
        
        public virtual bool ShouldSerializeDockContainerTitleBarInactiveButtonHotGlyphColor() {
            return (this.DockContainerTitleBarInactiveButtonHotGlyphColor != this.DefaultDockContainerTitleBarInactiveButtonHotGlyphColor);
        }
        
        [Description("The glyph color of an inactive DockContainer title bar button in a hot/pressed state.")]
        [Category("Appearance")]
        public Color DockContainerTitleBarInactiveButtonHotPressedGlyphColor {
            get {
                return this.dockContainerTitleBarInactiveButtonHotPressedGlyphColor;
            }
            set {
                if ((this.dockContainerTitleBarInactiveButtonHotPressedGlyphColor != value)) {
                    this.dockContainerTitleBarInactiveButtonHotPressedGlyphColor = value;
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }
        
        public virtual void ResetDockContainerTitleBarInactiveButtonHotPressedGlyphColor() {
            this.DockContainerTitleBarInactiveButtonHotPressedGlyphColor = this.DefaultDockContainerTitleBarInactiveButtonHotPressedGlyphColor;
        }
        
        public virtual bool ShouldSerializeDockContainerTitleBarInactiveButtonHotPressedGlyphColor() {
            return (this.DockContainerTitleBarInactiveButtonHotPressedGlyphColor != this.DefaultDockContainerTitleBarInactiveButtonHotPressedGlyphColor);
        }
        
        [Category("Appearance")]
        [Description("The glyph color of an inactive DockContainer title bar button in a normal state.")]
        public Color DockContainerTitleBarInactiveButtonNormalGlyphColor {
            get {
                return this.dockContainerTitleBarInactiveButtonNormalGlyphColor;
            }
            set {
                // Its default can be empty. ShouldSerialize then compares against empty, and an
                // empty stored value is not serialized.
                if ((this.dockContainerTitleBarInactiveButtonNormalGlyphColor != value)) {
                    this.dockContainerTitleBarInactiveButtonNormalGlyphColor = value;
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }
        
        public virtual void ResetDockContainerTitleBarInactiveButtonNormalGlyphColor() {
            this.DockContainerTitleBarInactiveButtonNormalGlyphColor = this.DefaultDockContainerTitleBarInactiveButtonNormalGlyphColor;
        }
        
        public virtual bool ShouldSerializeDockContainerTitleBarInactiveButtonNormalGlyphColor() {
            return (this.DockContainerTitleBarInactiveButtonNormalGlyphColor != this.DefaultDockContainerTitleBarInactiveButtonNormalGlyphColor);
        }
        
        [Description("The BackgroundFill for an inactive DockContainer title bar.")]
        [Category("Appearance")]
        public BackgroundFill DockContainerTitleBarInactiveBackgroundFill {
            get {
                return this.dockContainerTitleBarInactiveBackgroundFill;
            }
            set {
                if ((this.dockContainerTitleBarInactiveBackgroundFill != value)) {
                    if ((this.dockContainerTitleBarInactiveBackgroundFill != null)) {
                        this.dockContainerTitleBarInactiveBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    }
                    this.dockContainerTitleBarInactiveBackgroundFill = value;
                    if ((this.dockContainerTitleBarInactiveBackgroundFill != null)) {
                        this.dockContainerTitleBarInactiveBackgroundFill.PropertyChanged += this.OnFillOrBorderPropertyChanged;
                    }
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }
        
        public virtual void ResetDockContainerTitleBarInactiveBackgroundFill() {
            // Assigns null when the scheme's title bar back color is empty; the setter accepts
            // null.
            this.DockContainerTitleBarInactiveBackgroundFill = this.CreateDefaultDockContainerTitleBarInactiveBackgroundFill();
        }
        
        public virtual bool ShouldSerializeDockContainerTitleBarInactiveBackgroundFill() {
            return this.ShouldSerializeProperty<BackgroundFill>(this.DockContainerTitleBarInactiveBackgroundFill, CreateDefaultDockContainerTitleBarInactiveBackgroundFill);
        }
        
        [Category("Appearance")]
        [Description("The border for an inactive DockContainer title bar.")]
        public Border DockContainerTitleBarInactiveBorder {
            get {
                return this.dockContainerTitleBarInactiveBorder;
            }
            set {
                if ((this.dockContainerTitleBarInactiveBorder != value)) {
                    if ((this.dockContainerTitleBarInactiveBorder != null)) {
                        this.dockContainerTitleBarInactiveBorder.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    }
                    this.dockContainerTitleBarInactiveBorder = value;
                    if ((this.dockContainerTitleBarInactiveBorder != null)) {
                        this.dockContainerTitleBarInactiveBorder.PropertyChanged += this.OnFillOrBorderPropertyChanged;
                    }
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }
        
        public virtual void ResetDockContainerTitleBarInactiveBorder() {
            // Always yields a non-null sunken border, so after a reset DrawDockContainerBackground
            // draws the container edge.
            this.DockContainerTitleBarInactiveBorder = this.CreateDefaultDockContainerTitleBarInactiveBorder();
        }
        
        public virtual bool ShouldSerializeDockContainerTitleBarInactiveBorder() {
            return this.ShouldSerializeProperty<Border>(this.DockContainerTitleBarInactiveBorder, CreateDefaultDockContainerTitleBarInactiveBorder);
        }
        
        [Category("Appearance")]
        [Description("The margin to display below the title bar of a DockContainer.")]
        public virtual int DockContainerTitleBarInnerMargin {
            get {
                return this.dockContainerTitleBarInnerMargin;
            }
            set {
                // Margins and padding are stored unscaled and scaled per container when used. A
                // change raises PropertyChanged, but the bar height changes only when
                // MeasureDockContainerTitleBar runs again.
                if ((this.dockContainerTitleBarInnerMargin != value)) {
                    this.dockContainerTitleBarInnerMargin = value;
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        public virtual void ResetDockContainerTitleBarInnerMargin() {
            this.DockContainerTitleBarInnerMargin = this.DefaultDockContainerTitleBarInnerMargin;
        }
        
        public virtual bool ShouldSerializeDockContainerTitleBarInnerMargin() {
            return (this.DockContainerTitleBarInnerMargin != this.DefaultDockContainerTitleBarInnerMargin);
        }
        
        [Category("Appearance")]
        [Description("The margin to display above the title bar of a DockContainer.")]
        public virtual int DockContainerTitleBarOuterMargin {
            get {
                return this.dockContainerTitleBarOuterMargin;
            }
            set {
                // The outer margin is removed from the top both of the title bar background and of
                // the container border drawn in DrawDockContainerBackground, so the two line up.
                if ((this.dockContainerTitleBarOuterMargin != value)) {
                    this.dockContainerTitleBarOuterMargin = value;
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }
        
        public virtual void ResetDockContainerTitleBarOuterMargin() {
            this.DockContainerTitleBarOuterMargin = this.DefaultDockContainerTitleBarOuterMargin;
        }
        
        public virtual bool ShouldSerializeDockContainerTitleBarOuterMargin() {
            return (this.DockContainerTitleBarOuterMargin != this.DefaultDockContainerTitleBarOuterMargin);
        }
        
        [Category("Appearance")]
        [Description("The padding to display within the title bar of a DockContainer.")]
        public virtual int DockContainerTitleBarPadding {
            get {
                return this.dockContainerTitleBarPadding;
            }
            set {
                // Added twice to the measured title bar height in MeasureDockContainerTitleBar.
                if ((this.dockContainerTitleBarPadding != value)) {
                    this.dockContainerTitleBarPadding = value;
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        public virtual void ResetDockContainerTitleBarPadding() {
            this.DockContainerTitleBarPadding = this.DefaultDockContainerTitleBarPadding;
        }
        
        public virtual bool ShouldSerializeDockContainerTitleBarPadding() {
            return (this.DockContainerTitleBarPadding != this.DefaultDockContainerTitleBarPadding);
        }
        
        [Description("The BackgroundFill for a dock object splitter.")]
        [Category("Appearance")]
        public BackgroundFill DockObjectSplitterBackgroundFill {
            get {
                return this.dockObjectSplitterBackgroundFill;
            }
            set {
                if ((value == null)) {
                    throw new System.ArgumentNullException();
                }
                if ((this.dockObjectSplitterBackgroundFill != value)) {
                    if ((this.dockObjectSplitterBackgroundFill != null)) {
                        this.dockObjectSplitterBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    }
                    this.dockObjectSplitterBackgroundFill = value;
                    if ((this.dockObjectSplitterBackgroundFill != null)) {
                        this.dockObjectSplitterBackgroundFill.PropertyChanged += this.OnFillOrBorderPropertyChanged;
                    }
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }
        
        public virtual void ResetDockObjectSplitterBackgroundFill() {
            // Builds a solid Control fill; the setter's null check always passes for it.
            this.DockObjectSplitterBackgroundFill = this.CreateDefaultDockObjectSplitterBackgroundFill();
        }
        
        public virtual bool ShouldSerializeDockObjectSplitterBackgroundFill() {
            return this.ShouldSerializeProperty<BackgroundFill>(this.DockObjectSplitterBackgroundFill, CreateDefaultDockObjectSplitterBackgroundFill);
        }
        
        /// <summary>Draws the background of the specified <see cref="AutoHideTabStripPanel"/> to the specified<see cref="Graphics"/> context.</summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        /// <param name="bounds">A <see cref="Rectangle"/> that represents the bounds to draw within.</param>
        /// <param name="autoHideTabStripPanel">The current <see cref="AutoHideTabStripPanel"/>.</param>
        public override void DrawAutoHideTabStripPanelBackground(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, AutoHideTabStripPanel autoHideTabStripPanel) {
            // Maps the owning form's client rectangle into panel coordinates and passes it to the
            // fill as the second rectangle, so the panel draws its own part of a form-sized area.
            // For example, a panel whose top-left sits at (0,500) in form client space gets a
            // rectangle starting at (0,-500). With no form, FindForm returns null and the panel's
            // own bounds are used.
            Rectangle clipBounds = bounds;
            if (this.useFormClipBounds) {
                Form form = autoHideTabStripPanel.FindForm();
                if ((form != null)) {
                    clipBounds = autoHideTabStripPanel.RectangleToClient(form.RectangleToScreen(form.ClientRectangle));
                }
            }
            if (this.useFormClipBounds) {
                this.autoHideTabStripPanelBackgroundFill.Draw(e.Graphics, bounds, clipBounds);
            }
            else {
                // This overload also passes the tab side resolved for the panel.
                this.autoHideTabStripPanelBackgroundFill.Draw(e.Graphics, bounds, clipBounds, this.ResolveTabSide(autoHideTabStripPanel));
            }
        }
        
        /// <summary>Draws the specified <see cref="AutoHideTab"/> to the specified<see cref="Graphics"/> context.</summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        /// <param name="bounds">A <see cref="Rectangle"/> that represents the bounds to draw within.</param>
        /// <param name="autoHideTab">The current <see cref="AutoHideTab"/>.</param>
        public override void DrawAutoHideTab(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, AutoHideTab autoHideTab) {
            // Paints a tab in three passes: the fill over the inner area, the border over the full
            // bounds, then the content over the inner area. With a border color set, the inner
            // area is the bounds inset by one pixel on the inverted tab sides, so the fill and
            // text do not cover the border. With an empty border color, the fill and content use
            // the full bounds.
            Sides tabSide = this.ResolveTabSide(autoHideTab);
            Sides inverseTabSide = tabSide.Invert();
            int borderWidth = 1;
            Rectangle remainingBounds = (this.ResolveAutoHideTabBorderColor(autoHideTab).IsEmpty ? bounds : bounds.InnerBounds(new QuaneniaSoftware.UI.WinForms.Drawing.Padding(inverseTabSide, borderWidth)));
            BackgroundFill backgroundFill = this.ResolveAutoHideTabBackgroundFill(autoHideTab);
            if ((backgroundFill != null)) {
                // The fill receives the side opposite the tab's docked side as its side argument.
                backgroundFill.Draw(e.Graphics, remainingBounds, tabSide.OppositeSide());
            }
            this.DrawAutoHideTabBorderCore(e, bounds, autoHideTab, tabSide);
            this.DrawAutoHideTabContent(e, remainingBounds, autoHideTab, true);
        }
        
        /// <summary>Draws the background of the specified <see cref="DockContainer"/> to the specified<see cref="Graphics"/> context.</summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        /// <param name="bounds">A <see cref="Rectangle"/> that represents the bounds to draw within.</param>
        /// <param name="dockContainer">The current <see cref="DockContainer"/>.</param>
        public override void DrawDockContainerBackground(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, DockContainer dockContainer) {
            // Fills the whole container, then draws the inactive title bar border around the left,
            // right and bottom of the area below the scaled outer margin. This inactive border is
            // drawn whatever the focus state; the focus-dependent title bar border is drawn
            // separately over the bar.
            BackgroundFill dockContainerBackgroundFill = this.DockContainerBackgroundFill;
            if ((dockContainerBackgroundFill != null)) {
                dockContainerBackgroundFill.Draw(e.Graphics, bounds);
            }
            Border titleBarInactiveBorder = this.DockContainerTitleBarInactiveBorder;
            if ((titleBarInactiveBorder != null)) {
                var dpiScale = dockContainer.DpiScaleFactor;
                bounds = bounds.DeflateSides(Sides.Top, DpiHelper.ScaleInt32(this.DockContainerTitleBarOuterMargin, dpiScale));
                titleBarInactiveBorder.Draw(e.Graphics, bounds, (Sides.Left | Sides.Right | Sides.Bottom));
            }
        }

        /// <summary>
        /// Draws the title bar background of the specified dock container to the
        /// specified graphics context.
        /// </summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        /// <param name="bounds">
        /// A <see cref="Rectangle"/> that represents the bounds to draw within.
        /// </param>
        /// <param name="dockContainer">The current <see cref="DockContainer"/>.</param>
        public override void DrawDockContainerTitleBarBackground(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, DockContainer dockContainer) {
            // Removes the outer margin at the top and the inner margin at the bottom before
            // painting, so the fill and border cover only the bar itself. For example, bounds 26
            // tall with both margins at 2 and no scaling leave a 22-pixel band starting 2 pixels
            // down.
            var dpiScale = dockContainer.DpiScaleFactor;

            bounds = bounds.DeflateSides(Sides.Top, DpiHelper.ScaleInt32(this.DockContainerTitleBarOuterMargin, dpiScale));
            bounds = bounds.DeflateSides(Sides.Bottom, DpiHelper.ScaleInt32(this.DockContainerTitleBarInnerMargin, dpiScale));
            BackgroundFill backgroundFill = this.ResolveDockContainerTitleBarBackgroundFill(dockContainer);
            if ((backgroundFill != null))
            {
                backgroundFill.Draw(e.Graphics, bounds);
            }
            // The border is drawn after the fill so that it stays visible on top of it.
            this.DrawDockContainerTitleBarBackgroundBorderCore(e, bounds, dockContainer);
        }
        
        /// <summary>
        /// Draws the title bar foreground of the specified dock container to the
        /// specified graphics context.
        /// </summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        /// <param name="bounds">
        /// A <see cref="Rectangle"/> that represents the bounds to draw within.
        /// </param>
        /// <param name="dockContainer">The current <see cref="DockContainer"/>.</param>
        public override void DrawDockContainerTitleBarForeground(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, DockContainer dockContainer) {
            // Discards the text rectangle returned by the core method.
            this.DrawDockContainerTitleBarForegroundTextCore(e, bounds, dockContainer);
        }
        
        /// <summary>
        /// Draws the title bar button of the specified dock container to the specified
        /// graphics context.
        /// </summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        /// <param name="bounds">
        /// A <see cref="Rectangle"/> that represents the bounds to draw within.
        /// </param>
        /// <param name="button">The<see cref="DockContainerTitleBarButton"/> to draw.</param>
        public override void DrawDockContainerTitleBarButton(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, DockContainerTitleBarButton button) {
            // Resolves the draw state and focus once and reuses them for the fill, border, glyph
            // color and glyph. isActive follows the container's focus, matching the title bar
            // resolvers.
            SizeF dpiScale = button.DpiScaleFactor;
            UIElementDrawState state = button.GetDrawState();
            bool isActive = button.DockContainer.ContainsFocus;

            // Calculate the pressed offset
            var shadowOffset = ((state.HasFlag(UIElementDrawState.HotTracking) && state.HasFlag(UIElementDrawState.Pressed)) ? 
                                    DpiHelper.ScaleInt32(this.DockContainerTitleBarButtonHotPressedOffset, dpiScale) : 
                                    0);

            // Fill first, then border, then glyph; a null fill or border is skipped through the
            // null-conditional call.
            this.ResolveDockContainerTitleBarButtonBackgroundFill(button, state, isActive)?.Draw(e.Graphics, bounds);
            this.ResolveDockContainerTitleBarButtonBorder(button, state, isActive)?.Draw(e.Graphics, bounds);

            var glyphColor = this.ResolveDockContainerTitleBarButtonGlyphColor(button, state, isActive);
            // The glyph color can be empty only when the title bar fore color fallback was empty
            // too, and in that case no glyph is drawn.
            if (!glyphColor.IsEmpty)
            {
                // A null glyph, for an unrecognized command, draws nothing.
                var glyph = this.ResolveDockContainerTitleBarButtonGlyph(button, state, isActive);
                if (glyph != null)
                {
                    // The glyph is drawn in a copy of the button bounds, so moving it for the
                    // pressed state leaves the fill and border where they were.
                    var glyphBounds = new Rectangle(bounds.Location, bounds.Size);
                    if (shadowOffset != 0)
                    {
                        var scaledOffset = DpiHelper.ScaleInt32(shadowOffset, dpiScale);
                        glyphBounds.Offset(scaledOffset, scaledOffset);
                    }

                    glyph?.Draw(e.Graphics, glyphBounds, glyphColor, dpiScale);
                }
            }
        }
        
        /// <summary>
        /// Draws a splitter for a specified <see cref="IDockObject"/> to the specified
        /// graphics context.
        /// </summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        /// <param name="bounds">
        /// A <see cref="Rectangle"/> that represents the bounds to draw within.
        /// </param>
        /// <param name="dockObject">
        /// The <see cref="IDockObject"/> whose splitter is being drawn.
        /// </param>
        /// <param name="orientation">
        /// An <see cref="Orientation"/> value indicating whether the splitter is horizontal
        /// or vertical.
        /// </param>
        public override void DrawDockObjectSplitter(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, IDockObject dockObject, System.Windows.Forms.Orientation orientation) {
            // Fills the splitter, then, for auto-hide containers, adds a two-pixel edge whose
            // position and shading depend on the container's dock side. The fill gets the form's
            // client area, mapped into the splitter's coordinates, as its second rectangle when
            // the dock object is a Control placed on a form.
            Rectangle backbounds = bounds;
            // Without the form mapping, a horizontal splitter passes Left and a vertical one
            // passes Top as the fill's side argument.
            Sides borderSides = ((orientation == System.Windows.Forms.Orientation.Horizontal) ? Sides.Left : Sides.Top);
            if (this.useFormClipBounds) {
                Control dockObjectAsControl = (dockObject as Control);
                if ((dockObjectAsControl != null)) {
                    // Once the dock object is a Control, Top is used as the side argument for both
                    // orientations, whether or not a form is found.
                    borderSides = Sides.Top;

                    Form form = dockObjectAsControl.FindForm();
                    if ((form != null)) {
                        backbounds = dockObjectAsControl.RectangleToClient(form.RectangleToScreen(form.ClientRectangle));
                    }
                }
            }
            // Draws the splitter bounds against the reference rectangle, which may span the whole
            // form; a null fill is skipped.
            this.DockObjectSplitterBackgroundFill?.Draw(e.Graphics, bounds, backbounds, borderSides);

            // Left and Top docking give the far edge (right or bottom) a Dark line and then a
            // DarkDark outermost line. Right and every other dock style give the near edge (left
            // or top) a Light outermost line with a LightLight line inside it. For example, a
            // Left-docked splitter at x 100 with width 5 has Right 105 and gets lines at x 103 and
            // x 104.
            if ((dockObject.DockObjectType == DockObjectType.AutoHideContainer)) {
                if (!(this.AutoHideSplitterBorderBaseColor.IsEmpty)) {
                    System.Drawing.Pen pen;
                    // The cast requires dockObject to be an AutoHideContainer whenever its
                    // DockObjectType reports AutoHideContainer; otherwise it throws
                    // InvalidCastException.
                    switch (((AutoHideContainer)(dockObject)).RootDock) {
                        case System.Windows.Forms.DockStyle.Left:
                            pen = new System.Drawing.Pen(ControlPaint.Dark(this.AutoHideSplitterBorderBaseColor));
                            e.Graphics.DrawLine(pen, (bounds.Right - 2), bounds.Top, (bounds.Right - 2), bounds.Bottom);
                            pen.Dispose();

                            pen = new System.Drawing.Pen(ControlPaint.DarkDark(this.AutoHideSplitterBorderBaseColor));
                            e.Graphics.DrawLine(pen, (bounds.Right - 1), bounds.Top, (bounds.Right - 1), bounds.Bottom);
                            pen.Dispose();
                            break;
                        case System.Windows.Forms.DockStyle.Top:
                            pen = new System.Drawing.Pen(ControlPaint.Dark(this.AutoHideSplitterBorderBaseColor));
                            e.Graphics.DrawLine(pen, bounds.Left, (bounds.Bottom - 2), bounds.Right, (bounds.Bottom - 2));
                            pen.Dispose();

                            pen = new System.Drawing.Pen(ControlPaint.DarkDark(this.AutoHideSplitterBorderBaseColor));
                            e.Graphics.DrawLine(pen, bounds.Left, (bounds.Bottom - 1), bounds.Right, (bounds.Bottom - 1));
                            pen.Dispose();
                            break;
                        case System.Windows.Forms.DockStyle.Right:
                            pen = new System.Drawing.Pen(ControlPaint.Light(this.AutoHideSplitterBorderBaseColor));
                            e.Graphics.DrawLine(pen, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom);
                            pen.Dispose();

                            pen = new System.Drawing.Pen(ControlPaint.LightLight(this.AutoHideSplitterBorderBaseColor));
                            e.Graphics.DrawLine(pen, (bounds.Left + 1), bounds.Top, (bounds.Left + 1), bounds.Bottom);
                            pen.Dispose();
                            break;
                        default:
                            pen = new System.Drawing.Pen(ControlPaint.Light(this.AutoHideSplitterBorderBaseColor));
                            e.Graphics.DrawLine(pen, bounds.Left, bounds.Top, bounds.Right, bounds.Top);
                            pen.Dispose();

                            pen = new System.Drawing.Pen(ControlPaint.LightLight(this.AutoHideSplitterBorderBaseColor));
                            e.Graphics.DrawLine(pen, bounds.Left, (bounds.Top + 1), bounds.Right, (bounds.Top + 1));
                            pen.Dispose();
                            break;
                    }
                }
            }
        }
        
        /// <summary>Draws the background of the specified <see cref="TabbedMdiContainer"/> to the specified<see cref="Graphics"/> context.</summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        /// <param name="bounds">A <see cref="Rectangle"/> that represents the bounds to draw within.</param>
        /// <param name="tabbedMdiContainer">The current <see cref="TabbedMdiContainer"/>.</param>
        public override void DrawTabbedMdiContainerBackground(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, TabbedMdiContainer tabbedMdiContainer) {
            // Draws only a double frame, the outer border color on the bounds and the inner color
            // one pixel inside. The interior is not painted here.
            SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Flat, this.TabbedMdiRootContainerOuterBorderColor);
            SimpleBorder.Draw(e.Graphics, bounds.DeflateSides(Sides.All, 1), SimpleBorderStyle.Flat, this.TabbedMdiRootContainerInnerBorderColor);
        }
        
        /// <summary>Draws the background of the specified <see cref="TabbedMdiRootContainer"/> to the specified<see cref="Graphics"/> context.</summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        /// <param name="bounds">A <see cref="Rectangle"/> that represents the bounds to draw within.</param>
        /// <param name="mdiRootContainer">The current <see cref="TabbedMdiRootContainer"/>.</param>
        public override void DrawTabbedMdiRootContainerBackground(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, TabbedMdiRootContainer mdiRootContainer) {
            BackgroundFill backgroundFill = this.TabbedMdiRootContainerBackgroundFill;
            if ((backgroundFill != null)) {
                backgroundFill.Draw(e.Graphics, bounds);
            }
            // The root container draws the same double frame only while it holds no tabbed MDI
            // containers; each existing container frames itself through
            // DrawTabbedMdiContainerBackground.
            if ((mdiRootContainer.TabbedMdiContainers.Count == 0)) {
                SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Flat, this.TabbedMdiRootContainerOuterBorderColor);
                SimpleBorder.Draw(e.Graphics, bounds.DeflateSides(Sides.All, 1), SimpleBorderStyle.Flat, this.TabbedMdiRootContainerInnerBorderColor);
            }
        }
        
        /// <summary>Draws the background of the specified <see cref="TabbedMdiWindow"/> to the specified<see cref="Graphics"/> context.</summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        /// <param name="bounds">A <see cref="Rectangle"/> that represents the bounds to draw within.</param>
        /// <param name="tabbedMdiWindow">The current <see cref="TabbedMdiWindow"/>.</param>
        public override void DrawTabbedMdiWindowBackground(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, TabbedMdiWindow tabbedMdiWindow) {
            // A window's own SimpleBorder is drawn first, and the bounds then shrink by its width
            // on every side so the fill does not cover it. For example, 100×80 bounds with a
            // one-pixel border leave a 98×78 fill area. The window's own fill takes precedence
            // over the renderer default through the null-coalescing operator.
            SimpleBorder border = tabbedMdiWindow.Border;
            if ((border != null)) {
                border.Draw(e.Graphics, bounds);
                int borderWidth = border.GetBorderWidth();
                bounds = bounds.DeflateSides(Sides.All, borderWidth);
            }
            BackgroundFill backgroundFill = (tabbedMdiWindow.BackgroundFill ?? this.TabbedMdiWindowBackgroundFill);
            if ((backgroundFill != null)) {
                backgroundFill.Draw(e.Graphics, bounds);
            }
        }
        
        /// <summary>Measures the <see cref="AutoHideTab"/> using the specified<see cref="Graphics"/> context.</summary>
        /// <param name="g">A <see cref="Graphics"/> used to measure against.</param>
        /// <param name="autoHideTab">The current <see cref="AutoHideTab"/>.</param>
        public override System.Drawing.Size MeasureAutoHideTab(System.Drawing.Graphics g, AutoHideTab autoHideTab) {
            // Computes the tab's size along the strip (extent) and across it (ascent) from the
            // image size plus margins and borders. Only the selected tab is widened to the largest
            // extent in its group. The panel methods split a Size into extent and ascent for the
            // panel and build a Size back from them.
            AutoHideTabStripPanel panel = autoHideTab.AutoHideTabGroup.AutoHideTabStripPanel;
            SizeF dpiScale = panel.DpiScaleFactor;

            int imageMargin = DpiHelper.ScaleInt32(this.AutoHideTabImageMargin, dpiScale);
            
            int borderWidth = 1;
            int scaledBorderWidth = DpiHelper.ScaleInt32(1, dpiScale);

            int extent;
            int ascent;

            // The image size comes from the dock manager's shared ImageList, not from the tab's
            // own image, so every tab in the panel starts from the same size.
            ImageList imageList = panel.DockManager.ImageList;
            if ((imageList != null)) {
                Size imageSize = DpiHelper.ScaleSize(imageList.ImageSize, dpiScale);
                extent = panel.GetSizeExtent(imageSize);
                ascent = panel.GetSizeAscent(imageSize);
            }
            else {
                // With no image list, both extent and ascent start at 16 scaled pixels.
                extent = DpiHelper.ScaleInt32(16, dpiScale);
                ascent = extent;
            }

            // Example with a scale that leaves values unchanged, no image list and an image margin
            // of 2: ascent is 16 + 2·1 + 1 = 19, and extent is 16 + 2·(2 + 1) = 22.
            ascent += (2 * scaledBorderWidth + borderWidth);
            extent += 2 * (imageMargin + borderWidth);

            // Use the largest extent and ascent of all tabs in the group
            int maxExtent = extent;
            int maxAscent = ascent;
            foreach (AutoHideTab tab in ((ILogicalTreeNode)autoHideTab.AutoHideTabGroup).Children) {
                // Each child, this tab included, is measured by the base renderer, and the largest
                // extent and ascent across the group are kept.
                Size tabSize = base.MeasureAutoHideTab(g, tab);
                maxExtent = System.Math.Max(maxExtent, panel.GetSizeExtent(tabSize));
                maxAscent = System.Math.Max(maxAscent, panel.GetSizeAscent(tabSize));
            }

            // Continuing the example: if the tallest base ascent is 19, the height is max(19 + 2,
            // 19) = 21. Every tab in the group gets the same group-wide value whenever the base
            // measurements dominate.
            int height = System.Math.Max(maxAscent + 2 * scaledBorderWidth, ascent);

            // Only the selected tab takes the group's largest extent; unselected tabs keep the
            // extent computed from the image size and margins alone.
            if (autoHideTab.IsSelected) {
                return panel.CreateSize(maxExtent, height);
            }
            else {
                return panel.CreateSize(extent, height);
            }
        }
        
        /// <summary>
        /// Measures the title bar of the specified dock container using the specified
        /// <see cref="Graphics"/> context.
        /// </summary>
        /// <param name="g">A <see cref="Graphics"/> used to measure against.</param>
        /// <param name="availableSize">The available size to measure within.</param>
        /// <param name="dockContainer">The current <see cref="DockContainer"/>.</param>
        /// <returns>A <see cref="Size"/> indicating the preferred size needed.</returns>
        public override System.Drawing.Size MeasureDockContainerTitleBar(System.Drawing.Graphics g, System.Drawing.Size availableSize, DockContainer dockContainer) {
            // Title bar height is the taller of the scaled button height and the measured text
            // line height plus text padding. The outer and inner margins and twice the padding are
            // then added, and the width is the full available width. Example with no scaling: a
            // 16-pixel button and text 13.4 high, rounded up to 14 plus 2·2 padding, give 18, and
            // 18 + 2 + 2 + 2·0 = 22.
            Size size = this.DockContainerTitleBarButtonSize;
            var dpiScale = dockContainer.DpiScaleFactor;

            int titleBarButtonHeight = DpiHelper.ScaleInt32(size.Height, dpiScale);
            int titleBarTextPadding = DpiHelper.ScaleInt32(this.DockContainerTitleBarTextPadding, dpiScale);

            int outerMargin = DpiHelper.ScaleInt32(this.DockContainerTitleBarOuterMargin, dpiScale);
            int innerMargin = DpiHelper.ScaleInt32(this.DockContainerTitleBarInnerMargin, dpiScale);
            int padding = DpiHelper.ScaleInt32(this.DockContainerTitleBarPadding, dpiScale);
            int titleBarHeight = 0;

            using (StringFormat stringFormat = DrawingHelper.GetStringFormat(StringAlignment.Near, StringAlignment.Near, StringTrimming.None))
            {
                using (Font font = this.ResolveDockContainerTitleBarFont(dockContainer))
                {
                    // Measuring the fixed sample "Ag" gives a line height covering an ascender and
                    // a descender whatever the real title is, so the bar height does not change
                    // when the text changes.
                    SizeF textSize = DrawingHelper.MeasureString(g, "Ag", font, stringFormat);
                    titleBarHeight = (int)System.Math.Ceiling(textSize.Height) + 2 * titleBarTextPadding;
                }
            }

            return new Size(
                                availableSize.Width, 
                                System.Math.Max(titleBarButtonHeight, titleBarHeight) + outerMargin + innerMargin + 2 * padding);
        }

        /// <summary>Resets the button visual appearance properties to their default values.</summary>
        /// <param name="force">
        /// <see langword="true"/> to forcibly reset the properties; otherwise, <see langword="false"/>.
        /// </param>
        protected override void ResetAll(bool force) {
            // Resets the base properties first, then each property here. Without force, only
            // properties that differ from their current defaults are reset, and each reset goes
            // through its setter and raises its own PropertyChanged. The order does not affect the
            // values, because every default reads the scheme, other defaults or constants, never
            // other current property values.
            base.ResetAll(force);
            if ((force || this.ShouldSerializeAutoHideSplitterBorderBaseColor())) {
                this.ResetAutoHideSplitterBorderBaseColor();
            }
            if ((force || this.ShouldSerializeAutoHideTabSelectedBackgroundFill())) {
                this.ResetAutoHideTabSelectedBackgroundFill();
            }
            if ((force || this.ShouldSerializeAutoHideTabSelectedBorderColor())) {
                this.ResetAutoHideTabSelectedBorderColor();
            }
            if ((force || this.ShouldSerializeAutoHideTabSelectedForeColor())) {
                this.ResetAutoHideTabSelectedForeColor();
            }
            if ((force || this.ShouldSerializeAutoHideTabStripPanelBackgroundFill())) {
                this.ResetAutoHideTabStripPanelBackgroundFill();
            }
            if ((force || this.ShouldSerializeAutoHideTabUnselectedBackgroundFill())) {
                this.ResetAutoHideTabUnselectedBackgroundFill();
            }
            if ((force || this.ShouldSerializeAutoHideTabUnselectedBorderColor())) {
                this.ResetAutoHideTabUnselectedBorderColor();
            }
            if ((force || this.ShouldSerializeAutoHideTabUnselectedForeColor())) {
                this.ResetAutoHideTabUnselectedForeColor();
            }
            if ((force || this.ShouldSerializeDockContainerBackgroundFill())) {
                this.ResetDockContainerBackgroundFill();
            }
            if ((force || this.ShouldSerializeDockContainerTitleBarActiveBackgroundFill())) {
                this.ResetDockContainerTitleBarActiveBackgroundFill();
            }
            if ((force || this.ShouldSerializeDockContainerTitleBarActiveBorder())) {
                this.ResetDockContainerTitleBarActiveBorder();
            }
            if ((force || this.ShouldSerializeDockContainerTitleBarActiveForeColor())) {
                this.ResetDockContainerTitleBarActiveForeColor();
            }
            if ((force || this.ShouldSerializeDockContainerTitleBarActiveButtonHotGlyphColor())) {
                this.ResetDockContainerTitleBarActiveButtonHotGlyphColor();
            }
            if ((force || this.ShouldSerializeDockContainerTitleBarActiveButtonHotPressedGlyphColor())) {
                this.ResetDockContainerTitleBarActiveButtonHotPressedGlyphColor();
            }
            if ((force || this.ShouldSerializeDockContainerTitleBarActiveButtonNormalGlyphColor())) {
                this.ResetDockContainerTitleBarActiveButtonNormalGlyphColor();
            }
            if ((force || this.ShouldSerializeDockContainerTitleBarButtonHotBackgroundFill())) {
                this.ResetDockContainerTitleBarButtonHotBackgroundFill();
            }
            if ((force || this.ShouldSerializeDockContainerTitleBarButtonHotBorder())) {
                this.ResetDockContainerTitleBarButtonHotBorder();
            }
            if ((force || this.ShouldSerializeDockContainerTitleBarButtonHotPressedBackgroundFill())) {
                this.ResetDockContainerTitleBarButtonHotPressedBackgroundFill();
            }
            if ((force || this.ShouldSerializeDockContainerTitleBarButtonHotPressedBorder())) {
                this.ResetDockContainerTitleBarButtonHotPressedBorder();
            }
            if ((force || this.ShouldSerializeDockContainerTitleBarButtonHotPressedOffset())) {
                this.ResetDockContainerTitleBarButtonHotPressedOffset();
            }
            if ((force || this.ShouldSerializeDockContainerTitleBarButtonNormalBackgroundFill())) {
                this.ResetDockContainerTitleBarButtonNormalBackgroundFill();
            }
            if ((force || this.ShouldSerializeDockContainerTitleBarButtonNormalBorder())) {
                this.ResetDockContainerTitleBarButtonNormalBorder();
            }
            if ((force || this.ShouldSerializeDockContainerTitleBarInactiveBackgroundFill())) {
                this.ResetDockContainerTitleBarInactiveBackgroundFill();
            }
            if ((force || this.ShouldSerializeDockContainerTitleBarInactiveBorder())) {
                this.ResetDockContainerTitleBarInactiveBorder();
            }
            if ((force || this.ShouldSerializeDockContainerTitleBarInactiveForeColor())) {
                this.ResetDockContainerTitleBarInactiveForeColor();
            }
            if ((force || this.ShouldSerializeDockContainerTitleBarInactiveButtonHotGlyphColor())) {
                this.ResetDockContainerTitleBarInactiveButtonHotGlyphColor();
            }
            if ((force || this.ShouldSerializeDockContainerTitleBarInactiveButtonHotPressedGlyphColor())) {
                this.ResetDockContainerTitleBarInactiveButtonHotPressedGlyphColor();
            }
            if ((force || this.ShouldSerializeDockContainerTitleBarInactiveButtonNormalGlyphColor())) {
                this.ResetDockContainerTitleBarInactiveButtonNormalGlyphColor();
            }
            if ((force || this.ShouldSerializeDockContainerTitleBarInnerMargin())) {
                this.ResetDockContainerTitleBarInnerMargin();
            }
            if ((force || this.ShouldSerializeDockContainerTitleBarOuterMargin())) {
                this.ResetDockContainerTitleBarOuterMargin();
            }
            if ((force || this.ShouldSerializeDockContainerTitleBarPadding())) {
                this.ResetDockContainerTitleBarPadding();
            }
            if ((force || this.ShouldSerializeDockObjectSplitterBackgroundFill())) {
                this.ResetDockObjectSplitterBackgroundFill();
            }
            if ((force || this.ShouldSerializeTabbedMdiRootContainerBackgroundFill())) {
                this.ResetTabbedMdiRootContainerBackgroundFill();
            }
            if ((force || this.ShouldSerializeTabbedMdiRootContainerInnerBorderColor())) {
                this.ResetTabbedMdiRootContainerInnerBorderColor();
            }
            if ((force || this.ShouldSerializeTabbedMdiRootContainerOuterBorderColor())) {
                this.ResetTabbedMdiRootContainerOuterBorderColor();
            }
            if ((force || this.ShouldSerializeTabbedMdiWindowBackgroundFill())) {
                this.ResetTabbedMdiWindowBackgroundFill();
            }
        }
        
        [Description("The BackgroundFill for a TabbedMdiRootContainer.")]
        [Category("Appearance")]
        public BackgroundFill TabbedMdiRootContainerBackgroundFill {
            get {
                return this.tabbedMdiRootContainerBackgroundFill;
            }
            set {
                // Null is rejected, so a reset relies on the AppWorkspace default factory, which
                // always creates a fill.
                if ((value == null)) {
                    throw new System.ArgumentNullException();
                }
                if ((this.tabbedMdiRootContainerBackgroundFill != value)) {
                    if ((this.tabbedMdiRootContainerBackgroundFill != null)) {
                        this.tabbedMdiRootContainerBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    }
                    this.tabbedMdiRootContainerBackgroundFill = value;
                    if ((this.tabbedMdiRootContainerBackgroundFill != null)) {
                        this.tabbedMdiRootContainerBackgroundFill.PropertyChanged += this.OnFillOrBorderPropertyChanged;
                    }
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }
        
        public virtual void ResetTabbedMdiRootContainerBackgroundFill() {
            this.TabbedMdiRootContainerBackgroundFill = this.CreateDefaultTabbedMdiRootContainerBackgroundFill();
        }
        
        public virtual bool ShouldSerializeTabbedMdiRootContainerBackgroundFill() {
            return this.ShouldSerializeProperty<BackgroundFill>(this.TabbedMdiRootContainerBackgroundFill, CreateDefaultTabbedMdiRootContainerBackgroundFill);
        }
        
        [Description("The inner border color of a TabbedMdiRootContainer.")]
        [Category("Appearance")]
        public Color TabbedMdiRootContainerInnerBorderColor {
            get {
                return this.tabbedMdiRootContainerInnerBorderColor;
            }
            set {
                // Unlike most color setters, this one returns early on equality, but the outcome
                // is the same: no notification when nothing changes.
                if ((this.tabbedMdiRootContainerInnerBorderColor == value)) {
                    return;
                }
                this.tabbedMdiRootContainerInnerBorderColor = value;
                base.OnPropertyChanged(EventArgs.Empty);
            }
        }
        
        public virtual void ResetTabbedMdiRootContainerInnerBorderColor() {
            this.TabbedMdiRootContainerInnerBorderColor = this.DefaultTabbedMdiRootContainerInnerBorderColor;
        }
        
        public virtual bool ShouldSerializeTabbedMdiRootContainerInnerBorderColor() {
            return (this.TabbedMdiRootContainerInnerBorderColor != this.DefaultTabbedMdiRootContainerInnerBorderColor);
        }
        
        [Description("The outer border color of a TabbedMdiRootContainer.")]
        [Category("Appearance")]
        public Color TabbedMdiRootContainerOuterBorderColor {
            get {
                return this.tabbedMdiRootContainerOuterBorderColor;
            }
            set {
                // Used by both MDI frame methods; an empty color is still passed on to
                // SimpleBorder.Draw.
                if ((this.tabbedMdiRootContainerOuterBorderColor != value)) {
                    this.tabbedMdiRootContainerOuterBorderColor = value;
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }
        
        public virtual void ResetTabbedMdiRootContainerOuterBorderColor() {
            this.TabbedMdiRootContainerOuterBorderColor = this.DefaultTabbedMdiRootContainerOuterBorderColor;
        }
        
        public virtual bool ShouldSerializeTabbedMdiRootContainerOuterBorderColor() {
            return (this.TabbedMdiRootContainerOuterBorderColor != this.DefaultTabbedMdiRootContainerOuterBorderColor);
        }
        
        [Category("Appearance")]
        [Description("The BackgroundFill for a TabbedMdiWindow.")]
        public BackgroundFill TabbedMdiWindowBackgroundFill {
            get {
                return this.tabbedMdiWindowBackgroundFill;
            }
            set {
                if ((value == null)) {
                    throw new System.ArgumentNullException();
                }
                if ((this.tabbedMdiWindowBackgroundFill != value)) {
                    if ((this.tabbedMdiWindowBackgroundFill != null)) {
                        this.tabbedMdiWindowBackgroundFill.PropertyChanged -= this.OnFillOrBorderPropertyChanged;
                    }
                    this.tabbedMdiWindowBackgroundFill = value;
                    if ((this.tabbedMdiWindowBackgroundFill != null)) {
                        this.tabbedMdiWindowBackgroundFill.PropertyChanged += this.OnFillOrBorderPropertyChanged;
                    }
                    base.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }
        
        public virtual void ResetTabbedMdiWindowBackgroundFill() {
            // Creates a solid Control fill, used for every TabbedMdiWindow that has no fill of its
            // own.
            this.TabbedMdiWindowBackgroundFill = this.CreateDefaultTabbedMdiWindowBackgroundFill();
        }
        
        public virtual bool ShouldSerializeTabbedMdiWindowBackgroundFill() {
            return this.ShouldSerializeProperty<BackgroundFill>(this.TabbedMdiWindowBackgroundFill, CreateDefaultTabbedMdiWindowBackgroundFill);
        }

        /// <summary>
        /// Reports whether the static instance field is unset. GetInstance returns the field as it
        /// is, including null.
        /// </summary>
        internal static bool HasNoInstance() {
            return (WindowsClassicDockRenderer.instance == null);
        }
        
        internal static WindowsClassicDockRenderer GetInstance() {
            return WindowsClassicDockRenderer.instance;
        }
    }
}
