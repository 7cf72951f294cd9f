/*
 * Tests of the syntax editor that run it on a shown form and check its views, margins, scroll
 * bars, splitting, outlining, adornments and colours, partly through its object model and partly
 * by counting pixels copied from the screen. Show loads the text, docks the editor in a 500 by 300
 * form at the screen's corner and puts the caret at the start. Capture then copies the screen,
 * InEditor maps view bounds into editor client coordinates, and Count applies Near, IsInked or
 * IsDark to each pixel of such an area. Tests that need real pointer input start a window manager
 * first and send clicks through Click. Each test disposes its form, and the test that changes the
 * global colour scheme restores it in a finally block.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.Tests.Shared;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.UI.WinForms.Drawing;
using Xunit;
using ScrollBar = QuaneniaSoftware.UI.WinForms.Controls.ScrollBar;
using Editor = QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor;

namespace QuaneniaSoftware.Tests.SyntaxEditor
{

	public class EditorCoreTests
	{

		/// <summary>An editor whose pointer wheel the test can turn.</summary>
		private class WheelEditor : Editor
		{
			/// <summary>
			/// Wheel input is raised directly here, without a real pointer, so the test can check
			/// the scroll distance.
			/// </summary>
			public void TurnWheel(int notches)
			{
				// One notch is a delta of 120, and a negative delta scrolls down, so TurnWheel(2)
				// sends -240 at client point (100, 100).
				OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 100, 100, -120 * notches));
			}
		}

		/// <summary>
		/// xUnit builds a new instance for each test, so this puts the editor's licence in place
		/// before every test runs.
		/// </summary>
		public EditorCoreTests()
		{
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.SyntaxEditor.AssemblyInfo.Instance);
		}

		private static string Lines(int count)
		{
			return string.Join("\n", Enumerable.Range(1, count).Select(index => "Line number " + index + " of the document"));
		}

		private static Form Show(Editor editor, string text)
		{
			// The text is set before the form exists, so the first layout and paint already show
			// it.
			editor.Document.SetText(text);
			// A manual start position at (0, 0) makes the form use this Location, which keeps the
			// editor on screen where CopyFromScreen and xdotool expect it.
			var form = new Form { ClientSize = new Size(500, 300), StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) };
			editor.Dock = DockStyle.Fill;
			form.Controls.Add(editor);
			form.Show();
			// The caret starts at the beginning of the document. Tests that check the current line
			// rely on the first visible line being the caret's line.
			editor.ActiveView.Selection.SelectRange(0, 0, SelectionModes.ContinuousStream);
			// Handling pending messages lets the shown form lay out and paint before the caller
			// asserts anything. The caller's using block disposes the form, and with it the docked
			// editor.
			Application.DoEvents();
			return form;
		}

		/// <summary>Takes what the screen shows of the editor, in its client coordinates.</summary>
		private static Bitmap Capture(Editor editor)
		{
			// Several passes of message handling let queued paints finish before the pixels are
			// read.
			for (int index = 0; index < 5; index++)
				Application.DoEvents();
			var bitmap = new Bitmap(editor.ClientSize.Width, editor.ClientSize.Height);
			using (Graphics graphics = Graphics.FromImage(bitmap))
				graphics.CopyFromScreen(editor.PointToScreen(Point.Empty), Point.Empty, bitmap.Size);
			return bitmap;
		}

		/// <summary>Returns the bounds of a margin or of part of the text area in the editor's client coordinates.</summary>
		private static Rectangle InEditor(Editor editor, IEditorView view, Rectangle viewBounds)
		{
			// Only the location is mapped up to the editor; the size is carried over unchanged.
			Point location = view.VisualElement.TransformToAncestor(editor).Transform(viewBounds.Location);
			return new Rectangle(location, viewBounds.Size);
		}

		private static int Count(Bitmap bitmap, Rectangle area, Func<Color, bool> predicate)
		{
			int count = 0;
			// Clipping to the bitmap keeps GetPixel in range. An area wholly outside the bitmap
			// becomes empty and yields a count of 0.
			area.Intersect(new Rectangle(Point.Empty, bitmap.Size));
			for (int x = area.Left; x < area.Right; x++)
				for (int y = area.Top; y < area.Bottom; y++)
					if (predicate(bitmap.GetPixel(x, y)))
						count++;
			return count;
		}

		private static bool Near(Color color, Color expected)
		{
			// Alpha is ignored, and the three channel differences are summed. For example, (246,
			// 242, 242) against (240, 240, 240) gives 6 + 2 + 2 = 10, which is near, while a sum
			// of 24 or more is not.
			return Math.Abs(color.R - expected.R) + Math.Abs(color.G - expected.G) + Math.Abs(color.B - expected.B) < 24;
		}

		private static bool IsInked(Color color)
		{
			// Blue is not checked, so a pure blue pixel counts as inked while white and light grey
			// do not.
			return color.R < 220 && color.G < 220;
		}

		private static bool IsDark(Color color)
		{
			// For example, (100, 100, 99) sums to 299 and counts as dark, while (100, 100, 100)
			// sums to exactly 300 and does not.
			return color.R + color.G + color.B < 300;
		}

		[Fact]
		public void ShowsTheDocumentsTextWithLineNumbersAndScrollbarsAndScrolls()
		{
			var editor = new WheelEditor { IsLineNumberMarginVisible = true };
			using (Form form = Show(editor, Lines(100)))
			{
				IEditorView view = editor.ActiveView;
				Assert.Equal("Line number 1 of the document", view.VisibleViewLines.First().Text);
				// A 300 pixel high form holds only part of the 100 lines, so the count must land
				// between these bounds.
				Assert.InRange(view.VisibleViewLines.Count, 10, 30);

				IEditorViewMargin lineNumbers = view.Margins[EditorViewMarginKeys.LineNumber];
				Assert.True(lineNumbers.VisualElement.Bounds.Width > 10);
				using (Bitmap bitmap = Capture(editor))
				{
					// Both the line number margin and the text area must contain dark pixels, so
					// the digits and the text were actually drawn.
					Assert.True(Count(bitmap, InEditor(editor, view, lineNumbers.VisualElement.Bounds), IsDark) > 20);
					Assert.True(Count(bitmap, InEditor(editor, view, view.TextAreaViewportBounds), IsDark) > 500);
				}

				// The scroll bars are child controls of the editor. Hidden ones are left out so
				// that Single below finds exactly one vertical bar.
				var scrollBars = editor.Controls.OfType<ScrollBar>().Where(bar => bar.Visible).ToList();
				Assert.Contains(scrollBars, bar => bar.Orientation == Orientation.Vertical && bar.Maximum > 50);

				view.Scroller.ScrollVerticallyByLine(10);
				Application.DoEvents();
				Assert.Equal("Line number 11 of the document", view.VisibleViewLines.First().Text);
				ScrollBar vertical = scrollBars.Single(bar => bar.Orientation == Orientation.Vertical);
				Assert.Equal(10, vertical.Value);

				// The scroll bar scrolls the view
				vertical.Value = 40;
				Application.DoEvents();
				Assert.Equal("Line number 41 of the document", view.VisibleViewLines.First().Text);

				// The pointer wheel scrolls the view by the system's lines for each notch
				editor.TurnWheel(2);
				Application.DoEvents();
				Assert.Equal("Line number " + (41 + 2 * SystemInformation.MouseWheelScrollLines) + " of the document", view.VisibleViewLines.First().Text);
			}
		}

		/// <summary>Clicks a control at a point with a real mouse button (4 and 5 turn the wheel) from the X server, once the
		/// window manager has placed the form, and lets the form handle it.</summary>
		private static void Click(Control control, Point location, int button = 1, int repeat = 1) =>
			WindowManagerHelper.Send($"mousemove --window {control.Handle} {location.X} {location.Y} click --repeat {repeat} {button}");

		[Fact]
		public void AClickOnTheScrollBarScrollsAndLeavesTheFocusInTheEditor()
		{
			var editor = new Editor();
			using (WindowManagerHelper.Start())
			using (Form form = Show(editor, Lines(100)))
			{
				ScrollBar vertical = editor.Controls.OfType<ScrollBar>().First(bar => bar.Visible && bar.Orientation == Orientation.Vertical);
				editor.Focus();
				// The click lands 4 pixels above the bar's bottom edge, at its arrow, which
				// scrolls by one line. The editor must keep the focus after the click.
				Click(vertical, new Point(vertical.Width / 2, vertical.Height - 4));
				Assert.Equal("Line number 2 of the document", editor.ActiveView.VisibleViewLines.First().Text);
				Assert.True(editor.Focused);
			}
		}

		[Fact]
		public void MarginsStandBesideTheTextAndFollowTheirOptions()
		{
			var editor = new Editor
			{
				IsIndicatorMarginVisible = true,
				IsLineNumberMarginVisible = true,
				IsSelectionMarginVisible = true,
				IsRulerMarginVisible = true,
				AreWordWrapGlyphsVisible = true,
				WordWrapMode = WordWrapMode.Word,
			};
			// The extra words lengthen the last line so that word wrap breaks it, which gives the
			// wrap glyph margin a glyph to draw.
			using (Form form = Show(editor, Lines(30) + " and more words that wrap at the edge of the text area"))
			{
				IEditorView view = editor.ActiveView;
				string[] keys = { EditorViewMarginKeys.Indicator, EditorViewMarginKeys.LineNumber, EditorViewMarginKeys.Selection, EditorViewMarginKeys.Ruler, EditorViewMarginKeys.WordWrapGlyph };
				foreach (string key in keys)
				{
					Assert.Equal(Visibility.Visible, view.Margins[key].Visibility);
					// Passing the key as the message names the failing margin.
					Assert.False(view.Margins[key].VisualElement.Bounds.IsEmpty, key);
				}

				// The ruler stands over the text; the side margins start where the text area does, so their lines meet
				Rectangle ruler = view.Margins[EditorViewMarginKeys.Ruler].VisualElement.Bounds;
				Rectangle lineNumbers = view.Margins[EditorViewMarginKeys.LineNumber].VisualElement.Bounds;
				// The ruler ends exactly where the line number margin begins, and the indicator
				// margin lies wholly to its left.
				Assert.Equal(ruler.Bottom, lineNumbers.Top);
				Assert.True(view.Margins[EditorViewMarginKeys.Indicator].VisualElement.Bounds.Right <= lineNumbers.Left);

				using (Bitmap bitmap = Capture(editor))
				{
					Rectangle indicator = InEditor(editor, view, view.Margins[EditorViewMarginKeys.Indicator].VisualElement.Bounds);
					// More than half of the indicator margin's pixels must be near its background
					// colour.
					Assert.True(Count(bitmap, indicator, color => Near(color, ColorTranslator.FromHtml("#F6F2F2"))) > indicator.Width * indicator.Height / 2);
					Assert.True(Count(bitmap, InEditor(editor, view, ruler), IsInked) > 20);
					// At least one pixel in the wrap glyph margin must be slightly below full red,
					// which shows a glyph was drawn there.
					Assert.True(Count(bitmap, InEditor(editor, view, view.Margins[EditorViewMarginKeys.WordWrapGlyph].VisualElement.Bounds), color => color.R < 250) > 0);
				}

				editor.WordWrapMode = WordWrapMode.None;
				editor.IsLineNumberMarginVisible = false;
				Application.DoEvents();
				Assert.Equal(Visibility.Collapsed, view.Margins[EditorViewMarginKeys.WordWrapGlyph].Visibility);
				Assert.Equal(Visibility.Collapsed, view.Margins[EditorViewMarginKeys.LineNumber].Visibility);
				// lineNumbers still holds the bounds from before the change. Hiding that margin
				// lets the text area start left of its old right edge.
				Assert.True(view.TextAreaViewportBounds.Left < lineNumbers.Right);
			}
		}

		[Fact]
		public void TheViewSplitsHorizontallyIntoTwoViewsThatScrollApart()
		{
			var editor = new Editor();
			using (Form form = Show(editor, Lines(100)))
			{
				Assert.True(editor.CanSplitHorizontally);
				// Splitting creates a second view. The upper view stays at the top of the
				// document, and the two views scroll independently.
				editor.HasHorizontalSplit = true;
				Application.DoEvents();
				IEditorView upper = editor.GetView(EditorViewPlacement.Upper);
				IEditorView lower = editor.GetView(EditorViewPlacement.Lower);
				Assert.NotNull(upper);
				Assert.NotSame(upper, lower);
				Assert.True(upper.VisualElement.Bounds.Bottom <= lower.VisualElement.Bounds.Top);
				Assert.Equal("Line number 1 of the document", upper.VisibleViewLines.First().Text);

				lower.Scroller.ScrollVerticallyByLine(20);
				Application.DoEvents();
				Assert.Equal("Line number 21 of the document", lower.VisibleViewLines.First().Text);
				Assert.Equal("Line number 1 of the document", upper.VisibleViewLines.First().Text);

				editor.HasHorizontalSplit = false;
				Application.DoEvents();
				// After the split is removed, only one view remains and no upper view exists.
				Assert.Null(editor.GetView(EditorViewPlacement.Upper));
			}
		}

		[Fact]
		public void TheWheelScrollsTheSplitViewUnderThePointer()
		{
			// The split is set before the form is shown, so the editor has two views from the
			// start.
			var editor = new Editor { HasHorizontalSplit = true };
			using (WindowManagerHelper.Start())
			using (Form form = Show(editor, Lines(100)))
			{
				editor.Focus();
				// The canvas lowest in the editor gets button 5, a wheel turn, so only the view
				// under the pointer may scroll.
				Click(editor.Controls.OfType<UI.WinForms.Controls.Rendering.CanvasControl>().OrderBy(canvas => canvas.Top).Last(), new Point(50, 20), 5);
				Assert.Equal("Line number 1 of the document", editor.GetView(EditorViewPlacement.Upper).VisibleViewLines.First().Text);
				Assert.NotEqual("Line number 1 of the document", editor.GetView(EditorViewPlacement.Lower).VisibleViewLines.First().Text);
			}
		}

		[Fact]
		public void ADoubleClickOnTheSplitterButtonSplitsOnceAndEachArrowClickScrolls()
		{
			var editor = new Editor();
			var raised = new System.Collections.Generic.List<string>();
			editor.ViewOpened += (sender, e) => raised.Add("opened");
			editor.ViewClosed += (sender, e) => raised.Add("closed");
			editor.ViewSplitAdded += (sender, e) => raised.Add("added");
			editor.ViewSplitRemoved += (sender, e) => raised.Add("removed");
			using (WindowManagerHelper.Start())
			using (Form form = Show(editor, Lines(100)))
			{
				// The splitter button stands above the vertical scroll bar
				ScrollBar vertical = editor.Controls.OfType<ScrollBar>().Single(bar => bar.Visible && bar.Orientation == Orientation.Vertical);
				// Two clicks 4 pixels above the vertical bar hit the splitter button. The event
				// list must hold exactly one open and one split, so the second click of the double
				// click adds no further view.
				Click(editor, new Point(vertical.Left + vertical.Width / 2, vertical.Top - 4), repeat: 2);
				Assert.Equal(new[] { "opened", "added" }, raised);

				// Once split, the editor has a vertical bar for each view, and the lowest one
				// belongs to the lower view.
				ScrollBar lower = editor.Controls.OfType<ScrollBar>().Where(bar => bar.Visible && bar.Orientation == Orientation.Vertical).OrderBy(bar => bar.Top).Last();
				Click(lower, new Point(lower.Width / 2, lower.Height - 4));
				Assert.Equal("Line number 2 of the document", editor.GetView(EditorViewPlacement.Lower).VisibleViewLines.First().Text);
				// A click 4 pixels from the bar's top hits its upper arrow and scrolls back by one
				// line.
				Click(lower, new Point(lower.Width / 2, 4));
				Assert.Equal("Line number 1 of the document", editor.GetView(EditorViewPlacement.Lower).VisibleViewLines.First().Text);
			}
		}

		[Fact]
		public void ResettingTheViewsRemovesTheSplitAndTheViewSplitsAgain()
		{
			var editor = new Editor { HasHorizontalSplit = true };
			using (Form form = Show(editor, Lines(100)))
			{
				// ResetViews removes a split set at construction, and setting the property again
				// afterwards still splits the view.
				editor.ResetViews();
				Application.DoEvents();
				Assert.Null(editor.GetView(EditorViewPlacement.Upper));
				editor.HasHorizontalSplit = true;
				Application.DoEvents();
				Assert.NotNull(editor.GetView(EditorViewPlacement.Upper));
			}
		}

		[Fact]
		public void VisualOptionsDrawTheCurrentLineGuidesWhitespaceWrapAndCaretKinds()
		{
			var editor = new Editor { AreIndentationGuidesVisible = true };
			// A solid red guide 1 pixel wide at column 30 runs down the whole text area. It is
			// found below by counting strongly red pixels.
			editor.ColumnGuides.Add(new ColumnGuide(ColumnGuidePlacement.Column, 30, LineKind.Solid, 1, Color.Red));
			// The fifth line, "        x();", is indented by eight spaces, which gives both an
			// indentation guide and whitespace to show. The last line is long enough to wrap.
			string text = "class A\n{\n    void B()\n    {\n        x();\n    }\n}\n" + string.Join(" ", Enumerable.Repeat("wrapping words", 30));
			using (Form form = Show(editor, text))
			{
				IEditorView view = editor.ActiveView;
				editor.SuspendCaretBlinking(true);
				Rectangle textArea = InEditor(editor, view, view.TextAreaViewportBounds);
				// Line bounds are in text area coordinates, so they are mapped to the view and
				// then into the editor.
				Rectangle firstLine = InEditor(editor, view, view.TransformFromTextArea(view.VisibleViewLines[0].Bounds));
				Rectangle fifthLine = InEditor(editor, view, view.TransformFromTextArea(view.VisibleViewLines[4].Bounds));
				int whitespaceGlyphs;
				using (Bitmap bitmap = Capture(editor))
				{
					// The current line's border, the red column guide, the indentation guide beside x();
					Assert.True(Count(bitmap, firstLine, color => Near(color, ColorTranslator.FromHtml("#D4C207"))) > firstLine.Width / 2);
					// The red guide must cover more pixels than half the text area's height.
					Assert.True(Count(bitmap, textArea, color => color.R > 200 && color.G < 60 && color.B < 60) > textArea.Height / 2);
					// Only the first 40 pixels of the fifth line are searched, where the
					// indentation guide stands.
					Assert.True(Count(bitmap, new Rectangle(fifthLine.X, fifthLine.Y, 40, fifthLine.Height), color => Near(color, ColorTranslator.FromHtml("#F8F8F6"))) > 0);
					// This count is taken before whitespace is shown. Visible whitespace glyphs
					// must then add inked pixels to the same line.
					whitespaceGlyphs = Count(bitmap, fifthLine, IsInked);
				}

				editor.IsWhitespaceVisible = true;
				using (Bitmap bitmap = Capture(editor))
					Assert.True(Count(bitmap, fifthLine, IsInked) > whitespaceGlyphs);

				int documentLines = editor.Document.CurrentSnapshot.Lines.Count;
				// Without word wrap each document line is one view line. With word wrap the long
				// last line becomes several, so the count rises.
				Assert.Equal(documentLines, view.VisibleViewLines.Count);
				editor.WordWrapMode = WordWrapMode.Word;
				Application.DoEvents();
				Assert.True(view.VisibleViewLines.Count > documentLines);

				// An insertion caret is a thin line; the block caret of overwrite mode covers a character
				Func<int> caretPixels = () =>
				{
					using (Bitmap bitmap = Capture(editor))
						return Count(bitmap, new Rectangle(firstLine.X, firstLine.Y + 2, 30, firstLine.Height - 4), color => color.R < 200 && color.G < 200);
				};
				editor.ActiveView.Selection.SelectRange(1, 1, SelectionModes.ContinuousStream);
				int lineCaret = caretPixels();
				editor.CaretOverwriteKind = CaretKind.Block;
				editor.IsOverwriteModeActive = true;
				editor.SuspendCaretBlinking(true);
				// A block caret in overwrite mode must cover more than 20 pixels above the thin
				// caret's count.
				Assert.True(caretPixels() > lineCaret + 20);
			}
		}

		[Fact]
		public void TheRendererAndDisplayColorsFollowTheColorScheme()
		{
			// The colour scheme is static and shared by every editor, so the original is kept and
			// restored in the finally block.
			IWindowsColorScheme original = UIRendererManager.ColorScheme;
			try
			{
				var editor = new Editor { IsIndicatorMarginVisible = true };
				using (Form form = Show(editor, Lines(50)))
				{
					Assert.IsType<SyntaxEditorRenderer>(editor.RendererResolved);

					UIRendererManager.ColorScheme = WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.VsModernDark);
					Application.DoEvents();
					// A dark scheme swaps the resolved renderer. The margin and scroll bar pixels
					// below must then follow the dark colours.
					Assert.IsType<MetroSyntaxEditorRenderer>(editor.RendererResolved);
					IEditorView view = editor.ActiveView;
					view.Scroller.ScrollVerticallyByLine(1);
					using (Bitmap bitmap = Capture(editor))
					{
						Rectangle indicator = InEditor(editor, view, view.Margins[EditorViewMarginKeys.Indicator].VisualElement.Bounds);
						Assert.True(Count(bitmap, indicator, color => Near(color, ColorTranslator.FromHtml("#2A2A2C"))) > indicator.Width * indicator.Height / 2);
						ScrollBar scrollBar = editor.Controls.OfType<ScrollBar>().First(bar => bar.Visible && bar.Orientation == Orientation.Vertical);
						// The scroll bar's client area is mapped through screen coordinates into
						// the editor's client coordinates, which the captured bitmap uses.
						Rectangle bar = editor.RectangleToClient(scrollBar.RectangleToScreen(scrollBar.ClientRectangle));
						Assert.True(Count(bitmap, bar, IsDark) > bar.Width * bar.Height / 2);
					}
				}
			}
			finally
			{
				UIRendererManager.ColorScheme = original;
			}
		}

		[Fact]
		public void TheOutliningActionsKeepTheManualNodesOfADocumentSetToManualOutliningUntilStopOutliningRemovesThem()
		{
			// The language comes from another test class's loader with a fresh style registry. The
			// example's features are then registered on it.
			ISyntaxLanguage language = FeaturesLanguageDefinitionTests.LoadSimpleBasic(new HighlightingStyleRegistry());
			QuaneniaSoftware.Example.SimpleBasicFeatures.Register(language);
			var editor = new Editor { Document = new EditorDocument { Language = language, OutliningMode = OutliningMode.Manual } };
			using (Form form = Show(editor, Lines(6)))
			{
				IEditorView view = editor.ActiveView;
				IOutliningManager manager = editor.Document.OutliningManager;
				view.Selection.SelectRange(new TextPosition(1, 0), new TextPosition(3, 0), SelectionModes.ContinuousStream);
				view.ExecuteEditAction(new HideSelectionAction());
				view.ExecuteEditAction(new ApplyDefaultOutliningExpansionAction());
				view.ExecuteEditAction(new CollapseToDefinitionsAction());
				// Applying default expansion and collapsing to definitions must leave the mode
				// Manual and the hidden node in place. Only stopping outlining removes it.
				Assert.Equal(OutliningMode.Manual, manager.ActiveMode);
				Assert.Equal(1, manager.RootNode.Count);
				view.ExecuteEditAction(new StopOutliningAction());
				Assert.Equal(0, manager.RootNode.Count);
			}
		}

		[Fact]
		public void TheExampleShowsItsDocumentInAnEditor()
		{
			// The example form also uses the docking and bars products, so both need licences
			// besides the editor's.
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Docking.AssemblyInfo.Instance);
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Bars.AssemblyInfo.Instance);
			using (var form = new QuaneniaSoftware.Example.MainForm())
			{
				form.Show();
				Application.DoEvents();
				// The search runs through all nested controls. Indexing [0] throws if no control
				// with that name exists.
				var editor = (Editor)form.Controls.Find("syntaxEditor", true)[0];
				IEditorView view = editor.ActiveView;
				Assert.Equal("' Adds the numbers up to a limit", view.VisibleViewLines[0].Text);
				Assert.Equal("Function Sum(limit As Integer) As Integer", view.VisibleViewLines[1].Text);
				Assert.True(view.VisibleViewLines.Count >= 8);
				Assert.Equal("SimpleBasic", editor.Document.Language.Key);
				Assert.Equal("Program.bas", form.DockManager.SelectedDocument.Text);
				form.Close();
			}
		}

		[Fact]
		public void TheExampleEditorShowsTheAdornmentsOfTheLanguageOfTheDocumentItShows()
		{
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Docking.AssemblyInfo.Instance);
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Bars.AssemblyInfo.Instance);
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.SyntaxEditor.Addons.JavaScript.AssemblyInfo.Instance);
			using (var form = new QuaneniaSoftware.Example.MainForm())
			{
				form.Show();
				var editor = (Editor)form.Controls.Find("syntaxEditor", true)[0];
				ToolStripItemCollection items = ((ToolStripMenuItem)((MenuStrip)form.Controls.Find("menu", true)[0]).Items["codeMenu"]).DropDownItems;
				IEditorView view = editor.ActiveView;
				// The notes of SimpleBasicFeatures above the declarations and after the block ends, and the boxes around Sum
				Func<AdornmentLayerDefinition, string[]> notes = layer =>
				{
					// Messages are handled before the adornments are read, so updates from the
					// last edit or document switch are applied. Only string tags are counted.
					Application.DoEvents();
					return view.GetAdornmentLayer(layer).Adornments.Select(adornment => adornment.Tag).OfType<string>().ToArray();
				};
				// An End with no block to end is squiggled
				editor.Document.InsertText(QuaneniaSoftware.Text.TextChangeTypes.Typing, editor.Document.CurrentSnapshot.Length, "End Sub\n");
				view.Selection.SelectRange(new QuaneniaSoftware.Text.TextPosition(1, 10), new QuaneniaSoftware.Text.TextPosition(1, 10), SelectionModes.ContinuousStream);
				Assert.Equal(5, notes(AdornmentLayerDefinitions.Decorations).Length);
				Assert.Equal(3, notes(AdornmentLayerDefinitions.Highlight).Length);

				// Switching to the JavaScript document empties both layers, and switching back
				// restores the decorations.
				items["javaScriptDocumentMenuItem"].PerformClick();
				Assert.Empty(notes(AdornmentLayerDefinitions.Decorations));
				Assert.Empty(notes(AdornmentLayerDefinitions.Highlight));
				items["basicDocumentMenuItem"].PerformClick();
				Assert.Equal(5, notes(AdornmentLayerDefinitions.Decorations).Length);
				form.Close();
			}
		}

		[Fact]
		public void ALocationPastTheEndOfALineIsAPositionOnlyForTheBestFit()
		{
			var editor = new Editor();
			using (Form form = Show(editor, Lines(3)))
			{
				IEditorView view = editor.ActiveView;
				ITextViewLine line = view.VisibleViewLines[0];
				// The point lies 50 pixels right of the line's text, level with the middle of the
				// line.
				var location = new Point(line.TextBounds.Right + 50, line.Bounds.Y + line.Bounds.Height / 2);
				Assert.Equal(line.EndPosition, view.LocationToPosition(location, LocationToPositionAlgorithm.BestFit));
				// Absolute mapping finds no character at the point and returns an empty position,
				// while BestFit snaps to the line's end.
				Assert.True(view.LocationToPosition(location, LocationToPositionAlgorithm.Absolute).IsEmpty);
			}
		}

		[Fact]
		public void TheExampleEditorsLinesGiveTheirNotesAsIntraLineSpacerTags()
		{
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Docking.AssemblyInfo.Instance);
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Bars.AssemblyInfo.Instance);
			using (var form = new QuaneniaSoftware.Example.MainForm())
			{
				form.Show();
				Application.DoEvents();
				IEditorView view = ((Editor)form.Controls.Find("syntaxEditor", true)[0]).ActiveView;
				int notes = view.VisibleViewLines.Sum(line => line.GetIntraLineSpacerTags<QuaneniaSoftware.Example.SimpleBasicFeatures.NoteTag>().Count());
				Assert.True(notes > 0);
				// Every intra-line spacer tag on the visible lines must be one of the example's
				// notes, so both totals match.
				Assert.Equal(notes, view.VisibleViewLines.Sum(line => line.GetIntraLineSpacerTags<QuaneniaSoftware.Text.Tagging.IIntraLineSpacerTag>().Count()));
				form.Close();
			}
		}

	}

}
