using System.ComponentModel;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;
using System.Windows.Forms.VisualStyles;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	/// <summary>
	/// Provides logic to draw elements of various bar elements with modern rendering styles.
	/// </summary>
	public class VisualStudioBarRenderer : MetroBarRenderer {

		private static VisualStudioBarRenderer sharedInstance = null;

		/// <summary>
		/// Creates and initializes a new instance of this class.
		/// </summary>
		/// <param name="colorScheme">An <see cref="IWindowsColorScheme"/> of system colors to base rendering colors on.</param>
		public VisualStudioBarRenderer(IWindowsColorScheme colorScheme) : base(colorScheme) {
		}

		/// <summary>
		/// Returns the background fill for an expanded <see cref="DockArea"/> tool window.
		/// </summary>
		/// <returns>The background fill for an expanded <see cref="DockArea"/> tool window.</returns>
		internal override BackgroundFill CreateDefaultDockAreaBackgroundFill() {
			// Dock areas get a flat fill using only the first toolbar gradient color instead of a
			// gradient.
			return new SolidColorBackgroundFill(base.ColorScheme.ToolBarBackGradientBegin);
		}

		/// <summary>
		/// Gets whether gripper child elements of a <see cref="DockableToolBarFloatingTitleBar"/> are drawn.
		/// </summary>
		/// <value><c>true</c> if gripper child elements of a <see cref="DockableToolBarFloatingTitleBar"/> are drawn; otherwise <c>false</c>.</value>
		internal override bool DoesDockableToolBarFloatingTitleBarHaveGripper {
			// Floating toolbar title bars in this style draw no gripper.
			get { return false; }
		}

		/// <summary>
		/// Gets or sets the <see cref="WindowsColorSchemeType"/> to use as a base for colors.
		/// </summary>
		/// <value>A <see cref="WindowsColorSchemeType"/>.</value>
		[DefaultValue(WindowsColorSchemeType.VisualStudio2022)]
		[Category("Appearance")]
		[Description("The WindowsColorSchemeType to use as a base for the colors.")]
		[RefreshProperties(RefreshProperties.All)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override WindowsColorSchemeType BaseColorSchemeType {
			// Overridden only to give the property a default of VisualStudio2022 and hide it from
			// designer serialization; the value itself is stored by the base class.
			get { return base.BaseColorSchemeType; }
			set { base.BaseColorSchemeType = value; }
		}
	}
}
