using System;
using QuaneniaSoftware.Text.Undo;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides a text document: its current snapshot, the changes that make new snapshots, and its undo history.
	/// </summary>
	public interface ITextDocument
	{
		/// <summary>
		/// Gets or sets whether a typed tab inserts spaces.
		/// </summary>
		bool AutoConvertTabsToSpaces { get; set; }

		/// <summary>
		/// Gets the snapshot of the current text.
		/// </summary>
		ITextSnapshot CurrentSnapshot { get; }

		/// <summary>
		/// Gets or sets whether the text may not be changed.
		/// </summary>
		bool IsReadOnly { get; set; }

		/// <summary>
		/// Gets or sets the number of columns between tab stops.
		/// </summary>
		int TabSize { get; set; }

		/// <summary>
		/// Gets the undo history of the document.
		/// </summary>
		IUndoHistory UndoHistory { get; }

		/// <summary>
		/// Occurs after the text changed.
		/// </summary>
		event EventHandler<TextSnapshotChangedEventArgs> TextChanged;

		/// <summary>
		/// Occurs before the text changes; a handler may cancel the change.
		/// </summary>
		event EventHandler<TextSnapshotChangingEventArgs> TextChanging;

		/// <summary>
		/// Adds a handler of <see cref="TextChanged"/> that runs before the handlers of lower priority.
		/// </summary>
		void AddTextChangedEventHandler(EventHandler<TextSnapshotChangedEventArgs> handler, EventHandlerPriority priority);

		/// <summary>
		/// Creates a text change on the current snapshot.
		/// </summary>
		ITextChange CreateTextChange(ITextChangeType type, ITextChangeOptions options);

		/// <summary>
		/// Deletes text as one change.
		/// </summary>
		bool DeleteText(ITextChangeType type, int offset, int length);

		/// <summary>
		/// Deletes text as one change.
		/// </summary>
		bool DeleteText(ITextChangeType type, int offset, int length, ITextChangeOptions options);

		/// <summary>
		/// Deletes text as one change.
		/// </summary>
		bool DeleteText(ITextChangeType type, TextRange textRange);

		/// <summary>
		/// Inserts text as one change.
		/// </summary>
		bool InsertText(ITextChangeType type, int offset, string text);

		/// <summary>
		/// Inserts text as one change.
		/// </summary>
		bool InsertText(ITextChangeType type, int offset, string text, ITextChangeOptions options);

		/// <summary>
		/// Returns whether the range may not be changed.
		/// </summary>
		bool IsTextRangeReadOnly(TextRange textRange);

		/// <summary>
		/// Removes a handler added by <see cref="AddTextChangedEventHandler"/>.
		/// </summary>
		void RemoveTextChangedEventHandler(EventHandler<TextSnapshotChangedEventArgs> handler, EventHandlerPriority priority);

		/// <summary>
		/// Replaces text as one change.
		/// </summary>
		bool ReplaceText(ITextChangeType type, TextRange textRange, string text);

		/// <summary>
		/// Replaces text as one change.
		/// </summary>
		bool ReplaceText(ITextChangeType type, TextRange textRange, string text, ITextChangeOptions options);

		/// <summary>
		/// Replaces all the text as one undoable change.
		/// </summary>
		bool SetText(string text);

		/// <summary>
		/// Replaces all the text as one undoable change.
		/// </summary>
		bool SetText(ITextChangeType type, string text);
	}
}
