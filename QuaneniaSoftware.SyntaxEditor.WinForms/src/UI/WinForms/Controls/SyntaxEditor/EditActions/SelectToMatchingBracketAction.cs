using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Analysis;
using QuaneniaSoftware.Text.Analysis.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Selects from the bracket or structure at the selection end to its match, found through the
	/// language's structure matcher.
	/// </summary>
	public class SelectToMatchingBracketAction : QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.EditActionBase {
		/// <summary>
		/// Determines whether the action can be performed at the current time.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView" /> for which to check the action.</param>
		/// <returns>
		/// <see langword="true" /> if the action can be performed at this time; otherwise, <see langword="false" />.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// 	<paramref name="view" /> is <see langword="null" />.</exception>
		public override bool CanExecute(IEditorView view) {
			if (view == null) throw new ArgumentNullException("view");
			IEditorDocument document = view.SyntaxEditor.Document;
			// This mirrors the guards in Execute, so the action is offered only when a document, a
			// language and a matcher all exist.
			return ((document != null) && (document.Language != null) && (document.Language.GetStructureMatcher() != null));
		}

		/// <summary>
		/// Executes the action.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView" /> for which to execute the action.</param>
		/// <exception cref="ArgumentNullException"> 	<paramref name="view" /> is <see langword="null" />.</exception>
		public override void Execute(IEditorView view) {
			if (view == null) throw new ArgumentNullException("view");
			IEditorDocument document = view.SyntaxEditor.Document;
			if ((document == null) || (document.Language == null)) return;

			IStructureMatcher matcher = document.Language.GetStructureMatcher();
			if (matcher == null) return;

			// Retrieve all matching results at the current selection end offset
			TextSnapshotOffset offset = view.Selection.EndSnapshotOffset;
			IStructureMatchResultSet matches = matcher.Match(offset, new StructureMatchOptions() { IsNavigationRequest = true });
			// Fewer than two results means there is nothing to pair the source with, so the
			// selection is left unchanged.
			if ((matches == null) || (matches.Results == null) || (matches.Results.Count <= 1)) return;

			// Locate the first source result
			int sourceIndex = -1;
			IStructureMatchResult sourceResult = null;
			for (int index = 0; index < matches.Results.Count; index++) {
				IStructureMatchResult result = matches.Results[index];
				if ((result != null) && (result.IsSource)) {
					sourceIndex = index;
					sourceResult = result;
					break;
				}
			}

			// Locate the first navigable result after the source result
			IStructureMatchResult targetResult = null;
			// If no result is marked as source, sourceIndex stays -1 and this loop scans from the
			// first result.
			for (int index = sourceIndex + 1; index < matches.Results.Count; index++) {
				IStructureMatchResult result = matches.Results[index];
				if ((result != null) && (result.NavigationSnapshotOffset.HasValue)) {
					targetResult = result;
					break;
				}
			}

			// If none was found, wrap around to the results before the source result
			if (targetResult == null) {
				// The wrap-around makes the search cyclic: with results A, S, B and only A
				// navigable, A becomes the target.
				for (int index = 0; index < sourceIndex; index++) {
					IStructureMatchResult result = matches.Results[index];
					if ((result != null) && (result.NavigationSnapshotOffset.HasValue)) {
						targetResult = result;
						break;
					}
				}
			}

			// Every navigation offset was null, so there is no place to move to.
			if (targetResult == null) return;

			// A source with its own offset lets the selection span exactly source to target;
			// otherwise only the end moves and the anchor stays put.
			if ((sourceResult != null) && (sourceResult.NavigationSnapshotOffset.HasValue)) {
				// Select from the source result to the target result
				view.Selection.SelectRange(new TextRange(sourceResult.NavigationSnapshotOffset.Value.Offset, targetResult.NavigationSnapshotOffset.Value.Offset));
			} else {
				// Extend the selection to the target result
				view.Selection.EndOffset = targetResult.NavigationSnapshotOffset.Value.Offset;
			}
		}
	}
}
