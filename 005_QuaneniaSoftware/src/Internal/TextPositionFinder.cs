using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Finds the positions that the caret moves to in an editor view: a number of characters along the text, or a number of
	/// view lines up or down at a horizontal location.
	/// </summary>
	internal class TextPositionFinder : ITextPositionFinder
	{
		private readonly IEditorView view;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextPositionFinder"/> class.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> whose positions are found.</param>
		public TextPositionFinder(IEditorView view)
		{
			this.view = view ?? throw new ArgumentNullException(nameof(view));
		}

		/// <inheritdoc/>
		public TextPosition GetPositionForCharacterDelta(TextPosition position, int characterDelta, bool allowStreamOnLineBoundary) =>
			GetPositionForCharacterDelta(position, characterDelta, allowStreamOnLineBoundary, false);

		/// <inheritdoc/>
		public TextPosition GetPositionForCharacterDelta(TextPosition position, int characterDelta, bool allowStreamOnLineBoundary, bool allowVirtualSpace)
		{
			ITextSnapshot snapshot = view.CurrentSnapshot;
			allowVirtualSpace |= view.SyntaxEditor.IsVirtualSpaceAtLineEndEnabled;
			int lineCount = snapshot.Lines.Count;
			int line = Math.Max(0, Math.Min(lineCount - 1, position.Line));
			int character = Math.Max(0, position.Character);
			if (!allowVirtualSpace)
				character = Math.Min(character, snapshot.Lines[line].Length);

			for (int step = Math.Abs(characterDelta), direction = Math.Sign(characterDelta); step > 0; step--)
			{
				int length = snapshot.Lines[line].Length;
				if (direction > 0)
				{
					if ((character < length) || allowVirtualSpace)
						character++;
					else if (allowStreamOnLineBoundary && (line < lineCount - 1))
					{
						line++;
						character = 0;
					}
					else
						break;
				}
				else
				{
					if (character > 0)
						character--;
					else if (allowStreamOnLineBoundary && (line > 0))
					{
						line--;
						character = snapshot.Lines[line].Length;
					}
					else
						break;
				}
			}
			return new TextPosition(line, character);
		}

		/// <inheritdoc/>
		public TextPosition GetPositionForLineDelta(TextPosition position, int lineDelta) => GetPositionForLineDelta(position, lineDelta, null, false);

		/// <inheritdoc/>
		public TextPosition GetPositionForLineDelta(TextPosition position, int lineDelta, int? horizontalLocation) => GetPositionForLineDelta(position, lineDelta, horizontalLocation, false);

		/// <inheritdoc/>
		public TextPosition GetPositionForLineDelta(TextPosition position, int lineDelta, int? horizontalLocation, bool allowVirtualSpace)
		{
			ITextViewLine viewLine = view.GetViewLine(position);
			if (viewLine == null)
				return position;

			// The horizontal location is where the position is, unless the caret keeps to another one.
			int location = horizontalLocation ?? viewLine.GetCharacterBounds(position).X;
			ITextViewLine targetLine = view.GetViewLine(viewLine, lineDelta, allowVirtualSpace && view.SyntaxEditor.IsVirtualSpaceAtDocumentEndEnabled);
			if (targetLine == null)
				return position;
			if (targetLine.IsVirtualLine)
				return targetLine.StartPosition;

			allowVirtualSpace |= view.SyntaxEditor.IsVirtualSpaceAtLineEndEnabled;
			TextPosition result = targetLine.LocationToPosition(location, LocationToPositionAlgorithm.CharacterBounds, allowVirtualSpace);
			if (result.IsEmpty)
				result = (location < targetLine.TextBounds.X) ? targetLine.StartPosition : targetLine.EndPosition;
			return result;
		}
	}
}
