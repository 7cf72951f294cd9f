/*
 * Checks that the markup label parses its tags into styled text elements. The tests also check the
 * layout, the painted colours, and that clicks are turned into link events. Elements are found by
 * their word text through the label's logical tree, and their bounds are used both to read pixels
 * and to aim clicks.
 */
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;
using Xunit;

namespace QuaneniaSoftware.Tests.Shared
{

	public class MarkupLabelTests
	{

		/// <summary>A label whose mouse input the test sends in.</summary>
		private class TestMarkupLabel : MarkupLabel
		{
			/// <summary>
			/// A move is sent before the press, so the label sees the pointer over the point before
			/// the down and the up, as a real click would.
			/// </summary>
			public void Click(Point location)
			{
				var e = new MouseEventArgs(MouseButtons.Left, 1, location.X, location.Y, 0);
				OnMouseMove(e);
				OnMouseDown(e);
				OnMouseUp(e);
			}
		}

		/// <summary>
		/// First throws if no text element has exactly this text, so a word that was split or
		/// renamed fails the test at once.
		/// </summary>
		private static MarkupLabelTextUIElement Word(MarkupLabel label, string text)
			=> ((ILogicalTreeNode)label).Children.OfType<MarkupLabelTextUIElement>().First(element => element.Text == text);

		/// <summary>
		/// Returns at the first pixel whose ARGB matches exactly. Smoothed edges can change the
		/// colour at the borders of glyphs, but a solid stroke keeps it.
		/// </summary>
		private static bool HasColor(Bitmap bitmap, Rectangle bounds, Color color)
		{
			for (int x = bounds.Left; x < bounds.Right; x++)
				for (int y = bounds.Top; y < bounds.Bottom; y++)
					if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
						return true;
			return false;
		}

		[Fact]
		public void MarkupLabelRendersItsTagsAndRaisesLinkClick()
		{
			using (var label = new TestMarkupLabel { Size = new Size(400, 80), BackColor = Color.White, ForeColor = Color.Black })
			{
				label.Text = "<b>bold</b> <i>italic</i> <u>under</u> <span style='color: #FF0000'>red</span><br/><a href='https://example.org/'>link</a>";
				string clicked = null;
				label.LinkClick += (sender, e) => clicked = e.Element.HRef;

				// The preferred size is known as soon as the text is set, before the label has a window.
				var preferredSize = label.GetPreferredSize();
				// The first line holds four words, so its width is more than four times the width
				// of "bold". The <br/> puts "link" on a second line, which doubles the height.
				Assert.True(preferredSize.Width > Word(label, "bold").Bounds.Width * 4);
				Assert.True(preferredSize.Height > 2 * Word(label, "link").Bounds.Height);

				using (var bitmap = new Bitmap(400, 80))
				{
					label.DrawToBitmap(bitmap, new Rectangle(0, 0, 400, 80));

					Assert.True(Word(label, "bold").Element.GetFont().Bold);
					Assert.True(Word(label, "italic").Element.GetFont().Italic);
					Assert.True(Word(label, "under").Element.GetFont().Underline);
					Assert.False(Word(label, "red").Element.GetFont().Bold);
					Assert.True(HasColor(bitmap, Word(label, "red").Bounds, Color.Red));
					Assert.True(HasColor(bitmap, Word(label, "link").Bounds, label.LinkColor));
					// The <br/> is expected to put "link" on a line below "red".
					Assert.True(Word(label, "link").Bounds.Top >= Word(label, "red").Bounds.Bottom);
				}

				label.Click(new Point(Word(label, "red").Bounds.Left + 2, Word(label, "red").Bounds.Top + 2));
				// A click on plain text raises no LinkClick, so clicked stays null.
				Assert.Null(clicked);
				var link = Word(label, "link").Bounds;
				label.Click(new Point(link.Left + link.Width / 2, link.Top + link.Height / 2));
				Assert.Equal("https://example.org/", clicked);
			}
		}

		[Fact]
		public void AFractionalFontSizeIsReadTheSameInACultureWithADecimalComma()
		{
			var culture = Thread.CurrentThread.CurrentCulture;
			// In de-DE the comma is the decimal separator, so a culture-aware parse of "9.5" would
			// fail or give another number.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				using (var label = new MarkupLabel { Text = "<span style='font-size: 9.5pt'>small</span>" })
					Assert.Equal(9.5f, Word(label, "small").Element.GetFont().Size);
			}
			finally
			{
				// Restores the culture in finally, because the thread's culture would otherwise
				// carry over into other tests that run on this thread.
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

	}

}
