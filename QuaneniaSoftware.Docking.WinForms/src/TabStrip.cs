/*
 * Implements a tab control that lays out a strip of tabs, a strip of command buttons and a stack
 * of pages, of which only the selected page is shown. Layout runs as measure then arrange: the
 * buttons are measured first and the tabs get the space left over, then both strips are placed on
 * the aligned side and every page receives the remaining pageBounds. Every selection change goes
 * through SetSelectedPage, which raises cancellable events, positions and shows the new page and
 * hides the old one. Scrolling, internal drag reordering, hover-to-select, tool tips and Ctrl+Tab
 * navigation all work by changing the tab container's offset or the selection.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using QuaneniaSoftware.Products;
using QuaneniaSoftware.Products.Docking;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Controls.Docking.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>Represents a tab strip control.</summary>
	[Designer("QuaneniaSoftware.Products.Docking.Design.Designers.TabStripDesigner, QuaneniaSoftware.Docking.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763")]
	[DefaultProperty("Pages")]
	[DefaultEvent("SelectionChanged")]
	[System.Drawing.ToolboxBitmap(typeof(TabStrip))]
	[ToolboxItem(true)]
	public class TabStrip : UIControl, ICommandTarget, ISupportInitialize, IWeakEventListener, IOrientedElement
	{
		/// <summary>
		/// Passed as the level argument on every full invalidation in this class; the type pairs it
		/// with one of the three InvalidationTypes constants below.
		/// </summary>
		private const InvalidationLevels FullInvalidationLevels = (InvalidationLevels)24;

		/// <summary>
		/// Used after property changes that affect the whole control, so tabs, buttons and pages
		/// all refresh.
		/// </summary>
		private const InvalidationTypes AllInvalidationTypes = (InvalidationTypes)15;

		/// <summary>
		/// Used when only the tab container's scroll offset changed, by EnsureTabVisible and the
		/// scroll methods.
		/// </summary>
		private const InvalidationTypes ScrollInvalidationTypes = (InvalidationTypes)13;

		/// <summary>
		/// Used by InvalidateTabs when only the tab visuals need a repaint.
		/// </summary>
		private const InvalidationTypes TabInvalidationTypes = (InvalidationTypes)8;

		/// <summary>
		/// When true, a tab drag is handled here (InternalDragInitialize, mouse capture,
		/// reordering) rather than raising TabStripPageTabDragStart.
		/// </summary>
		private bool autoInternalDragDrop;

		private bool autoSelectTabOnDragOver = true;

		private bool autoSetFocusOnClick = true;

		private Sides borderSides = Sides.All;

		/// <summary>
		/// Holds the close, options and scroll buttons; the property setters add and remove them on
		/// demand.
		/// </summary>
		private readonly TabStripButtonContainer buttonContainer = new TabStripButtonContainer();

		private bool closeButtonVisible;

		/// <summary>
		/// Filled in the constructor with one link per static command; buttons wrap these links,
		/// and enabling a link is how scroll and close buttons become active or inactive.
		/// </summary>
		private readonly CommandLinkCollection commandLinks = new CommandLinkCollection();

		/// <summary>
		/// The rectangle every page is arranged into; recomputed on each ArrangeOverride and also
		/// exposed as DisplayRectangle.
		/// </summary>
		private Rectangle pageBounds;

		/// <summary>
		/// Start of the current drag hover over one tab; UpdateDragOverPage compares it against the
		/// current time for the 500 ms hover-to-select rule.
		/// </summary>
		private DateTime dragOverStartTime = DateTime.Today;

		/// <summary>
		/// Weak, so a tab page under a drag hover is not kept alive by this control if it is
		/// removed meanwhile.
		/// </summary>
		private WeakReference dragOverPageReference;

		private bool forceUnselectedFont;

		/// <summary>
		/// When set, RaiseCommand hands every command to this target instead of raising the Command
		/// event.
		/// </summary>
		private ICommandTarget forwardCommandsTo;

		/// <summary>
		/// True while this instance holds a usage count on the shared ITabStripRenderer; kept in
		/// step by UpdateRendererRegistration so the count is incremented and decremented at most
		/// once each.
		/// </summary>
		private bool isRendererRegistered;

		private bool optionsButtonVisible;

		private ImageList imageList;

		/// <summary>
		/// Set between BeginInit and EndInitialization; SetSelectedPage ignores all requests while
		/// it is true.
		/// </summary>
		private bool isInitializing;

		/// <summary>
		/// True from InternalDragInitialize until InternalDragTerminate; during that span the tab
		/// container's order can differ from the pages collection.
		/// </summary>
		private bool isDraggingInternally;

		private bool keyboardNavigationEnabled;

		/// <summary>
		/// Remembered so ArrangeOverride re-runs EnsureTabVisible only when the arranged size
		/// actually changed.
		/// </summary>
		private Size lastArrangeSize;

		/// <summary>
		/// -1 is the default, as for minimumTabExtent; the value is only stored and passed on
		/// through invalidation here.
		/// </summary>
		private int maximumTabExtent = -1;

		private int minimumTabExtent = -1;

		private readonly TabStripPageCollection pages;

		private bool pageValidationEnabled;

		private ITabStripRenderer renderer;

		private bool rightClickSelectsTab = true;

		/// <summary>
		/// Pixels moved per scroll step; the setter keeps it at 1 or more.
		/// </summary>
		private int scrollDelta = 3;

		private TabStripPage selectedPage;

		private bool singleTabVisible = true;

		private TabStripTabAlignment tabAlignment;

		private readonly TabStripTabContainer tabContainer = new TabStripTabContainer();

		private TabStripTabOverflowStyle tabOverflowStyle;

		private bool tabsAlignNear = true;

		/// <summary>
		/// A single tool tip bound to the whole control; its text is swapped as the mouse moves
		/// between tabs and buttons.
		/// </summary>
		private readonly System.Windows.Forms.ToolTip toolTip;

		/// <summary>
		/// The tab or button whose text the tool tip currently shows, so OnMouseMove only resets
		/// the text when the hovered element changes.
		/// </summary>
		private IUIElement toolTipElement;

		/// <summary>
		/// The four commands are static, so all TabStrip instances share the same Command objects;
		/// GetButtonForCommand matches buttons by reference against them.
		/// </summary>
		private static readonly Command closeCommand;

		private static readonly Command optionsCommand;

		private static readonly Command scrollBackwardCommand;

		private static readonly Command scrollForwardCommand;

		/// <summary>Occurs when a <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Commands.Command" /> is executed.</summary>
		[Category("Action")]
		[Description("Occurs when a Command is executed.")]
		public event CommandEventHandler Command;

		/// <summary>Occurs after a tab is reselected.</summary>
		[Category("Action")]
		[Description("Occurs after a tab is reselected.")]
		public event TabStripPageEventHandler Reselect;

		/// <summary>Occurs after the selection changes.</summary>
		[Category("Action")]
		[Description("Occurs after the selection changes.")]
		public event TabStripPageEventHandler SelectionChanged;

		/// <summary>Occurs before the selection changes.</summary>
		[Category("Action")]
		[Description("Occurs before the selection changes.")]
		public event TabStripPageCancelEventHandler SelectionChanging;

		/// <summary>Occurs when a <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripPage" /> tab needs a context menu displayed.</summary>
		[Category("Action")]
		[Description("Occurs when a TabStripPage tab needs a context menu displayed.")]
		public event TabStripPageContextMenuEventHandler TabStripPageTabContextMenu;

		/// <summary>Occurs when a tab is double-clicked.</summary>
		[Category("Action")]
		[Description("Occurs when a tab is double-clicked.")]
		public event TabStripPageEventHandler TabStripPageTabDoubleClick;

		/// <summary>Occurs when a tab is starting to be dragged.</summary>
		[Category("Action")]
		[Description("Occurs when a tab is starting to be dragged.")]
		public event TabStripPageEventHandler TabStripPageTabDragStart;

		/// <summary>Occurs after a tab drag is moved via end user dragging when <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStrip.AutoInternalDragDrop" /> is <c>true</c>.</summary>
		[Category("Action")]
		[Description("Occurs after a tab drag is moved via end user dragging when AutoInternalDragDrop is true.")]
		public event TabStripPageEventHandler TabStripPageTabMoved;

		/// <summary>Occurs before a tool tip is displayed for a tab and gives an opportunity to update the tab's tool tip text.</summary>
		[Category("Action")]
		[Description("Occurs before a tool tip is displayed for a tab and gives an opportunity to update the tab's tool tip text.")]
		public event TabStripPageEventHandler TabStripPageTabToolTipDisplaying;

		static TabStrip()
		{
			// Runs once per AppDomain before any TabStrip is created; it registers the designer
			// provider and builds the shared commands from resource strings.
			FallbackParentControlDesignerProvider.Register(typeof(TabStrip));
			closeCommand = new Command(SR.GetString(10734));
			optionsCommand = new Command(SR.GetString(10792));
			scrollBackwardCommand = new Command(SR.GetString(10854));
			scrollForwardCommand = new Command(SR.GetString(10930));
		}

		/// <summary>Initializes a new instance of the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStrip" /> class.</summary>
		public TabStrip()
		{
			// Layout waits until the pages exist, since adding the containers asks for a new layout.
			SuspendLayout();
			((ILogicalTreeNode)this).Children.Add(tabContainer);
			((ILogicalTreeNode)this).Children.Add(buttonContainer);
			// Links are added in a fixed order (close, options, scroll backward, scroll forward),
			// but buttons for them are created lazily by CloseButtonVisible, OptionsButtonVisible
			// and TabOverflowStyle.
			CommandLink closeCommandLink = new CommandLink(closeCommand);
			commandLinks.Add(closeCommandLink);
			CommandLink optionsCommandLink = new CommandLink(optionsCommand);
			commandLinks.Add(optionsCommandLink);
			CommandLink scrollBackwardCommandLink = new CommandLink(scrollBackwardCommand);
			commandLinks.Add(scrollBackwardCommandLink);
			CommandLink scrollForwardCommandLink = new CommandLink(scrollForwardCommand);
			commandLinks.Add(scrollForwardCommandLink);
			// The pages collection is built over the control's own Controls collection, which
			// CreateControlsInstance makes a TabStripControlCollection.
			pages = new TabStripPageCollection(base.Controls);
			toolTip = new System.Windows.Forms.ToolTip();
			// Starts inactive; OnMouseMove activates it only when the cursor is over a tab with
			// text or a visible button.
			toolTip.Active = false;
			ResumeLayout(false);
			// The license check is skipped when the constructor is called from inside this
			// assembly itself.
			if (Assembly.GetCallingAssembly() != Assembly.GetExecutingAssembly())
			{
				QuaneniaLicenseValidator.ValidateLicense(QuaneniaSoftware.Products.Docking.AssemblyInfo.Instance, GetType(), this);
			}
		}

		private void OnRendererPropertyChanged(object sender, EventArgs e)
		{
			// Renderer property changes may arrive on a non-UI thread; the repaint is then posted
			// with BeginInvoke instead of run directly.
			if (base.InvokeRequired)
			{
				BeginInvoke(new Action(InvalidateAll));
			}
			else
			{
				InvalidateAll();
			}
		}

		void ISupportInitialize.BeginInit()
		{
			// Paired with ISupportInitialize.EndInit; while set, selection requests made during
			// designer-generated setup are ignored.
			isInitializing = true;
		}

		void ISupportInitialize.EndInit()
		{
			// Outside design mode, EndInit finishes setup through EndInitialization, which selects
			// the first page.
			if (!base.DesignMode)
			{
				EndInitialization();
			}
		}

		bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			// Called by the shared renderer data when its renderer changes; only that manager type
			// is handled, and returning false tells other managers the event was not consumed.
			if (managerType == typeof(UIRendererManager.RendererData))
			{
				InvalidateAll();
				return true;
			}
			return false;
		}

		/// <summary>Adds tab for the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripPage" />.</summary>
		/// <param name="page">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripPage" />.</param>
		internal void AddPageTab(TabStripPage page)
		{
			// Both checks make the method idempotent, so calling it twice for one page adds
			// neither the tab nor the page twice.
			if (!((ILogicalTreeNode)tabContainer).Children.Contains(page.Tab))
			{
				((ILogicalTreeNode)tabContainer).Children.Add(page.Tab);
			}
			if (((ILogicalTreeNode)this).Children.Contains(page))
			{
				return;
			}
			((ILogicalTreeNode)this).Children.Add(page);
		}

		private void UpdateRendererRegistration(bool register)
		{
			// Locks on the instance, the same lock RendererResolved takes before calling in, so
			// the flag and the shared usage count change together.
			lock (this)
			{
				if (register)
				{
					if (!isRendererRegistered)
					{
						isRendererRegistered = true;
						// The factory is passed with each increment; registering also subscribes
						// this control as a weak listener so renderer changes reach
						// ReceiveWeakEvent.
						UIRendererManager.IncrementUsageCount(typeof(ITabStripRenderer), new TabStripRendererFactory());
						UIRendererManager.RendererData rendererData = UIRendererManager.GetRendererData(typeof(ITabStripRenderer));
						if (rendererData != null)
						{
							rendererData.AddRendererPropertyChangedListener(this);
						}
					}
				}
				else if (isRendererRegistered)
				{
					// Unregistering mirrors registering in reverse: stop listening first, then
					// release the usage count.
					isRendererRegistered = false;
					UIRendererManager.RendererData rendererData = UIRendererManager.GetRendererData(typeof(ITabStripRenderer));
					if (rendererData != null)
					{
						rendererData.RemoveRendererPropertyChangedListener(this);
					}
					UIRendererManager.DecrementUsageCount(typeof(ITabStripRenderer));
				}
			}
		}

		/// <summary>Ensures that the specified <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripPage" /> is visible regardless of the scrolling state.</summary>
		/// <param name="page">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripPage" />.</param>
		/// <param name="redraw">
		///   <c>true</c> to redraw if the scrolling position changes.</param>
		internal void EnsureTabVisible(TabStripPage page, bool redraw)
		{
			// Nothing is adjusted while the page's form is minimized or the tab container has no
			// area, since tab bounds are not meaningful then.
			Form form = page.FindForm();
			if (form == null || form.WindowState != FormWindowState.Minimized)
			{
				if (tabContainer.Bounds.Width == 0 || tabContainer.Bounds.Height == 0)
				{
					return;
				}
				// Kept to compare later, so a redraw is requested only when the offset really
				// moved.
				int offset = tabContainer.Offset;
				// Only these two overflow styles scroll by offset; other styles leave the offset
				// alone but still refresh the scroll links below.
				if (tabOverflowStyle == TabStripTabOverflowStyle.None || tabOverflowStyle == TabStripTabOverflowStyle.ScrollButtons)
				{
					// A margin of 15 logical units, scaled for DPI, is kept between the tab and
					// the container edges.
					int edgeMargin = ((IDpiAwareElement)this).ScaleLogicalValue(15);
					if (Orientation == Orientation.Horizontal)
					{
						if (RightToLeft == RightToLeft.Yes)
						{
							// Right-to-left mirrors the left-to-right branch below: the same four
							// cases, but each correction is subtracted from the offset instead of
							// added.
							if (page.Tab.Bounds.Width + 2 * edgeMargin > tabContainer.Bounds.Width)
							{
								int centeredRight = tabContainer.Bounds.Right - (tabContainer.Bounds.Width - page.Tab.Bounds.Width) / 2;
								tabContainer.Offset -= centeredRight - page.Tab.Bounds.Right;
							}
							else if (page.Tab.Bounds.Right > tabContainer.Bounds.Right - edgeMargin)
							{
								tabContainer.Offset -= tabContainer.Bounds.Right - edgeMargin - page.Tab.Bounds.Right;
							}
							else if (page.Tab.Bounds.Left < tabContainer.Bounds.Left + edgeMargin)
							{
								tabContainer.Offset -= tabContainer.Bounds.Left + edgeMargin - page.Tab.Bounds.Left;
							}
							else if (pages.Count > 0)
							{
								// With the tab already in view, these gaps measure empty space
								// past the last tab and how far the first tab is scrolled beyond
								// its edge.
								int lastTabGap = pages[pages.Count - 1].Tab.Bounds.Left - tabContainer.Bounds.Left;
								int firstTabGap = pages[0].Tab.Bounds.Right - tabContainer.Bounds.Right;
								if ((!tabsAlignNear && lastTabGap < 0 && firstTabGap < 0) || (tabsAlignNear && lastTabGap > 0 && firstTabGap > 0))
								{
									tabContainer.Offset -= Math.Min(lastTabGap, firstTabGap);
								}
							}
						}
						else if (page.Tab.Bounds.Width + 2 * edgeMargin > tabContainer.Bounds.Width)
						{
							int centeredLeft = tabContainer.Bounds.Left + (tabContainer.Bounds.Width - page.Tab.Bounds.Width) / 2;
							tabContainer.Offset += centeredLeft - page.Tab.Bounds.Left;
						}
						else if (page.Tab.Bounds.Left < tabContainer.Bounds.Left + edgeMargin)
						{
							tabContainer.Offset += tabContainer.Bounds.Left + edgeMargin - page.Tab.Bounds.Left;
						}
						else if (page.Tab.Bounds.Right > tabContainer.Bounds.Right - edgeMargin)
						{
							tabContainer.Offset += tabContainer.Bounds.Right - edgeMargin - page.Tab.Bounds.Right;
						}
						else if (pages.Count > 0)
						{
							int lastTabGap = tabContainer.Bounds.Right - pages[pages.Count - 1].Tab.Bounds.Right;
							int firstTabGap = tabContainer.Bounds.Left - pages[0].Tab.Bounds.Left;
							// With near alignment, both gaps positive means space after the last
							// tab and the first tab scrolled off; the smaller gap is taken back.
							// Example: gaps 20 and 50 add 20 to the offset. Far alignment uses the
							// negative mirror of this test.
							if ((!tabsAlignNear && lastTabGap < 0 && firstTabGap < 0) || (tabsAlignNear && lastTabGap > 0 && firstTabGap > 0))
							{
								tabContainer.Offset += Math.Min(lastTabGap, firstTabGap);
							}
						}
					}
					else if (page.Tab.Bounds.Height + 2 * edgeMargin > tabContainer.Bounds.Height)
					{
						int centeredTop = tabContainer.Bounds.Top + (tabContainer.Bounds.Height - page.Tab.Bounds.Height) / 2;
						tabContainer.Offset += centeredTop - page.Tab.Bounds.Top;
					}
					else if (page.Tab.Bounds.Top < tabContainer.Bounds.Top + edgeMargin)
					{
						tabContainer.Offset += tabContainer.Bounds.Top + edgeMargin - page.Tab.Bounds.Top;
					}
					else if (page.Tab.Bounds.Bottom > tabContainer.Bounds.Bottom - edgeMargin)
					{
						tabContainer.Offset += tabContainer.Bounds.Bottom - edgeMargin - page.Tab.Bounds.Bottom;
					}
					else if (pages.Count > 0)
					{
						int lastTabGap = tabContainer.Bounds.Bottom - pages[pages.Count - 1].Tab.Bounds.Bottom;
						int firstTabGap = tabContainer.Bounds.Top - pages[0].Tab.Bounds.Top;
						if ((!tabsAlignNear && lastTabGap < 0 && firstTabGap < 0) || (tabsAlignNear && lastTabGap > 0 && firstTabGap > 0))
						{
							tabContainer.Offset += Math.Min(lastTabGap, firstTabGap);
						}
					}
				}
				// Refreshed even when no offset change occurred, since container bounds may have
				// changed since the last update.
				UpdateScrollCommandLinkEnabledStates();
				if (redraw && tabContainer.Offset != offset)
				{
					// Callers in the middle of a larger update pass redraw false and repaint
					// themselves.
					tabContainer.Invalidate(FullInvalidationLevels, ScrollInvalidationTypes);
				}
			}
		}

		/// <summary>Contains logic to call after the control is initialized.</summary>
		internal void EndInitialization()
		{
			// Cleared before selecting, because SetSelectedPage does nothing while isInitializing
			// is true.
			isInitializing = false;
			if (pages.Count > 0)
			{
				// Selects the first page and hides the rest, so after setup exactly one page is
				// visible, or none if the page it tried to select was refused.
				SelectedIndex = 0;
				for (int i = 1; i < pages.Count; i++)
				{
					pages[i].Visible = false;
				}
			}
			base.Invalidate(FullInvalidationLevels, AllInvalidationTypes);
		}

		/// <summary>Searches for an active tab, beginning at the specified index.</summary>
		/// <param name="startIndex">The starting <see cref="T:System.Int32" /> index.</param>
		/// <returns>A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripPage" />, or <c>null</c> if none was found.</returns>
		internal TabStripPage FindNextActivePage(int startIndex)
		{
			// Linear scan from startIndex up; a start at or past the end returns null without
			// looking.
			int i = startIndex;
			while (i < pages.Count)
			{
				if (pages[i].Active)
				{
					return pages[i];
				}
				i++;
			}
			return null;
		}

		/// <summary>Searches backward for the first active tab.</summary>
		/// <param name="startIndex">The starting <see cref="T:System.Int32" /> index.</param>
		/// <returns>A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripPage" />, or <c>null</c> if none was found.</returns>
		internal TabStripPage FindPreviousActivePage(int startIndex)
		{
			// Scans downward from startIndex to index 0 and returns the first page whose Active
			// flag is set.
			int i = startIndex;
			while (i >= 0)
			{
				if (pages[i].Active)
				{
					return pages[i];
				}
				i--;
			}
			return null;
		}

		/// <summary>Finds a descendant <see cref="T:System.Windows.Forms.Control" /> from within the specified <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripPage" />.</summary>
		/// <param name="page">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripPage" />.</param>
		/// <param name="control">The <see cref="T:System.Windows.Forms.Control" />.</param>
		/// <returns>
		///   A <see cref="T:System.WeakReference" /> to the <see cref="T:System.Windows.Forms.Control" />, or null if the control is not within the page.</returns>
		internal WeakReference GetDescendantControlWeakReference(TabStripPage page, Control control)
		{
			// Walks from the control up through its parents; the reference is returned only if the
			// page is among its ancestors, so focus is only remembered for controls on that page.
			if (page != null)
			{
				Control ancestor = control;
				while (ancestor != null)
				{
					if (ancestor == page)
					{
						return new WeakReference(control);
					}
					ancestor = ancestor.Parent;
				}
			}
			return null;
		}

		private PointHitTestResult HitTestDragDropBounds(PointHitTestParameters parameters)
		{
			// Hit-tests against the bounds frozen by InternalDragInitialize rather than live
			// bounds, so reordering during the drag does not move the targets under the cursor.
			if (tabContainer != null)
			{
				foreach (TabStripTab tabStripTab in ((ILogicalTreeNode)tabContainer).Children)
				{
					if (((IUIElement)tabStripTab).Visibility == Visibility.Visible && tabStripTab.DragDropPersistedBounds.Contains(parameters.Point))
					{
						return new PointHitTestResult(tabStripTab, parameters.Point);
					}
				}
			}
			return new PointHitTestResult((IUIElement)null, parameters.Point);
		}

		/// <summary>Initializes tab persisted drag-drop bounds for internal tab drag/drop.</summary>
		internal void InternalDragInitialize()
		{
			// Cancels any drag already in progress before taking new snapshots.
			InternalDragTerminate(true);
			// Each tab's bounds are captured at drag start. Every tab but the first has its
			// leading edge pushed in by the renderer's overlap, so overlapping strips belong to
			// the earlier tab. Example: tab at X 100, Width 80, overlap 10, horizontal: persisted
			// X 110, Width 70.
			for (int i = 0; i < pages.Count; i++)
			{
				TabStripPage tabStripPage = pages[i];
				if (i == 0)
				{
					tabStripPage.Tab.DragDropPersistedBounds = tabStripPage.Tab.Bounds;
				}
				else if (Orientation == Orientation.Horizontal)
				{
					tabStripPage.Tab.DragDropPersistedBounds = new Rectangle(tabStripPage.Tab.Bounds.Left + RendererResolved.TabStripTabOverlap, tabStripPage.Tab.Bounds.Top, tabStripPage.Tab.Bounds.Width - RendererResolved.TabStripTabOverlap, tabStripPage.Tab.Bounds.Height);
				}
				else
				{
					tabStripPage.Tab.DragDropPersistedBounds = new Rectangle(tabStripPage.Tab.Bounds.Left, tabStripPage.Tab.Bounds.Top + RendererResolved.TabStripTabOverlap, tabStripPage.Tab.Bounds.Width, tabStripPage.Tab.Bounds.Height - RendererResolved.TabStripTabOverlap);
				}
			}
			isDraggingInternally = true;
		}

		/// <summary>Internal processing for when the mouse is moved during a tab drag.</summary>
		/// <param name="point">The <see cref="T:System.Drawing.Point" />.</param>
		/// <returns><c>true</c> if the dragged tab was moved.</returns>
		internal bool InternalDragMouseMove(Point point)
		{
			if (!isDraggingInternally)
			{
				return false;
			}
			// Only tabs of this strip count as drop targets; a tab under the point that belongs to
			// another strip is ignored.
			TabStripTab tabStripTab = ((HitTestResult)HitTestDragDropBounds(new PointHitTestParameters(point))).Element as TabStripTab;
			if (tabStripTab == null || tabStripTab.TabStrip != this)
			{
				return false;
			}
			// The dragged tab is always the selected page's tab. Its position in the tab container
			// reflects moves made so far, while the target index comes from the pages collection,
			// which keeps its order until the drag ends.
			int tabIndex = ((ILogicalTreeNode)tabContainer).Children.IndexOf(selectedPage.Tab);
			int targetIndex = pages.IndexOf(tabStripTab.TabStripPage);
			if (tabIndex == targetIndex)
			{
				return false;
			}
			// Only the tab's visual position changes here; the page itself is moved in
			// InternalDragTerminate.
			MovePageTab(selectedPage, targetIndex);
			if (autoInternalDragDrop)
			{
				// Capture is reasserted after the reorder so mouse moves and the final mouse-up
				// keep arriving at this control.
				base.Capture = true;
			}
			base.Invalidate(FullInvalidationLevels, AllInvalidationTypes);
			return true;
		}

		/// <summary>Terminates an internal tab drag operation.</summary>
		/// <param name="cancel">
		///   <c>true</c> to cancel the drag.</param>
		internal void InternalDragTerminate(bool cancel)
		{
			if (!isDraggingInternally)
			{
				return;
			}
			// Cleared first so nested or repeated calls return at the check above.
			isDraggingInternally = false;
			int pageIndex = pages.IndexOf(selectedPage);
			int tabIndex = ((ILogicalTreeNode)tabContainer).Children.IndexOf(selectedPage.Tab);
			// Equal indices mean the tab ended where it began, so nothing moves and no
			// TabStripPageTabMoved event is raised.
			if (pageIndex == tabIndex)
			{
				return;
			}
			// On cancel the page is moved to its current collection index; on commit it goes to
			// the index its tab reached during the drag. TabStripPageTabMoved is raised after
			// either.
			if (cancel)
			{
				pages.MoveTo(selectedPage, pageIndex);
			}
			else
			{
				pages.MoveTo(selectedPage, tabIndex);
			}
			base.Invalidate(FullInvalidationLevels, AllInvalidationTypes);
			OnTabStripPageTabMoved(new TabStripPageEventArgs(selectedPage));
		}

		/// <summary>Invalidates the tabs to ensure they are redrawn.</summary>
		internal void InvalidateTabs()
		{
			if (tabContainer != null)
			{
				tabContainer.Invalidate(FullInvalidationLevels, TabInvalidationTypes);
			}
		}

		internal bool IsDraggingInternally => isDraggingInternally;

		/// <summary>Moves the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripPage" />'s tab to a new index.</summary>
		/// <param name="page">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripPage" />.</param>
		/// <param name="newIndex">The new index.</param>
		internal void MovePageTab(TabStripPage page, int newIndex)
		{
			((ILogicalTreeNode)tabContainer).Children.Remove(page.Tab);
			((ILogicalTreeNode)tabContainer).Children.Insert(newIndex, page.Tab);
			base.Invalidate(FullInvalidationLevels, AllInvalidationTypes);
		}

		private void UpdateDragOverPage(TabStripPage page)
		{
			// A null page clears the hover state, which is how DragLeave and drag-overs off any
			// tab restart the timer.
			if (page == null)
			{
				dragOverStartTime = DateTime.Today;
				dragOverPageReference = null;
			}
			else if (dragOverPageReference == null || !dragOverPageReference.IsAlive || dragOverPageReference.Target != page)
			{
				dragOverStartTime = DateTime.Now;
				dragOverPageReference = new WeakReference(page);
			}
			else
			{
				DateTime now = DateTime.Now;
				TimeSpan timeSpan = now.Subtract(dragOverStartTime);
				// The same tab must be hovered for at least 500 ms before it is selected. Example:
				// entering a tab at t = 0 and reporting drag-overs at 300 and 600 ms selects it on
				// the 600 ms call.
				if (timeSpan.TotalMilliseconds >= 500.0 && SelectedPage != page)
				{
					SelectedPage = page;
				}
			}
		}

		/// <summary>Performs a click on the options button.</summary>
		/// <returns><c>true</c> if the button was clicked; otherwise, <c>false</c>.</returns>
		internal bool PerformOptionsButtonClick()
		{
			// Reports false when the options button is hidden or has no button instance, so
			// callers can fall back to other behaviour.
			if (optionsButtonVisible)
			{
				TabStripButton buttonForCommand = GetButtonForCommand(optionsCommand);
				if (buttonForCommand != null)
				{
					buttonForCommand.PerformClick();
					return true;
				}
			}
			return false;
		}

		/// <summary>Raises the TabStripPageTabContextMenu event.</summary>
		/// <param name="e">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripPageContextMenuEventArgs" />.</param>
		internal void RaiseTabStripPageTabContextMenuEvent(TabStripPageContextMenuEventArgs e)
		{
			OnTabStripPageTabContextMenu(e);
		}

		/// <summary>Raises the TabStripPageTabDoubleClick event.</summary>
		/// <param name="e">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripPageEventArgs" />.</param>
		internal void RaiseTabStripPageTabDoubleClickEvent(TabStripPageEventArgs e)
		{
			OnTabStripPageTabDoubleClick(e);
		}

		/// <summary>Raises the TabStripPageTabDragStart event, or starts an internal tab drag when <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStrip.AutoInternalDragDrop" /> is <c>true</c>.</summary>
		/// <param name="e">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripPageEventArgs" />.</param>
		internal void RaiseTabStripPageTabDragStartEvent(TabStripPageEventArgs e)
		{
			// The two paths are exclusive: with automatic reordering the drag starts here and
			// TabStripPageTabDragStart is not raised; otherwise only the event is raised.
			if (autoInternalDragDrop)
			{
				InternalDragInitialize();
				// Capturing the mouse keeps move and up messages coming here even when the cursor
				// leaves the control during the drag.
				base.Capture = true;
			}
			else
			{
				OnTabStripPageTabDragStart(e);
			}
		}

		/// <summary>Removes tab for the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripPage" />.</summary>
		/// <param name="page">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripPage" />.</param>
		internal void RemovePageTab(TabStripPage page)
		{
			// Both removals are guarded, so removing a page that was never added or was already
			// removed does nothing.
			if (((ILogicalTreeNode)tabContainer).Children.Contains(page.Tab))
			{
				((ILogicalTreeNode)tabContainer).Children.Remove(page.Tab);
			}
			if (((ILogicalTreeNode)this).Children.Contains(page))
			{
				((ILogicalTreeNode)this).Children.Remove(page);
			}
		}

		/// <summary>Gets the resolved <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStrip.TabAlignment" />.</summary>
		internal TabStripTabAlignment ResolvedTabAlignment
		{
			// Under right-to-left, Left and Right are swapped; Top and Bottom pass through
			// unchanged.
			get
			{
				if (RightToLeft == RightToLeft.Yes && TabAlignment == TabStripTabAlignment.Left)
				{
					return TabStripTabAlignment.Right;
				}
				if (RightToLeft == RightToLeft.Yes && TabAlignment == TabStripTabAlignment.Right)
				{
					return TabStripTabAlignment.Left;
				}
				return TabAlignment;
			}
		}

		/// <summary>Scrolls the tabs backward by the value specified by <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStrip.ScrollDelta" />.</summary>
		internal void ScrollTabsBackward()
		{
			// Backward scrolling raises the offset up to MaxOffset; the change is applied in whole
			// ScrollDelta steps, and the links are refreshed so the buttons disable at the ends.
			if (tabContainer != null && tabContainer.Offset < tabContainer.MaxOffset)
			{
				tabContainer.Offset += ScrollDelta;
				UpdateScrollCommandLinkEnabledStates();
				tabContainer.Invalidate(FullInvalidationLevels, ScrollInvalidationTypes);
			}
		}

		/// <summary>Scrolls the tabs forward by the value specified by <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStrip.ScrollDelta" />.</summary>
		internal void ScrollTabsForward()
		{
			// Forward scrolling mirrors ScrollTabsBackward, lowering the offset toward MinOffset.
			if (tabContainer != null && tabContainer.Offset > tabContainer.MinOffset)
			{
				tabContainer.Offset -= ScrollDelta;
				UpdateScrollCommandLinkEnabledStates();
				tabContainer.Invalidate(FullInvalidationLevels, ScrollInvalidationTypes);
			}
		}

		/// <summary>Internally sets a selected tab page.</summary>
		/// <param name="value">The value.</param>
		/// <param name="force">A  value indicating whether to force the selection, even if a selection change event would have been cancelled.</param>
		/// <param name="updateDesigner">A value indicating whether to select the page in the designer.</param>
		internal void SetSelectedPage(TabStripPage value, bool force, bool updateDesigner)
		{
			// Selection requests during initialization are dropped; EndInitialization makes the
			// first selection afterwards.
			if (isInitializing)
			{
				return;
			}
			// Selecting the page that is already selected raises Reselect (outside design mode and
			// disposal) instead of SelectionChanging and SelectionChanged.
			if (selectedPage == value)
			{
				if (selectedPage != null && !base.DesignMode && !base.Disposing)
				{
					OnReselect(new TabStripPageEventArgs(selectedPage));
				}
				return;
			}
			// Only pages that belong to this strip can be selected; null is allowed and means no
			// selection.
			if (value != null && !pages.Contains(value))
			{
				throw new ApplicationException(SR.GetString(11004));
			}
			if (!base.DesignMode && !base.Disposing)
			{
				// With page validation on, a failed Validate on the current page blocks leaving
				// it, even when force is true.
				if (pageValidationEnabled && selectedPage != null && !((ContainerControl)selectedPage).Validate())
				{
					return;
				}
				TabStripPageCancelEventArgs tabStripPageCancelEventArgs = new TabStripPageCancelEventArgs(value);
				// A disabled target starts out cancelled; handlers may clear or set Cancel, and
				// force overrides it either way.
				tabStripPageCancelEventArgs.Cancel = value != null && !value.Enabled;
				// An exception from a SelectionChanging handler abandons the change and leaves the
				// current selection in place.
				try
				{
					OnSelectionChanging(tabStripPageCancelEventArgs);
				}
				catch
				{
					return;
				}
				if (!force && tabStripPageCancelEventArgs.Cancel)
				{
					return;
				}
			}
			// Before switching, whether the old page held focus and which control was active there
			// are recorded, so focus can move to the new page and return later.
			TabStripPage previousPage = selectedPage;
			bool previousPageContainedFocus = false;
			if (previousPage != null)
			{
				previousPageContainedFocus = ((Control)previousPage).ContainsFocus;
				previousPage.LastActiveControl = GetDescendantControlWeakReference(previousPage, ((ContainerControl)previousPage).ActiveControl);
			}
			selectedPage = value;
			if (selectedPage != null)
			{
				((Control)selectedPage).SuspendLayout();
				// The page is hidden and its Dock and Anchor cleared while layout is suspended, so
				// setting Bounds to pageBounds is not overridden by docking and the page appears
				// already in place when shown.
				try
				{
					selectedPage.Visible = false;
					if (((Control)selectedPage).Dock != DockStyle.None)
					{
						((Control)selectedPage).Dock = DockStyle.None;
					}
					if (((Control)selectedPage).Anchor != AnchorStyles.None)
					{
						((Control)selectedPage).Anchor = AnchorStyles.None;
					}
					if (((Control)selectedPage).Bounds != pageBounds)
					{
						((Control)selectedPage).Bounds = pageBounds;
					}
				}
				finally
				{
					((Control)selectedPage).ResumeLayout(false);
				}
				selectedPage.Visible = true;
				// redraw is false because the full invalidation at the end of this method repaints
				// the tab container anyway.
				EnsureTabVisible(selectedPage, false);
				// Focus moves to the new page only if the old page had it, so switching tabs by
				// code does not steal focus from elsewhere.
				if (previousPageContainedFocus)
				{
					((Control)selectedPage).SelectNextControl(((ContainerControl)selectedPage).ActiveControl, true, true, true, true);
				}
			}
			if (previousPage != null)
			{
				// The old page is hidden after the new one is shown, so there is never a moment
				// with no visible page.
				previousPage.Visible = false;
			}
			if (!base.DesignMode && !base.Disposing)
			{
				// Exceptions from SelectionChanged handlers are caught and dropped, so the new
				// selection stays in effect.
				try
				{
					OnSelectionChanged(new TabStripPageEventArgs(selectedPage));
				}
				catch
				{
				}
			}
			tabContainer.Invalidate(FullInvalidationLevels, AllInvalidationTypes);
			// In the designer, selecting a page also selects it as the component in the design
			// surface, but only when the caller asks for it.
			if (updateDesigner && base.DesignMode && selectedPage != null)
			{
				ISelectionService selectionService = (ISelectionService)GetService(typeof(ISelectionService));
				if (selectionService != null)
				{
					selectionService.SetSelectedComponents(new object[1] { selectedPage }, SelectionTypes.Replace);
				}
			}
		}

		internal TabStripTabContainer TabStripTabContainer => tabContainer;

		/// <summary>Updates the enabled states of scroll command links depending on the offset and scroll sizes of the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStrip.TabStripTabContainer" />.</summary>
		internal void UpdateScrollCommandLinkEnabledStates()
		{
			// Scrolling is possible only when the tabs' preferred extent exceeds the container's
			// length along the strip; each direction is then enabled only away from its limit.
			bool enable;
			if (Orientation == Orientation.Horizontal)
			{
				enable = tabContainer.PreferredExtent > tabContainer.Bounds.Width;
			}
			else if (Orientation == Orientation.Vertical)
			{
				enable = tabContainer.PreferredExtent > tabContainer.Bounds.Height;
			}
			else
			{
				enable = false;
			}
			int commandLinkIndex = commandLinks.IndexOf(scrollBackwardCommand);
			if (commandLinkIndex != -1)
			{
				commandLinks[commandLinkIndex].Enabled = enable && tabContainer.Offset < tabContainer.MaxOffset;
			}
			commandLinkIndex = commandLinks.IndexOf(scrollForwardCommand);
			if (commandLinkIndex != -1)
			{
				commandLinks[commandLinkIndex].Enabled = enable && tabContainer.Offset > tabContainer.MinOffset;
			}
			// The button container repaints so the scroll buttons pick up the new enabled states.
			buttonContainer.Invalidate();
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			// A size change is recorded before pageBounds is rebuilt, and later decides whether
			// the selected tab is scrolled back into view.
			bool sizeChanged = lastArrangeSize != finalSize;
			if (sizeChanged)
			{
				lastArrangeSize = finalSize;
			}
			// pageBounds starts as the whole control, and the tab strip's share is then cut from
			// the side given by the resolved alignment.
			pageBounds = new Rectangle(default(Point), finalSize);
			TabStripTabAlignment resolvedTabAlignment = ResolvedTabAlignment;
			SizeF dpiScaleFactor = base.DpiScaleFactor;
			int tabOuterMargin = DpiHelper.ScaleInt32(RendererResolved.TabStripTabOuterMargin, dpiScaleFactor);
			int tabInnerMargin = DpiHelper.ScaleInt32(RendererResolved.TabStripTabInnerMargin, dpiScaleFactor);
			// The tabs are hidden only when there is at most one page and SingleTabVisible is off;
			// the buttons additionally need at least one page.
			if (pages.Count > 1 || singleTabVisible)
			{
				((IUIElement)tabContainer).Visibility = Visibility.Visible;
				((IUIElement)buttonContainer).Visibility = ((pages.Count > 0) ? Visibility.Visible : Visibility.Collapsed);
				switch (resolvedTabAlignment)
				{
				case TabStripTabAlignment.Left:
					tabContainer.Arrange(new Rectangle(pageBounds.Left + tabOuterMargin, pageBounds.Top, tabContainer.DesiredSize.Width, Math.Max(0, pageBounds.Height - buttonContainer.DesiredSize.Height)));
					buttonContainer.Arrange(new Rectangle(tabContainer.Bounds.Left + (tabContainer.ActualWidth - buttonContainer.DesiredSize.Width) / 2, pageBounds.Bottom - buttonContainer.DesiredSize.Height, buttonContainer.DesiredSize.Width, buttonContainer.DesiredSize.Height));
					pageBounds.X += tabOuterMargin + tabContainer.DesiredSize.Width + tabInnerMargin;
					pageBounds.Width -= tabOuterMargin + tabContainer.DesiredSize.Width + tabInnerMargin;
					break;
				case TabStripTabAlignment.Right:
					tabContainer.Arrange(new Rectangle(pageBounds.Right - tabContainer.DesiredSize.Width - tabOuterMargin, pageBounds.Top, tabContainer.DesiredSize.Width, Math.Max(0, pageBounds.Height - buttonContainer.DesiredSize.Height)));
					buttonContainer.Arrange(new Rectangle(tabContainer.Bounds.Right - (tabContainer.ActualWidth - buttonContainer.DesiredSize.Width) / 2 - buttonContainer.DesiredSize.Width, pageBounds.Bottom - buttonContainer.DesiredSize.Height, buttonContainer.DesiredSize.Width, buttonContainer.DesiredSize.Height));
					pageBounds.Width -= tabOuterMargin + tabContainer.DesiredSize.Width + tabInnerMargin;
					break;
				// Top falls through to the default case. Example, with outer margin 2, inner
				// margin 1, tab height 24 and finalSize 300x300: the tab strip sits at Y 2, and
				// the pages get Y 27 and Height 273.
				default:
					tabContainer.Arrange(new Rectangle(pageBounds.Left, pageBounds.Top + tabOuterMargin, Math.Max(0, pageBounds.Width - buttonContainer.DesiredSize.Width), tabContainer.DesiredSize.Height));
					buttonContainer.Arrange(new Rectangle(pageBounds.Right - buttonContainer.DesiredSize.Width, tabContainer.Bounds.Top + (tabContainer.ActualHeight - buttonContainer.DesiredSize.Height) / 2, buttonContainer.DesiredSize.Width, buttonContainer.DesiredSize.Height));
					pageBounds.Y += tabOuterMargin + tabContainer.DesiredSize.Height + tabInnerMargin;
					pageBounds.Height -= tabOuterMargin + tabContainer.DesiredSize.Height + tabInnerMargin;
					break;
				// Bottom places the tab strip at the bottom and only trims pageBounds.Height,
				// since the pages keep their top edge.
				case TabStripTabAlignment.Bottom:
					tabContainer.Arrange(new Rectangle(pageBounds.Left, pageBounds.Bottom - tabContainer.DesiredSize.Height - tabOuterMargin, Math.Max(0, pageBounds.Width - buttonContainer.DesiredSize.Width), tabContainer.DesiredSize.Height));
					buttonContainer.Arrange(new Rectangle(pageBounds.Right - buttonContainer.DesiredSize.Width, tabContainer.Bounds.Bottom - (tabContainer.ActualHeight - buttonContainer.DesiredSize.Height) / 2 - buttonContainer.DesiredSize.Height, buttonContainer.DesiredSize.Width, buttonContainer.DesiredSize.Height));
					pageBounds.Height -= tabOuterMargin + tabContainer.DesiredSize.Height + tabInnerMargin;
					break;
				}
			}
			else
			{
				((IUIElement)tabContainer).Visibility = Visibility.Collapsed;
			}
			// The page margin is applied only on sides listed in BorderSides and never on the side
			// facing the tabs, so pages meet the tab strip directly.
			int pageMargin = DpiHelper.ScaleInt32(RendererResolved.TabStripPageMargin, dpiScaleFactor);
			if (pageMargin > 0)
			{
				QuaneniaSoftware.UI.WinForms.Drawing.Padding padding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(((borderSides & Sides.Left) == Sides.Left) ? pageMargin : 0, ((borderSides & Sides.Top) == Sides.Top) ? pageMargin : 0, ((borderSides & Sides.Right) == Sides.Right) ? pageMargin : 0, ((borderSides & Sides.Bottom) == Sides.Bottom) ? pageMargin : 0);
				switch (resolvedTabAlignment)
				{
				case TabStripTabAlignment.Left:
					pageBounds = new Rectangle(pageBounds.Left, pageBounds.Top + padding.Top, Math.Max(0, pageBounds.Width - padding.Right), Math.Max(0, pageBounds.Height - padding.Top - padding.Bottom));
					break;
				case TabStripTabAlignment.Top:
					pageBounds = new Rectangle(pageBounds.Left + padding.Left, pageBounds.Top, Math.Max(0, pageBounds.Width - padding.Left - padding.Right), Math.Max(0, pageBounds.Height - padding.Bottom));
					break;
				case TabStripTabAlignment.Right:
					pageBounds = new Rectangle(pageBounds.Left + padding.Left, pageBounds.Top + padding.Top, Math.Max(0, pageBounds.Width - padding.Left), Math.Max(0, pageBounds.Height - padding.Top - padding.Bottom));
					break;
				case TabStripTabAlignment.Bottom:
					pageBounds = new Rectangle(pageBounds.Left + padding.Left, pageBounds.Top + padding.Top, Math.Max(0, pageBounds.Width - padding.Left - padding.Right), Math.Max(0, pageBounds.Height - padding.Top));
					break;
				}
			}
			// Every page is arranged into the same rectangle; SetSelectedPage also sets the chosen
			// page's bounds to pageBounds.
			foreach (TabStripPage item in pages)
			{
				item.Arrange(pageBounds);
			}
			int offset = tabContainer.Offset;
			// After a resize the selected tab is scrolled back into view; otherwise the existing
			// offset is reassigned through its setter against the new bounds and the scroll links
			// are refreshed.
			if (selectedPage != null && sizeChanged)
			{
				EnsureTabVisible(selectedPage, false);
			}
			else
			{
				tabContainer.Offset = tabContainer.Offset;
				UpdateScrollCommandLinkEnabledStates();
			}
			// If either branch changed the offset, the tab container is arranged again in its
			// current bounds so the tabs move to match.
			if (tabContainer.Offset != offset)
			{
				tabContainer.Arrange(tabContainer.Bounds);
			}
			int closeCommandLinkIndex = commandLinks.IndexOf(closeCommand);
			if (closeCommandLinkIndex != -1)
			{
				// The close link is enabled only while there is a page to close.
				commandLinks[closeCommandLinkIndex].Enabled = pages.Count > 0;
			}
			return finalSize;
		}

		/// <summary>Gets or sets whether to automatically allow internal drag/drop reordering of tabs.</summary>
		/// <value>A <see cref="T:System.Boolean" />.</value>
		[Category("Behavior")]
		[DefaultValue(false)]
		[Description("Whether to automatically allow internal drag/drop reordering of tabs.")]
		public bool AutoInternalDragDrop
		{
			get
			{
				return autoInternalDragDrop;
			}
			set
			{
				autoInternalDragDrop = value;
			}
		}

		/// <summary>Gets or sets whether to automatically select a page when a drag operation is moved over the page's tab.</summary>
		/// <value>A <see cref="T:System.Boolean" />.</value>
		[Description("Whether to automatically select a page when a drag operation is moved over the page's tab.")]
		[DefaultValue(true)]
		[Category("Behavior")]
		public bool AutoSelectTabOnDragOver
		{
			get
			{
				return autoSelectTabOnDragOver;
			}
			set
			{
				autoSelectTabOnDragOver = value;
			}
		}

		/// <summary>Gets or sets whether to automatically set focus to the page when a page's tab is clicked.</summary>
		/// <value>A <see cref="T:System.Boolean" />.</value>
		[Description("Whether to automatically set focus to the page when a page's tab is clicked.")]
		[DefaultValue(true)]
		[Category("Behavior")]
		public bool AutoSetFocusOnClick
		{
			get
			{
				return autoSetFocusOnClick;
			}
			set
			{
				autoSetFocusOnClick = value;
			}
		}

		/// <summary>Gets or sets the <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Sides" /> that the border appears on.</summary>
		/// <value>The <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Sides" />.</value>
		[DefaultValue(Sides.All)]
		[Category("Appearance")]
		[Description("The Sides that the border appears on.")]
		public Sides BorderSides
		{
			get
			{
				return borderSides;
			}
			set
			{
				// Each appearance setter invalidates only when the value really changes, so
				// assigning the same value triggers no redraw.
				if (borderSides != value)
				{
					borderSides = value;
					base.Invalidate(FullInvalidationLevels, AllInvalidationTypes);
				}
			}
		}

		/// <summary>Gets or sets whether a close button is visible.</summary>
		/// <value>A <see cref="T:System.Boolean" />.</value>
		[Category("Appearance")]
		[Description("Whether a close button is visible.")]
		[DefaultValue(false)]
		public bool CloseButtonVisible
		{
			get
			{
				return closeButtonVisible;
			}
			set
			{
				if (closeButtonVisible != value)
				{
					closeButtonVisible = value;
					int commandLinkIndex;
					if (closeButtonVisible)
					{
						// The close button is appended at the end of the button row, and only if
						// none exists yet.
						if (GetButtonForCommand(closeCommand) == null)
						{
							commandLinkIndex = commandLinks.IndexOf(closeCommand);
							if (commandLinkIndex != -1)
							{
								((ILogicalTreeNode)buttonContainer).Children.Add(new TabStripButton(commandLinks[commandLinkIndex]));
							}
						}
					}
					else
					{
						TabStripButton buttonForCommand = GetButtonForCommand(closeCommand);
						if (buttonForCommand != null)
						{
							((ILogicalTreeNode)buttonContainer).Children.Remove(buttonForCommand);
						}
					}
					base.Invalidate(FullInvalidationLevels, AllInvalidationTypes);
				}
			}
		}

		/// <summary>Gets the close <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Commands.Command" />.</summary>
		/// <value>The static close <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Commands.Command" />.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public static Command CloseCommand => closeCommand;

		/// <summary>Gets the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Commands.CommandLinkCollection" />.</summary>
		/// <value>The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Commands.CommandLinkCollection" />.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public CommandLinkCollection CommandLinks => commandLinks;

		protected override IList CreateChildren()
		{
			// Children are held in a UIElementCollection owned by this control, which the
			// constructor fills with the tab and button containers.
			return new UIElementCollection(this);
		}

		protected override Control.ControlCollection CreateControlsInstance()
		{
			// Replaces the WinForms control collection, which is the backing store passed to
			// TabStripPageCollection.
			return new TabStripControlCollection(this);
		}

		/// <summary>
		/// The default size is 300x300 logical units, scaled for the current DPI.
		/// </summary>
		protected override Size DefaultSize => ((IDpiAwareElement)this).ScaleLogicalValue(new Size(300, 300));

		/// <summary>
		/// Reports the page area rather than the whole client area, so hosted content is placed
		/// below or beside the tabs.
		/// </summary>
		public override Rectangle DisplayRectangle => pageBounds;

		protected override void Dispose(bool disposing)
		{
			// Managed cleanup only runs when disposing is true: it unhooks the custom renderer and
			// releases any shared renderer usage count.
			base.Dispose(disposing);
			if (!disposing)
			{
				return;
			}
			if (renderer != null)
			{
				renderer.PropertyChanged -= OnRendererPropertyChanged;
				renderer = null;
			}
			UpdateRendererRegistration(false);
		}

		/// <summary>
		///   <para>Gets or sets whether to force the control to tab text using the unselected <see cref="T:System.Drawing.Font" />, even for selected tabs.</para>
		/// </summary>
		/// <value>A <see cref="T:System.Boolean" />.</value>
		[Description("Whether to force the control to tab text using the unselected Font, even for selected tabs.")]
		[Category("Appearance")]
		[DefaultValue(false)]
		public bool ForceUnselectedFont
		{
			get
			{
				return forceUnselectedFont;
			}
			set
			{
				if (forceUnselectedFont != value)
				{
					forceUnselectedFont = value;
					base.Invalidate(FullInvalidationLevels, AllInvalidationTypes);
				}
			}
		}

		/// <summary>Gets or sets the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Commands.ICommandTarget" /> to forward all commands to.</summary>
		/// <value>The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Commands.ICommandTarget" />.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ICommandTarget ForwardCommandsTo
		{
			get
			{
				return forwardCommandsTo;
			}
			set
			{
				forwardCommandsTo = value;
			}
		}

		/// <summary>Gets the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripButton" /> that is associated with the specified command.</summary>
		/// <param name="command">The command.</param>
		/// <returns>An instance of <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripButton" />, or <c>null</c> if the command does not exist in this <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStrip" />.</returns>
		public TabStripButton GetButtonForCommand(Command command)
		{
			// Buttons are matched by command reference, so only the static commands of this class
			// are found.
			foreach (TabStripButton tabStripButton in ((ILogicalTreeNode)buttonContainer).Children)
			{
				if (tabStripButton.CommandLink.Command == command)
				{
					return tabStripButton;
				}
			}
			return null;
		}

		/// <summary>Gets the <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Sides" /> specified by the given <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripTabAlignment" />.</summary>
		/// <param name="tabAlignment">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripTabAlignment" />.</param>
		/// <returns>A <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Sides" />.</returns>
		public static Sides GetSidesFromTabStripTabAlignment(TabStripTabAlignment tabAlignment)
		{
			return tabAlignment.ToSide();
		}

		/// <summary>Tests the specified point for a <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripPage" /> within the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStrip" />.</summary>
		/// <param name="point">The point.</param>
		/// <returns>A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripPage" />, or <c>null</c> if the point is not within the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStrip" />.</returns>
		public TabStripPage HitTest(Point point)
		{
			// Only points inside the tab container are tested; points on buttons or pages return
			// null.
			if (pages.Count > 0 && tabContainer.Bounds.Contains(point))
			{
				PointHitTestResult pointHitTestResult = ((IUIElement)tabContainer).HitTest(new PointHitTestParameters(point));
				if (pointHitTestResult.Element != null && pointHitTestResult.Element is TabStripTab)
				{
					return ((TabStripTab)pointHitTestResult.Element).TabStripPage;
				}
			}
			return null;
		}

		/// <summary>Gets or sets the <see cref="T:System.Windows.Forms.ImageList" /> control used for page images.</summary>
		/// <value>The <see cref="T:System.Windows.Forms.ImageList" />.</value>
		[Category("Behavior")]
		[Description("The ImageList control used for page images.")]
		public ImageList ImageList
		{
			get
			{
				return imageList;
			}
			set
			{
				if (imageList != value)
				{
					imageList = value;
					base.Invalidate(FullInvalidationLevels, AllInvalidationTypes);
				}
			}
		}

		/// <summary>Resets the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStrip.ImageList" /> to its default value.</summary>
		public virtual void ResetImageList()
		{
			// Part of the designer reset/serialize pair for ImageList; null is treated as the
			// default.
			ImageList = null;
		}

		/// <summary>Determines whether the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStrip.ImageList" /> should be serialized.</summary>
		/// <returns><c>true</c> if the member should be serialized; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeImageList()
		{
			return ImageList != null;
		}

		/// <summary>
		///   <para>Gets or sets whether Ctrl+Tab keyboard navigation is enabled for switching between pages.</para>
		/// </summary>
		/// <value>A <see cref="T:System.Boolean" />.</value>
		[Category("Behavior")]
		[Description("Whether Ctrl+Tab keyboard navigation is enabled for switching between pages.")]
		[DefaultValue(false)]
		public bool KeyboardNavigationEnabled
		{
			get
			{
				return keyboardNavigationEnabled;
			}
			set
			{
				keyboardNavigationEnabled = value;
			}
		}

		/// <summary>Gets or sets the maximum extent of tabs.</summary>
		/// <value>An <see cref="T:System.Int32" />.</value>
		[Category("Appearance")]
		[DefaultValue(-1)]
		[Description("The maximum extent of a tab.")]
		public int MaximumTabExtent
		{
			get
			{
				return maximumTabExtent;
			}
			set
			{
				if (maximumTabExtent != value)
				{
					maximumTabExtent = value;
					base.Invalidate(FullInvalidationLevels, AllInvalidationTypes);
				}
			}
		}

		protected override Size MeasureOverride(Graphics g, Size availableSize)
		{
			// Buttons are measured first because the tab container is given only the space they
			// leave along the strip's direction.
			buttonContainer.Measure(g, availableSize);
			if (Orientation == Orientation.Horizontal)
			{
				// For horizontal tabs the button width is removed from the available width,
				// clamped at zero.
				tabContainer.Measure(g, new Size(Math.Max(0, availableSize.Width - buttonContainer.DesiredSize.Width), availableSize.Height));
			}
			else
			{
				tabContainer.Measure(g, new Size(availableSize.Width, Math.Max(0, availableSize.Height - buttonContainer.DesiredSize.Height)));
			}
			// The control always takes all the space it is offered.
			return availableSize;
		}

		/// <summary>Gets or sets the minimum extent of tabs.</summary>
		/// <value>An <see cref="T:System.Int32" />.</value>
		[Category("Appearance")]
		[Description("The minimum extent of a tab.")]
		[DefaultValue(-1)]
		public int MinimumTabExtent
		{
			get
			{
				return minimumTabExtent;
			}
			set
			{
				if (minimumTabExtent != value)
				{
					minimumTabExtent = value;
					base.Invalidate(FullInvalidationLevels, AllInvalidationTypes);
				}
			}
		}

		protected virtual void OnCommand(CommandEventArgs e)
		{
			// The delegate is copied to a local before the null check, so a handler removed on
			// another thread between check and call does not cause a null call.
			CommandEventHandler commandEventHandler = Command;
			if (commandEventHandler != null)
			{
				commandEventHandler(this, e);
			}
		}

		protected override void OnDragLeave(EventArgs e)
		{
			base.OnDragLeave(e);
			// Leaving the control ends any hover, so hover-to-select restarts when a drag returns.
			UpdateDragOverPage(null);
		}

		protected override void OnDragOver(System.Windows.Forms.DragEventArgs e)
		{
			base.OnDragOver(e);
			TabStripPage tabStripPage = null;
			// With auto-select off, null is passed each time, which keeps the hover timer reset.
			if (autoSelectTabOnDragOver)
			{
				tabStripPage = HitTest(base.PointToClient(new Point(e.X, e.Y)));
			}
			UpdateDragOverPage(tabStripPage);
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			// Repaints on focus entry and exit, as the control's look can depend on whether it
			// holds focus.
			base.Invalidate();
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			base.Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			// Deactivating on mouse leave means the next move back in goes through the inactive
			// path in OnMouseMove and re-evaluates what is under the cursor.
			if (toolTip.Active)
			{
				toolTipElement = null;
				toolTip.Active = false;
			}
			base.OnMouseLeave(e);
		}

		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			// Any mouse button held or an internal drag in progress suppresses tool tips; mouse
			// moves during an automatic drag are passed on for reordering.
			if (e.Button != MouseButtons.None || isDraggingInternally)
			{
				toolTip.Active = false;
				toolTipElement = null;
				if (autoInternalDragDrop && isDraggingInternally)
				{
					InternalDragMouseMove(new Point(e.X, e.Y));
				}
			}
			else if (toolTip.Active)
			{
				TabStripPage tabStripPage = HitTest(new Point(e.X, e.Y));
				if (tabStripPage != null)
				{
					if (tabStripPage.Tab != toolTipElement)
					{
						// TabStripPageTabToolTipDisplaying is raised before ToolTipText is read,
						// so handlers can set the text just in time; a null text hides the tip.
						OnTabStripPageTabToolTipDisplaying(new TabStripPageEventArgs(tabStripPage));
						if (tabStripPage.ToolTipText != null)
						{
							toolTipElement = tabStripPage.Tab;
							toolTip.SetToolTip(this, tabStripPage.ToolTipText);
						}
						else
						{
							toolTipElement = null;
							toolTip.Active = false;
						}
					}
				}
				else
				{
					// Buttons show their command's Name as the tip, but only while the button
					// container is visible.
					TabStripButton tabStripButton = ((HitTestResult)((IUIElement)buttonContainer).HitTest(new PointHitTestParameters(new Point(e.X, e.Y)))).Element as TabStripButton;
					if (((IUIElement)buttonContainer).Visibility == Visibility.Visible && tabStripButton != null)
					{
						if (tabStripButton != toolTipElement)
						{
							toolTipElement = tabStripButton;
							toolTip.SetToolTip(this, tabStripButton.CommandLink.Command.Name);
						}
					}
					else
					{
						toolTipElement = null;
						toolTip.Active = false;
					}
				}
			}
			else if (!base.DesignMode)
			{
				toolTipElement = null;
				TabStripPage page = HitTest(new Point(e.X, e.Y));
				if (page != null)
				{
					OnTabStripPageTabToolTipDisplaying(new TabStripPageEventArgs(page));
					if (page.ToolTipText != null)
					{
						toolTip.SetToolTip(this, page.ToolTipText);
						toolTipElement = page.Tab;
						toolTip.Active = true;
					}
				}
				else
				{
					TabStripButton item = ((HitTestResult)((IUIElement)buttonContainer).HitTest(new PointHitTestParameters(new Point(e.X, e.Y)))).Element as TabStripButton;
					if (((IUIElement)buttonContainer).Visibility == Visibility.Visible && item != null)
					{
						toolTip.SetToolTip(this, item.CommandLink.Command.Name);
						toolTipElement = item;
						toolTip.Active = true;
					}
					else
					{
						toolTipElement = null;
						toolTip.Active = false;
					}
				}
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			// Releasing the mouse during an automatic drag commits the new tab order.
			if (autoInternalDragDrop && isDraggingInternally)
			{
				InternalDragTerminate(false);
			}
			base.OnMouseUp(e);
		}

		protected override void OnRender(System.Windows.Forms.PaintEventArgs e)
		{
			// The control draws only its background; tabs, buttons and pages paint themselves.
			RendererResolved.DrawTabStripBackground(e, base.ClientRectangle, this);
		}

		protected virtual void OnReselect(TabStripPageEventArgs e)
		{
			TabStripPageEventHandler tabStripPageEventHandler = Reselect;
			if (tabStripPageEventHandler != null)
			{
				tabStripPageEventHandler(this, e);
			}
		}

		protected virtual void OnSelectionChanged(TabStripPageEventArgs e)
		{
			TabStripPageEventHandler tabStripPageEventHandler = SelectionChanged;
			if (tabStripPageEventHandler != null)
			{
				tabStripPageEventHandler(this, e);
			}
		}

		protected virtual void OnSelectionChanging(TabStripPageCancelEventArgs e)
		{
			TabStripPageCancelEventHandler tabStripPageCancelEventHandler = SelectionChanging;
			if (tabStripPageCancelEventHandler != null)
			{
				tabStripPageCancelEventHandler(this, e);
			}
		}

		protected virtual void OnTabStripPageTabContextMenu(TabStripPageContextMenuEventArgs e)
		{
			TabStripPageContextMenuEventHandler tabStripPageContextMenuEventHandler = TabStripPageTabContextMenu;
			if (tabStripPageContextMenuEventHandler != null)
			{
				tabStripPageContextMenuEventHandler(this, e);
			}
		}

		protected virtual void OnTabStripPageTabDoubleClick(TabStripPageEventArgs e)
		{
			TabStripPageEventHandler tabStripPageEventHandler = TabStripPageTabDoubleClick;
			if (tabStripPageEventHandler != null)
			{
				tabStripPageEventHandler(this, e);
			}
		}

		protected virtual void OnTabStripPageTabDragStart(TabStripPageEventArgs e)
		{
			TabStripPageEventHandler tabStripPageEventHandler = TabStripPageTabDragStart;
			if (tabStripPageEventHandler != null)
			{
				tabStripPageEventHandler(this, e);
			}
		}

		protected virtual void OnTabStripPageTabMoved(TabStripPageEventArgs e)
		{
			TabStripPageEventHandler tabStripPageEventHandler = TabStripPageTabMoved;
			if (tabStripPageEventHandler != null)
			{
				tabStripPageEventHandler(this, e);
			}
		}

		protected virtual void OnTabStripPageTabToolTipDisplaying(TabStripPageEventArgs e)
		{
			TabStripPageEventHandler tabStripPageEventHandler = TabStripPageTabToolTipDisplaying;
			if (tabStripPageEventHandler != null)
			{
				tabStripPageEventHandler(this, e);
			}
		}

		/// <summary>Gets or sets whether an options button is visible.</summary>
		/// <value>A <see cref="T:System.Boolean" />.</value>
		[DefaultValue(false)]
		[Description("Whether a options button is visible.")]
		[Category("Appearance")]
		public bool OptionsButtonVisible
		{
			get
			{
				return optionsButtonVisible;
			}
			set
			{
				// The options button is inserted at the front of the button row, ahead of any
				// scroll buttons already present.
				if (optionsButtonVisible == value)
				{
					return;
				}
				optionsButtonVisible = value;
				if (optionsButtonVisible)
				{
					if (GetButtonForCommand(optionsCommand) == null)
					{
						int commandLinkIndex = commandLinks.IndexOf(optionsCommand);
						if (commandLinkIndex != -1)
						{
							((ILogicalTreeNode)buttonContainer).Children.Insert(0, new TabStripButton(commandLinks[commandLinkIndex]));
						}
					}
				}
				else
				{
					TabStripButton buttonForCommand = GetButtonForCommand(optionsCommand);
					if (buttonForCommand != null)
					{
						((ILogicalTreeNode)buttonContainer).Children.Remove(buttonForCommand);
					}
				}
				base.Invalidate(FullInvalidationLevels, AllInvalidationTypes);
			}
		}

		/// <summary>Gets the options <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Commands.Command" />.</summary>
		/// <value>The static options <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Commands.Command" />.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public static Command OptionsCommand => optionsCommand;

		/// <summary>Gets the tab orientation as an Orientation type.</summary>
		/// <value>The <see cref="T:System.Windows.Forms.Orientation" />.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Orientation Orientation
		{
			get
			{
				// Orientation follows the set TabAlignment, not the right-to-left resolved one, as
				// mirroring left and right never changes the axis.
				if (tabAlignment == TabStripTabAlignment.Left || tabAlignment == TabStripTabAlignment.Right)
				{
					return Orientation.Vertical;
				}
				return Orientation.Horizontal;
			}
		}

		/// <summary>Gets the collection of child pages.</summary>
		/// <value>The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripPageCollection" />.</value>
		[Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("The collection of child pages.")]
		public TabStripPageCollection Pages => pages;

		/// <summary>Gets or sets whether the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStrip.SelectedPage" /> is validated before allowing a page change to occur.</summary>
		/// <value>A <see cref="T:System.Boolean" />.</value>
		[DefaultValue(false)]
		[Description("Whether the SelectedPage is validated before allowing a page change to occur.")]
		[Category("Behavior")]
		public bool PageValidationEnabled
		{
			get
			{
				return pageValidationEnabled;
			}
			set
			{
				pageValidationEnabled = value;
			}
		}

		protected override bool ProcessCmdKey(ref Message m, Keys keyData)
		{
			// During an automatic drag, Escape, either Windows key or Alt cancel the drag and the
			// key is consumed; other keys go to the base class with Ctrl+Tab navigation skipped.
			if (autoInternalDragDrop && isDraggingInternally)
			{
				if (keyData == Keys.Escape || keyData == Keys.LWin || keyData == Keys.RWin || keyData == (Keys.Menu | Keys.Alt))
				{
					InternalDragTerminate(true);
					return true;
				}
				return base.ProcessCmdKey(ref m, keyData);
			}
			if (keyboardNavigationEnabled)
			{
				// Ctrl+Tab and Ctrl+Shift+Tab cycle through pages with wrapping, and the key is
				// consumed even if no other page could be selected.
				if (keyData == (Keys.Tab | Keys.Control))
				{
					SelectNext();
					return true;
				}
				if (keyData == (Keys.Tab | Keys.Shift | Keys.Control))
				{
					SelectPrevious();
					return true;
				}
			}
			return base.ProcessCmdKey(ref m, keyData);
		}

		public virtual bool RaiseCommand(Command command)
		{
			// With a forward target set, the Command event is not raised here and the target's
			// result is returned; otherwise the event is raised and true is returned.
			if (forwardCommandsTo != null)
			{
				return forwardCommandsTo.RaiseCommand(command);
			}
			OnCommand(new CommandEventArgs(command));
			return true;
		}

		/// <summary>
		///   <para>Gets or sets the control-specific <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.ITabStripRenderer" /> used to render the control.</para>
		/// </summary>
		/// <value>The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.ITabStripRenderer" />.</value>
		[Description("The control-specific ITabStripRenderer used to render the control.")]
		[DefaultValue(null)]
		[Category("Appearance")]
		public ITabStripRenderer Renderer
		{
			get
			{
				return renderer;
			}
			set
			{
				// Assigning a custom renderer moves its change notifications to this control and
				// releases any usage count on the shared renderer, which RendererResolved takes
				// again only if the custom renderer is later cleared and a renderer is needed.
				if (renderer == value)
				{
					return;
				}
				if (renderer != null)
				{
					renderer.PropertyChanged -= OnRendererPropertyChanged;
				}
				renderer = value;
				if (renderer != null)
				{
					UpdateRendererRegistration(false);
					renderer.PropertyChanged += OnRendererPropertyChanged;
				}
				base.Invalidate(FullInvalidationLevels, AllInvalidationTypes);
			}
		}

		/// <summary>Gets the resolved renderer.</summary>
		/// <value>The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.ITabStripRenderer" />.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public ITabStripRenderer RendererResolved
		{
			get
			{
				// A custom renderer wins; otherwise the shared renderer is used, registering the
				// usage count on first need under the same lock as UpdateRendererRegistration.
				if (renderer != null)
				{
					return renderer;
				}
				lock (this)
				{
					if (!isRendererRegistered)
					{
						UpdateRendererRegistration(true);
					}
					return (ITabStripRenderer)UIRendererManager.GetRendererData(typeof(ITabStripRenderer)).Renderer;
				}
			}
		}

		/// <summary>Gets or sets whether a right-click on a tab selects the related page.</summary>
		/// <value>A <see cref="T:System.Boolean" />.</value>
		[DefaultValue(true)]
		[Description("Whether a right-click on a tab selects the related page.")]
		[Category("Behavior")]
		public bool RightClickSelectsTab
		{
			get
			{
				return rightClickSelectsTab;
			}
			set
			{
				rightClickSelectsTab = value;
			}
		}

		/// <summary>Gets the scroll backward <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Commands.Command" />.</summary>
		/// <value>The static scroll backward <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Commands.Command" />.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public static Command ScrollBackwardCommand => scrollBackwardCommand;

		/// <summary>Gets or sets the number of pixels to scroll per step when a scroll button is pressed.</summary>
		/// <value>An <see cref="T:System.Int32" />.</value>
		[DefaultValue(3)]
		[Category("Behavior")]
		[Description("The number of pixels to scroll per step when a scroll button is pressed.")]
		public int ScrollDelta
		{
			get
			{
				return scrollDelta;
			}
			set
			{
				// Values below 1 are raised to 1, so scrolling always moves. Example: setting 0 or
				// -5 stores 1.
				scrollDelta = Math.Max(1, value);
			}
		}

		/// <summary>Gets the scroll forward <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Commands.Command" />.</summary>
		/// <value>The static scroll forward <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Commands.Command" />.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public static Command ScrollForwardCommand => scrollForwardCommand;

		/// <summary>Gets or sets the index of the selected page within the collection of pages.</summary>
		/// <value>The <see cref="T:System.Int32" />.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public int SelectedIndex
		{
			get
			{
				if (selectedPage != null)
				{
					return pages.IndexOf(selectedPage);
				}
				return -1;
			}
			set
			{
				// Any index outside 0..Count-1, including -1, clears the selection instead of
				// throwing.
				if (value >= 0 && value < pages.Count)
				{
					SetSelectedPage(pages[value], false, false);
				}
				else
				{
					SetSelectedPage(null, false, false);
				}
			}
		}

		/// <summary>Gets or sets the selected <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripPage" />.</summary>
		/// <value>The selected <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripPage" />.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public TabStripPage SelectedPage
		{
			get
			{
				return selectedPage;
			}
			set
			{
				// Setting SelectedPage never forces, so a disabled page or a cancelling handler
				// can leave the selection unchanged.
				SetSelectedPage(value, false, false);
			}
		}

		/// <summary>Searches forward and selects the next tab page.</summary>
		/// <returns>The new <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStrip.SelectedIndex" />.</returns>
		public int SelectNext()
		{
			return SelectNext(wrap: true);
		}

		/// <summary>Searches forward and selects the next tab page.</summary>
		/// <param name="wrap">
		///   <c>true</c> to wrap to top of search.</param>
		/// <returns>The new <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStrip.SelectedIndex" />.</returns>
		public int SelectNext(bool wrap)
		{
			int selectedIndex = SelectedIndex;
			if (pages.Count > 0)
			{
				int i;
				// The search starts just after the current page, or at 0 when nothing is selected,
				// and takes the first page that is both enabled and active.
				for (i = ((selectedIndex >= 0) ? (selectedIndex + 1) : 0); i < pages.Count; i++)
				{
					if (pages[i].Enabled && pages[i].Active)
					{
						SelectedIndex = i;
						break;
					}
				}
				// Wrapping checks pages before the current one. Example: four pages, page 2
				// selected, page 3 disabled: the first loop ends at 4, and the wrap picks page 0
				// if it is enabled and active.
				if (i >= pages.Count && wrap)
				{
					for (i = 0; i < selectedIndex; i++)
					{
						if (pages[i].Enabled && pages[i].Active)
						{
							SelectedIndex = i;
							break;
						}
					}
				}
			}
			// The index is read back rather than taken from the loop, because the selection change
			// may have been cancelled.
			return SelectedIndex;
		}

		/// <summary>Searches backward and selects the previous tab page.</summary>
		/// <returns>The new <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStrip.SelectedIndex" />.</returns>
		public int SelectPrevious()
		{
			return SelectPrevious(wrap: true);
		}

		/// <summary>Searches backward and selects the previous tab page.</summary>
		/// <param name="wrap">
		///   <c>true</c> to wrap to bottom of search.</param>
		/// <returns>The new <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStrip.SelectedIndex" />.</returns>
		public int SelectPrevious(bool wrap)
		{
			int selectedIndex = SelectedIndex;
			if (pages.Count > 0)
			{
				// Searches downward from just before the current page; the first enabled and
				// active page is selected and its index returned at once.
				for (int i = selectedIndex - 1; i >= 0; i--)
				{
					if (pages[i].Enabled && pages[i].Active)
					{
						SelectedIndex = i;
						return SelectedIndex;
					}
				}
				if (wrap)
				{
					// Wrapping searches from the last page down to just after the current one.
					// With nothing selected (-1) the first loop is empty and this loop covers
					// every page.
					for (int i = pages.Count - 1; i > selectedIndex; i--)
					{
						if (pages[i].Enabled && pages[i].Active)
						{
							SelectedIndex = i;
							break;
						}
					}
				}
			}
			return SelectedIndex;
		}

		/// <summary>Gets or sets whether a tab should still be visible if there is only one <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripPage" /> in the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStrip" />.</summary>
		/// <value>A <see cref="T:System.Boolean" />.</value>
		[DefaultValue(true)]
		[Description("Whether a tab should still be visible if there is only one TabStripPage in the TabStrip.")]
		[Category("Behavior")]
		public bool SingleTabVisible
		{
			get
			{
				return singleTabVisible;
			}
			set
			{
				if (singleTabVisible != value)
				{
					singleTabVisible = value;
					base.Invalidate(FullInvalidationLevels, AllInvalidationTypes);
				}
			}
		}

		/// <summary>Gets or sets the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripTabAlignment" /> of the tabs.</summary>
		/// <value>The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripTabAlignment" />.</value>
		[Description("A TabStripTabAlignment specifying the alignment of the tabs.")]
		[Category("Appearance")]
		[DefaultValue(TabStripTabAlignment.Top)]
		public TabStripTabAlignment TabAlignment
		{
			get
			{
				return tabAlignment;
			}
			set
			{
				if (tabAlignment != value)
				{
					tabAlignment = value;
					base.Invalidate(FullInvalidationLevels, AllInvalidationTypes);
				}
			}
		}

		/// <summary>Gets the ascent of the tab, in pixels.</summary>
		/// <value>The <see cref="T:System.Int32" />.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int TabAscent
		{
			get
			{
				if (Orientation == Orientation.Horizontal)
				{
					// The thickness of the tab strip across its direction: its height for
					// horizontal tabs, its width for vertical ones.
					return tabContainer.Bounds.Height;
				}
				return tabContainer.Bounds.Width;
			}
		}

		/// <summary>Gets or sets the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripTabOverflowStyle" /> specifying how to handle tab overflow.</summary>
		/// <value>The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Docking.TabStripTabOverflowStyle" />.</value>
		[Description("A TabStripTabOverflowStyle specifying how to handle tab overflow.")]
		[Category("Appearance")]
		[DefaultValue(TabStripTabOverflowStyle.None)]
		public TabStripTabOverflowStyle TabOverflowStyle
		{
			get
			{
				return tabOverflowStyle;
			}
			set
			{
				if (tabOverflowStyle == value)
				{
					return;
				}
				tabOverflowStyle = value;
				// Both scroll buttons are inserted at index 0, forward first and backward second,
				// so they end up in the order backward, forward at the front of the row.
				if (tabOverflowStyle == TabStripTabOverflowStyle.ScrollButtons)
				{
					if (GetButtonForCommand(scrollForwardCommand) == null)
					{
						int commandLinkIndex = commandLinks.IndexOf(scrollForwardCommand);
						if (commandLinkIndex != -1)
						{
							((ILogicalTreeNode)buttonContainer).Children.Insert(0, new TabStripScrollButton(commandLinks[commandLinkIndex]));
						}
					}
					if (GetButtonForCommand(scrollBackwardCommand) == null)
					{
						int commandLinkIndex = commandLinks.IndexOf(scrollBackwardCommand);
						if (commandLinkIndex != -1)
						{
							((ILogicalTreeNode)buttonContainer).Children.Insert(0, new TabStripScrollButton(commandLinks[commandLinkIndex]));
						}
					}
				}
				else
				{
					// Any other overflow style removes both scroll buttons if they exist.
					TabStripButton buttonForCommand = GetButtonForCommand(scrollBackwardCommand);
					if (buttonForCommand != null)
					{
						((ILogicalTreeNode)buttonContainer).Children.Remove(buttonForCommand);
					}
					buttonForCommand = GetButtonForCommand(scrollForwardCommand);
					if (buttonForCommand != null)
					{
						((ILogicalTreeNode)buttonContainer).Children.Remove(buttonForCommand);
					}
				}
				// Changing the overflow style resets scrolling, so the tabs start unscrolled under
				// the new style.
				tabContainer.Offset = 0;
				base.Invalidate(FullInvalidationLevels, AllInvalidationTypes);
			}
		}

		/// <summary>Gets or sets whether the tabs should align on the "near" side of the tab container.</summary>
		/// <value>A <see cref="T:System.Boolean" />.</value>
		[Category("Appearance")]
		[DefaultValue(true)]
		[Description("Whether the tabs should align on the near side of the tab container.")]
		public bool TabsAlignNear
		{
			get
			{
				return tabsAlignNear;
			}
			set
			{
				if (tabsAlignNear != value)
				{
					tabsAlignNear = value;
					base.Invalidate(FullInvalidationLevels, AllInvalidationTypes);
				}
			}
		}

		/// <summary>
		/// The callback target used by OnRendererPropertyChanged and the weak renderer event to
		/// refresh the whole control.
		/// </summary>
		private void InvalidateAll()
		{
			base.Invalidate(FullInvalidationLevels, AllInvalidationTypes);
		}
	}
}
