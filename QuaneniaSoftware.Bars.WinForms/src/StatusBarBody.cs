using System;
using System.Collections;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	partial class StatusBar {
		/// <summary>
		/// Represents the main content area of a <see cref="StatusBar"/>.
		/// </summary>
		internal class StatusBarBody : UIElement {
			/// <summary>
			/// Gets the parent <see cref="StatusBar"/>.
			/// </summary>
			/// <value>The parent <see cref="StatusBar"/>.</value>
			internal StatusBar StatusBar {
				get {
					return (StatusBar)((ILogicalTreeNode)this).Parent;
				}
			}

			/// <summary>
			/// Arranges the child elements of a <see cref="UIElement"/>.
			/// </summary>
			/// <param name="finalSize">The size this element should use to arrange its child elements.</param>
			/// <returns>The <see cref="Size"/> this element requires to arrange its child elements.</returns>
			protected override Size ArrangeOverride(Size finalSize) {
				// Panel spacing and padding are logical values scaled to the current DPI.
				int panelSpacing = this.ScaleLogicalValue(this.StatusBar.RendererResolved.StatusBarPanelMargin);
				Padding panelPadding = this.ScaleLogicalValue(this.StatusBar.RendererResolved.StatusBarPadding);

				// Auto-size panels
				int visiblePanelCount = 0;
				ArrayList springAutoSizedPanels = new ArrayList();

				// Measure the minimum width required by all visible panels
				int reusedWidth = 0;
				foreach (StatusBarPanel statusBarPanel in this.StatusBar.Panels) {
					if (statusBarPanel.Visible) {
						visiblePanelCount += 1;

						// Each visible panel starts at its desired width; spring panels may grow
						// or shrink from this below.
						statusBarPanel.SetWidth(statusBarPanel.DesiredSize.Width);
						reusedWidth += statusBarPanel.Width;

						// Count the number of panels that have spring autosizing
						if (statusBarPanel.AutoSize == StatusBarPanelAutoSize.Spring)
							springAutoSizedPanels.Add(statusBarPanel);
					}
				}

				// Compute the amount of available size which spans between panels plus padding
				int availableSpan = (panelSpacing <= 0 ? 0 : Math.Max(0, visiblePanelCount - 1) * panelSpacing);

				// Evenly distribute any spare space between spring-autosized panels
				int extraPanelWidth = finalSize.Width - panelPadding.Left - availableSpan - panelPadding.Right - reusedWidth;
				if ((extraPanelWidth != 0) && (springAutoSizedPanels.Count > 0)) {
					// Integer division; the remainder goes to the last spring panel. For example
					// 10 spare over 3 panels gives 3, 3 and 4.
					int extraPerPanel = extraPanelWidth / springAutoSizedPanels.Count;
					for (int i = 0; i < springAutoSizedPanels.Count; i++) {
						StatusBarPanel statusBarPanel = (StatusBarPanel)springAutoSizedPanels[i];
						
						if (i < (springAutoSizedPanels.Count - 1)) {
							// Simulate evenly split extra with rounding error for last case
							statusBarPanel.SetWidth(Math.Max(statusBarPanel.MinimumWidth, statusBarPanel.Width + extraPerPanel));
							extraPanelWidth -= extraPerPanel;
						}
						else {
							// Simulate the rounding error by setting the last spring autosized panel
							// to be slightly bigger (or smaller) than the preceding spring autosized panels
							statusBarPanel.SetWidth(Math.Max(statusBarPanel.MinimumWidth, statusBarPanel.Width + extraPanelWidth));
							extraPanelWidth = 0;
						}
					}
				}

				// Arrange each visible panel
				bool isRightToLeft = this.IsRightToLeft;
				// In right-to-left layout panels are laid out from the right edge leftward, so the
				// first panel appears rightmost.
				int width = (isRightToLeft ? finalSize.Width - panelPadding.Left : panelPadding.Left);
				foreach (StatusBarPanel statusBarPanel in this.StatusBar.Panels) {
					if (statusBarPanel.Visible) {
						if (isRightToLeft)
							width -= statusBarPanel.Width;

						// Panels take the full height minus top and bottom padding, which is how
						// progress bar panels are sized.
						statusBarPanel.Arrange(new Rectangle(width, panelPadding.Top, statusBarPanel.Width, finalSize.Height - panelPadding.Top - panelPadding.Bottom));
						if (isRightToLeft)
							width -= panelSpacing;
						else
							width += statusBarPanel.Width + panelSpacing;
					}
				}

				return finalSize;
			}

			/// <summary>
			/// Returns the collection of children elements.
			/// </summary>
			/// <returns>The collection of children elements.</returns>
			protected override IList CreateChildren() {
				return new StatusBarPanelCollection(this);
			}

			/// <summary>
			/// Measures the child elements of a <see cref="UIElement"/> in anticipation of arranging them during the <see cref="Arrange"/> pass.
			/// </summary>
			/// <param name="availableSize">The available size that child elements can use.</param>
			/// <returns>The <see cref="Size"/> this element requires to arrange its child elements.</returns>
			protected override Size MeasureOverride(Graphics g, Size availableSize) {
				// Height is the tallest visible panel other than progress bars.
				int height = 0;

				// Entire control expands to desired size of the highest panel
				foreach (StatusBarPanel statusBarPanel in this.StatusBar.Panels) {
					if (statusBarPanel.Visible) {
						statusBarPanel.Measure(g, availableSize);

						// Progress bars do not affect the height since they take up whatever size is given to them
						if (!(statusBarPanel is StatusBarProgressBarPanel))
							height = Math.Max(height, statusBarPanel.DesiredSize.Height);
					}
				}

				if (height == 0) {
					// Ensure minimum height if no panel provides a height
					height = this.ScaleLogicalValue(StatusBar.DefaultMinimumHeight);
				}

				// Width is whatever is offered; only the height is measured, plus the scaled
				// vertical padding.
				return new Size(availableSize.Width, height + this.ScaleLogicalValue(this.StatusBar.RendererResolved.StatusBarPadding).Vertical);
			}
		}
	}
}
