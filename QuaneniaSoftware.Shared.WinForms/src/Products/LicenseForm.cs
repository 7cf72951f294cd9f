/*
 * A license dialog built on DpiAwareForm that reads one QuaneniaLicense and shows its state. The
 * constructor builds the controls, sets the font and DPI baseline, stores the license, and then
 * calls updateLicenseInfo. That method fills the text fields, decides which tab pages stay, lists
 * the products and marks the licensed ones with a bitmask test, and picks the upgrade link text
 * and whether it blinks. DpiScaleChanged rebuilds the icons through updateImages and swaps the
 * fonts and column widths. The button and link handlers open store pages, copy a report to the
 * clipboard, or register an evaluation key.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Win32;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Drawing;
using Padding = System.Windows.Forms.Padding;

namespace QuaneniaSoftware.Products
{
	/// <summary>
	/// Represents the dialog used to manage Quanenia licenses.
	/// </summary>
	internal class LicenseForm : DpiAwareForm
	{
		/// <summary>
		/// Created and wired in updateLicenseInfo rather than by InitializeComponent. It is started
		/// only on the paths that also set the beta, pre-release or purchase link text.
		/// </summary>
		private System.Windows.Forms.Timer upgradeLinkTimer;
		/// <summary>
		/// Set once in the constructor before updateLicenseInfo runs. Every displayed value and the
		/// clipboard report are read from it.
		/// </summary>
		private readonly QuaneniaLicense licenseInfo;
		private PictureBox mainLogoPictureBox;
		private Label aboutVersionLabel;
		private Button mainStoreButton;
		private Button mainCloseButton;
		private LinkLabel mainUpgradeLinkLabel;
		private TabControl mainTabControl;
		/// <summary>
		/// Removed from the tab control during updateLicenseInfo and re-added only by
		/// mainUpgradeLinkLabel_LinkClicked.
		/// </summary>
		private TabPage aboutPage;
		private Label aboutHeadingLabel;
		private GroupBox aboutGroupBox;
		private Label aboutLicensedToLabel;
		private TextBox aboutLicensedToTextBox;
		/// <summary>
		/// Its text ends up as the result of licenseInfo.GetQuickInfo, and the clipboard report
		/// ends with that text.
		/// </summary>
		private Label aboutNotForDistributionLabel;
		private TextBox aboutLocationTextBox;
		private TextBox aboutExceptionTextBox;
		private Button aboutCopyButton;
		private Label aboutExceptionLabel;
		private Label aboutLocationLabel;
		private TabPage productsPage;
		/// <summary>
		/// Each row's Tag holds an AlgorithmGLicenseProductCodes value. Its image index is 0 for
		/// the unlicensed icon or 1 for the licensed icon, matching the order that updateImages
		/// builds the ImageList.
		/// </summary>
		private ListView expirationDateDescriptionsListView;
		private Label productsHeadingLabel;
		private ColumnHeader productColumnHeader;
		private Label aboutKeyLabel;
		/// <summary>
		/// Filled by updateLicenseInfo only when the key is longer than 20 characters. MaxLength
		/// limits only what a user types, not Text set in code.
		/// </summary>
		private TextBox aboutKeyTextBox;
		private Button mainLicenseManagementButton;
		/// <summary>
		/// Legend icon. updateImages replaces its image on construction and on every DPI change.
		/// </summary>
		private PictureBox licensedPictureBox;
		private Label leftHeadingLabel;
		private Label aboutCopyrightLabel;
		private PictureBox unlicensedPictureBox;
		private Label unlicensedLabel;
		/// <summary>
		/// Kept only under the debugger condition in updateLicenseInfo. OnHandleCreated focuses its
		/// key box when it is the selected tab.
		/// </summary>
		private TabPage newInfoPage;
		private Label newInfoPageExpirationLabel;
		private Label newInfoHeadingLabel;
		private Panel newInfoPageSeparatorPanel;
		private Button newInfoPageEvaluationButton;
		private TextBox newInfoPageKeyTextBox;
		private Label newInfoPageKeyLabel;
		private Label rightHeadingLabel;
		private Label licensedLabel;
		private TableLayoutPanel productsTableLayoutPanel;
		private TableLayoutPanel legendTableLayoutPanel;
		private TableLayoutPanel mainTableLayoutPanel;
		private TableLayoutPanel buttonsTableLayoutPanel;
		private FlowLayoutPanel buttonsFlowLayoutPanel;
		private TableLayoutPanel newInfoTableLayoutPanel;
		private TableLayoutPanel aboutTableLayoutPanel;
		private TableLayoutPanel aboutInfoTableLayoutPanel;

		/// <summary>
		/// Initializes a new instance of the <see cref="LicenseForm"/> class.
		/// </summary>
		/// <param name="license">An <see cref="QuaneniaLicense"/> representing the license.</param>
		public LicenseForm(QuaneniaLicense license)
		{
			// Runs first because every later statement touches controls that it creates.
			this.InitializeComponent();

			// The font and the 96 DPI baseline are set after InitializeComponent, so they override
			// the designer values. Autoscaling then works from 96 DPI.
			this.Font = new Font("Tahoma", 9F);
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;

			// The column width is designed at 96 DPI and is rescaled to the current system DPI
			// once at construction.
			DpiHelper.RescaleListViewColumns(this.expirationDateDescriptionsListView, 96, DpiHelper.GetSystemDeviceDpi());

			// One bold font is shared by all three headings.
			var newFont = new Font(this.Font, FontStyle.Bold);
			// The designer gave each heading its own 8.25 pt sans-serif bold font. These
			// assignments replace them with a bold form of the Tahoma font set above.
			this.leftHeadingLabel.Font = newFont;
			this.rightHeadingLabel.Font = newFont;
			this.newInfoHeadingLabel.Font = newFont;

			// Must be assigned before updateLicenseInfo, which dereferences licenseInfo
			// throughout.
			this.licenseInfo = license;
			this.updateLicenseInfo();
		}

		/// <summary>
		/// Raises the <see cref="Control.HandleCreated"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnHandleCreated(EventArgs e)
		{
			// The base call runs first so the handle exists. BeginInvoke posts the focus call to
			// the message queue, so it runs after handle creation has finished rather than during
			// it.
			base.OnHandleCreated(e);

			// Automatically select the first text box when the info page is active
			if (this.mainTabControl.SelectedTab == this.newInfoPage)
				this.BeginInvoke(new Action(() => this.newInfoPageKeyTextBox.Focus()));
		}

		/// <summary>
		/// Builds a multi-line report. Some values come from licenseInfo and the others from the
		/// text boxes as updateLicenseInfo filled them.
		/// </summary>
		private void aboutCopyButton_Click(object sender, EventArgs e)
		{
			// Determine the OS version
			string osVersion = "Unknown";
			// If the OS version cannot be read, the copied text reports "Unknown".
			try
			{
				osVersion = System.Environment.OSVersion.ToString();
			}
			catch (InvalidOperationException)
			{
			}

			// Passing true keeps the text on the clipboard after the application exits. The text
			// boxes are read as displayed, so a truncated key is copied truncated.
			Clipboard.SetDataObject(
				"----- Quanenia License Information -----" +
				System.Environment.NewLine +
				"Product Title: " + this.licenseInfo.AssemblyInfo.Product + System.Environment.NewLine +
				"Product Version: " + this.licenseInfo.AssemblyInfo.Version + System.Environment.NewLine +
				"Product License Type: " + this.licenseInfo.AssemblyInfo.LicenseType.ToString() + System.Environment.NewLine +
				System.Environment.NewLine +
				"Product Reported As: " + this.licenseInfo.LicenseType.ToString() + System.Environment.NewLine +
				"Licensed To: " + this.aboutLicensedToTextBox.Text + System.Environment.NewLine +
				"License Key: " + this.aboutKeyTextBox.Text + System.Environment.NewLine +

				"Store Location: " + this.aboutLocationTextBox.Text + System.Environment.NewLine +
				"Platform: " + this.licenseInfo.Platform.ToString() + System.Environment.NewLine +
				"Organization ID: " + this.licenseInfo.OrganizationID.ToString() + System.Environment.NewLine +
				"Operating System: " + osVersion + System.Environment.NewLine +
				"Runtime Version : " + System.Environment.Version + System.Environment.NewLine +
				"Exception Reported: " + this.licenseInfo.ExceptionType.ToString() + System.Environment.NewLine +
				System.Environment.NewLine +
				this.aboutNotForDistributionLabel.Text
				, true);

			// Shown only after SetDataObject returns. If the clipboard call throws, this message
			// is never shown.
			MessageBox.Show("The license information has been copied to the clipboard.");
		}

		/// <summary>
		/// Repaints the whole banner on every Paint event: a gradient fill, then two centered text
		/// lines, each drawn over a semi-transparent grey shadow.
		/// </summary>
		private void mainLogoPictureBox_Paint(object sender, PaintEventArgs e)
		{
			// Read on each paint, so text drawn after a DPI change uses the new factor.
			SizeF scaleFactor = DpiHelper.GetDpiScale(this);
			string backText = "Copyright © Quanenia Software LLC";
			string titleText = "Quanenia License Manager";

			// A 45-degree gradient from a light blue to CornflowerBlue over the picture box's
			// client area. The using block disposes the brush.
			using (var backBrush = new System.Drawing.Drawing2D.LinearGradientBrush(this.mainLogoPictureBox.ClientRectangle, Color.FromArgb(192, 224, 242), Color.FromKnownColor(KnownColor.CornflowerBlue), 45))
			{
				// With focus 0.5 and scale 1.0, the blend reaches CornflowerBlue at the middle and
				// falls back to the light blue toward both ends.
				backBrush.SetSigmaBellShape(.5F, 1.0F);
				e.Graphics.FillRectangle(backBrush, this.mainLogoPictureBox.ClientRectangle);

				// A 32-point base size is scaled by the DPI factor, so the logo text keeps its
				// proportions.
				var backFontSize = DpiHelper.AutoScaleFontSize(32, scaleFactor);
				Font backFont;
				try
				{
					// If creating this font throws, the form's own font family is used instead at
					// the same scaled size.
					backFont = new Font("Copperplate Gothic Bold", backFontSize, FontStyle.Italic);
				}
				catch
				{
					backFont = new Font(this.Font.FontFamily, backFontSize, FontStyle.Italic);
				}

				// GenericTypographic drops the extra padding that the default format adds, so the
				// centering is based on the glyphs themselves.
				using (var sf = new StringFormat(StringFormat.GenericTypographic))
				{
					sf.Alignment = StringAlignment.Center;
					var rect = this.mainLogoPictureBox.ClientRectangle;
					// The shadow is drawn first and the text on top. The text ends up 2 px left of
					// and 2 px above its shadow.
					rect.Inflate(-5, -5);
					// Relative to the shrunk rectangle, the first shadow is drawn at +2,+5 and the
					// text after the next offset at 0,+3.
					rect.Offset(2, 5);
					e.Graphics.DrawString(backText, backFont, new SolidBrush(Color.FromArgb(128, Color.Gray)), rect, sf);
					rect.Offset(-2, -2);
					e.Graphics.DrawString(backText, backFont, new SolidBrush(Color.Black), rect, sf);
					// The title sits one back-font line height below the first line. Its shadow is
					// offset by 1 px instead of 2.
					rect.Offset(1, backFont.Height + 1);
					// The title uses the form's Tahoma font, not the logo font, so it scales with
					// the form's font.
					e.Graphics.DrawString(titleText, this.Font, new SolidBrush(Color.FromArgb(128, Color.Gray)), rect, sf);
					rect.Offset(-1, -1);
					e.Graphics.DrawString(titleText, this.Font, new SolidBrush(Color.Black), rect, sf);
				}
			}
		}

		private void mainUpgradeLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Only the exact Ctrl+Shift combination opens the About page. Any other modifier
			// state, including none, opens the store.
			if (Control.ModifierKeys == (Keys.Control | Keys.Shift))
			{
				// The Contains check stops a second Ctrl+Shift click from adding the page twice.
				// Add places it after the pages already present.
				if (!this.mainTabControl.TabPages.Contains(this.aboutPage))
					this.mainTabControl.TabPages.Add(this.aboutPage);
				this.mainTabControl.SelectedTab = this.aboutPage;
			}
			else
				visitQuaneniaStore();
		}

		/// <summary>
		/// Each tick swaps the link between blue and red. At a 400 ms interval, one full blink
		/// cycle takes 800 ms.
		/// </summary>
		private void upgradeLinkTimer_Tick(object sender, EventArgs e)
		{
			// Color equality also compares how a color was created, not just its ARGB value. Any
			// starting color that is not Color.Blue is set to blue on the first tick, and then the
			// link alternates.
			if (this.mainUpgradeLinkLabel.LinkColor == Color.Blue)
				this.mainUpgradeLinkLabel.LinkColor = Color.Red;
			else
				this.mainUpgradeLinkLabel.LinkColor = Color.Blue;
		}

		private void mainLicenseManagementButton_Click(object sender, EventArgs e)
		{
			// Opens the license management page in the default browser.
			visitQuaneniaStoreLicenseManagementPage();
		}

		private void mainStoreButton_Click(object sender, EventArgs e)
		{
			// The Visit Store button is also the form's AcceptButton, so Enter on the form can
			// trigger this handler.
			visitQuaneniaStore();
		}

		/// <summary>
		/// Starts the evaluation using the entered license key.
		/// </summary>
		private void newInfoPageEvaluationButton_Click(object sender, EventArgs e)
		{
			// Trimming first means surrounding spaces count neither toward the length check nor
			// toward the key passed to the registry call.
			string key = this.newInfoPageKeyTextBox.Text.Trim();
			// After trimming, keys of 3 characters or fewer are rejected before anything is
			// written.
			if ((string.IsNullOrEmpty(key)) || (key.Length <= 3))
			{
				MessageBox.Show(
					"You must enter a valid license key.",
					"Setup License",
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);

				// Returns focus to the key box so the user can correct the key without clicking.
				this.newInfoPageKeyTextBox.Focus();
				return;
			}

			// The dialog closes with Yes only if registering succeeds. On any exception it stays
			// open and shows the message.
			try
			{
				// Start evaluation
				QuaneniaLicenseManager.StartEvaluationInRegistry(key);

				// Callers get Yes only on success. The Close button sets Cancel through its
				// DialogResult.
				this.DialogResult = DialogResult.Yes;
				this.Close();
			}
			catch (Exception ex)
			{
				// The exception message follows a blank line, so the user sees the cause under the
				// fixed text.
				MessageBox.Show(
					"An unexpected error occurred registering the license." + Environment.NewLine + Environment.NewLine + ex.Message,
					"Setup License",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Creates the images that indicate whether a product is licensed.
		/// </summary>
		/// <param name="scaleFactor">A <see cref="SizeF"/> containing the DPI scaling factors for width and height.</param>
		private void updateImages(SizeF scaleFactor)
		{
			// The icons are 16x16 logical pixels scaled by the DPI factor. For example, a factor
			// of 1.5 gives 24x24.
			var logicalSize = new Size(16, 16);
			// The same scaled size is used for the picture boxes, the ImageList and the rendered
			// images, so the list icons are not resampled.
			var imageSize = DpiHelper.ScaleSize(logicalSize, scaleFactor);

			// The XAML drawing is rendered through DrawingHelper.CreateXamlImage, which is given
			// both the logical size and the scaled target size.
			var licensedImage = DrawingHelper.CreateXamlImage(
				@"<DrawingImage xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""><DrawingGroup><GeometryDrawing Brush=""#FF4673C3""><GeometryDrawing.Geometry><PathGeometry Figures=""m 96,770.86184 -23,0 c 0,-8.16043 1.63086,-15.19048 4.89258,-21.08984 3.26172,-5.96875 7.54102,-10.72331 12.83789,-14.26367 5.29688,-3.6263 11.23633,-6.23277 17.81836,-7.82031 6.58203,-1.6276 13.27734,-2.44141 20.08593,-2.44141 9.94531,0 18.77734,1.16211 26.49609,3.48633 7.71875,2.32422 14.09179,5.57291 19.11133,9.74609 5.01953,4.17318 8.81445,9.23502 11.38476,15.1875 2.57031,5.84636 3.85547,12.23452 3.85547,19.16407 l 0,88.82812 3.60742,5.53125 -80.43359,0 3.61914,-5.53125 0,-52.90235 c 0,-14.88938 -1.33399,-26.02279 -4.00192,-33.39844 -2.55861,-7.45311 -6.64193,-12.50069 -12.25195,-15.14063 -5.61003,-2.64 -12.94146,-3.96 -22,-3.96 -8.23437,0 -15.56641,1.26953 -21.98633,3.80859 -6.41992,2.46095 -11.55664,6.33594 -15.41016,11.625 -3.85352,5.28646 -5.78126,11.89322 -5.78125,19.82032 z"" FillRule=""Nonzero""/></GeometryDrawing.Geometry></GeometryDrawing><GeometryDrawing Brush=""#FF4673C3""><GeometryDrawing.Geometry><PathGeometry Figures=""m 290.07423,659.69028 60.0625,0 0,20.08594 0.6836,0 c 3.70315,-7.51953 9.45508,-13.82435 17.25782,-18.91407 7.80079,-5.09765 17.06445,-7.64648 27.79297,-7.64648 12.47657,0 23.31641,3.30664 32.51953,9.91992 9.30468,6.61327 16.49805,16.11523 21.58789,28.50586 5.08007,12.39062 7.62109,27.14649 7.62109,44.26954 0,17.11328 -2.54102,31.97266 -7.62109,44.57812 -5.08984,12.60547 -12.2832,22.36328 -21.58789,29.27343 -9.24219,6.91016 -20.08203,10.36523 -32.51953,10.36523 -12.47656,0 -22.55469,-2.39258 -30.23437,-7.17774 -7.68359,-4.78515 -13.49804,-11.06446 -17.44336,-18.83789 l -0.98633,0 0,78.36329 3.96484,5.53125 -80.7793,0 3.60743,-5.53125 0,-180.65235 -3.60742,-5.53125 z m 92.90625,61.97265 c -7.11718,0 -13.45898,2.21484 -19.02538,6.64453 -5.47266,4.42968 -9.77344,10.88281 -12.89258,19.35937 -2.94336,7.94922 -4.41503,17.99414 -4.41504,30.13476 0,11.62891 1.47168,21.50782 4.41504,29.63672 3.11914,8.31836 7.41992,14.68554 12.89258,19.10157 5.56641,4.42969 11.89258,6.64453 18.97657,6.64453 5.55664,0 10.11914,-1.00000003 13.6875,-2.99023 3.66211,-2.07226 6.5918,-4.86523 8.78906,-8.37891 2.2461,-3.51367 3.87696,-7.50977 4.89258,-12.00977 1.17773,-4.49219 1.76367,-9.17968 1.76368,-14.0625 l 0,-28.44922 c 0,-4.87695 -0.58595,-9.63086 -1.76368,-14.26364 -1.01562,-4.48047 -2.64648,-8.5039 -4.89258,-12.07032 -2.19726,-3.56445 -5.1289,-6.35742 -8.78906,-8.3789 -3.57836,-2.01172 -8.1211,-3.01562 -13.6289,-3.01562 z"" FillRule=""Nonzero""/></GeometryDrawing.Geometry></GeometryDrawing></DrawingGroup></DrawingImage>",
				logicalSize,
				imageSize
			);
			var unlicensedImage = DrawingHelper.CreateXamlImage(
				@"<DrawingImage xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""><DrawingGroup><GeometryDrawing Brush=""#FFA0A0A0""><GeometryDrawing.Geometry><PathGeometry Figures=""m 3,3 10,0 0,10 -10,0 z"" FillRule=""Nonzero""/></GeometryDrawing.Geometry></GeometryDrawing></DrawingGroup></DrawingImage>",
				logicalSize,
				imageSize
			);

			// The legend picture boxes use AutoSize, so they grow to the scaled image size.
			this.licensedPictureBox.Image = licensedImage;
			this.unlicensedPictureBox.Image = unlicensedImage;

			// ImageSize must equal the rendered size, or ImageList would resize the images.
			// Depth32Bit keeps their alpha channel.
			var imageList = new ImageList() { ColorDepth = ColorDepth.Depth32Bit, ImageSize = imageSize };
			// The order of adding images sets their indexes. Index 0 must be the unlicensed image
			// because items are created with 0, and index 1 must be the licensed image that the
			// marking loop assigns.
			imageList.Images.Add(unlicensedImage);
			imageList.Images.Add(licensedImage);

			// The new list is assigned before the old one is disposed, so the list view never
			// points at a disposed ImageList. This matters because this method runs again on every
			// DPI change.
			var oldImageList = this.expirationDateDescriptionsListView.SmallImageList;
			this.expirationDateDescriptionsListView.SmallImageList = imageList;
			if (oldImageList != null)
				oldImageList.Dispose();
		}

		/// <summary>
		/// Visits the Quanenia store page related to license management.
		/// </summary>
		private void visitQuaneniaStoreLicenseManagementPage()
		{
			// UseShellExecute is required on .NET 8 to open a URL in the default browser.
			Process.Start(new ProcessStartInfo
			{
				FileName = "https://www.quaneniasoftware.com/store/licensing-support/license-management",
				UseShellExecute = true
			});
		}

		/// <summary>
		/// Visits the Quanenia store.
		/// </summary>
		private void visitQuaneniaStore()
		{
			// UseShellExecute lets the shell open the URL in the default browser, as in the
			// license management handler.
			Process.Start(new ProcessStartInfo
			{
				FileName = "https://www.quaneniasoftware.com/store",
				UseShellExecute = true
			});
		}

		/// <summary>
		/// Updates the dialog UI to show the license information.
		/// </summary>
		private void updateLicenseInfo()
		{
			// Update images and their rendering
			this.updateImages(DpiHelper.GetDpiScale(this));

			// The text fields are filled from licenseInfo. These fill lines assume AssemblyInfo,
			// Licensee's owner and LicenseKey are non-null.
			this.aboutCopyrightLabel.Text = this.licenseInfo.AssemblyInfo.Copyright;
			this.aboutExceptionTextBox.Text = this.licenseInfo.ExceptionType.ToString();
			this.aboutLicensedToTextBox.Text = this.licenseInfo.Licensee;
			// Keys of 20 characters or fewer leave the key box unchanged. Longer keys are shown in
			// full only for a full license read from the registry. Otherwise 17 characters plus
			// "..." are shown, 20 characters in all.
			if (this.licenseInfo.LicenseKey.Length > 20)
			{
				if ((this.licenseInfo.SourceLocation == QuaneniaLicenseSourceLocation.Registry) && (this.licenseInfo.LicenseType == AssemblyLicenseType.Full))
					this.aboutKeyTextBox.Text = this.licenseInfo.ExpandedLicenseKey;
				else
					this.aboutKeyTextBox.Text = this.licenseInfo.ExpandedLicenseKey.Substring(0, 17) + "...";
			}
			// This placeholder stays visible only if something below throws before GetQuickInfo
			// replaces it at the end.
			this.aboutNotForDistributionLabel.Text = "An unknown license error was encountered (could not obtain license info).";
			// The enum name is shown, and the clipboard report copies it from this box.
			this.aboutLocationTextBox.Text = this.licenseInfo.SourceLocation.ToString();
			this.Text = "License Information";
			// The version is formatted with the current culture, followed by a trailing space.
			this.aboutVersionLabel.Text = string.Format(CultureInfo.CurrentCulture, "Quanenia License Manager v{0} ", this.licenseInfo.AssemblyInfo.Version);

			// The evaluation page is only kept for unlicensed products while debugging
			bool showNewInfoPage = false;
			// The evaluation page is kept only when ExceptionType is 6, both Licensee and
			// LicenseKey are null or empty, and a debugger is attached. In every other case the
			// page is removed.
			if ((this.licenseInfo != null) && (this.licenseInfo.ExceptionType == 6)
				&& string.IsNullOrEmpty(this.licenseInfo.Licensee) && string.IsNullOrEmpty(this.licenseInfo.LicenseKey))
				showNewInfoPage = Debugger.IsAttached;

			if (!showNewInfoPage)
				this.mainTabControl.TabPages.Remove(this.newInfoPage);
			// The About page is always removed here. Ctrl+Shift-clicking the upgrade link is the
			// only way shown to bring it back.
			this.mainTabControl.TabPages.Remove(this.aboutPage);
			// After the removals, index 0 is the Evaluation page if it was kept and Products
			// otherwise. OnHandleCreated relies on that choice.
			this.mainTabControl.SelectedIndex = 0;

			// The property is read and its value discarded, so any effect comes from evaluating
			// the property itself.
			_ = Shared.AssemblyInfo.Instance;

			// Populate the product list
			this.expirationDateDescriptionsListView.Items.Add(new ListViewItem("Studio", 0) { Tag = AlgorithmGLicenseProductCodes.Studio, ToolTipText = "Product bundle" });
			this.expirationDateDescriptionsListView.Items.Add(new ListViewItem("Bars", 0) { Tag = AlgorithmGLicenseProductCodes.Bars, ToolTipText = "Control product" });
			this.expirationDateDescriptionsListView.Items.Add(new ListViewItem("Docking", 0) { Tag = AlgorithmGLicenseProductCodes.Docking, ToolTipText = "Control product" });
			this.expirationDateDescriptionsListView.Items.Add(new ListViewItem("Navigation", 0) { Tag = AlgorithmGLicenseProductCodes.Navigation, ToolTipText = "Control product" });
			this.expirationDateDescriptionsListView.Items.Add(new ListViewItem("SyntaxEditor", 0) { Tag = AlgorithmGLicenseProductCodes.SyntaxEditor, ToolTipText = "Control product" });
			this.expirationDateDescriptionsListView.Items.Add(new ListViewItem("Wizard", 0) { Tag = AlgorithmGLicenseProductCodes.Wizard, ToolTipText = "Control product" });
			this.expirationDateDescriptionsListView.Items.Add(new ListViewItem("Other", 0) { Tag = AlgorithmGLicenseProductCodes.Invalid, ToolTipText = "Control product" });
			this.expirationDateDescriptionsListView.Items.Add(new ListViewItem("SyntaxEditor .NET Languages Add-on", 0) { Tag = AlgorithmGLicenseProductCodes.SyntaxEditorDotNetLanguagesAddon, ToolTipText = "Language add-on" });
			this.expirationDateDescriptionsListView.Items.Add(new ListViewItem("SyntaxEditor Python Language Add-on", 0) { Tag = AlgorithmGLicenseProductCodes.SyntaxEditorPythonLanguageAddon, ToolTipText = "Language add-on" });
			this.expirationDateDescriptionsListView.Items.Add(new ListViewItem("SyntaxEditor Web Languages Add-on", 0) { Tag = AlgorithmGLicenseProductCodes.SyntaxEditorWebLanguagesAddon, ToolTipText = "Language add-on" });

			// Mark the licensed products
			AssemblyLicenseType licenseType = this.licenseInfo.LicenseType;
			// For license type 0 and Evaluation this loop is skipped, so every item keeps image
			// index 0 and shows the unlicensed icon.
			if ((licenseType != 0) && (licenseType != AssemblyLicenseType.Evaluation))
			{
				// Only rows whose code bits are all present switch to index 1. No row is switched
				// back to 0.
				foreach (ListViewItem li in this.expirationDateDescriptionsListView.Items)
				{
					// A product is marked licensed only when every bit of its code is set in
					// ProductIDs, not just some of them. For example, ProductIDs 0b0110 covers a
					// tag of 0b0010 (0b0110 & 0b0010 = 0b0010) but not a tag of 0b1010.
					if ((this.licenseInfo.ProductIDs & (uint)(AlgorithmGLicenseProductCodes)li.Tag) == (uint)(AlgorithmGLicenseProductCodes)li.Tag)
					{
						li.ImageIndex = 1;
					}
				}
			}

			// Find the product in the list
			foreach (ListViewItem li in this.expirationDateDescriptionsListView.Items)
			{
				// Only the first item whose code equals the assembly's product id is bolded and
				// selected. If no item matches, nothing is selected.
				if ((int)li.Tag == this.licenseInfo.AssemblyInfo.ProductId)
				{
					// The bold style on this one row is what DpiScaleChanged later checks to keep
					// it bold after rescaling.
					li.Font = new Font(li.Font, FontStyle.Bold);
					li.Selected = true;
					// break stops at the first match, so a duplicate code further down would not
					// be highlighted.
					break;
				}
			}

			// The timer is created and wired here, but it only runs in the beta, pre-release and
			// purchase branches below.
			this.upgradeLinkTimer = new System.Windows.Forms.Timer();
			// The tick handler is attached once here. Starting the timer more than once in one
			// call would not add a second handler.
			this.upgradeLinkTimer.Interval = 400;
			this.upgradeLinkTimer.Tick += new EventHandler(this.upgradeLinkTimer_Tick);

			// null means no text chosen yet. Each path below either assigns it or falls into the
			// purchase replacement.
			string transStr = null;
			AssemblyLicenseType assemblyLicenseType = this.licenseInfo.AssemblyInfo.LicenseType;
			// This branch tests the assembly's own build type. The licenseInfo.LicenseType test
			// further down reads the license instead.
			if (assemblyLicenseType == AssemblyLicenseType.Beta)
			{
				transStr = "Beta version - not for production use";
				this.upgradeLinkTimer.Start();
			}
			else if (assemblyLicenseType == AssemblyLicenseType.Prerelease)
			{
				// Pre-release builds are handled like beta builds: a fixed warning text and a
				// blinking link.
				transStr = "Pre-release version - not for production use";
				this.upgradeLinkTimer.Start();
			}
			else
			{
				if (this.licenseInfo.LicenseType == AssemblyLicenseType.Full)
					transStr = "Full license";
				else
				{
					try
					{
						// Substring(0, 4) throws ArgumentOutOfRangeException for a version string
						// shorter than 4 characters. That exception is an ArgumentException, so it
						// is caught below and transStr stays null.
						string subKeyName = @"SOFTWARE\Quanenia Software\" + this.licenseInfo.AssemblyInfo.Version.Substring(0, 4);
						// The subkey uses the first four characters of the version string. For
						// example, version "24.1.0" opens SOFTWARE\Quanenia Software\24.1
						// read-only. OpenSubKey returns null when the key is missing.
						RegistryKey expirationKey = Registry.LocalMachine.OpenSubKey(subKeyName);
						// If the key is not found in the native view, the 32-bit registry view is
						// tried next.
						if (expirationKey == null)
						{
							// Same version prefix, under the WOW6432Node path.
							subKeyName = @"SOFTWARE\WOW6432Node\Quanenia Software\" + this.licenseInfo.AssemblyInfo.Version.Substring(0, 4);
							expirationKey = Registry.LocalMachine.OpenSubKey(subKeyName);
						}

						if (expirationKey != null)
						{
							// The as cast turns a missing value or a non-string value into null,
							// which later leads to the purchase prompt.
							transStr = expirationKey.GetValue("Expires") as string;
							expirationKey.Close();
						}
					}
					catch (ArgumentNullException)
					{
					}
					catch (ArgumentException)
					{
					}
					catch (System.IO.IOException)
					{
					}
					catch (ObjectDisposedException)
					{
					}
					catch (System.Security.SecurityException)
					{
					}
					catch (UnauthorizedAccessException)
					{
					}
				}

				// Any text other than "Never" (trimmed, case-insensitive) is replaced by the
				// purchase prompt and starts the blinking, and so is a missing value. Only "Never"
				// survives as the link text.
				if ((transStr == null) || (string.Compare(transStr.Trim(), "Never", StringComparison.OrdinalIgnoreCase) != 0))
				{
					transStr = "Purchase a license";
					this.upgradeLinkTimer.Start();
				}
			}

			// transStr is non-null on every path that reaches this line.
			this.mainUpgradeLinkLabel.Text = transStr;
			// Runs last, so the placeholder set earlier remains only if an exception leaves this
			// method before this line.
			this.aboutNotForDistributionLabel.Text = this.licenseInfo.GetQuickInfo();
		}

		/// <summary>
		/// Handles changes to the DPI setting on the containing screen.
		/// </summary>
		/// <param name="scaleFactor">A <see cref="SizeF"/> containing the DPI scale factors.</param>
		public override void DpiScaleChanged(SizeF scaleFactor)
		{
			// The factor is read before the base call so it holds the factor that was in effect
			// before this change. Column widths are rescaled from that DPI to the new one.
			var prevScaleFactor = DpiScaleFactor;
			base.DpiScaleChanged(scaleFactor);

			// Both factors are turned into DPI values because RescaleListViewColumns takes DPIs,
			// as in the constructor's call from 96.
			var previousDpi = DpiHelper.ScaleFactorToDeviceDpi(prevScaleFactor);
			var newDpi = DpiHelper.ScaleFactorToDeviceDpi(scaleFactor);

			//
			// Scale images
			//

			this.updateImages(scaleFactor);

			//
			// Scale fonts
			//

			var normalFontSize = DpiHelper.AutoScaleFontSize(9, scaleFactor);
			// The same 9 pt Tahoma the constructor sets, scaled to the new factor.
			var normalFont = new Font("Tahoma", normalFontSize);

			// One bold font is shared by the bold list row and all three headings.
			var boldFont = new Font(normalFont, FontStyle.Bold);

			// Rows with a regular style get the normal font. Any other style, which here means
			// only the row bolded in updateLicenseInfo, gets the bold font.
			foreach (ListViewItem item in this.expirationDateDescriptionsListView.Items)
				item.Font = item.Font.Style == FontStyle.Regular ? normalFont : boldFont;

			// These replace the bold font that the constructor assigned to the headings.
			this.leftHeadingLabel.Font = boldFont;
			this.rightHeadingLabel.Font = boldFont;
			this.newInfoHeadingLabel.Font = boldFont;

			//
			// Scale ListView column widths
			//

			DpiHelper.RescaleListViewColumns(this.expirationDateDescriptionsListView, previousDpi, newDpi);
		}

		/// <summary>
		/// Builds the whole control tree with layout suspended, then resumes layout and performs it
		/// in order. All three tab pages are added here (Evaluation, Products, About), and
		/// updateLicenseInfo later removes the ones not wanted. AcceptButton is the Visit Store
		/// button and CancelButton is the Close button, so Escape closes the dialog with Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainLogoPictureBox = new PictureBox();
			this.aboutVersionLabel = new Label();
			this.mainStoreButton = new Button();
			this.mainTabControl = new TabControl();
			this.newInfoPage = new TabPage();
			this.newInfoTableLayoutPanel = new TableLayoutPanel();
			this.rightHeadingLabel = new Label();
			this.newInfoPageExpirationLabel = new Label();
			this.newInfoPageKeyLabel = new Label();
			this.newInfoHeadingLabel = new Label();
			this.newInfoPageKeyTextBox = new TextBox();
			this.newInfoPageSeparatorPanel = new Panel();
			this.newInfoPageEvaluationButton = new Button();
			this.productsPage = new TabPage();
			this.productsTableLayoutPanel = new TableLayoutPanel();
			this.legendTableLayoutPanel = new TableLayoutPanel();
			this.leftHeadingLabel = new Label();
			this.licensedPictureBox = new PictureBox();
			this.unlicensedLabel = new Label();
			this.unlicensedPictureBox = new PictureBox();
			this.licensedLabel = new Label();
			this.productsHeadingLabel = new Label();
			this.expirationDateDescriptionsListView = new ListView();
			this.productColumnHeader = new ColumnHeader();
			this.aboutCopyrightLabel = new Label();
			this.aboutPage = new TabPage();
			this.aboutTableLayoutPanel = new TableLayoutPanel();
			this.aboutHeadingLabel = new Label();
			this.aboutGroupBox = new GroupBox();
			this.aboutInfoTableLayoutPanel = new TableLayoutPanel();
			this.aboutCopyButton = new Button();
			this.aboutLicensedToLabel = new Label();
			this.aboutExceptionTextBox = new TextBox();
			this.aboutExceptionLabel = new Label();
			this.aboutLicensedToTextBox = new TextBox();
			this.aboutKeyLabel = new Label();
			this.aboutLocationTextBox = new TextBox();
			this.aboutLocationLabel = new Label();
			this.aboutKeyTextBox = new TextBox();
			this.mainCloseButton = new Button();
			this.mainUpgradeLinkLabel = new LinkLabel();
			this.aboutNotForDistributionLabel = new Label();
			this.mainLicenseManagementButton = new Button();
			this.mainTableLayoutPanel = new TableLayoutPanel();
			this.buttonsTableLayoutPanel = new TableLayoutPanel();
			this.buttonsFlowLayoutPanel = new FlowLayoutPanel();
			((ISupportInitialize)this.mainLogoPictureBox).BeginInit();
			this.mainTabControl.SuspendLayout();
			this.newInfoPage.SuspendLayout();
			this.newInfoTableLayoutPanel.SuspendLayout();
			this.productsPage.SuspendLayout();
			this.productsTableLayoutPanel.SuspendLayout();
			this.legendTableLayoutPanel.SuspendLayout();
			((ISupportInitialize)this.licensedPictureBox).BeginInit();
			((ISupportInitialize)this.unlicensedPictureBox).BeginInit();
			this.aboutPage.SuspendLayout();
			this.aboutTableLayoutPanel.SuspendLayout();
			this.aboutGroupBox.SuspendLayout();
			this.aboutInfoTableLayoutPanel.SuspendLayout();
			this.mainTableLayoutPanel.SuspendLayout();
			this.buttonsTableLayoutPanel.SuspendLayout();
			this.buttonsFlowLayoutPanel.SuspendLayout();
			this.SuspendLayout();

			this.mainLogoPictureBox.BorderStyle = BorderStyle.Fixed3D;
			this.mainTableLayoutPanel.SetColumnSpan(this.mainLogoPictureBox, 2);
			this.mainLogoPictureBox.Dock = DockStyle.Fill;
			this.mainLogoPictureBox.Location = new Point(8, 8);
			this.mainLogoPictureBox.Margin = new Padding(0);
			this.mainLogoPictureBox.Name = "mainLogoPictureBox";
			this.mainLogoPictureBox.Size = new Size(496, 94);
			this.mainLogoPictureBox.TabIndex = 0;
			this.mainLogoPictureBox.TabStop = false;
			this.mainLogoPictureBox.Paint += new PaintEventHandler(this.mainLogoPictureBox_Paint);

			this.aboutVersionLabel.AutoSize = true;
			this.aboutVersionLabel.BackColor = Color.Transparent;
			this.aboutVersionLabel.Dock = DockStyle.Fill;
			this.aboutVersionLabel.Location = new Point(11, 105);
			this.aboutVersionLabel.Margin = new Padding(3);
			this.aboutVersionLabel.Name = "aboutVersionLabel";
			this.aboutVersionLabel.Padding = new Padding(16, 4, 0, 0);
			this.aboutVersionLabel.Size = new Size(242, 17);
			this.aboutVersionLabel.TabIndex = 1;
			this.aboutVersionLabel.Text = "Version";

			this.mainStoreButton.AutoSize = true;
			this.mainStoreButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.mainStoreButton.FlatStyle = FlatStyle.System;
			this.mainStoreButton.Location = new Point(58, 3);
			this.mainStoreButton.Name = "mainStoreButton";
			this.mainStoreButton.Padding = new Padding(10, 2, 10, 2);
			this.mainStoreButton.Size = new Size(111, 26);
			this.mainStoreButton.TabIndex = 91;
			this.mainStoreButton.Text = "Visit Store";
			this.mainStoreButton.Click += new EventHandler(this.mainStoreButton_Click);

			this.mainTableLayoutPanel.SetColumnSpan(this.mainTabControl, 2);
			this.mainTabControl.Controls.Add(this.newInfoPage);
			this.mainTabControl.Controls.Add(this.productsPage);
			this.mainTabControl.Controls.Add(this.aboutPage);
			this.mainTabControl.Dock = DockStyle.Fill;
			this.mainTabControl.Location = new Point(11, 153);
			this.mainTabControl.Name = "mainTabControl";
			this.mainTabControl.SelectedIndex = 0;
			this.mainTabControl.Size = new Size(490, 268);
			this.mainTabControl.TabIndex = 2;

			this.newInfoPage.BackColor = SystemColors.Window;
			this.newInfoPage.Controls.Add(this.newInfoTableLayoutPanel);
			this.newInfoPage.Location = new Point(4, 22);
			this.newInfoPage.Name = "newInfoPage";
			this.newInfoPage.Size = new Size(482, 242);
			this.newInfoPage.TabIndex = 5;
			this.newInfoPage.Text = "Evaluation";

			this.newInfoTableLayoutPanel.ColumnCount = 2;
			this.newInfoTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.newInfoTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.newInfoTableLayoutPanel.Controls.Add(this.rightHeadingLabel, 0, 0);
			this.newInfoTableLayoutPanel.Controls.Add(this.newInfoPageExpirationLabel, 0, 6);
			this.newInfoTableLayoutPanel.Controls.Add(this.newInfoPageKeyLabel, 0, 1);
			this.newInfoTableLayoutPanel.Controls.Add(this.newInfoHeadingLabel, 0, 5);
			this.newInfoTableLayoutPanel.Controls.Add(this.newInfoPageKeyTextBox, 0, 2);
			this.newInfoTableLayoutPanel.Controls.Add(this.newInfoPageSeparatorPanel, 0, 4);
			this.newInfoTableLayoutPanel.Controls.Add(this.newInfoPageEvaluationButton, 1, 2);
			this.newInfoTableLayoutPanel.Dock = DockStyle.Fill;
			this.newInfoTableLayoutPanel.Location = new Point(0, 0);
			this.newInfoTableLayoutPanel.Name = "newInfoTableLayoutPanel";
			this.newInfoTableLayoutPanel.Padding = new Padding(16);
			this.newInfoTableLayoutPanel.RowCount = 7;
			this.newInfoTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.newInfoTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.newInfoTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.newInfoTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 16F));
			this.newInfoTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 1F));
			this.newInfoTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.newInfoTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.newInfoTableLayoutPanel.Size = new Size(482, 242);
			this.newInfoTableLayoutPanel.TabIndex = 7;

			this.rightHeadingLabel.AutoSize = true;
			this.rightHeadingLabel.BackColor = Color.Transparent;
			this.newInfoTableLayoutPanel.SetColumnSpan(this.rightHeadingLabel, 2);
			this.rightHeadingLabel.Font = new Font(FontFamily.GenericSansSerif, 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.rightHeadingLabel.Location = new Point(16, 16);
			this.rightHeadingLabel.Margin = new Padding(0, 0, 0, 8);
			this.rightHeadingLabel.Name = "rightHeadingLabel";
			this.rightHeadingLabel.Size = new Size(260, 13);
			this.rightHeadingLabel.TabIndex = 0;
			this.rightHeadingLabel.Text = "Start an Evaluation";

			this.newInfoPageExpirationLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.newInfoPageExpirationLabel.AutoSize = true;
			this.newInfoPageExpirationLabel.BackColor = Color.Transparent;
			this.newInfoTableLayoutPanel.SetColumnSpan(this.newInfoPageExpirationLabel, 2);
			this.newInfoPageExpirationLabel.Location = new Point(24, 152);
			this.newInfoPageExpirationLabel.Margin = new Padding(8, 0, 0, 0);
			this.newInfoPageExpirationLabel.Name = "newInfoPageExpirationLabel";
			this.newInfoPageExpirationLabel.Size = new Size(442, 26);
			this.newInfoPageExpirationLabel.TabIndex = 6;
			this.newInfoPageExpirationLabel.Text = "The evaluation period starts when the evaluation is registered.";

			this.newInfoPageKeyLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.newInfoPageKeyLabel.AutoSize = true;
			this.newInfoPageKeyLabel.BackColor = Color.Transparent;
			this.newInfoTableLayoutPanel.SetColumnSpan(this.newInfoPageKeyLabel, 2);
			this.newInfoPageKeyLabel.Location = new Point(24, 37);
			this.newInfoPageKeyLabel.Margin = new Padding(8, 0, 0, 8);
			this.newInfoPageKeyLabel.Name = "newInfoPageKeyLabel";
			this.newInfoPageKeyLabel.Size = new Size(442, 26);
			this.newInfoPageKeyLabel.TabIndex = 1;
			this.newInfoPageKeyLabel.Text = "Enter the license key:";

			this.newInfoHeadingLabel.AutoSize = true;
			this.newInfoHeadingLabel.BackColor = Color.Transparent;
			this.newInfoTableLayoutPanel.SetColumnSpan(this.newInfoHeadingLabel, 2);
			this.newInfoHeadingLabel.Font = new Font(FontFamily.GenericSansSerif, 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.newInfoHeadingLabel.Location = new Point(16, 131);
			this.newInfoHeadingLabel.Margin = new Padding(0, 16, 0, 8);
			this.newInfoHeadingLabel.Name = "newInfoHeadingLabel";
			this.newInfoHeadingLabel.Size = new Size(211, 13);
			this.newInfoHeadingLabel.TabIndex = 5;
			this.newInfoHeadingLabel.Text = "Expiration";

			this.newInfoPageKeyTextBox.Dock = DockStyle.Fill;
			this.newInfoPageKeyTextBox.Location = new Point(24, 74);
			this.newInfoPageKeyTextBox.Margin = new Padding(8, 3, 3, 3);
			this.newInfoPageKeyTextBox.Name = "newInfoPageKeyTextBox";
			this.newInfoPageKeyTextBox.Size = new Size(318, 20);
			this.newInfoPageKeyTextBox.TabIndex = 2;

			this.newInfoPageSeparatorPanel.BackColor = SystemColors.ActiveBorder;
			this.newInfoTableLayoutPanel.SetColumnSpan(this.newInfoPageSeparatorPanel, 2);
			this.newInfoPageSeparatorPanel.Dock = DockStyle.Fill;
			this.newInfoPageSeparatorPanel.Location = new Point(16, 114);
			this.newInfoPageSeparatorPanel.Margin = new Padding(0);
			this.newInfoPageSeparatorPanel.Name = "newInfoPageSeparatorPanel";
			this.newInfoPageSeparatorPanel.Size = new Size(450, 1);
			this.newInfoPageSeparatorPanel.TabIndex = 4;

			this.newInfoPageEvaluationButton.AutoSize = true;
			this.newInfoPageEvaluationButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.newInfoPageEvaluationButton.Location = new Point(351, 71);
			this.newInfoPageEvaluationButton.Margin = new Padding(6, 0, 3, 0);
			this.newInfoPageEvaluationButton.Name = "newInfoPageEvaluationButton";
			this.newInfoPageEvaluationButton.Padding = new Padding(10, 2, 10, 2);
			this.newInfoPageEvaluationButton.Size = new Size(112, 27);
			this.newInfoPageEvaluationButton.TabIndex = 3;
			this.newInfoPageEvaluationButton.Text = "Start Evaluation";
			this.newInfoPageEvaluationButton.UseVisualStyleBackColor = true;
			this.newInfoPageEvaluationButton.Click += new EventHandler(this.newInfoPageEvaluationButton_Click);

			this.productsPage.BackColor = SystemColors.Window;
			this.productsPage.Controls.Add(this.productsTableLayoutPanel);
			this.productsPage.Location = new Point(4, 22);
			this.productsPage.Name = "productsPage";
			this.productsPage.Size = new Size(482, 242);
			this.productsPage.TabIndex = 4;
			this.productsPage.Text = "Products";

			this.productsTableLayoutPanel.ColumnCount = 2;
			this.productsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.productsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.productsTableLayoutPanel.Controls.Add(this.legendTableLayoutPanel, 1, 0);
			this.productsTableLayoutPanel.Controls.Add(this.productsHeadingLabel, 0, 0);
			this.productsTableLayoutPanel.Controls.Add(this.expirationDateDescriptionsListView, 0, 1);
			this.productsTableLayoutPanel.Controls.Add(this.aboutCopyrightLabel, 0, 2);
			this.productsTableLayoutPanel.Dock = DockStyle.Fill;
			this.productsTableLayoutPanel.Location = new Point(0, 0);
			this.productsTableLayoutPanel.Name = "productsTableLayoutPanel";
			this.productsTableLayoutPanel.Padding = new Padding(16);
			this.productsTableLayoutPanel.RowCount = 3;
			this.productsTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.productsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.productsTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.productsTableLayoutPanel.Size = new Size(482, 242);
			this.productsTableLayoutPanel.TabIndex = 16;

			this.legendTableLayoutPanel.AutoSize = true;
			this.legendTableLayoutPanel.ColumnCount = 5;
			this.legendTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.legendTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.legendTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.legendTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.legendTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.legendTableLayoutPanel.Controls.Add(this.leftHeadingLabel, 0, 0);
			this.legendTableLayoutPanel.Controls.Add(this.licensedPictureBox, 1, 0);
			this.legendTableLayoutPanel.Controls.Add(this.unlicensedLabel, 4, 0);
			this.legendTableLayoutPanel.Controls.Add(this.unlicensedPictureBox, 3, 0);
			this.legendTableLayoutPanel.Controls.Add(this.licensedLabel, 2, 0);
			this.legendTableLayoutPanel.Dock = DockStyle.Fill;
			this.legendTableLayoutPanel.Location = new Point(241, 16);
			this.legendTableLayoutPanel.Margin = new Padding(0);
			this.legendTableLayoutPanel.Name = "legendTableLayoutPanel";
			this.legendTableLayoutPanel.RowCount = 1;
			this.legendTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.legendTableLayoutPanel.Size = new Size(225, 22);
			this.legendTableLayoutPanel.TabIndex = 17;

			this.leftHeadingLabel.AutoSize = true;
			this.leftHeadingLabel.BackColor = Color.Transparent;
			this.leftHeadingLabel.Dock = DockStyle.Fill;
			this.leftHeadingLabel.Font = new Font(FontFamily.GenericSansSerif, 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.leftHeadingLabel.Location = new Point(3, 0);
			this.leftHeadingLabel.Name = "leftHeadingLabel";
			this.leftHeadingLabel.Size = new Size(53, 22);
			this.leftHeadingLabel.TabIndex = 11;
			this.leftHeadingLabel.Text = "Legend:";
			this.leftHeadingLabel.TextAlign = ContentAlignment.MiddleRight;

			this.licensedPictureBox.Location = new Point(62, 3);
			this.licensedPictureBox.Name = "licensedPictureBox";
			this.licensedPictureBox.Size = new Size(16, 16);
			this.licensedPictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
			this.licensedPictureBox.TabIndex = 12;
			this.licensedPictureBox.TabStop = false;

			this.unlicensedLabel.AutoSize = true;
			this.unlicensedLabel.BackColor = Color.Transparent;
			this.unlicensedLabel.Dock = DockStyle.Fill;
			this.unlicensedLabel.Location = new Point(162, 0);
			this.unlicensedLabel.Name = "unlicensedLabel";
			this.unlicensedLabel.Size = new Size(60, 22);
			this.unlicensedLabel.TabIndex = 15;
			this.unlicensedLabel.Text = "Unlicensed";
			this.unlicensedLabel.TextAlign = ContentAlignment.MiddleLeft;

			this.unlicensedPictureBox.Location = new Point(140, 3);
			this.unlicensedPictureBox.Name = "unlicensedPictureBox";
			this.unlicensedPictureBox.Size = new Size(16, 16);
			this.unlicensedPictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
			this.unlicensedPictureBox.TabIndex = 14;
			this.unlicensedPictureBox.TabStop = false;

			this.licensedLabel.AutoSize = true;
			this.licensedLabel.BackColor = Color.Transparent;
			this.licensedLabel.Dock = DockStyle.Fill;
			this.licensedLabel.Location = new Point(84, 0);
			this.licensedLabel.Name = "licensedLabel";
			this.licensedLabel.Size = new Size(50, 22);
			this.licensedLabel.TabIndex = 13;
			this.licensedLabel.Text = "Licensed";
			this.licensedLabel.TextAlign = ContentAlignment.MiddleLeft;

			this.productsHeadingLabel.AutoSize = true;
			this.productsHeadingLabel.BackColor = Color.Transparent;
			this.productsHeadingLabel.Dock = DockStyle.Fill;
			this.productsHeadingLabel.Location = new Point(16, 16);
			this.productsHeadingLabel.Margin = new Padding(0);
			this.productsHeadingLabel.Name = "productsHeadingLabel";
			this.productsHeadingLabel.Size = new Size(225, 22);
			this.productsHeadingLabel.TabIndex = 9;
			this.productsHeadingLabel.Text = "Products:";
			this.productsHeadingLabel.TextAlign = ContentAlignment.MiddleLeft;

			this.expirationDateDescriptionsListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.expirationDateDescriptionsListView.Columns.AddRange(new ColumnHeader[] { this.productColumnHeader });
			this.productsTableLayoutPanel.SetColumnSpan(this.expirationDateDescriptionsListView, 2);
			this.expirationDateDescriptionsListView.HeaderStyle = ColumnHeaderStyle.None;
			this.expirationDateDescriptionsListView.HideSelection = false;
			this.expirationDateDescriptionsListView.Location = new Point(16, 42);
			this.expirationDateDescriptionsListView.Margin = new Padding(0, 4, 0, 0);
			this.expirationDateDescriptionsListView.Name = "expirationDateDescriptionsListView";
			this.expirationDateDescriptionsListView.Size = new Size(450, 163);
			this.expirationDateDescriptionsListView.TabIndex = 3;
			this.expirationDateDescriptionsListView.UseCompatibleStateImageBehavior = false;
			this.expirationDateDescriptionsListView.View = View.Details;

			this.productColumnHeader.Width = 400;

			this.aboutCopyrightLabel.AutoSize = true;
			this.aboutCopyrightLabel.BackColor = Color.Transparent;
			this.productsTableLayoutPanel.SetColumnSpan(this.aboutCopyrightLabel, 2);
			this.aboutCopyrightLabel.Dock = DockStyle.Fill;
			this.aboutCopyrightLabel.Location = new Point(19, 213);
			this.aboutCopyrightLabel.Margin = new Padding(3, 8, 3, 0);
			this.aboutCopyrightLabel.Name = "aboutCopyrightLabel";
			this.aboutCopyrightLabel.Size = new Size(444, 13);
			this.aboutCopyrightLabel.TabIndex = 10;
			this.aboutCopyrightLabel.Text = "Copyright";
			this.aboutCopyrightLabel.TextAlign = ContentAlignment.TopCenter;

			this.aboutPage.BackColor = SystemColors.Window;
			this.aboutPage.Controls.Add(this.aboutTableLayoutPanel);
			this.aboutPage.Location = new Point(4, 22);
			this.aboutPage.Name = "aboutPage";
			this.aboutPage.Size = new Size(482, 242);
			this.aboutPage.TabIndex = 3;
			this.aboutPage.Text = "About";

			this.aboutTableLayoutPanel.ColumnCount = 1;
			this.aboutTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.aboutTableLayoutPanel.Controls.Add(this.aboutHeadingLabel, 0, 0);
			this.aboutTableLayoutPanel.Controls.Add(this.aboutGroupBox, 0, 1);
			this.aboutTableLayoutPanel.Dock = DockStyle.Fill;
			this.aboutTableLayoutPanel.Location = new Point(0, 0);
			this.aboutTableLayoutPanel.Name = "aboutTableLayoutPanel";
			this.aboutTableLayoutPanel.Padding = new Padding(16);
			this.aboutTableLayoutPanel.RowCount = 3;
			this.aboutTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.aboutTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.aboutTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.aboutTableLayoutPanel.Size = new Size(482, 242);
			this.aboutTableLayoutPanel.TabIndex = 26;

			this.aboutHeadingLabel.AutoSize = true;
			this.aboutHeadingLabel.BackColor = Color.Transparent;
			this.aboutHeadingLabel.Location = new Point(16, 16);
			this.aboutHeadingLabel.Margin = new Padding(0, 0, 3, 0);
			this.aboutHeadingLabel.Name = "aboutHeadingLabel";
			this.aboutHeadingLabel.Size = new Size(353, 13);
			this.aboutHeadingLabel.TabIndex = 14;
			this.aboutHeadingLabel.Text = "License information:";

			this.aboutGroupBox.AutoSize = true;
			this.aboutGroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.aboutGroupBox.Controls.Add(this.aboutInfoTableLayoutPanel);
			this.aboutGroupBox.Dock = DockStyle.Fill;
			this.aboutGroupBox.FlatStyle = FlatStyle.System;
			this.aboutGroupBox.Location = new Point(19, 32);
			this.aboutGroupBox.Name = "aboutGroupBox";
			this.aboutGroupBox.Size = new Size(444, 155);
			this.aboutGroupBox.TabIndex = 25;
			this.aboutGroupBox.TabStop = false;

			this.aboutInfoTableLayoutPanel.AutoSize = true;
			this.aboutInfoTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.aboutInfoTableLayoutPanel.ColumnCount = 4;
			this.aboutInfoTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.aboutInfoTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.aboutInfoTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.aboutInfoTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.aboutInfoTableLayoutPanel.Controls.Add(this.aboutCopyButton, 1, 3);
			this.aboutInfoTableLayoutPanel.Controls.Add(this.aboutLicensedToLabel, 0, 0);
			this.aboutInfoTableLayoutPanel.Controls.Add(this.aboutExceptionTextBox, 3, 2);
			this.aboutInfoTableLayoutPanel.Controls.Add(this.aboutExceptionLabel, 2, 2);
			this.aboutInfoTableLayoutPanel.Controls.Add(this.aboutLicensedToTextBox, 1, 0);
			this.aboutInfoTableLayoutPanel.Controls.Add(this.aboutKeyLabel, 0, 1);
			this.aboutInfoTableLayoutPanel.Controls.Add(this.aboutLocationTextBox, 1, 2);
			this.aboutInfoTableLayoutPanel.Controls.Add(this.aboutLocationLabel, 0, 2);
			this.aboutInfoTableLayoutPanel.Controls.Add(this.aboutKeyTextBox, 1, 1);
			this.aboutInfoTableLayoutPanel.Dock = DockStyle.Fill;
			this.aboutInfoTableLayoutPanel.Location = new Point(3, 16);
			this.aboutInfoTableLayoutPanel.Name = "aboutInfoTableLayoutPanel";
			this.aboutInfoTableLayoutPanel.Padding = new Padding(0, 0, 8, 0);
			this.aboutInfoTableLayoutPanel.RowCount = 4;
			this.aboutInfoTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.aboutInfoTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.aboutInfoTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.aboutInfoTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.aboutInfoTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			this.aboutInfoTableLayoutPanel.Size = new Size(438, 136);
			this.aboutInfoTableLayoutPanel.TabIndex = 27;

			this.aboutCopyButton.AutoSize = true;
			this.aboutCopyButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.aboutCopyButton.FlatStyle = FlatStyle.System;
			this.aboutCopyButton.Location = new Point(74, 94);
			this.aboutCopyButton.Margin = new Padding(3, 16, 3, 16);
			this.aboutCopyButton.Name = "aboutCopyButton";
			this.aboutCopyButton.Padding = new Padding(10, 2, 10, 2);
			this.aboutCopyButton.Size = new Size(124, 26);
			this.aboutCopyButton.TabIndex = 33;
			this.aboutCopyButton.Text = "Copy to Clipboard";
			this.aboutCopyButton.Click += new EventHandler(this.aboutCopyButton_Click);

			this.aboutLicensedToLabel.AutoSize = true;
			this.aboutLicensedToLabel.BackColor = Color.Transparent;
			this.aboutLicensedToLabel.Dock = DockStyle.Fill;
			this.aboutLicensedToLabel.Location = new Point(3, 0);
			this.aboutLicensedToLabel.Name = "aboutLicensedToLabel";
			this.aboutLicensedToLabel.Size = new Size(65, 26);
			this.aboutLicensedToLabel.TabIndex = 33;
			this.aboutLicensedToLabel.Text = "Licensed to:";
			this.aboutLicensedToLabel.TextAlign = ContentAlignment.MiddleRight;

			this.aboutExceptionTextBox.Dock = DockStyle.Fill;
			this.aboutExceptionTextBox.Location = new Point(363, 55);
			this.aboutExceptionTextBox.Name = "aboutExceptionTextBox";
			this.aboutExceptionTextBox.ReadOnly = true;
			this.aboutExceptionTextBox.Size = new Size(64, 20);
			this.aboutExceptionTextBox.TabIndex = 32;

			this.aboutExceptionLabel.AutoSize = true;
			this.aboutExceptionLabel.BackColor = Color.Transparent;
			this.aboutExceptionLabel.Dock = DockStyle.Fill;
			this.aboutExceptionLabel.Location = new Point(300, 52);
			this.aboutExceptionLabel.Name = "aboutExceptionLabel";
			this.aboutExceptionLabel.Size = new Size(57, 26);
			this.aboutExceptionLabel.TabIndex = 39;
			this.aboutExceptionLabel.Text = "Exception:";
			this.aboutExceptionLabel.TextAlign = ContentAlignment.MiddleRight;

			this.aboutInfoTableLayoutPanel.SetColumnSpan(this.aboutLicensedToTextBox, 3);
			this.aboutLicensedToTextBox.Dock = DockStyle.Fill;
			this.aboutLicensedToTextBox.Location = new Point(74, 3);
			this.aboutLicensedToTextBox.Name = "aboutLicensedToTextBox";
			this.aboutLicensedToTextBox.ReadOnly = true;
			this.aboutLicensedToTextBox.Size = new Size(353, 20);
			this.aboutLicensedToTextBox.TabIndex = 25;

			this.aboutKeyLabel.AutoSize = true;
			this.aboutKeyLabel.BackColor = Color.Transparent;
			this.aboutKeyLabel.Dock = DockStyle.Fill;
			this.aboutKeyLabel.Location = new Point(3, 26);
			this.aboutKeyLabel.Name = "aboutKeyLabel";
			this.aboutKeyLabel.Size = new Size(65, 26);
			this.aboutKeyLabel.TabIndex = 34;
			this.aboutKeyLabel.Text = "License key:";
			this.aboutKeyLabel.TextAlign = ContentAlignment.MiddleRight;

			this.aboutLocationTextBox.Dock = DockStyle.Fill;
			this.aboutLocationTextBox.Location = new Point(74, 55);
			this.aboutLocationTextBox.Margin = new Padding(3, 3, 16, 3);
			this.aboutLocationTextBox.Name = "aboutLocationTextBox";
			this.aboutLocationTextBox.ReadOnly = true;
			this.aboutLocationTextBox.Size = new Size(207, 20);
			this.aboutLocationTextBox.TabIndex = 31;

			this.aboutLocationLabel.AutoSize = true;
			this.aboutLocationLabel.BackColor = Color.Transparent;
			this.aboutLocationLabel.Dock = DockStyle.Fill;
			this.aboutLocationLabel.Location = new Point(3, 52);
			this.aboutLocationLabel.Name = "aboutLocationLabel";
			this.aboutLocationLabel.Size = new Size(65, 26);
			this.aboutLocationLabel.TabIndex = 37;
			this.aboutLocationLabel.Text = "Location:";
			this.aboutLocationLabel.TextAlign = ContentAlignment.MiddleRight;

			this.aboutInfoTableLayoutPanel.SetColumnSpan(this.aboutKeyTextBox, 3);
			this.aboutKeyTextBox.Dock = DockStyle.Fill;
			this.aboutKeyTextBox.Location = new Point(74, 29);
			this.aboutKeyTextBox.MaxLength = 5;
			this.aboutKeyTextBox.Name = "aboutKeyTextBox";
			this.aboutKeyTextBox.ReadOnly = true;
			this.aboutKeyTextBox.Size = new Size(353, 20);
			this.aboutKeyTextBox.TabIndex = 26;

			this.mainCloseButton.AutoSize = true;
			this.mainCloseButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.mainCloseButton.DialogResult = DialogResult.Cancel;
			this.mainCloseButton.FlatStyle = FlatStyle.System;
			this.mainCloseButton.Location = new Point(175, 3);
			this.mainCloseButton.Name = "mainCloseButton";
			this.mainCloseButton.Padding = new Padding(10, 2, 10, 2);
			this.mainCloseButton.Size = new Size(67, 26);
			this.mainCloseButton.TabIndex = 0;
			this.mainCloseButton.Text = "Close";

			this.mainUpgradeLinkLabel.AutoSize = true;
			this.mainUpgradeLinkLabel.BackColor = Color.Transparent;
			this.mainUpgradeLinkLabel.Dock = DockStyle.Fill;
			this.mainUpgradeLinkLabel.Location = new Point(259, 105);
			this.mainUpgradeLinkLabel.Margin = new Padding(3);
			this.mainUpgradeLinkLabel.Name = "mainUpgradeLinkLabel";
			this.mainUpgradeLinkLabel.Padding = new Padding(0, 4, 16, 0);
			this.mainUpgradeLinkLabel.Size = new Size(242, 17);
			this.mainUpgradeLinkLabel.TabIndex = 70;
			this.mainUpgradeLinkLabel.TabStop = true;
			this.mainUpgradeLinkLabel.Text = "Upgrade";
			this.mainUpgradeLinkLabel.TextAlign = ContentAlignment.TopRight;
			this.mainUpgradeLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.mainUpgradeLinkLabel_LinkClicked);

			this.aboutNotForDistributionLabel.AutoSize = true;
			this.aboutNotForDistributionLabel.BackColor = Color.Transparent;
			this.mainTableLayoutPanel.SetColumnSpan(this.aboutNotForDistributionLabel, 2);
			this.aboutNotForDistributionLabel.Dock = DockStyle.Fill;
			this.aboutNotForDistributionLabel.ForeColor = Color.Maroon;
			this.aboutNotForDistributionLabel.Location = new Point(11, 125);
			this.aboutNotForDistributionLabel.Name = "aboutNotForDistributionLabel";
			this.aboutNotForDistributionLabel.Padding = new Padding(16, 4, 16, 8);
			this.aboutNotForDistributionLabel.Size = new Size(490, 25);
			this.aboutNotForDistributionLabel.TabIndex = 14;
			this.aboutNotForDistributionLabel.Text = "License status";
			this.aboutNotForDistributionLabel.TextAlign = ContentAlignment.MiddleCenter;

			this.mainLicenseManagementButton.AutoSize = true;
			this.mainLicenseManagementButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.mainLicenseManagementButton.FlatStyle = FlatStyle.System;
			this.mainLicenseManagementButton.Location = new Point(3, 3);
			this.mainLicenseManagementButton.Name = "mainLicenseManagementButton";
			this.mainLicenseManagementButton.Padding = new Padding(10, 2, 10, 2);
			this.mainLicenseManagementButton.Size = new Size(86, 26);
			this.mainLicenseManagementButton.TabIndex = 90;
			this.mainLicenseManagementButton.Text = "Licensing";
			this.mainLicenseManagementButton.Click += new EventHandler(this.mainLicenseManagementButton_Click);

			this.mainTableLayoutPanel.AutoSize = true;
			this.mainTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.mainTableLayoutPanel.ColumnCount = 2;
			this.mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.mainTableLayoutPanel.Controls.Add(this.buttonsTableLayoutPanel, 0, 4);
			this.mainTableLayoutPanel.Controls.Add(this.mainLogoPictureBox, 0, 0);
			this.mainTableLayoutPanel.Controls.Add(this.aboutVersionLabel, 0, 1);
			this.mainTableLayoutPanel.Controls.Add(this.aboutNotForDistributionLabel, 0, 2);
			this.mainTableLayoutPanel.Controls.Add(this.mainTabControl, 0, 3);
			this.mainTableLayoutPanel.Controls.Add(this.mainUpgradeLinkLabel, 1, 1);
			this.mainTableLayoutPanel.Dock = DockStyle.Fill;
			this.mainTableLayoutPanel.Location = new Point(0, 0);
			this.mainTableLayoutPanel.Name = "mainTableLayoutPanel";
			this.mainTableLayoutPanel.Padding = new Padding(8);
			this.mainTableLayoutPanel.RowCount = 5;
			this.mainTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.mainTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.mainTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.mainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.mainTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.mainTableLayoutPanel.Size = new Size(512, 470);
			this.mainTableLayoutPanel.TabIndex = 92;

			this.buttonsTableLayoutPanel.ColumnCount = 2;
			this.mainTableLayoutPanel.SetColumnSpan(this.buttonsTableLayoutPanel, 2);
			this.buttonsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.buttonsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.buttonsTableLayoutPanel.Controls.Add(this.buttonsFlowLayoutPanel, 1, 0);
			this.buttonsTableLayoutPanel.Controls.Add(this.mainLicenseManagementButton, 0, 0);
			this.buttonsTableLayoutPanel.Dock = DockStyle.Fill;
			this.buttonsTableLayoutPanel.Location = new Point(11, 427);
			this.buttonsTableLayoutPanel.Name = "buttonsTableLayoutPanel";
			this.buttonsTableLayoutPanel.RowCount = 1;
			this.buttonsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			this.buttonsTableLayoutPanel.Size = new Size(490, 32);
			this.buttonsTableLayoutPanel.TabIndex = 93;

			this.buttonsFlowLayoutPanel.Controls.Add(this.mainCloseButton);
			this.buttonsFlowLayoutPanel.Controls.Add(this.mainStoreButton);
			this.buttonsFlowLayoutPanel.Dock = DockStyle.Right;
			this.buttonsFlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
			this.buttonsFlowLayoutPanel.Location = new Point(245, 0);
			this.buttonsFlowLayoutPanel.Margin = new Padding(0);
			this.buttonsFlowLayoutPanel.Name = "buttonsFlowLayoutPanel";
			this.buttonsFlowLayoutPanel.Size = new Size(245, 32);
			this.buttonsFlowLayoutPanel.TabIndex = 94;

			this.AcceptButton = this.mainStoreButton;
			this.CancelButton = this.mainCloseButton;
			this.ClientSize = new Size(512, 470);
			this.Controls.Add(this.mainTableLayoutPanel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LicenseForm";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "License Information";

			((ISupportInitialize)this.mainLogoPictureBox).EndInit();
			this.mainTabControl.ResumeLayout(false);
			this.newInfoPage.ResumeLayout(false);
			this.newInfoTableLayoutPanel.ResumeLayout(false);
			this.newInfoTableLayoutPanel.PerformLayout();
			this.productsPage.ResumeLayout(false);
			this.productsTableLayoutPanel.ResumeLayout(false);
			this.productsTableLayoutPanel.PerformLayout();
			this.legendTableLayoutPanel.ResumeLayout(false);
			this.legendTableLayoutPanel.PerformLayout();
			((ISupportInitialize)this.licensedPictureBox).EndInit();
			((ISupportInitialize)this.unlicensedPictureBox).EndInit();
			this.aboutPage.ResumeLayout(false);
			this.aboutTableLayoutPanel.ResumeLayout(false);
			this.aboutTableLayoutPanel.PerformLayout();
			this.aboutGroupBox.ResumeLayout(false);
			this.aboutGroupBox.PerformLayout();
			this.aboutInfoTableLayoutPanel.ResumeLayout(false);
			this.aboutInfoTableLayoutPanel.PerformLayout();
			this.mainTableLayoutPanel.ResumeLayout(false);
			this.mainTableLayoutPanel.PerformLayout();
			this.buttonsTableLayoutPanel.ResumeLayout(false);
			this.buttonsTableLayoutPanel.PerformLayout();
			this.buttonsFlowLayoutPanel.ResumeLayout(false);
			this.buttonsFlowLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
