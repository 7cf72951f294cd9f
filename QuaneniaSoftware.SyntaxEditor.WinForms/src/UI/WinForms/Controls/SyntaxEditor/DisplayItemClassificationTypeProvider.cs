using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.Implementation;
using QuaneniaSoftware.UI.WinForms.Drawing;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {
	/// <summary>
	/// Provides built-in <see cref="IClassificationType"/> instances that are used by various UI elements like the IndicatorMargin or LineNumberMargin.
	/// </summary>
	public class DisplayItemClassificationTypeProvider {

		// Private Fields
		/// <summary>
		/// The default contrast used when generating line number colors
		/// </summary>
		internal static double LineNumberDefaultContrast = 0.5;
		/// <summary>
		/// The contrast used for the <see cref="LineNumberContrastStrongerBackColor"/>
		/// </summary>
		internal static double LineNumberContrastStrongerBackColor = 0.3;
		/// <summary>
		/// The contrast used for the <see cref="LineNumberContrastStrongerForeColor"/>
		/// </summary>
		internal static double LineNumberContrastStrongerForeColor = 0.3;
		/// <summary>
		/// The contrast used for the <see cref="LineNumberContrastSofterBackColor"/>
		/// </summary>
		internal static double LineNumberContrastSofterBackColor = 0.75;
		/// <summary>
		/// The contrast used for the <see cref="LineNumberContrastSofterForeColor"/>
		/// </summary>
		internal static double LineNumberContrastSofterForeColor = 0.75;
		/// <summary>
		/// The contrast used for the <see cref="LineNumberContrastZoneForeColor"/>
		/// </summary>
		internal static double LineNumberContrastZoneForeColor = 0.4;
		// The isHotSpot back color factor for the indicator margin
		internal static double IndicatorMarginIsHotSpotBackColorFactor = 0.4;
		/// <summary>
		/// These are created on first access through the matching static property. Read them
		/// through those properties, not directly, so they are not still null.
		/// </summary>
		private static IHighlightingStyleColorPalette _LightThemeHighlightingStyleColorPalette;
		private static IHighlightingStyleColorPalette _DarkThemeHighlightingStyleColorPalette;

		/// <summary>
		/// Parsed once at type initialization from a web color string.
		/// </summary>
		internal static Color DefaultReadOnlyRegionBackColor = (Color)UIColor.FromWebColor("#FFFFE1");
		internal static Color DefaultOverstrikeCaretBackColor = (Color)UIColor.FromWebColor("#FFD2D2");

		/// <summary>
		/// The color of the text of a printed page's margins, such as its title and page number.
		/// </summary>
		internal static Color PrinterMarginForeground = (Color)UIColor.FromWebColor("#404040");

		/// <summary>
		/// The color of the lines that separate a printed page's title and page number from its text.
		/// </summary>
		internal static Color PrinterMarginSeparator = (Color)UIColor.FromWebColor("#A0A0A0");
		/// <summary>
		/// Margins render with these font names and point sizes.
		/// </summary>
		internal static string MarginFontName = "Consolas";
		internal static string DefaultFontFamilyName = "Consolas";
		internal static float DefaultFontSize = 10f;
		internal static double FindResultBackgroundOpacity = 1d;
		internal static float LineNumberMarginFontSize = 10f;
		internal static string IndicatorMarginFontName = "Webdings";
		internal static float IndicatorMarginFontSize = 8f;


		/// <summary>
		/// This is never null after construction, because a null registry passed in is replaced by
		/// AmbientHighlightingStyleRegistry.Instance.
		/// </summary>
		private readonly IHighlightingStyleRegistry EditorHighlightingStyleRegistry;
		/// <summary>
		/// Each backing field stays null until its property is first read. The property then
		/// registers the type once for this instance and returns the cached result on later reads.
		/// RegisterAll reads every property, so it fills all of these fields.
		/// </summary>
		private IClassificationType FBreakpointDisabled;
		private IClassificationType FBreakpointEnabled;
		private IClassificationType FCaretPrimary;
		private IClassificationType FCaretSecondary;
		private IClassificationType FCodeSnippetDependentField;
		private IClassificationType FCodeSnippetField;
		private IClassificationType FCollapsedText;
		private IClassificationType FCollapsibleRegion;
		private IClassificationType FColumnGuides;
		private IClassificationType FCurrentLine;
		private IClassificationType FCurrentStatement;
		private IClassificationType FDelimiterMatching;
		private IClassificationType FFindMatchHighlight;
		private IClassificationType FFindScopeHighlight;
		private IClassificationType FInactiveSelectedText;
		private IClassificationType FIndentationGuides;
		private IClassificationType FIndicatorMargin;
		private IClassificationType FLineNumberCurrent;
		private IClassificationType FLineNumbers;
		private IClassificationType FOutliningMarginSquare;
		private IClassificationType FOutliningMarginVerticalRule;
		private IClassificationType FPlainText;
		private IClassificationType FRevertedChangesMark;
		private IClassificationType FSavedChangesMark;
		private IClassificationType FSelectedText;
		private IClassificationType FUnsavedChangesMark;
		private IClassificationType FVisibleWhitespace;
		private IClassificationType FWordWrapGlyph;

		internal static IHighlightingStyleColorPalette DarkThemeHighlightingStyleColorPalette {
			get {
				if (_DarkThemeHighlightingStyleColorPalette == null) {
					// The field is assigned before any AddDarkThemeColors call because that method
					// writes straight to _DarkThemeHighlightingStyleColorPalette rather than
					// through this property. Swapping the order would throw a
					// NullReferenceException on the first call. The palette is built once and
					// shared by every provider instance.
					_DarkThemeHighlightingStyleColorPalette = new DarkHighlightingStyleColorPalette();
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.BreakpointDisabled, null, null, "#70808D");
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.BreakpointEnabled, "#000000", "#FFDC00", null);
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.CaretPrimary, "#8080FF", null, null);
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.CaretSecondary, "#80FF80", null, null);
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.CodeSnippetDependentField, null, null, "#996899");
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.CodeSnippetField, null, "#38383A", null);
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.CollapsedText, "#808080", null, null);
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.CollapsibleRegion, "#D7E4EC", "#FFFFFF", null);
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.ColumnGuides, null, "#333336", null);
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.CurrentLine, null, null, "#222020");
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.CurrentStatement, "#DADBF0", "#323235", null);
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.DelimiterMatching, null, "#2A3137", null);
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.FindMatchHighlight, null, "#404040", null);
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.FindScopeHighlight, null, "#2C2C2E", null);
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.InactiveSelectedText, null, "#38383A", null);
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.IndentationGuides, null, "#2E2E30", null);
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.IndicatorMargin, null, "#2A2A2C", null);
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.LineNumberCurrent, "#DADBF0", null, null);
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.LineNumbers, "#F4F2F1", null, null);
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.OutliningMarginSquare, "#636160", "#DADBF0", null);
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.OutliningMarginVerticalRule, "#3E3C3B", null, null);
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.RevertedChangesMark, null, "#FF5233", null);
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.SavedChangesMark, null, "#33CC00", null);
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.SelectedText, null, "#4A4A4E", null);
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.UnsavedChangesMark, null, "#FFCF06", null);
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.VisibleWhitespace, "#76767B", null, null);
					AddDarkThemeColors(DisplayItemClassificationTypeKeys.WordWrapGlyph, "#575759", null, null);
				}
				return _DarkThemeHighlightingStyleColorPalette;
			}
		}

		internal static IHighlightingStyleColorPalette LightThemeHighlightingStyleColorPalette {
			get {
				if (_LightThemeHighlightingStyleColorPalette == null) {
					// The field is assigned before any AddLightThemeColors call because that
					// method writes straight to _LightThemeHighlightingStyleColorPalette rather
					// than through this property. Swapping the order would throw a
					// NullReferenceException on the first call. The palette is built once and
					// shared by every provider instance.
					_LightThemeHighlightingStyleColorPalette = new LightHighlightingStyleColorPalette();
					AddLightThemeColors(DisplayItemClassificationTypeKeys.BreakpointDisabled, null, null, "#EE82EE");
					AddLightThemeColors(DisplayItemClassificationTypeKeys.BreakpointEnabled, "#000000", "#FFDC00", null);
					AddLightThemeColors(DisplayItemClassificationTypeKeys.CaretPrimary, "#8080FF", null, null);
					AddLightThemeColors(DisplayItemClassificationTypeKeys.CaretSecondary, "#80FF80", null, null);
					AddLightThemeColors(DisplayItemClassificationTypeKeys.CodeSnippetDependentField, null, null, "#D4B1D4");
					AddLightThemeColors(DisplayItemClassificationTypeKeys.CodeSnippetField, null, "#FFFFFF", null);
					AddLightThemeColors(DisplayItemClassificationTypeKeys.CollapsedText, "#808080", null, null);
					AddLightThemeColors(DisplayItemClassificationTypeKeys.CollapsibleRegion, "#D7E4EC", "#F2F7FB", null);
					AddLightThemeColors(DisplayItemClassificationTypeKeys.ColumnGuides, null, "#F4F2F1", null);
					AddLightThemeColors(DisplayItemClassificationTypeKeys.CurrentLine, null, null, "#D4C207");
					AddLightThemeColors(DisplayItemClassificationTypeKeys.CurrentStatement, "#DADBF0", "#FFFFFF", null);
					AddLightThemeColors(DisplayItemClassificationTypeKeys.DelimiterMatching, null, "#D9E2E6", null);
					AddLightThemeColors(DisplayItemClassificationTypeKeys.FindMatchHighlight, null, "#C8C8C8", null);
					AddLightThemeColors(DisplayItemClassificationTypeKeys.FindScopeHighlight, null, "#F4F4F2", null);
					AddLightThemeColors(DisplayItemClassificationTypeKeys.InactiveSelectedText, null, "#EFEFED", null);
					AddLightThemeColors(DisplayItemClassificationTypeKeys.IndentationGuides, null, "#F8F8F6", null);
					AddLightThemeColors(DisplayItemClassificationTypeKeys.IndicatorMargin, null, "#F6F2F2", null);
					AddLightThemeColors(DisplayItemClassificationTypeKeys.LineNumberCurrent, "#26221F", null, null);
					AddLightThemeColors(DisplayItemClassificationTypeKeys.LineNumbers, "#5C5958", null, null);
					AddLightThemeColors(DisplayItemClassificationTypeKeys.OutliningMarginSquare, "#BCB7B3", null, null);
					AddLightThemeColors(DisplayItemClassificationTypeKeys.OutliningMarginVerticalRule, "#CECAC7", null, null);
					AddLightThemeColors(DisplayItemClassificationTypeKeys.RevertedChangesMark, null, "#FF5233", null);
					AddLightThemeColors(DisplayItemClassificationTypeKeys.SavedChangesMark, null, "#33CC00", null);
					AddLightThemeColors(DisplayItemClassificationTypeKeys.SelectedText, null, "#D5DBE5", null);
					AddLightThemeColors(DisplayItemClassificationTypeKeys.UnsavedChangesMark, null, "#FFCF06", null);
					AddLightThemeColors(DisplayItemClassificationTypeKeys.VisibleWhitespace, "#9D989F", null, null);
					AddLightThemeColors(DisplayItemClassificationTypeKeys.WordWrapGlyph, "#D5DBE5", null, null);
				}
				return _LightThemeHighlightingStyleColorPalette;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DisplayItemClassificationTypeProvider"/> class.
		/// </summary>
		public DisplayItemClassificationTypeProvider() : this(null) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="DisplayItemClassificationTypeProvider"/> class.
		/// </summary>
		/// <param name="registry">The highlighting style registry to use or <see langword="null"/> to use <see cref="AmbientHighlightingStyleRegistry.Instance"/>.</param>
		public DisplayItemClassificationTypeProvider(IHighlightingStyleRegistry registry) => this.EditorHighlightingStyleRegistry = registry ?? AmbientHighlightingStyleRegistry.Instance;

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing a disabled breakpoint shown in the indicator margin.
		/// </summary>
		public IClassificationType BreakpointDisabled => FBreakpointDisabled ?? (FBreakpointDisabled = this.Register(DisplayItemClassificationTypes.BreakpointDisabled, isBorderColor: true, borderKind: LineKind.Solid, borderCornerKind: HighlightingStyleBorderCornerKind.Square));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing an enabled breakpoint shown in the indicator margin.
		/// </summary>
		public IClassificationType BreakpointEnabled => FBreakpointEnabled ?? (FBreakpointEnabled = this.Register(DisplayItemClassificationTypes.BreakpointEnabled, isForeColor: true, isBackColor: true));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing the primary caret color.
		/// </summary>
		public IClassificationType CaretPrimary => FCaretPrimary ?? (FCaretPrimary = this.Register(DisplayItemClassificationTypes.CaretPrimary, isForeColor: true));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing the secondary caret color.
		/// </summary>
		public IClassificationType CaretSecondary => FCaretSecondary ?? (FCaretSecondary = this.Register(DisplayItemClassificationTypes.CaretSecondary, isForeColor: true));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing a code snippet dependent field marker.
		/// </summary>
		public IClassificationType CodeSnippetDependentField => FCodeSnippetDependentField ?? (FCodeSnippetDependentField = this.Register(DisplayItemClassificationTypes.CodeSnippetDependentField, isBorderColor: true, borderCornerKind: HighlightingStyleBorderCornerKind.Square, borderKind: LineKind.Dot));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing a code snippet field marker.
		/// </summary>
		public IClassificationType CodeSnippetField => FCodeSnippetField ?? (FCodeSnippetField = this.Register(DisplayItemClassificationTypes.CodeSnippetField, isBackColor: true, borderCornerKind: HighlightingStyleBorderCornerKind.Square));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing collapsed text in an outlined block.
		/// </summary>
		public IClassificationType CollapsedText => FCollapsedText ?? (FCollapsedText = this.Register(DisplayItemClassificationTypes.CollapsedText, isForeColor: true, borderCornerKind: HighlightingStyleBorderCornerKind.Square));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing a collapsible outlined region.
		/// </summary>
		public IClassificationType CollapsibleRegion => FCollapsibleRegion ?? (FCollapsibleRegion = this.Register(DisplayItemClassificationTypes.CollapsibleRegion, isForeColor: true, isBackColor: true));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing the column guides.
		/// </summary>
		public IClassificationType ColumnGuides => FColumnGuides ?? (FColumnGuides = this.Register(DisplayItemClassificationTypes.ColumnGuides, isBackColor: true));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing the current line marker.
		/// </summary>
		public IClassificationType CurrentLine => FCurrentLine ?? (FCurrentLine = this.Register(DisplayItemClassificationTypes.CurrentLine, isBackColor: true, isBorderColor: true, borderKind: LineKind.Solid));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing the current statement marker.
		/// </summary>
		public IClassificationType CurrentStatement => FCurrentStatement ?? (FCurrentStatement = this.Register(DisplayItemClassificationTypes.CurrentStatement, isForeColor: true, isBackColor: true));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing delimiter matching highlights.
		/// </summary>
		public IClassificationType DelimiterMatching => FDelimiterMatching ?? (FDelimiterMatching = this.Register(DisplayItemClassificationTypes.DelimiterMatching, isBackColor: true));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing match document find match highlights.
		/// </summary>
		public IClassificationType FindMatchHighlight => FFindMatchHighlight ?? (FFindMatchHighlight = this.Register(DisplayItemClassificationTypes.FindMatchHighlight, isBackColor: true));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing scope find match highlights.
		/// </summary>
		public IClassificationType FindScopeHighlight => FFindScopeHighlight ?? (FFindScopeHighlight = this.Register(DisplayItemClassificationTypes.FindScopeHighlight, isBackColor: true));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing inactive selected text.
		/// </summary>
		public IClassificationType InactiveSelectedText => FInactiveSelectedText ?? (FInactiveSelectedText = this.Register(DisplayItemClassificationTypes.InactiveSelectedText, isBackColor: true));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing indentation guides.
		/// </summary>
		public IClassificationType IndentationGuides => FIndentationGuides ?? (FIndentationGuides = this.Register(DisplayItemClassificationTypes.IndentationGuides, isBackColor: true));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing the indicator margin background in areas without markers.
		/// </summary>
		public IClassificationType IndicatorMargin => FIndicatorMargin ?? (FIndicatorMargin = this.Register(DisplayItemClassificationTypes.IndicatorMargin, isBackColor: true));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing the line number margin foreground for the current line.
		/// </summary>
		public IClassificationType LineNumberCurrent => FLineNumberCurrent ?? (FLineNumberCurrent = this.Register(DisplayItemClassificationTypes.LineNumberCurrent, isForeColor: true, isBackColor: true, isFontStyle: true, isItalic: true, borderCornerKind: HighlightingStyleBorderCornerKind.Square));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing the line number margin foreground.
		/// </summary>
		public IClassificationType LineNumbers => FLineNumbers ?? (FLineNumbers = this.Register(DisplayItemClassificationTypes.LineNumbers, isForeColor: true, isBackColor: true, isFontStyle: true, isItalic: true, borderCornerKind: HighlightingStyleBorderCornerKind.Square));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing the outlining margin foreground using square rendering.
		/// </summary>
		public IClassificationType OutliningMarginSquare => FOutliningMarginSquare ?? (FOutliningMarginSquare = this.Register(DisplayItemClassificationTypes.OutliningMarginSquare, isForeColor: true, borderCornerKind: HighlightingStyleBorderCornerKind.Square));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing the outlining margin vertical rule.
		/// </summary>
		public IClassificationType OutliningMarginVerticalRule => FOutliningMarginVerticalRule ?? (FOutliningMarginVerticalRule = this.Register(DisplayItemClassificationTypes.OutliningMarginVerticalRule, isForeColor: true, borderCornerKind: HighlightingStyleBorderCornerKind.Square));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing the editor's plain text.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "PlainText")]
		public IClassificationType PlainText => FPlainText ?? (FPlainText = this.Register(DisplayItemClassificationTypes.PlainText, isForeColor: true, isBackColor: true));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing the reverted changes mark shown in the indicator margin.
		/// </summary>
		public IClassificationType RevertedChangesMark => FRevertedChangesMark ?? (FRevertedChangesMark = this.Register(DisplayItemClassificationTypes.RevertedChangesMark, isBackColor: true));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing the saved changes mark shown in the indicator margin.
		/// </summary>
		public IClassificationType SavedChangesMark => FSavedChangesMark ?? (FSavedChangesMark = this.Register(DisplayItemClassificationTypes.SavedChangesMark, isBackColor: true));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing selected text.
		/// </summary>
		public IClassificationType SelectedText => FSelectedText ?? (FSelectedText = this.Register(DisplayItemClassificationTypes.SelectedText, isBackColor: true));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing the unsaved changes mark shown in the indicator margin.
		/// </summary>
		public IClassificationType UnsavedChangesMark => FUnsavedChangesMark ?? (FUnsavedChangesMark = this.Register(DisplayItemClassificationTypes.UnsavedChangesMark, isBackColor: true));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing visible whitespace.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Whitespace")]
		public IClassificationType VisibleWhitespace => FVisibleWhitespace ?? (FVisibleWhitespace = this.Register(DisplayItemClassificationTypes.VisibleWhitespace, isForeColor: true));

		/// <summary>
		/// Gets the <see cref="IClassificationType"/> representing the word wrapping glyph shown in the line number margin.
		/// </summary>
		public IClassificationType WordWrapGlyph => FWordWrapGlyph ?? (FWordWrapGlyph = this.Register(DisplayItemClassificationTypes.WordWrapGlyph, isForeColor: true));

		/// <summary>
		/// Registers all display item classification types.
		/// </summary>
		/// <returns>An <see cref="IEnumerable{T}"/> object representing the classification types.</returns>
		public IEnumerable<IClassificationType> RegisterAll() => new[] {
				this.BreakpointDisabled,
				this.BreakpointEnabled,
				this.CaretPrimary,
				this.CaretSecondary,
				this.CodeSnippetDependentField,
				this.CodeSnippetField,
				this.CollapsedText,
				this.CollapsibleRegion,
				this.ColumnGuides,
				this.CurrentLine,
				this.CurrentStatement,
				this.DelimiterMatching,
				this.FindMatchHighlight,
				this.FindScopeHighlight,
				this.InactiveSelectedText,
				this.IndentationGuides,
				this.IndicatorMargin,
				this.LineNumberCurrent,
				this.LineNumbers,
				this.OutliningMarginSquare,
				this.OutliningMarginVerticalRule,
				this.PlainText,
				this.RevertedChangesMark,
				this.SavedChangesMark,
				this.SelectedText,
				this.UnsavedChangesMark,
				this.VisibleWhitespace,
				this.WordWrapGlyph,
			};

		internal static Color? GetBackColor(string key, bool? isDarkThemeActive = null) {
			// An explicit argument overrides the theme manager, which lets callers query either
			// palette regardless of the active theme. Passing null reads the current theme at call
			// time.
			bool isDark = isDarkThemeActive ?? SyntaxEditorThemeManager.IsDarkThemeActive;
			Color? color = isDark ? DarkThemeHighlightingStyleColorPalette.GetBackground(key) : LightThemeHighlightingStyleColorPalette.GetBackground(key);
			// Neither palette initializer sets a PlainText background, so by default this fallback
			// supplies it: black for dark themes and white for light themes. Any other key without
			// a background returns null.
			if (!color.HasValue && key == DisplayItemClassificationTypeKeys.PlainText)
				color = isDark ? Color.Black : Color.White;
			return color;
		}

		/// <summary>
		/// Unlike the fore and back color lookups, this has no PlainText fallback, so a key without
		/// a border entry returns null.
		/// </summary>
		internal static Color? GetBorderColor(string key, bool? isDarkThemeActive = null) => (isDarkThemeActive ?? SyntaxEditorThemeManager.IsDarkThemeActive) ? DarkThemeHighlightingStyleColorPalette.GetBorder(key) : LightThemeHighlightingStyleColorPalette.GetBorder(key);

		internal static Color? GetForeColor(string key, bool? isDarkThemeActive = null) {
			// An explicit argument overrides the theme manager. Passing null reads the current
			// theme at call time.
			bool isDark = isDarkThemeActive ?? SyntaxEditorThemeManager.IsDarkThemeActive;
			Color? color = isDark ? DarkThemeHighlightingStyleColorPalette.GetForeground(key) : LightThemeHighlightingStyleColorPalette.GetForeground(key);
			// Neither palette initializer sets a PlainText foreground, so by default this fallback
			// supplies it. The colors are the inverse of the background fallback, white on dark
			// and black on light, so plain text always contrasts with its default background.
			if (!color.HasValue && key == DisplayItemClassificationTypeKeys.PlainText)
				color = isDark ? Color.White : Color.Black;
			return color;
		}

		/// <summary>
		/// This only works once the dark palette field is set, so it must run after the
		/// DarkThemeHighlightingStyleColorPalette getter has assigned it. A null argument leaves
		/// that slot unset, and the matching Get* call then returns null for this key. Each string
		/// must be a web color such as "#RRGGBB".
		/// </summary>
		internal static void AddDarkThemeColors(string key, string foreColor = null, string backColor = null, string borderColor = null) {
			if (foreColor != null)
				_DarkThemeHighlightingStyleColorPalette.SetForeground(key, (Color)UIColor.FromWebColor(foreColor));
			if (backColor != null)
				_DarkThemeHighlightingStyleColorPalette.SetBackground(key, (Color)UIColor.FromWebColor(backColor));
			if (borderColor != null)
				_DarkThemeHighlightingStyleColorPalette.SetBorder(key, (Color)UIColor.FromWebColor(borderColor));
		}

		/// <summary>
		/// This only works once the light palette field is set, so it must run after the
		/// LightThemeHighlightingStyleColorPalette getter has assigned it. A null argument leaves
		/// that slot unset, and the matching Get* call then returns null for this key. Each string
		/// must be a web color such as "#RRGGBB".
		/// </summary>
		internal static void AddLightThemeColors(string key, string foreColor = null, string backColor = null, string borderColor = null) {
			if (foreColor != null)
				_LightThemeHighlightingStyleColorPalette.SetForeground(key, (Color)UIColor.FromWebColor(foreColor));
			if (backColor != null)
				_LightThemeHighlightingStyleColorPalette.SetBackground(key, (Color)UIColor.FromWebColor(backColor));
			if (borderColor != null)
				_LightThemeHighlightingStyleColorPalette.SetBorder(key, (Color)UIColor.FromWebColor(borderColor));
		}

		private IClassificationType Register(
			IClassificationType classificationType,
			bool isForeColor = false,
			bool isBackColor = false,
			bool isBorderColor = false,
			LineKind borderKind = default,
			HighlightingStyleBorderCornerKind borderCornerKind = HighlightingStyleBorderCornerKind.Square,
			bool isFontStyle = false,
			bool? isBold = null,
			bool isItalic = false,
			bool? isUnderline = null,
			LineKind underlineKind = default,
			bool useFontStyleBackColor = false
		) {
			// Palette entries are looked up by the classification type's key. A type whose key has
			// no entry in a palette gets null for that theme's color.
			string key = classificationType.Key;
			// Each color slot is read from both palettes only when its flag is set, and null is
			// passed otherwise. A palette entry with its flag off, such as a border color on a
			// back-color-only type, never reaches the registry. Both themes' colors are read now,
			// so palette changes made after a type is registered do not reach it. PlainText has no
			// entry in either palette, so it is registered with null colors, and the black/white
			// fallback in GetForeColor and GetBackColor does not apply here.
			return this.EditorHighlightingStyleRegistry.GetOrCreateClassificationType(classificationType, isForeColor, isForeColor ? LightThemeHighlightingStyleColorPalette.GetForeground(key) : null, isForeColor ? DarkThemeHighlightingStyleColorPalette.GetForeground(key) : null, isBackColor, isBackColor ? LightThemeHighlightingStyleColorPalette.GetBackground(key) : null, isBackColor ? DarkThemeHighlightingStyleColorPalette.GetBackground(key) : null, isBorderColor, isBorderColor ? LightThemeHighlightingStyleColorPalette.GetBorder(key) : null, isBorderColor ? DarkThemeHighlightingStyleColorPalette.GetBorder(key) : null, borderKind, borderCornerKind, isBoldEditable: isFontStyle, isBold: isBold, isItalicEditable: isFontStyle, isItalic: isFontStyle ? isItalic : (bool?)null, underlineKind: underlineKind);
		}
	}
}
