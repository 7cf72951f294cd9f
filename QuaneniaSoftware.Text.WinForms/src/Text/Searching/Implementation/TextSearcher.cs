using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Products.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.RegularExpressions;
using QuaneniaSoftware.Text.Utility;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace QuaneniaSoftware.Text.Searching.Implementation {
	/// <summary>
	/// Provides helper methods to searching text in items that implement ITextDocument.
	/// </summary>
	public abstract class TextSearcher {

		/// <summary>
		/// Applies replacement for the replace operation.
		/// </summary>
		/// <param name="replaceTextChange">The text change that will be applied.</param>
		/// <param name="options">The search options to use for replacing.</param>
		/// <param name="searchResultSet">A search result set containing the results to replace.</param>
		private static void ApplyReplacement(ITextChange replaceTextChange, ISearchOptions options, ISearchResultSet searchResultSet) {
			// An empty result set leaves the text change unapplied, so no empty undoable change is
			// created.
			if (searchResultSet.Results.Count <= 0)
				return;

			// Replace text in search result
			using (var enumerator = searchResultSet.Results.GetEnumerator()) {
				while (enumerator.MoveNext()) {
					var searchResult = enumerator.Current;
					// The replace pattern is parsed anew for every result, so the cost grows with
					// the number of matches.
					string replaceText = GetReplaceCapture(options, searchResult.Captures);
					replaceTextChange.ReplaceText(searchResult.TextRange, replaceText);
				}
			}

			// Apply change
			if (replaceTextChange.Apply()) {
				// Adjust text ranges
				var snapshot = replaceTextChange.Snapshot.Document.CurrentSnapshot;
				// Offsets in FindSnapshotRange refer to the snapshot before the change, so a
				// running delta is needed to map them into the current snapshot.
				int offsetDelta = 0;

				// Runs only when the change was applied; otherwise ReplaceSnapshotRange is left
				// unset on every result.
				using (var enumerator = searchResultSet.Results.GetEnumerator()) {
					while (enumerator.MoveNext()) {
						var searchResult = (MatchResult)enumerator.Current;

						// The replacement text is built again from the same options and captures,
						// so its length matches what was written in the first pass.
						int newTextRangeLength = GetReplaceCapture(options, searchResult.Captures).Length;

						// The replacement range starts at the original find offset shifted by the
						// net length change of all earlier replacements; this relies on results
						// being in ascending offset order. Example: matches at 10 (length 3) and
						// 20 (length 3) replaced by 5-character text give ranges at 10 and 22.
						searchResult.ReplaceSnapshotRange = TextSnapshotRange.FromSpan(snapshot, searchResult.FindSnapshotRange.StartOffset + offsetDelta, newTextRangeLength);

						// Accumulates the growth or shrinkage of each replacement so later ranges
						// line up with the new snapshot, which already contains every replacement.
						offsetDelta += (newTextRangeLength - searchResult.FindSnapshotRange.Length);
					}
				}
			}
		}

		/// <summary>
		/// Converts the specified snapshot capture data and returns a list of search capture objects.
		/// </summary>
		/// <param name="reader">An <see cref="ITextBufferReader"/> that specifies the underlying text buffer to read.</param>
		/// <param name="captureData">The capture data to convert.</param>
		/// <returns>A list of <see cref="ISearchCapture"/> objects.</returns>
		private static List<ISearchCapture> CreateCaptures(ITextBufferReader reader, int[] captureData) {
			var captures = new List<ISearchCapture>();
			for (int i = 0; i < captureData.Length; i+=2) {
				// A start of -1 marks a group that did not take part in the match, so it produces
				// no capture and later group names are not renumbered.
				if (captureData[i] != -1) {
					// Capture data holds start and end offsets in pairs; a capture made by a reverse
					// read (in a lookbehind) has its end before its start, so the lower offset starts it.
					int captureLength = Math.Abs(captureData[i + 1] - captureData[i]);
					int captureStart = Math.Min(captureData[i], captureData[i + 1]);
					// Group names are the pair index as invariant-culture text, so "$1"-style
					// substitution finds them by number; pair 0 is the whole match.
					string captureName = (i == 0) ? "0" : (i / 2).ToString(CultureInfo.InvariantCulture);
					captures.Add(new CaptureItem(captureName, TextRange.FromSpan(captureStart, captureLength), reader.GetSubstring(captureStart, captureLength)));
				}
			}
			return captures;
		}

		/// <summary>
		/// Creates a <see cref="Regex"/> that matches the literal find text of the specified search options.
		/// </summary>
		/// <param name="options">The search options to use.</param>
		/// <returns>A <see cref="Regex"/>.</returns>
		private static Regex CreateFindRegex(ISearchOptions options) {
			var patternProvider = options.PatternProvider ?? SearchPatternProviders.Normal;
			string findText = options.FindText;

			// The normal provider matches the find text literally, so every metacharacter is
			// escaped.
			string findPattern = Regex.Escape(findText);

			// Wrap with markers to match on whole word
			if (options.MatchWholeWord && (findText != null) && (findText.Length > 0)) {
				// Word boundaries are added only on sides where the find text begins or ends with
				// a word character, because a boundary next to a non-word character would block
				// matches such as ".x" after a letter. Any non-normal provider always gets both
				// boundaries.
				findPattern = ((patternProvider != SearchPatternProviders.Normal) || CharClass.Word.Contains(findText[0]) ? @"(?<=\b)" : string.Empty) + findPattern +
					((patternProvider != SearchPatternProviders.Normal) || CharClass.Word.Contains(findText[findText.Length - 1]) ? @"(?=\b)" : string.Empty);
			}

			// IgnorePatternWhitespace has no effect on the escaped text here because Regex.Escape
			// also escapes spaces and '#'.
			var regexOptions = RegexOptions.IgnorePatternWhitespace | ((options.MatchCase || patternProvider.RequiresCaseSensitivity) ? RegexOptions.None : RegexOptions.IgnoreCase);
			return new Regex(findPattern, regexOptions);
		}

		/// <summary>
		/// Creates the find pattern for the specified search options.
		/// </summary>
		/// <param name="options">The search options to use.</param>
		/// <returns>A pattern that can be reused for matching.</returns>
		private static RegexInterpreter CreateFindPatternRegex(ISearchOptions options) {
			var patternProvider = options.PatternProvider ?? SearchPatternProviders.Normal;
			string findText = options.FindText;

			// Unlike the literal path, the provider turns the find text into a pattern, so
			// wildcard or regular-expression syntax is honoured.
			string findPattern = patternProvider.GetFindPattern(findText);

			// Wrap with markers to match on whole word
			if (options.MatchWholeWord && (findText != null) && (findText.Length > 0)) {
				findPattern = ((patternProvider != SearchPatternProviders.Normal) || CharClass.Word.Contains(findText[0]) ? @"(?<=\b)" : string.Empty) + findPattern +
					((patternProvider != SearchPatternProviders.Normal) || CharClass.Word.Contains(findText[findText.Length - 1]) ? @"(?=\b)" : string.Empty);
			}

			// Wrap with parentheses to support capturing
			findPattern = String.Format(CultureInfo.InvariantCulture, @"({0})", findPattern);

			// Create a regex that can be reused
			var parser = new RegexParser();
			// Case sensitivity is forced when the provider requires it, whatever MatchCase says.
			var regex = parser.ParsePattern(findPattern, true, false, (options.MatchCase || patternProvider.RequiresCaseSensitivity) ? CaseSensitivity.Sensitive : CaseSensitivity.Insensitive);
			var compiler = new PatternCompiler();
			return compiler.Compile(regex, false);
		}

		/// <summary>
		/// Tries to retrieve the replace pattern from the specified search options.
		/// </summary>
		/// <param name="options">The search options to use for the test.</param>
		/// <returns>A replace pattern, or <c>null</c> if there is no replace pattern.</returns>
		private static PatternNode CreateReplacePattern(ISearchOptions options) {
			var patternProvider = options.PatternProvider ?? SearchPatternProviders.Normal;

			// An empty or null replace pattern yields null, which GetReplaceCapture turns into an
			// empty string, so matches are deleted.
			string replacePattern = patternProvider.GetReplacePattern(options.ReplaceText);
			if ((replacePattern == null) || (replacePattern.Length == 0))
				return null;

			var parser = new RegexParser();
			// The replace text is always parsed case-sensitively because case only affects
			// matching, not substitution.
			return parser.ParsePattern(replacePattern, true, true, CaseSensitivity.Sensitive);
		}

		/// <summary>
		/// Finds all occurrences of the specified text in the specified text range.
		/// </summary>
		/// <param name="searchOperationType">The type of search operation.</param>
		/// <param name="snapshot">The snapshot in which the search will operate.</param>
		/// <param name="options">The search options to use for searching.</param>
		/// <param name="searchTextRange">The text range in which the search will occur.</param>
		/// <returns>An <see cref="ISearchResultSet"/> of results.</returns>
		private static ISearchResultSet DoFind(SearchOperationType searchOperationType, ITextSnapshot snapshot, ISearchOptions options, TextRange searchTextRange) {
			// Precondition assertions
			if (snapshot == null)
				throw new ArgumentNullException(nameof(snapshot));
			if (options == null)
				throw new ArgumentNullException(nameof(options));
			ValidateOptions(options);

			// Text is read with plain newlines so that regex offsets line up with snapshot
			// offsets; this assumes the snapshot offsets count one character per line end.
			var find = snapshot.GetText(LineTerminator.Newline);

			searchTextRange.Normalize();

			// Offsets are clamped to the text length so an oversized range cannot make Substring
			// throw.
			int startOffset = Math.Max(0, Math.Min(find.Length, searchTextRange.StartOffset));
			int endOffset = Math.Max(0, Math.Min(find.Length, searchTextRange.EndOffset));

			// The substring is taken only when the range does not already cover the whole text;
			// match offsets are then shifted back by startOffset.
			if ((searchTextRange.StartOffset > 0) || (searchTextRange.EndOffset < find.Length))
				find = find.Substring(startOffset, endOffset - startOffset);

			var findRegex = CreateFindRegex(options);

			// A maximum of zero or less means no limit.
			int resultCount = (options.MaximumResultCount > 0) ? options.MaximumResultCount : int.MaxValue;

			var results = new SearchResultCollection();

			var matches = findRegex.Matches(find);
			if (matches != null) {
				foreach (Match match in matches) {
					if (match != null) {
						var snapshotRange = new TextSnapshotRange(snapshot, startOffset + match.Index, startOffset + match.Index + match.Length);
						results.Add(new MatchResult(snapshotRange, new CaptureList(new[] { new CaptureItem("0", (TextRange)snapshotRange, match.Value) })));

						// The count is decremented after adding, so exactly MaximumResultCount
						// results are kept.
						if (--resultCount <= 0)
							break;
					}
				}
			}

			return new SearchResultSet(searchOperationType, options.Clone() as ISearchOptions, results, false);
		}

		/// <summary>
		/// Finds the first occurrence of the specified text using the specified search options, in the specified snapshot, starting at the
		/// specified offset.
		/// </summary>
		/// <param name="searchOperationType">The type of search operation.</param>
		/// <param name="snapshot">The snapshot in which the search will operate.</param>
		/// <param name="options">The search options to use for searching.</param>
		/// <param name="searchStartOffset">The offset at which to start the search.</param>
		/// <param name="canWrap">A value indicating whether the search continues at the start when reaching the beginning or end of the search text range.</param>
		/// <param name="searchTextRange">The text range in which the search will occur.</param>
		/// <param name="cancellationToken">A cancellation token that can be used to cancel the work.</param>
		/// <returns>An <see cref="ISearchResultSet"/> of results.</returns>
		private static ISearchResultSet DoFind(SearchOperationType searchOperationType, ITextSnapshot snapshot, ISearchOptions options, int searchStartOffset, bool canWrap, TextRange searchTextRange, CancellationToken cancellationToken) {
			// Precondition assertions
			if (snapshot == null)
				throw new ArgumentNullException(nameof(snapshot));
			if (options == null)
				throw new ArgumentNullException(nameof(options));
			// The start offset is checked before the range is normalized, so a reversed range is
			// tested as given.
			if (!searchTextRange.IntersectsWith(searchStartOffset))
				throw new ArgumentOutOfRangeException(nameof(searchStartOffset), SR.GetString(SRName.ExStartOffsetNotInSearchRange));
			ValidateOptions(options);

			searchTextRange.Normalize();
			var reader = snapshot.GetReader(searchTextRange.StartOffset).BufferReader;

			var findPatternRegex = CreateFindPatternRegex(options);
			var results = new SearchResultCollection();
			ISearchResult findNextResult;
			if (options.SearchUp) {
				// Backwards
				findNextResult = FindPrevious(snapshot, reader, searchStartOffset, searchTextRange.StartOffset, searchTextRange.EndOffset, findPatternRegex, cancellationToken);
				if (findNextResult != null) {
					results.Add(findNextResult);
					return new SearchResultSet(searchOperationType, options.Clone() as ISearchOptions, results, false);
				}

				// Search from the end of the range
				if (canWrap) {
					// The wrapped backward search starts at the range end and stops at
					// searchStartOffset, covering only the part not yet searched.
					findNextResult = FindPrevious(snapshot, reader, searchTextRange.EndOffset, searchStartOffset, searchTextRange.EndOffset, findPatternRegex, cancellationToken);
					// A wrapped match must begin at or after the original start, so text before it
					// is not reported twice.
					if ((findNextResult != null) && (findNextResult.TextRange.StartOffset >= searchStartOffset))
						results.Add(findNextResult);
				}
			}
			else {
				// Forwards
				findNextResult = FindNext(snapshot, reader, searchStartOffset, searchTextRange.EndOffset, searchTextRange.EndOffset, findPatternRegex, cancellationToken);
				if (findNextResult != null) {
					results.Add(findNextResult);
					return new SearchResultSet(searchOperationType, options.Clone() as ISearchOptions, results, false);
				}

				// Search from the start of the range
				if (canWrap) {
					// The wrapped pass searches from the range start up to searchStartOffset as
					// the latest allowed match start.
					findNextResult = FindNext(snapshot, reader, searchTextRange.StartOffset, searchStartOffset, searchTextRange.EndOffset, findPatternRegex, cancellationToken);
					// A wrapped forward match must begin at or before the original start; later
					// matches were already ruled out by the first pass.
					if ((findNextResult != null) && (findNextResult.TextRange.StartOffset <= searchStartOffset))
						results.Add(findNextResult);
				}
			}

			// The last argument is true only here, where no match was found before wrapping,
			// including when the wrapped search found one.
			return new SearchResultSet(searchOperationType, options.Clone() as ISearchOptions, results, true);
		}

		/// <summary>
		/// Returns a string that matches the replace pattern of the specified search options using the specified collection of captures.
		/// </summary>
		/// <param name="options">The search options to use.</param>
		/// <param name="captures">The captures to be used for substitution in the replace.</param>
		/// <returns>A string.</returns>
		private static string GetReplaceCapture(ISearchOptions options, ISearchCaptureCollection captures) {
			var replacePatternNode = CreateReplacePattern(options);
			var replaceTextBuilder = new StringBuilder();

			// Make the replacement
			GetReplaceCapture(replaceTextBuilder, replacePatternNode, captures);
			return replaceTextBuilder.ToString();
		}

		/// <summary>
		/// Returns a string that matches the replace pattern of the specified parse node using the specified collection of captures.
		/// </summary>
		/// <param name="builder">A <see cref="StringBuilder"/> to which the output is appended.</param>
		/// <param name="replacePatternNode">The replace pattern node with which to start evaluation.</param>
		/// <param name="captures">The captures to be used for substitution in the replace.</param>
		private static void GetReplaceCapture(StringBuilder builder, PatternNode replacePatternNode, ISearchCaptureCollection captures) {
			if (replacePatternNode == null)
				return;

			// Node types other than these three contribute no text.
			switch (replacePatternNode.Type) {
				case RegexNodeType.Concatenate:
					foreach (var child in replacePatternNode.Children)
						GetReplaceCapture(builder, child, captures);
					break;
				case RegexNodeType.CaptureSubstitute:
					// RepeatIteration holds the group number for a substitution node; a group
					// absent from the captures adds nothing.
					var capture = captures[replacePatternNode.RepeatIteration];
					if (capture != null)
						builder.Append(capture.Text);
					break;
				case RegexNodeType.Character:
					builder.Append(replacePatternNode.Character);
					break;
			}
		}
		
		/// <summary>
		/// Determines whether the specified search options use the normal pattern provider.
		/// </summary>
		/// <param name="options">The search options to test.</param>
		/// <returns>
		/// <c>true</c> if the specified search options use the normal pattern provider; otherwise, <c>false</c>.
		/// </returns>
		private static bool IsPatternNormal(ISearchOptions options) {
			if (options != null)
				return ((options.PatternProvider == null) || (options.PatternProvider == SearchPatternProviders.Normal));
			return false;
		}

		/// <summary>
		/// Finds the previous match of the specified pattern, searching backwards from the specified offset.
		/// </summary>
		/// <param name="snapshot">The snapshot in which the search will operate.</param>
		/// <param name="reader">The reader to use.</param>
		/// <param name="offset">The offset before which the search starts.</param>
		/// <param name="minStartOffset">The minimum offset at which a match may start.</param>
		/// <param name="maxEndOffset">The maximum offset at which a match may end.</param>
		/// <param name="findPatternRegex">The pattern to match.</param>
		/// <param name="cancellationToken">A cancellation token that can be used to cancel the work.</param>
		/// <returns>The search result that was found, if any.</returns>
		private static ISearchResult FindPrevious(ITextSnapshot snapshot, ITextBufferReader reader, int offset, int minStartOffset, int maxEndOffset, RegexInterpreter findPatternRegex, CancellationToken cancellationToken) {
			// The search begins one character before offset, so a match starting exactly at offset
			// is never returned.
			if (--offset < 0)
				return null;

			reader.Offset = offset;
			int[] captureData = null;
			while (reader.Offset >= 0) {
				offset = reader.Offset;
				if (offset < minStartOffset)
					break;

				// Periodically check for cancellation
				if ((offset % 500 == 0) && cancellationToken.IsCancellationRequested)
					break;

				if (findPatternRegex.Match(reader, out captureData) != 0) {
					// A match running past maxEndOffset is discarded and the reader is reset so
					// the scan continues from the next candidate start.
					if (reader.Offset <= maxEndOffset)
						return new MatchResult(new TextSnapshotRange(snapshot, offset, reader.Offset), new CaptureList(CreateCaptures(reader, captureData)));

					// The match ends beyond the range
					reader.Offset = offset;
				}

				// A null character read ends the scan, so text containing '\0' stops the search
				// there.
				if (reader.ReadReverse() == '\0')
					break;
			}

			return null;
		}

		/// <summary>
		/// Finds the next match of the specified pattern, searching forwards from the specified offset.
		/// </summary>
		/// <param name="snapshot">The snapshot in which the search will operate.</param>
		/// <param name="reader">The reader to use.</param>
		/// <param name="offset">The offset at which the search starts.</param>
		/// <param name="maxStartOffset">The maximum offset at which a match may start.</param>
		/// <param name="maxEndOffset">The maximum offset at which a match may end.</param>
		/// <param name="findPatternRegex">The pattern to match.</param>
		/// <param name="cancellationToken">A cancellation token that can be used to cancel the work.</param>
		/// <returns>The search result that was found, if any.</returns>
		private static ISearchResult FindNext(ITextSnapshot snapshot, ITextBufferReader reader, int offset, int maxStartOffset, int maxEndOffset, RegexInterpreter findPatternRegex, CancellationToken cancellationToken) {
			int[] captureData = null;
			// When the start is at or beyond the end, the last checked offset is the length
			// itself, which lets a pattern that matches empty text be tried at the very end.
			int lastOffset = reader.Length - (offset >= reader.Length ? 1 : 0);
			if (offset > lastOffset)
				return null;

			reader.Offset = offset;
			while (reader.Offset <= lastOffset) {
				offset = reader.Offset;
				if (offset > maxStartOffset)
					break;

				// Periodically check for cancellation
				if ((offset % 500 == 0) && cancellationToken.IsCancellationRequested)
					break;

				if (findPatternRegex.Match(reader, out captureData) != 0) {
					if (reader.Offset <= maxEndOffset)
						return new MatchResult(new TextSnapshotRange(snapshot, offset, reader.Offset), new CaptureList(CreateCaptures(reader, captureData)));

					// The match ends beyond the range
					reader.Offset = offset;
				}

				if (reader.Read() == '\0')
					break;
			}

			return null;
		}

		/// <summary>
		/// Finds all occurrences of the find pattern in the specified text range.
		/// </summary>
		/// <param name="searchOperationType">The type of search operation.</param>
		/// <param name="snapshot">The snapshot in which the search will operate.</param>
		/// <param name="options">The search options to use for searching.</param>
		/// <param name="searchTextRange">The text range in which the search will occur.</param>
		/// <returns>An <see cref="ISearchResultSet"/> of results.</returns>
		private static ISearchResultSet FindAllPatternHelper(SearchOperationType searchOperationType, ITextSnapshot snapshot, ISearchOptions options, TextRange searchTextRange) {
			// Precondition assertions
			if (snapshot == null)
				throw new ArgumentNullException(nameof(snapshot));
			if (options == null)
				throw new ArgumentNullException(nameof(options));
			ValidateOptions(options);

			// The reader is obtained from the range start before normalization, so a reversed
			// range starts the reader at its later end; FindNext resets the offset anyway.
			var reader = snapshot.GetReader(searchTextRange.StartOffset).BufferReader;
			searchTextRange.Normalize();

			var findPatternRegex = CreateFindPatternRegex(options);
			int resultCount = (options.MaximumResultCount > 0) ? options.MaximumResultCount : int.MaxValue;
			// Find-all and replace-all cannot be cancelled.
			var cancellationToken = CancellationToken.None;
			var results = new SearchResultCollection();

			int offset = searchTextRange.StartOffset;
			var findNextResult = FindNext(snapshot, reader, offset, searchTextRange.EndOffset, searchTextRange.EndOffset, findPatternRegex, cancellationToken);
			while (findNextResult != null) {
				// FindNext already limits matches to the range end, so this check only guards
				// against a result that still overruns it.
				if (findNextResult.TextRange.EndOffset > searchTextRange.EndOffset)
					break;

				results.Add(findNextResult);

				if (--resultCount <= 0)
					break;

				// Move to one position beyond the match
				offset = findNextResult.TextRange.StartOffset + (findNextResult.TextRange.Length > 0 ? findNextResult.TextRange.Length : 1);
				findNextResult = FindNext(snapshot, reader, offset, searchTextRange.EndOffset, searchTextRange.EndOffset, findPatternRegex, cancellationToken);
			}

			return new SearchResultSet(searchOperationType, options.Clone() as ISearchOptions, results, false);
		}

		/// <summary>
		/// Ensures that the specified search options contain find text.
		/// </summary>
		/// <param name="options">The search options to validate.</param>
		private static void ValidateOptions(ISearchOptions options) {
			// An empty find text is rejected because it would match at every position.
			if (string.IsNullOrEmpty(options.FindText))
				throw new ArgumentException(SR.GetString(SRName.ExNoFindText), nameof(options));
		}

		/// <summary>
		/// Finds all occurrences of the specified text in the specified snapshot.
		/// </summary>
		/// <param name="snapshot">The snapshot in which the search will operate.</param>
		/// <param name="options">The search options to use for searching.</param>
		/// <param name="searchTextRange">The text range in which the search will occur.</param>
		/// <returns>An <see cref="ISearchResultSet"/> of results.</returns>
		public static ISearchResultSet FindAll(ITextSnapshot snapshot, ISearchOptions options, TextRange searchTextRange) {
			// Optimize when pattern is normal
			if (IsPatternNormal(options))
				return DoFind(SearchOperationType.FindAll, snapshot, options, searchTextRange);

			return FindAllPatternHelper(SearchOperationType.FindAll, snapshot, options, searchTextRange);
		}

		/// <summary>
		/// Finds the first occurrence of the specified text, in the specified snapshot, starting at the specified offset.
		/// </summary>
		/// <param name="snapshot">The snapshot in which the search will operate.</param>
		/// <param name="options">The search options to use for searching.</param>
		/// <param name="startOffset">The offset at which to start the search.</param>
		/// <param name="canWrap">A value indicating whether the search continues at the start when reaching the beginning or end of the search text range.</param>
		/// <param name="searchTextRange">The text range in which the search will occur.</param>
		/// <returns>An <see cref="ISearchResultSet"/> of results.</returns>
		public static ISearchResultSet FindNext(ITextSnapshot snapshot, ISearchOptions options, int startOffset, bool canWrap, TextRange searchTextRange) {
			return DoFind(SearchOperationType.FindNext, snapshot, options, startOffset, canWrap, searchTextRange, CancellationToken.None);
		}

		/// <summary>
		/// Finds the first occurrence of the specified text, in the specified snapshot, starting at the specified offset.
		/// </summary>
		/// <param name="snapshot">The snapshot in which the search will operate.</param>
		/// <param name="options">The search options to use for searching.</param>
		/// <param name="startOffset">The offset at which to start the search.</param>
		/// <param name="canWrap">A value indicating whether the search continues at the start when reaching the beginning or end of the search text range.</param>
		/// <param name="searchTextRange">The text range in which the search will occur.</param>
		/// <param name="cancellationToken">A cancellation token that can be used to cancel the work.</param>
		/// <returns>An <see cref="ISearchResultSet"/> of results.</returns>
		public static ISearchResultSet FindNext(ITextSnapshot snapshot, ISearchOptions options, int startOffset, bool canWrap, TextRange searchTextRange, CancellationToken cancellationToken) {
			return DoFind(SearchOperationType.FindNext, snapshot, options, startOffset, canWrap, searchTextRange, cancellationToken);
		}

		/// <summary>
		/// Finds and replaces all occurrences of the specified text in the specified document.
		/// </summary>
		/// <param name="document">The document on which the search operation should occur.</param>
		/// <param name="source">An object that identifies the source of changes.</param>
		/// <param name="options">The search options to use for searching.</param>
		/// <param name="searchTextRanges">The text ranges in which the search and replace operations will occur.</param>
		/// <returns>An <see cref="ISearchResultSet"/> of results.</returns>
		public static ISearchResultSet ReplaceAll(ITextDocument document, object source, ISearchOptions options, params TextRange[] searchTextRanges) {
			// Validate parameters
			if (document == null)
				throw new ArgumentNullException(nameof(document));

			// Create a text change
			var replaceTextChange = document.CreateTextChange(TextChangeTypes.ReplaceAll, new TextChangeOptions { OffsetDelta = TextChangeOffsetDelta.SequentialOnly, RetainSelection = true, Source = source });

			// Derive a set of values that can be used as the search source
			ISearchResultSet searchResultSet = null;
			if ((searchTextRanges == null) || (searchTextRanges.Length == 0)) {
				// With no ranges the whole snapshot is searched; replace-all always uses the
				// pattern scanner, even for the normal provider.
				searchResultSet = FindAllPatternHelper(SearchOperationType.ReplaceAll, replaceTextChange.Snapshot, options, TextRange.FromSpan(0, replaceTextChange.Snapshot.Length));
			}
			else if (searchTextRanges.Length > 1) {
				// Retrieve a normalized collection of snapshot span sets from the user-specified spans
				var searchSnapshotRanges = new NormalizedTextSnapshotRangeCollection(searchTextRanges.Select(t => new TextSnapshotRange(replaceTextChange.Snapshot, t)), true);

				// Iterate over each snapshot span set in the search source
				using (var enumerator = searchSnapshotRanges.GetEnumerator()) {
					while (enumerator.MoveNext()) {
						var textSnapshotRange = enumerator.Current;
						var newSearchResultsSet = FindAllPatternHelper(SearchOperationType.ReplaceAll, replaceTextChange.Snapshot, options, (TextRange)textSnapshotRange);
						// Results of later ranges are appended to the first set, so the returned
						// set carries the options of the first range's search.
						if (searchResultSet == null)
							searchResultSet = newSearchResultsSet;
						else if ((newSearchResultsSet != null) && (newSearchResultsSet.Results.Count > 0)) {
							using (var resultEnumerator = newSearchResultsSet.Results.GetEnumerator()) {
								while (resultEnumerator.MoveNext()) {
									var searchResult = resultEnumerator.Current;
									searchResultSet.Results.Add(searchResult);
								}
							}
						}
					}
				}
			}
			else {
				searchResultSet = FindAllPatternHelper(SearchOperationType.ReplaceAll, replaceTextChange.Snapshot, options, searchTextRanges[0]);
			}

			// Apply replacement text
			ApplyReplacement(replaceTextChange, options, searchResultSet);

			return searchResultSet;
		}

		/// <summary>
		/// Finds and replaces the first occurrence of the specified text, in the specified document, starting at the specified offset.
		/// </summary>
		/// <param name="document">The document on which the search operation should occur.</param>
		/// <param name="source">An object that identifies the source of changes.</param>
		/// <param name="options">The search options to use for searching.</param>
		/// <param name="startOffset">The offset at which to start the search.</param>
		/// <param name="canWrap">A value indicating whether the search continues at the start when reaching the beginning or end of the search text range.</param>
		/// <param name="searchTextRange">The text range in which the search will occur.</param>
		/// <returns>An <see cref="ISearchResultSet"/> of results.</returns>
		public static ISearchResultSet ReplaceNext(ITextDocument document, object source, ISearchOptions options, int startOffset, bool canWrap, TextRange searchTextRange) {
			// Validate parameters
			if (document == null)
				throw new ArgumentNullException(nameof(document));

			// Create a text change
			var replaceTextChange = document.CreateTextChange(TextChangeTypes.Replace, new TextChangeOptions { OffsetDelta = TextChangeOffsetDelta.SequentialOnly, Source = source });

			// The search runs on the snapshot the change was created from, so match offsets refer
			// to the text before replacement.
			var searchResultSet = DoFind(SearchOperationType.ReplaceNext, replaceTextChange.Snapshot, options, startOffset, canWrap, searchTextRange, CancellationToken.None);

			// Apply replacement text
			ApplyReplacement(replaceTextChange, options, searchResultSet);

			return searchResultSet;
		}
	}
}
