namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

	/// <summary>
	/// Represents the selection of an <see cref="IEditorView"/> over a <see cref="SelectionRangeCollection"/>: stream ranges
	/// (one or several) or a single block, whose primary range ends at the caret.
	/// </summary>
	internal class EditorViewSelection : IEditorViewSelection
	{
		private readonly IEditorView view;
		private readonly SelectionRangeCollection ranges = new SelectionRangeCollection();
		private readonly CodeBlockSelectionStack codeBlockHistory = new CodeBlockSelectionStack();
		private int batchLevel;
		private EditorViewSelectionBatchOptions batchOptions;
		private TextPositionRange[] batchStartRanges;
		private SelectionModes batchStartMode;

		/// <summary>
		/// Initializes a new instance of the <see cref="EditorViewSelection"/> class.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> that owns the selection.</param>
		public EditorViewSelection(IEditorView view)
		{
			this.view = view ?? throw new ArgumentNullException(nameof(view));
		}

		/// <inheritdoc/>
		public TextPosition CaretPosition => EndPosition;

		/// <inheritdoc/>
		public int EndOffset
		{
			get => view.CurrentSnapshot.PositionToOffset(EndPosition);
			set => SelectRange(StartPosition, view.CurrentSnapshot.OffsetToPosition(value), Mode);
		}

		/// <inheritdoc/>
		public TextPosition EndPosition => ranges.Primary.EndPosition;

		/// <inheritdoc/>
		public TextSnapshotOffset EndSnapshotOffset => new TextSnapshotOffset(view.CurrentSnapshot, EndOffset);

		/// <inheritdoc/>
		public int FirstOffset => view.CurrentSnapshot.PositionToOffset(FirstPosition);

		/// <inheritdoc/>
		public TextPosition FirstPosition => ranges.Primary.FirstPosition;

		/// <inheritdoc/>
		public bool IsNormalized => ranges.Primary.IsNormalized;

		/// <inheritdoc/>
		public bool IsReadOnly
		{
			get
			{
				var document = view.SyntaxEditor.Document;
				if ((document == null) || document.IsReadOnly)
					return true;
				return GetTextRanges().Any(document.IsTextRangeReadOnly);
			}
		}

		/// <inheritdoc/>
		public bool IsZeroLength => ranges.Primary.IsZeroLength;

		/// <inheritdoc/>
		public int LastOffset => view.CurrentSnapshot.PositionToOffset(LastPosition);

		/// <inheritdoc/>
		public TextPosition LastPosition => ranges.Primary.LastPosition;

		/// <inheritdoc/>
		public int Length => TextRange.AbsoluteLength;

		/// <inheritdoc/>
		public SelectionModes Mode => ranges.GetSelectionMode();

		/// <inheritdoc/>
		public TextPositionRange PositionRange => ranges.Primary;

		/// <inheritdoc/>
		public ITextPositionRangeCollection Ranges => ranges;

		/// <inheritdoc/>
		public TextSnapshotRange SnapshotRange => new TextSnapshotRange(view.CurrentSnapshot, TextRange);

		/// <inheritdoc/>
		public int StartOffset
		{
			get => view.CurrentSnapshot.PositionToOffset(StartPosition);
			set => SelectRange(value, value, SelectionModes.ContinuousStream);
		}

		/// <inheritdoc/>
		public TextPosition StartPosition => ranges.Primary.StartPosition;

		/// <inheritdoc/>
		public TextRange TextRange => new TextRange(StartOffset, EndOffset);

		/// <inheritdoc/>
		public void AddRange(TextPositionRange positionRange)
		{
			AddRange(positionRange, false);
		}

		/// <summary>
		/// Adds a range to the selection as its primary range, or with <paramref name="toggle"/> removes the range that it
		/// matches, where the selection has more than one.
		/// </summary>
		/// <param name="positionRange">The range.</param>
		/// <param name="toggle">Whether a range that matches is removed.</param>
		internal void AddRange(TextPositionRange positionRange, bool toggle)
		{
			using (CreateBatch())
			{
				ranges.AddRange(ClampRange(positionRange, view.SyntaxEditor.IsVirtualSpaceAtLineEndEnabled), true, toggle);
				ranges.SetSelectionMode(SelectionModes.ContinuousStream);
			}
		}

		/// <inheritdoc/>
		public IEditorViewSelectionState CaptureState()
		{
			var rangeCollection = Mode == SelectionModes.Block
				? TextPositionRange.CreateCollection(ranges.Primary, true)
				: TextPositionRange.CreateCollection(ranges.ToArray(), ranges.PrimaryIndex);
			return new EditorViewSelectionState(view, rangeCollection, Mode, view.CurrentSnapshot, TextRangeTrackingModes.Default);
		}

		/// <inheritdoc/>
		public void CodeBlockContract()
		{
			// The range remembered by the last expansion is followed to the current snapshot
			var priorRange = codeBlockHistory.Pop();
			if (!priorRange.IsDeleted)
				SelectCodeBlockRange(priorRange.TranslateTo(view.CurrentSnapshot, TextRangeTrackingModes.Default));
		}

		/// <inheritdoc/>
		public void CodeBlockExpand()
		{
			var codeBlockRange = codeBlockHistory.Push(new TextSnapshotRange(view.CurrentSnapshot, TextRange.NormalizedTextRange));
			if (!codeBlockRange.IsDeleted)
				SelectCodeBlockRange(codeBlockRange);
		}

		/// <inheritdoc/>
		public void CollapseLeft()
		{
			SelectRanges(ranges.Select(range => new TextPositionRange(range.FirstPosition)).ToArray(), ranges.PrimaryIndex);
		}

		/// <inheritdoc/>
		public void CollapseRight()
		{
			SelectRanges(ranges.Select(range => new TextPositionRange(range.LastPosition)).ToArray(), ranges.PrimaryIndex);
		}

		/// <inheritdoc/>
		public IDisposable CreateBatch()
		{
			return CreateBatch(EditorViewSelectionBatchOptions.None);
		}

		/// <inheritdoc/>
		public IDisposable CreateBatch(EditorViewSelectionBatchOptions options)
		{
			// Only the outermost batch takes the starting state; nested batches add their options
			if (batchLevel++ == 0)
			{
				batchOptions = options;
				batchStartRanges = ranges.ToArray();
				batchStartMode = Mode;
			}
			else
				batchOptions |= options;
			return new Batch(this);
		}

		/// <inheritdoc/>
		public IList<int> GetPreferredCaretHorizontalLocations()
		{
			// The locations are kept with the ranges until a change made without the
			// NoPreferredCaretHorizontalLocationsUpdate option drops them; they are then taken from the carets again
			var locations = ranges.GetRangeValues();
			if (locations == null)
			{
				locations = ranges.Select(range => view.GetCharacterBounds(range.EndPosition).Left).ToList();
				ranges.SetRangeValues(locations);
			}
			return locations;
		}

		/// <inheritdoc/>
		public IList<TextRange> GetTextRanges()
		{
			var snapshot = view.CurrentSnapshot;
			var textRanges = new List<TextRange>();
			if (Mode == SelectionModes.Block)
			{
				// One range a line, from the character index ranges the block covers on each view line
				var viewLine = view.GetViewLine(ranges.Primary.FirstPosition);
				foreach (var characterRange in view.GetCharacterIndexRanges(ranges.Primary))
				{
					if (viewLine == null)
						break;
					textRanges.Add(new TextRange(viewLine.CharacterIndexToOffset(characterRange.Min), viewLine.CharacterIndexToOffset(characterRange.Max)));
					viewLine = viewLine.NextLine;
				}
			}
			else
			{
				foreach (var range in ranges)
					textRanges.Add(snapshot.PositionRangeToTextRange(range).NormalizedTextRange);
			}
			return textRanges;
		}

		/// <summary>
		/// Follows the selection to a new snapshot of the document after a text change.
		/// </summary>
		/// <param name="e">The <see cref="TextSnapshotChangedEventArgs"/> of the change.</param>
		/// <remarks>
		/// A change this view made (or an undo or redo of one, or a change without a view while this view is active) that
		/// names the ranges to select afterwards selects them; a change that retains the selection keeps its positions;
		/// any other change moves the ranges with the text.
		/// </remarks>
		internal void OnDocumentTextChanged(TextSnapshotChangedEventArgs e)
		{
			var change = e.TextChange;
			var sourceView = change?.Source as IEditorView;
			var isOwnChange = (sourceView == view) || ((sourceView == null) && view.IsActive);
			using (CreateBatch(isOwnChange ? EditorViewSelectionBatchOptions.None : EditorViewSelectionBatchOptions.NoScrollToCaret))
			{
				var postRanges = change?.PostSelectionPositionRanges;
				if (isOwnChange && (postRanges != null) && (postRanges.Count > 0))
				{
					if (postRanges.IsBlock && (postRanges.Count == 1))
						SelectRange(postRanges[0], SelectionModes.Block);
					else
						SelectRanges(postRanges.ToArray(), postRanges.PrimaryIndex);
					return;
				}

				var newRanges = ranges.ToArray();
				if ((change?.Options == null) || !change.Options.RetainSelection || !isOwnChange)
				{
					for (var index = 0; index < newRanges.Length; index++)
					{
						var range = newRanges[index];
						var startPosition = TranslatePosition(e.OldSnapshot, e.NewSnapshot, range.StartPosition);
						newRanges[index] = new TextPositionRange(startPosition,
							range.IsZeroLength ? startPosition : TranslatePosition(e.OldSnapshot, e.NewSnapshot, range.EndPosition));
					}
				}
				ReplaceRanges(newRanges, ranges.PrimaryIndex, Mode);
			}
		}

		/// <inheritdoc/>
		public void SelectRange(int startOffset, int endOffset, SelectionModes mode)
		{
			SelectRange(view.CurrentSnapshot.TextRangeToPositionRange(new TextRange(startOffset, endOffset)), mode);
		}

		/// <inheritdoc/>
		public void SelectRange(TextPosition startPosition, TextPosition endPosition, SelectionModes mode)
		{
			SelectRange(new TextPositionRange(startPosition, endPosition), mode);
		}

		/// <inheritdoc/>
		public void SelectRange(TextPositionRange positionRange)
		{
			SelectRange(positionRange, SelectionModes.ContinuousStream);
		}

		/// <inheritdoc/>
		public void SelectRange(TextPositionRange positionRange, SelectionModes mode)
		{
			ReplaceRanges(new[] { positionRange }, 0, mode);
		}

		/// <inheritdoc/>
		public void SelectRange(TextRange textRange)
		{
			SelectRange(view.CurrentSnapshot.TextRangeToPositionRange(textRange));
		}

		/// <inheritdoc/>
		public void SelectRanges(IEnumerable<TextPositionRange> positionRanges)
		{
			ReplaceRanges(positionRanges.ToArray(), null, SelectionModes.ContinuousStream);
		}

		/// <inheritdoc/>
		public void SelectRanges(IEnumerable<TextPositionRange> positionRanges, int primaryIndex)
		{
			ReplaceRanges(positionRanges.ToArray(), primaryIndex, SelectionModes.ContinuousStream);
		}

		/// <inheritdoc/>
		public void SelectWord()
		{
			SelectRange(view.GetCurrentWordTextRange());
		}

		private TextPosition ClampPosition(TextPosition position, bool allowVirtualSpace)
		{
			var lines = view.CurrentSnapshot.Lines;
			var line = Math.Max(0, Math.Min(lines.Count - 1, position.Line));
			var character = Math.Max(0, position.Character);
			if (!allowVirtualSpace)
				character = Math.Min(character, lines[line].Length);
			return new TextPosition(line, character, position.HasFarAffinity);
		}

		private TextPositionRange ClampRange(TextPositionRange range, bool allowVirtualSpace)
		{
			return new TextPositionRange(ClampPosition(range.StartPosition, allowVirtualSpace), ClampPosition(range.EndPosition, allowVirtualSpace));
		}

		private void EndBatch()
		{
			if (--batchLevel > 0)
				return;

			var changed = (batchStartMode != Mode) || !batchStartRanges.SequenceEqual(ranges);
			if (changed)
			{
				if ((batchOptions & EditorViewSelectionBatchOptions.NoPreferredCaretHorizontalLocationsUpdate) == 0)
					ranges.ClearRangeValues();
				if ((batchOptions & EditorViewSelectionBatchOptions.NoClearCodeBlockSelectionHistory) == 0)
					codeBlockHistory.Clear();
				if ((batchOptions & EditorViewSelectionBatchOptions.NoScrollToCaret) == 0)
					view.Scroller.ScrollToCaret();
			}
			if (changed || ((batchOptions & EditorViewSelectionBatchOptions.ForceSelectionChangedEvent) != 0))
			{
				view.InvalidateRender();
				view.SyntaxEditor.SendViewSelectionChanged(new EditorViewSelectionEventArgs(view));
			}
		}

		private void ReplaceRanges(TextPositionRange[] newRanges, int? primaryIndex, SelectionModes mode)
		{
			// A block is a single range whose corners may lie in virtual space
			var isBlock = (mode == SelectionModes.Block) && (newRanges.Length == 1);
			var allowVirtualSpace = isBlock || view.SyntaxEditor.IsVirtualSpaceAtLineEndEnabled;
			for (var index = 0; index < newRanges.Length; index++)
				newRanges[index] = ClampRange(newRanges[index], allowVirtualSpace);

			using (CreateBatch())
			{
				if (newRanges.Length == 1)
					ranges.ReplaceAll(newRanges[0]);
				else
					ranges.ReplaceAll(newRanges, primaryIndex);
				ranges.SetSelectionMode(isBlock ? SelectionModes.Block : SelectionModes.ContinuousStream);
			}
		}

		private void SelectCodeBlockRange(TextSnapshotRange snapshotRange)
		{
			using (CreateBatch(EditorViewSelectionBatchOptions.NoClearCodeBlockSelectionHistory))
				SelectRange(snapshotRange.TextRange);
		}

		private static TextPosition TranslatePosition(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot, TextPosition position)
		{
			var offset = new TextSnapshotOffset(oldSnapshot, oldSnapshot.PositionToOffset(position));
			return offset.TranslateTo(newSnapshot, TextOffsetTrackingMode.Positive).Position;
		}

		/// <summary>
		/// Ends a batch of selection changes when disposed.
		/// </summary>
		private class Batch : IDisposable
		{
			private EditorViewSelection selection;

			public Batch(EditorViewSelection selection)
			{
				this.selection = selection;
			}

			public void Dispose()
			{
				// A second dispose does not end an outer batch
				selection?.EndBatch();
				selection = null;
			}
		}
	}
}
