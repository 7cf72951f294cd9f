/*
 * A WinForms text-editing control that owns one IEditorDocument and shows it through editor views
 * in an EditorViewHost. The constructor builds the helper managers, assigns a new EditorDocument
 * through the Document property and then builds the view host, so each helper already exists when
 * the document and views need it. When the document is replaced, OnDocumentPropertyChanged
 * detaches the old document's listeners, moves the language attachment, raises the
 * document-changed notification and attaches to the new one. Text changes reach the control
 * through a queue that replays them one at a time as editor-level events. They can also be copied
 * into the base Text and they restart a cached-text timer.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Products;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

/// <summary>
/// Represents a WinForms control that provides advanced text editing capabilities with syntax highlighting.
/// </summary>
[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed.")]
[Designer("QuaneniaSoftware.Products.SyntaxEditor.Design.Designers.SyntaxEditorDesigner, QuaneniaSoftware.SyntaxEditor.WinForms.DesignTools.Server, Version=25.1.1.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763")]
[System.Drawing.ToolboxBitmap(typeof(SyntaxEditor))]
[ToolboxItem(true)]
public partial class SyntaxEditor : QuaneniaSoftware.UI.WinForms.Controls.Primitives.UIControl, INotifyPropertyChanged, QuaneniaSoftware.UI.WinForms.IWeakEventListener
{
	#region Fields
	private CaretController caretController;
	private DragDropManager dragDropManager;
	private ElementTransparencyManager elementTransparencyDataManager;
	private SyntaxEditorElementContainerMonitor syntaxEditorElementContainerMonitor;
	private ElementAbstracter elementAbstracter;
	private EditorIntelliPromptManager intelliPromptManager;
	private IMacroRecording macroRecording;
	private EditorServiceLocator languageManager;
	private TimerFactory timerFactory;
	private EditorTimer cachedTextTimer;
	private EditorViewHost editorViewHost;
	private DocumentTextTracker documentTextTracker;
	/// <summary>
	/// Set once in the constructor from the license validation result, before any other setup runs.
	/// </summary>
	internal AssemblyLicenseType licenseType;
	/// <summary>
	/// Holds snapshot-changed notifications that are not yet handled, so that a change raised while
	/// another is being handled is processed after it rather than inside it.
	/// </summary>
	private  ConcurrentQueue<TextSnapshotChangedEventArgs> textSnapshotChangedQueue = new ConcurrentQueue<TextSnapshotChangedEventArgs>();
	/// <summary>
	/// The weak listeners from here through notifyTextViewConnected are the document subscriptions;
	/// DetachFromDocument detaches each one and sets it to null when the document goes away.
	/// </summary>
	private  WeakEventListener<SyntaxEditor, EventArgs> notifyDataBindingContext;
	private  WeakEventListener<SyntaxEditor, EventArgs> diagnosticManagerInvalidated;
	private  WeakEventListener<SyntaxEditor, SyntaxLanguageChangedEventArgs> notifyLanguageChanged;
	private  WeakEventListener<SyntaxEditor, EventArgs> notifyUndoHistoryCleared;
	private  WeakEventListener<SyntaxEditor, EventArgs> adornmentsChanged;
	private  WeakEventListener<SyntaxEditor, TextSnapshotChangedEventArgs> textSnapshotChanged;
	private  WeakEventListener<SyntaxEditor, TextSnapshotChangingEventArgs> textSnapshotChanging;
	private  WeakEventListener<SyntaxEditor, EventArgs> notifyTextViewConnected;

	/// <summary>
	/// The initializers below are the control's defaults, used until a property is set.
	/// </summary>
	private bool acceptsTab = true;
	private IEditorView activeView;
	private bool allowDrag = true;
	private bool allowDrop = true;
	private bool areIndentationGuidesVisible;
	private bool areLineModificationMarksVisible = true;
	private bool areMultipleSelectionRangesEnabled = true;
	private bool areWordWrapGlyphsVisible = true;
	private bool areWhitespaceGlyphsVisible;
	private System.Windows.Forms.BorderStyle borderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
	private bool canCloseAllOnEscape = true;
	private bool canCutCopyBlankLine = true;
	private bool canScrollPastDocumentEnd;
	private bool canSplitHorizontally = true;
	private bool canSplitVertically = true;
	private bool canToggleCaretKind = true;
	private bool canUndoAutoCorrect = true;
	private bool canHighlightCurrentLine = true;
	private bool isCaretBlinkEnabled = true;
	private bool isCaretIndicatorVisible = true;
	private bool isCaretScrollEnabled = true;
	private int caretBlinkInterval = 500;
	private CaretKind caretInsertKind;
	private int caretInsertWidth = 1;
	private CaretKind caretOverwriteKind = CaretKind.Block;
	private int caretOverwriteWidth = 1;
	private IColumnGuideCollection columnGuides;
	private IEditorDocument document;
	private bool isDocumentReadOnly;
	private bool isDragDropTextReselectEnabled = true;
	private IHighlightingStyleRegistry highlightingStyleRegistry;
	private ScrollBarVisibility horizontalScrollBarVisibility = ScrollBarVisibility.Visible;
	private double horizontalScrollPosition;
	private int indicatorMarginWidth = 18;
	private bool isAutoCorrectEnabled = true;
	private bool isCurrentLineHighlightingEnabled = true;
	private bool isDelimiterAutoCompleteEnabled;
	private bool isDelimiterHighlightingEnabled = true;
	private bool isDragDropEnabled = true;
	private bool isIndicatorMarginVisible = true;
	private bool isMultiLine = true;
	private bool isLineNumberMarginVisible;
	private bool isOutliningMarginVisible = true;
	private bool isOutliningMarginHighlightEnabled = true;
	private bool isOverwriteModeActive;
	private bool isRulerMarginVisible;
	private bool isSearchResultHighlightingEnabled = true;
	private bool isSelectionMarginVisible = true;
	private bool isTextDataBindingEnabled;
	private bool isViewLineMeasureEnabled;
	private bool isVisualStyleEnabled = true;
	private bool isZoomEnabled = true;
	private bool isLoaded;
	private bool isMeasureInvalid;
	private bool isArrangeInvalid;
	private bool isRenderInvalid;
	private bool isSuspended;
	private bool isUpdating;
	private int lineNumberMarginWidth = 36;
	private Cursor overrideCursor;
	private IPrintSettings printSettings;
	/// <summary>
	/// A span of three seconds.
	/// </summary>
	private TimeSpan readOnlyNotificationDuration = TimeSpan.FromSeconds(3d);
	private int scrollLineCount = 4;
	private bool areScrollBarTipsEnabled = true;
	private IEditorSearchOptions searchOptions = EditorSearchOptions.Default;
	private bool isSelectionHighlightingDisabled;
	private bool isSelectionInactive;
	private int selectionMarginWidth = 8;
	/// <summary>
	/// Both continuous-stream and block selection are allowed at first; IsSelectionModeAllowed
	/// tests requested modes against this mask.
	/// </summary>
	private SelectionModes selectionModesAllowed = SelectionModes.ContinuousStream | SelectionModes.Block;
	private bool useSoftSpaces;
	private ScrollBarVisibility verticalScrollBarVisibility = ScrollBarVisibility.Visible;
	private WordWrapMode wordWrapMode;
	private int wordWrapIndentAmount = 2;
	private WeakEventListener<SyntaxEditor, EventArgs> userPreferenceChangedListener;
	private int updateCount;
	private EditorViewMarginFactoryCollection viewMarginFactories;
	private Color splitterBackColor = Color.Empty;
	private Color splitterForeColor = Color.Empty;
	private CommandLinkCollection inputBindings = new CommandLinkCollection();
	private Color currentLineBackColor = Color.Empty;
	private bool isDisposing;
	private bool isFocusInitialized;
	private ISyntaxEditorRenderer renderer;
	private WeakReference lastFocusedView;
	private bool isInitialized;
	/// <summary>
	/// Static, so a single value is shared by every SyntaxEditor instance in the process.
	/// </summary>
	private static SyntaxEditor lastActiveEditor;
	private SyntaxEditorLayoutManager layoutManager;
	private EditorTimer userInterfaceUpdateTimer;
	private WeakEventListener<SyntaxEditor, EventArgs> styleRegistryChanged;
	private int focusedViewChangedCounter;
	private bool isRendererHooked;
	private bool settingTextWithoutChangeEvent;
	private Color backColor = Color.Empty;
	private Color borderColor = Color.Empty;
	private Color foreColor = Color.Empty;
	private double horizontalSplitPercentage;
	private bool hasHorizontalSplit;
	private bool hasSearchOverlayPaneKeyBindings = true;
	private bool isCurrentLineNumberHighlightingEnabled = true;
	private bool isDefaultContextMenuEnabled = true;
	private bool isImeEnabled = true;
	private bool isVirtualSpaceAtDocumentEndEnabled;
	private bool isVirtualSpaceAtLineEndEnabled;
	private bool isWordWrapEnabled;
	private bool isWordWrapGlyphMarginVisible;
	private TimeSpan scrollBarAccelerationInterval = TimeSpan.FromSeconds(3);
	private int scrollBarAccelerationMaximum = 4;
	private bool scrollToCaretOnSelectAll = true;
	private bool selectionCollapsesOnCopy;
	private bool selectionCollapsesToAnchor;
	private bool useInvertedCaret;
	private bool areColumnGuidesVisible = true;
	private bool areSelectionGrippersEnabled = true;
	private bool canBackspaceOverSpacesToTabStop = true;
	private bool canCutCopyDragWithHtml;
	private bool canCutCopyDragWithRtf = true;
	private bool canIncrementalSearchTrimUnmatchedFindText = true;
	private bool canMoveCaretForSecondaryPointerButton = true;
	private bool canMoveCaretToNextLineAtLineEnd = true;
	private bool canMoveCaretToPreviousLineAtLineStart = true;
	private bool canPointerWheelScrollUnfocusedViews = true;
	/// <summary>
	/// Backing delegates for the control's events, one field per event.
	/// </summary>
	private PropertyChangedEventHandler propertyChanged;
	private EventHandler<CutCopyDragEventArgs> cutCopyDragHandler;
	private EventHandler<EditorDocumentChangedEventArgs> documentChangedHandler;
	private EventHandler documentIsModifiedChangedHandler;
	private EventHandler documentIsReadOnlyChangedHandler;
	private EventHandler<EditorDocumentLanguageChangedEventArgs> documentLanguageChangedHandler;
	private EventHandler documentParseDataChangedHandler;
	private EventHandler<EditorSnapshotChangedEventArgs> documentTextChangedHandler;
	private EventHandler<EditorSnapshotChangingEventArgs> documentTextChangingHandler;
	private EventHandler isOverwriteModeActiveChangedHandler;
	private EventHandler macroRecordingStateChangedHandler;
	private EventHandler<SyntaxEditorMenuEventArgs> menuRequestedHandler;
	private static EventHandler<PropertyChangedEventArgs> staticNotificationHandler;
	private EventHandler<OverlayPaneEventArgs> overlayPaneClosedHandler;
	private EventHandler<OverlayPaneEventArgs> overlayPaneOpenedHandler;
	private EventHandler<PasteDragDropEventArgs> pasteDragDropHandler;
	private EventHandler userInterfaceUpdateHandler;
	private EventHandler<EditActionEventArgs> viewActionExecutingHandler;
	private EventHandler<TextViewEventArgs> viewClosedHandler;
	private EventHandler<TextViewEventArgs> viewIsIncrementalSearchActiveChangedHandler;
	private EventHandler<TextViewEventArgs> viewOpenedHandler;
	private EventHandler<EditorViewSearchEventArgs> viewSearchHandler;
	private EventHandler<EditorViewSelectionEventArgs> viewSelectionChangedHandler;
	private EventHandler viewSplitAddedHandler;
	private EventHandler viewSplitMovedHandler;
	private EventHandler viewSplitRemovedHandler;
	private EventHandler wordWrapModeChangedHandler;
	#endregion

	#region Constructors and Destructor
	/// <summary>
	/// Initializes a new instance of the <see cref="SyntaxEditor"/> class.
	/// </summary>
	[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
	public SyntaxEditor() : base()
	{
		this.licenseType = QuaneniaLicenseValidator.ValidateLicense(QuaneniaSoftware.Products.SyntaxEditor.AssemblyInfo.Instance, this.GetType(), this);

		// Lets the control take focus as a selectable control.
		this.SetStyle(ControlStyles.Selectable, true);
		this.InitializeComponent();

		this.timerFactory = new TimerFactory();
		this.caretController = new CaretController(this);
		this.elementTransparencyDataManager = new ElementTransparencyManager(this);
		this.syntaxEditorElementContainerMonitor = new SyntaxEditorElementContainerMonitor(this);
		this.elementAbstracter = new ElementAbstracter(this);
		this.intelliPromptManager = new EditorIntelliPromptManager(this);
		this.dragDropManager = new DragDropManager(this);
		// A derived class can supply its own recording through CreateMacroRecording; if the
		// override returns null, the default MacroRecording is used instead.
		this.macroRecording = this.CreateMacroRecording() ?? new MacroRecording(this);
		this.languageManager = new EditorServiceLocator(this);
		this.documentTextTracker = new DocumentTextTracker();
		this.ColumnGuides = new ColumnGuideCollection();
		this.PrintSettings = new PrintSettings();
		// The cached-text timer must exist before the first document is assigned, because
		// OnDocumentPropertyChanged and SyncNewSnapshotToEditorDocument call Start on it without a
		// null check.
		this.cachedTextTimer = this.GetTimerFactory().CreateTimer(EncodedStrings.Get(25520), new Action(this.OnCachedTextSnapshotTimerTick));
		// Assigns the first document only after languageManager, documentTextTracker and the timer
		// are built, because the document-change handling uses all three.
		this.InitializeComponentProperties();
		// The views follow the changes of the registry they draw with, the ambient one until another is set.
		this.SetHighlightingStyleRegistry(null, this.HighlightingStyleRegistryResolved);

		// The tracker is attached after the first document is in place.
		this.documentTextTracker.Attach(this);
		this.ResetFont();

		// The view host is built after the document, registry and font are set, so the default
		// view opens onto a complete editor.
		this.InitializeViewHost();

		// Input bindings are set up last, once the views that run the commands exist.
		this.ResetInputBindings();
	}
	#endregion

	[SpecialName]
	internal CaretController GetCaretController()
	{
		return this.caretController;
	}

	/// <summary>
	/// Returns the manager of the editor's text drag and drop.
	/// </summary>
	internal DragDropManager GetDragDropManager()
	{
		return this.dragDropManager;
	}

	[SpecialName]
	internal SyntaxEditorElementContainerMonitor GetSyntaxEditorElementContainerMonitor()
	{
		return this.syntaxEditorElementContainerMonitor;
	}

	/// <summary>
	/// Exposes the manager stored in elementTransparencyDataManager.
	/// </summary>
	internal ElementTransparencyManager ElementTransparencyManager
	{ 
		get { return this.elementTransparencyDataManager; }
	}

	[SpecialName]
	internal ElementAbstracter GetElementAbstracter()
	{
		return this.elementAbstracter;
	}

	/// <summary>
	/// Any change to the column guide collection only alters drawing, so a repaint is enough and no
	/// layout pass is requested.
	/// </summary>
	private void NotifyColumnGuidesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
	{
		this.InvalidateViews(EditorViewChangeKind.Render);
	}

	/// <summary>
	/// Clearing the undo history changes the tracked state, so it is refreshed and the views are
	/// laid out again.
	/// </summary>
	private void NotifyDocumentUndoHistoryCleared(object sender, object e)
	{
		// The current tracked state goes in the second argument with null as the first;
		// NotifyDocumentDiagnosticManagerInvalidated passes them the other way round.
		this.UpdateTrackedState(null, this.GetTrackedState());
		this.InvalidateViews(EditorViewChangeKind.Layout);

		// When data binding is on, the control's Text is refreshed from the document.
		if (this.IsTextDataBindingEnabled)
			this.SynchronizeText(true);
	}

	/// <summary>
	/// Open IntelliPrompt sessions are closed before the tracked state is refreshed.
	/// </summary>
	private void NotifyDocumentDiagnosticManagerInvalidated(object sender, object e)
	{
		if (this.intelliPromptManager != null)
			this.intelliPromptManager.CloseAllSessions();

		this.UpdateTrackedState(this.GetTrackedState(), null);
	}

	private void OnCachedTextSnapshotTimerTick()
	{
		this.ProcessCachedTextSnapshot();
	}

	[SpecialName]
	internal EditorServiceLocator GetLanguageManager()
	{
		return this.languageManager;
	}

	[SpecialName]
	internal TimerFactory GetTimerFactory()
	{
		return this.timerFactory;
	}

	[SpecialName]
	internal EditorViewHost GetEditorViewHost()
	{
		return this.editorViewHost;
	}

	/// <summary>
	/// Replacing the host notifies the old host with true before the swap and the new one with
	/// false after it; setting the same host again does nothing.
	/// </summary>
	[SpecialName]
	private void SetEditorViewHost(EditorViewHost value)
	{
		if (this.editorViewHost != value)
		{
			if (this.editorViewHost != null)
				this.editorViewHost.NotifyOwnerChanged(this, true);

			this.editorViewHost = value;

			if (this.editorViewHost != null)
				this.editorViewHost.NotifyOwnerChanged(this, false);
		}
	}

	[SpecialName]
	internal DocumentTextTracker GetDocumentTextTracker()
	{
		return this.documentTextTracker;
	}

	/// <summary>
	/// Creates a macro recording.
	/// </summary>
	/// <returns>An <see cref="IMacroRecording"/>.</returns>
	protected virtual IMacroRecording CreateMacroRecording()
	{
		// Default recording; the constructor also falls back to this type when an override returns
		// null.
		return new MacroRecording(this);
	}

	/// <summary>
	/// Gets the <see cref="IntelliPrompt.IIntelliPromptManager"/> associated with the control.
	/// </summary>
	/// <value>The <see cref="IntelliPrompt.IIntelliPromptManager"/> associated with the control.</value>
	[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
	public Controls.SyntaxEditor.IntelliPrompt.IIntelliPromptManager IntelliPrompt
	{
		get { return this.intelliPromptManager; }
	}

	/// <summary>
	/// Gets a value indicating whether the specified selection mode is allowed.
	/// </summary>
	/// <param name="mode">One or more of the <see cref="SelectionModes"/> values to test.</param>
	/// <returns>
	/// <c>true</c> if the specified selection mode is allowed; otherwise, <c>false</c>.
	/// </returns>
	public bool IsSelectionModeAllowed(SelectionModes mode)
	{
		// True only if every flag in mode is allowed. For example, with only ContinuousStream
		// allowed, testing ContinuousStream | Block masks to ContinuousStream, which is not equal
		// to mode, so the result is false. A mode with no flags always gives true.
		return (this.SelectionModesAllowed & mode) == mode;
	}

	/// <summary>
	/// Gets the macro recording capabilities of the editor.
	/// </summary>
	/// <value>The macro recording capabilities of the editor.</value>
	public IMacroRecording MacroRecording
	{
		get { return this.macroRecording; }
	}

	private void InitializeViewHost()
	{
		// The host is stored first and then added to the logical children, so SynchronizeViews
		// finds it in place.
		this.SetEditorViewHost(new EditorViewHost());

		((ILogicalTreeNode)this).Children.Add(this.GetEditorViewHost());
		// The default view opens now that the host can hold it.
		this.LayoutManager.SynchronizeViews(this);
	}

	/// <summary>
	/// Called when the value of the <see cref="ColumnGuides"/> property changes.
	/// </summary>
	/// <param name="oldValue">The previous value of the property.</param>
	/// <param name="newValue">The new (and current) value of the property.</param>
	protected virtual void OnColumnGuidesPropertyChanged(IColumnGuideCollection oldValue, IColumnGuideCollection newValue)
	{
		// The old collection is unhooked and the new one hooked, so only the current collection
		// can trigger repaints.
		if (oldValue != null)
			oldValue.CollectionChanged -= NotifyColumnGuidesCollectionChanged;

		if (newValue != null)
			newValue.CollectionChanged += NotifyColumnGuidesCollectionChanged;

		// Repaints even when either value is null, so removing all guides clears them from the
		// views.
		this.InvalidateViews(EditorViewChangeKind.Render);
	}

	/// <summary>
	/// Resumes visible blinking of the caret after a call to <see cref="SuspendCaretBlinking" />.
	/// </summary>
	public void ResumeCaretBlinking()
	{
		// A suspended caret does not count as blinking, so it is shown and its timer started again
		if (this.ActiveView.HasFocus)
			this.caretController.Show();
	}

	/// <summary>
	/// Suspends visible blinking of the caret and turns display of the caret on or off.
	/// </summary>
	/// <param name="show"><c>true</c> to turn on the caret when visible blinking is suspended; or, <c>false</c> to turn off the caret after visible blinking is suspended.</param>
	public void SuspendCaretBlinking(bool show)
	{
		// Blinking state is owned by the caret controller; this method only forwards to it.
		this.caretController.SuspendBlinking(show);
	}

	private void InitializeComponentProperties()
	{
		// Every editor starts with its own new EditorDocument instead of having none.
		this.Document = new EditorDocument();
	}

	/// <summary>
	/// Each listener is detached and set to null, so a second call finds nothing left and does
	/// nothing.
	/// </summary>
	private void DetachFromDocument()
	{
		if (this.notifyDataBindingContext != null)
		{
			this.notifyDataBindingContext.Detach();
			this.notifyDataBindingContext = null;
		}

		if (this.diagnosticManagerInvalidated != null)
		{
			this.diagnosticManagerInvalidated.Detach();
			this.diagnosticManagerInvalidated = null;
		}

		if (this.notifyLanguageChanged != null)
		{
			this.notifyLanguageChanged.Detach();
			this.notifyLanguageChanged = null;
		}

		if (this.notifyUndoHistoryCleared != null)
		{
			this.notifyUndoHistoryCleared.Detach();
			this.notifyUndoHistoryCleared = null;
		}

		if (this.adornmentsChanged != null)
		{
			this.adornmentsChanged.Detach();
			this.adornmentsChanged = null;
		}

		if (this.textSnapshotChanged != null)
		{
			this.textSnapshotChanged.Detach();
			this.textSnapshotChanged = null;
		}

		if (this.textSnapshotChanging != null)
		{
			this.textSnapshotChanging.Detach();
			this.textSnapshotChanging = null;
		}

		if (this.notifyTextViewConnected != null)
		{
			this.notifyTextViewConnected.Detach();
			this.notifyTextViewConnected = null;
		}
	}

	/// <summary>
	/// Copies text between the control's base Text and the document. When fromDocument is true, the
	/// document text goes to the cached text; otherwise the control text is written into the
	/// document. If there is no document, nothing happens.
	/// </summary>
	private void SynchronizeText(bool fromDocument)
	{
		var document = this.Document;
		if (document == null)
			return;

		string text = base.Text;
		string documentText = document.CurrentSnapshot.Text;
		// Equal texts end the call here, so mirroring a change never writes back the same text and
		// starts another change. For example, base Text "ab" and document "ab" does nothing, while
		// "a" against "ab" with fromDocument true calls SetCachedText("ab").
		if (text == documentText)
			return;

		if (fromDocument)
			this.SetCachedText(documentText);
		else
			document.SetText(text);
	}

	/// <summary>
	/// New document settings are applied before repainting, so the repaint uses them.
	/// </summary>
	private void NotifyDocumentSettingsChanged(object sender, EventArgs e)
	{
		this.ApplyDocumentSettings();
		this.InvalidateViews(EditorViewChangeKind.Render);
	}

	private void NotifyDocumentIsReadOnlyChanged(object sender, EventArgs e)
	{
		this.UpdateIsDocumentReadOnly();
	}

	private void Document_LanguageChanged(object sender, SyntaxLanguageChangedEventArgs e)
	{
		// All language steps are skipped while there is no language manager.
		if ((e.OldLanguage != null) && (this.languageManager != null))
		{
			this.languageManager.NotifyLanguageDetached(e.OldLanguage);
			this.languageManager.DetachLanguage(e.OldLanguage);
		}

		if ((e.NewLanguage != null) && (this.languageManager != null))
			this.languageManager.AttachLanguage(e.NewLanguage);

		// Handlers of the document-language-changed event run after the new language is attached
		// but before NotifyLanguageAttached is sent for it.
		this.SendDocumentLanguageChanged(new EditorDocumentLanguageChangedEventArgs(e.OldLanguage, e.NewLanguage));

		if ((e.NewLanguage != null) && (this.languageManager != null))
			this.languageManager.NotifyLanguageAttached(e.NewLanguage);

		// A new language can change tokens and line measurements, so layout is invalidated and not
		// just rendering.
		this.InvalidateViews(EditorViewChangeKind.Layout);
	}

	private void NotifyDocumentChangedDeferred(object sender, EventArgs e)
	{
		// The deferred update goes through PlatformHelper.InvokeIfHandleCreated with a null
		// argument instead of being run directly here.
		PlatformHelper.InvokeIfHandleCreated<object>(this, new Action<object>(this.OnDeferredDocumentUpdate), null);
	}

	private void NotifyNewDocumentTextChanged(object sender, QuaneniaSoftware.Text.TextSnapshotChangedEventArgs e)
	{
		// Only the call that finds the queue empty drains it; a call made while draining only
		// enqueues and returns.
		bool wasEmpty = textSnapshotChangedQueue.IsEmpty;
		textSnapshotChangedQueue.Enqueue(e);
		if (!wasEmpty)
			return;

		// Each change is peeked, handled and only then dequeued, so the queue is never empty while
		// a change is handled. For example, if B is raised while A is being synced, B is enqueued,
		// A is removed, and the loop then peeks and syncs B.
		while (textSnapshotChangedQueue.TryPeek(out var queuedChange))
		{
			this.SyncNewSnapshotToEditorDocument(queuedChange);

			// If nothing can be dequeued, draining stops.
			if (!textSnapshotChangedQueue.TryDequeue(out queuedChange))
				return;
		}
	}

	private void SyncNewSnapshotToEditorDocument(TextSnapshotChangedEventArgs e)
	{
		// Converts the text-level arguments into editor arguments holding the same old snapshot,
		// new snapshot and change, then raises them to the editor's subscribers.
		var eventArgs = new EditorSnapshotChangedEventArgs(e.OldSnapshot, e.NewSnapshot, e.TextChange);
		this.SendDocumentTextChanged(eventArgs);

		if (this.IsTextDataBindingEnabled)
			this.SynchronizeText(true);

		// Restarted on every change, with a value of 1000, to schedule ProcessCachedTextSnapshot.
		this.cachedTextTimer.Start(1000);
	}

	private void NotifyNewDocumentTextChanging(object sender, QuaneniaSoftware.Text.TextSnapshotChangingEventArgs e)
	{
		// Prevent multiple lines
		if (!this.IsMultiLine && (e.NewSnapshot != null) && (e.NewSnapshot.Lines.Count > 1))
		{
			// In single-line mode, any change that would leave two or more lines is cancelled
			// before the editor's own text-changing handlers see it.
			e.Cancel = true;
			return;
		}

		// The editor-level arguments let subscribers veto the change; their Cancel can only turn
		// the document's cancel on, never clear one already set.
		var eventArgs = new EditorSnapshotChangingEventArgs(e.OldSnapshot, e.NewSnapshot, e.TextChange);
		this.SendDocumentTextChanging(eventArgs);

		// Only set cancel to true if it's not already true to avoid over-writing the value
		if (eventArgs.Cancel)
			e.Cancel = true;

		// The selection is recorded only for a new, uncancelled edit that has none yet; undo and
		// redo changes keep what they carry.
		if ((e.TextChange.PreSelectionPositionRanges != null) || e.Cancel || e.TextChange.IsUndo || e.TextChange.IsRedo)
			return;

		// When the change comes from no view, the active view's selection is used. A view owned by
		// another editor gives no selection, so nothing is recorded.
		IEditorViewSelection selection = null;
		var editorView = e.TextChange.Source as IEditorView;
		if (editorView == null)
		{
			// The active view may be null, in which case no selection is recorded.
			if (this.ActiveView != null)
				selection = this.ActiveView.Selection;
		}
		else if (editorView.SyntaxEditor == this)
			selection = editorView.Selection;

		// Attempt to copy the selection to the current change
		if (selection != null)
			e.TextChange.PreSelectionPositionRanges = selection.Mode == SelectionModes.Block && selection.Ranges.Count == 1 ?
				TextPositionRange.CreateCollection(selection.Ranges[0], true) :
				TextPositionRange.CreateCollection(selection.Ranges, selection.Ranges.PrimaryIndex);
	}

	/// <summary>
	/// Reduces the <see cref="Document"/> to its first line and clears its undo history when it has more than one line.
	/// </summary>
	private void TruncateToFirstLine()
	{
		// With no document, there is nothing to truncate.
		var document = this.Document;
		if (document == null)
			return;

		var snapshot = document.CurrentSnapshot;
		// A single line, or an empty document, is left unchanged.
		if (snapshot.Lines.Count <= 1)
			return;

		// Keeps only the first line's text, marked as a custom change, so "a\nb" becomes "a".
		document.SetText(TextChangeTypes.Custom, snapshot.Lines[0].Text);
		// Clearing the history stops undo from bringing back the removed lines.
		document.UndoHistory.Clear();
	}

	/// <summary>
	/// Updates IsDocumentReadOnly from the document and raises the read-only change only when the
	/// value differs.
	/// </summary>
	private void UpdateIsDocumentReadOnly()
	{
		var document = this.Document;
		bool oldValue = this.IsDocumentReadOnly;
		// A missing document counts as read-only, so the editor cannot be typed into while it has
		// no document.
		bool newValue = document != null ? document.IsReadOnly : true;
		if (newValue == oldValue)
			return;

		this.IsDocumentReadOnly = newValue;
		this.SendDocumentIsReadOnlyChanged();
	}

	/// <summary>
	/// Called when the value of the <see cref="Document"/> property changes.
	/// </summary>
	/// <param name="oldValue">The previous value of the property.</param>
	/// <param name="newValue">The new (and current) value of the property.</param>
	protected virtual void OnDocumentPropertyChanged(IEditorDocument oldValue, IEditorDocument newValue)
	{
		// Setting the same document again returns before any work is done.
		if (oldValue == newValue)
			return;

		// Open sessions belong to the old document, so they close before anything is swapped.
		if (this.IntelliPrompt != null)
			this.IntelliPrompt.CloseAllSessions();

		// The old document's listeners and language are released before anything is attached for
		// the new one.
		if (oldValue != null)
		{
			this.DetachFromDocument();

			if (this.languageManager != null)
			{
				this.languageManager.NotifyLanguageDetached(oldValue.Language);
				this.languageManager.DetachLanguage(oldValue.Language);
			}
		}

		// The language manager's cache is reset even when the old document was null.
		if (this.languageManager != null)
			this.languageManager.ResetCache();

		// The tracker is seeded as if the text changed from no snapshot to the new document's
		// current snapshot.
		if ((this.documentTextTracker != null) && (newValue != null))
			this.documentTextTracker.OnSnapshotChanged(new EditorSnapshotChangedEventArgs(null, newValue.CurrentSnapshot, null));

		// Read-only state is updated before the document-changed event, so handlers see the new
		// value.
		this.UpdateIsDocumentReadOnly();

		// The new language is attached before the event, but NotifyLanguageAttached and the
		// document listeners come after it, so handlers run before the new document's
		// notifications are hooked.
		if ((newValue != null) && (this.languageManager != null))
			this.languageManager.AttachLanguage(newValue.Language);

		// Raised even when the new value is null, with the old document in the arguments.
		this.OnDocumentChanged(new EditorDocumentChangedEventArgs(oldValue, newValue));

		// Listener attachment and text sync are skipped when the document is cleared.
		if (newValue != null)
		{
			if (this.languageManager != null)
				this.languageManager.NotifyLanguageAttached(newValue.Language);

			this.AttachToDocument(newValue);

			if (this.IsTextDataBindingEnabled)
				this.SynchronizeText(true);
		}

		// A document assigned in single-line mode is cut to its first line, because text already
		// in it never passed through the multi-line check.
		if (!this.IsMultiLine)
			this.TruncateToFirstLine();

		this.InvalidateViews(EditorViewChangeKind.Layout);
		// Starting the timer here lets the cached text pick up the new document, just as it does
		// after a text edit.
		this.cachedTextTimer.Start(1000);
	}

	/// <summary>
	/// Occurs when the active <see cref="IEditorView"/> changes.
	/// </summary>
	public event EventHandler<EditorViewChangedEventArgs> ActiveViewChanged;
}
