using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using InputModifierKeys = QuaneniaSoftware.UI.WinForms.Input.ModifierKeys;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	public partial class SyntaxEditor : UIControl, INotifyPropertyChanged, IWeakEventListener {

		private void SetHighlightingStyleRegistry(IHighlightingStyleRegistry oldValue, IHighlightingStyleRegistry newValue) {
			if (oldValue == newValue) return;
			// Detach from the previous registry first so that at most one Changed subscription
			// exists at a time.
			if (this.styleRegistryChanged != null) {
				this.styleRegistryChanged.Detach();
				this.styleRegistryChanged = null;
			}
			if (newValue != null) {
				// The listener holds the editor weakly, so a long-lived registry does not keep a
				// disposed editor alive through its Changed event.
				this.styleRegistryChanged = new QuaneniaSoftware.Text.Utility.WeakEventListener<SyntaxEditor, EventArgs>(this, (SyntaxEditor @this, object sender, EventArgs e) => {
					@this.OnStyleRegistryChanged();
				}, (listener) => {
					newValue.Changed -= listener.OnEvent;
				});
				newValue.Changed += this.styleRegistryChanged.OnEvent;
			}
		}

		/// <summary>
		/// Gets a value indicating whether scrolling past the end of the document should be enabled for the current view, which considers word wrap.
		/// </summary>
		/// <value>
		/// A <see cref="Boolean"/> indicating whether scrolling past the end of the document should be enabled for the current view.
		/// </value>
		public bool CanScrollPastDocumentEndResolved => this.CanScrollPastDocumentEnd || this.IsWordWrapEnabled;

		/// <summary>
		/// Initialize margin factories.
		/// </summary>
		private void InitializeMarginFactories() {
			this.viewMarginFactories = new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins.Implementation.EditorViewMarginFactoryCollection();
			// Add a default factory
			this.viewMarginFactories.Add(new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins.Implementation.DefaultEditorViewMarginFactory());
			this.viewMarginFactories.CollectionChanged += this.ViewMarginsCollectionChanged;
		}

		internal IHighlightingStyleRegistry HighlightingStyleRegistryResolved {
			get {
				// A null registry falls back to the shared ambient instance, so this getter never
				// returns null.
				return this.HighlightingStyleRegistry ?? Highlighting.AmbientHighlightingStyleRegistry.Instance;
			}
		}

		internal void InvalidateViews(EditorViewChangeKind changes) {
			if (this.LayoutManager != null) {
				foreach (EditorView editorView in this.LayoutManager.Views) editorView.Invalidate(changes);
			}
		}

		private void OnDebugViewDataPropertyChanged(object sender, EventArgs e) {
			this.InvalidateViews(EditorViewChangeKind.All);
		}

		private void OnFocusedViewPropertyChanged(object sender, EventArgs e) {
			// The counter is captured so the deferred idle callback can tell whether a newer focus
			// change has been queued since; wrapping at 100000 keeps it bounded, for example 99999
			// + 1 becomes 0.
			this.focusedViewChangedCounter = (this.focusedViewChangedCounter + 1) % 100000;
			int counter = this.focusedViewChangedCounter;
			PlatformHelper.InvokeIfHandleCreated<object>(this, new Action<object>((state) => this.OnFocusedViewChangedDeferred(counter)), null);
		}

		private void ViewMarginsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
			if (this.LayoutManager != null) {
				foreach (EditorView editorView in this.LayoutManager.Views) {
					editorView.RecreateMargins();
				}
			}
		}

		private void UpdateIsWordWrapGlyphMarginVisible() {
			// The glyph margin is shown only when wrapping is active and the glyphs are requested.
			this.IsWordWrapGlyphMarginVisible = (this.WordWrapMode != WordWrapMode.None && this.AreWordWrapGlyphsVisible);
		}

		/// <summary>Closes all overlay panes in all views.</summary>
		/// <param name="key">The optional unique text key for the overlay panes to close or a <b>null</b> reference to close all overlay panes.  The default value is <b>null</b>.</param>
		public static void CloseOverlayPanes(string key) {
			CloseAllOverlayPanes(key);
		}

		/// <summary>
		/// Gets the editor view depending on the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorViewPlacement"></see> parameter.
		/// </summary>
		/// <param name="viewPlacement">The view placement.</param>
		/// <returns>
		/// An IEditorView object that corresponds to the EditorViewPlacement.
		/// Returns null if the EditorViewPlacement does not correspond to a view.
		/// </returns>
		public IEditorView GetView(EditorViewPlacement viewPlacement) {
			if (this.LayoutManager == null) return null;
			return this.LayoutManager.GetView(viewPlacement);
		}

		/// <summary>
		/// Performs a hit test at a given mouse position.
		/// </summary>
		/// <param name="point">A <see cref="Point"/> that specifies the mouse position to hit test against in client coordinates.</param>
		/// <returns>A <see cref="IHitTestResult"/> object containing the results of the hit test.</returns>
		public IHitTestResult HitTest(Point point) {
			return new QuaneniaSoftware.Internal.HitTestResult(this, point, false);
		}

		bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e) {
			if (managerType == typeof(UIRendererManager.RendererData)) {
				this.OnRendererPropertyChanged(sender, e);
				return true;
			}
			return false;
		}

		/// <summary>Invalidates the highlighting for all editor views.</summary>
		public void InvalidateViews() {
			this.InvalidateViews(EditorViewChangeKind.All);
		}

		/// <summary>
		/// Called after the AreWordWrapGlyphsVisible property value changes.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		protected virtual void OnAreWordWrapGlyphsVisiblePropertyChanged(bool oldValue, bool newValue) {
			this.UpdateIsWordWrapGlyphMarginVisible();
		}

		/// <summary>
		/// Called after the CanSplitHorizontally property value changes.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		/// <see cref="CanSplitHorizontally"/>
		protected virtual void OnCanSplitHorizontallyPropertyChanged(bool oldValue, bool newValue) {
			this.LayoutManager.UpdateSplitAvailability(this);
		}

		/// <summary>
		/// Called after the HasHorizontalSplit property value changes.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		/// <see cref="HasHorizontalSplit"/>
		protected virtual void OnHasHorizontalSplitPropertyChanged(bool oldValue, bool newValue) {
			// This keeps HasHorizontalSplit and HorizontalSplitPercentage consistent: removing the
			// split sets the percentage to 0, and adding one with a 0 percentage opens it at 0.5
			// (half).
			if (!newValue) {
				if (this.HorizontalSplitPercentage != 0)
					this.HorizontalSplitPercentage = 0;
			}
			else {
				if (this.HorizontalSplitPercentage == 0)
					this.HorizontalSplitPercentage = 0.5f;
			}
		}

		/// <summary>Called after the HasSearchOverlayPaneKeyBindings property value changes.</summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		protected virtual void OnHasSearchOverlayPaneKeyBindingsPropertyChanged(bool oldValue, bool newValue) {
			this.ResetInputBindings();
		}

		/// <summary>Called after the HighlightingStyleRegistry property value changes.</summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		protected virtual void OnHighlightingStyleRegistryPropertyChanged(IHighlightingStyleRegistry oldValue, IHighlightingStyleRegistry newValue) {
			// A null registry resolves to the ambient instance on both sides, so switching from
			// null to the ambient instance compares equal and leaves the subscription unchanged.
			IHighlightingStyleRegistry oldRegistry = oldValue ?? AmbientHighlightingStyleRegistry.Instance,
				newRegistry = newValue ?? AmbientHighlightingStyleRegistry.Instance;
			this.SetHighlightingStyleRegistry(oldRegistry, newRegistry);
			foreach (EditorView editorView in this.AllEditorViews) editorView.OnHighlightingStyleRegistryChanged();
			// Render data is invalidated after the views are notified, so cached data built from
			// the old registry is dropped.
			this.InvalidateViews(EditorViewChangeKind.RenderData);
		}

		/// <summary>
		/// Raised after the HorizontalSplitPercentage value changes.
		/// </summary>
		/// <param name="oldValue">
		/// The old value.
		/// </param>
		/// <param name="newValue">
		/// The new value.
		/// </param>
		protected virtual void OnHorizontalSplitPercentagePropertyChanged(double oldValue, double newValue) {
			// Splitters are arranged before HasHorizontalSplit is derived, and the value is read
			// back from the view container rather than from newValue.
			this.LayoutManager.UpdateHorizontalSplit(this);

			// Update HasHorizontalSplit value
			this.HasHorizontalSplit = (this.LayoutManager.HorizontalSplitPercentage > 0);
		}

		/// <summary>
		/// Raised after the IsSearchResultHighlightingEnabled value changes.
		/// </summary>
		/// <param name="oldValue">
		/// The old value.
		/// </param>
		/// <param name="newValue">
		/// The new value.
		/// </param>
		protected virtual void OnIsSearchResultHighlightingEnabledPropertyChanged(bool oldValue, bool newValue) {
			// Turning highlighting on picks up the options from any open search pane per view;
			// turning it off clears them on every view.
			if (newValue) { // Toggled On
				foreach (EditorView editorView in this.AllEditorViews) {
					// If a SearchOverlayPane instance exists on a view, set its search options as the
					// highlighted search options
					SearchOverlayPane searchOverlayPane = editorView.OverlayPanes.FirstOrDefault(p => (p is SearchOverlayPane)) as SearchOverlayPane;
					if (searchOverlayPane != null)
						editorView.HighlightedResultSearchOptions = searchOverlayPane.SearchOptions;
				}
			}
			else { // Toggled Off
				foreach (EditorView editorView in this.AllEditorViews) {
					// Always disable search results highlighting
					editorView.HighlightedResultSearchOptions = null;
				}
			}
			this.InvalidateViews(EditorViewChangeKind.All);
		}

		/// <summary>
		/// Called after the IsMultiLine property value changes.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi")]
		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "MultiLine")]
		protected virtual void OnIsMultiLinePropertyChanged(bool oldValue, bool newValue) {
			// Single-line mode is prepared before tabs and margins are turned off, then the split
			// state is rechecked because a single-line editor may not allow a split.
			if (!newValue)
				this.TruncateToFirstLine();
			this.AcceptsTab = newValue;
			this.IsOutliningMarginVisible = newValue;
			this.IsSelectionMarginVisible = newValue;
			this.LayoutManager.UpdateSplitAvailability(this);
			this.InvalidateViews(EditorViewChangeKind.All);
		}

		/// <summary>
		/// Called after the IsVirtualSpaceAtLineEndEnabled property value changes.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		/// <see cref="IsVirtualSpaceAtLineEndEnabled"/>
		protected virtual void OnIsVirtualSpaceAtLineEndEnabledPropertyChanged(bool oldValue, bool newValue) {
			// Virtual space at line end and word wrap exclude each other; turning virtual space on
			// turns wrapping off.
			if (newValue) {
				if (this.WordWrapMode != WordWrapMode.None) this.WordWrapMode = WordWrapMode.None;
			}
			// When virtual space is turned off, any selection endpoint that lies in virtual space
			// is reselected over its text range, so no caret is left past a line end.
			if (!newValue) {
				foreach (EditorView editorView in this.AllEditorViews) {
					bool update = false;
					foreach (TextPositionRange textPositionRange in editorView.Selection.Ranges) {
						if (editorView.IsVirtualCharacter(textPositionRange.StartPosition, false) || editorView.IsVirtualCharacter(textPositionRange.EndPosition, false)) {
							update = true;
							break;
						}
					}
					// One range is enough to trigger reselection of the whole selection.
					if (update) editorView.Selection.SelectRange(editorView.Selection.TextRange);
				}
			}
		}

		/// <summary>
		/// Called after the IsWordWrapEnabled property value changes.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		/// <see cref="IsWordWrapEnabled"/>
		protected virtual void OnIsWordWrapEnabledPropertyChanged(bool oldValue, bool newValue) {
			// The comparison stops the feedback loop with OnWordWrapModePropertyChanged, which
			// sets IsWordWrapEnabled back; WordWrapMode is only written when the two disagree.
			if ((this.WordWrapMode != WordWrapMode.None) != newValue)
				this.WordWrapMode = (newValue ? WordWrapMode.Word : WordWrapMode.None);
		}

		/// <summary>
		/// Called after the WordWrapMode property value changes.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		/// <see cref="WordWrapMode"/>
		protected virtual void OnWordWrapModePropertyChanged(WordWrapMode oldValue, WordWrapMode newValue) {
			// Any wrap mode other than None turns off both kinds of virtual space, because they
			// exclude each other.
			if (newValue != WordWrapMode.None) {
				if (this.IsVirtualSpaceAtDocumentEndEnabled)
					this.IsVirtualSpaceAtDocumentEndEnabled = false;
				if (this.IsVirtualSpaceAtLineEndEnabled)
					this.IsVirtualSpaceAtLineEndEnabled = false;
			}
			bool isEnabled = (newValue != WordWrapMode.None);
			if (this.IsWordWrapEnabled != isEnabled) {
				this.IsWordWrapEnabled = isEnabled;
			}
			this.UpdateIsWordWrapGlyphMarginVisible();
			this.InvalidateViews(EditorViewChangeKind.WordWrap);
		}

		/// <summary>Resets the views and margins.</summary>
		public void ResetViews() {
			this.LayoutManager.SynchronizeViews(this);
		}

		/// <summary>
		/// Gets the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins.IEditorViewMarginFactoryCollection"></see> instance of IEditorViewMarginFactory objects.
		/// </summary>
		/// <value>A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins.IEditorViewMarginFactoryCollection"></see> instance of IEditorViewMarginFactory objects.</value>
		public Margins.IEditorViewMarginFactoryCollection ViewMarginFactories {
			get { return this.viewMarginFactories; }
		}

		/// <summary>
		/// Occurs after a property of the renderer has changed.
		/// </summary>
		internal event EventHandler RendererPropertyChanged;

		private void HookRenderer(bool adding) {
			// The renderer usage count and the listener are changed together under one lock; the
			// isRendererHooked flag makes repeated adds or removes no-ops, so the count is
			// incremented and decremented at most once per hook.
			lock (this) {
				if (adding) {
					// Add event handler
					if (!isRendererHooked) {
						isRendererHooked = true;
						// The factory is passed so the manager can create the shared renderer if
						// this is its first user.
						UIRendererManager.IncrementUsageCount(typeof(ISyntaxEditorRenderer), new SyntaxEditorRendererFactory());
						UIRendererManager.RendererData rendererData = UIRendererManager.GetRendererData(typeof(ISyntaxEditorRenderer));
						if (rendererData != null)
							rendererData.AddRendererPropertyChangedListener(this);
						// Invalidate the display
						base.Invalidate();
					}
				}
				else if (isRendererHooked) {
					// Remove event handler if exists
					isRendererHooked = false;
					UIRendererManager.RendererData rendererData = UIRendererManager.GetRendererData(typeof(ISyntaxEditorRenderer));
					if (rendererData != null)
						rendererData.RemoveRendererPropertyChangedListener(this);
					UIRendererManager.DecrementUsageCount(typeof(ISyntaxEditorRenderer));
				}
			}
		}

		private Color DefaultBorderColor {
			get {
				// A light border is used on dark schemes and a dark border on light ones, so the
				// border stays visible.
				if (!QuaneniaSoftware.UI.WinForms.Controls.Extensions.DrawingExtensions.IsDarkColorScheme(this.GetColorScheme().Intent)) {
					return this.GetColorScheme().GetKnownColor(KnownColor.ControlDark);
				}
				return this.GetColorScheme().GetKnownColor(KnownColor.ControlLight);
			}
		}

		/// <summary>
		/// The base class is disposed first, and then the renderer hook, the views, the document
		/// and the typing timer are released.
		/// </summary>
		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
			if (disposing) {
				if (this.renderer != null) {
					this.RendererResolved.PropertyChanged -= new EventHandler(OnRendererPropertyChanged);
					this.renderer = null;
				}
				HookRenderer(false);
				this.LayoutManager.SynchronizeViews(this);
				this.Document = null;
				this.cachedTextTimer?.Destroy();
			}
		}

		/// <summary>
		/// Updates the control height to the desired height of the single-line content.
		/// </summary>
		/// <returns>An indication as to whether the height was changed.</returns>
		internal bool InvalidateDesiredHeight() {
			// Auto-sizing only applies to single-line mode; a desired height of 2 or less is
			// ignored, so the control does not collapse before its content has been measured.
			if (!this.IsMultiLine) {
				if (this.editorViewHost != null) {
					int viewHeight = this.editorViewHost.DesiredSize.Height;
					if (viewHeight > 2) {
						if (this.Height != viewHeight) {
							this.Height = viewHeight;
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the command bound to the modifier keys and the specified key value.
		/// </summary>
		/// <param name="modifierKeys">
		/// The modifier key.
		/// </param>
		/// <param name="keys">
		/// The keys
		/// </param>
		/// <returns>
		/// The bound command, or <c>null</c> if there is none.
		/// </returns>
		internal Command GetBoundCommand(InputModifierKeys modifierKeys, Keys keys) {
			// Input modifier flags are folded into the Keys value so that lookup uses a single
			// combined key, for example Control plus S becomes Keys.Control | Keys.S.
			if ((modifierKeys & InputModifierKeys.Control) == InputModifierKeys.Control) {
				keys |= Keys.Control;
			}
			if ((modifierKeys & InputModifierKeys.Alt) == InputModifierKeys.Alt) {
				keys |= Keys.Alt;
			}
			if ((modifierKeys & InputModifierKeys.Shift) == InputModifierKeys.Shift) {
				keys |= Keys.Shift;
			}
			return GetBoundCommand(keys);
		}

		/// <summary>
		/// Gets the command bound to the specified key value.
		/// </summary>
		/// <param name="keys">
		/// The keys
		/// </param>
		/// <returns>
		/// The bound command, or <c>null</c> if there is none.
		/// </returns>
		internal Command GetBoundCommand(Keys keys) {
			Command result = null;
			// Keys.None never maps to a command; when several links apply, the first one wins.
			if (keys != Keys.None) {
				CommandLink[] applicableCommandLinks = this.inputBindings.GetApplicableCommandLinks(keys);
				if (applicableCommandLinks.Length != 0) {
					result = applicableCommandLinks[0].Command;
				}
			}
			return result;
		}

		internal bool IsInitialized {
			get {
				return this.isInitialized;
			}
			private set {
				this.isInitialized = value;
			}
		}

		private void OnRendererPropertyChanged(object sender, EventArgs e) {
			// The view update is queued through the dispatcher, but subscribers are notified
			// straight away.
			PlatformHelper.InvokeIfHandleCreated<object>(this, new Action<object>(OnUpdateView), null);

			EventHandler del = this.RendererPropertyChanged;
			if (del != null) del(this, e);
		}

		private bool PerformEditAction(IEditorView view, Keys keys, char ch) {
			// The Apps key and Shift+F10 are the keyboard shortcuts for the context menu, so they
			// open the default menu before any command binding is checked.
			if (keys == Keys.Apps || keys == (Keys.Shift | Keys.F10)) {
				SyntaxEditorMenuEventArgs instance = new SyntaxEditorMenuEventArgs(SyntaxEditorMenuKind.DefaultContextMenu, null);
				this.OnContextMenuInternal(instance);
				return true;
			}

			EditActionBase editAction = null;
			// Keys.None means a plain character, which is sent as text composition rather than
			// looked up as a command.
			if (keys == Keys.None) {
				EditorView editorView = view as EditorView;
				if (editorView != null) {
					editorView.OnPreviewTextComposition(new TextCompositionEventArgs(ch.ToString()));
					return true;
				}
			}
			else {
				CommandLink[] applicableCommandLinks = this.inputBindings.GetApplicableCommandLinks(keys);
				if (applicableCommandLinks.Length != 0) {
					editAction = applicableCommandLinks[0].Command as EditActionBase;
				}
			}
			// Only edit actions run here; other bound commands make this return false.
			if (editAction != null) {
				view.ExecuteEditAction(editAction);
			}
			return editAction != null;
		}

		/// <summary>
		/// Sets the text without raising the TextChanged event.
		/// </summary>
		/// <param name="value">
		/// The new text.
		/// </param>
		private void SetTextWithoutRaisingEvent(string value) {
			// The flag is cleared in finally, so an exception from the base setter cannot leave
			// change events suppressed.
			this.settingTextWithoutChangeEvent = true;
			try {
				base.Text = value;
			}
			finally {
				this.settingTextWithoutChangeEvent = false;
			}
		}

		#region ViewWeakReference
		private EditorView ReferencedView {
			get {
				// The view is held weakly; once it has been collected the reference is cleared and
				// null is returned.
				if (this.lastFocusedView != null && this.lastFocusedView.IsAlive) return this.lastFocusedView.Target as EditorView;
				this.lastFocusedView = null;
				return null;
			}
			set {
				this.lastFocusedView = ((value != null) ? new WeakReference(value) : null);
			}
		}
		#endregion

		private void EnsureChildrenRendererSet() {
			ISyntaxEditorRenderer renderer = this.RendererResolved;
			foreach (object control in this.Controls) {
				ScrollBar scrollBar = control as ScrollBar;
				if (scrollBar != null)
					scrollBar.Renderer = renderer;
			}
		}

		#region Arrange

		/// <summary>
		/// Arranges the content of the control using the specified size.
		/// </summary>
		/// <param name="finalSize">A <see cref="Size"/> representing the final area allocated by the parent to display the element.</param>
		/// <returns>A <see cref="Size"/> representing the actual portion of the control's content that was used.</returns>
		protected override Size ArrangeOverride(Size finalSize) {
			if (this.editorViewHost != null) {
				this.editorViewHost.Arrange(new Rectangle(default(Point), finalSize));
			}
			return finalSize;
		}
		#endregion

		#region BackColor
		/// <summary>
		/// Gets or sets the background color.
		/// </summary>
		/// <value>The background color.</value>
		public override Color BackColor {
			get {
				return this.backColor;
			}
			set {
				if (this.backColor != value) {
					this.backColor = value;
					base.Invalidate();
				}
			}
		}
		#endregion

		#region BorderColor
		/// <summary>
		/// Gets or sets the border color.
		/// </summary>
		/// <value>The border color.</value>
		[Category("Appearance"), Description("The border color.")]
		public Color BorderColor {
			get {
				// Color.Empty means no explicit colour, so the default follows the current colour
				// scheme.
				if (this.borderColor == Color.Empty) {
					return this.DefaultBorderColor;
				}
				return this.borderColor;
			}
			set {
				if (this.borderColor != value) {
					this.borderColor = value;
					base.Invalidate();
				}
			}
		}

		/// <summary>Resets the BorderColor property to its default value.</summary>
		public void ResetBorderColor() {
			this.BorderColor = this.DefaultBorderColor;
		}

		/// <summary>
		/// On serialize the value if it is not the default value.
		/// </summary>
		/// <returns>
		/// An indication as to whether the control should serialize the property.
		/// </returns>
		public bool ShouldSerializeBorderColor() {
			// Because the getter substitutes the default, a colour that equals the current default
			// is not serialized.
			return this.BorderColor != this.DefaultBorderColor;
		}
		#endregion

		#region CommandLinks
		/// <summary>
		/// Gets the collection of command links.
		/// </summary>
		/// <value>The collection of command links.</value>
		public CommandLinkCollection CommandLinks {
			get {
				return this.inputBindings;
			}
		}
		#endregion

		#region CreateChildren
		/// <summary>
		/// Creates the children.
		/// </summary>
		/// <returns>An instance of <see cref="IList"/>.</returns>
		protected override IList CreateChildren() {
			return new UIElementCollection(this);
		}
		#endregion

		#region CreateDefaultFont
		/// <summary>
		/// Creates the default font.
		/// </summary>
		/// <returns>An instance of <see cref="Font"/>.</returns>
		protected virtual Font CreateDefaultFont()
		{
			try
			{
				// If the preferred font cannot be created, Microsoft Sans Serif is tried next; if
				// both fail, null is returned and the caller must handle that.
				return new Font(DisplayItemClassificationTypeProvider.DefaultFontFamilyName, DisplayItemClassificationTypeProvider.DefaultFontSize);
			}
			catch (ArgumentException)
			{
			}
			try
			{
				return new Font("Microsoft Sans Serif", DisplayItemClassificationTypeProvider.DefaultFontSize);
			}
			catch (ArgumentException)
			{
			}
			return null;
		}
		#endregion

		#region DefaultPadding
		/// <summary>
		/// Gets the default padding.
		/// </summary>
		protected override Padding DefaultPadding
		{
			get
			{
				return new Padding(3, 2, 3, 2);
			}
		}
		#endregion

		#region DefaultSize
		/// <summary>
		/// Gets the default size.
		/// </summary>
		protected override Size DefaultSize {
			get {
				return new Size(250, 150);
			}
		}
		#endregion

	}
}
