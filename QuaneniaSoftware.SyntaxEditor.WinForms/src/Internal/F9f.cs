/*
 * Captures a selection (its position ranges, selection mode and tracking modes) with the text
 * snapshot it was taken against, and later reapplies it to an editor view. Restore translates each
 * range to the view's current snapshot and carries along any part of a position that lay past the
 * end of its line or past the last line. With collapse set, each range becomes a caret instead.
 * The result goes back to the view's selection in one call.
 */
using System;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal {
	internal class F9f : IEditorViewSelectionState {
		private SelectionModes selectionMode;
		private ITextSnapshot snapshot;
		private TextRangeTrackingModes trackingModes;
		private IEditorView view;
		private ITextPositionRangeCollection ranges;
		/// <summary>
		/// A null snapshot falls back to the view's snapshot at construction time.
		/// </summary>
		internal F9f(IEditorView view, ITextPositionRangeCollection positionRanges, SelectionModes selectionMode, ITextSnapshot snapshot, TextRangeTrackingModes trackingModes) {
			if (view == null)
				throw new ArgumentNullException("view");
			if (positionRanges == null)
				throw new ArgumentNullException("positionRanges");
			this.view = view;
			this.Ranges = positionRanges;
			this.selectionMode = selectionMode;
			this.snapshot = snapshot ?? view.CurrentSnapshot;
			this.trackingModes = trackingModes;
		}
		public ITextPositionRangeCollection Ranges {
			get {
				return this.ranges;
			}
			private set {
				ranges = value;
			}
		}
		public void Restore() {
			Restore(false);
		}
		public void Restore(Boolean collapse) {
			var currentSnapshot = this.view.CurrentSnapshot;
			// A state captured against another document is ignored, and the selection is left
			// unchanged.
			if (this.snapshot.Document != currentSnapshot.Document)
				return;

			var positionRanges = this.Ranges.ToArray();
			for (int index = positionRanges.Length - 1; index >= 0; index--) {
				int startLineOffset, startCharacterOffset, endLineOffset, endCharacterOffset;
				{
					var range = positionRanges[index];

					startLineOffset = Math.Max(0, range.StartPosition.Line + 1 - this.snapshot.Lines.Count);
					// Within an existing line this is the overhang past the line end. For example,
					// character 15 on a 10-character line gives 5.
					startCharacterOffset = Math.Max(0, ((startLineOffset <= 0) ? (range.StartPosition.Character - this.snapshot.Lines[range.StartPosition.Line].Length) : range.StartPosition.Character));
					if (range.IsZeroLength) {
						endLineOffset = startLineOffset;
						endCharacterOffset = startCharacterOffset;
					}
					else {
						endLineOffset = Math.Max(0, range.EndPosition.Line + 1 - this.snapshot.Lines.Count);
						endCharacterOffset = Math.Max(0, ((endLineOffset <= 0) ? (range.EndPosition.Character - this.snapshot.Lines[range.EndPosition.Line].Length) : range.EndPosition.Character));
					}
				}

				if (collapse) {
					startLineOffset = 0;
					startCharacterOffset = 0;
					endLineOffset = 0;
					endCharacterOffset = 0;

					// This writes the field, so the flag stays cleared for the remaining ranges
					// and for later Restore calls.
					if (this.selectionMode == SelectionModes.Block) 
						this.trackingModes &= ~TextRangeTrackingModes.ExpandFirstEdge;
				}

				var textRange = this.snapshot.PositionRangeToTextRange(positionRanges[index]);
				var snapshotRange = new TextSnapshotRange(this.snapshot, textRange);
				var translatedRange = snapshotRange.TranslateTo(currentSnapshot, this.trackingModes);
				// A reversed range is swapped back so its caret end stays on the same side after
				// translation.
				var translatedPositionRange = (textRange.IsNormalized ? translatedRange.PositionRange : new TextPositionRange(translatedRange.EndPosition, translatedRange.StartPosition));
				var endPosition = new TextPosition(translatedPositionRange.EndPosition.Line + endLineOffset, translatedPositionRange.EndPosition.Character + endCharacterOffset, false);
				TextPosition startPosition;
				if (collapse) {
					if (this.selectionMode == SelectionModes.Block) {
						// Block collapse keeps the end's horizontal location and finds the
						// position at that x on the start's view line.
						var bounds = this.view.GetCharacterBounds(translatedPositionRange.EndPosition);
						var x = (bounds.IsLeftToRight ? bounds.Left : bounds.Right);
						var viewLine = this.view.GetViewLine(translatedPositionRange.StartPosition);
						startPosition = viewLine.LocationToPosition(x, LocationToPositionAlgorithm.BestFit, true);
					}
					else
						startPosition = endPosition;
				}
				else
					startPosition = new TextPosition(translatedPositionRange.StartPosition.Line + startLineOffset, translatedPositionRange.StartPosition.Character + startCharacterOffset, false);

				positionRanges[index] = new TextPositionRange(startPosition, endPosition);
			}

			// A single block range keeps its block mode. Otherwise the ranges are selected with
			// the captured primary index.
			if ((this.selectionMode == SelectionModes.Block) && (positionRanges.Length == 1))
				this.view.Selection.SelectRange(positionRanges[0], this.selectionMode);
			else
				this.view.Selection.SelectRanges(positionRanges, this.Ranges.PrimaryIndex);
		}
	}
}
