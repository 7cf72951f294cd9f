/*
 * Converts tabs to spaces on lines touched by the selection, building one line-aligned text range
 * per selection range and applying them in one change.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Converts tabs to spaces in selected lines.
/// </summary>
[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Untabify")]
public class UntabifySelectedLinesAction : EditActionBase
{
	/// <inheritdoc/>
	public override Boolean CanExecute(IEditorView? view)
	{
		if (view == null)
			throw new ArgumentNullException(nameof(view));
		return !view.SyntaxEditor.Document.IsReadOnly;
	}

	/// <inheritdoc/>
	public override void Execute(IEditorView? view)
	{
		if (view == null)
			throw new ArgumentNullException(nameof(view));
		var snapshot = view.CurrentSnapshot;

		// Starts at -1 so the first range is never clipped.
		var	lastConvertedLine = -1;
		List<TextRange> ranges = [];
		foreach (var range in view.Selection.Ranges)
		{
			var startLine = range.FirstPosition.Line;
			var endLine = range.LastPosition.Line;

			if (endLine > lastConvertedLine)
			{
				startLine = Math.Max(lastConvertedLine + 1, startLine);
				lastConvertedLine = endLine;

				var context = new TextRange(snapshot.Lines[startLine].StartOffset, snapshot.Lines[endLine].EndOffset);
				ranges.Add(context);
			}
		}

		var options = new EditorViewTextChangeOptions(view) { CheckReadOnly = true };
		var convertTextChange = ConvertTabsToSpacesAction.CreateTextChange(snapshot, ranges, options, view.SyntaxEditor.Document.TabSize, true);
		// Applies the change while tracking the ranges with both edges expanding, passing the
		// primary selection index along.
		convertTextChange.Apply(ranges, view.Selection.Ranges.PrimaryIndex, TextRangeTrackingModes.ExpandBothEdges);
	}
}
