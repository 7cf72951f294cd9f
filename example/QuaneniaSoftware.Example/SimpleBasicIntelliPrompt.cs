using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Input;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;

namespace QuaneniaSoftware.Example
{

	/// <summary>
	/// The IntelliPrompt that the example's editor gives its SimpleBasic language, the way a host program adds it: a
	/// completion list of the keywords and the words of the document (a filter lists the keywords only), quick info and parameter info for the functions and
	/// subs the document declares, for the glyphs of the indicator margin and for the squiggles, and the code snippets of the Snippets folder.
	/// </summary>
	public static class SimpleBasicIntelliPrompt
	{

		private static readonly string[] Keywords = {
			"And", "As", "Dim", "Else", "ElseIf", "End", "False", "For", "Function", "If", "Integer", "Loop", "Mod", "Next", "Not",
			"Or", "Print", "Return", "Step", "String", "Sub", "Then", "To", "True", "While" };

		private static readonly Regex DeclarationPattern = new Regex(@"^[ \t]*(?:Function|Sub)[ \t]+(\w+)[ \t]*\([^)\n]*\)[^\n']*", RegexOptions.Multiline | RegexOptions.IgnoreCase);

		private static readonly Regex WordPattern = new Regex(@"[A-Za-z_]\w*");

		/// <summary>
		/// Registers the IntelliPrompt providers on the language of the editor's document, and binds Ctrl+K to inserting a
		/// code snippet and Ctrl+Shift+K to surrounding the selection with one.
		/// </summary>
		/// <param name="editor">The editor, whose document has the SimpleBasic language.</param>
		/// <param name="snippetsPath">The folder of the code snippets.</param>
		public static void Register(SyntaxEditor editor, string snippetsPath)
		{
			editor.CommandLinks.Add(new CommandLink(new RequestIntelliPromptInsertSnippetSessionAction(), Keys.K, ModifierKeys.Control));
			editor.CommandLinks.Add(new CommandLink(new RequestIntelliPromptSurroundWithSessionAction(), Keys.K, ModifierKeys.Control | ModifierKeys.Shift));

			ISyntaxLanguage language = editor.Document.Language;
			language.RegisterService<ICompletionProvider>(new CompletionProvider());
			language.RegisterService<IQuickInfoProvider>(new QuickInfoProvider());
			language.RegisterService(new IndicatorQuickInfoProvider());
			language.RegisterService(new SquiggleTagQuickInfoProvider());
			language.RegisterService<IParameterInfoProvider>(new ParameterInfoProvider());
			language.RegisterService<ICodeSnippetProvider>(new CodeSnippetProvider(CodeSnippetFolder.LoadFrom(snippetsPath, "SimpleBasic")));
		}

		/// <summary>
		/// Returns the declaration of the function or sub with the name, or <c>null</c>.
		/// </summary>
		private static string FindDeclaration(ITextSnapshot snapshot, string name)
		{
			return DeclarationPattern.Matches(snapshot.Text).Cast<Match>()
				.FirstOrDefault(match => string.Equals(match.Groups[1].Value, name, StringComparison.OrdinalIgnoreCase))?.Value.Trim();
		}

		/// <summary>
		/// Offers the keywords and the words of the document.
		/// </summary>
		private class CompletionProvider : CompletionProviderBase
		{

			public CompletionProvider() : base("SimpleBasic")
			{
			}

			public override bool RequestSession(IEditorView view, bool canCommitWithoutPopup)
			{
				var session = new CompletionSession() { CanCommitWithoutPopup = canCommitWithoutPopup, CanFilterUnmatchedItems = true };
				session.MatchOptions |= CompletionMatchOptions.UseAcronyms | CompletionMatchOptions.UseShorthand;
				// The word being typed is not offered for itself.
				var typedWord = view.CurrentSnapshot.GetSubstring(view.GetCurrentWordTextRange());
				var words = WordPattern.Matches(view.CurrentSnapshot.Text).Cast<Match>().Select(match => match.Value)
					.Where(word => (word != typedWord) && !Keywords.Contains(word, StringComparer.OrdinalIgnoreCase)).Distinct();
				session.Items.AddRange(Keywords.Select(keyword => new CompletionItem(keyword, new CommonImageSourceProvider(CommonImageKind.Keyword)))
					.Concat(words.Select(word => new CompletionItem(word, new CommonImageSourceProvider(CommonImageKind.Auto)))));
				session.SortItems();
				// A toggle button in the list's filter bar, or Alt+K, lists the keywords only.
				session.Filters.Add(new CompletionFilter("Keywords", (completionSession, item) => Keywords.Contains(item.Text) ? CompletionFilterResult.Included : CompletionFilterResult.Excluded)
					{ Content = "Keywords", DisplayMode = CompletionFilterDisplayMode.ToggleButton, KeyGesture = new KeyGesture(Keys.K, ModifierKeys.Alt), ToolTip = "Keywords only" });
				session.Open(view);
				return true;
			}

		}

		/// <summary>
		/// Shows the declaration of the function or sub whose name is under the mouse.
		/// </summary>
		private class QuickInfoProvider : QuickInfoProviderBase
		{

			protected override IEnumerable<Type> ContextTypes => new[] { typeof(TextSnapshotRange) };

			public override object GetContext(IEditorView view, int offset)
			{
				var snapshot = view.CurrentSnapshot;
				var range = snapshot.GetWordTextRange(offset);
				if (range.IsZeroLength || (FindDeclaration(snapshot, snapshot.GetSubstring(range)) == null))
					return null;
				return new TextSnapshotRange(snapshot, range);
			}

			protected override bool RequestSession(IEditorView view, object context)
			{
				var range = ((TextSnapshotRange)context).TranslateTo(view.CurrentSnapshot, TextRangeTrackingModes.Default);
				var declaration = FindDeclaration(view.CurrentSnapshot, range.Text);
				if (declaration == null)
					return false;

				var session = new QuickInfoSession() { Context = context };
				session.Content = new HtmlContentProvider("<b>" + HtmlContentProvider.GetEscapedText(declaration, false) + "</b>").GetContent();
				session.Open(view, range.TextRange);
				return true;
			}

		}

		/// <summary>
		/// Shows the declaration of the function or sub being called when its opening parenthesis is typed, until the
		/// closing one is.
		/// </summary>
		private class ParameterInfoProvider : ParameterInfoProviderBase, IEditorDocumentTextChangeEventSink
		{

			public ParameterInfoProvider() : base("SimpleBasic")
			{
			}

			public void NotifyDocumentTextChanged(SyntaxEditor editor, EditorSnapshotChangedEventArgs e)
			{
				var operations = e.TextChange.Operations;
				if ((operations.Count != 1) || (editor.ActiveView == null))
					return;
				if (operations[0].InsertedText == "(")
					this.RequestSession(editor.ActiveView);
				else if (operations[0].InsertedText == ")")
					editor.IntelliPrompt.Sessions[IntelliPromptSessionTypes.ParameterInfo]?.Close(false);
			}

			public void NotifyDocumentTextChanging(SyntaxEditor editor, EditorSnapshotChangingEventArgs e)
			{
			}

			public override bool RequestSession(IEditorView view)
			{
				// The call is the name before the innermost parenthesis still open on the caret's line.
				var snapshot = view.CurrentSnapshot;
				var caretOffset = view.Selection.EndOffset;
				var depth = 0;
				var offset = caretOffset - 1;
				for (; (offset >= 0) && (snapshot[offset] != '\n'); offset--)
				{
					if (snapshot[offset] == ')')
						depth++;
					else if ((snapshot[offset] == '(') && (depth-- == 0))
						break;
				}
				if ((offset <= 0) || (snapshot[offset] != '('))
					return false;

				var nameRange = snapshot.GetWordTextRange(offset - 1);
				var declaration = FindDeclaration(snapshot, snapshot.GetSubstring(nameRange));
				if (declaration == null)
					return false;

				var session = new ParameterInfoSession();
				session.Items.Add(new SignatureItem(new HtmlContentProvider(HtmlContentProvider.GetEscapedText(declaration, false))));
				session.Open(view, new TextRange(nameRange.StartOffset, caretOffset));
				return true;
			}

		}

		/// <summary>
		/// Lets the user pick a code snippet from the Snippets folder.
		/// </summary>
		private class CodeSnippetProvider : ICodeSnippetProvider
		{

			private readonly ICodeSnippetFolder rootFolder;

			public CodeSnippetProvider(ICodeSnippetFolder rootFolder)
			{
				this.rootFolder = rootFolder;
			}

			public bool RequestSelectionSession(IEditorView view, CodeSnippetTypes snippetTypes)
			{
				if (this.rootFolder == null)
					return false;

				new CodeSnippetSelectionSession() { RootFolder = this.rootFolder, SnippetTypes = snippetTypes }.Open(view);
				return true;
			}

		}

	}

}
