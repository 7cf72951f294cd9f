using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Analysis;
using QuaneniaSoftware.Text.Analysis.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;


namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>Moves cursor to the matching bracket.</summary>
	public class MoveToMatchingBracketAction : EditActionBase
	{
		/// <summary>Determines whether the action can be executed.</summary>
		/// <param name="view">The <see cref="IEditorView" /> object on which the action is executed.</param>
		/// <returns>
		/// <c>true</c> if the action can be executed; otherwise, <c>false</c>.
		/// </returns>
		public override bool CanExecute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException(QuaneniaSoftware.Internal.EncodedStrings.GetString(view));

			IEditorDocument document = view.SyntaxEditor.Document;
			if ((document?.Language) != null)
				return document.Language.GetStructureMatcher() != null;
			return false;
		}
		/// <summary>Executes the action.</summary>
		/// <param name="view">The <see cref="IEditorView" /> object on which the action is executed.</param>
		public override void Execute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException(QuaneniaSoftware.Internal.EncodedStrings.GetString(view));

			IEditorDocument document = view.SyntaxEditor.Document;
			if (document?.Language == null)
				return;

			// Attempt to find a match to navigate to
			var matches = document.Language.GetStructureMatcher()?.Match(view.Selection.EndSnapshotOffset, new StructureMatchOptions { IsNavigationRequest = true });
			// At least two results are needed, because one alone is only the source with nowhere
			// to go.
			if (matches?.Results == null || matches.Results.Count <= 1)
				return;

			// This stays -1 when no result is marked as source. The next loop then tries every
			// result from the first.
			int matchIndex = -1;
			for (int i = 0; i < matches.Results.Count; ++i)
			{
				IStructureMatchResult match = matches.Results[i];
				if (match != null && match.IsSource)
				{
					matchIndex = i;
					break;
				}
			}

			// Results after the source are searched first. The earlier results are only a
			// wrap-around fallback.
			for (int i = 0; i < matches.Results.Count; ++i)
			{
				if (matchIndex < i)
				{
					IStructureMatchResult match = matches.Results[i];
					if (match != null)
					{
						var offset = match.NavigationSnapshotOffset;
						if (offset.HasValue)
						{
							view.Selection.StartOffset = (int)offset.Value;
							return;
						}
					}
				}
			}

			// When the source is the last result, or no later result has a navigation offset, the
			// search wraps to the results before it.
			for (int i = 0; i < matchIndex; ++i)
			{
				IStructureMatchResult match = matches.Results[i];
				if (match != null)
				{
					var offset = match.NavigationSnapshotOffset;
					if (offset.HasValue)
					{
						view.Selection.StartOffset = (int)offset.Value;
						return;
					}
				}
			}
		}
	}
}
