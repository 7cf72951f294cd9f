using System;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text.Implementation;

namespace QuaneniaSoftware.Text.Undo
{
	/// <summary>
	/// Represents the undo and redo history of a <see cref="TextDocument"/>, kept on two <see cref="UndoableTextChangeStack"/> stacks.
	/// </summary>
	internal class UndoHistory : IUndoHistory
	{
		private readonly TextDocument document;
		private readonly UndoableTextChangeStack undoStack = new UndoableTextChangeStack();
		private readonly UndoableTextChangeStack redoStack = new UndoableTextChangeStack();

		/// <summary>
		/// Initializes a new instance of the <see cref="UndoHistory"/> class.
		/// </summary>
		/// <param name="document">The document whose changes are kept.</param>
		internal UndoHistory(TextDocument document)
		{
			this.document = document;
		}

		/// <inheritdoc/>
		public bool CanRedo
		{
			get
			{
				return redoStack.Count > 0;
			}
		}

		/// <inheritdoc/>
		public bool CanUndo
		{
			get
			{
				return undoStack.Count > 0;
			}
		}

		/// <summary>
		/// Applies the change that undoes or redoes the newest change of a stack, then moves that change to the other stack.
		/// </summary>
		/// <param name="change">The change on top of <paramref name="from"/>.</param>
		/// <param name="applied">The change that undoes or redoes it on the current snapshot.</param>
		/// <param name="from">The stack that holds the change.</param>
		/// <param name="to">The stack the change goes to.</param>
		/// <returns><c>true</c> if the change was applied.</returns>
		private bool ApplyAndMove(TextChange change, TextChange applied, UndoableTextChangeStack from, UndoableTextChangeStack to)
		{
			if (!document.ApplyUndoRedoChange(applied))
				return false;
			bool wasAtSavePoint = from.IsAtSavePoint;
			from.PopTextChange();
			// The saved state is then one step away on the other stack: marked at its top here, the push moves it one down.
			if (wasAtSavePoint)
				to.IsAtSavePoint = true;
			to.PushTextChange(change);
			change.ResultVersion = applied.ResultVersion;
			return true;
		}

		/// <inheritdoc/>
		public void Clear()
		{
			undoStack.Clear(false);
			redoStack.Clear(false);
		}

		/// <inheritdoc/>
		public SavePointChangeType GetChangeTypeForLineRange(int startLineIndex, int endLineIndex)
		{
			SavePointChangeType result = SavePointChangeType.None;
			// Changes newer than the save point are unsaved; older ones belong to the saved document, as do all of them
			// when the saved state lies ahead on the redo stack.
			for (int index = 0; index < undoStack.Count && result != SavePointChangeType.UnsavedChanges; index++)
			{
				if (!Touches(undoStack.GetTextChange(index) as TextChange, true, startLineIndex, endLineIndex))
					continue;
				bool isUnsaved = undoStack.SavePointIndex >= 0 ? index < undoStack.SavePointIndex : redoStack.SavePointIndex < 0;
				result = isUnsaved ? SavePointChangeType.UnsavedChanges : (result == SavePointChangeType.None ? SavePointChangeType.SavedChanges : result);
			}
			// Undone changes that the saved document holds are reverted.
			for (int index = 0; index < redoStack.Count && index < redoStack.SavePointIndex && result != SavePointChangeType.UnsavedChanges; index++)
			{
				if (Touches(redoStack.GetTextChange(index) as TextChange, false, startLineIndex, endLineIndex))
					result = SavePointChangeType.RevertedChanges;
			}
			return result;
		}

		/// <summary>
		/// Records a change that was applied to the document, merging it into the newest change when its options allow.
		/// </summary>
		internal void Record(TextChange change)
		{
			redoStack.Clear(false);
			TextChange newest = undoStack.PeekTextChange() as TextChange;
			if (change.Options != null && change.Options.CanMergeIntoPreviousChange && newest != null && newest.Type == change.Type
				&& newest.ResultVersion == change.Snapshot.Version && !undoStack.IsAtSavePoint && (change.Type != TextChangeTypes.Typing || GoesOnFrom(newest, change)))
			{
				// The newest change left the snapshot this change is based on, so its operations follow on directly.
				foreach (ITextChangeOperation operation in change.Operations)
					newest.Operations.Add(operation);
				newest.PostSelectionPositionRanges = change.PostSelectionPositionRanges;
				newest.ResultVersion = change.ResultVersion;
				return;
			}
			undoStack.PushTextChange(change);
		}

		/// <summary>
		/// Returns whether each operation of a change starts where one of the last operations of the newest change ended its
		/// insertion, as typing does that goes on at the carets where the newest typing ended.
		/// </summary>
		private static bool GoesOnFrom(TextChange newest, TextChange change)
		{
			int first = newest.Operations.Count - change.Operations.Count;
			int delta = 0;
			for (int index = 0; index < change.Operations.Count; index++)
			{
				// The change's offsets are in the text as its earlier operations left it
				if (first < 0 || change.Operations[index].StartOffset - delta != newest.Operations[first + index].InsertionEndOffset)
					return false;
				delta += change.Operations[index].LengthDelta;
			}
			return true;
		}

		/// <inheritdoc/>
		public bool Redo()
		{
			TextChange change = redoStack.PeekTextChange() as TextChange;
			if (change == null)
				return false;
			TextChange redo = new TextChange(document.CurrentSnapshot, change.Type, change.Options) { IsRedo = true };
			foreach (ITextChangeOperation operation in change.Operations)
				redo.AddOperation(operation.StartOffset, operation.DeletionLength, operation.InsertedText);
			redo.PreSelectionPositionRanges = change.PreSelectionPositionRanges;
			redo.PostSelectionPositionRanges = change.PostSelectionPositionRanges;
			return ApplyAndMove(change, redo, redoStack, undoStack);
		}

		private bool Touches(TextChange change, bool isApplied, int startLineIndex, int endLineIndex)
		{
			if (change == null || change.ResultVersion == null || change.Operations.Count == 0)
				return false;
			// The lines from the first operation to the end of the text the last one left, followed to the current text.
			int start = int.MaxValue;
			int end = 0;
			foreach (ITextChangeOperation operation in change.Operations)
			{
				start = Math.Min(start, operation.StartOffset);
				end = Math.Max(end, isApplied ? operation.InsertionEndOffset : operation.DeletionEndOffset);
			}
			ITextSnapshot current = document.CurrentSnapshot;
			end = Math.Min(end, change.ResultVersion.Length);
			start = Math.Min(start, end);
			TextRange range = new TextRange(start, end).Translate(change.ResultVersion, current.Version, TextRangeTrackingModes.ExpandBothEdges);
			if (range.IsDeleted)
				return false;
			int firstLine = current.Lines.IndexOf(range.FirstOffset);
			int lastLine = current.Lines.IndexOf(range.LastOffset);
			return firstLine <= endLineIndex && lastLine >= startLineIndex;
		}

		/// <inheritdoc/>
		public bool Undo()
		{
			TextChange change = undoStack.PeekTextChange() as TextChange;
			if (change == null)
				return false;
			// The operations are reversed in reverse order: each removes what its operation inserted and puts back what it deleted.
			TextChange undo = new TextChange(document.CurrentSnapshot, change.Type, change.Options) { IsUndo = true };
			for (int index = change.Operations.Count - 1; index >= 0; index--)
			{
				ITextChangeOperation operation = change.Operations[index];
				undo.AddOperation(operation.StartOffset, operation.InsertionLength, operation.DeletedText);
			}
			undo.PreSelectionPositionRanges = change.PostSelectionPositionRanges;
			undo.PostSelectionPositionRanges = change.PreSelectionPositionRanges;
			return ApplyAndMove(change, undo, undoStack, redoStack);
		}
	}
}
