using System;
using System.Collections;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Represents the element of a <see cref="TabStrip"/> that lines up its <see cref="TabStripButton"/> elements.
	/// </summary>
	public class TabStripButtonContainer : UIElement
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TabStripButtonContainer"/> class.
		/// </summary>
		public TabStripButtonContainer() : base()
		{
		}

		/// <summary>
		/// Gets the <see cref="TabStrip"/> that contains the element.
		/// </summary>
		private TabStrip TabStrip => ((ILogicalTreeNode)this).Parent as TabStrip;

		/// <summary>
		/// Places the buttons one after another along the tab strip's orientation.
		/// </summary>
		/// <param name="finalSize">The size of the element.</param>
		/// <returns>The size used.</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			TabStrip tabStrip = this.TabStrip;
			if (tabStrip == null)
				return finalSize;

			int position = 0;
			foreach (object child in ((ILogicalTreeNode)this).Children)
			{
				if (!(child is IUIElement button) || (button.Visibility != Visibility.Visible))
					continue;

				int extent = tabStrip.GetSizeExtent(button.DesiredSize);
				int ascent = tabStrip.GetSizeAscent(button.DesiredSize);
				int across = (tabStrip.GetSizeAscent(finalSize) - ascent) / 2;
				tabStrip.PerformOrientedAction(
					() => button.Arrange(new Rectangle(position, across, extent, ascent)),
					() => button.Arrange(new Rectangle(across, position, ascent, extent)));
				position += extent;
			}
			return finalSize;
		}

		/// <summary>
		/// Creates the collection of buttons.
		/// </summary>
		/// <returns>The collection of buttons.</returns>
		protected override IList CreateChildren()
		{
			return new UIElementCollection(this);
		}

		/// <summary>
		/// Measures the buttons: the element is as long as the buttons together and as wide as the widest.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> used to measure.</param>
		/// <param name="availableSize">The available size.</param>
		/// <returns>The desired size.</returns>
		protected override Size MeasureOverride(Graphics g, Size availableSize)
		{
			TabStrip tabStrip = this.TabStrip;
			if (tabStrip == null)
				return Size.Empty;

			int extent = 0;
			int ascent = 0;
			foreach (object child in ((ILogicalTreeNode)this).Children)
			{
				if (!(child is IUIElement button) || (button.Visibility != Visibility.Visible))
					continue;

				button.Measure(g, availableSize);
				extent += tabStrip.GetSizeExtent(button.DesiredSize);
				ascent = Math.Max(ascent, tabStrip.GetSizeAscent(button.DesiredSize));
			}
			return tabStrip.CreateSize(extent, ascent);
		}
	}
}
