using System;
using System.Collections.Generic;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text.Undo;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text.Implementation
{
	/// <summary>
	/// Represents a text document: its current snapshot, the changes that make new snapshots, and its undo history.
	/// </summary>
	public class TextDocument : ITextDocument
	{
		private TextBuffer currentSnapshot;
		private readonly UndoHistory undoHistory;
		private readonly PrioritizedEventHandlerList<TextSnapshotChangedEventArgs> textChangedHandlers = new PrioritizedEventHandlerList<TextSnapshotChangedEventArgs>();
		private int tabSize = 4;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextDocument"/> class with no text.
		/// </summary>
		public TextDocument() : this(string.Empty)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextDocument"/> class.
		/// </summary>
		/// <param name="text">The text; carriage returns and their pairs become line feeds.</param>
		public TextDocument(string text)
		{
			text = StringHelper.ToLineFeeds(text);
			currentSnapshot = new TextBuffer(this, new TextVersion(this, 0, text.Length), TextLeaf.BuildFromText(text));
			undoHistory = new UndoHistory(this);
		}

		/// <inheritdoc/>
		public bool AutoConvertTabsToSpaces { get; set; }

		/// <inheritdoc/>
		public ITextSnapshot CurrentSnapshot
		{
			get
			{
				return currentSnapshot;
			}
		}

		/// <inheritdoc/>
		public bool IsReadOnly { get; set; }

		/// <inheritdoc/>
		public int TabSize
		{
			get
			{
				return tabSize;
			}
			set
			{
				tabSize = value;
			}
		}

		/// <inheritdoc/>
		public IUndoHistory UndoHistory
		{
			get
			{
				return undoHistory;
			}
		}

		/// <inheritdoc/>
		public event EventHandler<TextSnapshotChangedEventArgs> TextChanged
		{
			add
			{
				AddTextChangedEventHandler(value, EventHandlerPriority.Normal);
			}
			remove
			{
				RemoveTextChangedEventHandler(value, EventHandlerPriority.Normal);
			}
		}

		/// <inheritdoc/>
		public event EventHandler<TextSnapshotChangingEventArgs> TextChanging;

		/// <inheritdoc/>
		public void AddTextChangedEventHandler(EventHandler<TextSnapshotChangedEventArgs> handler, EventHandlerPriority priority)
		{
			textChangedHandlers.Add(handler, priority);
		}

		/// <summary>
		/// Applies the change to the current snapshot, making a new snapshot, and records it in the undo history.
		/// </summary>
		/// <returns><c>true</c> if the change was applied.</returns>
		internal bool ApplyTextChange(TextChange change)
		{
			if (!ApplyTextChangeCore(change))
				return false;
			undoHistory.Record(change);
			OnTextChanged(change);
			return true;
		}

		/// <summary>
		/// Applies a change made by the undo history, without recording it.
		/// </summary>
		/// <returns><c>true</c> if the change was applied.</returns>
		internal bool ApplyUndoRedoChange(TextChange change)
		{
			if (!ApplyTextChangeCore(change))
				return false;
			OnTextChanged(change);
			return true;
		}

		private TextBuffer previousSnapshot;

		private bool ApplyTextChangeCore(TextChange change)
		{
			// A change is based on one snapshot; once the document has moved on, it no longer applies.
			if (change.Operations.Count == 0 || change.Snapshot != currentSnapshot || IsReadOnly)
				return false;
			TextSnapshotChangingEventArgs changing = new TextSnapshotChangingEventArgs(currentSnapshot, change);
			TextChanging?.Invoke(this, changing);
			if (changing.Cancel)
				return false;
			TextSegment rope = currentSnapshot.Rope;
			foreach (TextChangeOperation operation in change.Operations)
			{
				operation.DeletedText = operation.DeletionLength > 0 ? rope.ToString(operation.StartOffset, operation.DeletionEndOffset) : string.Empty;
				operation.StartPosition = TextBuffer.GetPosition(rope, operation.StartOffset);
				operation.DeletionEndPosition = TextBuffer.GetPosition(rope, operation.DeletionEndOffset);
				rope = rope.Replace(operation.StartOffset, operation.DeletionEndOffset, operation.InsertedText);
			}
			TextVersion version = ((TextVersion)currentSnapshot.Version).ApplyChange(change);
			previousSnapshot = currentSnapshot;
			currentSnapshot = new TextBuffer(this, version, rope);
			change.ResultVersion = version;
			change.TrackSelection(currentSnapshot);
			return true;
		}

		/// <inheritdoc/>
		public ITextChange CreateTextChange(ITextChangeType type, ITextChangeOptions options)
		{
			return new TextChange(currentSnapshot, type, options);
		}

		/// <inheritdoc/>
		public bool DeleteText(ITextChangeType type, int offset, int length)
		{
			return DeleteText(type, offset, length, null);
		}

		/// <inheritdoc/>
		public bool DeleteText(ITextChangeType type, int offset, int length, ITextChangeOptions options)
		{
			ITextChange change = CreateTextChange(type, options);
			change.DeleteText(offset, length);
			return change.Apply();
		}

		/// <inheritdoc/>
		public bool DeleteText(ITextChangeType type, TextRange textRange)
		{
			TextRange range = textRange.NormalizedTextRange;
			return DeleteText(type, range.StartOffset, range.Length, null);
		}

		/// <inheritdoc/>
		public bool InsertText(ITextChangeType type, int offset, string text)
		{
			return InsertText(type, offset, text, null);
		}

		/// <inheritdoc/>
		public bool InsertText(ITextChangeType type, int offset, string text, ITextChangeOptions options)
		{
			ITextChange change = CreateTextChange(type, options);
			change.InsertText(offset, text);
			return change.Apply();
		}

		/// <inheritdoc/>
		public bool IsTextRangeReadOnly(TextRange textRange)
		{
			return IsReadOnly;
		}

		/// <summary>
		/// Raises the text changed handlers, those of high priority first and those of low priority last.
		/// </summary>
		/// <param name="change">The change that was applied.</param>
		protected virtual void OnTextChanged(ITextChange change)
		{
			textChangedHandlers.Raise(this, new TextSnapshotChangedEventArgs(previousSnapshot, currentSnapshot, change));
		}

		/// <inheritdoc/>
		public void RemoveTextChangedEventHandler(EventHandler<TextSnapshotChangedEventArgs> handler, EventHandlerPriority priority)
		{
			textChangedHandlers.Remove(handler, priority);
		}

		/// <inheritdoc/>
		public bool ReplaceText(ITextChangeType type, TextRange textRange, string text)
		{
			return ReplaceText(type, textRange, text, null);
		}

		/// <inheritdoc/>
		public bool ReplaceText(ITextChangeType type, TextRange textRange, string text, ITextChangeOptions options)
		{
			ITextChange change = CreateTextChange(type, options);
			change.ReplaceText(textRange, text);
			return change.Apply();
		}

		/// <inheritdoc/>
		public bool SetText(string text)
		{
			return SetText(TextChangeTypes.Custom, text);
		}

		/// <inheritdoc/>
		public bool SetText(ITextChangeType type, string text)
		{
			return ReplaceText(type, new TextRange(0, currentSnapshot.Length), text);
		}
	}
}
