/*
 * Keeps a lazily created stack of ranges for stepping out to an enclosing code block and back
 * again. zpf asks the document language's ICodeBlockFinder for the block containing a range, and
 * pushes the original range only when such a block is found. JpZ pops the most recent range, or
 * returns TextSnapshotRange.Deleted when nothing is stored.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Analysis;
using System.Collections.Generic;

namespace QuaneniaSoftware.Internal
{
	internal class rcG
	{
		private Stack<TextSnapshotRange> rangeStack;

		private static TextSnapshotRange FindContainingBlock(TextSnapshotRange range)
		{
			ICodeDocument codeDocument;
			if (!range.IsDeleted)
			{
				codeDocument = (range.Snapshot.Document as ICodeDocument);
				if (codeDocument != null && codeDocument.Language != null)
				{
					ICodeBlockFinder codeBlockFinder = codeDocument.Language.GetCodeBlockFinder();
					if (codeBlockFinder != null)
					{
						return codeBlockFinder.FindContaining(range);
					}
				}
			}
			return TextSnapshotRange.Deleted;
		}

		private TextSnapshotRange PopRange()
		{
			if (rangeStack != null)
			{
				TextSnapshotRange result = rangeStack.Pop();
				// Dropping the stack once it is empty leaves the null check as the only emptiness
				// test, so Pop is never called on an empty stack.
				if (rangeStack.Count == 0)
				{
					gpm();
				}
				return result;
			}
			return TextSnapshotRange.Deleted;
		}

		private void PushRange(TextSnapshotRange key)
		{
			if (rangeStack == null)
			{
				rangeStack = new Stack<TextSnapshotRange>();
			}
			rangeStack.Push(key);
		}

		public void gpm()
		{
			rangeStack = null;
		}

		public TextSnapshotRange JpZ()
		{
			return PopRange();
		}

		public TextSnapshotRange zpf(TextSnapshotRange range)
		{
			TextSnapshotRange textSnapshotRange = FindContainingBlock(range);
			if (textSnapshotRange.IsDeleted)
			{
				return textSnapshotRange;
			}
			PushRange(range);
			return textSnapshotRange;
		}
	}
}
