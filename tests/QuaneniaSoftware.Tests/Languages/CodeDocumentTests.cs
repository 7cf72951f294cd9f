using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.Example;
using QuaneniaSoftware.Tests.Shared;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.JavaScript.Implementation;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;
using Xunit;

namespace QuaneniaSoftware.Tests.Languages
{

	/// <summary>
	/// The example's code documents in its editor: Program.bas, and the JavaScript and JSON documents shown in turn through its Code menu.
	/// </summary>
	public class CodeDocumentTests
	{
		private UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor;
		private ToolStripItemCollection items;

		public CodeDocumentTests()
		{
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Docking.AssemblyInfo.Instance);
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Bars.AssemblyInfo.Instance);
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.SyntaxEditor.AssemblyInfo.Instance);
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.SyntaxEditor.Addons.JavaScript.AssemblyInfo.Instance);
		}

		private MainForm ShowExample()
		{
			var form = new MainForm();
			form.Show();
			Application.DoEvents();
			editor = (UI.WinForms.Controls.SyntaxEditor.SyntaxEditor)form.Controls.Find("syntaxEditor", true)[0];
			items = ((ToolStripMenuItem)((MenuStrip)form.Controls.Find("menu", true)[0]).Items["codeMenu"]).DropDownItems;
			return form;
		}

		/// <summary>
		/// Clicks a Code menu item, with the caret at a position first when one is given.
		/// </summary>
		private void Click(string item, int? caretOffset = null)
		{
			if (caretOffset.HasValue)
				editor.ActiveView.Selection.SelectRange(caretOffset.Value, caretOffset.Value, SelectionModes.ContinuousStream);
			items[item].PerformClick();
			Application.DoEvents();
		}

		/// <summary>
		/// Checks that the editor, once drawn, draws again without laying its lines out again.
		/// </summary>
		private void AssertASecondPaintLaysNothingOut()
		{
			Control canvas = editor.Controls.OfType<UI.WinForms.Controls.Rendering.CanvasControl>().First();
			canvas.Refresh();
			int layouts = 0;
			editor.ActiveView.TextAreaLayout += (sender, e) => layouts++;
			canvas.Refresh();
			Assert.Equal(0, layouts);
		}

		[Fact]
		public void DocumentsSwitchWithTheCaretNextToABracket()
		{
			using (ShowExample())
			{
				Click("javaScriptDocumentMenuItem");
				// The caret right after the '}' that ends line 10
				Click("jsonDocumentMenuItem", editor.Document.CurrentSnapshot.Lines[9].EndOffset);
				Click("javaScriptDocumentMenuItem");
				Assert.IsType<JavaScriptSyntaxLanguage>(editor.Document.Language);
			}
		}

		[Fact]
		public void TheLastBlockCollapsesWithTheCaretAtItsEnd()
		{
			using (ShowExample())
			{
				Click("javaScriptDocumentMenuItem");
				IEditorDocument document = editor.Document;
				document.InsertText(TextChangeTypes.Typing, document.CurrentSnapshot.Length, "function last(a) {\n\treturn a;\n}");
				editor.ActiveView.Selection.SelectRange(document.CurrentSnapshot.Length, document.CurrentSnapshot.Length, SelectionModes.ContinuousStream);
				items["toggleOutliningMenuItem"].PerformClick();
				Assert.Equal(18, editor.ActiveView.VisibleViewLines.Count);
				AssertASecondPaintLaysNothingOut();
			}
		}

		[Fact]
		public void TwoBlocksCollapseWithTheCaretAtTheEndOfOne()
		{
			using (ShowExample())
			{
				// In Program.bas, the caret at the end of line 8 (End Function), then Function Sum and Sub Main folded
				int caret = editor.Document.CurrentSnapshot.Lines[7].EndOffset;
				editor.ActiveView.Selection.SelectRange(caret, caret, SelectionModes.ContinuousStream);
				foreach (IOutliningNode node in editor.Document.OutliningManager.RootNode.ToList())
					node.IsCollapsed = true;
				Assert.Equal(5, editor.ActiveView.VisibleViewLines.Count);
				AssertASecondPaintLaysNothingOut();
			}
		}

		[Fact]
		public void AJsonObjectCollapsesAfterTheJavaScriptDocumentWasTypedIn()
		{
			using (ShowExample())
			{
				Click("javaScriptDocumentMenuItem");
				editor.Document.InsertText(TextChangeTypes.Typing, editor.Document.CurrentSnapshot.Length, "function f(a) {\n}\n");
				Click("jsonDocumentMenuItem");
				// The settings object, lines 6 to 11, folds into its first line
				Click("toggleOutliningMenuItem", editor.Document.CurrentSnapshot.Lines[5].StartOffset);
				Assert.Equal(8, editor.ActiveView.VisibleViewLines.Count);
			}
		}

		[Fact]
		public void AParseErrorOnALineBreakIsSquiggled()
		{
			using (ShowExample())
			{
				Click("jsonDocumentMenuItem");
				// The comma that ends line 2 deleted: a '}' is expected on the line break
				editor.Document.DeleteText(TextChangeTypes.Typing, editor.Document.CurrentSnapshot.Text.IndexOf(','), 1);
				Application.DoEvents();
				IAdornment squiggle = editor.ActiveView.GetAdornmentLayer(AdornmentLayerDefinitions.Decorations).Adornments.Single(adornment => adornment.Tag is ISquiggleTag);
				Assert.Equal(1, squiggle.ViewLine.StartPosition.Line);
			}
		}

	}

}
