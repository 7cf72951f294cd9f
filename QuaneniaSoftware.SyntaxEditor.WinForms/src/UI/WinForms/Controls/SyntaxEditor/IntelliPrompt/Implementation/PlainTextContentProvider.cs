using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Windows.Forms;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
	/// <summary>
	/// A smart tip content provider that delivers a plain text string.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "PlainText")]
	public class PlainTextContentProvider : IContentProvider
	{
		// private sealed implementation....................................................

		private string text;

		// properties.......................................................................

		/// <summary>
		/// Gets or sets the text to be displayed by the content provider.
		/// </summary>
		/// <value>The text to be displayed by the content provider.</value>
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
		}

		// operations.......................................................................

		/// <summary>
		/// Creates a provider that displays the text of the specified range, with the indentation
		/// of the first line removed from the following lines and tabs expanded to spaces.
		/// </summary>
		/// <param name="range">The range of text to display.</param>
		/// <param name="maxLines">The maximum number of lines to display.</param>
		/// <param name="maxLength">The maximum number of characters to read.</param>
		/// <returns>The created provider.</returns>
		internal static PlainTextContentProvider CreateFromRange(TextSnapshotRange range, int maxLines, int maxLength)
		{
			// Clamped to at least 1 so the tab-stop modulo below never divides by zero.
			int tabSize = Math.Max(1, range.Snapshot.Document.TabSize);
			int indentAmount = range.StartLine.IndentAmount;
			ITextBufferReader reader = range.Snapshot.GetReader(range.StartOffset).BufferReader;
			StringBuilder builder = new StringBuilder();
			int column = 0;
			int indentToSkip = 0;
			int endOffset = Math.Min(range.EndOffset, range.StartOffset + maxLength);
			int lineCount = 1;

			while ((reader.Offset < endOffset) && (lineCount <= maxLines))
			{
				char ch = reader.Read();
				if (ch == '\t')
				{
					// A tab pads to the next tab stop; with tabSize 4 at column 2 it yields 2
					// spaces.
					int spaces = tabSize - column % tabSize;
					// Indent still to be stripped is taken from the tab's width first; a tab wider
					// than the remainder emits only the excess.
					if (indentToSkip > 0)
					{
						if (indentToSkip < spaces)
						{
							spaces -= indentToSkip;
							indentToSkip = 0;
						}
						else
						{
							indentToSkip -= spaces;
							spaces = 0;
						}
					}
					if (spaces > 0)
					{
						builder.Append(new string(' ', spaces));
						column += spaces;
					}
				}
				else if (ch == '\n')
				{
					builder.Append(QuaneniaSoftware.Internal.EncodedStrings.Get(4430));
					column = 0;
					// Each following line drops up to the first line's indent amount, measured in
					// columns.
					indentToSkip = indentAmount;
					lineCount++;
				}
				else if (ch == ' ')
				{
					if (indentToSkip <= 0)
					{
						builder.Append(' ');
						column++;
					}
					else
						indentToSkip--;
				}
				else
				{
					builder.Append(ch);
					column++;
					// Any other character ends skipping, so a line indented less than the first
					// keeps its text.
					indentToSkip = 0;
				}
			}

			// The marker follows any cut, including the newline that pushed the count past
			// maxLines.
			if ((lineCount > maxLines) || (range.Length > maxLength))
				builder.Append(QuaneniaSoftware.Internal.EncodedStrings.Get(38684));

			return new PlainTextContentProvider(builder.ToString());
		}

		/// <summary>
		/// Returns a provider whose text is that of a range without its first and last characters, at most
		/// <see cref="MaximumLineCount"/> lines and <see cref="MaximumLength"/> characters long.
		/// </summary>
		/// <param name="range">The range of text.</param>
		/// <param name="startChars">The number of characters left out at the start of the range.</param>
		/// <param name="endChars">The number of characters left out at the end of the range.</param>
		/// <returns>The provider.</returns>
		internal static PlainTextContentProvider Create(TextSnapshotRange range, int startChars, int endChars)
		{
			int startOffset = Math.Min(range.EndOffset, range.StartOffset + Math.Max(0, startChars));
			return CreateFromRange(new TextSnapshotRange(range.Snapshot, startOffset, Math.Max(startOffset, range.EndOffset - Math.Max(0, endChars))), MaximumLineCount, MaximumLength);
		}

		/// <summary>
		/// The most lines that <see cref="Create"/> takes from a range.
		/// </summary>
		internal const int MaximumLineCount = 20;

		/// <summary>
		/// The most characters that <see cref="Create"/> takes from a range.
		/// </summary>
		internal const int MaximumLength = 2000;

		/// <summary>
		/// Gets the content used to display the tip.
		/// </summary>
		/// <returns>The content used to display the tip.</returns>
		public virtual object GetContent()
		{
			// UseMnemonic is off so '&' shows literally instead of marking an access key.
			return new Label() { AutoSize = false, UseMnemonic = false, UseCompatibleTextRendering = true, Text = this.Text };
		}

		// .ctor............................................................................

		/// <summary>
		/// Initializes a new instance of the <see cref="PlainTextContentProvider"/>
		/// class.
		/// </summary>
		/// <param name="text">The text to be displayed by the provider.</param>
		public PlainTextContentProvider(string text)
		{
			this.Text = text;
		}
	}
}
