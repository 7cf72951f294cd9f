/*
 * Computes and draws indentation guides for the visible lines of a text view. OnTextAreaLayout
 * keeps indentAmounts, a cache with one entry per view line. A line for which zZU returns less
 * than its CharacterCount stores its own IndentAmount. Any other line stores the bitwise
 * complement of an amount inherited from earlier lines through GetPrecedingIndentAmount, so a
 * negative entry marks an inherited value. DrawIndentationGuides reads this cache and draws
 * one-pixel guides at tab stops. IsActive follows print settings for printer views and editor
 * settings otherwise; while inactive the cache is emptied, and a change in activity forces a
 * redraw.
 */
#define CODE_ANALYSIS

#region Using Directives

using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

#endregion

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// A layout adornment manager in charge of displaying indent guides.
	/// </summary>
	internal partial class IndentGuideAdornmentManager : AdornmentManagerBase<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView>
	{

		private IAdornment guideAdornment;

		/// <summary>
		/// The complement keeps even zero distinguishable: 0 is stored as -1 and 8 as -9, and
		/// readers recover the amount by applying ~ again.
		/// </summary>
		private Dictionary<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine, int> indentAmounts;

		/// <summary>
		/// Finds the indent a line inherits. It tries, in turn, the nearest cached earlier visible
		/// line, then up to 27 lines above the first visible line, then a backward scan over
		/// whitespace in the snapshot; it returns 0 if none of them succeeds.
		/// </summary>
		private int GetPrecedingIndentAmount(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine viewLine, Lazy<QuaneniaSoftware.Text.ITextBufferReader> readerFactory, ref QuaneniaSoftware.Text.ITextBufferReader reader)
		{
			int i = 0;
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView texts = this.View;

			if (texts != null)
			{
				QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLineCollection textViewLineCollections = texts.VisibleViewLines;

				if (textViewLineCollections != null && textViewLineCollections.Count > 0)
				{
					int num = textViewLineCollections.IndexOf(viewLine);
					bool flag = false;
					QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine item = null;

					// Walks up the visible lines; the first cached entry wins, whether that entry
					// was measured or was itself inherited.
					for (int j = num - 1; j >= 0; j--)
					{
						item = textViewLineCollections[j];

						int num2;
						if (item != null && this.indentAmounts.TryGetValue(item, out num2))
						{
							if (num2 < 0)
							{
								num2 = ~num2;
							}
							flag = true;
							i = Math.Max(i, num2);
							break;
						}
					}

					// No earlier visible line was cached, so lines above the visible area are
					// examined through PreviousLine.
					if (!flag)
					{
						item = textViewLineCollections[0];

						if (item != null)
						{
							int num3 = 0;
							item = item.PreviousLine;

							for (; item != null; item = item.PreviousLine)
							{
								if (((w2u)item).zZU(readerFactory, ref reader) < item.CharacterCount)
								{
									flag = true;
									i = Math.Max(i, item.IndentAmount);
									break;
								}
								if (item.IsFirstLine)
								{
									break;
								}
								// The counter is tested after the other checks, so at most 27
								// lines are examined before the walk gives up.
								if (num3++ > 25)
								{
									break;
								}
							}
						}
					}

					// Reached when the walk stopped on a line (the first line or the limit); if it
					// ran out to a null previous line, nothing more is tried.
					if (!flag && item != null)
					{
						int num5 = 0;
						QuaneniaSoftware.Text.ITextSnapshotReader textBufferReader1 = item.SnapshotRange.Snapshot.GetReader(item.StartOffset);

						while (!textBufferReader1.IsAtSnapshotStart)
						{
							char character = textBufferReader1.ReadCharacterReverse();

							// Tabs, line feeds and spaces are skipped. Any other character, or a
							// whitespace character read after 10001 skipped ones, ends the scan,
							// and the indent of the snapshot line holding the reader is used.
							// Reaching the snapshot start leaves the result at 0.
							if ((character == '\t' || character == '\n' || character == ' ') && num5++ <= 10000)
							{
								continue;
							}
							i = Math.Max(i, textBufferReader1.SnapshotLine.IndentAmount);
							break;
						}
					}
				}
			}
			return i;
		}

		/// <summary>
		/// SuppressMessageAttribute only takes effect when CODE_ANALYSIS is defined, which the
		/// define at the top of the file does; here it silences the warning about the discarded
		/// result of new.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId="QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.IndentationGuideAdornmentManager")]
		public static void Create(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView view)
		{
			new IndentGuideAdornmentManager(view);
		}

		private void DrawIndentationGuides(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context, IAdornment adornment)
		{
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView view = this.View;

			if (this.IsActive && view.VisibleViewLines != null)
			{
				Rectangle textAreaBounds = context.TextAreaBounds;
				int tabSize = ((QuaneniaSoftware.Text.ITextDocument)view.SyntaxEditor.Document).TabSize;
				int spaceWidth = view.DefaultSpaceWidth;
				IEnumerator<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine> enumerator = view.VisibleViewLines.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine current = enumerator.Current;
						int num = 0;

						if (this.indentAmounts.TryGetValue(current, out num))
						{
							if (num < 0)
							{
								num = ~num;
							}

							if (num >= tabSize)
							{
								// Guides sit at each full tab stop inside the indent, leaving out
								// one that falls exactly at the indent unless the line is pure
								// whitespace. With a tab size of 4, an indent of 8 gives one guide
								// (two on a whitespace-only line), 10 gives two, and anything
								// under 4 gives none.
								int num1 = num / tabSize - (num % tabSize == 0 ? 1 : 0);
								if (num % tabSize == 0 && current.IsPureWhitespace)
								{
									num1++;
								}
								int num2 = 1;

								while (num2 <= num1)
								{
									Rectangle bounds = current.TextBounds;
									// Guide k sits k tab widths right of the line's text start,
									// then is shifted into text-area coordinates by subtracting
									// the scroll and adding the text area origin.
									int x = bounds.X + num2 * spaceWidth * tabSize;
									TextViewScrollState scrollState = view.ScrollState;
									int num3 = x - scrollState.HorizontalAmount;
									Rectangle rectangle = textAreaBounds;
									int x1 = rectangle.X + num3;
									rectangle = textAreaBounds;
									int y = rectangle.Y;
									rectangle = current.Bounds;
									Rectangle value = new Rectangle(x1, y + rectangle.Y, 1, current.Bounds.Height);
									Rectangle rectangle1 = H2C.UKf(value);
									context.FillRectangle(rectangle1, context.IndentationGuidesBackground);
									num2++;
								}
							}
						}
					}
				}
				finally
				{
					if (enumerator != null)
					{
						enumerator.Dispose();
					}
				}
			}
		}

		private void OnTextAreaLayout(object sender, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextViewTextAreaLayoutEventArgs e)
		{
			// Activity is re-evaluated on every layout, so a change in print or editor settings
			// takes effect on the next pass.
			this.UpdateIsActive();

			if (!this.IsActive)
			{
				if (this.indentAmounts.Count > 0)
				{
					this.indentAmounts.Clear();
				}
				return;
			}

			if (this.indentAmounts.Count > 0)
			{
				// Starting at the largest position makes First yield the earliest start among the
				// removed and updated lines.
				QuaneniaSoftware.Text.TextPosition textPosition = new QuaneniaSoftware.Text.TextPosition(int.MaxValue, int.MaxValue, false);

				foreach (QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine removedLine in e.RemovedViewLines)
				{
					textPosition = QuaneniaSoftware.Text.TextPosition.First(textPosition, removedLine.StartPosition);
					this.indentAmounts.Remove(removedLine);
				}

				foreach (QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine updatedLine in e.AddedOrUpdatedViewLines)
				{
					textPosition = QuaneniaSoftware.Text.TextPosition.First(textPosition, updatedLine.StartPosition);
					this.indentAmounts.Remove(updatedLine);
				}

				// Inherited entries after the earliest change may depend on the changed lines, so
				// they are dropped for recomputation; measured entries are kept.
				if (this.indentAmounts.Count > 0)
				{
					foreach (w2u visibleLine in e.View.VisibleViewLines)
					{
						int amount;
						if (visibleLine.StartPosition > textPosition && this.indentAmounts.TryGetValue(visibleLine, out amount) && amount < 0)
						{
							this.indentAmounts.Remove(visibleLine);
						}
					}
				}
			}

			// Lazy defers creating the snapshot reader until its Value is first requested, and the
			// single reader variable is shared by ref across every line and lookback in this pass.
			Lazy<QuaneniaSoftware.Text.ITextBufferReader> lazies = new Lazy<QuaneniaSoftware.Text.ITextBufferReader>(new Func<QuaneniaSoftware.Text.ITextBufferReader>(this.CreateReader));
			QuaneniaSoftware.Text.ITextBufferReader textBufferReader = null;

			// Lines are filled top-down, so each inherited lookup can use the entries just cached
			// for the lines above it.
			foreach (w2u w2U in e.View.VisibleViewLines)
			{
				if (this.indentAmounts.ContainsKey(w2U))
				{
					continue;
				}
				if (w2U.zZU(lazies, ref textBufferReader) < w2U.CharacterCount)
				{
					this.indentAmounts[w2U] = w2U.IndentAmount;
				}
				else
				{
					// The amount is stored complemented to mark it as inherited.
					this.indentAmounts[w2U] = ~this.GetPrecedingIndentAmount(w2U, lazies, ref textBufferReader);
				}
			}
		}

		private void UpdateIsActive()
		{
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IPrinterView printerView = this.View as QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IPrinterView;
			base.IsActive = (printerView != null ? printerView.SyntaxEditor.PrintSettings.AreIndentationGuidesVisible : this.View.SyntaxEditor.AreIndentationGuidesVisible);
		}

		/// <summary>
		/// Called when the manager is closed.
		/// </summary>
		protected override void OnClosed()
		{
			// Detaches the layout handler so the closed manager no longer updates its cache.
			this.View.TextAreaLayout -= new EventHandler<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextViewTextAreaLayoutEventArgs>(this.OnTextAreaLayout);

			if (this.guideAdornment != null)
			{
				this.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, this.guideAdornment);
			}
			this.guideAdornment = null;
			base.OnClosed();
		}

		/// <contentfrom cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation.AdornmentManagerBase{TView}.OnIsActiveChanged" />
		protected override void OnIsActiveChanged()
		{
			this.View.InvalidateRender();
		}

		private QuaneniaSoftware.Text.ITextBufferReader CreateReader()
		{
			// The reader starts at offset 0 of the view's current snapshot.
			return this.View.CurrentSnapshot.GetReader(0).BufferReader;
		}
	}
}
