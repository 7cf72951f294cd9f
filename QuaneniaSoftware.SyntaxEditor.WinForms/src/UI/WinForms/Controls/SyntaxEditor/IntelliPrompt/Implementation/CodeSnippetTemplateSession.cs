using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {

	/// <summary>
	/// Represents the session of an inserted code snippet whose fields are filled in: the snippet's code replaces the
	/// selection (which a surround-with snippet keeps at its <c>$selected$</c> field), the first field is selected, and
	/// Tab and Shift+Tab move between the fields. Editing a field repeats the text in the other places of the same field.
	/// Enter moves the caret to the <c>$end$</c> field and ends the session, and Escape ends it where the caret is. While
	/// the session is open, the view's field tagger highlights the fields, and the field quick info shows their tips.
	/// </summary>
	public class CodeSnippetTemplateSession : IntelliPromptSessionBase {

		private const string EndFieldId = "end";
		private const string SelectedFieldId = "selected";

		/// <summary>
		/// Makes the tagger of each view in which the fields of a snippet are highlighted.
		/// </summary>
		internal static readonly TextViewTaggerProvider<CodeSnippetFieldTagger> FieldTaggerProvider = new TextViewTaggerProvider<CodeSnippetFieldTagger>(typeof(CodeSnippetFieldTagger));

		private readonly ICodeSnippet codeSnippet;
		private readonly List<Field> fields = new List<Field>();
		private TextSnapshotOffset? endOffset;
		private int activeFieldIndex;
		private bool isUpdatingDependentFields;
		private CodeSnippetFieldTagger fieldTagger;

		/// <summary>
		/// Initializes a new instance of the <see cref="CodeSnippetTemplateSession"/> class.
		/// </summary>
		/// <param name="codeSnippet">The code snippet to insert.</param>
		public CodeSnippetTemplateSession(ICodeSnippet codeSnippet) {
			this.codeSnippet = codeSnippet ?? throw new ArgumentNullException(nameof(codeSnippet));
			this.RegisterService(new CodeSnippetFieldQuickInfoProvider());
		}

		/// <summary>
		/// Gets the code snippet.
		/// </summary>
		public ICodeSnippet CodeSnippet => this.codeSnippet;

		/// <summary>
		/// Gets the type of the session.
		/// </summary>
		public override IIntelliPromptSessionType SessionType => IntelliPromptSessionTypes.CodeSnippetTemplate;

		/// <summary>
		/// Builds the text of the snippet: fields take their default text, <c>$selected$</c> the selected text, and a
		/// doubled delimiter stands for the delimiter itself; lines after the first take the indentation of the first.
		/// </summary>
		private string BuildText(string selectedText, string indentation, List<(string Id, int Offset, int Length)> fieldRanges) {
			// Without a delimiter attribute, fields are written between dollar signs.
			var delimiter = string.IsNullOrEmpty(this.codeSnippet.CodeDelimiter) ? "$" : this.codeSnippet.CodeDelimiter;
			var declarations = this.codeSnippet.Declarations ?? new List<ICodeSnippetDeclaration>();
			var code = (this.codeSnippet.CodeText ?? string.Empty).Replace("\r\n", "\n");
			var builder = new StringBuilder();
			var index = 0;
			while (index < code.Length) {
				var start = code.IndexOf(delimiter, index, StringComparison.Ordinal);
				var end = (start == -1) ? -1 : code.IndexOf(delimiter, start + delimiter.Length, StringComparison.Ordinal);
				if (end == -1) {
					AppendCode(builder, code.Substring(index), indentation);
					break;
				}

				AppendCode(builder, code.Substring(index, start - index), indentation);
				var id = code.Substring(start + delimiter.Length, end - start - delimiter.Length);
				index = end + delimiter.Length;
				if (id.Length == 0) {
					builder.Append(delimiter);
					continue;
				}

				string text;
				if (id == SelectedFieldId) {
					// The lines of the selected text after its first are indented as far as the line of the field.
					var lineStart = code.LastIndexOf('\n', Math.Max(0, start - 1)) + 1;
					var fieldIndentation = code.Substring(lineStart, start - lineStart);
					text = selectedText.Replace("\n", "\n" + (fieldIndentation.Trim().Length == 0 ? fieldIndentation : string.Empty));
				}
				else if (id == EndFieldId)
					text = string.Empty;
				else {
					var declaration = declarations.FirstOrDefault(item => item.Id == id);
					if (declaration == null) {
						// Text between delimiters that names no field is kept as it is.
						builder.Append(delimiter).Append(id).Append(delimiter);
						continue;
					}
					text = declaration.DefaultText ?? string.Empty;
				}
				fieldRanges.Add((id, builder.Length, text.Length));
				builder.Append(text);
			}
			return builder.ToString();
		}

		private static void AppendCode(StringBuilder builder, string code, string indentation) {
			builder.Append(code.Replace("\n", "\n" + indentation));
		}

		/// <inheritdoc/>
		protected override Control CreatePopupContent() => null;

		/// <summary>
		/// Ends the session, moving the caret to the <c>$end$</c> field when there is one.
		/// </summary>
		private void MoveToEndAndClose() {
			var view = this.View;
			if ((view != null) && (this.endOffset != null))
				view.Selection.SelectRange(new TextRange(this.TranslateEndOffset(view.CurrentSnapshot)));
			this.Close(false);
		}

		/// <inheritdoc/>
		protected override void OnClosed(System.ComponentModel.CancelEventArgs e) {
			this.fieldTagger?.Clear();
			this.fieldTagger = null;
			base.OnClosed(e);
		}

		/// <inheritdoc/>
		protected internal override void OnDocumentTextChanged(EditorSnapshotChangedEventArgs e) {
			if (this.isUpdatingDependentFields || (this.fields.Count == 0))
				return;

			// The places of the active field that follow its first take the text of the first.
			var view = this.View;
			var active = this.fields[this.activeFieldIndex];
			var text = active.Ranges[0].Translate(view.CurrentSnapshot).Text;
			this.isUpdatingDependentFields = true;
			try {
				foreach (var dependentRange in active.Ranges.Skip(1)) {
					var range = dependentRange.Translate(view.CurrentSnapshot);
					if (!range.IsDeleted && (range.Text != text))
						view.CurrentSnapshot.Document.ReplaceText(TextChangeTypes.Custom, range.TextRange, text);
				}
			}
			finally {
				this.isUpdatingDependentFields = false;
			}
		}

		/// <inheritdoc/>
		protected internal override void OnViewKeyDown(KeyEventArgs e) {
			switch (e.KeyData) {
				case Keys.Tab:
					this.SelectField(this.activeFieldIndex + 1);
					e.Handled = true;
					break;
				case Keys.Shift | Keys.Tab:
					this.SelectField(this.activeFieldIndex - 1);
					e.Handled = true;
					break;
				case Keys.Enter:
					this.MoveToEndAndClose();
					e.Handled = true;
					break;
				default:
					base.OnViewKeyDown(e);
					break;
			}
		}

		/// <inheritdoc/>
		protected internal override void OnViewMouseDown(MouseEventArgs e) {
			// A click moves the caret within the snippet; the fields stay.
		}

		/// <summary>
		/// Inserts the snippet in place of the selection of the specified view; the session stays open while the snippet
		/// has fields to fill in.
		/// </summary>
		/// <param name="view">The view in which the snippet is inserted.</param>
		public void Open(IEditorView view) {
			if (view == null)
				throw new ArgumentNullException(nameof(view));

			var snapshot = view.CurrentSnapshot;
			var selection = view.Selection.TextRange.NormalizedTextRange;
			var line = snapshot.Lines[snapshot.OffsetToPosition(selection.StartOffset).Line];
			var lineText = snapshot.GetSubstring(new TextRange(line.StartOffset, selection.StartOffset));
			var indentation = lineText.Substring(0, lineText.Length - lineText.TrimStart(' ', '\t').Length);

			var fieldRanges = new List<(string Id, int Offset, int Length)>();
			var text = this.BuildText(snapshot.GetSubstring(selection), indentation, fieldRanges);
			var document = snapshot.Document;
			if (!document.ReplaceText(TextChangeTypes.Custom, selection, text))
				return;

			// The fields are tracked in the new text, in the order of their first place; $end$ and $selected$ are not
			// filled in.
			var newSnapshot = document.CurrentSnapshot;
			var editable = this.codeSnippet.Declarations?.Where(item => item.IsEditable).Select(item => item.Id).ToList() ?? new List<string>();
			this.fields.Clear();
			this.endOffset = null;
			foreach (var fieldRange in fieldRanges) {
				if (fieldRange.Id == EndFieldId) {
					this.endOffset = new TextSnapshotOffset(newSnapshot, selection.StartOffset + fieldRange.Offset);
					continue;
				}
				var range = new TextSnapshotRange(newSnapshot, TextRange.FromSpan(selection.StartOffset + fieldRange.Offset, fieldRange.Length)).ToVersionRange(TextRangeTrackingModes.ExpandBothEdges);
				if (!editable.Contains(fieldRange.Id))
					continue;
				var field = this.fields.FirstOrDefault(item => item.Id == fieldRange.Id);
				if (field == null)
					this.fields.Add(field = new Field(fieldRange.Id));
				field.Ranges.Add(range);
			}

			if (this.fields.Count == 0) {
				var end = (this.endOffset != null) ? this.endOffset.Value.Offset : selection.StartOffset + text.Length;
				view.Selection.SelectRange(new TextRange(end));
				return;
			}

			this.OpenCore(view, PlacementMode.Bottom, view.VisualElement, System.Drawing.Rectangle.Empty);

			// The places of a field after its first are its dependents.
			this.fieldTagger = FieldTaggerProvider.GetTagger<CodeSnippetFieldTag>(view) as CodeSnippetFieldTagger;
			foreach (var field in this.fields) {
				var declaration = this.codeSnippet.Declarations.First(item => item.Id == field.Id);
				for (var index = 0; index < field.Ranges.Count; index++)
					this.fieldTagger?.Add(new TagVersionRange<CodeSnippetFieldTag>(field.Ranges[index], new CodeSnippetFieldTag() { Declaration = declaration, IsDependent = index > 0 }));
			}
			this.SelectField(0);
		}

		/// <summary>
		/// Returns the offset of the <c>$end$</c> field in the snapshot; text typed at it goes before it.
		/// </summary>
		private int TranslateEndOffset(ITextSnapshot snapshot) {
			return this.endOffset.Value.TranslateTo(snapshot, TextOffsetTrackingMode.Positive).Offset;
		}

		/// <summary>
		/// Selects the text of the first place of a field; the index wraps around at either end.
		/// </summary>
		private void SelectField(int index) {
			var view = this.View;
			if ((view == null) || (this.fields.Count == 0))
				return;

			this.activeFieldIndex = ((index % this.fields.Count) + this.fields.Count) % this.fields.Count;
			if (this.fieldTagger != null) {
				foreach (var tagRange in this.fieldTagger)
					tagRange.Tag.IsActive = (tagRange.Tag.Declaration.Id == this.fields[this.activeFieldIndex].Id);
				this.fieldTagger.RaisePublicTagsChanged(new TagsChangedEventArgs(view.CurrentSnapshot.SnapshotRange));
			}
			var range = this.fields[this.activeFieldIndex].Ranges[0].Translate(view.CurrentSnapshot);
			view.Selection.SelectRange(range.TextRange);
		}

		/// <summary>
		/// A field of the snippet with the places where its text stands.
		/// </summary>
		private class Field {

			public Field(string id) {
				this.Id = id;
			}

			public string Id { get; }

			public List<ITextVersionRange> Ranges { get; } = new List<ITextVersionRange>();

		}

	}

}
