using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.Tests.Shared;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
using Xunit;

namespace QuaneniaSoftware.Tests.SyntaxEditor
{

	public class EditorCoreTests
	{

		public EditorCoreTests()
		{
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.SyntaxEditor.AssemblyInfo.Instance);
		}

		private static string Lines(int count)
		{
			return string.Join("\n", Enumerable.Range(1, count).Select(index => "Line number " + index + " of the document"));
		}

		private static Form Show(UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor)
		{
			var form = new Form { ClientSize = new Size(500, 300) };
			editor.Dock = DockStyle.Fill;
			form.Controls.Add(editor);
			form.Show();
			Application.DoEvents();
			return form;
		}

		[Fact]
		public void ShowsTheDocumentsTextWithLineNumbersAndScrollbarsAndScrolls()
		{
			var editor = new UI.WinForms.Controls.SyntaxEditor.SyntaxEditor { IsLineNumberMarginVisible = true };
			editor.Document.SetText(Lines(100));
			using (Form form = Show(editor))
			{
				IEditorView view = editor.ActiveView;
				view.Selection.SelectRange(0, 0, SelectionModes.ContinuousStream);
				Application.DoEvents();
				Assert.Equal("Line number 1 of the document", view.VisibleViewLines.First().Text);
				Assert.InRange(view.VisibleViewLines.Count, 10, 30);

				IEditorViewMargin lineNumbers = view.Margins[EditorViewMarginKeys.LineNumber];
				Assert.True(lineNumbers.VisualElement.Bounds.Width > 10);

				var scrollBars = editor.Controls.OfType<UI.WinForms.Controls.ScrollBar>().Where(bar => bar.Visible).ToList();
				Assert.Contains(scrollBars, bar => bar.Orientation == Orientation.Vertical && bar.Maximum > 50);

				view.Scroller.ScrollVerticallyByLine(10);
				Application.DoEvents();
				Assert.Equal("Line number 11 of the document", view.VisibleViewLines.First().Text);
				Assert.Equal(11, scrollBars.Single(bar => bar.Orientation == Orientation.Vertical).Value + 1);
			}
		}

	}

}
