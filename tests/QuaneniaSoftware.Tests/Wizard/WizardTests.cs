/*
 * Drives the Wizard control and a WizardDialogForm the way a host program does: through the
 * Perform...ButtonClick methods, page and wizard properties and the events they raise. Most tests
 * build a Host, a shown form holding a three-page wizard, and dispose it at the end so the form
 * closes. They cover the order of the navigation events, cancelling a move, Back in normal and
 * back-stack sequences, button states and the form's accept and cancel buttons, and the classic
 * renderer's pixels in bitmaps. They also cover the dialog title styles and refusal without a
 * licence.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.Tests.Shared;
using QuaneniaSoftware.UI.WinForms.Controls.Wizard;
using QuaneniaSoftware.UI.WinForms.Drawing;
using Xunit;

namespace QuaneniaSoftware.Tests.Wizard
{

	public class WizardTests
	{

		/// <summary>A form that hosts a wizard with a welcome page and two interior pages, as a host program builds it.</summary>
		private sealed class Host : IDisposable
		{
			/// <summary>
			/// The pixel positions in the renderer test assume this 500-pixel client width and the
			/// wizard filling it.
			/// </summary>
			public readonly Form Form = new Form { ClientSize = new Size(500, 360) };
			public readonly UI.WinForms.Controls.Wizard.Wizard Wizard;
			public readonly WizardWelcomePage Welcome = new WizardWelcomePage { PageCaption = "Welcome" };
			public readonly WizardPage Options = new WizardPage { PageCaption = "Options", PageDescription = "Choose the options." };
			public readonly WizardPage Summary = new WizardPage { PageCaption = "Summary", PageDescription = "Check the summary." };

			public Host()
			{
				LicenseTestHelper.AddValidLicense(Products.Wizard.AssemblyInfo.Instance);
				// The licence is added before the wizard is constructed; without it the
				// constructor throws LicenseException, as the last test shows.
				Wizard = new UI.WinForms.Controls.Wizard.Wizard { Dock = DockStyle.Fill };
				((ISupportInitialize)Wizard).BeginInit();
				// Pages are added between BeginInit and EndInit; the first page added, Welcome, is
				// the one selected afterwards.
				Wizard.Pages.Add(Welcome);
				Wizard.Pages.Add(Options);
				Wizard.Pages.Add(Summary);
				((ISupportInitialize)Wizard).EndInit();
				Form.Controls.Add(Wizard);
				// The form is shown and messages pumped so the wizard has laid out its buttons
				// before the tests read them.
				Form.Show();
				Application.DoEvents();
			}

			/// <summary>
			/// Disposing the form also disposes the wizard and its pages, which are controls on it.
			/// </summary>
			public void Dispose() => Form.Dispose();
		}

		[Fact]
		public void ButtonsNavigateAndRaiseTheirEventsAndCancelableEventsStopAMove()
		{
			using (var host = new Host())
			{
				var wizard = host.Wizard;
				var events = new List<string>();
				wizard.SelectionChanging += (s, e) => events.Add("Changing " + e.Page.PageCaption + " " + e.Reason);
				wizard.SelectionChanged += (s, e) => events.Add("Changed " + wizard.SelectedPage.PageCaption);
				// The event's page is the page the move goes to: from Welcome it reports Options.
				wizard.NextButtonClick += (s, e) => events.Add("Next " + e.Page.PageCaption);
				wizard.BackButtonClick += (s, e) => events.Add("Back " + e.Page.PageCaption);
				wizard.FinishButtonClick += (s, e) => events.Add("Finish");
				wizard.CancelButtonClick += (s, e) => events.Add("Cancel");
				wizard.HelpButtonClick += (s, e) => events.Add("Help");
				Assert.Same(host.Welcome, wizard.SelectedPage);

				wizard.PerformNextButtonClick();
				Assert.Same(host.Options, wizard.SelectedPage);
				// The page-level button event comes first, then SelectionChanging with its reason,
				// then SelectionChanged once the page has changed.
				Assert.Equal(new[] { "Next Options", "Changing Options NextButtonClick", "Changed Options" }, events);

				// The selected page's own handler cancels the move, and the wizard's event is not raised
				events.Clear();
				WizardPageCancelEventHandler refuse = (s, e) => e.Cancel = true;
				host.Options.NextButtonClick += refuse;
				wizard.PerformNextButtonClick();
				Assert.Same(host.Options, wizard.SelectedPage);
				// Nothing is recorded, so a page-level cancel also stops the wizard's own
				// NextButtonClick and the selection events.
				Assert.Empty(events);
				host.Options.NextButtonClick -= refuse;

				// The wizard's SelectionChanging cancels the move too
				wizard.SelectionChanging += refuse;
				// The page's handler was removed above, so only the wizard's SelectionChanging
				// cancels here.
				wizard.PerformNextButtonClick();
				Assert.Same(host.Options, wizard.SelectedPage);
				wizard.SelectionChanging -= refuse;

				events.Clear();
				wizard.PerformNextButtonClick();
				wizard.PerformFinishButtonClick();
				wizard.PerformHelpButtonClick();
				wizard.PerformBackButtonClick();
				wizard.PerformCancelButtonClick();
				Assert.Same(host.Options, wizard.SelectedPage);
				// Finish, Help and Cancel raise their events without changing the page; only Next
				// and Back add selection events.
				Assert.Equal(new[] { "Next Summary", "Changing Summary NextButtonClick", "Changed Summary", "Finish", "Help",
					"Back Options", "Changing Options BackButtonClick", "Changed Options", "Cancel" }, events);

				// On the first page Back is disabled, and performing it is refused
				wizard.PerformBackButtonClick();
				// The Back above moved from Options to Welcome; a Back on the first page throws
				// instead of doing nothing.
				Assert.Throws<ApplicationException>(() => wizard.PerformBackButtonClick());

				// The pointer entering and leaving a button is reported with the button's type
				var hovered = new List<string>();
				wizard.ButtonMouseEnter += (s, e) => hovered.Add("Enter " + e.ButtonType);
				wizard.ButtonMouseLeave += (s, e) => hovered.Add("Leave " + e.ButtonType);
				// The protected OnMouseEnter and OnMouseLeave are called through reflection, as a
				// pointer crossing the Next button would.
				var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
				typeof(Control).GetMethod("OnMouseEnter", flags).Invoke(wizard.NextButton, new object[] { EventArgs.Empty });
				typeof(Control).GetMethod("OnMouseLeave", flags).Invoke(wizard.NextButton, new object[] { EventArgs.Empty });
				Assert.Equal(new[] { "Enter Next", "Leave Next" }, hovered);
			}
		}

		[Fact]
		public void BackFollowsTheIndexInNormalSequenceAndTheHistoryInBackStackSequence()
		{
			using (var host = new Host())
			{
				var wizard = host.Wizard;
				// Index 2 is Summary; in the normal sequence Back goes to index 1, Options.
				wizard.SelectedIndex = 2;
				wizard.PerformBackButtonClick();
				Assert.Same(host.Options, wizard.SelectedPage);

				// After switching to the back-stack sequence the history is empty, so Back is
				// disabled even on Options.
				wizard.PageSequenceType = WizardPageSequenceType.BackStack;
				Assert.False(wizard.BackButtonEnabled);
				wizard.SelectedIndex = 0;
				// Selecting Welcome and then Summary fills the history; Back then goes to Welcome,
				// not to the index before Summary.
				wizard.SelectedIndex = 2;
				Assert.True(wizard.BackButtonEnabled);
				// The Back event carries the page that Back goes to, the one below the current page in the history
				WizardPage backTo = null;
				wizard.BackButtonClick += (s, e) => backTo = e.Page;
				wizard.PerformBackButtonClick();
				Assert.Same(host.Welcome, wizard.SelectedPage);
				Assert.Same(host.Welcome, backTo);
				// The next Back goes to Options, the page left when Welcome was selected, and the
				// history is then empty again.
				wizard.PerformBackButtonClick();
				Assert.Same(host.Options, wizard.SelectedPage);
				Assert.False(wizard.BackButtonEnabled);
			}
		}

		[Fact]
		public void PagesSetTheButtonStatesAndTheWizardSetsTheFormsAcceptAndCancelButtons()
		{
			using (var host = new Host())
			{
				var wizard = host.Wizard;
				Assert.False(wizard.BackButtonEnabled);
				Assert.True(wizard.NextButton.Visible && wizard.NextButtonEnabled);
				Assert.False(wizard.FinishButton.Visible);

				// A change on the selected page applies at once
				host.Welcome.NextButtonEnabled = WizardButtonEnabledDefault.False;
				// Button settings on a page apply only while that page is selected: Help shows
				// again once Summary is selected.
				host.Welcome.HelpButtonVisible = false;
				Assert.False(wizard.NextButtonEnabled);
				Assert.False(wizard.HelpButton.Visible);

				// Set before Summary is selected, and applied when the selection reaches it.
				host.Summary.CancelButtonEnabled = WizardButtonEnabledDefault.False;
				wizard.SelectedPage = host.Summary;
				Assert.True(wizard.HelpButton.Visible);
				Assert.True(wizard.BackButtonEnabled);
				Assert.False(wizard.CancelButtonEnabled);
				// On the last page Finish takes the place of Next
				Assert.False(wizard.NextButton.Visible);
				Assert.True(wizard.FinishButton.Visible && wizard.FinishButtonEnabled);
				// Finish replaces Next on the last page and takes its position.
				Assert.Equal(wizard.NextButton.Location, wizard.FinishButton.Location);

				// With FinishThenNext the form's accept button is Finish where Finish shows, and
				// Next otherwise, as on Options below.
				wizard.FormAcceptButton = WizardAcceptButtonDefault.FinishThenNext;
				wizard.FormCancelButton = WizardCancelButtonDefault.Cancel;
				Assert.Same(wizard.FinishButton, host.Form.AcceptButton);
				Assert.Same(wizard.CancelButton, host.Form.CancelButton);
				wizard.SelectedPage = host.Options;
				Assert.Same(wizard.NextButton, host.Form.AcceptButton);
				// None leaves the form with no accept or cancel button.
				wizard.FormAcceptButton = WizardAcceptButtonDefault.None;
				wizard.FormCancelButton = WizardCancelButtonDefault.None;
				Assert.Null(host.Form.AcceptButton);
				Assert.Null(host.Form.CancelButton);
			}
		}

		[Fact]
		public void ClassicRendererDrawsTheInteriorHeaderAndTheWelcomeWatermark()
		{
			using (var host = new Host())
			using (var image = new Bitmap(48, 48))
			{
				var wizard = host.Wizard;
				var renderer = new WindowsClassicWizardRenderer();
				// Solid fills make the expected pixel colours exact.
				renderer.WizardWelcomePageWatermarkDefaultBackgroundFill = new SolidColorBackgroundFill(Color.Navy);
				renderer.WizardExteriorPageDefaultBackgroundFill = new SolidColorBackgroundFill(Color.White);
				renderer.WizardInteriorPageHeaderDefaultBackgroundFill = new SolidColorBackgroundFill(Color.White);
				renderer.WizardPageCaptionForeColor = Color.Black;
				wizard.Renderer = renderer;

				using (var shot = Draw(host.Welcome))
				{
					// The watermark strip, 164 wide, then the page's own fill
					Assert.Equal(Color.Navy.ToArgb(), shot.GetPixel(80, 150).ToArgb());
					// x 300 lies past the 164-pixel watermark strip.
					Assert.Equal(Color.White.ToArgb(), shot.GetPixel(300, 150).ToArgb());
				}

				// A 48 by 48 red image makes the header image easy to find in the shot.
				using (var g = Graphics.FromImage(image))
					g.Clear(Color.Red);
				host.Options.InteriorPageHeaderImage = image;
				wizard.SelectedPage = host.Options;
				// The interior page header is drawn on the panel that holds the pages
				Control panel = host.Options.Parent;
				using (var shot = Draw(panel))
				{
					// The header image is right-aligned, 5 pixels in and centred in the 58 pixel header
					Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(500 - 5 - 24, 29).ToArgb());
					// x 498 lies in the 5-pixel gap right of the image, where the header's white
					// fill shows.
					Assert.Equal(Color.White.ToArgb(), shot.GetPixel(500 - 2, 29).ToArgb());
					// The caption and the description are drawn in the header's text area
					Assert.True(CountDark(shot, new Rectangle(16, 9, 200, 16)) > 10);
					Assert.True(CountDark(shot, new Rectangle(32, 27, 200, 16)) > 10);
					// Below the header the interior page has the control colour
					Assert.Equal(SystemColors.Control.ToArgb(), shot.GetPixel(250, 150).ToArgb());
				}

				// With empty texts the same areas have no dark pixels, so the counts above come
				// from the text alone.
				host.Options.PageCaption = "";
				host.Options.PageDescription = "";
				using (var shot = Draw(panel))
				{
					Assert.Equal(0, CountDark(shot, new Rectangle(16, 9, 200, 16)));
					Assert.Equal(0, CountDark(shot, new Rectangle(32, 27, 200, 16)));
				}

				// A header not attached to a wizard is drawn with the renderer's defaults and no text
				using (var shot = new Bitmap(500, 58))
				using (var g = Graphics.FromImage(shot))
				{
					// The header has no wizard or page, so only the renderer's defaults apply.
					var header = new WizardInteriorPageHeader();
					var e = new PaintEventArgs(g, new Rectangle(0, 0, 500, 58));
					renderer.DrawWizardInteriorPageHeaderBackground(e, e.ClipRectangle, header);
					renderer.DrawWizardInteriorPageHeaderForeground(e, e.ClipRectangle, header);
					Assert.Equal(0, CountDark(shot, new Rectangle(16, 9, 200, 16)));
				}
			}
		}

		[Fact]
		public void DialogFormTitleFollowsItsTitleStyle()
		{
			LicenseTestHelper.AddValidLicense(Products.Wizard.AssemblyInfo.Instance);
			using (var form = new TitledWizardForm())
			{
				// With the default title style the form's text is the title bar text alone.
				form.TitleBarText = "Setup";
				Assert.Equal("Setup", form.Text);

				// The caption style adds the selected page's caption after the title bar text.
				form.TitleStyle = WizardDialogTitleStyle.PageCaption;
				Assert.Equal("Setup", form.Text.Substring(0, 5));
				Assert.EndsWith("Welcome", form.Text);

				// The form is shown before moving on so the title follows the selection change.
				form.Show();
				form.NextPage();
				Assert.EndsWith("Options", form.Text);

				form.TitleStyle = WizardDialogTitleStyle.PageDescription;
				Assert.EndsWith("Choose the options.", form.Text);
				form.TitleStyle = WizardDialogTitleStyle.PageTitleBarText;
				Assert.EndsWith("Options page", form.Text);

				// Step n of m
				form.TitleStyle = WizardDialogTitleStyle.Step;
				Assert.StartsWith("Setup", form.Text);
				Assert.Contains("2", form.Text.Substring(5));
				Assert.EndsWith("3", form.Text);

				// None brings the text back to the title bar text alone.
				form.TitleStyle = WizardDialogTitleStyle.None;
				Assert.Equal("Setup", form.Text);
			}
		}

		/// <summary>A wizard dialog with three pages, as a host program derives one.</summary>
		private sealed class TitledWizardForm : WizardDialogForm
		{
			/// <summary>
			/// Pages are added between BeginInit and EndInit, as the Host does for its wizard.
			/// </summary>
			public TitledWizardForm()
			{
				((ISupportInitialize)Wizard).BeginInit();
				Wizard.Pages.Add(new WizardWelcomePage { PageCaption = "Welcome" });
				Wizard.Pages.Add(new WizardPage { PageCaption = "Options", PageDescription = "Choose the options.", PageTitleBarText = "Options page" });
				Wizard.Pages.Add(new WizardPage { PageCaption = "Summary" });
				((ISupportInitialize)Wizard).EndInit();
			}

			/// <summary>
			/// Exposes the protected wizard's Next so the test can move between pages.
			/// </summary>
			public void NextPage() => Wizard.PerformNextButtonClick();
		}

		[Fact]
		public void WizardWithoutALicenseIsRefused()
		{
			var product = Products.Wizard.AssemblyInfo.Instance;
			LicenseTestHelper.AddValidLicense(product);
			// Adding and then removing leaves the product with no licence, whatever earlier tests
			// added.
			LicenseTestHelper.RemoveLicense(product);

			// Every 200 ms each open form whose type is named LicenseForm is closed, so a licence
			// form shown modally during construction cannot stop the test; the exception is then
			// thrown.
			using (var closer = new Timer { Interval = 200 })
			{
				closer.Tick += (s, e) =>
				{
					// The matches are copied with ToList first, because closing a form changes
					// Application.OpenForms during the loop.
					foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "LicenseForm").ToList())
						form.Close();
				};
				closer.Start();
				Assert.Throws<LicenseException>(() => new UI.WinForms.Controls.Wizard.Wizard());
				Assert.Throws<LicenseException>(() => new WizardDialogForm());
			}
		}

		/// <summary>
		/// Pumps pending layout and paint first, then renders the control's client area into a new
		/// bitmap that the caller disposes.
		/// </summary>
		private static Bitmap Draw(Control control)
		{
			Application.DoEvents();
			var bitmap = new Bitmap(control.ClientSize.Width, control.ClientSize.Height);
			control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
			return bitmap;
		}

		/// <summary>
		/// Counts the pixels in the area whose brightness is below 0.4; the area must lie inside
		/// the bitmap, or GetPixel throws.
		/// </summary>
		private static int CountDark(Bitmap bitmap, Rectangle area)
		{
			int count = 0;
			for (int x = area.Left; x < area.Right; x++)
				for (int y = area.Top; y < area.Bottom; y++)
					if (bitmap.GetPixel(x, y).GetBrightness() < 0.4f)
						count++;
			return count;
		}

	}

}
