/*
 * Lays out a bar control's command links in rows or columns and draws the separators between link
 * groups. It also creates and destroys the four dock areas, tracks design-time renderer
 * registration, finishes component initialization and keeps the command category lists current.
 * ArrangeMeasureCommandLinks runs in two passes over the same ArrayList. A pass with a Graphics
 * measures the links, records each row's thickness and sets each link's LayoutRowIndex. A pass
 * without one reads those records back to place the links. DrawToolBarCommandLinkSeparators uses
 * the same row records and indexes, so it must follow both passes.
 */
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using Microsoft.Win32;
using QuaneniaSoftware.Win32;
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Bars;
using System.Security.Principal;
using QuaneniaSoftware.UI.WinForms.Services;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	public partial class BarManager : Component, ICommandTarget, ISupportInitialize, IWeakEventListener
	{
		/// <summary>
		/// With a non-null g this measures: it clears rowAscents and refills it with one entry per
		/// row (its thickness across the flow) and, after a wrap at a group break, an extra entry
		/// holding the separator extent. With g null it arranges, reading those same entries in the
		/// same order. Example: rows 22 and 24 split by a group wrap, then a plain wrap to a row of
		/// 20, give [22, 4, 24, 20] with separator 4. The returned cross size is 70, and the links
		/// in those rows get LayoutRowIndex 0, 2 and 3.
		/// </summary>
		internal static Size ArrangeMeasureCommandLinks(Graphics g, IBarControl barControl, Rectangle bounds, ArrayList rowAscents) {
            var dpiScaleFactor = ((IDpiAwareElement)barControl).DpiScaleFactor;

            // Only used in the vertical branch, where popup-menu display styles stretch each link
            // across the full width.
            bool isVertical = barControl.DisplayStyle.IsPopupMenu();

            // Calculate the max ascent of each row
            int maxAscent = 0;
            int rowAscentIndex = 0;
            int ascentLineSum = 0, maxLineSum = 0;
            bool isNotFirstLine = false, isStartingNewGroup = false;

            // Calculate separator extent values
            int separatorExtent = (barControl.IsOnPopup ? QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.ScaleInt32(barControl.RendererResolved.MenuSeparatorHeight, dpiScaleFactor) : QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.ScaleInt32(barControl.RendererResolved.ToolBarSeparatorExtent, dpiScaleFactor));

            // Calculate if flow layout is enabled
            var isFlowLayout = barControl.LayoutStyle == BarControlLayoutStyle.Flow;

            // Determine if it's on a popup menu
            var isOnPopup = barControl.IsOnPopup;

            // Determine if RTL
            var isRightToLeft = barControl.IsRightToLeft;

            // Calculate the wrap offset
            var wrapOffset = (barControl.LayoutOrientation == Orientation.Horizontal ? (isRightToLeft ? bounds.Left : bounds.Right) : bounds.Bottom);
            if ((isFlowLayout) && (barControl is BarMenuControl)) {
                var menuControl = (BarMenuControl)barControl;
                if (menuControl.ToolBarStyledMenuWrapWidth > 0) {
                    // A flow-layout menu with a positive wrap width instead wraps at that scaled
                    // width measured from the left or top of the bounds.
                    wrapOffset = (barControl.LayoutOrientation == Orientation.Horizontal ? bounds.Left : bounds.Top) + QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.ScaleInt32(menuControl.ToolBarStyledMenuWrapWidth, dpiScaleFactor);
                }
            }

            if (g != null)
                rowAscents.Clear();
            else {
                // Arrange pass with no measured rows (for example, arrange called before any
                // measure) returns an empty size without touching the links.
                if (rowAscentIndex >= rowAscents.Count)
                    return new System.Drawing.Size(0, 0);
                // The arrange pass starts with the first row's recorded thickness and moves the
                // index past it.
                maxAscent = (int)rowAscents[rowAscentIndex++];
            }

            if (barControl.LayoutOrientation == Orientation.Horizontal) {
                if (g != null) {
                    // Every visible link is measured before any placement so the longest link is
                    // known up front.
                    foreach (BarCommandLink link in barControl.CommandLinks) {
                        if (link.VisibleCore) {
                            link.Measure(g, bounds.Size);
                            maxLineSum = Math.Max(link.DesiredSize.Width, maxLineSum);
                        }
                    }
                    // Rectangle is a value type, so this widening is local. Later uses of bounds
                    // here, such as the right-to-left start and the wrap checks, see it, but
                    // wrapOffset was already fixed above.
                    bounds.Width = Math.Max(maxLineSum, bounds.Width);
                }

                if (barControl.CommandLinks.Count > 0) {
                    var xPos = (isRightToLeft ? bounds.Right : bounds.Left);
                    var yPos = bounds.Top;

                    // Layout / measure each link
                    foreach (BarCommandLink link in barControl.CommandLinks) {
                        // The flag is ORed in even for hidden links, so a group start on a hidden
                        // link carries over to the next visible link.
                        isStartingNewGroup |= link.BeginAGroup;
                        if (link.VisibleCore) {
                            // A separator is only considered between visible links, never before
                            // the first one.
                            if ((isNotFirstLine) && (isStartingNewGroup)) {
                                bool layoutWrap = false;
                                if (isFlowLayout) {
                                    if (!isRightToLeft)
                                        layoutWrap = (xPos > bounds.Left ? (!(isOnPopup) ? (xPos + separatorExtent + link.DesiredSize.Width > wrapOffset) : (true)) : (false));
                                    else
                                        layoutWrap = (xPos < bounds.Right ? (!(isOnPopup) ? (xPos - separatorExtent - link.DesiredSize.Width < wrapOffset) : (true)) : (false));
                                }

                                // A wrap at a group break consumes two list entries, the row
                                // thickness and then the separator gap, so the next row starts
                                // below both.
                                if (layoutWrap) {
                                    xPos = (isRightToLeft ? bounds.Right : bounds.Left);
                                    yPos += maxAscent + separatorExtent;
                                    maxLineSum = Math.Max(ascentLineSum, maxLineSum);
                                    ascentLineSum = 0;
                                    if (g != null) {
                                        // The measure pass stores the finished row and the
                                        // separator as separate entries and resets the running
                                        // thickness for the new row.
                                        rowAscents.Add(maxAscent);
                                        rowAscents.Add(separatorExtent);
                                        maxAscent = 0;
                                        rowAscentIndex += 2;
                                    }
                                    else {
                                        // The arrange pass skips the separator entry and loads the
                                        // next row's thickness, mirroring the += 2 of the measure
                                        // pass.
                                        rowAscentIndex++;
                                        if (rowAscentIndex < rowAscents.Count)
                                            maxAscent = (int)rowAscents[rowAscentIndex++];
                                    }
                                }
                                else {
                                    // Without a wrap the separator takes up space along the
                                    // current row and counts toward its length.
                                    xPos += (isRightToLeft ? -1 : 1) * separatorExtent;
                                    ascentLineSum += separatorExtent;
                                }
                            }
                            isStartingNewGroup = false;

                            bool isWrapping = false;
                            // Plain overflow wrap: a link that would pass wrapOffset moves to a
                            // new row unless it already starts one.
                            if (isFlowLayout)
                                isWrapping = (isRightToLeft == false) ? (xPos > bounds.Left ? (xPos + link.DesiredSize.Width > wrapOffset) : (false)) : (xPos < bounds.Right ? (xPos - link.DesiredSize.Width < wrapOffset) : (false));

                            // Unlike a group wrap, this adds only one entry, so no separator gap
                            // sits between the two rows.
                            if (isWrapping) {
                                xPos = (isRightToLeft ? bounds.Right : bounds.Left);
                                yPos += maxAscent;
                                maxLineSum = Math.Max(ascentLineSum, maxLineSum);
                                ascentLineSum = 0;
                                if (g != null) {
                                    rowAscents.Add(maxAscent);
                                    maxAscent = 0;
                                    rowAscentIndex++;
                                }
                                else if (rowAscentIndex < rowAscents.Count)
                                    maxAscent = (int)rowAscents[rowAscentIndex++];
                            }

                            // In right-to-left flow xPos is the right edge of the free space, so
                            // the link's width is subtracted first to place its right edge there.
                            if (isRightToLeft == true)
                                xPos -= link.DesiredSize.Width;

                            // Each link is centered across its row: a 16-pixel link in a 24-pixel
                            // row gets y = yPos + 4.
                            if (g == null)
                                link.Arrange(new Rectangle(xPos, yPos + (maxAscent - link.DesiredSize.Height) / 2, link.DesiredSize.Width, link.DesiredSize.Height));

                            isNotFirstLine = true;
                            if (isRightToLeft == false)
                                xPos += link.DesiredSize.Width;
                            ascentLineSum += link.DesiredSize.Width;
                            // Only the measure pass grows the row thickness; in the arrange pass
                            // it stays at the recorded value.
                            if (g != null)
                                maxAscent = Math.Max(maxAscent, link.DesiredSize.Height);
                        }
                        // Every link, hidden ones included, records which list entry its row
                        // starts at; separator drawing depends on this.
                        if (g != null)
                            link.LayoutRowIndex = rowAscentIndex;
                    }
                }
                else
                    ascentLineSum = QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.ScaleInt32(20, dpiScaleFactor);

                // An empty last row falls back to a scaled thickness of 20 so the bar never
                // collapses.
                if (maxAscent == 0)
                    maxAscent = QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.ScaleInt32(20, dpiScaleFactor);

                maxLineSum = Math.Max(ascentLineSum, maxLineSum);
                // The last row has no wrap after it, so its thickness is added here. In the
                // arrange pass the list is already complete.
                if (g != null)
                    rowAscents.Add(maxAscent);

                // Length is the longest row. Thickness is the sum of all list entries, rows and
                // separator gaps alike.
                Size result = new Size(maxLineSum, 0);
                foreach (int currentAscent in rowAscents)
                    result.Height += currentAscent;
                return result;
            }
            else {
                // Vertical layout mirrors the horizontal one: rows become columns that flow
                // downward from the top, and new columns are placed leftward from bounds.Right.
                // The recorded entries are column widths.
                if (g != null) {
                    foreach (BarCommandLink link in barControl.CommandLinks) {
                        if (link.VisibleCore) {
                            link.Measure(g, bounds.Size);
                            maxLineSum = Math.Max(link.DesiredSize.Height, maxLineSum);
                        }
                    }
                    bounds.Height = Math.Max(maxLineSum, bounds.Height);
                }

                if (barControl.CommandLinks.Count > 0) {
                    int xPos = bounds.Right;
                    int yPos = bounds.Top;

                    // Layout / measure each link
                    foreach (BarCommandLink link in barControl.CommandLinks) {
                        isStartingNewGroup |= link.BeginAGroup;
                        if (link.VisibleCore) {
                            if ((isNotFirstLine) && (isStartingNewGroup)) {
                                // Same wrap rule as the horizontal case: not at the top of a
                                // column, and always on a popup or when separator plus link would
                                // pass wrapOffset.
                                if ((isFlowLayout) && (yPos > bounds.Top) && ((isOnPopup == true) || (yPos + separatorExtent + link.DesiredSize.Height > wrapOffset))) {
                                    yPos = bounds.Top;
                                    // Moving to the next column steps left past the finished
                                    // column and the separator gap.
                                    xPos -= maxAscent + separatorExtent;
                                    maxLineSum = Math.Max(ascentLineSum, maxLineSum);
                                    ascentLineSum = 0;
                                    if (g != null) {
                                        rowAscents.Add(maxAscent);
                                        rowAscents.Add(separatorExtent);
                                        maxAscent = 0;
                                        rowAscentIndex += 2;
                                    }
                                    else {
                                        rowAscentIndex++;
                                        if (rowAscentIndex < rowAscents.Count)
                                            maxAscent = (int)rowAscents[rowAscentIndex++];
                                    }
                                }
                                else {
                                    yPos += separatorExtent;
                                    ascentLineSum += separatorExtent;
                                }
                            }
                            isStartingNewGroup = false;

                            // Plain overflow wrap to a new column without a separator entry.
                            if ((isFlowLayout) && (yPos > bounds.Top) && (yPos + link.DesiredSize.Height > wrapOffset)) {
                                yPos = bounds.Top;
                                xPos -= maxAscent;
                                maxLineSum = Math.Max(ascentLineSum, maxLineSum);
                                ascentLineSum = 0;
                                if (g != null) {
                                    rowAscents.Add(maxAscent);
                                    maxAscent = 0;
                                    rowAscentIndex++;
                                }
                                else if (rowAscentIndex < rowAscents.Count)
                                    maxAscent = (int)rowAscents[rowAscentIndex++];
                            }

                            if (g == null) {
                                // Popup-menu styles give each link the whole width of the bounds.
                                // Otherwise the link is centered in its column, which spans from
                                // xPos - maxAscent to xPos. With xPos 100, column 24 and link 16,
                                // the link gets x = 80.
                                if (isVertical)
                                    link.Arrange(new Rectangle(bounds.Left, yPos, bounds.Width, link.DesiredSize.Height));
                                else
                                    link.Arrange(new Rectangle(xPos - maxAscent + (maxAscent - link.DesiredSize.Width) / 2, yPos, link.DesiredSize.Width, link.DesiredSize.Height));
                            }

                            isNotFirstLine = true;
                            yPos += link.DesiredSize.Height;
                            ascentLineSum += link.DesiredSize.Height;
                            if (g != null)
                                maxAscent = Math.Max(maxAscent, link.DesiredSize.Width);
                        }
                        // The row index is set for hidden links too, as in the horizontal branch.
                        if (g != null)
                            link.LayoutRowIndex = rowAscentIndex;
                    }
                }
                else
                    ascentLineSum = QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.ScaleInt32(20, dpiScaleFactor);

                if (maxAscent == 0)
                    maxAscent = QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.ScaleInt32(20, dpiScaleFactor);

                maxLineSum = Math.Max(ascentLineSum, maxLineSum);
                if (g != null)
                    rowAscents.Add(maxAscent);

                // Length is the tallest column and width is the sum of all column and separator
                // entries.
                Size result = new Size(0, maxLineSum);
                foreach (int currentAscent in rowAscents)
                    result.Width += currentAscent;
                return result;
            }
        }
		/// <summary>
		/// Draws a separator before each visible link that follows a group start. It reads the rows
		/// recorded by the measure pass and the link bounds set by the arrange pass, so it must run
		/// after both with the same list.
		/// </summary>
		internal static void DrawToolBarCommandLinkSeparators(PaintEventArgs e, IBarControl barControl, Rectangle bounds, ArrayList commandLinkRowAscents) {
            var dpiScaleFactor = ((IDpiAwareElement)barControl).DpiScaleFactor;
            var renderer = barControl.RendererResolved;
            bool showSeparator = false, handledFirstLink = false;
            int rowAscentIndex = 0;

            // Calculate separator extent values
            int separatorExtent = (barControl.IsOnPopup ? QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.ScaleInt32(renderer.MenuSeparatorHeight, dpiScaleFactor) : QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.ScaleInt32(renderer.ToolBarSeparatorExtent, dpiScaleFactor));

            if (barControl.LayoutOrientation == Orientation.Horizontal) {
                // Draw the separator between the links
                bool isRightToLeft = barControl.IsRightToLeft;
                int yPos = bounds.Top;
                foreach (BarCommandLink link in barControl.CommandLinks) {
                    showSeparator |= link.BeginAGroup;
                    // When a link's row index moves ahead, the row that ended is added to yPos. A
                    // jump of 2 means a separator entry also lies between the rows and is added
                    // too.
                    if (link.LayoutRowIndex > rowAscentIndex) {
                        yPos += (int)commandLinkRowAscents[rowAscentIndex];
                        if (link.LayoutRowIndex - rowAscentIndex == 2)
                            yPos += (int)commandLinkRowAscents[rowAscentIndex + 1];
                        rowAscentIndex = link.LayoutRowIndex;
                    }

                    if (link.VisibleCore) {
                        if ((handledFirstLink) && (showSeparator)) {
                            Rectangle sepBounds;
                            Orientation orientation;
                            // A link at the left edge starts a new row after a group wrap. Its
                            // separator runs horizontally across the whole width in the gap just
                            // above the row.
                            if (link.Bounds.Left == bounds.Left) {
                                sepBounds = new Rectangle(bounds.Left, yPos - separatorExtent, bounds.Width, separatorExtent);
                                orientation = Orientation.Horizontal;
                            }
                            else {
                                // Otherwise the separator is a vertical strip in the gap beside
                                // the link: left of it in left-to-right, right of it in
                                // right-to-left. Its height is the link's row thickness.
                                sepBounds = new Rectangle((!isRightToLeft ? link.Bounds.Left - separatorExtent : link.Bounds.Right), yPos, separatorExtent, (int)commandLinkRowAscents[link.LayoutRowIndex]);
                                orientation = Orientation.Vertical;
                            }

                            // Popup bars use the menu separator look and other bars the toolbar
                            // separator, matching the extent chosen above.
                            if (barControl.IsOnPopup)
                                barControl.RendererResolved.DrawMenuSeparator(e, sepBounds, link, orientation);
                            else
                                barControl.RendererResolved.DrawToolBarSeparator(e, sepBounds, link, orientation);
                        }
                        handledFirstLink = true;
                        showSeparator = false;
                    }
                }
            }
            else {
                // Draw the separator between the links
                int xPos = bounds.Right;
                // Columns are walked from bounds.Right leftward. After a jump, xPos is the left
                // edge of the separator gap between the columns.
                foreach (BarCommandLink link in barControl.CommandLinks) {
                    showSeparator |= link.BeginAGroup;
                    if (link.LayoutRowIndex > rowAscentIndex) {
                        xPos -= (int)commandLinkRowAscents[rowAscentIndex];
                        if (link.LayoutRowIndex - rowAscentIndex == 2)
                            xPos -= (int)commandLinkRowAscents[rowAscentIndex + 1];
                        rowAscentIndex = link.LayoutRowIndex;
                    }

                    if (link.VisibleCore) {
                        if ((handledFirstLink) && (showSeparator)) {
                            Rectangle sepBounds;
                            Orientation orientation;
                            // A link at the top starts a new column, so a vertical strip fills the
                            // gap to the right of that column.
                            if (link.Bounds.Top == bounds.Top) {
                                sepBounds = new Rectangle(xPos, bounds.Top, separatorExtent, bounds.Height);
                                orientation = Orientation.Vertical;
                            }
                            else {
                                int yPos = link.Bounds.Top - separatorExtent;
                                // Otherwise a horizontal separator spanning the current column's
                                // width sits just above the link.
                                sepBounds = new Rectangle(xPos - (int)commandLinkRowAscents[rowAscentIndex], yPos, (int)commandLinkRowAscents[link.LayoutRowIndex], separatorExtent);
                                orientation = Orientation.Horizontal;
                            }

                            if (barControl.IsOnPopup)
                                renderer.DrawMenuSeparator(e, sepBounds, link, orientation);
                            else
                                renderer.DrawToolBarSeparator(e, sepBounds, link, orientation);
                        }
                        handledFirstLink = true;
                        showSeparator = false;
                    }
                }
            }
        }
		/// <summary>
		/// Blurs the focus from a custom control.
		/// </summary>
		internal static void BlurFocusFromCustomControl() {
            // See if we are focusing a custom control
            IBarCustomControlControl control = Control.FromHandle(QuaneniaSoftware.Win32.NativeMethods.GetFocus()) as IBarCustomControlControl;
            // The focused window may not belong to a custom-control host, or may not be a managed
            // control at all; then there is nothing to blur.
            if (control == null)
                return;

            BarCustomControlLink link = control.CommandLink;
            if (link == null)
                return;

            // Blurring goes through the owning command link, not the control.
            link.Blur();
        }
		/// <summary>
		/// Clears any existing layout to save memory.
		/// </summary>
		internal void ClearLayout() {
            // Close all popups because they have some layout
            BarPopupManager.Instance.CloseAllPopups(BarPopupCloseReason.CloseCalled, true);

            // Active toolbars are hidden while the list still holds them; clearing first would
            // leave them shown.
            foreach (DockableToolBar toolBar in this.dockableToolBars)
                if (toolBar.Active)
                    this.ToolBarHide(toolBar, true, false);

            this.dockableToolBars.Clear();
            this.popupMenus.Clear();
		}
		/// <summary>
		/// Clones <see cref="BarCommand"/> to a specified type.
		/// </summary>
		/// <param name="oldCommand">The <see cref="BarCommand"/> to clone.</param>
		/// <param name="targetType">The <see cref="Type"/> to convert the command to.</param>
		/// <returns>The cloned <see cref="BarCommand"/>.</returns>
		internal BarCommand CloneCommandToType(BarCommand oldCommand, Type targetType) {
            // The old command is removed before the new one is added, so the collection never
            // holds both.
            BarCommand newCommand = oldCommand.CloneToType(targetType);
            this.commands.Remove(oldCommand);
            this.commands.Add(newCommand);
            return newCommand;
        }
		private void UpdateDesignModeRendererRegistration(bool isDesignMode) {
            // The flag, checked under the lock, keeps each usage-count increment paired with
            // exactly one decrement, however often this is called.
            lock (this) {
                if (isDesignMode) {
                    if (!this.isDesignModeRendererRegistered) {
                        this.isDesignModeRendererRegistered = true;
                        UIRendererManager.IncrementUsageCount(typeof(IBarRenderer), new BarRendererFactory());
                        UIRendererManager.RendererData rendererData = UIRendererManager.GetRendererData(typeof(IBarRenderer));
                        // The listener is registered only if renderer data exists for the bar
                        // renderer type.
                        if (rendererData != null)
                            rendererData.AddRendererPropertyChangedListener(this);
                    }
                }
                else {
                    if (this.isDesignModeRendererRegistered) {
                        this.isDesignModeRendererRegistered = false;
                        UIRendererManager.RendererData currentRendererData = UIRendererManager.GetRendererData(typeof(IBarRenderer));
                        if (currentRendererData != null)
                            currentRendererData.RemoveRendererPropertyChangedListener(this);
                        UIRendererManager.DecrementUsageCount(typeof(IBarRenderer));
                    }
                }
            }
        }
		private BarDockArea CreateDockArea(DockStyle dock) {
			// In a designer the dock area is created through the host, so it becomes a designer
			// component; at run time it is a plain instance.
			IDesignerHost designerHost = (IDesignerHost)this.GetService(typeof(IDesignerHost));
			BarDockArea barDockArea =
				(designerHost != null) ? 
				(BarDockArea)designerHost.CreateComponent(typeof(BarDockArea)) : 
				new BarDockArea();
			
			barDockArea.BarManager = this;
			barDockArea.Dock = dock;

			// Parenting is skipped if the area already sits in the host container. This needs
			// hostContainerControl to be set.
			if (barDockArea.Parent != this.hostContainerControl)
				this.hostContainerControl.Controls.Add(barDockArea);
			
			return barDockArea;
		}
		/// <summary>
		/// Gets the DesignModeCustomizeFormManager.
		/// </summary>
		internal IBarDesignModeCustomizeFormManager DesignModeCustomizeFormManager {
			get {
				// The service is fetched lazily and cached, and only in design mode. Outside it
				// this returns the cached value, null unless it was fetched earlier.
				if ((this.DesignMode) && (this.designModeCustomizeFormManager == null))
					this.designModeCustomizeFormManager = (IBarDesignModeCustomizeFormManager)this.GetService(typeof(IBarDesignModeCustomizeFormManager));
				return this.designModeCustomizeFormManager;
			}
		}
		private void DestroyDockAreas() {
			this.dockableToolBars.Clear();
			IDesignerHost serviceDesigner = (IDesignerHost)this.GetService(typeof(IDesignerHost));
			// Under a designer the host destroys the components. Otherwise each area is detached
			// from its parent and disposed.
			if (serviceDesigner != null) {
				if (this.leftBarDockArea != null)
					serviceDesigner.DestroyComponent(this.leftBarDockArea);
				if (this.topBarDockArea != null)
					serviceDesigner.DestroyComponent(this.topBarDockArea);
				if (this.rightBarDockArea != null)
					serviceDesigner.DestroyComponent(this.rightBarDockArea);
				if (this.bottomBarDockArea != null)
					serviceDesigner.DestroyComponent(this.bottomBarDockArea);
			}
			else {
				if (this.leftBarDockArea != null) {
					this.leftBarDockArea.Parent = null;
					this.leftBarDockArea.Dispose();
				}
				if (this.topBarDockArea != null) {
					this.topBarDockArea.Parent = null;
					this.topBarDockArea.Dispose();
				}
				if (this.rightBarDockArea != null) {
					this.rightBarDockArea.Parent = null;
					this.rightBarDockArea.Dispose();
				}
				if (this.bottomBarDockArea != null) {
					this.bottomBarDockArea.Parent = null;
					this.bottomBarDockArea.Dispose();
				}
			}
			// Clearing all four fields makes HasDockAreas false until new areas are created.
			this.leftBarDockArea = null;
			this.topBarDockArea = null;
			this.rightBarDockArea = null;
			this.bottomBarDockArea = null;
		}
		/// <summary>
		/// Adds a new toolbar while in design mode.
		/// </summary>
		internal void DesignModeAddToolBar() {
			// A toolbar needs a host container and all four dock areas; otherwise a warning is
			// shown and nothing is added.
			if ((this.hostContainerControl == null) || (!this.HasDockAreas)) {
				this.UserPromptService.ShowWarning("String7316", "String7446");
				return;
			}
			// Adding a toolbar switches customize mode to dialog customize if it was none, before
			// delegating to the design-time form manager.
			if (this.CustomizeMode == BarCustomizeMode.None)
				this.CustomizeMode = BarCustomizeMode.DialogCustomize;
			IBarDesignModeCustomizeFormManager serviceManager = this.DesignModeCustomizeFormManager;
			if (serviceManager != null)
				serviceManager.AddToolBar();
		}
		/// <summary>
		/// Gets whether the component is in design mode.
		/// </summary>
		internal bool DesignModeInternal => this.DesignMode;
		private void DesignModeAddToolBarCommandLink(DockableToolBar toolBar, string commandLinkKey) {
            // Same customize-mode switch as DesignModeAddToolBar, then the link is added through
            // the form manager if present.
            if (CustomizeMode == BarCustomizeMode.None)
                CustomizeMode = BarCustomizeMode.DialogCustomize;

            IBarDesignModeCustomizeFormManager serviceManager = this.DesignModeCustomizeFormManager;
            if (serviceManager != null)
                serviceManager.AddToolBarCommandLink(toolBar, commandLinkKey);
        }
		private void DesignModeAddToolBarPopupMenuLink(DockableToolBar toolBar) {
			if (this.CustomizeMode == BarCustomizeMode.None)
				this.CustomizeMode = BarCustomizeMode.DialogCustomize;
			IBarDesignModeCustomizeFormManager serviceManager = this.DesignModeCustomizeFormManager;
			if (serviceManager != null)
				serviceManager.AddToolBarPopupMenuLink(toolBar);
		}
		/// <summary>
		/// Ends component initialization.
		/// </summary>
		internal void EndInitialization() {
            // The loading flag is cleared first so the calls below act as after initialization.
            this.isLoading = false;

            this.BuildShortcuts();

            // Re-applies the host container now that loading has ended.
            if (this.hostContainerControl != null)
                this.SetHostContainerControl(this.hostContainerControl, true);

            // Update mnemonics
            this.Process(new BarProcessEventArgs(BarProcessFlag.UpdateCommandLinkMnemonics, null));

            // Update command link designer defaults
            this.Process(new BarProcessEventArgs(BarProcessFlag.UpdateCommandLinkDesignerDefaults, null));

            // The toolbars are sorted on a copy by dock position, so they are restored in
            // positional order without reordering the manager's list.
            DockableToolBar[] toolBarArray = this.dockableToolBars.ToArray();
            Array.Sort(toolBarArray, new DockableToolBar.DockableToolBarDockPositionComparer());

            foreach (DockableToolBar toolBar in toolBarArray) {
                // Docked state is brought in line with each toolbar before it is restored.
                toolBar.DockedStateInfo.Update(toolBar);
                if (toolBar.Active) {
                    // An active toolbar that auto-shows for modes is deactivated when it has modes
                    // and the selected mode is not among them; every other active toolbar is
                    // restored.
                    if ((toolBar.AutoShowForMode) && (toolBar.Modes.Count > 0) && (!toolBar.Modes.Contains(this.selectedMode))) {
                        toolBar.SetActive(false);
                    }
                    else
                        this.ToolBarRestore(toolBar);
                }

                // The first MenuBar met in sorted order becomes the main menu bar, unless one is
                // already set.
                if (this.mainMenuBar == null) {
                    MenuBar menuBar;
                    if ((menuBar = toolBar as MenuBar) != null)
                        this.mainMenuBar = menuBar;
                }

            }

            // Layout is resumed last, once all toolbars are restored.
            this.ResumeBarLayout();
        }
		/// <summary>
		/// Gets the <see cref="BarDockArea" /> for a specifed <see cref="DockableToolBarPosition" /> value.  Returns null if not found or the value is set to <b>Floating</b>.
		/// </summary>
		/// <param name="position">The <see cref="DockableToolBarPosition" /> value being requested.</param>
		/// <returns>The <see cref="BarDockArea" /> for the <see cref="DockableToolBarPosition" /> value.</returns>
		internal BarDockArea GetDockAreaForDockableToolBarPosition(DockableToolBarPosition position) {
			// Floating and any other value map to null. A position also yields null while its dock
			// area has not been created.
			switch (position) {
				case DockableToolBarPosition.Left:
					return this.leftBarDockArea;
				case DockableToolBarPosition.Top:
					return this.topBarDockArea;
				case DockableToolBarPosition.Right:
					return this.rightBarDockArea;
				case DockableToolBarPosition.Bottom:
					return this.bottomBarDockArea;
				default:
					return null;
			}
		}
		/// <summary>
		/// Returns the <see cref="DockableToolBarPosition" /> value for a specified <see cref="BarDockArea" />.
		/// </summary>
		/// <param name="dock">The <see cref="BarDockArea" /> whose <see cref="DockableToolBarPosition" /> value is being requested.</param>
		/// <returns>The <see cref="DockableToolBarPosition" /> value for <i>dock</i>.</returns>
		private DockableToolBarPosition GetDockableToolBarPositionForDockArea(BarDockArea dock) {
			// Compares by reference in Left, Top, Right, Bottom order. A null argument matches the
			// first dock area field that is also null. Anything unmatched maps to Floating.
			if (dock == this.leftBarDockArea)
				return DockableToolBarPosition.Left;
			if (dock == this.topBarDockArea)
				return DockableToolBarPosition.Top;
			if (dock == this.rightBarDockArea)
				return DockableToolBarPosition.Right;
			return dock == this.bottomBarDockArea ? DockableToolBarPosition.Bottom : DockableToolBarPosition.Floating;
		}
		/// <summary>
		/// Returns a <see cref="System.Windows.Forms.Orientation" /> value for a <see cref="DockableToolBarPosition" />.
		/// </summary>
		/// <param name="position">The <see cref="DockableToolBarPosition" /> value.</param>
		/// <returns>The <see cref="System.Windows.Forms.Orientation" /> for the specified <i>position</i>.</returns>
		internal static Orientation GetOrientationForDockableToolBarPosition(DockableToolBarPosition position) {
			// Left and Right are vertical; Top, Bottom and every other value are horizontal.
			if (position != DockableToolBarPosition.Left)
				return position != DockableToolBarPosition.Right ? Orientation.Horizontal : Orientation.Vertical;
			return Orientation.Vertical;
		}
		/// <summary>
		/// Gets whether the <see cref="BarDockArea" />s have been created.
		/// </summary>
		internal bool HasDockAreas =>
			this.leftBarDockArea != null && this.topBarDockArea != null && this.rightBarDockArea != null && 
			this.bottomBarDockArea != null;
		/// <summary>
		/// Gets whether initialization has begun.
		/// </summary>
		internal bool Initializing => this.isLoading;
		/// <summary>
		/// Gets the notification user window to process Windows messages.
		/// </summary>
		internal NotificationNativeWindow NotificationWindow => this.notificationWindow;
		/// <summary>
		/// Notifies the <see cref="BarManager" /> that a <see cref="BarCommand" /> was added to it.
		/// </summary>
		/// <param name="command">The <see cref="BarCommand" /> added to the <see cref="BarManager" />.</param>
		internal void NotifyBarCommandAdded(BarCommand command) => command.ProcessingRequested += new BarProcessEventHandler(this.Process);
		/// <summary>
		/// Notifies the <see cref="BarManager" /> that a <see cref="BarCommand" /> was removed from it.
		/// </summary>
		/// <param name="command">The <see cref="BarCommand" /> removed from the <see cref="BarManager" />.</param>
		internal void NotifyBarCommandRemoved(BarCommand command) {
			// The command's processing requests stop reaching this manager before its links are
			// removed through Process.
			command.ProcessingRequested -= new BarProcessEventHandler(this.Process);
			this.Process(new BarProcessEventArgs(BarProcessFlag.RemoveCommandLinksForCommand, command));
		}
		/// <summary>
		/// Notifies the <see cref="BarManager" /> that a <see cref="BarCommand" /> was added to it that has a command category.
		/// </summary>
		/// <param name="command">The <see cref="BarCommand" /> added to the <see cref="BarManager" />.</param>
		/// <param name="category">The value of the command category being added.</param>
		internal void NotifyCategoryItemAdded(BarCommand command, string category) {
			// Compares categories case-insensitively by upper-casing both sides. The
			// customize-create list is only considered for commands that allow customize-create.
			bool addToCustomizeCreateCategories = command.CanCustomizeCreate;
			bool addToCommandCategories = true;
			foreach (string str in this.commandCategories)
				if (str.ToUpper() == category.ToUpper()) {
					addToCommandCategories = false;
					break;
				}
			if (addToCustomizeCreateCategories) {
				foreach (string str in this.customizeCreateCategories)
					if (str.ToUpper() == category.ToUpper()) {
						addToCustomizeCreateCategories = false;
						break;
					}
			}
			if (addToCommandCategories) {
				this.commandCategories.Add(category);
				// Both lists are kept sorted after each insert.
				this.commandCategories.Sort();
			}
			if (addToCustomizeCreateCategories) {
				this.customizeCreateCategories.Add(category);
				this.customizeCreateCategories.Sort();
			}
			// The design-time drop-down is only rebound when the main category list changed.
			if (!addToCommandCategories)
				return;
            this.DesignModeCustomizeFormManager?.RebindCommandCategoryDropDownList();
        }
		/// <summary>
		/// Notifies the <see cref="BarManager" /> that the last <see cref="BarCommand" /> with a certain category was removed from it.
		/// </summary>
		/// <param name="category">The value of the category being removed.</param>
		internal void NotifyCategoryItemRemoved(string category) {
			bool removeFromCommandCategories = true;
			bool removeFromCustomizeCreateCategories = true;
			// A category stays listed while any command still uses it, compared
			// case-insensitively. It stays in the customize-create list only if one of those
			// commands allows customize-create. The scan stops once both are decided.
			foreach (BarCommand command in this.commands) {
				if (command.Category.ToUpper() == category.ToUpper()) {
					removeFromCommandCategories = false;
					if (command.CanCustomizeCreate)
						removeFromCustomizeCreateCategories = false;
				}
				if (!(removeFromCommandCategories) && !(removeFromCustomizeCreateCategories))
					break;
			}
			if (removeFromCommandCategories)
				this.commandCategories.Remove(category);
			
			if (removeFromCustomizeCreateCategories)
				this.customizeCreateCategories.Remove(category);

            // Unlike the add case, the drop-down is rebound whether or not anything was removed.
            this.DesignModeCustomizeFormManager?.RebindCommandCategoryDropDownList();
		}

	}
}
