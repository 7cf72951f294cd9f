using QuaneniaSoftware.UI.WinForms.Drawing;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	/// <summary>
	/// OfficeClassicStatusBarRenderer - <c>VisualStudioClassicStatusBarRenderer</c> subclass applying custom default metrics and graphics only.
	/// </summary>
	public class OfficeClassicStatusBarRenderer : VisualStudioClassicStatusBarRenderer {
		
		/// <summary>
		/// Initializes a new instance of the OfficeClassicStatusBarRenderer class.
		/// </summary>
		public OfficeClassicStatusBarRenderer() { }
		
		/// <summary>
		/// Occurs when a <c>StatusBarLabelPanel</c> needs to be drawn.
		/// </summary>
		/// <param name="e">A <c>PaintEventArgs</c> that contains the event data.</param>
		/// <param name="bounds">The bounds of the element.</param>
		/// <param name="panel">The <c>StatusBarLabelPanel</c> being drawn.</param>
		public override void DrawStatusBarLabelPanel(System.Windows.Forms.PaintEventArgs e, Rectangle bounds, StatusBarLabelPanel panel) {
            // With visual styles the themed status pane background is drawn; otherwise a solid
            // fill in the scheme's Control colour is used.
            if (VisualStyleRenderer.IsSupported) {
                // The shared renderer is reconfigured with SetParameters on every call, so its
                // element must be set before each draw.
                VisualStyleRenderer rendererPane = this.VisualStyleRenderer;
                rendererPane.SetParameters(VisualStyleElement.Status.Pane.Normal);
                rendererPane.DrawBackground(e.Graphics, bounds);
			} else
				SolidColorBackgroundFill.Draw(e.Graphics, bounds, this.ColorScheme.GetKnownColor(System.Drawing.KnownColor.Control));
			// The background is painted before calling the base method so the base panel drawing
			// lands on top of it.
			base.DrawStatusBarLabelPanel(e, bounds, panel);
		}
		
		/// <summary>
		/// Occurs when a <c>StatusBarProgressBarPanel</c> needs to be drawn.
		/// </summary>
		/// <param name="e">A <c>PaintEventArgs</c> that contains the event data.</param>
		/// <param name="bounds">The bounds of the element.</param>
		/// <param name="panel">The <c>StatusBarProgressBarPanel</c> being drawn.</param>
		public override void DrawStatusBarProgressBarPanel(System.Windows.Forms.PaintEventArgs e, Rectangle bounds, StatusBarProgressBarPanel panel) {
            if (VisualStyleRenderer.IsSupported) {
                VisualStyleRenderer rendererPane = this.VisualStyleRenderer;
                rendererPane.SetParameters(VisualStyleElement.Status.Pane.Normal);
                rendererPane.DrawBackground(e.Graphics, bounds);
			} else
				SolidColorBackgroundFill.Draw(e.Graphics, bounds, this.ColorScheme.StatusBarProgressUnfilledBack);
			// As with label panels, the base drawing goes last so the progress content covers this
			// background.
			base.DrawStatusBarProgressBarPanel(e, bounds, panel);
		}
    }
}
