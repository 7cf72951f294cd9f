#pragma warning disable 1591

namespace QuaneniaSoftware.Text.Analysis.Implementation {
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Implementation;
	using QuaneniaSoftware.Text.Lexing;

	/// <summary>
	/// Provides a case correction auto-corrector implementation.
	/// </summary>
	public class AutoCaseCorrector : AutoCorrectorBase {

		/// <summary>
		/// Implements any auto-corrections desired.
		/// </summary>
		/// <param name="snapshotRange">A <see cref="TextSnapshotRange"/> instance indicating the range where updates may need to be made.</param>
		public override void AutoCorrect(TextSnapshotRange snapshotRange) {
			// Deleted ranges are left untouched.
			if (!snapshotRange.IsDeleted) {
				ITextChange? change = null;

				ITextSnapshot snapshot = snapshotRange.Snapshot;
				ITextSnapshotReader snapshotReader = snapshot.GetReader(snapshotRange.StartOffset);
				snapshotReader.Options.PrimaryScanDirection = TextScanDirection.Forward;

				// The token buffer matches the range length so reading covers the whole range.
				snapshotReader.Options.DefaultTokenLoadBufferLength = snapshotRange.Length;
				while (snapshotReader.Offset < snapshotRange.EndOffset) {
					IToken? token = snapshotReader.Token;
					if (token != null) {
						string? newText = this.GetCaseCorrectText(snapshot, token);
						if (!string.IsNullOrEmpty(newText)) {
							// Identical text is skipped so no empty edits are recorded.
							if (snapshot.GetSubstring(token.TextRange) != newText) {
								// One change is created lazily and shared by every replacement.
								// The edits apply together, and nothing is applied if no token
								// differs.
								if (change == null)
									change = snapshotRange.Snapshot.CreateTextChange(TextChangeTypes.AutoCorrect, new TextChangeOptions() { CanMergeIntoPreviousChange = true, CheckReadOnly = true, OffsetDelta = TextChangeOffsetDelta.LengthAdded, RetainSelection = true });
								change.ReplaceText(token.TextRange, newText);
							}
						}
					}

					// Reading stops early when no further token exists.
					if (!snapshotReader.GoToNextToken())
						break;
				}

				if (change != null)
					change.Apply();
			}
		}

		/// <summary>
		/// Returns the new case-corrected text to use on the specified token.
		/// </summary>
		/// <param name="snapshot">The <see cref="ITextSnapshot"/> in which the snapshot exists.</param>
		/// <param name="token">The token to be auto-corrected.</param>
		protected virtual string? GetCaseCorrectText(ITextSnapshot snapshot, IToken token) {
			IMergableToken? mergableToken = token as IMergableToken;
			// Only case-insensitive mergable tokens are corrected. Any other token gives null and
			// is skipped.
			if ((mergableToken != null) && mergableToken.HasFlag(MergableLexerFlags.CaseInsensitive))
				return mergableToken.AutoCaseCorrectText;

			return null;
		}
	}
}
