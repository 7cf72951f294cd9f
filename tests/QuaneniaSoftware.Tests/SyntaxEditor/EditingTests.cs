/*
 * Tests a SyntaxEditor mostly through `KeyedEditor`, which is shown in a form and then typed into
 * or sent keys. Each test checks the document text, caret positions, selections and undo history
 * that the editor produces. They cover editing keys, undo grouping, clipboard and HTML copy, the
 * search pane and incremental search, and the line and format commands. They also cover
 * language-aware commenting and indenting, events and the context menu, mouse and drag input, and
 * overlay panes. Tests that need real X input or an active window first start a window manager
 * through `WindowManagerHelper`. `TextPosition` values are zero-based (line, character) pairs;
 * plain integer ranges are document offsets.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.Example;
using QuaneniaSoftware.Tests.Shared;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using Xunit;

namespace QuaneniaSoftware.Tests.SyntaxEditor
{

	public class EditingTests
	{

		/// <summary>
		/// xUnit creates a new instance of the class for each test, so this license is added before
		/// every test runs.
		/// </summary>
		public EditingTests()
		{
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.SyntaxEditor.AssemblyInfo.Instance);
		}

		/// <summary>
		/// The form is disposed through `using` in each test, which closes the editor's window with
		/// it.
		/// </summary>
		private static Form Show(KeyedEditor editor)
		{
			return editor.ShowInForm(new Size(500, 300));
		}

		[Fact]
		public void TypesEntersBackspacesDeletesTabsAndOverwrites()
		{
			var editor = new KeyedEditor();
			using (Form form = Show(editor))
			{
				editor.Type("ab");
				editor.Press(Keys.Enter);
				editor.Type("cd");
				Assert.Equal("ab\ncd", editor.Document.CurrentSnapshot.Text);
				// Back removes the "d". Home then goes to column 0 of "c", and Tab inserts a tab
				// before it.
				editor.Press(Keys.Back);
				editor.Press(Keys.Home);
				editor.Press(Keys.Tab);
				Assert.Equal("ab\n\tc", editor.Document.CurrentSnapshot.Text);
				editor.Press(Keys.Delete);
				editor.Type("de");
				// Delete removed the "c", leaving "\tde". This Home stops after the tab, at the
				// first non-blank character. Insert switches to overwrite, so X replaces the "d"
				// and gives "\tXe".
				editor.Press(Keys.Home);
				editor.Press(Keys.Insert);
				editor.Type("X");
				Assert.Equal("ab\n\tXe", editor.Document.CurrentSnapshot.Text);
			}
		}

		[Fact]
		public void MovesAndSelectsByKeys()
		{
			var editor = new KeyedEditor();
			editor.Document.SetText("one two\nthree four\nfive");
			using (Form form = Show(editor))
			{
				IEditorView view = editor.ActiveView;
				editor.Press(Keys.Control | Keys.Home);
				// Ctrl+Home puts the caret at (0,0); Down and Right then move it to (1,1).
				editor.Press(Keys.Down);
				editor.Press(Keys.Right);
				Assert.Equal(new TextPosition(1, 1), view.Selection.CaretPosition);
				// From inside "three", Ctrl+Right moves past the space to the start of "four",
				// character 6.
				editor.Press(Keys.Control | Keys.Right);
				Assert.Equal(new TextPosition(1, 6), view.Selection.CaretPosition);
				editor.Press(Keys.Shift | Keys.End);
				Assert.Equal("four", view.SelectedText);
				editor.Press(Keys.Control | Keys.A);
				Assert.Equal(editor.Document.CurrentSnapshot.Length, view.Selection.Length);
			}
		}

		[Fact]
		public void UndoesAndRedoes()
		{
			var editor = new KeyedEditor();
			using (Form form = Show(editor))
			{
				editor.Type("abc");
				editor.Press(Keys.Enter);
				editor.Type("d");
				// The first undo removes only "d"; the second removes the line break, and the
				// third removes all of "abc". Consecutive typed characters therefore form one
				// step, and Enter forms a step of its own.
				editor.Press(Keys.Control | Keys.Z);
				Assert.Equal("abc\n", editor.Document.CurrentSnapshot.Text);
				editor.Press(Keys.Control | Keys.Z);
				editor.Press(Keys.Control | Keys.Z);
				Assert.Equal("", editor.Document.CurrentSnapshot.Text);
				// Redo restores "abc" with the caret after it, at (0,3).
				editor.Press(Keys.Control | Keys.Y);
				Assert.Equal("abc", editor.Document.CurrentSnapshot.Text);
				Assert.Equal(new TextPosition(0, 3), editor.ActiveView.Selection.CaretPosition);
			}
		}

		[Fact]
		public void TypingElsewhereIsAnUndoStepOfItsOwn()
		{
			var editor = new KeyedEditor();
			editor.Document.SetText("one\ntwo");
			using (Form form = Show(editor))
			{
				editor.Press(Keys.Control | Keys.Home);
				editor.Press(Keys.End);
				editor.Type(" 1");
				editor.Press(Keys.Control | Keys.End);
				editor.Type("2");
				// Moving the caret to the end between the two typings splits them, so each undo
				// removes only one of them.
				editor.Press(Keys.Control | Keys.Z);
				Assert.Equal("one 1\ntwo", editor.Document.CurrentSnapshot.Text);
				editor.Press(Keys.Control | Keys.Z);
				Assert.Equal("one\ntwo", editor.Document.CurrentSnapshot.Text);
			}
		}

		[Fact]
		public void TheExamplesDocumentsAreLoadedWithNoUndoStep()
		{
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Docking.AssemblyInfo.Instance);
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Bars.AssemblyInfo.Instance);
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.SyntaxEditor.Addons.JavaScript.AssemblyInfo.Instance);
			using (var form = new MainForm())
			{
				var editor = (UI.WinForms.Controls.SyntaxEditor.SyntaxEditor)form.Controls.Find("syntaxEditor", true)[0];
				// The form has already loaded a document during construction; CanUndo being false
				// shows that load was not recorded. The menu click below loads the JavaScript
				// document, which must not be recorded either.
				Assert.False(editor.Document.UndoHistory.CanUndo);
				((ToolStripMenuItem)((MenuStrip)form.Controls.Find("menu", true)[0]).Items["codeMenu"]).DropDownItems["javaScriptDocumentMenuItem"].PerformClick();
				Assert.False(editor.Document.UndoHistory.CanUndo);
			}
		}

		[Fact]
		public void CutsCopiesAndPastesThroughTheClipboard()
		{
			var editor = new KeyedEditor();
			editor.Document.SetText("alpha beta");
			using (Form form = Show(editor))
			{
				IEditorView view = editor.ActiveView;
				// Offsets 0 to 5 cover "alpha". The cut below takes 6 to 10, "beta", and leaves
				// the caret at the end, so two pastes append "betabeta".
				view.Selection.SelectRange(0, 5, SelectionModes.ContinuousStream);
				editor.Press(Keys.Control | Keys.C);
				Assert.Equal("alpha", Clipboard.GetText());
				view.Selection.SelectRange(6, 10, SelectionModes.ContinuousStream);
				editor.Press(Keys.Control | Keys.X);
				Assert.Equal("alpha ", editor.Document.CurrentSnapshot.Text);
				editor.Press(Keys.Control | Keys.V);
				editor.Press(Keys.Control | Keys.V);
				Assert.Equal("alpha betabeta", editor.Document.CurrentSnapshot.Text);

				// An empty clipboard pastes nothing
				Clipboard.Clear();
				editor.Press(Keys.Control | Keys.V);
				Assert.Equal("alpha betabeta", editor.Document.CurrentSnapshot.Text);
			}
		}

		[Fact]
		public void CopiesTheSelectionAsAnHtmlFragment()
		{
			// `CanCutCopyDragWithHtml` adds an HTML format to what the copy puts on the clipboard.
			var editor = new KeyedEditor { CanCutCopyDragWithHtml = true };
			editor.Document.SetText("alpha <beta>");
			using (Form form = Show(editor))
			{
				editor.ActiveView.Selection.SelectRange(0, 12, SelectionModes.ContinuousStream);
				editor.Press(Keys.Control | Keys.C);

				// The header's offsets frame the fragment that the text's HTML export gives
				string html = (string)Clipboard.GetDataObject().GetData(DataFormats.Html);
				// Finds the header line "name:" and parses the number after the colon; the test
				// uses these numbers as indexes into the string.
				Func<string, int> offset = name => int.Parse(html.Split('\n').First(line => line.StartsWith(name + ":")).Substring(name.Length + 1));
				// The slice includes the fragment markers and a trailing CRLF, and the angle
				// brackets of the text are escaped as entities.
				Assert.Equal("<!--StartFragment-->alpha &lt;beta&gt;<!--EndFragment-->\r\n", html.Substring(offset("StartFragment"), offset("EndFragment") - offset("StartFragment")));
				Assert.EndsWith("</html>", html.Substring(0, offset("EndHTML")));
			}
		}

		[Fact]
		public void FindsAndReplacesInTheSearchPane()
		{
			var editor = new KeyedEditor { SearchOptions = new UI.WinForms.Controls.SyntaxEditor.Implementation.EditorSearchOptions() };
			editor.Document.SetText("red green red blue red");
			using (Form form = Show(editor))
			{
				IEditorView view = editor.ActiveView;

				// Find next with no find text opens the search pane instead; the text core refuses an empty pattern
				editor.Press(Keys.F3);
				Assert.NotNull(view.OverlayPanes[EditorOverlayPaneKeys.Search]);
				Assert.Throws<System.ArgumentException>(() => view.Searcher.FindNext(new UI.WinForms.Controls.SyntaxEditor.Implementation.EditorSearchOptions()));

				editor.Press(Keys.Control | Keys.F);
				var pane = view.OverlayPanes[EditorOverlayPaneKeys.Search] as UI.WinForms.Controls.SyntaxEditor.Primitives.SearchOverlayPane;
				Assert.NotNull(pane);
				Assert.Equal("red", pane.SearchOptions.FindText);

				// The matches of "red" are at 0, 10 and 19; after two presses the selection is the
				// one at 10 to 13.
				editor.Press(Keys.F3);
				editor.Press(Keys.F3);
				Assert.Equal(new TextRange(10, 13), view.Selection.TextRange);
				pane.SearchOptions.FindText = "purple";
				// With a find text that has no match, pressing F3 sets the pane's
				// `HasNoSearchResults`.
				editor.Press(Keys.F3);
				Assert.True(pane.HasNoSearchResults);

				editor.Press(Keys.Control | Keys.H);
				Assert.True(pane.IsReplaceVisible);
				pane.SearchOptions.FindText = "red";
				pane.SearchOptions.ReplaceText = "black";
				// The replace-all button is found by its caption. All three matches change, and a
				// single Ctrl+Z restores them all, so replace-all is one undo step.
				pane.Controls.OfType<Button>().Single(button => button.Text == "\u21CA").PerformClick();
				Assert.Equal("black green black blue black", editor.Document.CurrentSnapshot.Text);
				editor.Press(Keys.Control | Keys.Z);
				Assert.Equal("red green red blue red", editor.Document.CurrentSnapshot.Text);
			}
		}

		[Fact]
		public void HighlightsTheResultsOfTheSearchPane()
		{
			var editor = new KeyedEditor { SearchOptions = new UI.WinForms.Controls.SyntaxEditor.Implementation.EditorSearchOptions() };
			editor.Document.SetText("red green red blue");
			using (Form form = Show(editor))
			{
				IEditorView view = editor.ActiveView;
				var tags = view.CreateTagAggregator<QuaneniaSoftware.Text.Tagging.IClassificationTag>();
				// Polls up to 250 times, 20 ms apart (about five seconds), pumping messages
				// between tries, until exactly `count` match highlights exist. It returns null if
				// that never happens, which makes the assertion fail.
				string[] Highlighted(int count)
				{
					// The tagger searches in the background and tags on the UI thread
					for (int i = 0; i < 250; i++)
					{
						var found = tags.GetTags(new[] { editor.Document.CurrentSnapshot.SnapshotRange })
							.Where(tag => tag.Tag.ClassificationType == DisplayItemClassificationTypes.FindMatchHighlight)
							.Select(tag => tag.SnapshotRange.Text).ToArray();
						if (found.Length == count)
							return found;
						Application.DoEvents();
						System.Threading.Thread.Sleep(20);
					}
					return null;
				}

				// With "red" selected, Ctrl+F highlights both occurrences of it.
				view.Selection.SelectRange(0, 3, SelectionModes.ContinuousStream);
				editor.Press(Keys.Control | Keys.F);
				Assert.Equal(new[] { "red", "red" }, Highlighted(2));
				// Changing the find text on the editor's search options re-highlights with no
				// further key press.
				editor.SearchOptions.FindText = "green";
				Assert.Equal(new[] { "green" }, Highlighted(1));
				// Closing the pane removes the highlights, so the poll returns an empty array.
				view.OverlayPanes[EditorOverlayPaneKeys.Search].Close();
				Assert.Empty(Highlighted(0));
			}
		}

		[Fact]
		public void SearchesIncrementally()
		{
			var editor = new KeyedEditor { SearchOptions = new UI.WinForms.Controls.SyntaxEditor.Implementation.EditorSearchOptions() };
			editor.Document.SetText("cat car cart");
			using (Form form = Show(editor))
			{
				IEditorView view = editor.ActiveView;
				editor.Press(Keys.Control | Keys.I);
				Assert.True(view.IsIncrementalSearchActive);
				editor.Type("car");
				Assert.Equal(new TextRange(4, 7), view.Selection.TextRange);
				editor.Press(Keys.Control | Keys.I);
				Assert.Equal(new TextRange(8, 11), view.Selection.TextRange);
				editor.Press(Keys.Back);
				Assert.Equal("ca", editor.SearchOptions.FindText);
				// Escape ends the search; the unchanged text proves that nothing typed reached the
				// document.
				editor.Press(Keys.Escape);
				Assert.False(view.IsIncrementalSearchActive);
				Assert.Equal("cat car cart", editor.Document.CurrentSnapshot.Text);
			}
		}

		[Fact]
		public void RunsTheLineAndFormatCommands()
		{
			var editor = new KeyedEditor();
			using (Form form = Show(editor))
			{
				IEditorView view = editor.ActiveView;
				string Text() => editor.Document.CurrentSnapshot.Text;
				void Run(IEditAction action) => view.ExecuteEditAction(action);

				editor.Document.SetText("one\ntwo\nthree");
				view.Selection.SelectRange(new TextPositionRange(0, 0, 1, 2));
				editor.Press(Keys.Tab);
				Assert.Equal("\tone\n\ttwo\nthree", Text());
				editor.Press(Keys.Shift | Keys.Tab);
				Assert.Equal("one\ntwo\nthree", Text());

				editor.Document.SetText("one\ntwo\nthree");
				view.Selection.SelectRange(0, 0, SelectionModes.ContinuousStream);
				editor.Press(Keys.Alt | Keys.Down);
				Assert.Equal("two\none\nthree", Text());
				editor.Press(Keys.Alt | Keys.Up);
				Assert.Equal("one\ntwo\nthree", Text());
				editor.Press(Keys.Shift | Keys.Alt | Keys.T);
				Assert.Equal("two\none\nthree", Text());
				editor.Press(Keys.Control | Keys.Shift | Keys.L);
				Assert.Equal("two\nthree", Text());

				editor.Document.SetText("ab cd");
				view.Selection.SelectRange(1, 1, SelectionModes.ContinuousStream);
				// With the caret at offset 1, Ctrl+T swaps the characters on either side of it,
				// turning "ab" into "ba".
				editor.Press(Keys.Control | Keys.T);
				Assert.Equal("ba cd", Text());
				view.Selection.SelectRange(0, 5, SelectionModes.ContinuousStream);
				editor.Press(Keys.Control | Keys.Shift | Keys.U);
				Assert.Equal("BA CD", Text());
				editor.Press(Keys.Control | Keys.U);
				Assert.Equal("ba cd", Text());
				view.Selection.SelectRange(0, 0, SelectionModes.ContinuousStream);
				// At offset 0, Ctrl+Shift+T swaps the word with the next word: "ba cd" becomes "cd
				// ba".
				editor.Press(Keys.Control | Keys.Shift | Keys.T);
				Assert.Equal("cd ba", Text());

				editor.Document.SetText("x  \n\t\ty");
				view.Selection.SelectRange(0, 7, SelectionModes.ContinuousStream);
				// Offsets 0 to 7 cover the whole text, so "x  " loses its trailing spaces.
				Run(new UI.WinForms.Controls.SyntaxEditor.EditActions.TrimAllTrailingWhitespaceAction());
				Assert.Equal("x\n\t\ty", Text());
				// Each of the two tabs becomes four spaces here.
				Run(new UI.WinForms.Controls.SyntaxEditor.EditActions.UntabifySelectedLinesAction());
				Assert.Equal("x\n        y", Text());
				view.Selection.SelectRange(0, 1, SelectionModes.ContinuousStream);
				// With "x" selected, Duplicate inserts a copy after the selection.
				Run(new UI.WinForms.Controls.SyntaxEditor.EditActions.DuplicateAction());
				Assert.Equal("xx\n        y", Text());

				// Only the blank lines of each range go, not those between two ranges
				editor.Document.SetText("a\n\nb\n\nc\n\nd");
				view.Selection.SelectRanges(new[] { new TextPositionRange(0, 0, 1, 0), new TextPositionRange(4, 0, 5, 0) });
				Run(new UI.WinForms.Controls.SyntaxEditor.EditActions.DeleteBlankLinesAction());
				Assert.Equal("a\nb\n\nc\nd", Text());
			}
		}

		[Fact]
		public void CommentsAndUncommentsTheLinesOfAJavaScriptDocument()
		{
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.SyntaxEditor.Addons.JavaScript.AssemblyInfo.Instance);
			var editor = new KeyedEditor();
			editor.Document.Language = new QuaneniaSoftware.Text.Languages.JavaScript.Implementation.JavaScriptSyntaxLanguage();
			editor.Document.SetText("a();\n\tb();\nc();");
			using (Form form = Show(editor))
			{
				IEditorView view = editor.ActiveView;

				// The selection ends at the start of the last line, which stays as it is
				view.Selection.SelectRange(new TextPositionRange(0, 2, 2, 0));
				view.ExecuteEditAction(new UI.WinForms.Controls.SyntaxEditor.EditActions.CommentLinesAction());
				// "//" goes in at column 0 of each line, before the tab, with no space after it.
				Assert.Equal("//a();\n//\tb();\nc();", editor.Document.CurrentSnapshot.Text);
				editor.Document.SetText("\t// a();\nb();");
				editor.Press(Keys.Control | Keys.A);
				view.ExecuteEditAction(new UI.WinForms.Controls.SyntaxEditor.EditActions.UncommentLinesAction());
				// Uncommenting removes only the "//" and keeps the space and the tab around it.
				Assert.Equal("\t a();\nb();", editor.Document.CurrentSnapshot.Text);
			}
		}

		[Fact]
		public void IndentsTheLineThatEnterBegins()
		{
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.SyntaxEditor.Addons.JavaScript.AssemblyInfo.Instance);
			var editor = new KeyedEditor();
			editor.Document.Language = new QuaneniaSoftware.Text.Languages.JavaScript.Implementation.JavaScriptSyntaxLanguage();
			using (Form form = Show(editor))
			{
				// Smart: a line after an open brace is indented once more, one after a statement as the statement
				editor.Document.SetText("if (a) {\n}");
				// Offset 8 is the end of "if (a) {", just after the brace; the closing brace stays
				// at column 0 on the last line.
				editor.ActiveView.Selection.SelectRange(8, 8, SelectionModes.ContinuousStream);
				editor.Press(Keys.Enter);
				editor.Type("b;");
				editor.Press(Keys.Enter);
				Assert.Equal("if (a) {\n\tb;\n\t\n}", editor.Document.CurrentSnapshot.Text);
				Assert.Equal(new TextPosition(2, 1), editor.ActiveView.Selection.CaretPosition);
			}
		}

		[Fact]
		public void AKeyThatABindingHandledTypesNothing()
		{
			// A real key press from the X server, through the message loop: Mono follows Ctrl+Shift+NumPad+ (expand the
			// code block) with a key press of '+'
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.SyntaxEditor.Addons.JavaScript.AssemblyInfo.Instance);
			using (WindowManagerHelper.Start())
			using (var form = new Form { ClientSize = new Size(500, 300) })
			{
				// A plain SyntaxEditor is used here because the key has to arrive through the real
				// message loop.
				var editor = new UI.WinForms.Controls.SyntaxEditor.SyntaxEditor { Dock = DockStyle.Fill };
				editor.Document.Language = new QuaneniaSoftware.Text.Languages.JavaScript.Implementation.JavaScriptSyntaxLanguage();
				editor.Document.SetText("f(alpha);");
				form.Controls.Add(editor);
				// Polls every 100 ms; nothing is sent until the window manager has made the form
				// active.
				var timer = new Timer { Interval = 100 };
				int ticks = 0;
				bool sent = false;
				string text = null, selected = null;
				timer.Tick += (sender, e) =>
				{
					if (!sent && (Form.ActiveForm == form))
					{
						editor.Focus();
						editor.ActiveView.Selection.SelectRange(4, 4, SelectionModes.ContinuousStream);
						// Offset 4 lies inside "alpha". Setting `ticks` to 40 makes the else
						// branch close the form ten ticks, about one second, after the key.
						System.Diagnostics.Process.Start("xdotool", "key ctrl+shift+KP_Add").WaitForExit();
						sent = true;
						ticks = 40;
					}
					else if (++ticks >= 50)
					{
						timer.Stop();
						text = editor.Document.CurrentSnapshot.Text;
						selected = editor.ActiveView.SelectedText;
						form.Close();
					}
				};
				// `Application.Run` pumps messages until the tick closes the form, and only then
				// are `text` and `selected` filled.
				form.Shown += (sender, e) => { form.Activate(); timer.Start(); };
				Application.Run(form);
				timer.Dispose();

				// The text is unchanged, so the following '+' typed nothing; the binding itself
				// expanded the selection to "alpha".
				Assert.Equal("f(alpha);", text);
				Assert.Equal("alpha", selected);
			}
		}

		[Fact]
		public void OpensTheContextMenuAndRaisesTheEditorsEvents()
		{
			var editor = new KeyedEditor();
			editor.Document.SetText("some text");
			var raised = new System.Collections.Generic.List<string>();
			editor.ViewActionExecuting += (sender, e) => raised.Add("action " + e.Action.GetType().Name);
			editor.ViewSelectionChanged += (sender, e) => raised.Add("selection");
			editor.DocumentTextChanged += (sender, e) => raised.Add("text");
			ContextMenuStrip menu = null;
			// `MenuRequested` hands out the menu, so the test can read its items and click them.
			editor.MenuRequested += (sender, e) => menu = e.Menu;
			using (Form form = Show(editor))
			{
				editor.Press(Keys.Shift | Keys.F10);
				Assert.Equal(new[] { "&Undo", "&Redo", "-", "Cu&t", "&Copy", "&Paste", "&Delete", "-", "Select &All" }, menu.Items.Cast<ToolStripItem>().Select(item => item.Text));
				menu.Close();
				// After closing the menu, item 8, Select All, is clicked; it selects all nine
				// characters of "some text".
				menu.Items[8].PerformClick();
				Assert.Equal(9, editor.ActiveView.Selection.Length);
				editor.Press(Keys.Right);
				editor.Type("x");
				// The click on Select All adds only a selection change. Right adds its action and
				// then a selection change. Typing adds its action, then the text change, then the
				// selection change.
				Assert.Equal(new[] { "selection", "action MoveRightAction", "selection", "action TypingAction", "text", "selection" }, raised);
			}
		}

		[Fact]
		public void SelectsByMouseInBlocksAndInSeveralRanges()
		{
			var editor = new KeyedEditor();
			editor.Document.SetText("alpha beta\ngamma beta\ndelta");
			using (WindowManagerHelper.Start())
			using (Form form = Show(editor))
			{
				IEditorView view = editor.ActiveView;
				Control canvas = editor.Controls.OfType<UI.WinForms.Controls.Rendering.CanvasControl>().First();
				// Maps a text position to a point 2 pixels into the character's cell, halfway down
				// it, in canvas coordinates.
				Point At(int line, int character)
				{
					TextBounds bounds = view.GetCharacterBounds(new TextPosition(line, character));
					return view.TransformFromTextArea(new Point(bounds.Left + 2, bounds.Top + bounds.Height / 2));
				}
				// Calls the protected mouse handlers of Control on the canvas through reflection,
				// because they are not public.
				void Mouse(string name, MouseButtons button, Point location, int clicks = 1) =>
					typeof(Control).GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
						.Invoke(canvas, new object[] { new MouseEventArgs(button, clicks, location.X, location.Y, 0) });
				// The modifier keys are the keyboard's: a real key from the X server is held down while the mouse presses
				void Holding(string key, Action press)
				{
					WindowManagerHelper.Send("keydown " + key);
					press();
					WindowManagerHelper.Send("keyup " + key);
				}

				Mouse("OnMouseDown", MouseButtons.Left, At(0, 1));
				Mouse("OnMouseMove", MouseButtons.Left, At(1, 3));
				Mouse("OnMouseUp", MouseButtons.Left, At(1, 3));
				Assert.Equal(new TextPositionRange(0, 1, 1, 3), view.Selection.PositionRange);
				Mouse("OnMouseDown", MouseButtons.Left, At(1, 7));
				Mouse("OnMouseUp", MouseButtons.Left, At(1, 7));
				// After a plain click at (1,7), the double-click selects the word "beta".
				Mouse("OnMouseDoubleClick", MouseButtons.Left, At(1, 7), 2);
				Assert.Equal("beta", view.SelectedText);

				editor.Press(Keys.Control | Keys.D);
				Assert.Equal(2, view.Selection.Ranges.Count);
				// Ctrl+click removes the range it is in, and adds a caret elsewhere
				Holding("ctrl", () => Mouse("OnMouseDown", MouseButtons.Left, At(0, 7)));
				Holding("ctrl", () => Mouse("OnMouseDown", MouseButtons.Left, At(2, 2)));
				editor.Type("B");
				Assert.Equal("alpha beta\ngamma B\ndeBlta", editor.Document.CurrentSnapshot.Text);

				// Alt+drag selects a block
				Holding("alt", () =>
				{
					Mouse("OnMouseDown", MouseButtons.Left, At(0, 0));
					Mouse("OnMouseMove", MouseButtons.Left, At(1, 1));
					Mouse("OnMouseUp", MouseButtons.Left, At(1, 1));
				});
				Assert.Equal(SelectionModes.Block, view.Selection.Mode);
				editor.Press(Keys.Delete);
				Assert.Equal("lpha beta\namma B\ndeBlta", editor.Document.CurrentSnapshot.Text);

				view.Selection.SelectRange(0, 0, SelectionModes.ContinuousStream);
				editor.Press(Keys.Shift | Keys.Alt | Keys.Down);
				editor.Press(Keys.Shift | Keys.Alt | Keys.Right);
				Assert.Equal(SelectionModes.Block, view.Selection.Mode);
				editor.Press(Keys.Delete);
				Assert.Equal("pha beta\nmma B\ndeBlta", editor.Document.CurrentSnapshot.Text);
			}
		}

		[Fact]
		public void MergesTheRangesOfASelectionThatMeet()
		{
			var editor = new KeyedEditor();
			editor.Document.SetText("one two\nthree four\nfive");
			using (Form form = Show(editor))
			{
				IEditorView view = editor.ActiveView;
				// Three carets that Shift+End extends over one another become one range
				editor.Press(Keys.Control | Keys.Home);
				view.Selection.AddRange(new TextPositionRange(0, 2, 0, 2));
				view.Selection.AddRange(new TextPositionRange(0, 5, 0, 5));
				editor.Press(Keys.Shift | Keys.End);
				editor.Type("X");
				Assert.Equal("X\nthree four\nfive", editor.Document.CurrentSnapshot.Text);
				// So do ranges of a selection of the same size where a backward one covers the others
				view.Selection.SelectRanges(new[] { new TextPositionRange(1, 0, 1, 0), new TextPositionRange(1, 4, 1, 4), new TextPositionRange(1, 9, 1, 9) });
				// The earlier three carets are replaced by three ranges. The backward range from 8
				// to 1 contains the other two, so Y replaces "hree fo" in "three four", giving
				// "tYur".
				view.Selection.SelectRanges(new[] { new TextPositionRange(1, 2, 1, 3), new TextPositionRange(1, 4, 1, 5), new TextPositionRange(1, 8, 1, 1) });
				editor.Type("Y");
				Assert.Equal("X\ntYur\nfive", editor.Document.CurrentSnapshot.Text);
			}
		}

		[Fact]
		public void DrawsThePrimaryOfSeveralCaretsSolidWhenAnotherIsScrolledAway()
		{
			var editor = new KeyedEditor();
			editor.Document.SetText(string.Join("\n", Enumerable.Repeat("line", 50)));
			using (Form form = Show(editor))
			{
				IEditorView view = editor.ActiveView;
				// Adding the primary caret on line 31 scrolls the caret of line 1 out of view
				editor.Press(Keys.Control | Keys.Home);
				// The added range at (30,4) becomes the primary, and the view scrolls to it.
				view.Selection.AddRange(new TextPositionRange(30, 4, 30, 4));
				// Stopping the blink keeps the caret drawn, and the message pump then lets it
				// paint.
				editor.SuspendCaretBlinking(true);
				Application.DoEvents();
				Assert.NotEqual(0, view.VisibleViewLines[0].StartPosition.Line);
				TextBounds bounds = view.GetCharacterBounds(new TextPosition(30, 4));
				using (var bitmap = new Bitmap(1, 1))
				{
					using (Graphics graphics = Graphics.FromImage(bitmap))
						graphics.CopyFromScreen(editor.PointToScreen(view.TransformFromTextArea(new Point(bounds.Left, bounds.Top + bounds.Height / 2))), Point.Empty, bitmap.Size);
					Assert.True(bitmap.GetPixel(0, 0).R < 100);
				}
			}
		}

		[Fact]
		public void DropsDraggedText()
		{
			var editor = new KeyedEditor();
			editor.Document.SetText("hello world");
			using (Form form = Show(editor))
			{
				IEditorView view = editor.ActiveView;
				Control canvas = editor.Controls.OfType<UI.WinForms.Controls.Rendering.CanvasControl>().First();
				TextBounds bounds = view.GetCharacterBounds(new TextPosition(0, 6));
				// Character 6 is the "w" of "world". `DragEventArgs` carries screen coordinates,
				// so the point is converted to the screen.
				Point screen = canvas.PointToScreen(view.TransformFromTextArea(new Point(bounds.Left + 1, bounds.Top + bounds.Height / 2)));
				var data = new DataObject(DataFormats.UnicodeText, "big ");
				// Enter, over and drop run in that order on the editor itself. The drop inserts
				// "big " at offset 6 and selects it.
				foreach (string name in new[] { "OnDragEnter", "OnDragOver", "OnDragDrop" })
				{
					var e = new DragEventArgs(data, 0, screen.X, screen.Y, DragDropEffects.Copy | DragDropEffects.Move, DragDropEffects.None);
					typeof(Control).GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(editor, new object[] { e });
				}
				Assert.Equal("hello big world", editor.Document.CurrentSnapshot.Text);
				Assert.Equal("big ", view.SelectedText);
			}
		}

		private class GoToLinePane : UI.WinForms.Controls.SyntaxEditor.Implementation.OverlayPaneBase
		{
			/// <summary>
			/// Both panes built here share the key "GoToLine".
			/// </summary>
			public GoToLinePane(IEditorView view) : base("GoToLine", view) { }

			public override OverlayPaneInstanceKind InstanceKind => OverlayPaneInstanceKind.SinglePerView;
		}

		[Fact]
		public void AOnePerViewOverlayPaneReplacesTheOpenOneWithItsKey()
		{
			var editor = new KeyedEditor();
			using (Form form = Show(editor))
			{
				IEditorView view = editor.ActiveView;
				view.OverlayPanes.Add(new GoToLinePane(view));
				var pane = new GoToLinePane(view);
				// Adding a second `SinglePerView` pane with the same key replaces the first, so
				// the view holds only the new one.
				view.OverlayPanes.Add(pane);
				Assert.Same(pane, view.OverlayPanes.Single());

				// Closing the panes of its key closes the pane that took the place of the first
				UI.WinForms.Controls.SyntaxEditor.SyntaxEditor.CloseOverlayPanes("GoToLine");
				Assert.Empty(view.OverlayPanes);
			}
		}

	}

}
