#define CODE_ANALYSIS

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

public partial class SyntaxEditor : UIControl, INotifyPropertyChanged, IWeakEventListener {
	#region Public Properties

	/// <summary>
	/// Gets and sets the horizontal scrollbar visibility.
	/// </summary>
	/// <value>
	/// One of the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ScrollBarVisibility"/> enumeration values that specifies the horizontal scrollbar visibility.
	/// </value>
	/// <remarks>The default is <see cref="ScrollBarVisibility.Visible"/>.</remarks>
	[DefaultValue(ScrollBarVisibility.Visible)]
	[Category("Appearance")]
	[Description("The horizontal scrollbar visibility.")]
	public ScrollBarVisibility HorizontalScrollBarVisibility {
		// Every setter in this file follows one pattern: return early when the value is unchanged,
		// store the new value, run any redraw or follow-up work, and only then raise
		// PropertyChanged. Listeners therefore always see the stored value and the finished
		// redraw, and assigning the current value never raises an event or causes a repaint.
		get => horizontalScrollBarVisibility;
		set {
			if (horizontalScrollBarVisibility == value) {
				return;
			}
			horizontalScrollBarVisibility = value;
			// A scroll bar that appears or disappears changes the area left for text, so a full
			// render is requested rather than a redraw of the text view alone.
			InvalidateViews(EditorViewChangeKind.All);
			NotifyPropertyChanged("HorizontalScrollBarVisibility");
		}
	}

	/// <summary>
	/// Gets and sets the percentage across the height of the editor at which the horizontal split is located.
	/// </summary>
	/// <value>
	///		<para>A <see cref="System.Double"/> that represents the percentage across the height of the editor at which the horizontal split is located.</para>
	/// </value>
	[DefaultValue(0d)]
	[Category("Appearance")]
	[Description("The percentage across the height of the editor at which the horizontal split is located.")]
	public double HorizontalSplitPercentage {
		get => horizontalSplitPercentage;
		set {
			if (horizontalSplitPercentage == value) {
				return;
			}
			// The old value is captured before the field is overwritten, because the change
			// handler receives both the old and the new value.
			var previousValue = horizontalSplitPercentage;
			horizontalSplitPercentage = value;
			// The handler runs before the notification, so listeners that read the split see it
			// already applied.
			OnHorizontalSplitPercentagePropertyChanged(previousValue, horizontalSplitPercentage);
			NotifyPropertyChanged("HorizontalSplitPercentage");
		}
	}

	/// <summary>
	/// Gets and sets the width of the indicator margin.
	/// </summary>
	/// <value>
	///   <para>An <see cref="System.Int32"/> that represents the width of the indicator margin.</para>
	/// </value>
	[DefaultValue(18)]
	[Description("The width of the indicator margin.")]
	[Category("Appearance")]
	public int IndicatorMarginWidth {
		get => indicatorMarginWidth;
		set {
			if (indicatorMarginWidth == value) {
				return;
			}
			indicatorMarginWidth = value;
			// Changing the width moves every column to the right of the margin, which is why a
			// full render is requested even when the margin is hidden.
			InvalidateViews(EditorViewChangeKind.All);
			NotifyPropertyChanged("IndicatorMarginWidth");
		}
	}

	/// <summary>
	/// Gets and sets whether auto-correct, such as case correction, is enabled.
	/// </summary>
	/// <value>
	///   <para><c>true</c> if auto-correct is enabled; otherwise, <c>false</c>. </para>
	/// </value>
	/// <remarks>The default value is <c>true</c>.</remarks>
	[DefaultValue(true)]
	[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId="AutoCorrect")]
	[Category("Behavior")]
	[Description("Whether auto-correct, such as case correction, is enabled.")]
	public bool IsAutoCorrectEnabled {
		get => isAutoCorrectEnabled;
		set {
			// This setter and the others with no render call only store the flag and notify. Their
			// effect shows up the next time the behavior is used.
			if (isAutoCorrectEnabled != value) {
				isAutoCorrectEnabled = value;
				NotifyPropertyChanged("IsAutoCorrectEnabled");
			}
	
		}
	}

	/// <summary>
	/// Gets and sets whether collapsible regions highlight when the mouse is over the outlining margin.
	/// </summary>
	/// <value>
	///		<para><c>true</c> if highlighting is enabled; otherwise, <c>false</c>. </para>
	/// </value>
	/// <remarks>The default value is <c>true</c>.</remarks>
	[DefaultValue(true)]
	[Category("Appearance")]
	[Description("Whether collapsible regions highlight when the mouse is over the outlining margin.")]
	public bool IsCollapsibleRegionHighlightingEnabled {
		get => isOutliningMarginHighlightEnabled;
		set {
			if (isOutliningMarginHighlightEnabled == value) {
				return;
			}
			isOutliningMarginHighlightEnabled = value;
			NotifyPropertyChanged("IsCollapsibleRegionHighlightingEnabled");
		}
	}

	/// <summary>
	/// Gets and sets whether current line highlighting is enabled for the active view.
	/// </summary>
	/// <value>
	///		<para><c>true</c> if current line highlighting is enabled; otherwise, <c>false</c>. </para>
	/// </value>
	/// <remarks>The default value is <c>false</c>.</remarks>
	[DefaultValue(false)]
	[Description("Whether current line highlighting is enabled for the active view.")]
	[Category("Appearance")]
	public bool IsCurrentLineHighlightingEnabled {
		get => isCurrentLineHighlightingEnabled;
		set {
			if (isCurrentLineHighlightingEnabled != value) {
				isCurrentLineHighlightingEnabled = value;
				// Only the active view's current line changes, but this setting triggers a full
				// render rather than a partial one.
				InvalidateViews(EditorViewChangeKind.All);
				NotifyPropertyChanged("IsCurrentLineHighlightingEnabled");
			}
		}
	}

	/// <summary>
	/// Gets and sets whether highlighting of the current line number in the line number margin is enabled for the active view.
	/// </summary>
	/// <value>
	///		<para><c>true</c> if current line number highlighting is enabled; otherwise, <c>false</c>. </para>
	/// </value>
	/// <remarks>The default value is <c>true</c>.</remarks>
	[DefaultValue(true)]
	[Description("Whether highlighting of the current line number in the line number margin is enabled for the active view.")]
	[Category("Appearance")]
	public bool IsCurrentLineNumberHighlightingEnabled {
		get => isCurrentLineNumberHighlightingEnabled;
		set {
			if (isCurrentLineNumberHighlightingEnabled == value) {
				return;
			}
			isCurrentLineNumberHighlightingEnabled = value;
			InvalidateViews(EditorViewChangeKind.All);
			NotifyPropertyChanged("IsCurrentLineNumberHighlightingEnabled");
		}
	}

	/// <summary>
	/// Gets and sets whether the default context menu is enabled.
	/// </summary>
	/// <value>
	///		<para><see langword="true"/> if the default context menu is enabled; otherwise, <see langword="false"/>. </para>
	/// </value>
	/// <remarks>The default value is <c>true</c>.</remarks>
	[DefaultValue(true)]
	[Description("Whether the default context menu is enabled.")]
	[Category("Behavior")]
	public bool IsDefaultContextMenuEnabled {
		get => isDefaultContextMenuEnabled;
		set {
			if (isDefaultContextMenuEnabled != value) {
				isDefaultContextMenuEnabled = value;
				NotifyPropertyChanged("IsDefaultContextMenuEnabled");
			}
		}
	}

	/// <summary>
	/// Gets and sets whether delimiter auto-complete is enabled for the active view.
	/// </summary>
	/// <value>
	///		<para><c>true</c> if delimiter auto-complete is enabled; otherwise, <c>false</c>. </para>
	/// </value>
	/// <remarks>The default value is <c>true</c>.</remarks>
	[DefaultValue(true)]
	[Description("Whether delimiter auto-complete is enabled for the active view.")]
	[Category("Behavior")]
	public bool IsDelimiterAutoCompleteEnabled {
		get => isDelimiterAutoCompleteEnabled;
		set {
			if (isDelimiterAutoCompleteEnabled == value) {
				return;
			}
			isDelimiterAutoCompleteEnabled = value;
			NotifyPropertyChanged("IsDelimiterAutoCompleteEnabled");
		}
	}

	/// <summary>
	/// Gets and sets whether delimiter highlighting is enabled for the active view.
	/// </summary>
	/// <value>
	///		<para><c>true</c> if delimiter highlighting is enabled; otherwise, <c>false</c>. </para>
	/// </value>
	/// <remarks>The default value is <c>true</c>.</remarks>
	[DefaultValue(true)]
	[Description("Whether delimiter highlighting is enabled for the active view.")]
	[Category("Appearance")]
	public bool IsDelimiterHighlightingEnabled {
		get => isDelimiterHighlightingEnabled;
		set {
			if (isDelimiterHighlightingEnabled == value) {
				return;
			}
			isDelimiterHighlightingEnabled = value;
			InvalidateViews(EditorViewChangeKind.All);
			NotifyPropertyChanged("IsDelimiterHighlightingEnabled");
		}
	}

	/// <summary>
	/// Gets and sets whether the document is marked as read-only.
	/// </summary>
	/// <returns>
	///		<para><c>true</c> if the document is marked as read-only; otherwise, <c>false</c>. </para>
	/// </returns>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool IsDocumentReadOnly {
		get => isDocumentReadOnly;
		// The setter is private, so callers can only read this state. The control updates it
		// internally and raises the same notification as the public settings.
		private set {
			if (isDocumentReadOnly == value) {
				return;
			}
			isDocumentReadOnly = value;
			NotifyPropertyChanged("IsDocumentReadOnly");
		}
	}

	/// <summary>
	/// Gets and sets whether to reselect text that is dragged and dropped into the control.
	/// </summary>
	/// <value>
	///		<para><c>true</c> if drag/drop text reselection is enabled; otherwise, <c>false</c>. </para>
	/// </value>
	/// <remarks>The default value is <c>true</c>.</remarks>
	[DefaultValue(true)]
	[Category("Behavior")]
	[Description("Whether to reselect text that is dragged and dropped into the control.")]
	public bool IsDragDropTextReselectEnabled {
		get => isDragDropTextReselectEnabled;
		set {
			if (isDragDropTextReselectEnabled != value) {
				isDragDropTextReselectEnabled = value;
				NotifyPropertyChanged("IsDragDropTextReselectEnabled");
			}
		}
	}

	/// <summary>
	/// Gets and sets whether support for IME (Input Method Editor) is enabled.
	/// </summary>
	/// <value>
	///		<para><c>true</c> if support for IME (Input Method Editor) is enabled; otherwise, <c>false</c>. </para>
	/// </value>
	/// <remarks>The default value is <c>true</c>.</remarks>
	[DefaultValue(true)]
	[Category("Behavior")]
	[Description("Whether support for IME (Input Method Editor) is enabled.")]
	public bool IsImeEnabled {
		get => isImeEnabled;
		set {
			if (isImeEnabled == value) {
				return;
			}
			isImeEnabled = value;
			NotifyPropertyChanged("IsImeEnabled");
		}
	}

	/// <summary>
	/// Gets and sets whether the indicator margin is visible.
	/// </summary>
	/// <value>
	///		<para><c>true</c> if the indicator margin is visible; otherwise, <c>false</c>. </para>
	/// </value>
	[DefaultValue(false)]
	[Description("Whether the indicator margin is visible.")]
	[Category("Appearance")]
	public bool IsIndicatorMarginVisible {
		get => isIndicatorMarginVisible;
		set {
			if (isIndicatorMarginVisible != value) {
				isIndicatorMarginVisible = value;
				// A margin being shown or hidden only changes the layout of the editor view, so
				// the narrower EditorViewLayout flag is enough here. The width settings, by
				// contrast, use Full.
				InvalidateViews(EditorViewChangeKind.Layout);
				NotifyPropertyChanged("IsIndicatorMarginVisible");
			}
		}
	}

	/// <summary>
	/// Gets and sets whether the line number margin is visible.
	/// </summary>
	/// <value>
	///		<para><c>true</c> if the line number margin is visible; otherwise, <c>false</c>. </para>
	/// </value>
	[DefaultValue(false)]
	[Description("Whether the line number margin is visible.")]
	[Category("Appearance")]
	public bool IsLineNumberMarginVisible {
		get => isLineNumberMarginVisible;
		set {
			if (isLineNumberMarginVisible == value) {
				return;
			}
			isLineNumberMarginVisible = value;
			InvalidateViews(EditorViewChangeKind.Layout);
			NotifyPropertyChanged("IsLineNumberMarginVisible");
		}
	}

	/// <summary>
	/// Gets and sets whether the editor allows multiple lines of text.
	/// </summary>
	/// <value>
	///   <para><c>true</c> if the editor allows multiple lines of text; otherwise, <c>false</c>. </para>
	/// </value>
	/// <remarks>The default value is <c>true</c>.</remarks>
	[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId="Multi")]
	[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId="MultiLine")]
	[DefaultValue(true)]
	[Description("Whether the editor allows multiple lines of text.")]
	[Category("Appearance")]
	public bool IsMultiLine {
		get => isMultiLine;
		set {
			if (isMultiLine != value) {
				// The old value is kept so the change handler can react to the direction of the
				// switch, from single-line to multi-line or back.
				var previousIsMultiLine = isMultiLine;
				isMultiLine = value;
				OnIsMultiLinePropertyChanged(previousIsMultiLine, isMultiLine);
				NotifyPropertyChanged("IsMultiLine");
			}
		}
	}

	/// <summary>
	/// Gets and sets whether the outlining margin is visible.
	/// </summary>
	/// <value>
	///		<para><c>true</c> if the outlining margin is visible; otherwise, <c>false</c>. </para>
	/// </value>
	/// <remarks>The default value is <c>true</c>.</remarks>
	[DefaultValue(true)]
	[Description("Whether the outlining margin is visible.")]
	[Category("Appearance")]
	public bool IsOutliningMarginVisible {
		get => isOutliningMarginVisible;
		set {
			if (isOutliningMarginVisible == value) {
				return;
			}
			isOutliningMarginVisible = value;
			InvalidateViews(EditorViewChangeKind.Layout);
			NotifyPropertyChanged("IsOutliningMarginVisible");
		}
	}

	/// <summary>
	/// Gets and sets whether the editor is in overwrite mode, where typing overwrites the character at the caret's offset.
	/// </summary>
	/// <remarks>The default value is <c>false</c>.</remarks>
	[DefaultValue(false)]
	[Description("Whether the editor is in overwrite mode, where typing overwrites the character at the caret's offset.")]
	[Category("Appearance")]
	public bool IsOverwriteModeActive {
		get => isOverwriteModeActive;
		set {
			if (isOverwriteModeActive == value) {
				return;
			}
			isOverwriteModeActive = value;
			// The change handler runs before UpdateCaret, so the caret is refreshed only after any
			// mode-dependent state has been updated.
			OnIsOverwriteModeActivePropertyChanged();
			UpdateCaret();
			NotifyPropertyChanged("IsOverwriteModeActive");
		}
	}

	/// <summary>
	/// Gets and sets whether the ruler margin is visible.
	/// </summary>
	/// <value>
	///		<para><c>true</c> if the ruler margin is visible; otherwise, <c>false</c>. </para>
	/// </value>
	[DefaultValue(false)]
	[Description("Whether the ruler margin is visible.")]
	[Category("Appearance")]
	public bool IsRulerMarginVisible {
		get => isRulerMarginVisible;
		set {
			if (isRulerMarginVisible != value) {
				isRulerMarginVisible = value;
				InvalidateViews(EditorViewChangeKind.Layout);
				NotifyPropertyChanged("IsRulerMarginVisible");
			}
		}
	}

	/// <summary>
	/// Gets and sets whether search result highlighting is enabled for the active view.
	/// </summary>
	/// <value>
	///		<para><c>true</c> if search result highlighting is enabled; otherwise, <c>false</c>. </para>
	/// </value>
	/// <remarks>The default value is <c>true</c>.</remarks>
	[DefaultValue(true)]
	[Description("Whether search result highlighting is enabled for the active view.")]
	[Category("Appearance")]
	public bool IsSearchResultHighlightingEnabled {
		get => isSearchResultHighlightingEnabled;
		set {
			if (isSearchResultHighlightingEnabled == value) {
				return;
			}
			// The change handler receives the old and new flag, so it can react to highlighting
			// being turned on or off.
			var previousIsSearchResultHighlightingEnabled = isSearchResultHighlightingEnabled;
			isSearchResultHighlightingEnabled = value;
			OnIsSearchResultHighlightingEnabledPropertyChanged(previousIsSearchResultHighlightingEnabled, isSearchResultHighlightingEnabled);
			NotifyPropertyChanged("IsSearchResultHighlightingEnabled");
		}
	}

	/// <summary>
	/// Gets and sets whether the selection margin is visible.
	/// </summary>
	/// <value>
	///		<para><c>true</c> if the selection margin is visible; otherwise, <c>false</c>. </para>
	/// </value>
	/// <remarks>The default value is <c>true</c>.</remarks>
	[DefaultValue(true)]
	[Description("Whether the selection margin is visible.")]
	[Category("Appearance")]
	public bool IsSelectionMarginVisible {
		get => isSelectionMarginVisible;
		set {
			if (isSelectionMarginVisible == value) {
				return;
			}
			isSelectionMarginVisible = value;
			InvalidateViews(EditorViewChangeKind.Layout);
			NotifyPropertyChanged("IsSelectionMarginVisible");
		}
	}

	/// <summary>
	/// Gets and sets whether data binding on the Text property is currently enabled.
	/// </summary>
	/// <value>
	///		<para><c>true</c> if data binding on the Text property is currently enabled; otherwise, <c>false</c>. </para>
	/// </value>
	/// <remarks>The default value is <c>false</c>.</remarks>
	[DefaultValue(false)]
	[Description("Whether data binding on the Text property is currently enabled.")]
	[Category("Behavior")]
	public bool IsTextDataBindingEnabled {
		get => isTextDataBindingEnabled;
		set {
			if (isTextDataBindingEnabled == value) {
				return;
			}
			isTextDataBindingEnabled = value;
			// Turning binding on copies the document text into the base Text. This happens only
			// when CanSynchronizeText allows it, so the base value can stay stale until a later
			// sync. Turning binding off clears the base Text to the empty string.
			if (isTextDataBindingEnabled) {
				if (CanSynchronizeText())
					SynchronizeText(true);
			}
			else
				SetTextWithoutRaisingEvent(string.Empty);
			// The notification is raised after the base text has been synced or cleared, so
			// listeners reading Text see the result for the new mode.
			NotifyPropertyChanged("IsTextDataBindingEnabled");
		}
	}

	/// <summary>
	/// Sets whether virtual space at the end of the document is enabled.
	/// </summary>
	/// <value>
	///		<para><c>true</c> if virtual space at the end of the document is enabled; otherwise, <c>false</c>. </para>
	/// </value>
	/// <remarks>The default value is <c>false</c>.</remarks>
	[DefaultValue(false)]
	[Description("Whether virtual space at the end of the document is enabled.")]
	[Category("Appearance")]
	internal bool IsVirtualSpaceAtDocumentEndEnabled {
		// This property is internal, but it still raises PropertyChanged, so outside listeners can
		// observe a property they cannot set.
		get => isVirtualSpaceAtDocumentEndEnabled;
		set {
			if (isVirtualSpaceAtDocumentEndEnabled != value) {
				isVirtualSpaceAtDocumentEndEnabled = value;
				NotifyPropertyChanged("IsVirtualSpaceAtDocumentEndEnabled");
			}
		}
	}

	/// <summary>
	/// Gets and sets whether virtual space at the end of lines is enabled.
	/// </summary>
	/// <value>
	///		<para><c>true</c> if virtual space at the end of lines is enabled; otherwise, <c>false</c>. </para>
	/// </value>
	/// <remarks>The default value is <c>false</c>.</remarks>
	[DefaultValue(false)]
	[Category("Appearance")]
	[Description("Whether virtual space at the end of lines is enabled.")]
	public bool IsVirtualSpaceAtLineEndEnabled {
		get => isVirtualSpaceAtLineEndEnabled;
		set {
			if (isVirtualSpaceAtLineEndEnabled == value) {
				return;
			}
			// The previous value is passed on so that changes depending on turning the setting off
			// can be handled.
			var previousIsVirtualSpaceAtLineEndEnabled = isVirtualSpaceAtLineEndEnabled;
			isVirtualSpaceAtLineEndEnabled = value;
			OnIsVirtualSpaceAtLineEndEnabledPropertyChanged(previousIsVirtualSpaceAtLineEndEnabled, isVirtualSpaceAtLineEndEnabled);
			NotifyPropertyChanged("IsVirtualSpaceAtLineEndEnabled");
		}
	}

	/// <summary>
	/// Gets and sets whether whitespace (spaces and tabs) is visible.
	/// </summary>
	/// <value>
	///		<para><c>true</c> if whitespace is visible; otherwise, <c>false</c>. </para>
	/// </value>
	/// <remarks>The default value is <c>false</c>.</remarks>
	[DefaultValue(false)]
	[Description("Whether whitespace (spaces and tabs) is visible.")]
	[Category("Appearance")]
	[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId="Whitespace")]
	public bool IsWhitespaceVisible {
		get => areWhitespaceGlyphsVisible;
		set {
			if (areWhitespaceGlyphsVisible == value) {
				return;
			}
			areWhitespaceGlyphsVisible = value;
			// Showing whitespace changes only glyphs within the text, so only the editor view is
			// re-rendered and the layout is not recalculated.
			InvalidateViews(EditorViewChangeKind.Render);
			NotifyPropertyChanged("IsWhitespaceVisible");
		}
	}

	/// <summary>
	/// Gets and sets whether word wrap is enabled.
	/// </summary>
	/// <value>
	///		<para><c>true</c> if word wrap is enabled; otherwise, <c>false</c>. </para>
	/// </value>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool IsWordWrapEnabled {
		get => isWordWrapEnabled;
		set {
			if (isWordWrapEnabled == value) {
				return;
			}
			var previousValue = isWordWrapEnabled;
			isWordWrapEnabled = value;
			// Word wrap is hidden from the designer and is not serialized. It is switched at
			// runtime, and its handler gets both the old and the new value.
			OnIsWordWrapEnabledPropertyChanged(previousValue, isWordWrapEnabled);
			NotifyPropertyChanged("IsWordWrapEnabled");
		}
	}

	/// <summary>
	/// Gets and sets whether the word wrap glyph margin is visible.
	/// </summary>
	/// <value>
	///		<para><c>true</c> if the word wrap glyph margin is visible; otherwise, <c>false</c>. </para>
	/// </value>
	[DefaultValue(false)]
	[Description("Whether the word wrap glyph margin is visible.")]
	[Category("Appearance")]
	public bool IsWordWrapGlyphMarginVisible {
		get => isWordWrapGlyphMarginVisible;
		// The setter is private, yet the property still carries designer attributes. Its value
		// follows internal state rather than direct assignment.
		private set {
			if (isWordWrapGlyphMarginVisible != value) {
				isWordWrapGlyphMarginVisible = value;
				InvalidateViews(EditorViewChangeKind.Layout);
				NotifyPropertyChanged("IsWordWrapGlyphMarginVisible");
			}
		}
	}

	/// <summary>
	/// Gets and sets the minimum width of the line number margin.
	/// </summary>
	/// <value>
	///   <para>An <see cref="System.Int32"/> that represents the minimum width of the line number margin.</para>
	/// </value>
	[DefaultValue(36)]
	[Description("The minimum width of the line number margin.")]
	[Category("Appearance")]
	public int LineNumberMarginMinWidth {
		get => lineNumberMarginWidth;
		set {
			if (lineNumberMarginWidth != value) {
				lineNumberMarginWidth = value;
				InvalidateViews(EditorViewChangeKind.All);
				NotifyPropertyChanged("LineNumberMarginMinWidth");
			}
		}
	}

	/// <summary>
	/// Gets and sets the cursor to override for the current control.
	/// </summary>
	/// <value>
	///   <para>A <see cref="System.Windows.Forms.Cursor"/> to override for the current control.</para>
	/// </value>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public Cursor OverrideCursor {
		get => overrideCursor;
		set {
			// This is the reference-or-operator inequality of Cursor, negated. Assigning an equal
			// cursor does nothing, while a different one, including null, updates the displayed
			// cursor.
			if (!(overrideCursor != value)) {
				return;
			}
			overrideCursor = value;
			// UpdateCursor runs before the notification, so the visible cursor already matches
			// when listeners are told.
			UpdateCursor();
			NotifyPropertyChanged("OverrideCursor");
		}
	}

	/// <summary>
	/// Gets and sets the print settings.
	/// </summary>
	/// <value>
	///		<para>An <see cref="IPrintSettings"/> instance that represents the print settings.</para>
	/// </value>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public IPrintSettings PrintSettings {
		get => printSettings;
		set {
			// Only the reference is compared. Changing fields inside the same settings object
			// raises no notification from here.
			if (printSettings == value) {
				return;
			}
			printSettings = value;
			NotifyPropertyChanged("PrintSettings");
		}
	}

	/// <summary>
	/// Gets and sets the TimeSpan that indicates the amount of time it takes to increase the number of ScrollBar units scrolled per small change during ScrollBar acceleration.
	/// </summary>
	/// <value>
	///		<para>A <see cref="TimeSpan"/> that represents the amount of time it takes to increase the number of ScrollBar units scrolled per small change during ScrollBar acceleration.</para>
	/// </value>
	[Description("The TimeSpan that indicates the amount of time it takes to increase the number of ScrollBar units scrolled per small change during ScrollBar acceleration.")]
	[Category("Behavior")]
	public TimeSpan ScrollBarAccelerationInterval {
		get => scrollBarAccelerationInterval;
		set {
			// This property has no DefaultValue attribute, because a TimeSpan cannot be given as
			// an attribute constant. The designer instead uses the Reset and ShouldSerialize pair
			// below.
			if (scrollBarAccelerationInterval != value) {
				scrollBarAccelerationInterval = value;
				NotifyPropertyChanged("ScrollBarAccelerationInterval");
			}
		}
	}

	/// <summary>
	/// Resets the ScrollBarAccelerationInterval property to its default value. 
	/// </summary>
	public void ResetScrollBarAccelerationInterval() {
		// Three seconds is the default. It must match the value tested in
		// ShouldSerializeScrollBarAccelerationInterval, or the designer would persist or reset the
		// wrong value.
		ScrollBarAccelerationInterval = TimeSpan.FromSeconds(3);
	}

	/// <summary>
	/// Determines whether to serialize the ScrollBarAccelerationInterval property.
	/// </summary>
	/// <returns><C>True</C> if the ScrollBarAccelerationInterval property should be serialized; otherwise, <c>false</c>.</returns>
	public bool ShouldSerializeScrollBarAccelerationInterval() {
		// Serialization is skipped only when the value equals the three-second default used by the
		// reset method.
		return ScrollBarAccelerationInterval != TimeSpan.FromSeconds(3);
	}

	/// <summary>
	/// Gets and sets a value between 1 and 10 that indicates the maximum number of ScrollBar units that are scrolled during peak ScrollBar acceleration.
	/// </summary>
	/// <value>
	///		<para>An <see cref="Int32"/> that represents a value between 1 and 10 that indicates the maximum number of ScrollBar units that are scrolled during peak ScrollBar acceleration.</para>
	/// </value>
	[DefaultValue(4)]
	[Description("A value between 1 and 10 that indicates the maximum number of ScrollBar units that are scrolled during peak ScrollBar acceleration.")]
	[Category("Behavior")]
	public int ScrollBarAccelerationMaximum {
		get => scrollBarAccelerationMaximum;
		set {
			// The documented range of 1 to 10 is not checked here. Any int is stored and reported.
			if (scrollBarAccelerationMaximum != value) {
				scrollBarAccelerationMaximum = value;
				NotifyPropertyChanged("ScrollBarAccelerationMaximum");
			}
		}
	}

	/// <summary>
	/// Gets and sets whether to scroll to the caret when selecting all text in a view.
	/// </summary>
	/// <value>
	///		<para><c>true</c> if the editor scrolls to the caret when all text is selected; otherwise, <c>false</c>. </para>
	/// </value>
	/// <remarks>The default value is <c>true</c>.</remarks>
	[DefaultValue(true)]
	[Description("Whether to scroll to the caret when selecting all text in a view.")]
	[Category("Behavior")]
	public bool ScrollToCaretOnSelectAll {
		get => scrollToCaretOnSelectAll;
		set {
			if (scrollToCaretOnSelectAll == value) {
				return;
			}
			scrollToCaretOnSelectAll = value;
			NotifyPropertyChanged("ScrollToCaretOnSelectAll");
		}
	}

	/// <summary>
	/// Gets and sets the options for the editor search algorithm.
	/// </summary>
	/// <value>
	///		<para>A <see cref="IEditorSearchOptions"/> that represents the options for the editor search algorithm.</para>
	/// </value>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public IEditorSearchOptions SearchOptions {
		get => searchOptions;
		set {
			// As with print settings, a new options instance is needed to raise a notification.
			// Changes inside the same instance go unnoticed here.
			if (searchOptions == value) {
				return;
			}
			searchOptions = value;
			NotifyPropertyChanged("SearchOptions");
		}
	}

	/// <summary>
	/// Gets and sets whether the selection collapses when a copy operation occurs.
	/// </summary>
	/// <value>
	///		<para><c>true</c> if the selection collapses when a copy operation occurs; otherwise, <c>false</c>. </para>
	/// </value>
	/// <remarks>The default value is <c>false</c>.</remarks>
	[DefaultValue(false)]
	[Description("Whether the selection collapses when a copy operation occurs.")]
	[Category("Behavior")]
	public bool SelectionCollapsesOnCopy {
		get => selectionCollapsesOnCopy;
		set {
			if (selectionCollapsesOnCopy == value) {
				return;
			}
			selectionCollapsesOnCopy = value;
			NotifyPropertyChanged("SelectionCollapsesOnCopy");
		}
	}

	/// <summary>
	/// Gets and set whether the selection collapses to the anchor of the selection.
	/// </summary>
	/// <value>
	///		<para><c>true</c> if the selection collapses to the anchor of the selection; otherwise, <c>false</c>. </para>
	/// </value>
	/// <remarks>The default value is <c>false</c>.</remarks>
	[DefaultValue(false)]
	[Category("Behavior")]
	[Description("Whether the selection collapses to the anchor of the selection.")]
	public bool SelectionCollapsesToAnchor {
		get => selectionCollapsesToAnchor;
		set {
			if (selectionCollapsesToAnchor != value) {
				selectionCollapsesToAnchor = value;
				NotifyPropertyChanged("SelectionCollapsesToAnchor");
			}
		}
	}

	/// <summary>
	/// Gets and sets the width of the selection margin.
	/// </summary>
	/// <value>
	///		<para>An <see cref="Int32"/> that represents the width of the selection margin.</para>
	/// </value>
	[DefaultValue(8)]
	[Description("The width of the selection margin.")]
	[Category("Appearance")]
	public int SelectionMarginWidth {
		get => selectionMarginWidth;
		set {
			if (selectionMarginWidth == value) {
				return;
			}
			selectionMarginWidth = value;
			InvalidateViews(EditorViewChangeKind.All);
			NotifyPropertyChanged("SelectionMarginWidth");
		}
	}

	/// <summary>
	/// Gets and sets the selection modes that are allowed within the editor.
	/// </summary>
	/// <value>
	///		<para>One or more of the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SelectionModes"/> values that specify the selection modes that are allowed within the editor.</para>
	/// </value>
	/// <remarks>The default value is <c>ContinuousStream | Block</c>.</remarks>
	[Description("The selection modes that are allowed within the editor.")]
	[DefaultValue(SelectionModes.ContinuousStream | SelectionModes.Block)]
	[Category("Behavior")]
	public SelectionModes SelectionModesAllowed {
		get => selectionModesAllowed;
		set {
			// SelectionModesAllowed is a flags value, so any combination is stored as given,
			// including none.
			if (selectionModesAllowed != value) {
				selectionModesAllowed = value;
				NotifyPropertyChanged("SelectionModesAllowed");
			}
		}
	}

	/// <summary>
	/// Gets and sets the editor text.
	/// </summary>
	/// <value>
	///		<para>A <see cref="String"/> that represents the editor text.</para>
	/// </value>
	/// <remarks>The default value is the empty string.</remarks>
	[Editor("QuaneniaSoftware.Products.SyntaxEditor.Design.Editors.DocumentTextEditor, QuaneniaSoftware.SyntaxEditor.WinForms.DesignTools.Server, Version=25.1.1.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763", typeof(System.Drawing.Design.UITypeEditor))]
	[DefaultValue("")]
	[Category("Appearance")]
	[Description("The document text.")]
	public override string Text {
		get {
			// When binding is off, the document is the source of truth. A missing document reads
			// as the empty string instead of failing.
			if (!IsTextDataBindingEnabled) {
				IEditorDocument document = Document;
				if (document != null) {
					// This reads the current snapshot, so it reflects the document's latest
					// committed text.
					return document.CurrentSnapshot.Text;
				}
				return string.Empty;
			}
			// With binding on, the value comes from the base control's Text, which
			// SynchronizeBaseText keeps filled.
			return base.Text;
		}
		set {
			// Writes follow the same split as reads. With binding off, a write goes to the
			// document, and with no document it is dropped without effect.
			if (!IsTextDataBindingEnabled) {
				IEditorDocument document = Document;
				if (document != null) {
					document.SetText(value);
				}
				// The method returns here, so the base Text is not touched while binding is off
				// and stays as SetBaseText left it.
				return;
			}
			// With binding on, a write goes only to the base Text, and this path does not push it
			// into the document.
			base.Text = value;
		}
	}

	/// <summary>
	/// Gets and sets whether to invert the caret over its background.
	/// </summary>
	/// <value>
	///		<para><c>true</c> if to invert the caret over its background; otherwise, <c>false</c>. </para>
	/// </value>
	/// <remarks>The default value is <c>false</c>.</remarks>
	[DefaultValue(false)]
	[Category("Appearance")]
	[Description("Whether to invert the caret over its background.")]
	public bool UseInvertedCaret {
		get => useInvertedCaret;
		set {
			if (useInvertedCaret == value) {
				return;
			}
			useInvertedCaret = value;
			NotifyPropertyChanged("UseInvertedCaret");
		}
	}

	/// <summary>
	/// Gets and sets the vertical scrollbar visibility.
	/// </summary>
	/// <value>
	/// One of the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ScrollBarVisibility"/> enumeration values that specifies the vertical scrollbar visibility.
	/// </value>
	/// <remarks>The default is <see cref="ScrollBarVisibility.Visible"/>.</remarks>
	[DefaultValue(ScrollBarVisibility.Visible)]
	[Category("Appearance")]
	[Description("The vertical scrollbar visibility.")]
	public ScrollBarVisibility VerticalScrollBarVisibility {
		get => verticalScrollBarVisibility;
		set {
			if (verticalScrollBarVisibility == value) {
				return;
			}
			verticalScrollBarVisibility = value;
			// A change in the vertical bar affects the width left for text and any wrapping, so a
			// full render is done, the same as for the horizontal bar.
			InvalidateViews(EditorViewChangeKind.All);
			NotifyPropertyChanged("VerticalScrollBarVisibility");
		}
	}

	/// <summary>
	/// Gets and sets the type of word wrapping that is performed.
	/// </summary>
	/// <value>
	///		<para>One of the <see cref="WordWrapMode"/> enumeration values that specifies the type of word wrapping that is performed.</para>
	/// </value>
	/// <remarks>The default value is <see cref="WordWrapMode.None"/>.</remarks>
	[Description("The type of word wrapping that is performed.")]
	[Category("Behavior")]
	[DefaultValue(WordWrapMode.None)]
	public WordWrapMode WordWrapMode {
		get => wordWrapMode;
		set {
			if (wordWrapMode == value) {
				return;
			}
			var previousValue = wordWrapMode;
			wordWrapMode = value;
			// The mode handler runs first and listeners are notified next. The wrap information is
			// recalculated only after that, so listeners run before the new wrap layout exists.
			OnWordWrapModePropertyChanged(previousValue, wordWrapMode);
			NotifyPropertyChanged("WordWrapMode");
			RecalculateWrapInformation();
		}
	}

	/// <summary>
	/// Gets and sets the number of characters to indent any wrapped lines beyond the original indent level of the primary line.
	/// </summary>
	/// <value>
	///   <para>An <see cref="System.Int32"/> that represents the number of characters to indent any wrapped lines beyond the original indent level of the primary line.</para>
	/// </value>
	[DefaultValue(2)]
	[Description("The number of characters to indent any wrapped lines beyond the original indent level of the primary line.")]
	[Category("Appearance")]
	public int WrappedLineIndentAmount {
		get => wordWrapIndentAmount;
		set {
			if (wordWrapIndentAmount == value) {
				return;
			}
			wordWrapIndentAmount = value;
			// The indent of wrapped lines changes where each wrapped segment starts, so the whole
			// control is rendered again. For example, with an amount of 2, a primary line indented
			// by 4 characters wraps to column 6.
			InvalidateViews(EditorViewChangeKind.All);
			NotifyPropertyChanged("WrappedLineIndentAmount");
		}
	}

	#endregion
	
	#region Protected Members
	/// <summary>
	/// Notifies listeners that a property value has changed.
	/// </summary>
	/// <param name="propertyName">The name of the property that changed.</param>
	protected void NotifyPropertyChanged(string propertyName) {
		// This creates a new argument object on every call. The string must match the property
		// name exactly for bindings to pick up the change.
		OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
	}

	/// <summary>
	/// Raises the <see cref="INotifyPropertyChanged.PropertyChanged"/> event.
	/// </summary>
	/// <param name="e">A <see cref="PropertyChangedEventArgs"/> that contains the event data. </param>
	protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
		// The delegate is copied to a local first, so a handler removed on another thread between
		// the check and the call cannot cause a null invocation.
		var propertyChanged = this.propertyChanged;
		if (propertyChanged != null) {
			propertyChanged.Invoke(this, e);
		}
	}

	#endregion
}
