using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using QuaneniaSoftware.Example;
using QuaneniaSoftware.Tests.Shared;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
using Xunit;

namespace QuaneniaSoftware.Tests.SyntaxEditor
{

	/// <summary>
	/// The language features a host adds, in an editor set up as the example's is: the SimpleBasic language of its definition file, with
	/// the outlining, parser, taggers and adornment managers that the example registers on it.
	/// </summary>
	public class FeaturesEditorTests
	{

		public FeaturesEditorTests()
		{
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.SyntaxEditor.AssemblyInfo.Instance);
		}

		private static KeyedEditor CreateEditor(IHighlightingStyleRegistry registry, string text = null)
		{
			ISyntaxLanguage language = FeaturesLanguageDefinitionTests.LoadSimpleBasic(registry);
			SimpleBasicFeatures.Register(language);
			var document = new UI.WinForms.Controls.SyntaxEditor.Implementation.EditorDocument { Language = language };
			document.SetText(text ?? language.GetService<IExampleTextProvider>().ExampleText);
			return new KeyedEditor { Document = document, HighlightingStyleRegistry = registry, IsIndicatorMarginVisible = true, IsLineNumberMarginVisible = true };
		}

		private static Form Show(KeyedEditor editor)
		{
			return editor.ShowInForm(new Size(600, 400));
		}

		/// <summary>
		/// Returns whether a control shows a colour on the screen.
		/// </summary>
		private static bool Shows(Control control, Color color)
		{
			Application.DoEvents();
			using (var bitmap = new Bitmap(control.Width, control.Height))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
					graphics.CopyFromScreen(control.PointToScreen(Point.Empty), Point.Empty, control.Size);
				return Pixels(bitmap, new Rectangle(Point.Empty, bitmap.Size)).Any(pixel => pixel.ToArgb() == color.ToArgb());
			}
		}

		private static System.Collections.Generic.IEnumerable<Color> Pixels(Bitmap bitmap, Rectangle area)
		{
			for (int y = area.Top; y < area.Bottom; y++)
				for (int x = area.Left; x < area.Right; x++)
					yield return bitmap.GetPixel(x, y);
		}

		private static string[] VisibleLineTexts(IEditorView view) => view.VisibleViewLines.Select(line => line.Text.Split('\n')[0]).ToArray();

		[Fact]
		public void OutliningCollapsesToDefinitionsTogglesExpandsAndFoldsFromItsMargin()
		{
			var editor = CreateEditor(new HighlightingStyleRegistry());
			using (Form form = Show(editor))
			{
				IEditorView view = editor.ActiveView;
				view.ExecuteEditAction(new CollapseToDefinitionsAction());
				Application.DoEvents();
				// Each function and sub folds into its first line, which the collapsed marker follows: the fold starts after the
				// declaration, which stays in view
				Assert.Equal(new[] { "' Adds the numbers up to a limit", "Function Sum(limit As Integer) As Integer", "", "Sub Main()", "" }, VisibleLineTexts(view));
				Assert.Equal(new[] { "\n\tDim", "\n\tPrint" }, view.CollapsedRegionManager.GetCollapsedRanges(view.CurrentSnapshot.SnapshotRange).Select(range => range.Text.Split(' ')[0]));

				view.Selection.SelectRange(new TextPosition(1, 0), new TextPosition(1, 0), SelectionModes.ContinuousStream);
				view.ExecuteEditAction(new ToggleOutliningExpansionAction());
				Application.DoEvents();
				Assert.Equal(1, view.CollapsedRegionManager.GetCollapsedRanges(view.CurrentSnapshot.SnapshotRange).Count);
				view.ExecuteEditAction(new ExpandAllOutliningAction());
				Application.DoEvents();
				Assert.Equal(13, view.VisibleViewLines.Count);

				// A press on the margin's glyph beside a block's first line folds the block
				UI.WinForms.Controls.IUIElement margin = view.Margins[EditorViewMarginKeys.Outlining].VisualElement;
				ITextViewLine functionLine = view.VisibleViewLines.First(line => line.Text.StartsWith("Function"));
				Control canvas = editor.Controls.OfType<UI.WinForms.Controls.Rendering.CanvasControl>().First();
				var location = new Point(margin.Bounds.X + margin.Bounds.Width / 2, margin.Bounds.Y + functionLine.TextBounds.Y + functionLine.TextBounds.Height / 2);
				typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(canvas, new object[] { new MouseEventArgs(MouseButtons.Left, 1, location.X, location.Y, 0) });
				typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(canvas, new object[] { new MouseEventArgs(MouseButtons.Left, 1, location.X, location.Y, 0) });
				Application.DoEvents();
				Assert.True(editor.Document.OutliningManager.RootNode.First().IsCollapsed);
			}
		}

		[Fact]
		public void ParseErrorsAreSquiggledAndBookmarksToggleInTheIndicatorMargin()
		{
			var editor = CreateEditor(new HighlightingStyleRegistry(), "Sub Main()\nEnd Sub\nEnd Sub\n");
			using (Form form = Show(editor))
			{
				IEditorView view = editor.ActiveView;
				// The End with no block to end is squiggled
				IAdornment squiggle = view.GetAdornmentLayer(AdornmentLayerDefinitions.Decorations).Adornments.Single(adornment => adornment.Tag is ISquiggleTag);
				Assert.Equal(2, squiggle.ViewLine.StartPosition.Line);

				ITextSnapshotLine line = editor.Document.CurrentSnapshot.Lines[1];
				editor.Document.IndicatorManager.Bookmarks.Toggle(line);
				Assert.Equal(1, editor.Document.IndicatorManager.Bookmarks.GetInstances(line).Count());
				Assert.True(Shows(editor, Color.SteelBlue));
				editor.Document.IndicatorManager.Bookmarks.Toggle(line);
				Assert.Equal(0, editor.Document.IndicatorManager.Bookmarks.Count);
			}
		}

		[Fact]
		public void CustomAdornmentsMarkTheWordAtTheCaretTheBlockEndsAndTheDeclarations()
		{
			var editor = CreateEditor(new HighlightingStyleRegistry());
			using (Form form = Show(editor))
			{
				IEditorView view = editor.ActiveView;
				view.Selection.SelectRange(new TextPosition(1, 10), new TextPosition(1, 10), SelectionModes.ContinuousStream);
				Application.DoEvents();
				// The word at the caret, Sum, is boxed where it is declared, in the string and where it is called
				Assert.Equal(3, view.GetAdornmentLayer(AdornmentLayerDefinitions.Highlight).Adornments.Count(adornment => "Sum".Equals(adornment.Tag)));
				// The End of each block is followed by its name, and each declaration has its note above it
				var notes = view.GetAdornmentLayer(AdornmentLayerDefinitions.Decorations).Adornments.Select(adornment => adornment.Tag).OfType<string>().ToList();
				Assert.Equal(2, notes.Count(key => key.StartsWith("after ")));
				Assert.Equal(2, notes.Count(key => key.StartsWith("above ")));
				Assert.True(view.VisibleViewLines.First(line => line.Text.StartsWith("Function")).TopMargin > 0);
			}
		}

		[Fact]
		public void TheEditorShowsTheLanguageDefinitionsHighlightingInTheLightAndDarkPalettes()
		{
			var registry = new HighlightingStyleRegistry();
			var editor = CreateEditor(registry);
			using (Form form = Show(editor))
			{
				// Keywords in the light palette's blue, then in the dark palette's
				Assert.True(Shows(editor, Color.FromArgb(0, 0, 255)));
				registry.CurrentColorPalette = registry.DarkColorPalette;
				Assert.True(Shows(editor, Color.FromArgb(0x56, 0x9C, 0xD6)));
				Assert.False(Shows(editor, Color.FromArgb(0, 0, 255)));
			}
		}

		[Fact]
		public void TypingAWordsEndCorrectsTheCaseOfTheKeywordsBeforeIt()
		{
			var editor = CreateEditor(new HighlightingStyleRegistry(), string.Empty);
			using (Form form = Show(editor))
			{
				// A word is corrected once it ends; the comment keeps its case
				editor.Type("dim total as integer ' as typed");
				Assert.Equal("Dim total As Integer ' as typed", editor.Document.CurrentSnapshot.Text);
				editor.Type(" dim");
				Assert.EndsWith("typed dim", editor.Document.CurrentSnapshot.Text);
			}
		}

		[Fact]
		public void ARecordedMacroRunsItsActionsAgain()
		{
			var editor = CreateEditor(new HighlightingStyleRegistry(), "a\nb\n");
			using (Form form = Show(editor))
			{
				IEditorView view = editor.ActiveView;
				view.ExecuteEditAction(new ToggleMacroRecordingAction());
				view.ExecuteEditAction(new DuplicateAction());
				view.ExecuteEditAction(new MoveDownAction());
				editor.Type("x");
				view.ExecuteEditAction(new ToggleMacroRecordingAction());
				Assert.Equal(MacroRecordingState.Stopped, editor.MacroRecording.State);

				view.ExecuteEditAction(new RunMacroAction());
				Assert.Equal("a\na\nxb\nxb\nx", editor.Document.CurrentSnapshot.Text);
			}
		}

		[Fact]
		public void PrintingLaysTheTextOutOnPagesWithTheTitleLineNumbersAndPageNumbers()
		{
			var editor = CreateEditor(new HighlightingStyleRegistry(), string.Join("\n", Enumerable.Range(1, 150).Select(index => "Print " + index)));
			editor.PrintSettings.DocumentTitle = "Program.bas";
			using (Form form = Show(editor))
			{
				PrintDocument document = editor.PrintSettings.CreatePrintDocument(editor);
				// The pages as the print preview takes them from the installed printer (.ci/run sets up a PDF printer)
				var controller = new PreviewPrintController();
				document.PrintController = controller;
				document.Print();
				PreviewPageInfo[] pages = controller.GetPreviewPageInfo();
				var page = (Bitmap)pages[0].Image;
				Rectangle margins = new Rectangle(100, 100, page.Width - 200, page.Height - 200);
				// The title over the text, the line numbers beside it, the keywords in their colour, the page number below
				Assert.Contains(Pixels(page, new Rectangle(margins.X, margins.Y, margins.Width, 20)), pixel => pixel.R < 128);
				Assert.Contains(Pixels(page, new Rectangle(margins.X, margins.Y + 40, 20, 200)), pixel => pixel.R < 128);
				Assert.Contains(Pixels(page, new Rectangle(margins.X, margins.Y + 40, margins.Width, 200)), pixel => pixel.ToArgb() == Color.FromArgb(0, 0, 255).ToArgb());
				Assert.Contains(Pixels(page, new Rectangle(margins.X, margins.Bottom - 20, margins.Width, 20)), pixel => pixel.R < 128);
				Assert.Equal(3, pages.Length);
			}
		}

	}

}
