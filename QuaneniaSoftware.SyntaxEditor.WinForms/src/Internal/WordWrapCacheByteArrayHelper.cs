namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// Helps track line widths and provide for retrieval of the maximum line width.
/// </summary>
internal class WordWrapCacheByteArrayHelper
{

	/// <summary>
	/// Caps the tracked lines at twenty; once full, a new line only gets in by displacing a
	/// narrower one.
	/// </summary>
	private const int maxInfos = 20;

	private WidthRuleInfo[] _ruleInfos;
	private int _usedInfos;
	private int _maxWidthCache;

	/// <summary>
	/// Initializes a new instance of the class.
	/// </summary>
	public WordWrapCacheByteArrayHelper()
	{
		_ruleInfos = new WidthRuleInfo[maxInfos];
		// int.MaxValue means "not known", so the first MaxWidth read rescans the rules instead of
		// trusting this field.
		_maxWidthCache = int.MaxValue;
	}

	/// <summary>
	/// Removes the width rule at the specified index, moving the last rule into its place.
	/// </summary>
	/// <param name="index">The index of the rule to remove.</param>
	private void RemoveAt(int index)
	{
		// The widest rule is leaving, so the cached maximum can no longer be trusted and is marked
		// unknown.
		if (_ruleInfos[index].Width == _maxWidthCache)
			_maxWidthCache = int.MaxValue;

		// Order is not kept: the last rule fills the gap, so a caller walking forward must look at
		// this index again.
		if (index < _usedInfos - 1)
			_ruleInfos[index] = _ruleInfos[_usedInfos - 1];

		_usedInfos--;
	}

	/// <summary>
	/// Inserts or updates the width rule for the line of the specified view line. If the list of
	/// width rules is full, the rule having the lowest width may be replaced. The list depends on
	/// the <c>_ruleInfos</c> array and the <c>_usedInfos</c> counter.
	/// </summary>
	/// <param name="viewLine">The view line to update.</param>
	private void TrackWidthRuleUpdate(ITextViewLine viewLine)
	{

		var width = viewLine.Size.Width;
		// Only raises a known maximum; while the cache is int.MaxValue this never fires and the
		// next read rescans.
		if (width > _maxWidthCache)
			_maxWidthCache = width;

		var line = viewLine.SnapshotRange.StartLine;

		// First search the existing rule infos to see if the line is already contained
		var ruleInfos = _ruleInfos;
		for (var index = 0; index < _usedInfos; index++)
		{
			var ruleInfo = ruleInfos[index];
			// Lines are matched by start offset, so a line already tracked is updated in place and
			// never added twice.
			if (ruleInfo.Line.StartOffset == line.StartOffset)
			{

				// Check if updating the maximum width
				if ((ruleInfo.Width == _maxWidthCache) && (width < _maxWidthCache))
					_maxWidthCache = int.MaxValue;

				// Update rule
				ruleInfo.Width = width;

				// Nothing more to do
				return;

			}
		}

		// Handle adding new rule info
		if (_usedInfos < maxInfos)
		{

			// Just add this one
			this._ruleInfos[this._usedInfos++] = new WidthRuleInfo(line, width);

		}
		else
		{

			// Re-use a rule which has a smaller width

			// Find the overall specific rule having the lowest width.
			var lowestWidth = int.MaxValue;
			// The scan starts at index 1, so the rule at index 0 is never chosen for replacement.
			var indexOfInfoToReplace = 0;
			for (var index = 1; index < this._usedInfos; index++)
			{
				var ruleInfo = ruleInfos[index];
				if (ruleInfo.Width < lowestWidth)
				{
					indexOfInfoToReplace = index;
					lowestWidth = ruleInfo.Width;
				}
			}

			// Check whether we're going to replace that rule.
			if (width > lowestWidth)
				ruleInfos[indexOfInfoToReplace] = new WidthRuleInfo(line, width);

		}
	}

	/// <summary>
	/// Clears all width rules.
	/// </summary>
	public void ClearRules()
	{
		this._usedInfos = 0;
		this._maxWidthCache = int.MaxValue;
	}

	/// <summary>
	/// Gets the maximum width for all lines tracked by
	/// the <see cref="TrackWidthRules" /> method.
	/// </summary>
	/// <value>The maximum width.</value>
	public int MaxWidth
	{
		// Recomputes lazily; with no rules the maximum is 0, and that 0 is then cached.
		get
		{

			if (_maxWidthCache != int.MaxValue)
				return this._maxWidthCache;

			var maxWidth = 0;
			for (var index = 0; index < _usedInfos; index++)
				maxWidth = Math.Max(maxWidth, _ruleInfos[index].Width);

			_maxWidthCache = maxWidth;

			return maxWidth;

		}
	}

	/// <summary>
	/// Applies a snapshot change, removing the width rules of deleted lines.
	/// </summary>
	/// <param name="oldSnapshot">The old snapshot before the change.</param>
	/// <param name="newSnapshot">The new snapshot after the change.</param>
	public void ApplySnapshotChange(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot)
	{
		// With no rules there is nothing to translate or clear.
		if (this._usedInfos <= 0)
			return;

		if (oldSnapshot.Document != newSnapshot.Document)
		{
			// A significant change occurred (everything changed), so just reset the whole list
			ClearRules();

			return;
		}

		for (var index = 0; index < this._usedInfos; index++)
		{

			var ruleInfo = _ruleInfos[index];

			// Lines whose range shrinks to zero length in the new snapshot count as deleted.
			var lineRange = ruleInfo.Line.SnapshotRange.TranslateTo(newSnapshot, TextRangeTrackingModes.DeleteWhenZeroLength);
			if (lineRange.IsDeleted)
			{
				// Line was deleted, so just remove the rule
				RemoveAt(index--);
			}
			else
			{
				// Stores the line as it is in the new snapshot so later offset matches use current
				// positions.
				ruleInfo.Line = lineRange.StartLine;
			}
		}
	}

	/// <summary>
	/// Tracks the rule for a specified list of view lines.
	/// </summary>
	/// <param name="viewLines">The list of view lines to track rules for.</param>
	public void TrackWidthRules(IList<ITextViewLine>? viewLines)
	{
		if (viewLines is null)
			return;

		foreach (var viewLine in viewLines)
			TrackWidthRuleUpdate(viewLine);
	}

	/// <summary>
	/// Holds the width of a specific line.
	/// </summary>
	private class WidthRuleInfo
	{

		public WidthRuleInfo(ITextSnapshotLine line, int width)
		{
			if (line == null)
				throw new ArgumentNullException(nameof(line));

			this.Line = line;
			this.Width = width;
		}

		/// <summary>
		/// Gets or sets the line.
		/// </summary>
		public ITextSnapshotLine Line { get; set; }

		/// <summary>
		/// Gets or sets the width.
		/// </summary>
		public int Width { get; set; }

	}

}
