using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {

	/// <summary>
	/// Represents a row of <see cref="DockableToolBar" /> instances within a <see cref="BarDockArea"/>.
	/// </summary>
	public class DockableToolBarRow : UIElement {

		/// <summary>
		/// One entry per laid-out row, rebuilt by every measure pass; ArrangeOverride reads it, so
		/// arrange must follow measure. With wrapping, odd entries hold the gap between toolbar
		/// rows rather than a row of toolbars.
		/// </summary>
		private readonly List<int> internalRowHeightList = new List<int>();

		/// <summary>
		/// Initializes a new instance of the <see cref="DockableToolBarRow"/> class.
		/// </summary>
		public DockableToolBarRow() { }
		
		/// <summary>
		/// Gathers links whose VisibleResolved is true, keeping only those whose VisibleCore equals
		/// the flag. The score is the seconds since a link last ran, so visible links come back
		/// highest score first and the least recently used is hidden first; hidden links come back
		/// lowest score first, so the most recently used is restored first.
		/// </summary>
		internal BarCommandLinkCollection GetAllCommandLinksByFrequencyScore(bool visible) {
			var result = new BarCommandLinkCollection(null, false);
			foreach (DockableToolBar toolbar in this.ToolBars) {
				foreach (BarCommandLink commandLink in toolbar.CommandLinks) {
					if (!commandLink.VisibleResolved) continue;

					if (commandLink.VisibleCore == visible) 
						result.Add(commandLink);
				}
			}

			// Sort by frequency score
			result.Sort(new FrequencyScoreComparer(!visible));

			return result;
		}

		/// <summary>
		/// Sums every toolbar end to end along both axes, with one margin before each toolbar and
		/// one after the last. For two toolbars 100 and 80 wide with a margin of 2, the width is 2
		/// + 102 + 82 = 186.
		/// </summary>
		internal Size GetTotalToolBarSize() {
			int toolBarExtentMargin = this.ScaleLogicalValue(this.DockArea.BarManager.RendererResolved.ToolBarExtentMargin);
			var result = new Size(toolBarExtentMargin, toolBarExtentMargin);
			foreach (DockableToolBar toolBar in this.ToolBars) {
				result.Width += toolBar.DesiredSize.Width + toolBarExtentMargin;
				result.Height += toolBar.DesiredSize.Height + toolBarExtentMargin;
			}
			return result;
		}

		/// <summary>
		/// Only the first toolbar is checked, because the row is sorted by docked column and a
		/// full-row toolbar is expected to fill the row alone.
		/// </summary>
		internal bool HasFullRowToolBar {
			get {
				if (this.ToolBars.Count > 0)
					return this.ToolBars[0].RequiresFullRow;

				return false;
			}
		}

		internal void NotifyCommandLinksUseCachedMeasurement() {
			foreach (DockableToolBar toolBar in this.ToolBars) 
				toolBar.NotifyCommandLinksUseCachedMeasurement();
		}

		/// <summary>
		/// When overridden in a derived class, enables derived classes to perform their own custom arrange layout operation.
		/// </summary>
		/// <param name="finalSize">The <see cref="T:System.Drawing.Size" /> value that was provided to the <see cref="M:Arrange" /> method and represents the final size available to use in the layout operation.</param>
		/// <returns>
		/// A <see cref="T:System.Drawing.Size" /> value that represents the actual size that was used during the arrange operation. This value should always be less than or equal to the <paramref name="finalSize" /> value.
		/// </returns>
		protected override Size ArrangeOverride(Size finalSize) {
			// Depends on internalRowHeightList from the last measure, and on LayoutRowIndex set
			// for every toolbar during that pass.
			int toolBarExtentMargin = this.ScaleLogicalValue(this.DockArea.BarManager.RendererResolved.ToolBarExtentMargin);

			// Sort toolbars by Location
			this.ToolBars.SortByDockedOrder();

			// An empty row arranges nothing but still reports the full final size.
			if (this.ToolBars.Count > 0) {
				int curPos = 0;

				for (int thisRow = 0; thisRow < this.internalRowHeightList.Count; thisRow++) {
					// Find extents of the toolbars in this row
					int firstToolBar = -1;
					int lastToolBar = -1;
					// Toolbars sharing a row index sit next to each other after the sort by docked
					// column, so the first and last match bound one contiguous run.
					for (int loop = 0; loop < this.ToolBars.Count; loop++) {
						if (this.ToolBars[loop].LayoutRowIndex == thisRow) {
							if (firstToolBar == -1) firstToolBar = loop;
							lastToolBar = loop;
						}
					}

					if (this.DockArea.Orientation == Orientation.Horizontal) {
						// Horizontal (stacked in rows, left to right, top to bottom

						bool rightToLeft = this.DockArea.RightToLeft == RightToLeft.Yes;
						var rowRect = new Rectangle(0, curPos, finalSize.Width, this.internalRowHeightList[thisRow]);
						curPos += this.internalRowHeightList[thisRow];
						// Gap rows and rows with no toolbars only move curPos forward.
						if (firstToolBar != -1) {
							// Perform the actual layout
							int totalLength = toolBarExtentMargin;
							// Arrays are sized to the whole collection so they can be indexed by
							// position in ToolBars; only the firstToolBar..lastToolBar slots are
							// used.
							var toolBarLength = new int[this.ToolBars.Count];
							var frontMarginSize = new int[this.ToolBars.Count];
							for (int loop = firstToolBar; loop <= lastToolBar; loop++) {
								var toolBar = this.ToolBars[loop];
								toolBarLength[loop] = toolBar.DesiredSize.Width + toolBarExtentMargin;
								totalLength += toolBar.DesiredSize.Width + toolBarExtentMargin;
							}

							int toolBarDrawPos = 0;
							int toolBarColumnPos = rowRect.Top;
							var newRects = new Rectangle[this.ToolBars.Count];
							for (int loop = firstToolBar; loop <= lastToolBar; loop++) {
								var toolBar = this.ToolBars[loop];

								// Measure desired front margin (move to left to make room for full-height toolbars, etc)
								frontMarginSize[loop] = (toolBar.DockedColumn - toolBarDrawPos);

								// Arrange toolbar
								if (toolBar.RequiresFullRow) {
									newRects[loop] = new Rectangle(rowRect.Left + toolBarExtentMargin, rowRect.Top, rowRect.Width - (2 * toolBarExtentMargin), rowRect.Height);
									// Pushes the draw position to the row end, so anything after a
									// full-row toolbar overflows at once.
									toolBarDrawPos = rowRect.Width;
								}
								else {
									toolBarDrawPos = Math.Max(toolBarDrawPos, toolBar.DockedColumn);

									// Adjust Front Margins inside the middle for overlap
									int overLap = toolBarDrawPos + toolBarLength[loop] + toolBarExtentMargin - rowRect.Width;
									if (overLap > 0) {
										// Remove overlap from the front margin if possible
										if (frontMarginSize[loop] > 0) {
											int adjust = Math.Min(frontMarginSize[loop], overLap);
											toolBarDrawPos -= adjust;
											overLap -= adjust;
											frontMarginSize[loop] -= adjust;
										}

										// Adjust all front margins after the last fixed position
										for (int pos = loop - 1; pos >= firstToolBar; pos--) {
											if (overLap > 0) {
												if (frontMarginSize[pos] > 0) {
													int adjust = Math.Min(frontMarginSize[pos], overLap);
													toolBarDrawPos -= adjust;
													overLap -= adjust;
													frontMarginSize[pos] -= adjust;

													// Adjust the UI elements
													for (var elementLoop = pos; elementLoop < loop; elementLoop++) {
														var elementRect = newRects[elementLoop];
														elementRect.X -= adjust;
														newRects[elementLoop] = elementRect;
													}
												}
											}
											else break;
										}
									}

									// In right-to-left layout the same offset is measured from the
									// right edge, so the first toolbar lies at the far right.
									int toolBarX = rightToLeft ? rowRect.Right - toolBarDrawPos - toolBarLength[loop] : rowRect.Left + toolBarExtentMargin + toolBarDrawPos;
									// Centres the toolbar across the row and takes off the
									// trailing margin that toolBarLength included.
									newRects[loop] = new Rectangle(toolBarX, toolBarColumnPos + ((rowRect.Height - toolBar.DesiredSize.Height) / 2), toolBarLength[loop] - toolBarExtentMargin, toolBar.DesiredSize.Height);
									toolBarDrawPos += toolBarLength[loop];
								}
							}

							for (int loop = firstToolBar; loop <= lastToolBar; loop++) 
								this.ToolBars[loop].Arrange(newRects[loop]);
						}
					}
					else {
						// Vertical (stacked in rows, top to bottom, left to right

						var rowRect = new Rectangle(curPos, 0, this.internalRowHeightList[thisRow], finalSize.Height);
						curPos += this.internalRowHeightList[thisRow];
						if (firstToolBar != -1) {
							// Perform the actual layout
							int totalLength = toolBarExtentMargin;
							var toolBarLength = new int[this.ToolBars.Count];
							var frontMarginSize = new int[this.ToolBars.Count];
							for (int loop = firstToolBar; loop <= lastToolBar; loop++) {
								var toolBar = this.ToolBars[loop];
								toolBarLength[loop] = toolBar.DesiredSize.Height + toolBarExtentMargin;
								totalLength += toolBar.DesiredSize.Height + toolBarExtentMargin;
							}

							int toolBarColumnPos = rowRect.Left;
							int toolBarDrawPos = rowRect.Top;
							var newRects = new Rectangle[this.ToolBars.Count];
							for (int loop = firstToolBar; loop <= lastToolBar; loop++) {
								var toolBar = this.ToolBars[loop];

								// Measure desired front margin (move to left to make room for full-height toolbars, etc)
								frontMarginSize[loop] = (toolBar.DockedColumn - toolBarDrawPos);

								// Arrange toolbar
								if (toolBar.RequiresFullRow) {
									// A full-column toolbar here leaves toolBarDrawPos untouched;
									// it is set from the rectangle's bottom below, like every
									// other toolbar.
									newRects[loop] = new Rectangle(rowRect.Left, rowRect.Top + toolBarExtentMargin, rowRect.Width, rowRect.Height - (2 * toolBarExtentMargin));
								}
								else {
									toolBarDrawPos = Math.Max(toolBarDrawPos, toolBar.DockedColumn);

									// Adjust Front Margins inside the middle for overlap
									int overLap = toolBarDrawPos + toolBarLength[loop] + toolBarExtentMargin - rowRect.Height;
									if (overLap > 0) {
										// Remove overlap from the front margin if possible
										if (frontMarginSize[loop] > 0) {
											int adjust = Math.Min(frontMarginSize[loop], overLap);
											toolBarDrawPos -= adjust;
											overLap -= adjust;
											frontMarginSize[loop] -= adjust;
										}

										// Adjust all front margins after the last fixed position
										for (int pos = loop - 1; pos >= firstToolBar; pos--) {
											if (overLap <= 0) break;
											if (frontMarginSize[pos] > 0) {
												int adjust = Math.Min(frontMarginSize[pos], overLap);
												toolBarDrawPos -= adjust;
												overLap -= adjust;
												frontMarginSize[pos] -= adjust;

												// Adjust the UI elements
												for (var elementLoop = pos; elementLoop < loop; elementLoop++) {
													var elementRect = newRects[elementLoop];
													elementRect.Y -= adjust;
													newRects[elementLoop] = elementRect;
												}
											}
										}
									}

									newRects[loop] = new Rectangle(rowRect.Left + ((rowRect.Width - toolBar.DesiredSize.Width) / 2), rowRect.Top + toolBarExtentMargin + toolBarDrawPos, toolBar.DesiredSize.Width, toolBarLength[loop] - toolBarExtentMargin);
								}

								// Unlike the horizontal branch, the next toolbar starts at this
								// rectangle's absolute bottom, which already contains rowRect.Top
								// and the margin.
								toolBarDrawPos = newRects[loop].Bottom;
							}

							for (int loop = firstToolBar; loop <= lastToolBar; loop++)
								this.ToolBars[loop].Arrange(newRects[loop]);
						}
					}
				}
			}

			return finalSize;
		}

		/// <summary>
		/// Creates the <see cref="UIElement.Children"/> collection.
		/// </summary>
		/// <returns>
		/// A <see cref="UIElementCollection"/> instance that will contain the children of the <see cref="IUIElement"/>.
		/// </returns>
		protected override IList CreateChildren() {
			return new DockableToolBarRowDockableToolBarCollection(this);
		}

		/// <summary>
		/// Gets the <see cref="BarDockArea"/> that holds this row.
		/// </summary>
		public BarDockArea DockArea {
			get { return ((ILogicalTreeNode)this).Parent as BarDockArea; }
		}

		/// <summary>
		/// Gets the row index in the <see cref="BarDockArea.Rows"/> collection.
		/// </summary>
		public int Index {
			get {
				var dockArea = this.DockArea;
				return dockArea == null ? -1 : dockArea.Rows.IndexOf(this);
			}
		}

		/// <summary>
		/// When overridden in a derived class, measures the size needed to accommodate the element's child elements.
		/// </summary>
		/// <param name="g">The graphics device interface instance to use for size calculations.</param>
		/// <param name="availableSize">The size that was available to the <see cref="UIElement.Children"/>.</param>
		/// <returns>
		/// A <see cref="Size"/> value that represents the length and height of size an element should request.
		/// </returns>
		/// <remarks>
		/// Derived classes should override <see cref="MeasureOverride"/> to provide their own measure pass.  The
		/// <see cref="UIElement.SetDesiredSize"/> method can also be used to have the desired size set automatically to
		/// the minimum required size to contain internal children without clipping.
		/// </remarks>
		protected override Size MeasureOverride(Graphics g, Size availableSize) {
			// Takes the first toolbar's layout style for the whole row. Horizontal keeps one row
			// and hides or shows commands to fit; any other style shows every command and wraps
			// toolbars onto extra rows.
			var renderer = this.DockArea.RendererResolved;
			int sepWidth = this.ScaleLogicalValue(renderer.ToolBarSeparatorExtent);
			int baseEdgeSize = this.ScaleLogicalValue(renderer.ToolBarAscentMargin);
			int toolBarExtentMargin = this.ScaleLogicalValue(renderer.ToolBarExtentMargin);
			var result = new Size(0, 0);

			// Cleared before anything is added so stale rows from an earlier pass never reach
			// arrange.
			this.internalRowHeightList.Clear();

			// Measure children
			base.MeasureOverride(g, availableSize);

			// Get the behavior from the first toolbar
			BarControlLayoutStyle layoutStyle = (this.ToolBars.Count > 0)
				? ((IBarControl)this.ToolBars[0]).LayoutStyle
				: BarControlLayoutStyle.StackWithOverflow;

			// Resize overflow and size row rectangles
			if (this.DockArea.Orientation == Orientation.Horizontal) {
				// Horizontal (stacked in rows, left to right, top to bottom)
				if (layoutStyle == BarControlLayoutStyle.StackWithOverflow) {
					// Hide toolbar buttons if width extent is greater than available length
					int maxWidth = this.GetTotalToolBarSize().Width;
					if (maxWidth > availableSize.Width) {
						// Each pass hides the least used visible command and measures again. It
						// stops once the row fits or nothing visible remains, so a row that still
						// overflows is accepted.
						while (maxWidth > availableSize.Width) {
							// Get the list of visible command links
							var commandLinks = this.GetAllCommandLinksByFrequencyScore(true);
							if (commandLinks.Count == 0) break;

							// Remove the first command
							commandLinks[0].VisibleCore = false;

							// Need to invalidate the bar control since it already measured before we set this command's visible state to false
							commandLinks[0].BarControl.Invalidate(InvalidationLevels.Measure | InvalidationLevels.Arrange | InvalidationLevels.RenderAndPerformOpenAnimation, InvalidationTypes.LayoutAffected);

							base.MeasureOverride(g, availableSize);
							maxWidth = this.GetTotalToolBarSize().Width;
						}
					}

					// Show toolbar buttons if width extent is less than the available length
					else {
						// Each pass restores the most used hidden command, but only if its width,
						// plus a separator when it begins a group, still fits. The first one that
						// does not fit ends the loop, so lower-ranked commands are never tried
						// even if smaller.
						while (maxWidth < availableSize.Width) {
							// Get the list of hidden command links
							var commandLinks = this.GetAllCommandLinksByFrequencyScore(false);
							if (commandLinks.Count == 0) break;

							// Insert the first command if it will fit
							if (maxWidth + commandLinks[0].DesiredSize.Width + (commandLinks[0].BeginAGroup ? sepWidth : 0) > availableSize.Width)
								break;

							commandLinks[0].VisibleCore = true;

							// Need to invalidate the bar control since it already measured before we set this command's visible state to true
							commandLinks[0].BarControl.Invalidate(InvalidationLevels.Measure | InvalidationLevels.Arrange | InvalidationLevels.RenderAndPerformOpenAnimation, InvalidationTypes.LayoutAffected);

							base.MeasureOverride(g, availableSize);
							maxWidth = this.GetTotalToolBarSize().Width;
						}
					}

					// Measure row width
					result.Width = availableSize.Width;

					// Measure row height
					foreach (DockableToolBar child in this.ToolBars) {
						// With no wrapping every toolbar goes on row 0, and the row is as tall as
						// its tallest toolbar.
						child.LayoutRowIndex = 0;
						result.Height = Math.Max(result.Height, child.DesiredSize.Height);
					}
					this.internalRowHeightList.Add(result.Height);
				}
				else {
					// Ensure all commands are visible
					for (int loop = 0; loop < this.ToolBars.Count; loop++) {
						var toolBar = this.ToolBars[loop];
						if (toolBar.EnsureAllCommandLinksVisibleIfApplicable())
							toolBar.Invalidate(InvalidationLevels.Measure | InvalidationLevels.Arrange | InvalidationLevels.RenderAndPerformOpenAnimation, InvalidationTypes.LayoutAffected);
					}

					// Measure row width
					result.Width = availableSize.Width;

					// Measure row height
					int rowIndex = 0;
					int thisRowIndex = 0;
					int curColumnPos = toolBarExtentMargin;
					int rowHeight = 0;
					foreach (DockableToolBar child in this.ToolBars) {
						// Swap rows?
						if (++thisRowIndex > 1) {
							if (curColumnPos + child.DesiredSize.Width > availableSize.Width) {
								result.Height += rowHeight + baseEdgeSize;

								// Add a row
								internalRowHeightList.Add(rowHeight);
								internalRowHeightList.Add(baseEdgeSize);

								rowIndex += 2;
								thisRowIndex = 1;
								curColumnPos = toolBarExtentMargin;
								rowHeight = 0;
							}
						}

						child.LayoutRowIndex = rowIndex;
						curColumnPos += (child.DesiredSize.Width + toolBarExtentMargin);
						rowHeight = Math.Max(rowHeight, child.DesiredSize.Height);
					}

					// The final row gets no gap after it.
					result.Height += rowHeight;

					// Add the last row
					internalRowHeightList.Add(rowHeight);
				}
			}

			// Vertical (stacked in rows, top to bottom, left to right
			else {
				if (layoutStyle == BarControlLayoutStyle.StackWithOverflow) {
					// Hide toolbar buttons if height extent is greater than available length
					int maxHeight = this.GetTotalToolBarSize().Height;
					if (maxHeight > availableSize.Height) {
						while (maxHeight > availableSize.Height) {
							// Get the list of visible command links
							var commandLinks = this.GetAllCommandLinksByFrequencyScore(true);
							if (commandLinks.Count == 0) break;

							// Remove the first command
							commandLinks[0].VisibleCore = false;

							// Need to invalidate the bar control since it already measured before we set this command's visible state to false
							commandLinks[0].BarControl.Invalidate(InvalidationLevels.Measure | InvalidationLevels.Arrange | InvalidationLevels.RenderAndPerformOpenAnimation, InvalidationTypes.LayoutAffected);

							base.MeasureOverride(g, availableSize);
							maxHeight = this.GetTotalToolBarSize().Height;
						}
					}

					// Show toolbar buttons if height extent is less than the available length
					else {
						while (maxHeight < availableSize.Height) {
							// Get the list of hidden command links
							var commandLinks = this.GetAllCommandLinksByFrequencyScore(false);
							if (commandLinks.Count == 0) break;

							// Insert the first command if it will fit
							if (maxHeight + commandLinks[0].DesiredSize.Height + (commandLinks[0].BeginAGroup ? sepWidth : 0) > availableSize.Height)
								break;

							commandLinks[0].VisibleCore = true;

							// Need to invalidate the bar control since it already measured before we set this command's visible state to true
							commandLinks[0].BarControl.Invalidate(InvalidationLevels.Measure | InvalidationLevels.Arrange | InvalidationLevels.RenderAndPerformOpenAnimation, InvalidationTypes.LayoutAffected);

							base.MeasureOverride(g, availableSize);
							maxHeight = this.GetTotalToolBarSize().Height;
						}
					}

					// Measure row height
					result.Height = availableSize.Height;

					// Measure row width
					foreach (DockableToolBar child in this.ToolBars) {
						child.LayoutRowIndex = 0;
						result.Width = Math.Max(result.Width, child.DesiredSize.Width);
					}
					// In a vertical dock area each entry holds a column width, not a row height.
					this.internalRowHeightList.Add(result.Width);
				}
				else {
					// Ensure all commands are visible
					for (int loop = 0; loop < this.ToolBars.Count; loop++) {
						var toolBar = this.ToolBars[loop];
						if (toolBar.EnsureAllCommandLinksVisibleIfApplicable())
							toolBar.Invalidate(InvalidationLevels.Measure | InvalidationLevels.Arrange | InvalidationLevels.RenderAndPerformOpenAnimation, InvalidationTypes.LayoutAffected);
					}

					// Measure row height
					result.Height = availableSize.Height;

					// Measure row width
					int rowIndex = 0;
					int thisRowIndex = 0;
					int curRowPos = toolBarExtentMargin;
					int rowWidth = 0;
					foreach (DockableToolBar child in this.ToolBars) {
						// Swap rows?
						if (++thisRowIndex > 1) {
							if (curRowPos + child.DesiredSize.Height > availableSize.Height) {
								result.Width += rowWidth + baseEdgeSize;

								// Add a row
								internalRowHeightList.Add(rowWidth);
								internalRowHeightList.Add(baseEdgeSize);

								rowIndex += 2;
								thisRowIndex = 1;
								curRowPos = toolBarExtentMargin;
								rowWidth = 0;
							}
						}

						child.LayoutRowIndex = rowIndex;
						curRowPos += (child.DesiredSize.Height + toolBarExtentMargin);
						rowWidth = Math.Max(rowWidth, child.DesiredSize.Width);
					}

					result.Width += rowWidth;

					// Add the last row
					internalRowHeightList.Add(rowWidth);
				}
			}

			return result;
		}

		/// <summary>
		/// Gets the collection of <see cref="DockableToolBar" /> instances.
		/// </summary>
		public DockableToolBarRowDockableToolBarCollection ToolBars {
			get { return (DockableToolBarRowDockableToolBarCollection)((ILogicalTreeNode)this).Children; }
		}

		private class FrequencyScoreComparer : IComparer {
			private readonly bool reverseOrder;
			/// <summary>
			/// The time is fixed once so every comparison in one sort scores against the same
			/// moment and the order stays consistent.
			/// </summary>
			private readonly DateTime compareTime;
			
			internal FrequencyScoreComparer(bool reverseOrder) {
				compareTime = DateTime.Now;
				this.reverseOrder = reverseOrder;
			}

			public int Compare(object x, object y) {
				// Equal references sort as a tie, which list sorting may require.
				if ((x.Equals(y))) return 0;

				var xCommandLink = (BarCommandLink)x;
				var yCommandLink = (BarCommandLink)y;

				double xScore = xCommandLink.GetFrequencyScore(compareTime);
				double yScore = yCommandLink.GetFrequencyScore(compareTime);

				int retVal = xScore.CompareTo(yScore);

				// Default order must consider original index if all scores are equal to preserve default order (important for width measuring and visiblity swapping)
				if (retVal == 0) {
					int xIndex = xCommandLink.BarControl.CommandLinks.IndexOf(xCommandLink);
					int yIndex = yCommandLink.BarControl.CommandLinks.IndexOf(yCommandLink);
					retVal = xIndex.CompareTo(yIndex);
				}
				
				// Default order is highest score first. Passing true keeps the ascending order.
				return this.reverseOrder ? retVal : -retVal;
			}
		}

	}


	/// <summary>
	/// Represents a collection of <see cref="DockableToolBarRow" /> instances.
	/// </summary>
	public class DockableToolBarRowCollection : UIElementCollection {
		/// <summary>
		/// Initializes a new instance of the <see cref="DockableToolBarRowCollection"/> class.
		/// </summary>
		internal DockableToolBarRowCollection(IUIElement owner)
			: base(owner) { }

		/// <summary>
		/// Adds an object to the end of the collection.
		/// </summary>
		internal void AddInternal(DockableToolBarRow value) {
			this.AddCore(value);
		}

		/// <summary>
		/// Inserts an element into the collection at the specified index.
		/// </summary>
		internal void InsertInternal(int index, DockableToolBarRow value) {
			this.InsertCore(index, value);
		}

		/// <summary>
		/// Removes the specified object from the collection.
		/// </summary>
		internal void RemoveInternal(DockableToolBarRow value) {
			this.RemoveCore(value);
		}

		/// <summary>
		/// Gets the element at the specified index.
		/// </summary>
		/// <returns>The element at the specified index.</returns>
		public new DockableToolBarRow this[int index] {
			get { return (DockableToolBarRow)this.InnerList[index]; }
		}
	}


	/// <summary>
	/// Represents a collection of <see cref="DockableToolBar" /> instances.
	/// </summary>
	public class DockableToolBarRowDockableToolBarCollection : UIElementCollection {
		/// <summary>
		/// Initializes a new instance of the <see cref="DockableToolBarRowDockableToolBarCollection"/> class.
		/// </summary>
		internal DockableToolBarRowDockableToolBarCollection(IUIElement owner)
			: base(owner) { }

		/// <summary>
		/// Adds an object to the end of the collection.
		/// </summary>
		internal void AddInternal(DockableToolBar value) {
			this.AddCore(value);
		}

		/// <summary>
		/// Removes the specified object from the collection.
		/// </summary>
		internal void RemoveInternal(DockableToolBar value) {
			this.RemoveCore(value);
		}

		/// <summary>
		/// Sorts the list in place. Toolbar indices taken before a sort are no longer valid after
		/// it.
		/// </summary>
		internal void SortByDockedOrder() {
			// Sort by column
			this.InnerList.Sort(new DockedOrderComparer(this));
		}

		/// <summary>
		/// Gets the element at the specified index.
		/// </summary>
		/// <returns>The element at the specified index.</returns>
		public new DockableToolBar this[int index] {
			get { return (DockableToolBar)this.InnerList[index]; }
		}

		/// <summary>
		/// Copies the elements of the <see cref="DockableToolBarRowDockableToolBarCollection"/> to a new array.
		/// </summary>
		/// <returns>A <see cref="T:DockableToolBar[]"/> containing copies of the elements of the <see cref="DockableToolBarRowDockableToolBarCollection"/>.</returns>
		public DockableToolBar[] ToArray() {
			return (DockableToolBar[])this.InnerList.ToArray(typeof(DockableToolBar));
		}

		private class DockedOrderComparer : IComparer {
			private readonly BarManager barManager;

			internal DockedOrderComparer(DockableToolBarRowDockableToolBarCollection collection) {
				var owner = collection.OwnerCore as DockableToolBarRow;
				if (owner != null && owner.DockArea != null)
					this.barManager = owner.DockArea.BarManager;
			}

			/// <summary>
			/// Order is docked column first, then position in the bar manager's toolbar list, then
			/// current left edge.
			/// </summary>
			public int Compare(object x, object y) {
				var xToolBar = (DockableToolBar)x;
				var yToolBar = (DockableToolBar)y;

				int result = xToolBar.DockedColumn.CompareTo(yToolBar.DockedColumn);
				if (result != 0)
					return result;

				// The bar manager is null when the row has no dock area, and that step is then
				// skipped.
				if (this.barManager != null) {
					result = this.barManager.DockableToolBars.IndexOf(xToolBar).CompareTo(this.barManager.DockableToolBars.IndexOf(yToolBar));
					if (result != 0)
						return result;
				}

				var xBounds = xToolBar.Bounds;
				return xBounds.Left.CompareTo(yToolBar.Bounds.Left);
			}
		}
	}

} // QuaneniaSoftware.UI.WinForms.Controls.Bars
