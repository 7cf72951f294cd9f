/*
 * Drives a SyntaxEditor through key presses and menu clicks and checks the resulting text, caret
 * and selection for the JavaScript and JSON languages. Most tests create a KeyedEditor and hand it
 * to Show with a text whose first '|' marks the caret. They then press or type and compare the
 * output of Text, which writes the caret back as '|', with an expected string in the same
 * notation. The menu test instead opens the example's MainForm and clicks its code menu items by
 * name. The constructor adds the two SyntaxEditor licences before every test, because xUnit builds
 * a new instance of the class for each one.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.Example;
using QuaneniaSoftware.Tests.Shared;
using QuaneniaSoftware.Tests.SyntaxEditor;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.JavaScript.Implementation;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using Xunit;

namespace QuaneniaSoftware.Tests.Languages
{

	/// <summary>
	/// The JavaScript and JSON languages at work in a SyntaxEditor.
	/// </summary>
	public class LanguageEditorTests
	{

		public LanguageEditorTests()
		{
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.SyntaxEditor.AssemblyInfo.Instance);
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.SyntaxEditor.Addons.JavaScript.AssemblyInfo.Instance);
		}

		/// <summary>
		/// Shows an editor of a document in the language, with the caret at the first '|' of the text, which is taken out.
		/// </summary>
		private static Form Show(KeyedEditor editor, ISyntaxLanguage language, string text)
		{
			editor.Document.Language = language;
			// Every '|' is removed, but the caret goes to the index of the first one; since
			// nothing before it was removed, that index is the same offset in the stripped text.
			// For example, "var a = |;" gives the text "var a = ;" and an empty selection at 8.
			editor.Document.SetText(text.Replace("|", ""));
			Form form = editor.ShowInForm(new Size(500, 300));
			editor.ActiveView.Selection.SelectRange(text.IndexOf('|'), text.IndexOf('|'), SelectionModes.ContinuousStream);
			return form;
		}

		private static string Text(KeyedEditor editor)
		{
			string text = editor.Document.CurrentSnapshot.Text;
			// Puts the caret back as '|' at the selection's end offset, so expected strings use
			// the same notation as Show; for "ab" with the caret at 1 it returns "a|b".
			return text.Insert(editor.ActiveView.Selection.EndOffset, "|");
		}

		[Fact]
		public void TheExamplesCodeMenuShowsAJavaScriptOrAJsonDocumentAndFormatsIt()
		{
			// The Docking and Bars licences are added before MainForm is created, on top of the
			// two that the constructor adds.
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Docking.AssemblyInfo.Instance);
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Bars.AssemblyInfo.Instance);
			using (var form = new MainForm())
			{
				form.Show();
				// Lets the newly shown form handle its pending window messages before its controls
				// are looked up.
				Application.DoEvents();
				// Find with true also searches nested controls, and [0] throws if no control of
				// that name exists.
				var editor = (UI.WinForms.Controls.SyntaxEditor.SyntaxEditor)form.Controls.Find("syntaxEditor", true)[0];
				// The items of the code menu's drop-down, indexed by item name below.
				ToolStripItemCollection items = ((ToolStripMenuItem)((MenuStrip)form.Controls.Find("menu", true)[0]).Items["codeMenu"]).DropDownItems;

				items["javaScriptDocumentMenuItem"].PerformClick();
				Assert.IsType<JavaScriptSyntaxLanguage>(editor.Document.Language);
				Assert.StartsWith("// Greets", editor.Document.CurrentSnapshot.Text);
				items["jsonDocumentMenuItem"].PerformClick();
				Assert.IsType<JsonSyntaxLanguage>(editor.Document.Language);

				editor.Document.SetText("{\"a\":[1,2]}");
				items["formatDocumentMenuItem"].PerformClick();
				// The one-line object becomes one value per line, with each nesting level indented
				// one tab deeper and a space after each ':'.
				Assert.Equal("{\n\t\"a\": [\n\t\t1,\n\t\t2\n\t]\n}", editor.Document.CurrentSnapshot.Text);

				// A selection from the start of an indented line formats that line from its start.
				items["javaScriptDocumentMenuItem"].PerformClick();
				editor.Document.SetText("if (a) {\n\tb();\n\t}\n");
				// "if (a) {" takes offsets 0 to 7, '\n' is at 8, "\tb();" takes 9 to 13 and '\n'
				// is at 14, so 15 starts the third line and 15 to 18 covers "\t}\n"; formatting it
				// removes the tab before the brace.
				editor.ActiveView.Selection.SelectRange(new TextRange(15, 18));
				items["formatSelectionMenuItem"].PerformClick();
				Assert.Equal("if (a) {\n\tb();\n}\n", editor.Document.CurrentSnapshot.Text);
				items["jsonDocumentMenuItem"].PerformClick();
				editor.Document.SetText("{\n\t\"a\": [\n\t\t1\n\t]\n}");
				// Offsets 14 to 17 cover "\t]\n", which is already at its correct indent, so the
				// text stays the same.
				editor.ActiveView.Selection.SelectRange(new TextRange(14, 17));
				items["formatSelectionMenuItem"].PerformClick();
				Assert.Equal("{\n\t\"a\": [\n\t\t1\n\t]\n}", editor.Document.CurrentSnapshot.Text);
				form.Close();
			}
		}

		[Fact]
		public void TypedClosersAreIndentedAndNewLinesSmartIndented()
		{
			var editor = new KeyedEditor();
			using (Show(editor, new JavaScriptSyntaxLanguage(), "function f() {\n\tif (a) {\n\t\tb();|\n\t}\n\t"))
			{
				// With the caret after "b();", Ctrl+Shift+Enter opens a new line below, indented
				// to the block's two tabs, and moves the caret there without splitting the current
				// line.
				editor.Press(Keys.Control | Keys.Shift | Keys.Enter);
				Assert.Equal("function f() {\n\tif (a) {\n\t\tb();\n\t\t|\n\t}\n\t", Text(editor));
				editor.Press(Keys.Control | Keys.End);
				// Typed after the last line's single tab, '}' is outdented to column 0, which is
				// the function's level.
				editor.Type("}");
				Assert.Equal("function f() {\n\tif (a) {\n\t\tb();\n\t\t\n\t}\n}|", Text(editor));
			}

			editor = new KeyedEditor();
			using (Show(editor, new JsonSyntaxLanguage(), "{\n\t\"a\": [\n\t\t1\n\t\t|"))
			{
				// The ']' typed on a line with two tabs moves back to the one tab of the line that
				// opened the array.
				editor.Type("]");
				Assert.Equal("{\n\t\"a\": [\n\t\t1\n\t]|", Text(editor));
			}
		}

		[Fact]
		public void TypedOpenersGetTheirClosersWhichTypingStepsOver()
		{
			var editor = new KeyedEditor();
			using (Show(editor, new JavaScriptSyntaxLanguage(), "var a = |;"))
			{
				// Typing '(' inserts its ')' after the caret, and the '"' typed next likewise gets
				// its closing '"'.
				editor.Type("f(");
				Assert.Equal("var a = f(|);", Text(editor));
				editor.Type("\"x");
				Assert.Equal("var a = f(\"x|\");", Text(editor));
				// When the same closer already follows the caret, typing it steps over that closer
				// instead of adding a second one, so "\")" only moves the caret forward twice.
				editor.Type("\")");
				Assert.Equal("var a = f(\"x\")|;", Text(editor));
				// In a comment a parenthesis is no delimiter.
				editor.Press(Keys.End);
				editor.Type(" // (");
				Assert.Equal("var a = f(\"x\"); // (|", Text(editor));

				// A line break typed before the closer puts it on a line of its own, the line between indented.
				editor.Press(Keys.Enter);
				editor.Type("if (a) {");
				editor.Press(Keys.Enter);
				Assert.Equal("var a = f(\"x\"); // (\nif (a) {\n\t|\n}", Text(editor));
				// Undone, the line break is no longer followed.
				editor.Press(Keys.Control | Keys.Z);
				editor.Press(Keys.Control | Keys.Z);
				Assert.Equal("var a = f(\"x\"); // (\nif (a) {|}", Text(editor));
			}
		}

		[Fact]
		public void CompletionOffersKeywordsAndTheDocumentsIdentifiers()
		{
			var editor = new KeyedEditor();
			using (Show(editor, new JavaScriptSyntaxLanguage(), "var alpha = 1;\nvar beta = alpha;\n|"))
			{
				// One match is put in at once; more open the list.
				editor.Type("al");
				// Only "alpha" starts with "al", so Ctrl+Space completes it straight away without
				// opening a list.
				editor.Press(Keys.Control | Keys.Space);
				Assert.Equal("var alpha = 1;\nvar beta = alpha;\nalpha|", Text(editor));
				editor.Type(" + b");
				// Now "b" matches at least "beta" and "break", so a list opens; Single also
				// asserts that exactly one completion session is open.
				editor.Press(Keys.Control | Keys.Space);
				ICompletionSession session = editor.IntelliPrompt.Sessions.OfType<ICompletionSession>().Single();
				string[] items = session.Items.Select(item => item.Text).ToArray();
				Assert.Contains("beta", items);
				Assert.Contains("break", items);
				// The word being typed, used nowhere else, is no identifier to offer.
				Assert.DoesNotContain("b", items);
				editor.IntelliPrompt.CloseAllSessions();
			}
		}

		[Fact]
		public void CodeBlockSelectionExpandsAndContracts()
		{
			var editor = new KeyedEditor();
			using (Show(editor, new JavaScriptSyntaxLanguage(), "function f(alpha) {\n\treturn g(al|pha, 1);\n}"))
			{
				IEditorView view = editor.ActiveView;
				// Ctrl+Shift+Add first grows the empty selection inside "alpha" to the whole
				// identifier and then to the enclosing call; Ctrl+Shift+Subtract returns to the
				// previous, smaller selection.
				editor.Press(Keys.Control | Keys.Shift | Keys.Add);
				Assert.Equal("alpha", view.SelectedText);
				editor.Press(Keys.Control | Keys.Shift | Keys.Add);
				Assert.Equal("g(alpha, 1)", view.SelectedText);
				editor.Press(Keys.Control | Keys.Shift | Keys.Subtract);
				Assert.Equal("alpha", view.SelectedText);
			}
		}

		[Fact]
		public void TheDelimiterAtTheCaretAndItsMatchAreHighlighted()
		{
			var editor = new KeyedEditor();
			using (Show(editor, new JsonSyntaxLanguage(), "{\"a\": |[1, [2]]}"))
			{
				// The tagger comes from a provider service of the language and is bound to one
				// view.
				var provider = editor.Document.Language.GetService<TextViewTaggerProvider<DelimiterHighlightTagger>>();
				ITagger<IDelimiterHighlightTag> tagger = provider.GetTagger<IDelimiterHighlightTag>(editor.ActiveView);
				var snapshot = editor.Document.CurrentSnapshot;
				var ranges = new NormalizedTextSnapshotRangeCollection(snapshot.SnapshotRange);
				// In "{\"a\": [1, [2]]}" the outer '[' is at 6 and its ']' at 13, and the caret
				// sits at 6; the inner pair at 10 and 12 gets no tag.
				Assert.Equal(new[] { "[:Start", "]:End" }, tagger.GetTags(ranges, null).Select(t => snapshot.GetSubstring(t.SnapshotRange.TextRange) + ":" + t.Tag.MatchEdges));
				Assert.Equal(new[] { new TextRange(6, 7), new TextRange(13, 14) }, tagger.GetTags(ranges, null).Select(t => t.SnapshotRange.TextRange));

				// Ctrl+] goes to the match, and from there, before the '}', to its '{'.
				editor.Press(Keys.Control | Keys.OemCloseBrackets);
				// The jump lands at 14, just after the outer ']' and before '}', so the next press
				// reaches the '{' at 0.
				Assert.Equal(14, editor.ActiveView.Selection.EndOffset);
				editor.Press(Keys.Control | Keys.OemCloseBrackets);
				Assert.Equal(0, editor.ActiveView.Selection.EndOffset);

				// Away from a delimiter there is none.
				editor.Press(Keys.Right);
				// After two steps right from 0 the caret is at 2, between the opening quote of "a"
				// and the 'a'. The ranges can be reused because the text has not changed.
				editor.Press(Keys.Right);
				Assert.Empty(tagger.GetTags(ranges, null));

				// The view's tagger follows its document: in the next document, whose first one's language is gone, it tags.
				IEditorDocument first = editor.Document;
				// The new document takes over the same language object before the old document's
				// language is cleared.
				editor.Document = new EditorDocument { Language = first.Language };
				editor.Document.SetText("[1] [2]");
				first.Language = null;
				// The tagger is requested again for the same view; with the caret at 0 in "[1]
				// [2]", it tags the '[' at 0 and its ']' at 2.
				tagger = provider.GetTagger<IDelimiterHighlightTag>(editor.ActiveView);
				editor.ActiveView.Selection.SelectRange(0, 0, SelectionModes.ContinuousStream);
				ranges = new NormalizedTextSnapshotRangeCollection(editor.Document.CurrentSnapshot.SnapshotRange);
				Assert.Equal(new[] { new TextRange(0, 1), new TextRange(2, 3) }, tagger.GetTags(ranges, null).Select(t => t.SnapshotRange.TextRange));
			}
		}

	}

}
