using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation
{

	/// <summary>
	/// Represents a <see cref="ITextFormatter"/> for JSON source code.
	/// </summary>
	public class JsonTextFormatter : ITextFormatter
	{

		private const int WhitespaceTokenId = JavaScriptTokenId.Whitespace;
		private const int LineTerminatorTokenId = JavaScriptTokenId.LineTerminator;
		private const int OpenCurlyBraceTokenId = JavaScriptTokenId.OpenCurlyBrace;
		private const int CloseCurlyBraceTokenId = JavaScriptTokenId.CloseCurlyBrace;
		private const int OpenSquareBraceTokenId = JavaScriptTokenId.OpenSquareBrace;
		private const int CloseSquareBraceTokenId = JavaScriptTokenId.CloseSquareBrace;
		private const int CommaTokenId = JavaScriptTokenId.Comma;
		private const int ColonTokenId = JavaScriptTokenId.Colon;

		private bool _isOpeningBraceOnNewLine;

		/// <summary>
		/// Gets or sets a value indicating whether the opening brace of a node is on a new line.
		/// </summary>
		/// <value>
		/// <c>true</c> if the opening brace of a node is on a new line; <c>false</c> if the opening brace is on the same line.
		/// </value>
		public bool IsOpeningBraceOnNewLine
		{
			get { return _isOpeningBraceOnNewLine; }
			set { _isOpeningBraceOnNewLine = value; }
		}

		/// <summary>
		/// Changes the specified snapshot's text content based on it's formatting rules.
		/// </summary>
		/// <param name="snapshot">A <see cref="ITextSnapshot"/> representing the content to be formatted.</param>
		/// <param name="selectionPositionRanges">A <see cref="ITextPositionRangeCollection"/> representing the text selection applied to the <paramref name="snapshot"/>.</param>
		/// <param name="mode">A <see cref="TextFormatMode"/> indicating the range to format.  The default value is <see cref="TextFormatMode.Auto"/>.</param>
		#region Format

		public void Format(ITextSnapshot snapshot, ITextPositionRangeCollection selectionPositionRanges, TextFormatMode mode = TextFormatMode.Auto)
		{
			// Check parameters
			if (snapshot == null)
				throw new ArgumentNullException("snapshot");
			// An empty collection is rejected like null because the scope would otherwise be empty
			// and worker would stay null at the purge.
			if (selectionPositionRanges == null || selectionPositionRanges.Count == 0)
				throw new ArgumentNullException("selectionPositionRanges");

			// Start the change transaction
			var change = snapshot.Document.CreateTextChange(TextChangeTypes.AutoFormat, new TextChangeOptions() { OffsetDelta = TextChangeOffsetDelta.EntireChange, RetainSelection = true });

			// Figure out the scope
			var scope = mode == TextFormatMode.Document ? new TextSnapshotRange[] { snapshot.SnapshotRange } : selectionPositionRanges.Select(pr => new TextSnapshotRange(snapshot, snapshot.PositionRangeToTextRange(pr))).ToArray();
			// Each range gets a fresh context, so indent level, pending whitespace and the last
			// token id never carry from one range to the next.
			FormatContext worker = null;
			var whiteSpaceRetentionStartOffset = 0;
			foreach (var range in scope)
			{
				// Initialize the worker
				worker = new FormatContext(change, range);
				// A range that starts a line takes the line break before it as pending whitespace,
				// so its first token is indented as on a new line.
				if ((range.StartOffset > 0) && worker.GetReader().IsAtSnapshotLineStart)
				{
					worker.SetPendingOffset(range.StartOffset - 1);
					worker.SetNeedsNewLine(true);
				}

				var token = worker.GetReader().Token;
				while (token != null && worker.GetReader().Offset < range.EndOffset)
				{
					// Tokens before the end of the previous range were already handled; skipping
					// them keeps overlapping selections from being formatted twice.
					if (token.StartOffset >= whiteSpaceRetentionStartOffset)
						ApplyFormattingRulesToToken(worker, token);
					worker.GetReader().GoToNextToken();
					token = worker.GetReader().Token;
				}

				// Ranges are assumed to come in ascending order; a later range that starts earlier
				// would have its leading tokens skipped.
				whiteSpaceRetentionStartOffset = range.EndOffset;
			}

			// After the loop, worker is the context of the last range; PurgeWhitespace acts only
			// when that range is the whole snapshot, so selection formatting keeps trailing
			// whitespace.
			PurgeWhitespace(worker, worker.GetPendingOffset());

			// Commit the changes
			change.Apply();
		}

		#endregion

		#region ApplyFormattingRulesToToken

		/// <summary>
		/// Applies the formatting rules to the <paramref name="token"/>.
		/// </summary>
		/// <param name="worker">A <see cref="FormatContext"/>.</param>
		/// <param name="token">A <see cref="IToken"/>.</param>
		private void ApplyFormattingRulesToToken(FormatContext worker, IToken token)
		{
			// Determine where to begin
			switch (token.Id)
			{
				// Whitespace and line terminators return early so the last token id still names
				// the previous real token, which the empty-node and colon checks rely on.
				case WhitespaceTokenId:
				case LineTerminatorTokenId:
					ApplyWhitespaceToken(worker, token);
					return;
				case OpenCurlyBraceTokenId:
				case OpenSquareBraceTokenId:
					ApplyOpenDelimToken(worker, token);
					break;
				case CloseCurlyBraceTokenId:
				case CloseSquareBraceTokenId:
					ApplyCloseDelimToken(worker, token);
					break;
				default:
					ApplyOtherToken(worker, token);
					break;
			}

			worker.SetLastTokenId(token.Id);
		}

		#endregion

		#region ApplyCloseDelimToken

		/// <summary>
		/// Applies the formatting rules for a close delimiter token.
		/// </summary>
		/// <param name="worker">A <see cref="FormatContext"/>.</param>
		/// <param name="token">A <see cref="IToken"/>.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private static void ApplyCloseDelimToken(FormatContext worker, IToken token)
		{
			// Retract indent
			worker.SetIndentLevel(Math.Max(0, worker.GetIndentLevel() - 1));

			// Determine whether the node is empty
			var isEmptyNode = false;
			// A node counts as empty only when its close delimiter directly follows the matching
			// open one, with whitespace alone between; "{}" stays "{}" and "{ }" becomes "{}".
			if (token.Id == CloseCurlyBraceTokenId)
				isEmptyNode = (worker.GetLastTokenId() == OpenCurlyBraceTokenId);
			else if (token.Id == CloseSquareBraceTokenId)
				isEmptyNode = (worker.GetLastTokenId() == OpenSquareBraceTokenId);

			if (isEmptyNode)
			{
				// Empty node
				var whitespaceStartOffset = worker.GetPendingOffset();
				if (whitespaceStartOffset.HasValue)
					worker.GetChange().DeleteText(new TextRange(whitespaceStartOffset.Value, token.StartOffset));
			}
			else
			{
				// Non-empty node
				var indentText = "\r\n" + StringHelper.GetIndentText(worker.GetChange().Snapshot.Document.AutoConvertTabsToSpaces, worker.GetIndentSize(), worker.GetIndentLevel() * worker.GetIndentSize());
				DeleteWhitespaceAndInsertOrMerge(worker, token.StartOffset, indentText, true);
			}

			// Pending whitespace has been consumed, and whatever follows the close delimiter goes
			// on a new line unless it is a comma.
			worker.SetPendingOffset(null);
			worker.SetNeedsNewLine(true);
		}

		#endregion

		#region ApplyOtherToken

		/// <summary>
		/// Applies the formatting rules for a token that is not a delimiter or whitespace.
		/// </summary>
		/// <param name="worker">A <see cref="FormatContext"/>.</param>
		/// <param name="token">A <see cref="IToken"/>.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private static void ApplyOtherToken(FormatContext worker, IToken token)
		{
			// A comma directly after a close delimiter stays on the same line
			if (token.Id == CommaTokenId)
			{
				var lastTokenId = worker.GetLastTokenId();
				// Clearing the flag here keeps "}," together, and the comma then falls to the last
				// branch, which sets the flag again so the next member starts a new line.
				if (lastTokenId == CloseCurlyBraceTokenId || lastTokenId == CloseSquareBraceTokenId)
					worker.SetNeedsNewLine(false);
			}

			if (worker.GetNeedsNewLine())
			{
				var indentText = "\r\n" + StringHelper.GetIndentText(worker.GetChange().Snapshot.Document.AutoConvertTabsToSpaces, worker.GetIndentSize(), worker.GetIndentLevel() * worker.GetIndentSize());
				DeleteWhitespaceAndInsertOrMerge(worker, token.StartOffset, indentText, true);
				worker.SetNeedsNewLine(false);
			}
			else if (worker.GetLastTokenId() == ColonTokenId)
			{
				// A value after a colon gets exactly one space, so "a":1 and "a" :   1 both end as
				// "a": 1.
				DeleteWhitespaceAndInsertOrMerge(worker, token.StartOffset, " ", true);
			}
			else
			{
				// Any other comma asks for a new line before the next token; the whitespace before
				// the comma itself is removed.
				if (token.Id == CommaTokenId)
					worker.SetNeedsNewLine(true);

				var whitespaceStartOffset = worker.GetPendingOffset();
				if (whitespaceStartOffset.HasValue)
					worker.GetChange().DeleteText(new TextRange(whitespaceStartOffset.Value, token.StartOffset));
			}

			worker.SetPendingOffset(null);
		}

		#endregion

		#region ApplyOpenDelimToken

		/// <summary>
		/// Applies the formatting rules for an open delimiter token.
		/// </summary>
		/// <param name="worker">A <see cref="FormatContext"/>.</param>
		/// <param name="token">A <see cref="IToken"/>.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private void ApplyOpenDelimToken(FormatContext worker, IToken token)
		{
			string indentText;
			// With the flag off, an open delimiter after a colon gets one space before it; it goes
			// on its own line when the flag is set or a line break was already pending, such as
			// after a comma.
			if (!_isOpeningBraceOnNewLine && !worker.GetNeedsNewLine())
				indentText = " ";
			else
				indentText = "\r\n" + StringHelper.GetIndentText(worker.GetChange().Snapshot.Document.AutoConvertTabsToSpaces, worker.GetIndentSize(), worker.GetIndentLevel() * worker.GetIndentSize());

			// False keeps a document-leading brace at offset zero instead of emitting a leading
			// blank line or space.
			DeleteWhitespaceAndInsertOrMerge(worker, token.StartOffset, indentText, false);
			worker.SetNeedsNewLine(false);

			// Indent stops growing at 1000 so deeply nested input cannot make the indent text grow
			// without limit.
			if (worker.GetIndentLevel() < 1000)
				worker.SetIndentLevel(worker.GetIndentLevel() + 1);
			worker.SetPendingOffset(null);
			worker.SetNeedsNewLine(true);
		}

		#endregion

		#region ApplyWhitespaceToken

		/// <summary>
		/// Applies the formatting rules for a whitespace or line terminator token.
		/// </summary>
		/// <param name="worker">A <see cref="FormatContext"/>.</param>
		/// <param name="token">A <see cref="IToken"/>.</param>
		private static void ApplyWhitespaceToken(FormatContext worker, IToken token)
		{
			// Only the first whitespace token of a run is recorded, so one delete or replace later
			// covers the whole run of spaces and line breaks.
			if (!worker.GetPendingOffset().HasValue)
				worker.SetPendingOffset(token.StartOffset);
		}

		#endregion

		#region PurgeWhitespace

		/// <summary>
		/// Deletes the whitespace for the <paramref name="worker"/> from the specified <paramref name="stopOffset"/> to the
		/// reader's offset, when the entire snapshot is formatted.
		/// </summary>
		/// <param name="worker">A <see cref="FormatContextBase"/>.</param>
		/// <param name="stopOffset">The offset to delete the whitespace from.</param>
		private static void PurgeWhitespace(FormatContextBase worker, int? stopOffset)
		{
			var snapshot = worker.GetRange().Snapshot;
			// Runs only for a non-empty range equal to the whole snapshot, deleting trailing
			// whitespace from the pending offset to where the reader stopped.
			if ((worker.GetRange().Length > 0) && (snapshot.SnapshotRange == worker.GetRange()) && stopOffset.HasValue)
				worker.GetChange().DeleteText(new TextRange(stopOffset.Value, worker.GetReader().Offset));
		}

		#endregion

		#region ReplaceTextIfChanged

		/// <summary>
		/// Makes a text change in <paramref name="textChange"/> at the specified <paramref name="textRange"/> to <paramref name="newText"/>
		/// if <paramref name="newText"/> is different from the existing substring of the text in <paramref name="textChange"/> at
		/// the <paramref name="textRange"/>.
		/// </summary>
		/// <param name="textChange">A <see cref="ITextChange"/>.</param>
		/// <param name="textRange">A <see cref="TextRange"/> of the current text.</param>
		/// <param name="newText">The new text to be placed in <paramref name="textRange"/>.</param>
		internal static void ReplaceTextIfChanged(ITextChange textChange, TextRange textRange, string newText)
		{
			// Nothing to remove and nothing to insert, so no empty edit is added to the change.
			if (textRange.Length == 0 && string.IsNullOrEmpty(newText))
				return;

			// Equal text is left untouched, which keeps already formatted input from producing
			// edits.
			if (textChange.Snapshot.GetSubstring(textRange) != newText)
				textChange.ReplaceText(textRange, newText);
		}

		#endregion

		#region DeleteWhitespaceAndInsertOrMerge

		/// <summary>
		/// Replaces the pending whitespace before the specified <paramref name="offset"/> with <paramref name="text"/>,
		/// or inserts <paramref name="text"/> when there is no pending whitespace.
		/// </summary>
		/// <param name="worker">A <see cref="FormatContext"/>.</param>
		/// <param name="offset">The offset of the token that follows the whitespace.</param>
		/// <param name="text">The text to place before the token.</param>
		/// <param name="allowAtDocumentStart">Whether the text may also be placed at the start of the document.</param>
		private static void DeleteWhitespaceAndInsertOrMerge(FormatContext worker, int offset, string text, bool allowAtDocumentStart = true)
		{
			var whitespaceStartOffset = worker.GetPendingOffset();
			if (whitespaceStartOffset.HasValue)
			{
				// Replace any previous whitespace
				if (allowAtDocumentStart || whitespaceStartOffset.Value != 0)
					ReplaceTextIfChanged(worker.GetChange(), new TextRange(whitespaceStartOffset.Value, offset), text);
				else
					worker.GetChange().DeleteText(0, offset);
			}
			else if (allowAtDocumentStart || offset > 0)
				worker.GetChange().InsertText(offset, text);
		}
		#endregion

		#region FormatContextBase

		/// <summary>
		/// Holds the state shared by a formatting pass over a range.
		/// </summary>
		internal abstract class FormatContextBase
		{
			private ITextChange _change;
			private int _indentLevel;
			private ITextSnapshotReader _reader;
			private TextSnapshotRange _range;
			private int _indentSize;

			/// <summary>
			/// Initializes a new instance of the <see cref="FormatContextBase"/> class.
			/// </summary>
			/// <param name="change">The <see cref="ITextChange"/> that receives the edits.</param>
			/// <param name="range">The <see cref="TextSnapshotRange"/> to format.</param>
			protected FormatContextBase(ITextChange change, TextSnapshotRange range)
			{
				if (change == null)
					throw new ArgumentNullException("change");

				SetChange(change);
				SetRange(range);

				var snapshot = range.Snapshot ?? change.Snapshot;
				SetReader(snapshot.GetReader(range.StartOffset));
				GetReader().Options.PrimaryScanDirection = TextScanDirection.Forward;
				// The token buffer is capped at 100000 characters, and smaller ranges load only
				// their own length.
				GetReader().Options.InitialTokenLoadBufferLength = Math.Min(100000, range.Length);
				GetReader().Options.DefaultTokenLoadBufferLength = GetReader().Options.InitialTokenLoadBufferLength;

				var document = snapshot.Document as ICodeDocument;
				if (document == null)
				{
					// Without a code document, the indent size falls back to 4 and the indent
					// level stays 0.
					SetIndentSize(4);
					return;
				}

				SetIndentSize(document.TabSize);
				SetIndentLevel(0);
				// A range at the document start begins at level zero; otherwise the level comes
				// from the first line's indent amount. For example, 8 columns with tab size 4
				// gives level 2.
				if (range.StartOffset <= 0)
					return;

				// Start at the indent of the range's first line
				var indentProvider = document.Language.GetIndentProvider();
				if (indentProvider != null)
					SetIndentLevel(indentProvider.GetIndentAmount(new TextSnapshotOffset(range.Snapshot, range.StartOffset), 0) / Math.Max(1, GetIndentSize()));
			}

			public ITextChange GetChange()
			{
				return _change;
			}

			private void SetChange(ITextChange change)
			{
				_change = change;
			}

			public int GetIndentLevel()
			{
				return _indentLevel;
			}

			public void SetIndentLevel(int indentLevel)
			{
				_indentLevel = indentLevel;
			}

			public ITextSnapshotReader GetReader()
			{
				return _reader;
			}

			private void SetReader(ITextSnapshotReader reader)
			{
				_reader = reader;
			}

			public TextSnapshotRange GetRange()
			{
				return _range;
			}

			private void SetRange(TextSnapshotRange range)
			{
				_range = range;
			}

			public int GetIndentSize()
			{
				return _indentSize;
			}

			private void SetIndentSize(int indentSize)
			{
				_indentSize = indentSize;
			}
		}

		#endregion

		#region FormatContext

		/// <summary>
		/// Holds the JSON-specific state of a formatting pass over a range.
		/// </summary>
		internal class FormatContext : FormatContextBase
		{
			private int? _pendingOffset;
			private int _lastTokenId;
			private bool _needsNewLine;

			/// <summary>
			/// Initializes a new instance of the <see cref="FormatContext"/> class.
			/// </summary>
			/// <param name="change">The <see cref="ITextChange"/> that receives the edits.</param>
			/// <param name="range">The <see cref="TextSnapshotRange"/> to format.</param>
			public FormatContext(ITextChange change, TextSnapshotRange range)
				: base(change, range)
			{
			}

			public int? GetPendingOffset()
			{
				return _pendingOffset;
			}

			public void SetPendingOffset(int? pendingOffset)
			{
				_pendingOffset = pendingOffset;
			}

			public int GetLastTokenId()
			{
				return _lastTokenId;
			}

			public void SetLastTokenId(int lastTokenId)
			{
				_lastTokenId = lastTokenId;
			}

			public bool GetNeedsNewLine()
			{
				return _needsNewLine;
			}

			public void SetNeedsNewLine(bool needsNewLine)
			{
				_needsNewLine = needsNewLine;
			}
		}

		#endregion
	}

}
