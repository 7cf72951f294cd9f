using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {

	/// <summary>
	/// Represents a session in which the user picks a code snippet: a bar at the caret shows the label, the path of the
	/// opened folders and the typed text, and a list below it holds the sub-folders and snippets of the current folder.
	/// Enter or Tab opens the selected folder or inserts the selected snippet; Backspace goes back a folder.
	/// </summary>
	public class CodeSnippetSelectionSession : CompletionSession, ICodeSnippetSelectionSession {

		private readonly Stack<ICodeSnippetFolder> folders = new Stack<ICodeSnippetFolder>();
		private string inputText = string.Empty;
		private IntelliPromptCodeSnippetSelector selector;
		private IntelliPromptPopup selectorPopup;

		/// <summary>
		/// Gets the label shown before the folder path.
		/// </summary>
		public string Label => SR.GetString(this.SnippetTypes == CodeSnippetTypes.SurroundsWith
			? SRName.UIIntelliPromptCodeSnippetSelectorSurroundWithText : SRName.UIIntelliPromptCodeSnippetSelectorInsertSnippetText);

		/// <summary>
		/// Gets or sets the folder at the root of the tree.
		/// </summary>
		public ICodeSnippetFolder RootFolder { get; set; }

		/// <summary>
		/// Gets the type of the session.
		/// </summary>
		public override IIntelliPromptSessionType SessionType => IntelliPromptSessionTypes.CodeSnippetSelection;

		/// <summary>
		/// Gets or sets the type of the snippets offered: inserted at the caret, or surrounding the selection.
		/// </summary>
		public CodeSnippetTypes SnippetTypes { get; set; } = CodeSnippetTypes.Expansion;

		/// <summary>
		/// Gets the text typed in the bar, which is matched to the items.
		/// </summary>
		public override string TypedText => this.inputText;

		/// <inheritdoc/>
		public override void Close(bool cancelled) {
			if (this.selectorPopup != null) {
				this.selector.ShowTextCaret(false);
				this.selectorPopup.HidePopup();
				this.selectorPopup.Dispose();
				this.selectorPopup = null;
				this.selector = null;
			}
			base.Close(cancelled);
		}

		/// <inheritdoc/>
		protected override Rectangle GetPlacementBounds() {
			var view = this.View;
			var bounds = GetTextRangeBounds(view, new TextRange(view.Selection.EndOffset));
			// The list opens below the bar, which covers the caret's line.
			if (this.selectorPopup != null)
				bounds.Height += this.selectorPopup.Height;
			return bounds;
		}

		/// <summary>
		/// Inserts the selected snippet, or opens the selected folder.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="range">The range of the typed text, which is empty: nothing was typed in the document.</param>
		/// <param name="item">The committed item.</param>
		protected override void InsertItemText(IEditorView view, TextRange range, ICompletionItem item) {
			if ((item as CompletionItem)?.Tag is ICodeSnippetMetadata metadata) {
				var codeSnippet = metadata.GetCodeSnippet();
				if (codeSnippet != null)
					new CodeSnippetTemplateSession(codeSnippet).Open(view);
			}
		}

		/// <summary>
		/// Returns whether the folder or one of its sub-folders holds a snippet of the offered type.
		/// </summary>
		private bool HasSnippets(ICodeSnippetFolder folder) {
			return folder.Items.Any(metadata => (metadata.SnippetTypes & this.SnippetTypes) != 0) || folder.Folders.Any(this.HasSnippets);
		}

		/// <summary>
		/// Fills the list with the sub-folders and the snippets of the current folder that have the offered type.
		/// </summary>
		private void LoadItems() {
			var folder = this.folders.Peek();
			using (this.Items.CreateBatch()) {
				this.Items.Clear();
				foreach (var subFolder in folder.Folders)
					if (this.HasSnippets(subFolder))
						this.Items.Add(new CompletionItem(subFolder.Name, null) { Tag = subFolder });
				foreach (var metadata in folder.Items)
					if ((metadata.SnippetTypes & this.SnippetTypes) != 0)
						this.Items.Add(new CompletionItem(metadata.Title, new CommonImageSourceProvider(CommonImageKind.CodeSnippet)) { Tag = metadata, InlineDescription = metadata.Shortcut });
			}
			this.SetInputText(string.Empty);
		}

		/// <inheritdoc/>
		protected internal override void OnDocumentTextChanged(EditorSnapshotChangedEventArgs e) {
			this.Close(true);
		}

		/// <inheritdoc/>
		protected internal override void OnViewKeyDown(KeyEventArgs e) {
			switch (e.KeyData) {
				case Keys.Enter:
				case Keys.Tab:
					e.Handled = true;
					if ((this.Selection?.Item as CompletionItem)?.Tag is ICodeSnippetFolder folder)
						this.PushDirectory(folder);
					else
						this.Commit();
					return;
				case Keys.Back:
					e.Handled = true;
					if (this.inputText.Length > 0)
						this.SetInputText(this.inputText.Substring(0, this.inputText.Length - 1));
					else if (!this.PopDirectory())
						this.Close(true);
					return;
			}
			base.OnViewKeyDown(e);
		}

		/// <inheritdoc/>
		protected internal override void OnViewKeyPress(KeyPressEventArgs e) {
			// Typed characters go to the bar, not to the document.
			if (!char.IsControl(e.KeyChar)) {
				e.Handled = true;
				this.SetInputText(this.inputText + e.KeyChar);
			}
		}

		/// <inheritdoc/>
		protected internal override void OnViewSelectionChanged(EditorViewSelectionEventArgs e) {
		}

		/// <summary>
		/// Opens the session in the specified view, with the bar at the caret.
		/// </summary>
		/// <param name="view">The view in which the session opens.</param>
		public new void Open(IEditorView view) {
			if (view == null)
				throw new System.ArgumentNullException(nameof(view));
			if (this.RootFolder == null)
				throw new System.InvalidOperationException();

			this.folders.Clear();
			this.folders.Push(this.RootFolder);
			this.LoadItems();

			this.selector = new IntelliPromptCodeSnippetSelector(this) { Dock = DockStyle.Fill };
			this.selectorPopup = new IntelliPromptPopup() { PlacementMode = PlacementMode.Bottom, PlacementTarget = view.VisualElement };
			this.selectorPopup.Controls.Add(this.selector);
			var caretBounds = GetTextRangeBounds(view, new TextRange(view.Selection.EndOffset));
			this.selectorPopup.NegotiatePlacement(new Rectangle(caretBounds.X, caretBounds.Y - caretBounds.Height, caretBounds.Width, caretBounds.Height));

			base.Open(view);
			if (this.IsOpen) {
				this.selectorPopup.ShowPopup(view.SyntaxEditor, false);
				this.selector.ShowTextCaret(true);
				this.Reposition();
			}
		}

		/// <summary>
		/// Goes back to the parent of the current folder.
		/// </summary>
		/// <returns><c>true</c> if the current folder was not the root; otherwise, <c>false</c>.</returns>
		public bool PopDirectory() {
			if (this.folders.Count <= 1)
				return false;

			this.folders.Pop();
			this.selector?.PopDirectoryMembership();
			this.LoadItems();
			return true;
		}

		/// <summary>
		/// Opens a sub-folder of the current folder.
		/// </summary>
		/// <param name="folder">The folder to open.</param>
		public void PushDirectory(ICodeSnippetFolder folder) {
			if (folder == null)
				throw new System.ArgumentNullException(nameof(folder));

			// The bar shows the folder's name in place of the text typed to find it.
			this.selector?.OverrideInputText(folder.Name);
			this.folders.Push(folder);
			this.selector?.PushNewDirectoryMembership(folder);
			this.LoadItems();
		}

		/// <summary>
		/// Sets the text typed in the bar and selects the item it matches.
		/// </summary>
		private void SetInputText(string text) {
			this.inputText = text;
			this.selector?.OverrideInputText(text);
			this.OnTypedTextChanged();
		}

	}

}
