namespace QuaneniaSoftware.UI.WinForms.Drawing {
    public interface IWindowsColorScheme {
        System.Drawing.Color BarButtonCheckedBack { get; set; }
        System.Drawing.Color BarButtonCheckedBackGradientBegin { get; set; }
        System.Drawing.Color BarButtonCheckedBackGradientEnd { get; set; }
        System.Drawing.Color BarButtonCheckedBackGradientMiddle { get; set; }
        System.Drawing.Color BarButtonCheckedBorder { get; set; }
        System.Drawing.Color BarButtonHotBack { get; set; }
        System.Drawing.Color BarButtonHotBackGradientBegin { get; set; }
        System.Drawing.Color BarButtonHotBackGradientEnd { get; set; }
        System.Drawing.Color BarButtonHotBackGradientMiddle { get; set; }
        System.Drawing.Color BarButtonHotBorder { get; set; }
        System.Drawing.Color BarButtonMenuHotBack { get; set; }
        System.Drawing.Color BarButtonMenuHotBorder { get; set; }
        System.Drawing.Color BarButtonPressedBack { get; set; }
        System.Drawing.Color BarButtonPressedBackGradientBegin { get; set; }
        System.Drawing.Color BarButtonPressedBackGradientEnd { get; set; }
        System.Drawing.Color BarButtonPressedBackGradientMiddle { get; set; }
        System.Drawing.Color BarButtonPressedBorder { get; set; }
        System.Drawing.Color BarButtonSelectedBorder { get; set; }
        System.Drawing.Color BarButtonText { get; set; }
        System.Drawing.Color BarButtonTextAlternate { get; set; }
        System.Drawing.Color BarButtonTextDisabled { get; set; }
        System.Drawing.Color BarLabelBack { get; set; }
        /// <summary>
        /// Both scheme types are read-only. A scheme's identity cannot be changed by setting them;
        /// only its individual colors are settable.
        /// </summary>
        WindowsColorSchemeType BaseColorSchemeType { get; }
        WindowsColorSchemeType ColorSchemeType { get; }
        System.Drawing.Color DockContainerTitleBarBack { get; set; }
        System.Drawing.Color DockContainerTitleBarBorder { get; set; }
        System.Drawing.Color DockContainerTitleBarText { get; set; }
        System.Drawing.Color DockContainerTitleBarActiveBack { get; set; }
        System.Drawing.Color DockContainerTitleBarActiveBorder { get; set; }
        System.Drawing.Color DockContainerTitleBarActiveText { get; set; }
        System.Drawing.Color DockContainerTitleBarButtonBack { get; set; }
        System.Drawing.Color DockContainerTitleBarButtonBorder { get; set; }
        System.Drawing.Color DockContainerTitleBarButtonGlyph { get; set; }
        System.Drawing.Color DockContainerTitleBarButtonHotBack { get; set; }
        System.Drawing.Color DockContainerTitleBarButtonHotBorder { get; set; }
        System.Drawing.Color DockContainerTitleBarButtonHotGlyph { get; set; }
        System.Drawing.Color DockContainerTitleBarButtonPressedBack { get; set; }
        System.Drawing.Color DockContainerTitleBarButtonPressedBorder { get; set; }
        System.Drawing.Color DockContainerTitleBarButtonPressedGlyph { get; set; }
        System.Drawing.Color DockContainerTitleBarButtonActiveGlyph { get; set; }
        System.Drawing.Color DockContainerTitleBarButtonActiveHotGlyph { get; set; }
        System.Drawing.Color DockContainerTitleBarGripperDark { get; set; }
        System.Drawing.Color DockContainerTitleBarGripperLight { get; set; }
        System.Drawing.Color DockContainerTitleBarGripperActiveDark { get; set; }
        System.Drawing.Color DockContainerTitleBarGripperActiveLight { get; set; }
        System.Drawing.Color DockGuideArrowBack { get; set; }
        System.Drawing.Color DockGuideBack { get; set; }
        System.Drawing.Color DockGuideBorder { get; set; }
        System.Drawing.Color DockGuideButtonBack { get; set; }
        System.Drawing.Color DockGuideButtonBorder { get; set; }
        System.Drawing.Color DockGuideGlyphBack { get; set; }
        System.Drawing.Color DockGuideGlyphBorder { get; set; }
        System.Drawing.Color DockingAutoHideTabBack { get; set; }
        System.Drawing.Color DockingAutoHideTabBorder { get; set; }
        System.Drawing.Color DockingAutoHideTabText { get; set; }
        System.Drawing.Color DockingAutoHideTabSelectedBack { get; set; }
        System.Drawing.Color DockingAutoHideTabSelectedBorder { get; set; }
        System.Drawing.Color DockingAutoHideTabSelectedText { get; set; }
        System.Drawing.Color DockingAutoHideTabStripBack { get; set; }
        System.Drawing.Color DockingWindowPreviewBack { get; set; }
        System.Drawing.Color DockingWindowPreviewBorder { get; set; }
        System.Drawing.Color DocumentWindowTabStripButtonBack { get; set; }
        System.Drawing.Color DocumentWindowTabStripButtonBorder { get; set; }
        System.Drawing.Color DocumentWindowTabStripButtonGlyph { get; set; }
        System.Drawing.Color DocumentWindowTabStripButtonHotBack { get; set; }
        System.Drawing.Color DocumentWindowTabStripButtonHotBorder { get; set; }
        System.Drawing.Color DocumentWindowTabStripButtonHotGlyph { get; set; }
        System.Drawing.Color DocumentWindowTabStripButtonPressedBack { get; set; }
        System.Drawing.Color DocumentWindowTabStripButtonPressedBorder { get; set; }
        System.Drawing.Color DocumentWindowTabStripButtonPressedGlyph { get; set; }
        System.Drawing.Color DocumentWindowTabStripTabBack { get; set; }
        System.Drawing.Color DocumentWindowTabStripTabBorder { get; set; }
        System.Drawing.Color DocumentWindowTabStripTabText { get; set; }
        System.Drawing.Color DocumentWindowTabStripTabDisabledText { get; set; }
        System.Drawing.Color DocumentWindowTabStripTabHotBack { get; set; }
        System.Drawing.Color DocumentWindowTabStripTabHotBorder { get; set; }
        System.Drawing.Color DocumentWindowTabStripTabHotText { get; set; }
        System.Drawing.Color DocumentWindowTabStripTabSelectedBack { get; set; }
        System.Drawing.Color DocumentWindowTabStripTabSelectedBorder { get; set; }
        System.Drawing.Color DocumentWindowTabStripTabSelectedText { get; set; }
        System.Drawing.Color DocumentWindowTabStripTabSelectedUnfocusedBack { get; set; }
        System.Drawing.Color DocumentWindowTabStripTabSelectedUnfocusedText { get; set; }
        System.Drawing.Color FormBackGradientBegin { get; set; }
        System.Drawing.Color FormBackGradientEnd { get; set; }
        /// <summary>
        /// A KnownColor is resolved through the scheme rather than through the system palette, so
        /// themed code should call this instead of Color.FromKnownColor.
        /// </summary>
        System.Drawing.Color GetKnownColor(System.Drawing.KnownColor color);
        /// <summary>
        /// Callers should treat this as the step that fills the color properties. Colors set before
        /// it is called may be overwritten by it.
        /// </summary>
        void Initialize();
        WindowsColorSchemeIntent Intent { get; }
        System.Drawing.Color MenuBack { get; set; }
        System.Drawing.Color MenuBorder { get; set; }
        System.Drawing.Color MenuCheckIconBack { get; set; }
        System.Drawing.Color MenuCheckIconGlyph { get; set; }
        System.Drawing.Color MenuCheckIconDisabledBack { get; set; }
        System.Drawing.Color MenuCheckIconDisabledGlyph { get; set; }
        System.Drawing.Color MenuCheckIconHotBack { get; set; }
        System.Drawing.Color MenuCheckIconHotGlyph { get; set; }
        /// <summary>
        /// Like the other Begin/Middle/End triples, these three colors describe one gradient, so
        /// changing only one of them shifts the blend instead of replacing it.
        /// </summary>
        System.Drawing.Color MenuIconColumnBackGradientBegin { get; set; }
        System.Drawing.Color MenuIconColumnBackGradientEnd { get; set; }
        System.Drawing.Color MenuIconColumnBackGradientMiddle { get; set; }
        System.Drawing.Color NavigationBarGripperDark { get; set; }
        System.Drawing.Color NavigationBarGripperLight { get; set; }
        System.Drawing.Color NavigationBarHeaderBackGradientBegin { get; set; }
        System.Drawing.Color NavigationBarHeaderBackGradientEnd { get; set; }
        System.Drawing.Color NavigationBarHeaderText { get; set; }
        /// <summary>
        /// Navigation pane buttons use four stops (Begin, Mid1, Mid2, End) per state, unlike the
        /// three-stop Begin/Middle/End gradients elsewhere. All four must be set together for each
        /// state.
        /// </summary>
        System.Drawing.Color NavigationPaneButtonBackGradientBegin { get; set; }
        System.Drawing.Color NavigationPaneButtonBackGradientEnd { get; set; }
        System.Drawing.Color NavigationPaneButtonBackGradientMid1 { get; set; }
        System.Drawing.Color NavigationPaneButtonBackGradientMid2 { get; set; }
        System.Drawing.Color NavigationPaneButtonHotBackGradientBegin { get; set; }
        System.Drawing.Color NavigationPaneButtonHotBackGradientEnd { get; set; }
        System.Drawing.Color NavigationPaneButtonHotBackGradientMid1 { get; set; }
        System.Drawing.Color NavigationPaneButtonHotBackGradientMid2 { get; set; }
        System.Drawing.Color NavigationPaneButtonHotPressedBackGradientBegin { get; set; }
        System.Drawing.Color NavigationPaneButtonHotPressedBackGradientEnd { get; set; }
        System.Drawing.Color NavigationPaneButtonHotPressedBackGradientMid1 { get; set; }
        System.Drawing.Color NavigationPaneButtonHotPressedBackGradientMid2 { get; set; }
        System.Drawing.Color NavigationPaneButtonPressedBackGradientBegin { get; set; }
        System.Drawing.Color NavigationPaneButtonPressedBackGradientEnd { get; set; }
        System.Drawing.Color NavigationPaneButtonPressedBackGradientMid1 { get; set; }
        System.Drawing.Color NavigationPaneButtonPressedBackGradientMid2 { get; set; }
        System.Drawing.Color StatusBarBack { get; set; }
        System.Drawing.Color StatusBarGripperDark { get; set; }
        System.Drawing.Color StatusBarGripperLight { get; set; }
        System.Drawing.Color StatusBarPanelBorder { get; set; }
        System.Drawing.Color StatusBarPanelDisabledText { get; set; }
        System.Drawing.Color StatusBarPanelLinkActiveText { get; set; }
        System.Drawing.Color StatusBarPanelLinkText { get; set; }
        System.Drawing.Color StatusBarPanelLinkVisitedText { get; set; }
        System.Drawing.Color StatusBarPanelText { get; set; }
        System.Drawing.Color StatusBarProgressFilledBack { get; set; }
        System.Drawing.Color StatusBarProgressFilledText { get; set; }
        System.Drawing.Color StatusBarProgressUnfilledBack { get; set; }
        System.Drawing.Color StatusBarProgressUnfilledText { get; set; }
        System.Drawing.Color ToolBarBackGradientBegin { get; set; }
        System.Drawing.Color ToolBarBackGradientEnd { get; set; }
        System.Drawing.Color ToolBarBackGradientMiddle { get; set; }
        System.Drawing.Color ToolBarFloatingTitleBack { get; set; }
        System.Drawing.Color ToolBarFloatingTitleText { get; set; }
        System.Drawing.Color ToolBarGripperDark { get; set; }
        System.Drawing.Color ToolBarGripperLight { get; set; }
        System.Drawing.Color ToolBarOptionsBackGradientBegin { get; set; }
        System.Drawing.Color ToolBarOptionsBackGradientEnd { get; set; }
        System.Drawing.Color ToolBarOptionsBackGradientMiddle { get; set; }
        System.Drawing.Color ToolBarOptionsHotBackGradientBegin { get; set; }
        System.Drawing.Color ToolBarOptionsHotBackGradientEnd { get; set; }
        System.Drawing.Color ToolBarOptionsHotBackGradientMiddle { get; set; }
        System.Drawing.Color ToolBarOptionsPressedBackGradientBegin { get; set; }
        System.Drawing.Color ToolBarOptionsPressedBackGradientEnd { get; set; }
        System.Drawing.Color ToolBarOptionsPressedBackGradientMiddle { get; set; }
        System.Drawing.Color ToolBarSeparatorDark { get; set; }
        System.Drawing.Color ToolBarSeparatorLight { get; set; }
        System.Drawing.Color ToolBarShadow { get; set; }
        System.Drawing.Color ToolWindowTabStripButtonBack { get; set; }
        System.Drawing.Color ToolWindowTabStripButtonBorder { get; set; }
        System.Drawing.Color ToolWindowTabStripButtonGlyph { get; set; }
        System.Drawing.Color ToolWindowTabStripButtonHotBack { get; set; }
        System.Drawing.Color ToolWindowTabStripButtonHotBorder { get; set; }
        System.Drawing.Color ToolWindowTabStripButtonHotGlyph { get; set; }
        System.Drawing.Color ToolWindowTabStripButtonPressedBack { get; set; }
        System.Drawing.Color ToolWindowTabStripButtonPressedBorder { get; set; }
        System.Drawing.Color ToolWindowTabStripButtonPressedGlyph { get; set; }
        System.Drawing.Color ToolWindowTabStripTabBack { get; set; }
        System.Drawing.Color ToolWindowTabStripTabBorder { get; set; }
        System.Drawing.Color ToolWindowTabStripTabText { get; set; }
        System.Drawing.Color ToolWindowTabStripTabDisabledText { get; set; }
        System.Drawing.Color ToolWindowTabStripTabHotBack { get; set; }
        System.Drawing.Color ToolWindowTabStripTabHotBorder { get; set; }
        System.Drawing.Color ToolWindowTabStripTabHotText { get; set; }
        System.Drawing.Color ToolWindowTabStripTabSelectedBack { get; set; }
        System.Drawing.Color ToolWindowTabStripTabSelectedBorder { get; set; }
        System.Drawing.Color ToolWindowTabStripTabSelectedText { get; set; }
    }
    /// <summary>
    /// This enum is not marked Flags. TileFlipXY happens to equal TileFlipX | TileFlipY (1 | 2 =
    /// 3), but Stretch (4) is not a bit, so values must be compared as whole members rather than
    /// masked.
    /// </summary>
    public enum ImageBackgroundFillStyle {
        Tile = 0,
        TileFlipX = 1,
        TileFlipY = 2,
        TileFlipXY = 3,
        Stretch = 4,
    }
    [System.Flags]
    public enum Sides {
        None = 0,
        Top = 1,
        Right = 2,
        Bottom = 4,
        Left = 8,
        /// <summary>
        /// All is the OR of the four single bits: 1 | 2 | 4 | 8 = 15. A new side would need the
        /// next free bit (16), and All would then have to become 31, or it would stop covering
        /// every side.
        /// </summary>
        All = 15,
    }
    /// <summary>
    /// None is 0 and therefore the default border. The member values are explicit, so stored or
    /// serialized integers keep their meaning only as long as these numbers stay unchanged.
    /// </summary>
    public enum SimpleBorderStyle {
        None = 0,
        Solid = 1,
        DoubleSolid = 2,
        SinglePixelRoundedSolid = 3,
        SinglePixelRoundedTopSolid = 4,
        DoublePixelRoundedSolid = 5,
        Dashed = 6,
        Dotted = 7,
        Raised = 8,
        Sunken = 9,
        RaisedInner = 10,
        SunkenInner = 11,
        Bump = 12,
        Etched = 13,
        /// <summary>
        /// The names below are other names of the styles above: the one-pixel flat and thin
        /// styles draw as Solid, the two-pixel flat style as DoubleSolid, the thin 3D styles as
        /// RaisedInner and the shadow as SunkenInner. ArrangeTopAndLeftSides adds nothing when
        /// combined with a style.
        /// </summary>
        Flat = Solid,
        Flat1Pixel = Solid,
        Single = Solid,
        Thin = Solid,
        ThinLine = Solid,
        ThinSolid = Solid,
        Custom = Solid,
        Flat2Pixel = DoubleSolid,
        RaisedFlat = Raised,
        RaisedThin = RaisedInner,
        Thin3DRaised = RaisedInner,
        Shadow = SunkenInner,
        ArrangeTopAndLeftSides = None,
    }
    /// <summary>
    /// Normal is 0 and therefore the default. The two bump styles describe curve shapes for a
    /// two-color blend; they are not extra colors.
    /// </summary>
    public enum TwoColorLinearGradientStyle {
        Normal = 0,
        TriangleBump = 1,
        SigmaBellBump = 2,
        /// <summary>
        /// Other names of the styles above. The direction of a gradient comes from its angle, so
        /// the linear, solid and directional names all blend like Normal; the centered one peaks
        /// in the middle like TriangleBump.
        /// </summary>
        Linear = Normal,
        Solid = Normal,
        Vertical = Normal,
        TopLeftToBottomRight = Normal,
        VerticalCentered = TriangleBump,
    }
    /// <summary>
    /// Top is 0, so an unset field aligns to the top.
    /// </summary>
    public enum VerticalAlignment {
        Top = 0,
        Middle = 1,
        Bottom = 2,
    }
    /// <summary>
    /// Light is 0, so an uninitialized intent reads as Light, not Dark.
    /// </summary>
    public enum WindowsColorSchemeIntent {
        Light = 0,
        Dark = 1,
    }
}
namespace QuaneniaSoftware.UI.WinForms.Drawing.Xaml {
    /// <summary>
    /// This interface is internal, so geometry commands can only be implemented inside this
    /// assembly. Each command appends itself to the builder, and commands must be applied in
    /// sequence order to reproduce the path.
    /// </summary>
    internal interface IXamlGeometryCommand {
        void AddToPath(XamlGraphicsPathBuilder builder);
    }
}
namespace QuaneniaSoftware.UI.WinForms.Input {
    public interface ICommand {
        /// <summary>
        /// Raise this whenever the result of CanExecute may have changed, so that bound controls
        /// re-query it.
        /// </summary>
        event System.EventHandler CanExecuteChanged;
        bool CanExecute(object parameter);
        void Execute(object parameter);
    }
    // Rival copy of ICommand<T>: Input/CommandTypes.cs holds the same interface and is the one built;
    // two types of one name cannot both compile, so this copy stays out of the build.
#if SHARED_RIVAL_COPIES
    /// <summary>
    /// The typed overloads sit beside the object overloads inherited from ICommand, so an
    /// implementer provides both pairs. A call whose argument is statically a T binds to the typed
    /// overload, while a call through ICommand always reaches the object one.
    /// </summary>
    public interface ICommand<T> : ICommand {
        bool CanExecute(T parameter);
        void Execute(T parameter);
    }
#endif
    // Rival copy of InputAdapterEventKinds: Input/InputAdapter.cs holds the fuller enum (with Any) and is the one
    // built; two types of one name cannot both compile, so this copy stays out of the build.
#if SHARED_RIVAL_COPIES
    [System.Flags]
    public enum InputAdapterEventKinds {
        None = 0,
        PointerCaptureLost = 1,
        PointerEntered = 2,
        PointerExited = 4,
        PointerMoved = 8,
        PointerPressed = 16,
        PointerReleased = 32,
        PointerWheelChanged = 64,
        /// <summary>
        /// All is the OR of the seven event bits, from 1 up to 64: 1+2+4+8+16+32+64 = 127. A new
        /// kind takes bit 128, and All must then be raised to 255.
        /// </summary>
        All = 127,
    }
#endif
    /// <summary>
    /// Mouse is 0 and is the value an unset device kind takes.
    /// </summary>
    public enum InputDeviceKind {
        Mouse = 0,
        Stylus = 1,
        Touch = 2,
    }
    /// <summary>
    /// Primary is 0, so a default-valued button kind means the primary button. Other (5) is the
    /// catch-all for buttons not listed.
    /// </summary>
    public enum InputPointerButtonKind {
        Primary = 0,
        Secondary = 1,
        Middle = 2,
        Extended1 = 3,
        Extended2 = 4,
        Other = 5,
        Left = Primary,
        Right = Secondary,
    }
    [System.Flags]
    public enum ModifierKeys {
        None = 0,
        Control = 1,
        Shift = 2,
        Alt = 4,
    }
    /// <summary>
    /// Members are plain sequential values, not bits, so a single MouseAction cannot hold two
    /// actions at once. None is 0 and is the default of an unset field.
    /// </summary>
    public enum MouseAction {
        None = 0,
        LeftClick = 1,
        RightClick = 2,
        MiddleClick = 3,
        WheelClick = 4,
        LeftDoubleClick = 5,
        RightDoubleClick = 6,
        MiddleDoubleClick = 7,
        WheelDoubleClick = 8,
    }
}
namespace QuaneniaSoftware.UI.WinForms.Services {
    public interface IDesignerSafeSelectFilePromptBuilder<TOptions, TResult> where TOptions : ISelectFileOptions where TResult : ISelectFileResult<TOptions> {
        TOptions Options { get; }
        System.Threading.Tasks.Task<TResult> ShowAsync();
        /// <summary>
        /// This overload returns nothing and delivers the result through resultHandler instead of a
        /// Task. The shown contract does not state on which thread the handler runs.
        /// </summary>
        void ShowAsync(System.Action<TResult> resultHandler);
    }
    public interface IDesignerSafeUserPromptService {
        void AddOwnerProvider(IUserPromptOwnerProvider ownerProvider);
        IDesignerSafeOpenFilePromptBuilder BuildOpenFilePrompt();
        IDesignerSafeSaveFilePromptBuilder BuildSaveFilePrompt();
        void RemoveOwnerProvider(IUserPromptOwnerProvider ownerProvider);
        void ShowError(string message);
        /// <summary>
        /// The overloads take an exception alone, a message alone, or both; which text is shown is
        /// left to the implementation.
        /// </summary>
        void ShowError(System.Exception ex);
        void ShowError(System.Exception ex, string message);
        System.Threading.Tasks.Task<IOpenFileResult> ShowFileOpenAsync(IOpenFileOptions options);
        void ShowFileOpenAsync(IOpenFileOptions options, System.Action<IOpenFileResult> handler);
        System.Threading.Tasks.Task<ISaveFileResult> ShowFileSaveAsync(ISaveFileOptions options);
        void ShowFileSaveAsync(ISaveFileOptions options, System.Action<ISaveFileResult> handler);
        void ShowMessage(string message);
        void ShowMessage(string message, string caption);
        /// <summary>
        /// The callback overloads return nothing. The DialogResult reaches the caller only through
        /// handler, so a null handler leaves the result unobserved.
        /// </summary>
        void ShowMessageBoxAsync(string message, string caption, System.Windows.Forms.MessageBoxButtons buttons, System.Action<System.Windows.Forms.DialogResult> handler);
        void ShowMessageBoxAsync(string message, string caption, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon, System.Action<System.Windows.Forms.DialogResult> handler);
        void ShowMessageBoxAsync(string message, string caption, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon, System.Windows.Forms.MessageBoxDefaultButton defaultButton, System.Action<System.Windows.Forms.DialogResult> handler);
        System.Threading.Tasks.Task<System.Windows.Forms.DialogResult> ShowMessageBoxAsync(string message, string caption, System.Windows.Forms.MessageBoxButtons buttons);
        System.Threading.Tasks.Task<System.Windows.Forms.DialogResult> ShowMessageBoxAsync(string message, string caption, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon);
        System.Threading.Tasks.Task<System.Windows.Forms.DialogResult> ShowMessageBoxAsync(string message, string caption, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon, System.Windows.Forms.MessageBoxDefaultButton defaultButton);
        void ShowWarning(string message);
        void ShowWarning(string message, string caption);
    }
    public interface IOpenFileOptions : ISelectFileOptions {
        /// <summary>
        /// FileNames is an array, so it can hold every selection when Multiselect is true, while
        /// FileName on the base options holds a single name.
        /// </summary>
        string[] FileNames { get; set; }
        bool Multiselect { get; set; }
    }
    public interface ISaveFileOptions : ISelectFileOptions {
        /// <summary>
        /// CreatePrompt and OverwritePrompt apply to saving only, so they live here rather than on
        /// the shared select options.
        /// </summary>
        bool CreatePrompt { get; set; }
        bool OverwritePrompt { get; set; }
    }
    public interface ISelectFileOptions {
        bool AddExtension { get; set; }
        bool CheckFileExists { get; set; }
        bool CheckPathExists { get; set; }
        string DefaultExt { get; set; }
        string FileName { get; set; }
        string Filter { get; set; }
        int FilterIndex { get; set; }
        string InitialDirectory { get; set; }
        bool RestoreDirectory { get; set; }
        string Title { get; set; }
    }
    /// <summary>
    /// This adds a blocking Show to the builder; the inherited base interface offers only ShowAsync
    /// in its Task and callback forms.
    /// </summary>
    public interface ISelectFilePromptBuilder<TOptions, TResult> : IDesignerSafeSelectFilePromptBuilder<TOptions, TResult> where TOptions : ISelectFileOptions where TResult : ISelectFileResult<TOptions> {
        TResult Show();
    }
    public interface ISelectFileResult {
        System.Windows.Forms.DialogResult DialogResult { get; }
    }
    /// <summary>
    /// Options are carried back with the result, so a caller can read values the prompt filled in,
    /// such as the chosen file name, from the same options object type it passed in.
    /// </summary>
    public interface ISelectFileResult<TOptions> : ISelectFileResult where TOptions : ISelectFileOptions {
        TOptions Options { get; }
    }
    /// <summary>
    /// Several providers can be registered through AddOwnerProvider, and each reports a Priority.
    /// How providers are ranked is decided by the service implementation.
    /// </summary>
    public interface IUserPromptOwnerProvider {
        /// <summary>
        /// This may return null if the provider has no window to offer; callers of the interface
        /// should allow for that.
        /// </summary>
        System.Windows.Forms.IWin32Window GetDialogOwnerWindow();
        int Priority { get; }
    }
    /// <summary>
    /// BuildOpenFilePrompt and BuildSaveFilePrompt here hide the base members of the same name with
    /// narrower return types. A caller holding only IDesignerSafeUserPromptService gets the base
    /// builders, which have no synchronous Show. An implementer must supply both versions, at least
    /// one of them explicitly.
    /// </summary>
    public interface IUserPromptService : IDesignerSafeUserPromptService {
        IOpenFilePromptBuilder BuildOpenFilePrompt();
        ISaveFilePromptBuilder BuildSaveFilePrompt();
        System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.Form form);
        System.Threading.Tasks.Task<System.Windows.Forms.DialogResult> ShowDialogAsync(System.Windows.Forms.Form form);
        IOpenFileResult ShowFileOpen(IOpenFileOptions options);
        ISaveFileResult ShowFileSave(ISaveFileOptions options);
        System.Windows.Forms.DialogResult ShowMessageBox(string message, string caption, System.Windows.Forms.MessageBoxButtons buttons);
        System.Windows.Forms.DialogResult ShowMessageBox(string message, string caption, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon);
        System.Windows.Forms.DialogResult ShowMessageBox(string message, string caption, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon, System.Windows.Forms.MessageBoxDefaultButton defaultButton);
        System.Windows.Forms.DialogResult ShowMessageBox(System.Windows.Forms.IWin32Window owner, string message, string caption, System.Windows.Forms.MessageBoxButtons buttons);
        System.Windows.Forms.DialogResult ShowMessageBox(System.Windows.Forms.IWin32Window owner, string message, string caption, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon);
        System.Windows.Forms.DialogResult ShowMessageBox(System.Windows.Forms.IWin32Window owner, string message, string caption, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon, System.Windows.Forms.MessageBoxDefaultButton defaultButton);
    }
}
namespace QuaneniaSoftware.Win32 {
    public interface IMouseHookCallback {
        void OnMouseHookEvent(MouseHookEventArgs e);
    }
    /// <summary>
    /// Unlike EventHandler, this delegate returns bool. If several handlers are combined into one
    /// multicast delegate, invoking it returns only the last handler's result, so any caller that
    /// needs every answer must walk GetInvocationList itself.
    /// </summary>
    public delegate bool MouseHookEventHandler(object sender, MouseHookEventArgs e);
}
