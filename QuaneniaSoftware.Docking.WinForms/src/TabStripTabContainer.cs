using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Represents the element of a <see cref="TabStrip"/> that lays out and scrolls its <see cref="TabStripTab"/> elements.
	/// </summary>
	public class TabStripTabContainer : UIElement
	{
		private int maxOffset;
		private int minOffset;
		private int offset;
		private int preferredExtent;

		/// <summary>
		/// Initializes a new instance of the <see cref="TabStripTabContainer"/> class.
		/// </summary>
		public TabStripTabContainer() : base()
		{
		}

		/// <summary>
		/// Gets the <see cref="TabStrip"/> that contains the element.
		/// </summary>
		private TabStrip TabStrip => ((ILogicalTreeNode)this).Parent as TabStrip;

		/// <summary>
		/// Gets the visible tabs, in order.
		/// </summary>
		private List<TabStripTab> GetVisibleTabs()
		{
			var tabs = new List<TabStripTab>();
			foreach (object child in ((ILogicalTreeNode)this).Children)
			{
				if ((child is TabStripTab tab) && (((IUIElement)tab).Visibility == Visibility.Visible))
					tabs.Add(tab);
			}
			return tabs;
		}

		/// <summary>
		/// Positions the tabs along the container, shrinking or scrolling them by the tab strip's overflow style.
		/// </summary>
		/// <param name="finalSize">The size of the element.</param>
		/// <returns>The size used.</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			TabStrip tabStrip = this.TabStrip;
			if (tabStrip == null)
				return finalSize;

			ITabStripRenderer renderer = tabStrip.RendererResolved;
			int indent = this.ScaleLogicalValue(renderer.TabStripTabIndent);
			int overlap = this.ScaleLogicalValue(renderer.TabStripTabOverlap);
			int extent = tabStrip.GetSizeExtent(finalSize);
			int ascent = tabStrip.GetSizeAscent(finalSize);

			// Extents of the tabs along the strip; neighbouring tabs overlap by the renderer overlap.
			List<TabStripTab> tabs = this.GetVisibleTabs();
			var tabExtents = new int[tabs.Count];
			int total = indent;
			for (int index = 0; index < tabs.Count; index++)
			{
				tabExtents[index] = tabStrip.GetSizeExtent(tabs[index].DesiredSize);
				total += tabExtents[index] - ((index > 0) ? overlap : 0);
			}
			this.preferredExtent = total;

			if ((tabStrip.TabOverflowStyle == TabStripTabOverflowStyle.ShrinkToFit) && (total > extent) && (tabs.Count > 0))
			{
				// Every tab gives up the same share of its extent, so the row just fits.
				int tabsExtent = total - indent + overlap * (tabs.Count - 1);
				int available = Math.Max(tabs.Count, extent - indent + overlap * (tabs.Count - 1));
				total = indent;
				for (int index = 0; index < tabs.Count; index++)
				{
					tabExtents[index] = Math.Max(1, (int)((long)tabExtents[index] * available / tabsExtent));
					total += tabExtents[index] - ((index > 0) ? overlap : 0);
				}
			}

			// Tabs start at the near end and a positive offset moves them toward the far end; the offset
			// can only scroll back tabs that overflow the far end.
			this.maxOffset = 0;
			this.minOffset = Math.Min(0, extent - total);
			this.offset = Math.Max(this.minOffset, Math.Min(this.maxOffset, this.offset));

			int position = this.offset + ((tabStrip.TabsAlignNear) ? 0 : Math.Max(0, extent - total)) + indent;
			bool mirror = (tabStrip.Orientation == Orientation.Horizontal) && (tabStrip.RightToLeft == RightToLeft.Yes);
			for (int index = 0; index < tabs.Count; index++)
			{
				int tabAscent = Math.Min(ascent, tabStrip.GetSizeAscent(tabs[index].DesiredSize));
				int tabPosition = (mirror ? extent - position - tabExtents[index] : position);

				// The tab sits on the edge that faces the pages.
				switch (tabStrip.ResolvedTabAlignment)
				{
					case TabStripTabAlignment.Left:
						tabs[index].Arrange(new Rectangle(ascent - tabAscent, tabPosition, tabAscent, tabExtents[index]));
						break;
					case TabStripTabAlignment.Right:
						tabs[index].Arrange(new Rectangle(0, tabPosition, tabAscent, tabExtents[index]));
						break;
					case TabStripTabAlignment.Bottom:
						tabs[index].Arrange(new Rectangle(tabPosition, 0, tabExtents[index], tabAscent));
						break;
					default:
						tabs[index].Arrange(new Rectangle(tabPosition, ascent - tabAscent, tabExtents[index], tabAscent));
						break;
				}
				position += tabExtents[index] - overlap;
			}
			return finalSize;
		}

		/// <summary>
		/// Creates the collection of tabs.
		/// </summary>
		/// <returns>The collection of tabs.</returns>
		protected override IList CreateChildren()
		{
			return new UIElementCollection(this);
		}

		/// <summary>
		/// Gets the largest value of <see cref="Offset"/>.
		/// </summary>
		public int MaxOffset => this.maxOffset;

		/// <summary>
		/// Measures the tabs: the element takes the available extent and the ascent of its tallest tab.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> used to measure.</param>
		/// <param name="availableSize">The available size.</param>
		/// <returns>The desired size.</returns>
		protected override Size MeasureOverride(Graphics g, Size availableSize)
		{
			TabStrip tabStrip = this.TabStrip;
			if (tabStrip == null)
				return Size.Empty;

			int ascent = 0;
			foreach (TabStripTab tab in this.GetVisibleTabs())
			{
				tab.Measure(g, tabStrip.CreateSize(int.MaxValue, tabStrip.GetSizeAscent(availableSize)));
				ascent = Math.Max(ascent, tabStrip.GetSizeAscent(tab.DesiredSize));
			}
			return tabStrip.CreateSize(tabStrip.GetSizeExtent(availableSize), ascent);
		}

		/// <summary>
		/// Gets the smallest value of <see cref="Offset"/>; it is below zero when the tabs overflow the element.
		/// </summary>
		public int MinOffset => this.minOffset;

		/// <summary>
		/// Gets or sets the scroll offset of the tabs, kept between <see cref="MinOffset"/> and <see cref="MaxOffset"/>.
		/// </summary>
		public int Offset
		{
			get { return this.offset; }
			set
			{
				value = Math.Max(this.minOffset, Math.Min(this.maxOffset, value));
				if (this.offset == value)
					return;

				this.offset = value;
				if (!this.Bounds.IsEmpty)
					this.ArrangeOverride(this.Bounds.Size);
			}
		}

		/// <summary>
		/// Draws the tabs, clipped to the element.
		/// </summary>
		/// <param name="e">The paint data, in the host control's client coordinates.</param>
		protected override void OnRenderChildElements(PaintEventArgs e)
		{
			var state = e.Graphics.Save();
			try
			{
				e.Graphics.IntersectClip(this.Bounds);
				base.OnRenderChildElements(e);
			}
			finally
			{
				e.Graphics.Restore(state);
			}
		}

		/// <summary>
		/// Gets the extent that the tabs need along the strip when none is shrunk.
		/// </summary>
		public int PreferredExtent => this.preferredExtent;
	}
}
