/*
 * Draws vertical indentation guides in a view's text area from a per-line cache of indent amounts.
 * On each text area layout, the handler first checks whether guides are visible. It then drops
 * entries for removed or updated lines, and inherited entries after the earliest change, and fills
 * entries for visible lines that lack one. A line whose BxR result is below its character count
 * stores its own indent; any other line stores the complement of an amount inherited from earlier
 * lines. Drawing reads the cache and fills one-pixel columns at tab stops.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace QuaneniaSoftware.Internal
{
	internal partial class IndentationGuideAdornmentManager : AdornmentManagerBase<ITextView>
	{
		private IAdornment adornment;
		/// <summary>
		/// A value of zero or more is the line's own indent. A negative value is the complement of
		/// an inherited indent, so an inherited 8 is stored as -9 and read back with ~.
		/// </summary>
		private Dictionary<ITextViewLine, int> lineIndentAmounts;

		/// <summary>
		/// Searches in three stages: the nearest earlier visible line with a cache entry, then
		/// lines above the first visible line that pass the BxR test, then a reverse character scan
		/// of the snapshot. The result is zero when the view or its visible lines are missing.
		/// </summary>
		private int GetInheritedIndentAmount(ITextViewLine viewLine, Lazy<ITextBufferReader> lazyReader, ref ITextBufferReader reader)
		{
			int indentAmount = 0;
			ITextView view = base.View;
			if (view != null)
			{
				ITextViewLineCollection viewLines = view.VisibleViewLines;
				if (viewLines != null && viewLines.Count > 0)
				{
					int index = viewLines.IndexOf(viewLine);
					bool found = false;
					ITextViewLine line = null;
					int lineIndex = index;
					while (lineIndex > 0)
					{
						line = viewLines[--lineIndex];
						int amount;
						if (line != null && lineIndentAmounts.TryGetValue(line, out amount))
						{
							if (amount < 0)
							{
								amount = ~amount;
							}
							found = true;
							indentAmount = Math.Max(indentAmount, amount);
							break;
						}
					}
					if (!found)
					{
						line = viewLines[0];
						if (line != null)
						{
							int count = 0;
							line = line.PreviousLine;
							while (line != null)
							{
								if (((ge0)line).BxR(lazyReader, ref reader) < line.CharacterCount)
								{
									found = true;
									indentAmount = Math.Max(indentAmount, line.IndentAmount);
									break;
								}

								if (line.IsFirstLine)
								{
									break;
								}

								// Ends the walk after the 27th earlier line is examined without a
								// match.
								if (count++ > 25)
								{
									break;
								}

								line = line.PreviousLine;
							}
						}
					}
					if (!found && line != null)
					{
						int whitespaceCount = 0;
						ITextSnapshotReader snapshotReader = line.SnapshotRange.Snapshot.GetReader(line.StartOffset);
						// Skips tabs, spaces and newlines backward, at most 10001 of them, then
						// takes the indent of the snapshot line at the reader's position. Reaching
						// the snapshot start leaves the amount unchanged.
						while (!snapshotReader.IsAtSnapshotStart)
						{
							char ch = snapshotReader.ReadCharacterReverse();
							if (ch == '\t' || ch == '\n' || ch == ' ')
							{
								if (whitespaceCount++ <= 10000)
								{
									continue;
								}
							}
							indentAmount = Math.Max(indentAmount, snapshotReader.SnapshotLine.IndentAmount);
							break;
						}
					}
				}
			}
			return indentAmount;
		}

		private void DrawIndentationGuides(TextViewDrawContext context, IAdornment adornment)
		{
			ITextView view = base.View;
			if (!IsActive || view.VisibleViewLines == null)
			{
				return;
			}

			Rectangle textAreaBounds = context.TextAreaBounds;
			int tabSize = ((ITextDocument)view.SyntaxEditor.Document).TabSize;
			int spaceWidth = view.DefaultSpaceWidth;
			foreach (ITextViewLine viewLine in view.VisibleViewLines)
			{
				int indentAmount;
				if (lineIndentAmounts.TryGetValue(viewLine, out indentAmount))
				{
					if (indentAmount < 0)
					{
						indentAmount = ~indentAmount;
					}
					if (indentAmount >= tabSize)
					{
						// With tab size 4, indent 10 gives 2 guides, at columns 4 and 8. Indent 8
						// gives 1 guide, or 2 when the line is pure whitespace.
						int guideCount = indentAmount / tabSize - ((indentAmount % tabSize == 0) ? 1 : 0);
						if (indentAmount % tabSize == 0 && viewLine.IsPureWhitespace)
						{
							guideCount++;
						}
						for (int guideIndex = 1; guideIndex <= guideCount; guideIndex++)
						{
							// Each guide sits guideIndex tab widths to the right of the line's
							// text start, shifted left by the horizontal scroll amount.
							int x = viewLine.TextBounds.X + guideIndex * spaceWidth * tabSize - view.ScrollState.HorizontalAmount;
							Rectangle guideBounds = FrameworkHelper.GetRenderBounds(new Rectangle(textAreaBounds.X + x, textAreaBounds.Y + viewLine.Bounds.Y, 1, viewLine.Bounds.Height));
							context.FillRectangle(guideBounds, context.IndentationGuidesBackground);
						}
					}
				}
			}
		}

		private void OnViewTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
		{
			UpdateIsActive();
			if (!IsActive)
			{
				if (lineIndentAmounts.Count > 0)
				{
					lineIndentAmounts.Clear();
				}
				return;
			}

			if (lineIndentAmounts.Count > 0)
			{
				// Starts at the largest position so that the first removed or updated line start
				// replaces it.
				QuaneniaSoftware.Text.TextPosition firstChangedPosition = new QuaneniaSoftware.Text.TextPosition(int.MaxValue, int.MaxValue, false);
				foreach (ITextViewLine viewLine in e.RemovedViewLines)
				{
					firstChangedPosition = QuaneniaSoftware.Text.TextPosition.First(firstChangedPosition, viewLine.StartPosition);
					lineIndentAmounts.Remove(viewLine);
				}
				foreach (ITextViewLine viewLine in e.AddedOrUpdatedViewLines)
				{
					firstChangedPosition = QuaneniaSoftware.Text.TextPosition.First(firstChangedPosition, viewLine.StartPosition);
					lineIndentAmounts.Remove(viewLine);
				}
				if (lineIndentAmounts.Count > 0)
				{
					foreach (ITextViewLine viewLine in e.View.VisibleViewLines)
					{
						int indentAmount;
						// Inherited entries after the earliest change may rest on lines that
						// changed, so they are dropped and recomputed below. Entries holding a
						// line's own indent are kept.
						if (viewLine.StartPosition > firstChangedPosition && lineIndentAmounts.TryGetValue(viewLine, out indentAmount) && indentAmount < 0)
						{
							lineIndentAmounts.Remove(viewLine);
						}
					}
				}
			}

			// Lazy defers CreateBufferReader until its Value is read, and the same reader variable
			// is passed by reference through every BxR call in this loop.
			Lazy<ITextBufferReader> lazyReader = new Lazy<ITextBufferReader>(CreateBufferReader);
			ITextBufferReader reader = null;
			foreach (ITextViewLine viewLine in e.View.VisibleViewLines)
			{
				if (!lineIndentAmounts.ContainsKey(viewLine))
				{
					if (((ge0)viewLine).BxR(lazyReader, ref reader) < viewLine.CharacterCount)
					{
						lineIndentAmounts[viewLine] = viewLine.IndentAmount;
					}
					else
					{
						lineIndentAmounts[viewLine] = ~GetInheritedIndentAmount(viewLine, lazyReader, ref reader);
					}
				}
			}
		}

		private void UpdateIsActive()
		{
			IPrinterView printerView = base.View as IPrinterView;
			// A printer view follows its print settings; any other view follows the editor's
			// setting.
			IsActive = ((printerView != null) ? printerView.SyntaxEditor.PrintSettings.AreIndentationGuidesVisible : base.View.SyntaxEditor.AreIndentationGuidesVisible);
		}

		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.IndentationGuideAdornmentManager")]
		public static void Create(ITextView view)
		{
			new IndentationGuideAdornmentManager(view);
		}

		protected override void OnClosed()
		{
			base.View.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(OnViewTextAreaLayout);
			if (adornment != null)
			{
				AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, adornment);
				adornment = null;
			}
			base.OnClosed();
		}

		protected override void OnIsActiveChanged()
		{
			// Re-renders so that the guides appear or vanish with the new state.
			base.View.InvalidateRender();
		}

		private ITextBufferReader CreateBufferReader()
		{
			return base.View.CurrentSnapshot.GetReader(0).BufferReader;
		}
	}
}
