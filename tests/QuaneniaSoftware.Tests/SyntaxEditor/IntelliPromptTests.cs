/*
 * Drives the example's IntelliPrompt on a real SyntaxEditor shown in a form: the completion list
 * and its filters, quick info, parameter info and code snippets. Input goes through reflection,
 * which calls the editor's protected key-down, key-press, mouse-move and command-key handlers as
 * the form would. Each test gets a new form and editor from the constructor, and Dispose closes
 * and disposes them afterwards. Session always reads the most recently opened session. Most steps
 * pump the message loop with Application.DoEvents, so sessions can open, filter and close before
 * the assertions read them.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QuaneniaSoftware.Example;
using QuaneniaSoftware.Tests.Shared;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
using Xunit;
using Editor = QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor;

namespace QuaneniaSoftware.Tests.SyntaxEditor
{

	/// <summary>
	/// The IntelliPrompt of the example's editor, driven through the editor's own key and mouse handlers.
	/// </summary>
	public class IntelliPromptTests : IDisposable
	{

		private readonly Form form;
		private readonly Editor editor;

		public IntelliPromptTests()
		{
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.SyntaxEditor.AssemblyInfo.Instance);
			// Docking fills the form's 600 by 300 client area, so points computed in editor
			// coordinates match what the mouse helpers send.
			this.editor = new Editor { Dock = DockStyle.Fill };
			this.editor.Document.Language = new SyntaxLanguageDefinitionSerializer().LoadFromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SimpleBasic.langdef"));
			// Registers the example's IntelliPrompt providers, with snippets read from the
			// Snippets folder copied beside the test assembly.
			SimpleBasicIntelliPrompt.Register(this.editor, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Snippets"));
			this.form = new Form { ClientSize = new Size(600, 300) };
			this.form.Controls.Add(this.editor);
			// The form is shown and the loop pumped before any test runs, so the editor has its
			// handle and layout for key messages and character bounds.
			this.form.Show();
			Application.DoEvents();
		}

		public void Dispose()
		{
			this.form.Close();
			this.form.Dispose();
		}

		/// <summary>
		/// LastOrDefault gives null when no session is open; the Escape step depends on this.
		/// </summary>
		private IIntelliPromptSession Session => this.editor.IntelliPrompt.Sessions.LastOrDefault();

		private string Text => this.editor.Document.CurrentSnapshot.Text;

		private void SetText(string text)
		{
			this.editor.Document.SetText(text);
			// Puts the caret at the end of the new text, where the tests' typing and commands act.
			this.editor.ActiveView.Selection.SelectRange(text.Length, text.Length, SelectionModes.ContinuousStream);
			Application.DoEvents();
		}

		private void Press(Keys keys)
		{
			// OnKeyDown is protected on Control, so reflection calls the editor's override
			// directly, with no real keyboard.
			typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this.editor, new object[] { new KeyEventArgs(keys) });
			Application.DoEvents();
		}

		private void Type(string text)
		{
			foreach (char ch in text)
				typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this.editor, new object[] { new KeyPressEventArgs(ch) });
			Application.DoEvents();
		}

		/// <summary>
		/// Moves the mouse to a point of the editor, over the child control that draws the text there, and lets it rest.
		/// </summary>
		private void MoveMouse(Point location)
		{
			// A point over a child control is moved into that child's own coordinates. For
			// example, a child at left 40 receives editor point (140, 50) as (100, 50).
			Control control = this.editor.GetChildAtPoint(location) ?? this.editor;
			if (control != this.editor)
				location.Offset(-control.Left, -control.Top);
			typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new MouseEventArgs(MouseButtons.None, 0, location.X, location.Y, 0) });
			// Waiting 300 ms past the system hover time lets the hover fire before the session is
			// checked.
			Wait(SystemInformation.MouseHoverTime + 300);
		}

		private static void Wait(int milliseconds)
		{
			// Pumps messages until the deadline, sleeping 10 ms between pumps so the loop does not
			// spin.
			for (DateTime end = DateTime.Now.AddMilliseconds(milliseconds); DateTime.Now < end; Thread.Sleep(10))
				Application.DoEvents();
		}

		[Fact]
		public void CompletionListOpensWithItsCommandFiltersAsTypedCommitsWithEnterOrTabAndClosesWithEscape()
		{
			// The last line is the bare word "S". Ctrl+Space then lists the words that can start
			// there, which include Sub but not Dim.
			this.SetText("Function Sum(limit As Integer) As Integer\nEnd Function\n\nS");
			this.Press(Keys.Control | Keys.Space);
			var session = Assert.IsType<CompletionSession>(this.Session);
			Assert.Contains(session.FilteredItems, item => item.Text == "Sub");
			Assert.DoesNotContain(session.FilteredItems, item => item.Text == "Dim");

			this.Type("u");
			// After "Su", the list narrows to the keyword Sub and the Sum function declared above,
			// and the first of these is selected.
			Assert.Equal(new[] { "Sub", "Sum" }, session.FilteredItems.Select(item => item.Text));
			Assert.Equal("Sub", session.Selection.Item.Text);
			this.Press(Keys.Enter);
			Assert.False(session.IsOpen);
			Assert.EndsWith("\nSub", this.Text);

			this.Type(" Su");
			this.Press(Keys.Control | Keys.Space);
			// Down moves the selection from Sub to Sum, and Tab commits it just as Enter does.
			this.Press(Keys.Down);
			this.Press(Keys.Tab);
			Assert.EndsWith("\nSub Sum", this.Text);

			this.Type(" E");
			this.Press(Keys.Control | Keys.Space);
			Assert.True(this.Session.IsOpen);
			// Escape removes the session entirely rather than leaving a closed one, and the typed
			// text stays.
			this.Press(Keys.Escape);
			Assert.Null(this.Session);
			Assert.EndsWith("\nSub Sum E", this.Text);
		}

		[Fact]
		public void AFilterKeyGestureTogglesTheFilterInTheOpenCompletionList()
		{
			this.SetText("Function Sum(limit As Integer) As Integer\nEnd Function\n\nS");
			this.Press(Keys.Control | Keys.Space);
			var session = Assert.IsType<CompletionSession>(this.Session);

			// Alt+K, the gesture of the example's Keywords filter, comes to the editor as a command key.
			Assert.True(this.ProcessCommandKey(Keys.Alt | Keys.K));
			// The active Keywords filter keeps Sub but drops Sum, which is a declared function
			// rather than a keyword.
			Assert.True(session.Filters["Keywords"].IsActive);
			Assert.Contains(session.FilteredItems, item => item.Text == "Sub");
			Assert.DoesNotContain(session.FilteredItems, item => item.Text == "Sum");
			// A second press of the gesture turns the filter off, which brings Sum back.
			this.ProcessCommandKey(Keys.Alt | Keys.K);
			Assert.Contains(session.FilteredItems, item => item.Text == "Sum");
		}

		private bool ProcessCommandKey(Keys keys)
		{
			// The message carries only the key code, without modifiers. The full key data, Alt
			// included, is passed as ProcessCmdKey's second argument, and its result tells whether
			// the editor handled the key.
			var arguments = new object[] { Message.Create(this.editor.Handle, 0x104, (IntPtr)(keys & Keys.KeyCode), IntPtr.Zero), keys };
			return (bool)typeof(Editor).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this.editor, arguments);
		}

		[Fact]
		public void EnterWithNoItemSelectedClosesTheListAndGoesToTheEditor()
		{
			// No word starts with "Qx", so the list opens empty and with no selection.
			this.SetText("Dim Qx");
			this.Press(Keys.Control | Keys.Space);
			var session = Assert.IsType<CompletionSession>(this.Session);
			Assert.Empty(session.FilteredItems);
			Assert.Null(session.Selection);

			// With nothing to commit, Enter closes the list and reaches the editor, which inserts
			// a line break.
			this.Press(Keys.Enter);
			Assert.False(session.IsOpen);
			Assert.Equal("Dim Qx\n", this.Text);
		}

		[Fact]
		public void QuickInfoShowsTheDeclarationOfTheFunctionUnderTheMouse()
		{
			this.SetText("Function Sum(limit As Integer) As Integer\nEnd Function\nPrint Sum(10)");
			IEditorView view = this.editor.ActiveView;
			ITextSnapshot snapshot = view.CurrentSnapshot;
			// The point is one character inside the called "Sum", so it falls within the word
			// rather than on its edge. The character bounds are moved from text-area coordinates
			// to view coordinates, then by the view's location into editor coordinates.
			Rectangle bounds = view.TransformFromTextArea(view.GetCharacterBounds(snapshot.OffsetToPosition(this.Text.LastIndexOf("Sum") + 1)).Rect);
			bounds.Offset(view.VisualElement.Bounds.Location);
			var location = new Point(bounds.X + 2, bounds.Y + bounds.Height / 2);

			this.MoveMouse(location);
			var session = Assert.IsType<QuickInfoSession>(this.Session);
			Assert.Contains("Function Sum(limit As Integer) As Integer", ((Control)session.Content).Text);

			// Where the mouse rests over no function, the tip closes.
			this.MoveMouse(new Point(location.X + 400, location.Y));
			// Moving 400 pixels to the right puts the mouse over no function name, so the tip
			// closes.
			Assert.False(session.IsOpen);
		}

		[Fact]
		public void QuickInfoShowsTheContentOfTheIndicatorUnderTheMouse()
		{
			this.editor.IsIndicatorMarginVisible = true;
			this.SetText("Dim total\nPrint total");
			IEditorView view = this.editor.ActiveView;
			// The bookmark on the second line carries its own content provider, which quick info
			// shows.
			this.editor.Document.IndicatorManager.Bookmarks.Toggle(view.CurrentSnapshot.Lines[1], new BookmarkIndicatorTag { ContentProvider = new PlainTextContentProvider("Bookmark") });
			Application.DoEvents();
			Rectangle line = view.TransformFromTextArea(view.GetCharacterBounds(view.CurrentSnapshot.OffsetToPosition(this.Text.IndexOf("Print"))).Rect);
			Rectangle margin = view.Margins[EditorViewMarginKeys.Indicator].VisualElement.Bounds;

			// The point is the centre of the indicator margin, at the height of the "Print" line,
			// in editor coordinates.
			this.MoveMouse(new Point(view.VisualElement.Bounds.X + margin.X + margin.Width / 2, view.VisualElement.Bounds.Y + line.Y + line.Height / 2));
			var session = Assert.IsType<QuickInfoSession>(this.Session);
			Assert.Equal("Bookmark", ((Control)session.Content).Text);
		}

		[Fact]
		public void QuickInfoShowsTheParseErrorOfTheSquiggleUnderTheMouse()
		{
			// The feature registration adds the parser whose errors make the squiggle. The wait
			// lets the parse finish and the squiggle appear before the mouse moves.
			SimpleBasicFeatures.Register(this.editor.Document.Language);
			this.SetText("Sub Main()\nEnd Sub\nEnd Sub");
			Wait(500);
			IEditorView view = this.editor.ActiveView;
			Rectangle bounds = view.TransformFromTextArea(view.GetCharacterBounds(view.CurrentSnapshot.OffsetToPosition(this.Text.LastIndexOf("End") + 1)).Rect);
			bounds.Offset(view.VisualElement.Bounds.Location);

			this.MoveMouse(new Point(bounds.X + 2, bounds.Y + bounds.Height / 2));
			var session = Assert.IsType<QuickInfoSession>(this.Session);
			// The message comes from the error on the second "End Sub", which has no open block
			// left to close.
			Assert.Equal("This End has no block to end.", ((Control)session.Content).Text);
		}

		[Fact]
		public void ParameterInfoShowsTheSignatureWhileACallIsTyped()
		{
			this.SetText("Function Sum(limit As Integer) As Integer\nEnd Function\nPrint Sum");
			// Typing "(" after a declared function's name opens parameter info with that
			// function's declaration.
			this.Type("(");
			var session = Assert.IsType<ParameterInfoSession>(this.Session);
			Assert.Equal("Function Sum(limit As Integer) As Integer", ((HtmlContentProvider)session.Selection.ContentProvider).HtmlSnippet);

			this.Type("10");
			Assert.True(session.IsOpen);
			// The closing parenthesis ends the call and closes the session, while typing the
			// argument before it had kept it open.
			this.Type(")");
			Assert.False(session.IsOpen);
		}

		[Fact]
		public void CodeSnippetsArePickedInsertedFilledInWithTabAndSurroundTheSelection()
		{
			this.SetText("Sub Main()\n\t");
			this.Press(Keys.Control | Keys.K);
			var selection = Assert.IsType<CodeSnippetSelectionSession>(this.Session);
			// Ctrl+K opens the selector on the top level, which holds the Loops folder and the If
			// snippet, in that order.
			Assert.Equal(new[] { "Loops", "If" }, selection.FilteredItems.Select(item => item.Text));

			// The typed text goes to the selector, not the document; Enter opens the folder, then inserts its snippet.
			this.Type("L");
			this.Press(Keys.Enter);
			Assert.Equal(new[] { "For" }, selection.FilteredItems.Select(item => item.Text));
			this.Press(Keys.Enter);
			Assert.Equal("Sub Main()\n\tFor i = 1 To 10\n\t\tPrint i\n\tNext", this.Text);
			// After insertion the first field, the counter "i", is selected for replacing.
			Assert.Equal("i", this.editor.ActiveView.SelectedText);

			// The counter's other place follows it; Tab goes to the limit, and Enter to the end of the snippet.
			this.Type("n");
			this.Press(Keys.Tab);
			Assert.Equal("10", this.editor.ActiveView.SelectedText);
			this.Type("5");
			this.Press(Keys.Enter);
			Assert.Equal("Sub Main()\n\tFor n = 1 To 5\n\t\tPrint n\n\tNext", this.Text);
			// Enter leaves the snippet and puts the caret at its end point, just after "Print n".
			Assert.Equal(this.Text.IndexOf("Print n") + "Print n".Length, this.editor.ActiveView.Selection.EndOffset);

			// With the whole loop selected, Ctrl+Shift+K lists only snippets that can surround a
			// selection, here If alone.
			this.editor.ActiveView.Selection.SelectRange(this.Text.IndexOf("For"), this.Text.Length, SelectionModes.ContinuousStream);
			this.Press(Keys.Control | Keys.Shift | Keys.K);
			Assert.Equal(new[] { "If" }, ((ICompletionSession)this.Session).FilteredItems.Select(item => item.Text));
			this.Press(Keys.Enter);
			// The surrounded lines are indented one level inside the If, and its first field,
			// "True", is selected.
			Assert.Equal("Sub Main()\n\tIf True Then\n\t\tFor n = 1 To 5\n\t\t\tPrint n\n\t\tNext\n\tEnd If", this.Text);
			Assert.Equal("True", this.editor.ActiveView.SelectedText);
		}

		[Fact]
		public void SnippetFieldsAreHighlightedWhileTheirSessionIsOpen()
		{
			this.SetText("Sub Main()\n\t");
			this.Press(Keys.Control | Keys.K);
			this.Type("L");
			this.Press(Keys.Enter);
			this.Press(Keys.Enter);
			// The other place of the counter is outlined while the counter is the active field.
			Assert.Equal(new[] { "i CodeSnippetField", "i CodeSnippetDependentField", "10 CodeSnippetField" }, this.GetSnippetFieldHighlights());
			this.Press(Keys.Tab);
			// Once Tab moves to the limit, the dependent highlight goes away.
			Assert.Equal(new[] { "i CodeSnippetField", "10 CodeSnippetField" }, this.GetSnippetFieldHighlights());
			this.Press(Keys.Escape);
			// Escape ends the snippet session, and every field highlight goes with it.
			Assert.Empty(this.GetSnippetFieldHighlights());
		}

		private string[] GetSnippetFieldHighlights()
		{
			// The aggregator is disposed after the tags are read. Tags without a classification
			// type are skipped by the null checks.
			using (var aggregator = this.editor.ActiveView.CreateTagAggregator<IClassificationTag>())
				return aggregator.GetTags(new[] { this.editor.ActiveView.CurrentSnapshot.SnapshotRange })
					.Where(tagRange => tagRange.Tag?.ClassificationType?.Key.StartsWith("CodeSnippet") == true)
					.Select(tagRange => tagRange.SnapshotRange.Text + " " + tagRange.Tag.ClassificationType.Key).ToArray();
		}

	}

}
