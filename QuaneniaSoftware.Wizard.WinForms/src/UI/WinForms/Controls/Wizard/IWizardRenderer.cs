using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard
{
	/// <summary>Represents a renderer for a Wizard.</summary>
	[TypeConverter(typeof(GenericExpandableNullableObjectConverter))]
	public interface IWizardRenderer : IUIRenderer
	{
		/// <summary>
		/// Gets or sets the height of <see cref="WizardButtonContainer"/> (i.e. Back, Next, Finish, Help and Cancel button)
		/// area. Usually depends on height of <see cref="Button"/>s.
		/// </summary>
		int WizardButtonContainerHeight { get; set; }

		/// <summary>
		/// Gets or sets the height of <see cref="WizardInteriorPageHeader"/>.
		/// </summary>
		int WizardInteriorPageHeaderHeight { get; set; }

		/// <summary>
		/// Gets or sets the width of the margin on the right side of the interior page content.
		/// </summary>
		int WizardInteriorPageMargin { get; set; }

		/// <summary>
		/// Gets or sets the height of separator strip between <see cref="WizardButtonContainer"/> and <see cref="WizardInteriorPageHeader"/>.
		/// </summary>
		int WizardSeparatorHeight { get; set; }

		/// <summary>Draws the the wizard's background.</summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> that contains information about the paint operation.</param>
		/// <param name="bounds">The outer bounds of the background.</param>
		/// <param name="wizard">The <see cref="Wizard"/> the background is for.</param>
		void DrawWizardBackground(PaintEventArgs e, Rectangle bounds, Wizard wizard);
		
		/// <summary>Draws the the button container's background.</summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> that contains information about the paint operation.</param>
		/// <param name="bounds">The outer bounds of the background.</param>
		/// <param name="buttonContainer">The <see cref="WizardButtonContainer"/> the background is for.</param>
		void DrawWizardButtonContainerBackground(PaintEventArgs e, Rectangle bounds, WizardButtonContainer buttonContainer);

		/// <summary>Draws an exterior page's background.</summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> that contains information about the paint operation.</param>
		/// <param name="bounds">The outer bounds of the background.</param>
		/// <param name="page">The exterior <see cref="WizardPage"/> the background is for.</param>
		void DrawWizardExteriorPageBackground(PaintEventArgs e, Rectangle bounds, WizardPage page);

		/// <summary>Draws an interior page's background.</summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> that contains information about the paint operation.</param>
		/// <param name="bounds">The outer bounds of the background.</param>
		/// <param name="page">The interior <see cref="WizardPage"/> the background is for.</param>
		void DrawWizardInteriorPageBackground(PaintEventArgs e, Rectangle bounds, WizardPage page);

		/// <summary>Draws the page header's background.</summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> that contains information about the paint operation.</param>
		/// <param name="bounds">The outer bounds of the background.</param>
		/// <param name="header">The <see cref="WizardInteriorPageHeader"/> the background is for.</param>
		void DrawWizardInteriorPageHeaderBackground(PaintEventArgs e, Rectangle bounds, WizardInteriorPageHeader header);

		/// <summary>Draws the page header's foreground.</summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> that contains information about the paint operation.</param>
		/// <param name="bounds">The outer bounds of the background.</param>
		/// <param name="header">The <see cref="WizardInteriorPageHeader"/> the foreground is for.</param>
		void DrawWizardInteriorPageHeaderForeground(PaintEventArgs e, Rectangle bounds, WizardInteriorPageHeader header);

		/// <summary>Draws the the wizard's separator.</summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> that contains information about the paint operation.</param>
		/// <param name="bounds">The outer bounds of the background.</param>
		/// <param name="wizard">The <see cref="Wizard"/> the background is for.</param>
		void DrawWizardSeparator(PaintEventArgs e, Rectangle bounds, Wizard wizard);

		/// <summary>Draws a welcome page's background.</summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> that contains information about the paint operation.</param>
		/// <param name="bounds">The outer bounds of the background.</param>
		/// <param name="page">The welcome <see cref="WizardPage"/> the background is for.</param>
		void DrawWizardWelcomePageBackground(PaintEventArgs e, Rectangle bounds, WizardWelcomePage page);
	}
}
