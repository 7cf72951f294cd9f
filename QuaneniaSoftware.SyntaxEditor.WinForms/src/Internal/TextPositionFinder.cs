namespace QuaneniaSoftware.Internal
{
	using System;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

	/// <summary>
	/// Finds the positions that the caret moves to in an <see cref="IEditorView"/>: by characters along the text, which
	/// steps over collapsed regions and surrogate pairs, and by view lines, which keeps to a horizontal location.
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
		public TextPosition GetPositionForCharacterDelta(TextPosition position, int characterDelta, bool allowStreamOnLineBoundary)
		{
			return GetPositionForCharacterDelta(position, characterDelta, allowStreamOnLineBoundary, view.SyntaxEditor.IsVirtualSpaceAtLineEndEnabled);
		}

		/// <inheritdoc/>
		public TextPosition GetPositionForCharacterDelta(TextPosition position, int characterDelta, bool allowStreamOnLineBoundary, bool allowVirtualSpace)
		{
			var snapshot = view.CurrentSnapshot;
			var lines = snapshot.Lines;
			var line = Math.Max(0, Math.Min(lines.Count - 1, position.Line));
			var character = Math.Max(0, position.Character);
			for (var step = Math.Abs(characterDelta); step > 0; step--)
			{
				var lineLength = lines[line].Length;
				if (characterDelta > 0)
				{
					if (character < lineLength)
						character = GetVisibleOffset(snapshot, lines[line].StartOffset + character + 1, true) - lines[line].StartOffset;
					else if (allowVirtualSpace)
						character++;
					else if (allowStreamOnLineBoundary && (line < lines.Count - 1))
					{
						line++;
						character = 0;
					}
					else
						break;
				}
				else
				{
					if (character > lineLength)
						character--;
					else if (character > 0)
						character = GetVisibleOffset(snapshot, lines[line].StartOffset + character - 1, false) - lines[line].StartOffset;
					else if (allowStreamOnLineBoundary && (line > 0))
					{
						line--;
						character = lines[line].Length;
					}
					else
						break;
				}

				// A collapsed region may reach over a line end; the position follows the offset there
				if ((character < 0) || (character > lineLength))
				{
					var moved = snapshot.OffsetToPosition(lines[line].StartOffset + character);
					line = moved.Line;
					character = moved.Character;
				}
			}
			return new TextPosition(line, character);
		}

		/// <inheritdoc/>
		public TextPosition GetPositionForLineDelta(TextPosition position, int lineDelta)
		{
			return GetPositionForLineDelta(position, lineDelta, view.GetCharacterBounds(position).Left);
		}

		/// <inheritdoc/>
		public TextPosition GetPositionForLineDelta(TextPosition position, int lineDelta, int horizontalLocation)
		{
			return GetPositionForLineDelta(position, lineDelta, horizontalLocation, view.SyntaxEditor.IsVirtualSpaceAtLineEndEnabled);
		}

		/// <inheritdoc/>
		public TextPosition GetPositionForLineDelta(TextPosition position, int lineDelta, int horizontalLocation, bool allowVirtualSpace)
		{
			var viewLine = view.GetViewLine(position);
			var targetViewLine = (viewLine != null) ? view.GetViewLine(viewLine, lineDelta) : null;
			if (targetViewLine == null)
				return position;
			return targetViewLine.LocationToPosition(horizontalLocation, allowVirtualSpace ? LocationToPositionAlgorithm.Block : LocationToPositionAlgorithm.BestFit, true);
		}

		private int GetVisibleOffset(ITextSnapshot snapshot, int offset, bool hasFarAffinity)
		{
			// A surrogate pair is one character to the caret
			if ((offset > 0) && (offset < snapshot.Length) && char.IsLowSurrogate(snapshot[offset]))
				offset += hasFarAffinity ? 1 : -1;

			// An offset in a collapsed region goes to its edge on the side the caret moves to
			var collapsedRegionManager = view.CollapsedRegionManager;
			return (collapsedRegionManager != null) ? collapsedRegionManager.GetVisibleOffset(new TextSnapshotOffset(snapshot, offset), hasFarAffinity) : offset;
		}
	}
}
