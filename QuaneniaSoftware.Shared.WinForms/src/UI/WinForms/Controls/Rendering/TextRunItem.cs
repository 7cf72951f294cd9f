using System.Collections.Generic;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

using System;
using System.Drawing.Drawing2D;

/// <summary>
/// Represents a text run item.
/// </summary>
internal class TextRunItem
{
	internal const int MaxRunLength = 32000;

	private NativeMethods.SCRIPT_ANALYSIS analysis;
	private int endCharacterIndex;
	private TextLayoutFormat format;
	private NativeMethods.OPENTYPE_TAG scriptTag;
	private int startCharacterIndex;

	/// <summary>
	/// Gets or sets the <see cref="NativeMethods.SCRIPT_ANALYSIS" /> that identifies the shaping attributes for the character run.
	/// </summary>
	public NativeMethods.SCRIPT_ANALYSIS Analysis
	{
		get => analysis;
        set => analysis = value;
    }
	
	/// <summary>
	/// Creates the collection of <see cref="TextRunItem" /> instances.
	/// </summary>
	/// <param name="baseCharacterIndex">The base character index within the containing text.</param>
	/// <param name="textLength">The full length of the text to be processed.</param>
	/// <param name="text">The text to be processed.</param>
	/// <param name="shapeableItems">The array of shapeable script items.</param>
	/// <param name="scriptTags">The array of script tags that apply to the <paramref name="shapeableItems" />.</param>
	/// <param name="formatChanges">The collection of format changes.</param>
	/// <param name="formatChangeIndex">The index within the <paramref name="formatChanges" /> to start processing at.</param>
	/// <returns>The collection of <see cref="TextRunItem" /> instances.</returns>
	public static IList<TextRunItem> CreateTextRunItems(int baseCharacterIndex, int textLength, string text, NativeMethods.SCRIPT_ITEM[] shapeableItems, NativeMethods.OPENTYPE_TAG[] scriptTags, IList<TextLayoutFormatChange> formatChanges, ref int formatChangeIndex)
	{
		var result = new List<TextRunItem>(shapeableItems.Length);

		int textIndex = 0,
			formatChangesCount = formatChanges.Count,
			textRunItemCount = shapeableItems.Length,
			textRunItemIndex = 0;

		while (textIndex < textLength)
		{
			// Calculate max run length
			int runLength = Math.Min(textLength, textIndex + MaxRunLength);
			
			// A run that starts with a space covers only consecutive spaces. A run that starts
			// with any other character stops before the next space.
			if (text[textIndex] == ' ')
			{
				// Create chunked runs of spaces
				for (int chunkIndex = textIndex + 1; chunkIndex < runLength; chunkIndex++)
				{
					if (text[chunkIndex] != ' ')
					{
						runLength = chunkIndex;
						break;
					}
				}
			}
			else
			{
				// Stop at any space so that performance of shaping a single chunk for an entire body of text is improved
				int spaceIndex = text.IndexOf(' ', textIndex, runLength - textIndex);
				if (spaceIndex != -1)
					runLength = Math.Min(runLength, spaceIndex);
            }
           
            // Get next item break
			int nextItemIndex = int.MaxValue;
			// A run must not cross the start of the next script item, because each run keeps a
			// single Analysis and ScriptTag.
			if (textRunItemIndex + 1 < textRunItemCount)
			{
				nextItemIndex = shapeableItems[textRunItemIndex + 1].iCharPos;
				runLength = Math.Min(runLength, nextItemIndex);
			}

			// Get next format change break
			int nextFormatChangeIndex = int.MaxValue;
			if (formatChangeIndex + 1 < formatChangesCount)
			{
				TextLayoutFormatChange formatChange = formatChanges[formatChangeIndex + 1];
				// Format change indexes are absolute, while textIndex is relative to
				// baseCharacterIndex. For example, a change at 105 with a base of 100 breaks the
				// run at local index 5.
				nextFormatChangeIndex = formatChange.CharacterIndex - baseCharacterIndex;
				runLength = Math.Min(runLength, nextFormatChangeIndex);
			}
			
			// Start and end are stored as absolute indexes by adding baseCharacterIndex back.
			result.Add(new TextRunItem
				{
					StartCharacterIndex = (baseCharacterIndex + textIndex),
					EndCharacterIndex = (baseCharacterIndex + runLength),

					Analysis = shapeableItems[textRunItemIndex].a,
					Format = formatChanges[formatChangeIndex].Format,
					ScriptTag = scriptTags[textRunItemIndex]
				});

			textIndex = runLength;
			// Item and format indexes move forward only when the run ended exactly on their
			// boundary. A run cut short by the length limit or by a space stays in the same item
			// and format.
			if (nextItemIndex == textIndex)
				textRunItemIndex++;
			
			// formatChangeIndex is passed by ref, so the caller can resume the next call at the
			// format that was reached here.
			if (nextFormatChangeIndex == textIndex)
				formatChangeIndex++;
		}

		return result;
	}

	
	/// <summary>
	/// Gets or sets the ending character index within the containing text.
	/// </summary>
	public int EndCharacterIndex
	{
	    get => endCharacterIndex;
	    set => endCharacterIndex = value;
	}
	
	/// <summary>
	/// Gets or sets the format to apply to the run.
	/// </summary>
	public TextLayoutFormat Format
	{
	    get => format;
	    set => format = value;
	}
	
	/// <summary>
	/// Gets or sets the OpenType tag that identifies the script for the run.
	/// </summary>
	public NativeMethods.OPENTYPE_TAG ScriptTag
	{
	    get => scriptTag;
	    set => scriptTag = value;
	}
	
	/// <summary>
	/// Gets or sets the starting character index within the containing text.
	/// </summary>
	public int StartCharacterIndex
	{
	    get => startCharacterIndex;
	    set => startCharacterIndex = value;
	}
	
	/// <summary>
	/// Returns a string that represents the current object.
	/// </summary>
	public override string ToString()
	{
		return string.Format("TextRunItem: {0}-{1}", StartCharacterIndex, EndCharacterIndex);
	}
}
