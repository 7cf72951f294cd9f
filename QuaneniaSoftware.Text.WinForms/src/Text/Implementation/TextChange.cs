using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text.Undo;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text.Implementation
{
	/// <summary>
	/// Represents a set of operations that are applied to a document together, as one undoable change.
	/// </summary>
	/// <remarks>
	/// Offsets given to <see cref="ReplaceText(int, int, string)"/> and the like are in the text as the earlier operations
	/// left it when the options' <see cref="ITextChangeOptions.OffsetDelta"/> is <see cref="TextChangeOffsetDelta.None"/>;
	/// otherwise they are in <see cref="Snapshot"/>, and each is moved by the length that the earlier operations at or
	/// before it added or removed, so the operations hold offsets in the text as the earlier operations leave it.
	/// </remarks>
	public class TextChange : IUndoableTextChange
	{
		private readonly ITextSnapshot snapshot;
		private readonly ITextChangeType type;
		private readonly ITextChangeOptions options;
		private readonly List<ITextChangeOperation> operations = new List<ITextChangeOperation>();
		private readonly List<ITextChangeRangedOperation> snapshotOperations = new List<ITextChangeRangedOperation>();

		/// <summary>
		/// Initializes a new instance of the <see cref="TextChange"/> class.
		/// </summary>
		/// <param name="snapshot">The snapshot the change is based on.</param>
		/// <param name="type">The type of the change.</param>
		/// <param name="options">The options of the change, or <c>null</c>.</param>
		public TextChange(ITextSnapshot snapshot, ITextChangeType type, ITextChangeOptions options)
		{
			if (snapshot == null)
				throw new ArgumentNullException(nameof(snapshot));
			this.snapshot = snapshot;
			this.type = type ?? TextChangeTypes.Custom;
			this.options = options;
		}

		/// <inheritdoc/>
		public bool IsRedo { get; internal set; }

		/// <inheritdoc/>
		public bool IsUndo { get; internal set; }

		/// <inheritdoc/>
		public int LastTextReplacementOperationIndex
		{
			get
			{
				for (int index = operations.Count - 1; index >= 0; index--)
				{
					if (operations[index].IsTextReplacement)
						return index;
				}
				return -1;
			}
		}

		/// <inheritdoc/>
		public IList<ITextChangeOperation> Operations
		{
			get
			{
				return operations;
			}
		}

		/// <inheritdoc/>
		public ITextChangeOptions Options
		{
			get
			{
				return options;
			}
		}

		/// <inheritdoc/>
		public ITextPositionRangeCollection PostSelectionPositionRanges { get; set; }

		/// <inheritdoc/>
		public ITextPositionRangeCollection PreSelectionPositionRanges { get; set; }

		/// <inheritdoc/>
		public ITextSnapshot Snapshot
		{
			get
			{
				return snapshot;
			}
		}

		/// <inheritdoc/>
		public object Source
		{
			get
			{
				return options != null ? options.Source : null;
			}
		}

		/// <inheritdoc/>
		public ITextChangeType Type
		{
			get
			{
				return type;
			}
		}

		/// <summary>
		/// Gets or sets the version the change last produced, when it was applied, undone or redone.
		/// </summary>
		internal ITextVersion ResultVersion { get; set; }

		/// <inheritdoc/>
		public bool Apply()
		{
			TextDocument document = snapshot.Document as TextDocument;
			if (document == null)
				throw new InvalidOperationException();
			return document.ApplyTextChange(this);
		}

		/// <inheritdoc/>
		public bool Apply(IList<TextRange> selectionTextRanges, int primaryIndex, TextRangeTrackingModes trackingModes)
		{
			return ApplyWithSelection(selectionTextRanges, primaryIndex, false, trackingModes);
		}

		/// <inheritdoc/>
		public bool Apply(ITextPositionRangeCollection selectionPositionRanges, TextRangeTrackingModes trackingModes)
		{
			List<TextRange> textRanges = new List<TextRange>();
			foreach (TextPositionRange positionRange in selectionPositionRanges)
				textRanges.Add(snapshot.PositionRangeToTextRange(positionRange));
			return ApplyWithSelection(textRanges, selectionPositionRanges.PrimaryIndex, selectionPositionRanges.IsBlock, trackingModes);
		}

		private bool ApplyWithSelection(IList<TextRange> textRanges, int primaryIndex, bool isBlock, TextRangeTrackingModes trackingModes)
		{
			selectionTracking = new Tuple<IList<TextRange>, int, bool, TextRangeTrackingModes>(textRanges, primaryIndex, isBlock, trackingModes);
			try
			{
				return Apply();
			}
			finally
			{
				selectionTracking = null;
			}
		}

		private Tuple<IList<TextRange>, int, bool, TextRangeTrackingModes> selectionTracking;

		/// <summary>
		/// Sets <see cref="PostSelectionPositionRanges"/> from the ranges that an Apply overload follows through the change,
		/// once the change has made its snapshot.
		/// </summary>
		/// <param name="resultSnapshot">The snapshot the change made.</param>
		internal void TrackSelection(ITextSnapshot resultSnapshot)
		{
			if (selectionTracking == null)
				return;
			List<TextPositionRange> positionRanges = new List<TextPositionRange>();
			foreach (TextRange textRange in selectionTracking.Item1)
			{
				TextRange range = textRange.Translate(snapshot.Version, resultSnapshot.Version, selectionTracking.Item4);
				if (!textRange.IsNormalized)
					range = new TextRange(range.EndOffset, range.StartOffset);
				positionRanges.Add(resultSnapshot.TextRangeToPositionRange(range));
			}
			if (positionRanges.Count > 0)
				PostSelectionPositionRanges = selectionTracking.Item3 && (positionRanges.Count == 1)
					? TextPositionRange.CreateCollection(positionRanges[0], true)
					: TextPositionRange.CreateCollection(positionRanges, selectionTracking.Item2);
		}

		/// <inheritdoc/>
		public bool DeleteText(int offset, int length)
		{
			return ReplaceText(offset, length, null);
		}

		/// <inheritdoc/>
		public bool DeleteText(TextRange textRange)
		{
			return ReplaceText(textRange, null);
		}

		/// <inheritdoc/>
		public bool InsertText(int offset, string text)
		{
			return ReplaceText(offset, 0, text);
		}

		/// <inheritdoc/>
		public bool ReplaceText(int offset, int length, string text)
		{
			if (length == 0 && string.IsNullOrEmpty(text))
				return false;
			text = StringHelper.ToLineFeeds(text);
			if ((options != null) && (options.OffsetDelta == TextChangeOffsetDelta.None))
			{
				// The offsets are in the text as the earlier operations left it
				int currentLength = snapshot.Length;
				foreach (ITextChangeOperation earlier in operations)
					currentLength += earlier.LengthDelta;
				if (offset < 0 || length < 0 || offset + length > currentLength)
					throw new ArgumentOutOfRangeException(nameof(offset));
				operations.Add(new TextChangeOperation(offset, length, text));
				return true;
			}
			if (offset < 0 || length < 0 || offset + length > snapshot.Length)
				throw new ArgumentOutOfRangeException(nameof(offset));
			// Each earlier operation that starts at or before this offset moved the text here by its length delta.
			int delta = 0;
			foreach (ITextChangeRangedOperation earlier in snapshotOperations)
			{
				if (earlier.StartOffset <= offset)
					delta += earlier.LengthDelta;
			}
			snapshotOperations.Add(new TextChangeRangedOperation(offset, length, text.Length));
			operations.Add(new TextChangeOperation(offset + delta, length, text));
			return true;
		}

		/// <inheritdoc/>
		public bool ReplaceText(TextRange textRange, string text)
		{
			TextRange range = textRange.NormalizedTextRange;
			return ReplaceText(range.StartOffset, range.Length, text);
		}

		/// <inheritdoc/>
		public bool ReplaceText(TextSnapshotRange snapshotRange, string text)
		{
			return ReplaceText(snapshotRange.TranslateTo(snapshot, TextRangeTrackingModes.Default).TextRange, text);
		}

		/// <summary>
		/// Adds an operation whose offset is already in the text as the earlier operations leave it.
		/// </summary>
		internal void AddOperation(int offset, int length, string text)
		{
			operations.Add(new TextChangeOperation(offset, length, text));
		}

		/// <inheritdoc/>
		public override string ToString()
		{
			return type.Description;
		}
	}
}
