using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {

	/// <summary>
	/// Represents a completion session: a list of items shown below the word at the caret, filtered and selected as the
	/// word is typed; Enter or Tab replaces the word with the selected item and Escape closes the list.
	/// </summary>
	public class CompletionSession : IntelliPromptSessionBase, ICompletionSession {

		private readonly List<char> allowedCharacters = new List<char>();
		private readonly CompletionItemCollection items = new CompletionItemCollection();
		private readonly CompletionItemCollectionView filteredItems;
		private readonly CompletionFilterCollection filters = new CompletionFilterCollection();
		private readonly CompletionItemMatcherCollection itemMatchers = new CompletionItemMatcherCollection();
		private CompletionSelection selection;
		private TextSnapshotOffset startSnapshotOffset;
		private string typedText = string.Empty;
		private IntelliPromptCompletionList completionList;
		private Timer descriptionTipTimer;
		private IntelliPromptPopup descriptionTipPopup;

		/// <summary>
		/// Occurs when the highlighting of the items must be drawn again because the typed text changed.
		/// </summary>
		internal event EventHandler Invalidated;

		/// <summary>
		/// Initializes a new instance of the <see cref="CompletionSession"/> class.
		/// </summary>
		public CompletionSession() {
			this.filteredItems = new CompletionItemCollectionView(this.items) { Filter = this.IsItemListed };
			// A prefix is tried first, then the capitals, then the letters in order; the static matcher only finds the
			// item nearest to text that nothing matches.
			this.itemMatchers.Add(new RegexCompletionItemMatcher());
			this.itemMatchers.Add(new AcronymCompletionItemMatcher());
			this.itemMatchers.Add(new ShorthandCompletionItemMatcher());
			this.itemMatchers.Add(new StaticCompletionItemMatcher());
			this.MatchOptions = CompletionMatchOptions.IsCaseInsensitive;
		}

		/// <summary>
		/// Gets the characters, besides letters, digits and '_', that may be typed without ending the session.
		/// </summary>
		public ICollection<char> AllowedCharacters => this.allowedCharacters;

		/// <summary>
		/// Gets or sets whether the session commits its only matching item without showing the list.
		/// </summary>
		public bool CanCommitWithoutPopup { get; set; }

		/// <summary>
		/// Gets or sets whether items that the typed text does not match are left out of the list.
		/// </summary>
		public bool CanFilterUnmatchedItems { get; set; }

		/// <summary>
		/// Gets the items that pass the active filters.
		/// </summary>
		public ICompletionItemCollectionView FilteredItems => this.filteredItems;

		/// <summary>
		/// Gets the filters of the session.
		/// </summary>
		public ICompletionFilterCollection Filters => this.filters;

		/// <summary>
		/// Gets the matchers that select an item from the typed text, tried in order.
		/// </summary>
		public ICompletionItemMatcherCollection ItemMatchers => this.itemMatchers;

		/// <summary>
		/// Gets the items of the session.
		/// </summary>
		public ICompletionItemCollection Items => this.items;

		/// <summary>
		/// Gets or sets how the typed text is matched to the items.
		/// </summary>
		public CompletionMatchOptions MatchOptions { get; set; }

		/// <summary>
		/// Gets or sets the selected item, or <c>null</c>.
		/// </summary>
		public CompletionSelection Selection {
			get => this.selection;
			set {
				if (object.Equals(this.selection, value))
					return;
				this.selection = value;
				this.completionList?.SetSelection(value, true);
				this.RestartDescriptionTipTimer();
			}
		}

		/// <summary>
		/// Gets the type of the session.
		/// </summary>
		public override IIntelliPromptSessionType SessionType => IntelliPromptSessionTypes.Completion;

		/// <summary>
		/// Gets the text typed since the session opened, which is matched to the items.
		/// </summary>
		public virtual string TypedText => this.typedText;

		/// <summary>
		/// Applies the active filters to the items again.
		/// </summary>
		public void ApplyFilters() {
			this.filteredItems.Refresh();
			// The selection stays only while its item is listed.
			if ((this.selection != null) && !this.filteredItems.Contains(this.selection.Item))
				this.Selection = null;
		}

		/// <summary>
		/// Closes the session.
		/// </summary>
		/// <param name="cancelled">Whether the session is cancelled rather than completed.</param>
		public override void Close(bool cancelled) {
			this.HideDescriptionTip();
			if (this.descriptionTipTimer != null) {
				this.descriptionTipTimer.Dispose();
				this.descriptionTipTimer = null;
			}
			if (this.completionList != null) {
				this.completionList.SelectedItemChanged -= this.OnCompletionListSelectedItemChanged;
				this.completionList = null;
			}
			base.Close(cancelled);
		}

		/// <summary>
		/// Commits the selected item: the typed text is replaced with the item's text and the session closes. With nothing
		/// selected the session is cancelled and the text stays as typed.
		/// </summary>
		public void Commit() {
			var view = this.View;
			if (view == null)
				return;

			var item = this.selection?.Item;
			if (item == null) {
				this.Close(true);
				return;
			}

			var range = this.GetTypedTextRange(view);
			this.Close(false);
			this.InsertItemText(view, range, item);
		}

		/// <inheritdoc/>
		protected override Control CreatePopupContent() {
			this.completionList = new IntelliPromptCompletionList(this);
			this.completionList.SelectedItemChanged += this.OnCompletionListSelectedItemChanged;
			return this.completionList;
		}

		/// <summary>
		/// Returns the ranges of an item's text that match the typed text, for highlighting.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>The ranges; empty when nothing is highlighted.</returns>
		internal IEnumerable<TextRange> GetHighlightedTextRanges(ICompletionItem item) {
			var text = this.TypedText;
			if (!string.IsNullOrEmpty(text)) {
				foreach (var matcher in this.itemMatchers) {
					var ranges = matcher.GetHighlightedTextRanges(this, item, text);
					if (ranges != null)
						return ranges;
				}
			}
			return Enumerable.Empty<TextRange>();
		}

		/// <inheritdoc/>
		protected override Rectangle GetPlacementBounds() {
			var view = this.View;
			var bounds = GetTextRangeBounds(view, this.GetTypedTextRange(view));
			// The list is moved left so that its text lines up with the typed text.
			if (this.completionList != null)
				bounds.X += this.completionList.ItemTextOffset;
			return bounds;
		}

		/// <summary>
		/// Returns the range from the start of the typed text to the caret in the view's current snapshot.
		/// </summary>
		private TextRange GetTypedTextRange(IEditorView view) {
			var snapshot = view.CurrentSnapshot;
			var startOffset = this.startSnapshotOffset.TranslateTo(snapshot, TextOffsetTrackingMode.Negative).Offset;
			return new TextRange(startOffset, Math.Max(startOffset, view.Selection.EndOffset));
		}

		private void HideDescriptionTip() {
			this.descriptionTipTimer?.Stop();
			if (this.descriptionTipPopup != null) {
				this.descriptionTipPopup.HidePopup();
				this.descriptionTipPopup.Dispose();
				this.descriptionTipPopup = null;
			}
		}

		/// <summary>
		/// Replaces the range with the item's text and moves the caret after it.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="range">The range of the typed text.</param>
		/// <param name="item">The committed item.</param>
		protected virtual void InsertItemText(IEditorView view, TextRange range, ICompletionItem item) {
			var text = item.AutoCompletePreText ?? item.Text ?? string.Empty;
			view.CurrentSnapshot.Document.ReplaceText(TextChangeTypes.Custom, range, text);
			view.Selection.SelectRange(new TextRange(range.StartOffset + text.Length));
		}

		/// <summary>
		/// Returns whether a character may be part of the typed text.
		/// </summary>
		private bool IsTypedCharacter(char ch) => char.IsLetterOrDigit(ch) || (ch == '_') || this.allowedCharacters.Contains(ch);

		/// <summary>
		/// Returns whether an item passes the active filters and, when unmatched items are left out, a matcher.
		/// </summary>
		private bool IsItemListed(object value) {
			var item = value as ICompletionItem;
			if (item == null)
				return false;

			foreach (var filter in this.filters)
				if (filter.IsActive && (filter.Filter(this, item) == CompletionFilterResult.Excluded))
					return false;

			var text = this.TypedText;
			if (!this.CanFilterUnmatchedItems || string.IsNullOrEmpty(text))
				return true;

			// Each item is tested alone, so any match counts as a unique full match.
			foreach (var matcher in this.itemMatchers)
				if (matcher.Match(this, new ICompletionItem[] { item }, text, true) != null)
					return true;
			return false;
		}

		/// <summary>
		/// Moves the selection by a number of listed items, or to the item a page away.
		/// </summary>
		private void MoveSelection(int delta, bool? pageDown) {
			if (this.filteredItems.Count == 0)
				return;

			ICompletionItem item = null;
			if ((pageDown != null) && (this.completionList != null))
				item = this.completionList.GetPageScrollItem(pageDown.Value);
			if (item == null) {
				var index = (this.selection != null) ? this.filteredItems.IndexOf(this.selection.Item) : -1;
				index = (index == -1) ? 0 : Math.Max(0, Math.Min(this.filteredItems.Count - 1, index + delta));
				item = this.filteredItems[index];
			}
			this.Selection = new CompletionSelection(item, CompletionSelectionState.Full);
		}

		private void OnCompletionListSelectedItemChanged(object sender, EventArgs e) {
			var item = this.completionList?.SelectedItem;
			if (item != null)
				this.Selection = new CompletionSelection(item, CompletionSelectionState.Full);
		}

		private void OnDescriptionTipTimerTick(object sender, EventArgs e) {
			this.HideDescriptionTip();
			var content = this.selection?.Item?.DescriptionProvider?.GetContent() as Control;
			var listPopup = this.Popup;
			if ((content == null) || (listPopup == null) || !listPopup.Visible || (this.completionList == null))
				return;
			if (!this.completionList.TryGetSelectedItemBounds(out _, out var itemBounds))
				return;

			// The description is shown to the right of the selected item, or to its left when there is no room.
			content.Dock = DockStyle.Fill;
			this.descriptionTipPopup = new IntelliPromptPopup() { PlacementMode = PlacementMode.Right, PlacementTarget = this.completionList };
			this.descriptionTipPopup.Controls.Add(content);
			this.descriptionTipPopup.NegotiatePlacement(itemBounds);
			this.descriptionTipPopup.ShowPopup(this.completionList, false);
		}

		/// <inheritdoc/>
		protected internal override void OnDocumentTextChanged(EditorSnapshotChangedEventArgs e) {
			this.UpdateTypedText();
		}

		/// <inheritdoc/>
		protected internal override void OnViewKeyDown(KeyEventArgs e) {
			switch (e.KeyData) {
				case Keys.Enter:
				case Keys.Tab:
					// Enter commits only an item that the typed text fully selects, Tab any selected item; otherwise the
					// key goes on to the editor.
					if ((this.selection != null) && ((e.KeyData == Keys.Tab) || (this.selection.State == CompletionSelectionState.Full))) {
						this.Commit();
						e.Handled = true;
					}
					else
						this.Close(true);
					break;
				case Keys.Up:
					this.MoveSelection(-1, null);
					e.Handled = true;
					break;
				case Keys.Down:
					this.MoveSelection(1, null);
					e.Handled = true;
					break;
				case Keys.PageUp:
					this.MoveSelection(-1, false);
					e.Handled = true;
					break;
				case Keys.PageDown:
					this.MoveSelection(1, true);
					e.Handled = true;
					break;
				default:
					// A filter's key gesture toggles the filter in the list's filter bar.
					var filter = this.filters.OfType<CompletionFilter>().FirstOrDefault(item => item.KeyGesture?.Matches(e.KeyData) == true);
					if ((filter != null) && (this.completionList?.FooterControl?.ActivateFilter(filter) == true))
						e.Handled = true;
					else
						base.OnViewKeyDown(e);
					break;
			}
		}

		/// <inheritdoc/>
		protected internal override void OnViewKeyPress(KeyPressEventArgs e) {
			// A character that cannot be part of a word ends the session; the editor inserts it as usual.
			if (!char.IsControl(e.KeyChar) && !this.IsTypedCharacter(e.KeyChar))
				this.Close(true);
		}

		/// <inheritdoc/>
		protected internal override void OnViewSelectionChanged(EditorViewSelectionEventArgs e) {
			this.UpdateTypedText();
		}

		/// <summary>
		/// Opens the session in the specified view, for the word that ends at the caret.
		/// </summary>
		/// <param name="view">The view in which the session opens.</param>
		public void Open(IEditorView view) {
			if (view == null)
				throw new ArgumentNullException(nameof(view));

			// The typed text starts at the start of the word that ends at the caret.
			var snapshot = view.CurrentSnapshot;
			var caretOffset = view.Selection.EndOffset;
			var startOffset = caretOffset;
			while ((startOffset > 0) && this.IsTypedCharacter(snapshot[startOffset - 1]))
				startOffset--;
			this.startSnapshotOffset = new TextSnapshotOffset(snapshot, startOffset);
			this.typedText = snapshot.GetSubstring(new TextRange(startOffset, caretOffset));
			this.ApplyFilters();
			this.UpdateSelection();

			// An item that the word alone matches is committed at once when that is allowed.
			if (this.CanCommitWithoutPopup && (this.typedText.Length > 0)) {
				foreach (var matcher in this.itemMatchers) {
					var match = matcher.Match(this, this.filteredItems, this.typedText, true);
					if (match == null)
						continue;
					if (match.State == CompletionSelectionState.Full) {
						this.InsertItemText(view, new TextRange(startOffset, caretOffset), match.Item);
						return;
					}
					break;
				}
			}

			this.OpenCore(view, PlacementMode.Bottom, view.VisualElement, Rectangle.Empty);
			this.completionList?.SetSelection(this.selection, true);
		}

		/// <summary>
		/// Restarts the delay after which the description of the selected item is shown.
		/// </summary>
		public void RestartDescriptionTipTimer() {
			this.HideDescriptionTip();
			if (!this.IsOpen || (this.selection?.Item?.DescriptionProvider == null))
				return;

			if (this.descriptionTipTimer == null) {
				this.descriptionTipTimer = new Timer() { Interval = SystemInformation.MouseHoverTime };
				this.descriptionTipTimer.Tick += this.OnDescriptionTipTimerTick;
			}
			this.descriptionTipTimer.Start();
		}

		/// <summary>
		/// Sorts the items by their text.
		/// </summary>
		public void SortItems() {
			var sortedItems = this.items.OrderBy(item => item, new CompletionItemSortComparer(this)).ToList();
			using (this.items.CreateBatch()) {
				this.items.Clear();
				this.items.AddRange(sortedItems);
			}
		}

		/// <summary>
		/// Selects the item that the first matcher finds for the typed text; with no text, the first listed item is
		/// selected partially.
		/// </summary>
		private void UpdateSelection() {
			var text = this.TypedText;
			CompletionSelection newSelection = null;
			if (string.IsNullOrEmpty(text)) {
				if (this.filteredItems.Count > 0)
					newSelection = new CompletionSelection(this.filteredItems[0], CompletionSelectionState.Partial);
			}
			else {
				foreach (var matcher in this.itemMatchers) {
					newSelection = matcher.Match(this, this.filteredItems, text, false);
					if (newSelection != null)
						break;
				}
			}
			this.Selection = newSelection;
		}

		/// <summary>
		/// Reads the typed text again after the text or the caret changed; the session closes when the caret left the
		/// word or a character that cannot be part of it was typed.
		/// </summary>
		private void UpdateTypedText() {
			var view = this.View;
			if (view == null)
				return;

			var snapshot = view.CurrentSnapshot;
			var startOffset = this.startSnapshotOffset.TranslateTo(snapshot, TextOffsetTrackingMode.Negative).Offset;
			var caretOffset = view.Selection.EndOffset;
			if (caretOffset < startOffset) {
				this.Close(true);
				return;
			}

			var text = snapshot.GetSubstring(new TextRange(startOffset, caretOffset));
			if (!text.All(this.IsTypedCharacter)) {
				this.Close(true);
				return;
			}
			if (text == this.typedText)
				return;

			this.typedText = text;
			this.OnTypedTextChanged();
		}

		/// <summary>
		/// Filters and selects the items again for the typed text, and draws their highlighting again.
		/// </summary>
		internal void OnTypedTextChanged() {
			this.ApplyFilters();
			this.UpdateSelection();
			this.Invalidated?.Invoke(this, EventArgs.Empty);
		}

	}

}
