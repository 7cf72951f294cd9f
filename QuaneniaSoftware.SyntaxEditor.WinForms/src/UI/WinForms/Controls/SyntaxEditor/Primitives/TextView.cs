/*
 * Defines an abstract base for an editor text view that links the editor control, a layout
 * manager, a drawing canvas and the view's cached display defaults. The constructor requires a
 * non-null editor and builds a classification provider from the editor's registry, an extension
 * host, a layout manager seeded with the initial snapshot, an empty view line collection and a
 * canvas whose Draw event is forwarded to the extension host. Default colors, font family, size,
 * style and weight, plus measured line height and character and space widths, are resolved on
 * first read, cached in fields and cleared together by ResetDefaults. Line queries and the
 * VisibleViewLines getter run the layout manager's measure pass first, so they see current layout.
 * A scroll state change invalidates that measure unless it is made through SetScrollStateSilently.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives {
    using QuaneniaSoftware.Internal;
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.Text.Tagging;
    using QuaneniaSoftware.Text.Utility;
    using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
    using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
    using QuaneniaSoftware.UI.WinForms.Drawing;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using Padding = QuaneniaSoftware.UI.WinForms.Drawing.Padding;
    
    /// <summary>
    /// Subclasses supply the tag aggregators, the coordinate transforms, the text area geometry,
    /// the word wrap mode and whether the editor's Font feeds the font defaults. The base class
    /// supplies default caching, line lookup and navigation, scroll state tracking and events.
    /// </summary>
    public abstract class TextView : QuaneniaSoftware.UI.WinForms.Controls.Primitives.UIElement, ITextView, INotifyPropertyChanged {
        
        /// <summary>
        /// Each accessor reads the current delegate, builds the combined or reduced delegate and
        /// swaps it in with CompareExchange only if the field still holds the value that was read.
        /// Otherwise it retries with the newer value CompareExchange returned. This way concurrent
        /// subscribe and unsubscribe calls do not overwrite each other's handlers.
        /// </summary>
        public event EventHandler Closed {
            add {
                EventHandler eventHandler = this.closed;
                EventHandler eventHandler2;
                do {
                    eventHandler2 = eventHandler;
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.closed, eventHandler2 + value, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            remove {
                EventHandler eventHandler = this.closed;
                EventHandler eventHandler2;
                do {
                    eventHandler2 = eventHandler;
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.closed, eventHandler2 - value, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }
        
        /// <summary>
        /// Assign through the CanvasControl property rather than this field, so the Draw handler
        /// moves with the canvas.
        /// </summary>
        private CanvasControl canvasControl;
        
        private ExtensionHost extensionHost;
        
        /// <summary>
        /// A null value means the color has not been resolved yet; the DefaultBackgroundColor
        /// getter fills it and ResetDefaults clears it.
        /// </summary>
        private Nullable<Color> defaultBackgroundColor;
        
        /// <summary>
        /// A value of zero or less means not yet measured; MeasureDefaultText writes this and the
        /// other two measured fields together.
        /// </summary>
        private int defaultCharacterWidth;
        
        private string defaultFontFamilyName;
        
        private float defaultFontSize;
        
        private Nullable<FontStyles> defaultFontStyle;
        
        private Nullable<FontWeights> defaultFontWeight;
        
        private Nullable<Color> defaultForegroundColor;
        
        private int defaultLineHeight;
        
        private int defaultSpaceWidth;
        
        /// <summary>
        /// True only while SetScrollStateSilently is assigning ScrollState.
        /// OnScrollStatePropertyChanged reads it to skip invalidating the measure.
        /// </summary>
        private bool isSettingScrollState;
        
        private PropertyDictionary properties;
        
        private SyntaxEditor syntaxEditor;
        
        private DisplayItemClassificationTypeProvider displayItemClassificationTypeProvider;
        
        private Guid uniqueId;
        
        private TextAreaLayoutManager renderManager;
        
        /// <summary>
        /// Starts as an empty ViewLineCollection. GetViewLine matches against it and uses IndexOf
        /// on it, so it must hold the lines of the latest layout.
        /// </summary>
        private ITextViewLineCollection visibleViewLines;
        
        private readonly IHighlightingStyleRegistry highlightingStyleRegistry;
        
        private EventHandler closed;
        
        private EventHandler marginsDestroyed;
        
        private EventHandler scrollBarUpdateRequested;
        
        private EventHandler<TextViewTextAreaLayoutEventArgs> textAreaLayout;
        
        private TextViewScrollState scrollState;
        
        private PropertyChangedEventHandler propertyChanged;
        
        /// <summary>
        /// Static and shared by every view; read without locking by IsSharedInstanceNull and
        /// GetSharedInstance.
        /// </summary>
        internal static TextView sharedInstance;

        /// <summary>
        /// RuntimeInitializer runs first, before any check. With a null editor, the properties and
        /// id are set and then ArgumentNullException is thrown. The layout manager receives this
        /// view before the canvas exists, so it must not draw during construction.
        /// </summary>
        protected TextView(SyntaxEditor syntaxEditor, ITextSnapshot initialSnapshot) {
            QuaneniaSoftware.Internal.RuntimeInitializer.Initialize();
            this.properties = new PropertyDictionary();
            this.uniqueId = Guid.NewGuid();
            if (syntaxEditor != null) {
                this.syntaxEditor = syntaxEditor;
                // The provider is built from the editor's resolved registry, so the editor must be
                // assigned and usable before this line.
                this.displayItemClassificationTypeProvider = new DisplayItemClassificationTypeProvider(syntaxEditor.HighlightingStyleRegistryResolved);
                this.extensionHost = new ExtensionHost(this);
                // No initial size is passed, so the layout manager starts without a fixed viewport
                // size.
                this.renderManager = new TextAreaLayoutManager(this, initialSnapshot, default(Nullable<System.Drawing.Size>));
                this.visibleViewLines = new ViewLineCollection();
                // Goes through the property setter, so the new canvas's Draw event is hooked to
                // OnCanvasControlDraw.
                this.CanvasControl = new TextViewCanvasControl(this);
                return;
            }
            throw new ArgumentNullException(QuaneniaSoftware.Internal.EncodedStrings.Get(29668));
        }
        
        /// <summary>
        /// Reassigning the same instance does nothing. Otherwise the old canvas is unhooked before
        /// the new one is hooked, so at most one canvas forwards Draw to this view. A null value
        /// leaves no canvas hooked.
        /// </summary>
        internal CanvasControl CanvasControl {
            get {
                return this.canvasControl;
            }
            private set {
                if (object.ReferenceEquals(this.canvasControl, value)) {
                    return;
                }
                if (this.canvasControl != null) {
                    this.canvasControl.Draw -= new System.EventHandler<CanvasDrawEventArgs>(this.OnCanvasControlDraw);
                }
                this.canvasControl = value;
                if (this.canvasControl != null) {
                    this.canvasControl.Draw += new System.EventHandler<CanvasDrawEventArgs>(this.OnCanvasControlDraw);
                }
            }
        }
        
        internal ExtensionHost ExtensionHost {
            get {
                return this.extensionHost;
            }
        }
        
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId="QuaneniaSoftware.Windows.Controls.Rendering.CanvasControl.CreateTextLayout(System.String," +
            "System.Single,System.String,System.Single,System.Windows.Media.Color)")]
        private void MeasureDefaultText() {
            if (this.canvasControl != null) {
                using (ITextLayout layout = this.canvasControl.CreateTextLayout(QuaneniaSoftware.Internal.EncodedStrings.Get(38156), float.MaxValue, this.DefaultFontFamilyName, this.DefaultFontSize, System.Drawing.Color.Black)) {
                    // Reads Lines[0] directly, so the layout must produce at least one line for
                    // the sample text.
                    ITextLayoutLine line = layout.Lines[0];
                    this.defaultLineHeight = line.Height;
                    this.defaultCharacterWidth = line.Width;
                    this.defaultSpaceWidth = layout.SpaceWidth;
                }
            }
        }
        
        /// <summary>
        /// Clears every cached default so the next read recomputes it.
        /// </summary>
        internal void ResetDefaults() {
            this.defaultBackgroundColor = default(Nullable<Color>);
            this.defaultForegroundColor = default(Nullable<Color>);
            this.defaultFontFamilyName = null;
            this.defaultFontSize = 0;
            this.defaultFontStyle = default(Nullable<FontStyles>);
            this.defaultFontWeight = default(Nullable<FontWeights>);
            this.defaultCharacterWidth = 0;
            this.defaultLineHeight = 0;
            this.defaultSpaceWidth = 0;
        }
        
        internal bool IsSettingScrollState {
            get {
                return this.isSettingScrollState;
            }
        }
        
        /// <summary>
        /// Drawing reaches adornments and other extensions only through this handler; without an
        /// extension host the event is ignored.
        /// </summary>
        private void OnCanvasControlDraw(object sender, CanvasDrawEventArgs e) {
            if (this.extensionHost != null) {
                this.extensionHost.OnDraw(e);
            }
        }
        
        /// <summary>
        /// Returns false, and raises nothing, when the new state equals the current one. Otherwise
        /// the flag makes OnScrollStatePropertyChanged skip the measure invalidation, while
        /// PropertyChanged is still raised. The finally block clears the flag even if the setter or
        /// a handler throws, so later changes invalidate again.
        /// </summary>
        internal bool SetScrollStateSilently(TextViewScrollState newState) {
            if (this.ScrollState == newState) {
                return false;
            }
            try {
                this.isSettingScrollState = true;
                this.ScrollState = newState;
                return true;
            }
            finally {
                this.isSettingScrollState = false;
            }
        }
        
        internal DisplayItemClassificationTypeProvider DisplayItemClassificationTypeProvider {
            get {
                return this.displayItemClassificationTypeProvider;
            }
        }
        
        internal TextAreaLayoutManager RenderManager {
            get {
                return this.renderManager;
            }
        }
        
        protected internal virtual bool ArePartiallyVisibleViewLinesAllowed {
            get {
                return true;
            }
        }
        
        /// <summary>
        /// Null only when no layout manager exists. The constructor creates one on every path that
        /// does not throw.
        /// </summary>
        public ITextSnapshot CurrentSnapshot {
            get {
                if (this.renderManager == null) {
                    return null;
                }
                return this.renderManager.Snapshot;
            }
        }
        
        /// <summary>
        /// Resolution order: the cached value, then the editor's BackColor if it is not empty, then
        /// the plain-text style's background, then the provider's color for a fixed key, then
        /// white. For example, an empty BackColor and no plain-text style lead to the provider, and
        /// a null from the provider gives White. The first value found is cached, so later changes
        /// to these sources are seen only after ResetDefaults.
        /// </summary>
        public Color DefaultBackgroundColor {
            get {
                if (this.defaultBackgroundColor.HasValue) {
                    return this.defaultBackgroundColor.Value;
                }
                Color backColor = this.SyntaxEditor.BackColor;
                if (!backColor.IsEmpty) {
                    this.defaultBackgroundColor = backColor;
                }
                if (!this.defaultBackgroundColor.HasValue) {
                    IHighlightingStyle style = this.HighlightingStyleRegistry[DisplayItemClassificationTypes.PlainText];
                    if (style != null) {
                        this.defaultBackgroundColor = style.Background;
                    }
                }
                if (this.defaultBackgroundColor.HasValue) {
                    return this.defaultBackgroundColor.Value;
                }
                this.defaultBackgroundColor = DisplayItemClassificationTypeProvider.GetBackColor(QuaneniaSoftware.Internal.EncodedStrings.Get(24896), default(Nullable<bool>)).GetValueOrDefault(System.Drawing.Color.White);
                return this.defaultBackgroundColor.Value;
            }
        }
        
        /// <summary>
        /// If measuring yields nothing, for example because there is no canvas, this returns 7
        /// without caching it. A later read then tries to measure again.
        /// </summary>
        public int DefaultCharacterWidth {
            get {
                if (this.defaultCharacterWidth <= 0) {
                    this.MeasureDefaultText();
                }
                if (this.defaultCharacterWidth > 0) {
                    return this.defaultCharacterWidth;
                }
                return 7;
            }
        }
        
        /// <summary>
        /// The plain-text style is checked before the editor's Font, the reverse of the color
        /// getters. The editor's font family is used only when UseSyntaxEditorDisplayItemProperties
        /// is true, and the provider's default family is the last resort.
        /// </summary>
        public string DefaultFontFamilyName {
            get {
                if (!string.IsNullOrEmpty(this.defaultFontFamilyName)) {
                    return this.defaultFontFamilyName;
                }
                if (string.IsNullOrEmpty(this.defaultFontFamilyName)) {
                    IHighlightingStyle style = this.HighlightingStyleRegistry[DisplayItemClassificationTypes.PlainText];
                    if (style != null) {
                        this.defaultFontFamilyName = style.FontFamilyName;
                    }
                }
                if (string.IsNullOrEmpty(this.defaultFontFamilyName) && this.UseSyntaxEditorDisplayItemProperties) {
                    System.Drawing.Font textAreaFont = this.SyntaxEditor.Font;
                    if (textAreaFont != null) {
                        if (textAreaFont.FontFamily != null) {
                            this.defaultFontFamilyName = textAreaFont.FontFamily.Name;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(this.defaultFontFamilyName)) {
                    return this.defaultFontFamilyName;
                }
                this.defaultFontFamilyName = DisplayItemClassificationTypeProvider.DefaultFontFamilyName;
                return this.defaultFontFamilyName;
            }
        }
        
        /// <summary>
        /// A size of zero or less counts as unset at every step. For example, a style size of 0
        /// with an editor font of 10 gives 10, but only if UseSyntaxEditorDisplayItemProperties is
        /// true; otherwise the provider's default size is used.
        /// </summary>
        public float DefaultFontSize {
            get {
                if (this.defaultFontSize <= 0) {
                    IHighlightingStyle style = this.HighlightingStyleRegistry[DisplayItemClassificationTypes.PlainText];
                    if (style != null) {
                        this.defaultFontSize = style.FontSize;
                    }
                    if (this.UseSyntaxEditorDisplayItemProperties && (this.defaultFontSize <= 0)) {
                        System.Drawing.Font textAreaFont = this.SyntaxEditor.Font;
                        if (textAreaFont != null) {
                            this.defaultFontSize = textAreaFont.Size;
                        }
                    }
                    if (this.defaultFontSize <= 0) {
                        this.defaultFontSize = DisplayItemClassificationTypeProvider.DefaultFontSize;
                    }
                }
                return this.defaultFontSize;
            }
        }
        
        /// <summary>
        /// The style's Italic is a three-state value: null leaves the decision to the editor font,
        /// and an explicit false gives Normal even when the editor font is italic. Only italic
        /// versus normal is produced, and Normal is the final fallback.
        /// </summary>
        public FontStyles DefaultFontStyle {
            get {
                if (this.defaultFontStyle.HasValue) {
                    return this.defaultFontStyle.Value;
                }
                IHighlightingStyle style = this.HighlightingStyleRegistry[DisplayItemClassificationTypes.PlainText];
                if (style != null) {
                    Nullable<bool> isItalic = style.Italic;
                    if (isItalic.HasValue) {
                        this.defaultFontStyle = (isItalic.Value ? FontStyles.Italic : FontStyles.Normal);
                    }
                }
                if (this.UseSyntaxEditorDisplayItemProperties && !this.defaultFontStyle.HasValue) {
                    System.Drawing.Font textAreaFont = this.SyntaxEditor.Font;
                    if (textAreaFont != null) {
                        this.defaultFontStyle = (textAreaFont.Italic ? FontStyles.Italic : FontStyles.Normal);
                    }
                }
                if (this.defaultFontStyle.HasValue) {
                    return this.defaultFontStyle.Value;
                }
                this.defaultFontStyle = FontStyles.Normal;
                return this.defaultFontStyle.Value;
            }
        }
        
        /// <summary>
        /// Same precedence as DefaultFontStyle, applied to the Bold flag: an explicit style value
        /// wins, then the editor font when UseSyntaxEditorDisplayItemProperties is true, then
        /// Normal.
        /// </summary>
        public FontWeights DefaultFontWeight {
            get {
                if (this.defaultFontWeight.HasValue) {
                    return this.defaultFontWeight.Value;
                }
                IHighlightingStyle style = this.HighlightingStyleRegistry[DisplayItemClassificationTypes.PlainText];
                if (style != null) {
                    Nullable<bool> isBold = style.Bold;
                    if (isBold.HasValue) {
                        this.defaultFontWeight = (isBold.Value ? FontWeights.Bold : FontWeights.Normal);
                    }
                }
                if (this.UseSyntaxEditorDisplayItemProperties && !this.defaultFontWeight.HasValue) {
                    System.Drawing.Font textAreaFont = this.SyntaxEditor.Font;
                    if (textAreaFont != null) {
                        this.defaultFontWeight = (textAreaFont.Bold ? FontWeights.Bold : FontWeights.Normal);
                    }
                }
                if (this.defaultFontWeight.HasValue) {
                    return this.defaultFontWeight.Value;
                }
                this.defaultFontWeight = FontWeights.Normal;
                return this.defaultFontWeight.Value;
            }
        }
        
        /// <summary>
        /// A printer view skips the editor's ForeColor and goes straight to the plain-text style.
        /// For the provider lookup it passes false as the flag instead of null, and the final
        /// fallback is black.
        /// </summary>
        public Color DefaultForegroundColor {
            get {
                if (this.defaultForegroundColor.HasValue) {
                    return this.defaultForegroundColor.Value;
                }
                bool isPrinterView = this is IPrinterView;
                if (!isPrinterView) {
                    System.Drawing.Color foreColor = this.SyntaxEditor.ForeColor;
                    if (!foreColor.IsEmpty) {
                        this.defaultForegroundColor = foreColor;
                    }
                }
                if (!this.defaultForegroundColor.HasValue) {
                    IHighlightingStyle style = this.HighlightingStyleRegistry[DisplayItemClassificationTypes.PlainText];
                    if (style != null) {
                        this.defaultForegroundColor = style.Foreground;
                    }
                }
                if (this.defaultForegroundColor.HasValue) {
                    return this.defaultForegroundColor.Value;
                }
                Nullable<bool> printerFlag = (isPrinterView ? new Nullable<bool>(false) : default(Nullable<bool>));
                this.defaultForegroundColor = DisplayItemClassificationTypeProvider.GetForeColor(QuaneniaSoftware.Internal.EncodedStrings.Get(24896), printerFlag).GetValueOrDefault(System.Drawing.Color.Black);
                return this.defaultForegroundColor.Value;
            }
        }
        
        /// <summary>
        /// Unlike the width getters, this has no fallback: it returns 0 when no measurement could
        /// be made, so callers that divide by it must handle zero.
        /// </summary>
        public int DefaultLineHeight {
            get {
                if (this.defaultLineHeight <= 0) {
                    this.MeasureDefaultText();
                }
                return this.defaultLineHeight;
            }
        }
        
        /// <summary>
        /// Falls back to 7 without caching it, as DefaultCharacterWidth does, so a later read
        /// measures again once a canvas exists.
        /// </summary>
        public int DefaultSpaceWidth {
            get {
                if (this.defaultSpaceWidth <= 0) {
                    this.MeasureDefaultText();
                }
                if (this.defaultSpaceWidth > 0) {
                    return this.defaultSpaceWidth;
                }
                return 7;
            }
        }
        
        /// <summary>
        /// Uses far affinity, which decides the line when an offset sits on a boundary between two
        /// view lines.
        /// </summary>
        public ITextViewLine GetViewLine(int offset) {
            return this.GetViewLine(offset, true);
        }
        
        /// <summary>
        /// Measures first so the layout is current, then asks the layout manager for the line at
        /// the offset. If a visible line has the same start position and the same end including the
        /// terminator, that instance is returned instead. This matters because the delta overload
        /// finds its start with visibleViewLines.IndexOf. Returns null when there is no layout
        /// manager or no line is found.
        /// </summary>
        public ITextViewLine GetViewLine(int offset, bool hasFarAffinity) {
            ITextViewLine line = null;
            if (this.renderManager != null) {
                this.renderManager.PerformMeasure();
                line = this.renderManager.MoveToViewLine(offset, hasFarAffinity);
                if (line == null) {
                    return null;
                }
                foreach (ITextViewLine currLine in this.visibleViewLines) {
                    if (((currLine.EndPositionIncludingLineTerminator == line.EndPositionIncludingLineTerminator) 
                                && (currLine.StartPosition == line.StartPosition))) {
                        return currLine;
                    }
                }
            }
            return line;
        }
        
        public ITextViewLine GetViewLine(TextPosition position) {
            // An empty position becomes offset -1 through PositionToOffset and is passed on as is.
            return this.GetViewLine(this.PositionToOffset(position), position.HasFarAffinity);
        }
        
        public ITextViewLine GetViewLine(ITextViewLine viewLine, int lineDelta) {
            return this.GetViewLine(viewLine, lineDelta, false);
        }
        
        /// <summary>
        /// Uses the visible collection first, then steps one line at a time. Example: with 10
        /// visible lines, index 7 and delta 5, it jumps to index 9 with 3 steps left, then follows
        /// each line's end to the next line while not at the snapshot's end. Backward, index 3 and
        /// delta -5 jumps to index 0 with -2 left. A line not in the collection (index -1) is
        /// stepped from directly.
        /// </summary>
        public ITextViewLine GetViewLine(ITextViewLine viewLine, int lineDelta, bool forceVirtualSpace) {
            int index = this.visibleViewLines.IndexOf(viewLine);
            if ((lineDelta >= 0)) {
                if ((index != -1)) {
                    int visibleLineCount = (this.visibleViewLines.Count - index - 1);
                    if ((lineDelta > visibleLineCount)) {
                        viewLine = this.visibleViewLines[(index + visibleLineCount)];
                        lineDelta = (lineDelta - visibleLineCount);
                    }
                    else {
                        viewLine = this.visibleViewLines[(index + lineDelta)];
                        lineDelta = 0;
                    }
                }
                int snapshotLength = this.CurrentSnapshot.Length;
                // Each step starts at the offset just past the current line's terminator, with far
                // affinity; the loop stops early at the snapshot's end.
                while ((lineDelta > 0) && (viewLine.EndOffset < snapshotLength)) {
                    viewLine = this.GetViewLine(viewLine.EndOffsetIncludingLineTerminator, true);
                    lineDelta--;
                }
                // Leftover forward steps at the document end produce a virtual line past the last
                // line, at character 0. This happens only when forced or when the editor enables
                // virtual space at the document end; otherwise the last real line reached is
                // returned.
                if ((lineDelta > 0) && (forceVirtualSpace || this.SyntaxEditor.IsVirtualSpaceAtDocumentEndEnabled)) {
                    TextPosition position = viewLine.EndPosition;
                    return new ViewLine(this, new TextPosition((position.Line + lineDelta), 0));
                }
            }
            else {
                if ((index != -1)) {
                    if ((-lineDelta > index)) {
                        viewLine = this.visibleViewLines[0];
                        lineDelta = (lineDelta + index);
                    }
                    else {
                        viewLine = this.visibleViewLines[(index + lineDelta)];
                        lineDelta = 0;
                    }
                }
                // Subtracting 1 from a real line's start moves into the previous line's
                // terminator, and the lookup passes false for far affinity. A virtual line beyond
                // the snapshot's line count steps down by line number alone, without touching the
                // snapshot. Stepping stops at offset 0.
                while ((lineDelta < 0) && (viewLine.StartOffset > 0)) {
                    TextPosition position = viewLine.StartPosition;
                    if (viewLine.IsVirtualLine && (position.Line > ((System.Collections.ICollection)this.CurrentSnapshot.Lines).Count)) {
                        viewLine = new ViewLine(this, new TextPosition((position.Line - 1), 0));
                    }
                    else {
                        viewLine = this.GetViewLine((viewLine.StartOffset - (viewLine.IsVirtualLine ? 0 : 1)), false);
                    }
                    lineDelta++;
                }
            }
            return viewLine;
        }
        
        /// <summary>
        /// Each color and font getter reads the plain-text style through this property, so an
        /// override changes where those defaults come from.
        /// </summary>
        public virtual IHighlightingStyleRegistry HighlightingStyleRegistry {
            get {
                return this.highlightingStyleRegistry;
            }
        }
        
        /// <summary>
        /// Does nothing before a canvas is assigned.
        /// </summary>
        public void InvalidateRender() {
            if (this.canvasControl != null) {
                this.canvasControl.InvalidateRender();
            }
        }
        
        /// <summary>
        /// Reading this resolves and caches DefaultBackgroundColor if it is not cached yet.
        /// </summary>
        public bool IsDefaultBackgroundColorLight {
            get {
                return UIColor.FromColor(this.DefaultBackgroundColor).IsLight;
            }
        }
        
        /// <summary>
        /// Clamps the offset to the range 0 to the snapshot length before converting. For example,
        /// -5 becomes 0 and length+10 becomes the length. Requires a non-null snapshot.
        /// </summary>
        public TextPosition OffsetToPosition(int offset) {
            ITextSnapshot snapshot = this.CurrentSnapshot;
            offset = Math.Max(0, Math.Min(snapshot.Length, offset));
            return snapshot.OffsetToPosition(offset);
        }
        
        protected internal virtual void OnRendered() {
        }
        
        /// <summary>
        /// Called before the text area lays its lines out.
        /// </summary>
        protected internal virtual void OnBeforeLayout() {
        }
        
        /// <summary>
        /// Outside a silent set, the layout manager's measure is invalidated, so the next measured
        /// read lays lines out for the new scroll state. An override that does not call the base
        /// method loses this invalidation.
        /// </summary>
        protected virtual void OnScrollStatePropertyChanged(TextViewScrollState oldValue, TextViewScrollState newValue) {
            if (this.isSettingScrollState) {
                return;
            }
            if ((this.renderManager != null)) {
                this.renderManager.InvalidateMeasure();
            }
        }
        
        /// <summary>
        /// Forces the measure pass now, rather than waiting for a measured read such as GetViewLine
        /// or VisibleViewLines. Does nothing without a layout manager.
        /// </summary>
        public void PerformLayout() {
            if (this.renderManager == null) {
                return;
            }
            this.renderManager.PerformMeasure();
        }
        
        public int PositionToOffset(TextPosition position) {
            if (position.IsEmpty) {
                return -1;
            }
            ITextSnapshot snapshot = this.CurrentSnapshot;
            if ((position.Line < ((System.Collections.ICollection)snapshot.Lines).Count)) {
                return snapshot.PositionToOffset(new TextPosition(position.Line, position.Character));
            }
            return snapshot.Length;
        }
        
        public PropertyDictionary Properties {
            get {
                return this.properties;
            }
        }
        
        protected internal virtual TextRange RenderableTextRange {
            get {
                return TextRange.Deleted;
            }
        }
        
        public SyntaxEditor SyntaxEditor {
            get {
                return this.syntaxEditor;
            }
        }
        
        public virtual Padding TextAreaPadding {
            get {
                return default(Padding);
            }
        }
        
        internal Padding BorderPadding {
            get {
                return new Padding(1);
            }
        }
        
        public Guid UniqueId {
            get {
                return this.uniqueId;
            }
        }
        
        /// <summary>
        /// Reading this can trigger a layout pass. Once the view is disposed, it returns the last
        /// collection without measuring. The internal setter replaces the collection without
        /// raising any notification.
        /// </summary>
        public ITextViewLineCollection VisibleViewLines {
            get {
                if ((this.renderManager != null) 
                            && (!this.IsDisposed)) {
                    this.renderManager.PerformMeasure();
                }
                return this.visibleViewLines;
            }
            internal set {
                this.visibleViewLines = value;
            }
        }
        
        public IUIElement VisualElement {
            get {
                return this;
            }
        }
        
        /// <summary>
        /// Uses the editor's value, and 2 only when there is no editor.
        /// </summary>
        protected internal virtual int WrappedLineIndentAmount {
            get {
                SyntaxEditor editor = this.syntaxEditor;
                if (editor != null) {
                    return editor.WrappedLineIndentAmount;
                }
                return 2;
            }
        }
        
        /// <summary>
        /// Uses the same lock-free CompareExchange retry as the Closed event.
        /// </summary>
        public event EventHandler MarginsDestroyed {
            add {
                EventHandler eventHandler = this.marginsDestroyed;
                EventHandler eventHandler2;
                do {
                    eventHandler2 = eventHandler;
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.marginsDestroyed, eventHandler2 + value, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            remove {
                EventHandler eventHandler = this.marginsDestroyed;
                EventHandler eventHandler2;
                do {
                    eventHandler2 = eventHandler;
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.marginsDestroyed, eventHandler2 - value, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }
        
        /// <summary>
        /// Uses the same lock-free CompareExchange retry as the Closed event.
        /// </summary>
        public event EventHandler ScrollBarUpdateRequested {
            add {
                EventHandler eventHandler = this.scrollBarUpdateRequested;
                EventHandler eventHandler2;
                do {
                    eventHandler2 = eventHandler;
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.scrollBarUpdateRequested, eventHandler2 + value, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            remove {
                EventHandler eventHandler = this.scrollBarUpdateRequested;
                EventHandler eventHandler2;
                do {
                    eventHandler2 = eventHandler;
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.scrollBarUpdateRequested, eventHandler2 - value, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }
        
        /// <summary>
        /// Uses the same lock-free CompareExchange retry as the Closed event.
        /// </summary>
        public event EventHandler<TextViewTextAreaLayoutEventArgs> TextAreaLayout {
            add {
                EventHandler<TextViewTextAreaLayoutEventArgs> eventHandler = this.textAreaLayout;
                EventHandler<TextViewTextAreaLayoutEventArgs> eventHandler2;
                do {
                    eventHandler2 = eventHandler;
                    eventHandler = Interlocked.CompareExchange<EventHandler<TextViewTextAreaLayoutEventArgs>>(ref this.textAreaLayout, eventHandler2 + value, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            remove {
                EventHandler<TextViewTextAreaLayoutEventArgs> eventHandler = this.textAreaLayout;
                EventHandler<TextViewTextAreaLayoutEventArgs> eventHandler2;
                do {
                    eventHandler2 = eventHandler;
                    eventHandler = Interlocked.CompareExchange<EventHandler<TextViewTextAreaLayoutEventArgs>>(ref this.textAreaLayout, eventHandler2 - value, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }
        
        /// <summary>
        /// The Raise methods are the internal entry points; each goes through the virtual On
        /// method, so a subclass override runs before, or instead of, the handlers.
        /// </summary>
        internal void RaiseClosed() {
            this.OnClosed(new EventArgs());
        }
        
        internal void RaiseMarginsDestroyed() {
            this.OnMarginsDestroyed(new EventArgs());
        }
        
        internal void RaiseScrollBarUpdateRequested() {
            EventArgs e = new EventArgs();
            this.OnScrollBarUpdateRequested(e);
        }
        
        internal void RaiseTextAreaLayout(TextViewTextAreaLayoutEventArgs e) {
            this.OnTextAreaLayout(e);
        }
        
        /// <summary>
        /// The delegate is copied to a local first, so an unsubscribe between the null check and
        /// the call cannot leave a null to invoke. The same holds for the other On methods below.
        /// </summary>
        protected virtual void OnClosed(EventArgs e) {
            EventHandler eventHandler = this.closed;
            if (eventHandler != null) {
                eventHandler(this, e);
            }
        }
        
        protected virtual void OnMarginsDestroyed(EventArgs e) {
            EventHandler eventHandler = this.marginsDestroyed;
            if (eventHandler != null) {
                eventHandler(this, e);
            }
        }
        
        protected virtual void OnScrollBarUpdateRequested(EventArgs e) {
            EventHandler eventHandler = this.scrollBarUpdateRequested;
            if (eventHandler != null) {
                eventHandler(this, e);
            }
        }
        
        protected virtual void OnTextAreaLayout(TextViewTextAreaLayoutEventArgs e) {
            EventHandler<TextViewTextAreaLayoutEventArgs> eventHandler = this.textAreaLayout;
            if (eventHandler != null) {
                eventHandler(this, e);
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged {
            add {
                PropertyChangedEventHandler handler = this.propertyChanged;
                PropertyChangedEventHandler handler2;
                do {
                    handler2 = handler;
                    handler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, handler2 + value, handler2);
                }
                while ((object)handler != handler2);
            }
            remove {
                PropertyChangedEventHandler handler = this.propertyChanged;
                PropertyChangedEventHandler handler2;
                do {
                    handler2 = handler;
                    handler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, handler2 - value, handler2);
                }
                while ((object)handler != handler2);
            }
        }
        
        /// <summary>
        /// The name is passed through unchecked, and handlers receive it as given.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName) {
            this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
        
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
            PropertyChangedEventHandler handler = this.propertyChanged;
            if (handler != null) {
                handler(this, e);
            }
        }
        
        /// <summary>
        /// The order on change is: store the value, run OnScrollStatePropertyChanged (which may
        /// invalidate the measure), then raise PropertyChanged. Assigning an equal value raises
        /// nothing.
        /// </summary>
        public TextViewScrollState ScrollState {
            get {
                return this.scrollState;
            }
            internal set {
                if (this.scrollState != value) {
                    TextViewScrollState oldValue = this.scrollState;
                    this.scrollState = value;
                    this.OnScrollStatePropertyChanged(oldValue, this.scrollState);
                    this.NotifyPropertyChanged(QuaneniaSoftware.Internal.EncodedStrings.Get(38162));
                }
            }
        }
        
        /// <summary>
        /// Fixed at 1 in this class and not virtual.
        /// </summary>
        public int ZoomLevel {
            get {
                return 1;
            }
        }
        
        protected internal abstract QuaneniaSoftware.Text.Tagging.ITagAggregator<QuaneniaSoftware.Text.Tagging.IClassificationTag> ClassificationTagAggregator {
            get;
        }
        
        protected internal abstract void Close();
        
        public abstract ICollapsedRegionManager CollapsedRegionManager {
            get;
        }
        
        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
        public abstract QuaneniaSoftware.Text.Tagging.ITagAggregator<T> CreateTagAggregator<T>() where T : QuaneniaSoftware.Text.Tagging.ITag;
        
        public abstract IAdornmentLayer GetAdornmentLayer(AdornmentLayerDefinition layerDefinition);
        
        /// <summary>
        /// The base returns null, so consumers must handle a view without squiggle tags unless a
        /// subclass overrides this.
        /// </summary>
        protected internal virtual QuaneniaSoftware.Text.Tagging.ITagAggregator<QuaneniaSoftware.Text.Tagging.ISquiggleTag> SquiggleTagAggregator {
            get {
                return null;
            }
        }
        
        protected internal abstract QuaneniaSoftware.Text.Tagging.ITagAggregator<QuaneniaSoftware.Text.Tagging.IIntraLineSpacerTag> IntraLineSpacerTagAggregator {
            get;
        }
        
        protected internal abstract QuaneniaSoftware.Text.Tagging.ITagAggregator<QuaneniaSoftware.Text.Tagging.IIntraTextSpacerTag> IntraTextSpacerTagAggregator {
            get;
        }
        
        public abstract bool IsWhitespaceVisible {
            get;
        }
        
        protected internal abstract System.Drawing.Rectangle ScrollableContentHostBounds {
            get;
        }
        
        public abstract System.Drawing.Size TextAreaSize {
            get;
        }
        
        public abstract System.Drawing.Rectangle TextAreaViewportBounds {
            get;
        }
        
        public abstract System.Drawing.Rectangle TransformFromTextArea(System.Drawing.Rectangle bounds);
        
        public abstract System.Drawing.Point TransformFromTextArea(System.Drawing.Point location);
        
        public abstract System.Drawing.Rectangle TransformToTextArea(System.Drawing.Rectangle bounds);
        
        public abstract System.Drawing.Point TransformToTextArea(System.Drawing.Point location);
        
        protected internal abstract QuaneniaSoftware.Text.Tagging.ITagAggregator<QuaneniaSoftware.Text.Tagging.IUnusedRegionTag> UnusedRegionTagAggregator {
            get;
        }
        
        /// <summary>
        /// Controls only whether the editor's Font feeds the font family, size, style and weight
        /// defaults. The color defaults consult the editor's BackColor and ForeColor regardless of
        /// it.
        /// </summary>
        protected internal abstract bool UseSyntaxEditorDisplayItemProperties {
            get;
        }
        
        protected internal abstract WordWrapMode WordWrapMode {
            get;
        }
        
        /// <summary>
        /// Both static members read the shared field without locking, so two calls can see
        /// different values if it is reassigned between them.
        /// </summary>
        internal static bool IsSharedInstanceNull() {
            return TextView.sharedInstance == null;
        }
        
        internal static TextView GetSharedInstance() {
            return TextView.sharedInstance;
        }
    }
}
