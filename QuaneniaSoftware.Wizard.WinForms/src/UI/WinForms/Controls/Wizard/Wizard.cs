using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Products;
using QuaneniaSoftware.Products.Wizard;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.Wizard;
using QuaneniaSoftware.UI.WinForms.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard {

	/// <summary>
	/// A Wizard interface to guide a user through specific tasks.
	/// </summary>
	[
	DefaultProperty("Pages"),
	DefaultEvent("CancelButtonClick"),
	Designer("QuaneniaSoftware.Products.Wizard.Design.Designers.WizardDesigner, QuaneniaSoftware.Wizard.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763"),
	ToolboxBitmap(typeof(Wizard))
	]
	public class Wizard : UIContainerControl, ICommandTarget, ISupportInitialize {
		
		private static readonly IWizardRenderer _defaultRenderer;
		internal static readonly Command BackCommand;
		internal static readonly Command CancelCommand;
		internal static readonly Command FinishCommand;
		internal static readonly Command HelpCommand;
		internal static readonly Command NextCommand;
		private readonly WizardButtonContainer _buttonContainerElement = new WizardButtonContainer();
		private readonly CommandLinkCollection _commandLinks = new CommandLinkCollection();
		private bool _disableButtonsDuringPageChange = true;
		private bool _distinctFinish = false;
		private WizardAcceptButtonDefault _formAcceptButtonDefault = WizardAcceptButtonDefault.None;
		private WizardCancelButtonDefault _formCancelButtonDefault = WizardCancelButtonDefault.None;
		private ICommandTarget _forwardCommandsTo;
		private bool _helpButtonAlignLeft = false;
		private bool _suppressLoad;
		private bool _suppressInitializeComponent;
		/// <summary>
		/// Kept within 0 through 10 by the property setter.
		/// </summary>
		private int _interiorPageGuideLineCount = 2;
		private bool _isInitialized;
		private readonly WizardPageContainer _pagePanel;
		private readonly WizardPageCollection _pages;
		private WizardPageSequenceType _pageSequenceType = WizardPageSequenceType.Normal;
		/// <summary>
		/// Holds the page history only in BackStack mode. Its top is the selected page, so Back is
		/// possible only when it has more than one entry. Switching PageSequenceType clears it.
		/// </summary>
		private readonly Stack _pageStack = new Stack();
		/// <summary>
		/// Gets the renderer to use when rendering the control.
		/// </summary>
		private IWizardRenderer _renderer;
		private WizardPage _selectedPage = null;
		private readonly Button _backButton;
		private readonly Button _cancelButton;
		private readonly Button _finishButton;
		/// <summary>
		/// Created on the first page change that disables buttons, then reused and only attached
		/// during each change.
		/// </summary>
		private Button _fakeButtonToFocus;
		private readonly Button _helpButton;
		private readonly Button _nextButton;
		/// <summary>
		/// Button sizes are logical pixels at 96 DPI and are scaled in LayoutWizardButtons.
		/// </summary>
		private int _buttonHeight = 23;
		private int _buttonWidthBack = 75;
		private int _buttonWidthCancel = 75;
		private int _buttonWidthFinish = 75;
		private int _buttonWidthHelp = 75;
		private int _buttonWidthNext = 75;
		/// <summary>
		/// Raised after page validation and the page's own handler. Setting Cancel stops the page
		/// change.
		/// </summary>
		[Category("Action")]
		[Description("Occurs when the Back button is pressed.")]
		public event WizardPageCancelEventHandler BackButtonClick;

		[Description("Occurs when the mouse moves over a wizard button.")]
		[Category("Layout")]
		public event WizardButtonEventHandler ButtonMouseEnter;

		[Description("Occurs when the mouse moves out of a wizard button.")]
		[Category("Layout")]
		public event WizardButtonEventHandler ButtonMouseLeave;

		[Category("Action")]
		[Description("Occurs when the Cancel button is pressed.")]
		public event EventHandler CancelButtonClick;

		[Category("Action")]
		[Description("Occurs when the Finish button is pressed.")]
		public event EventHandler FinishButtonClick;
		[Category("Action")]
		[Description("Occurs when the Help button is pressed.")]
		public event EventHandler HelpButtonClick;

		/// <summary>
		/// Handlers may move the buttons. Sizes are not taken from the event args.
		/// </summary>
		[Category("Layout")]
		[Description("Occurs when the wizard's buttons need to be positioned.")]
		public event WizardLayoutButtonsEventHandler LayoutButtons;

		[Description("Occurs when the Next button is pressed.")]
		[Category("Action")]
		public event WizardPageCancelEventHandler NextButtonClick;

		/// <summary>
		/// Occurs when a page selection change is reported internally.
		/// </summary>
		internal event EventHandler PageSelectionChanged;

		/// <summary>
		/// Raised only outside design mode, after the new page is shown and focused.
		/// </summary>
		[Category("Action")]
		[Description("Occurs after the selected page changes.")]
		public event EventHandler SelectionChanged;

		/// <summary>
		/// Setting Cancel keeps the current page. Also raised in design mode.
		/// </summary>
		[Category("Action")]
		[Description("Occurs before the selected page changes.")]
		public event WizardPageCancelEventHandler SelectionChanging;

		/// <summary>
		/// Initializes the <see cref="Wizard"/> class.
		/// </summary>
		static Wizard() {
			RuntimeHelper.Initialize();
			// A single renderer shared by all instances. Each wizard starts with it and replaces
			// it with its own instance in EndInitialization.
			_defaultRenderer = new WindowsClassicWizardRenderer();
			// The commands are static and shared by every wizard. OnCommandLinkCommandExecute
			// tells them apart by reference.
			BackCommand = new Command(ResourceStrings.GetString(20));
			CancelCommand = new Command(ResourceStrings.GetString(32));
			FinishCommand = new Command(ResourceStrings.GetString(48));
			HelpCommand = new Command(ResourceStrings.GetString(64));
			NextCommand = new Command(ResourceStrings.GetString(76));
			QuaneniaSoftware.UI.WinForms.FallbackParentControlDesignerProvider.Register(typeof(QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Wizard"/> class.
		/// </summary>
		public Wizard() : this(false) {
			RuntimeHelper.Initialize();
		}

		internal Wizard(bool skipLicenseCheck) {
			RuntimeHelper.Initialize();
			
			// Have to call SuspendLayout at the very beginning to prevent layout from happening pre-maturely by adding the below command links
			this.SuspendLayout();
			this.SetStyle(ControlStyles.ContainerControl, true);

			// Initialize commands
			CommandLink linkBack = new CommandLink(BackCommand);
			this.CommandLinks.Add(linkBack);
			CommandLink linkCancel = new CommandLink(CancelCommand);
			this.CommandLinks.Add(linkCancel);
			CommandLink linkFinish = new CommandLink(FinishCommand);
			this.CommandLinks.Add(linkFinish);
			CommandLink linkHelp = new CommandLink(HelpCommand);
			this.CommandLinks.Add(linkHelp);
			CommandLink linkNext = new CommandLink(NextCommand);
			this.CommandLinks.Add(linkNext);

			// Initialize buttons
			_backButton = new WizardCommandButton(WizardButtonType.Back, linkBack, false, 1, ResourceStrings.GetString(88));
			_cancelButton = new WizardCommandButton(WizardButtonType.Cancel, linkCancel, false, 4, ResourceStrings.GetString(32));
			_finishButton = new WizardCommandButton(WizardButtonType.Finish, linkFinish, true, 3, ResourceStrings.GetString(48));
			_helpButton = new WizardCommandButton(WizardButtonType.Help, linkHelp, false, 5, ResourceStrings.GetString(64));
			_nextButton = new WizardCommandButton(WizardButtonType.Next, linkNext, true, 2, ResourceStrings.GetString(104));

			// Assign the default renderer
			this.Renderer = _defaultRenderer;

			// Create the page panel to house the wizard pages
			_pagePanel = new WizardPageContainer();
			this.Controls.Add(_pagePanel);
			this.Controls.Add(_backButton);
			this.Controls.Add(_cancelButton);
			this.Controls.Add(_finishButton);
			this.Controls.Add(_helpButton);
			this.Controls.Add(_nextButton);
			((ILogicalTreeNode)this).Children.Add(_pagePanel);
			((ILogicalTreeNode)this).Children.Add(_buttonContainerElement);

			// Initialize the pages collection
			_pages = new WizardPageCollection(_pagePanel.Controls);

			// The public constructor always passes false, so every wizard created through it
			// validates.
			if (!skipLicenseCheck) QuaneniaLicenseValidator.ValidateLicense(Products.Wizard.AssemblyInfo.Instance, this.GetType(), this);

			this.ResumeLayout();
			this.AutoScaleMode = AutoScaleMode.Dpi;
			// The logical pixel values used in this class, such as the 75 by 23 buttons and the
			// 300 by 300 default size, are given against this 96 DPI baseline.
			this.AutoScaleDimensions = new SizeF(96f, 96f);
		}

		/// <summary>
		/// Releases resources used by the Windows.Forms.Control.
		/// 
		/// In the overridden Dispose method, clean up all native and managed resources that
		/// were allocated by the component.
		/// </summary>
		/// <param name="disposing">Indicates whether the component is being disposed.</param>
		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);

			// Unwire renderer
			if (disposing) {
				if (_renderer != null) {
					// The default renderer is static, so its PropertyChanged event would keep this
					// wizard referenced after disposal unless the handler is removed.
					_renderer.PropertyChanged -= this.OnRendererPropertyChanged;
					_renderer = null;
				}
			}
		}

		void ISupportInitialize.BeginInit() {
			// While this flag is set, SelectPageInternal refuses every change and returns false.
			this._suppressInitializeComponent = true;
		}

		void ISupportInitialize.EndInit() {
			if (!this.DesignMode) this.EndInitialization();
		}

		private void ConfigureForm() {
			Form parentWindow = null;
			// Walks up to the nearest enclosing Form, so a wizard nested inside panels still
			// configures its form.
			for (Control parentControl = this.Parent; parentControl != null; parentControl = parentControl.Parent) {
				Form form = parentControl as Form;
				if (form != null) {
					parentWindow = form;
					break;
				}
			}
			// Without a form nothing happens. OnParentChanged calls this method again when the
			// parent changes.
			if (parentWindow != null) {
				switch(_formAcceptButtonDefault) {
					case WizardAcceptButtonDefault.Next:
						parentWindow.AcceptButton = _nextButton;
						break;
					case WizardAcceptButtonDefault.Finish:
						parentWindow.AcceptButton = _finishButton;
						break;
					case WizardAcceptButtonDefault.FinishThenNext:
						// FinishThenNext picks Finish when it is visible and either enabled or
						// Next is hidden. Otherwise it picks Next. Example: on a middle page with
						// Finish visible but disabled and Next visible, Enter goes to Next.
						if ((_finishButton.Visible) && ((_finishButton.Enabled) || (!_nextButton.Visible))) parentWindow.AcceptButton = _finishButton;
						else parentWindow.AcceptButton = _nextButton;
						break;
					default:
						// With None, the form's AcceptButton is cleared only if it points at this
						// wizard's Next or Finish. Any other accept button on the form is left in
						// place.
						if (parentWindow.AcceptButton != null) {
							if ((parentWindow.AcceptButton == _nextButton) || (parentWindow.AcceptButton == _finishButton)) {
								parentWindow.AcceptButton = null;
							}
						}
						break;
				}
				if (_formCancelButtonDefault == WizardCancelButtonDefault.Cancel) parentWindow.CancelButton = _cancelButton;
				else {
					// Likewise, only a CancelButton that points at this wizard's Cancel button is
					// cleared.
					if ((parentWindow.CancelButton != null) && (parentWindow.CancelButton == _cancelButton))
						parentWindow.CancelButton = null;
				}
			}
		}

		/// <summary>
		/// Lays out the wizard buttons.
		/// </summary>
		private void LayoutWizardButtons() {

			// Validate that buttons are initialized
			if (_backButton == null) return;

			// Set initial button visibility values
			bool doBackButtonVisible = true;
			bool doNextButtonVisible = true;
			bool doFinishButtonVisible = false;
			bool doCancelButtonVisible = true;
			bool doHelpButtonVisible = true;

			// Layout the buttons
			if (_selectedPage != null) {

				// Auto means the finish page is the last page. Otherwise the page's explicit True
				// decides. Example: with 4 pages, only SelectedIndex 3 counts as a finish page
				// under Auto.
				bool isSelectedPageFinish = (_selectedPage.FinishButtonEnabled == WizardButtonEnabledDefault.Auto ? 
					((_pages.Count > 0) && (this.SelectedIndex == _pages.Count - 1)) :
					(_selectedPage.FinishButtonEnabled == WizardButtonEnabledDefault.True));

				// Update values to selected page's values
				doBackButtonVisible = ((this.DesignMode) || (_selectedPage.BackButtonVisible)) ? true : false;
				doNextButtonVisible = ((this.DesignMode) || (_selectedPage.NextButtonVisible)) ? true : false;
				doFinishButtonVisible = _selectedPage.FinishButtonVisible;
				doCancelButtonVisible = _selectedPage.CancelButtonVisible;
				doHelpButtonVisible = _selectedPage.HelpButtonVisible;

				// If not a distinct finish, set Next button to invisible on the last page and Finish is visible
				if (!_distinctFinish) {
					// In design mode the non-distinct Finish button is hidden so that Next keeps
					// its slot on every page.
					if (this.DesignMode) doFinishButtonVisible = false;
					else if (isSelectedPageFinish) {
						// On a finish page Finish replaces Next in the same slot. On other pages
						// Finish is hidden while Next is visible. If the page hides Next, the
						// page's own Finish visibility applies.
						doNextButtonVisible = false;
						doFinishButtonVisible = true;
					}
					else if (doNextButtonVisible) doFinishButtonVisible = false;
				}
			}

			_backButton.Visible = doBackButtonVisible;
			_nextButton.Visible = doNextButtonVisible;
			_finishButton.Visible = doFinishButtonVisible;
			_cancelButton.Visible = doCancelButtonVisible;
			_helpButton.Visible = doHelpButtonVisible;

			// Widths and height are logical values at 96 DPI and are scaled to the current DPI
			// here.
			Size buttonSizeBack = this.ScaleLogicalValue(new Size(this.BackButtonWidth, this.ButtonHeight));
			Size buttonSizeCancel = this.ScaleLogicalValue(new Size(this.CancelButtonWidth, this.ButtonHeight));
			Size buttonSizeFinish = this.ScaleLogicalValue(new Size(this.FinishButtonWidth, this.ButtonHeight));
			Size buttonSizeHelp = this.ScaleLogicalValue(new Size(this.HelpButtonWidth, this.ButtonHeight));
			Size buttonSizeNext = this.ScaleLogicalValue(new Size(this.NextButtonWidth, this.ButtonHeight));

			// Create the layout event arguments
			WizardLayoutButtonsEventArgs e = new WizardLayoutButtonsEventArgs();

			// Set the help button's starting location
			int currentX = _buttonContainerElement.Bounds.Right - this.ScaleLogicalValue(7);
			int currentY = _buttonContainerElement.Bounds.Top + (_buttonContainerElement.Bounds.Height - buttonSizeHelp.Height) / 2;
			// Under the XP Silver scheme the whole row is shifted one pixel right and down.
			if (WindowsColorScheme.DefaultColorSchemeType == WindowsColorSchemeType.XpSilver) {
				currentX++;
				currentY++;
			}

			// Layout the buttons
			if (_helpButtonAlignLeft) e.HelpButtonLocation = new Point(_buttonContainerElement.Bounds.Left + this.ScaleLogicalValue(5), currentY);
			else {
				// Only a visible right-aligned Help button uses up space. A left-aligned Help
				// button sits at the left edge, 5 logical pixels in, and leaves the cursor alone.
				e.HelpButtonLocation = new Point(currentX - buttonSizeHelp.Width, currentY);
				if (_helpButton.Visible) currentX = e.HelpButtonLocation.X - this.ScaleLogicalValue(7);
			}
			// Hidden buttons still get a location, the slot they would take, but the cursor moves
			// past them only when they are visible.
			e.CancelButtonLocation = new Point(currentX - buttonSizeCancel.Width, e.HelpButtonLocation.Y);
			if (_cancelButton.Visible) currentX = e.CancelButtonLocation.X - this.ScaleLogicalValue(7);
			if (_distinctFinish) {
				e.FinishButtonLocation = new Point(currentX - buttonSizeFinish.Width, e.HelpButtonLocation.Y);
				if (_finishButton.Visible) currentX = e.FinishButtonLocation.X - this.ScaleLogicalValue(7);
				e.NextButtonLocation = new Point(currentX - buttonSizeNext.Width, e.HelpButtonLocation.Y);
				// Next advances the cursor by its width only, without a gap, so Back sits flush
				// against Next.
				if (_nextButton.Visible) currentX = e.NextButtonLocation.X;
			}
			else {
				// In non-distinct mode Finish and Next share one right edge. The cursor follows
				// Finish if it is visible, otherwise Next.
				e.FinishButtonLocation = new Point(currentX - buttonSizeFinish.Width, e.HelpButtonLocation.Y);
				e.NextButtonLocation = new Point(currentX - buttonSizeNext.Width, e.HelpButtonLocation.Y);
				if (_finishButton.Visible) currentX = e.FinishButtonLocation.X;
				else if (_nextButton.Visible) currentX = e.NextButtonLocation.X;
			}
			// If neither Finish nor Next is visible, Back takes the slot they would have used.
			e.BackButtonLocation = new Point(currentX - buttonSizeBack.Width, e.HelpButtonLocation.Y);
				
			// Fire the LayoutButtons event to allow end-user customization
			this.OnLayoutButtons(e);
			
			// Set the buttons
			_backButton.Bounds = new Rectangle(e.BackButtonLocation, buttonSizeBack);
			// Only the locations from the event args are applied. Sizes always come from the width
			// and height properties, so LayoutButtons handlers can move the buttons but not resize
			// them.
			_cancelButton.Bounds = new Rectangle(e.CancelButtonLocation, buttonSizeCancel);
			_finishButton.Bounds = new Rectangle(e.FinishButtonLocation, buttonSizeFinish);
			_helpButton.Bounds = new Rectangle(e.HelpButtonLocation, buttonSizeHelp);
			_nextButton.Bounds = new Rectangle(e.NextButtonLocation, buttonSizeNext);
		}

		/// <summary>
		/// Gets the <see cref="WizardButtonContainer"/> element for the current instance.
		/// </summary>
		/// <value>The <see cref="WizardButtonContainer"/> element for the current instance.</value>
		internal WizardButtonContainer ButtonContainerElement {
			get { return _buttonContainerElement; }
		}

		private static Func<IUIElement, PointHitTestParameters, bool> MakeHitTestFilter(Func<IUIElement, PointHitTestParameters, bool> filter) {
			// The caller's filter can only reject elements. This wrapper adds a rule on top of it
			// and never lets back anything the filter refused.
			return (delegate(IUIElement element, PointHitTestParameters hitTestParams) {
				// Apply the caller's filter first
				if (filter != null) {
					if (!filter(element, hitTestParams)) return false;
				}

				// Check to see if the element is actually a WizardPage
				WizardPage wizardPage = element as WizardPage;
				// A page is hit-testable only while it is its wizard's selected page. A page with
				// no wizard gets null as its selected page, so it is never hit.
				if (wizardPage != null) {
					// Only the selected page of its wizard is hit testable
					Wizard wizard = wizardPage.Wizard;
					WizardPage selectedPage = (wizard == null ? null : wizard.SelectedPage);
					return selectedPage == wizardPage;
				}
				return true;
			});
		}

		/// <summary>
		/// Updates the visibility of the pages so that only the selected page is shown.
		/// </summary>
		private void RefreshPages() {
			int index = 0;
			int count = _pages.Count;
			while (index < count) {
				// Shows the selected page. When nothing is selected (SelectedIndex -1), the first
				// page is shown instead. Example: three pages, none selected, leaves only page 0
				// visible.
				_pages[index].Visible = ((index == this.SelectedIndex) || ((this.SelectedIndex < 0) && (index == 0)));
				index++;
			}
		}

		/// <summary>
		/// Gets the rectangle in which to draw the interior pages.
		/// </summary>
		/// <value>The rectangle in which to draw the interior pages.</value>
		internal Rectangle InteriorPageBoundsInternal {
			get {
				int separatorHeight = this.ScaleLogicalValue(_renderer.WizardSeparatorHeight);
				int headerHeight = this.ScaleLogicalValue(_renderer.WizardInteriorPageHeaderHeight);
				int footerHeight = this.ScaleLogicalValue(_renderer.WizardButtonContainerHeight);
				// The interior area is below the header and one separator, and above the button
				// container and a second separator, so two separators are subtracted. Example with
				// a 300-pixel client, header 58, separator 2, container 46: Top 60, Height 192.
				return new Rectangle(this.ClientRectangle.Left, this.ClientRectangle.Top + headerHeight + separatorHeight, this.ClientRectangle.Width, this.ClientRectangle.Height - footerHeight - headerHeight - 2 * separatorHeight);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the control is in design mode (or if the host environment is in design mode).
		/// </summary>
		/// <value>
		/// <see langword="true"/> if the control is in design mode (or if the host environment is in design mode);
		/// otherwise, <see langword="false"/>.
		/// </value>
		internal bool IsInDesignModeInternal {
			get { return this.DesignMode; }
		}

		private void OnCommandLinkCommandExecute(CommandEventArgs e) {
			//
			// Wizard-specific commands
			//
			if (e.Command == BackCommand) {
				// In Normal mode the args carry the page at SelectedIndex - 1. On the first page,
				// or when BackStack history has fewer than two entries, they carry null, and
				// DoBackButtonClick still runs.
				if ((_pageSequenceType == WizardPageSequenceType.BackStack) && (_pageStack.Count > 1))
					this.DoBackButtonClick(new WizardPageCancelEventArgs((WizardPage)_pageStack.ToArray()[1], WizardPageEventReason.BackButtonClick));
				else if ((_pageSequenceType == WizardPageSequenceType.Normal) && (this.SelectedIndex > 0))
					this.DoBackButtonClick(new WizardPageCancelEventArgs(this.Pages[this.SelectedIndex - 1], WizardPageEventReason.BackButtonClick));
				else this.DoBackButtonClick(new WizardPageCancelEventArgs(null, WizardPageEventReason.BackButtonClick));
			}
			else if (e.Command == CancelCommand) this.DoCancelButtonClick(EventArgs.Empty);
			else if (e.Command == FinishCommand) this.DoFinishButtonClick(EventArgs.Empty);
			else if (e.Command == HelpCommand) this.DoHelpButtonClick(EventArgs.Empty);
			else if (e.Command == NextCommand) {
				// The args carry the following page. If no page is selected but pages exist, that
				// is page 0. With no pages, or on the last page, the page is null.
				if (this.SelectedIndex < _pages.Count - 1)
					this.DoNextButtonClick(new WizardPageCancelEventArgs(this.Pages[this.SelectedIndex + 1], WizardPageEventReason.NextButtonClick));
				else this.DoNextButtonClick(new WizardPageCancelEventArgs(null, WizardPageEventReason.NextButtonClick));
			}
		}

		/// <summary>
		/// Occurs when a property of the current <see cref="IWizardRenderer"/> has changed.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnRendererPropertyChanged(object sender, EventArgs e) {
			// Renderer events may arrive on another thread, so the layout refresh is posted to the
			// control's thread.
			if (this.InvokeRequired) this.BeginInvoke(new MethodInvoker(this.RefreshLayoutOnRendererPropertyChanged));
			else this.RefreshLayoutOnRendererPropertyChanged();
		}

		/// <summary>
		/// Invalidates the layout after a renderer property has changed.
		/// </summary>
		private void RefreshLayoutOnRendererPropertyChanged() {
			this.Invalidate(InvalidationLevels.Positions, InvalidationTypes.LayoutOnly);
		}

		/// <summary>
		/// Gets the panel that hosts the wizard pages.
		/// </summary>
		internal WizardPageContainer SynchronizablePanel {
			get { return _pagePanel; }
		}

		/// <summary>
		/// Does the back button click.
		/// </summary>
		internal void DoBackButtonClick(WizardPageCancelEventArgs e) {
			// In design mode validation and all Back events are skipped, and the previous page is
			// activated directly.
			if (this.DesignMode) {
				// Activate the previous page
				this.PerformBackCommand();
			}
			else {
				// Check that the selected page validates
				if (_selectedPage != null) {
					// The order is: validate the page if requested, then the page's own handler,
					// then the wizard's BackButtonClick. A true result from the page or a
					// cancelled event stops processing before any page change.
					if (!this.ValidateSelectedPage(this.BackButtonCausesValidation)) return;
					if (_selectedPage.InternalOnBackButtonClick(e)) return;
				}

				OnBackButtonClick(e);
				if (e.Cancel) return;

				PerformBackCommand();
			}
		}

		/// <summary>
		/// Does the button mouse leave.
		/// </summary>
		/// <param name="e">The <see cref="WizardButtonEventArgs"/> instance containing the event data.</param>
		internal void DoButtonMouseLeave(WizardButtonEventArgs e) {
			this.OnButtonMouseLeave(e);
		}

		/// <summary>
		/// Does the button mouse enter.
		/// </summary>
		/// <param name="e">The <see cref="WizardButtonEventArgs"/> instance containing the event data.</param>
		internal void DoButtonMouseEnter(WizardButtonEventArgs e) {
			this.OnButtonMouseEnter(e);
		}

		/// <summary>
		/// Does the cancel button click.
		/// </summary>
		private void DoCancelButtonClick(EventArgs e) {
			if (_selectedPage != null) {
				if (!this.ValidateSelectedPage(this.CancelButtonCausesValidation)) return;
				if (_selectedPage.InternalOnCancelButtonClick(e)) return;
			}
			// Cancel, Finish and Help only raise events and never change the selected page.
			this.OnCancelButtonClick(e);
		}

		/// <summary>
		/// Does the finish button click.
		/// </summary>
		private void DoFinishButtonClick(EventArgs e) {
			if (_selectedPage != null) {
				if (!this.ValidateSelectedPage(this.FinishButtonCausesValidation)) return;
				if (_selectedPage.InternalOnFinishButtonClick(e)) return;
			}
			this.OnFinishButtonClick(e);
		}

		/// <summary>
		/// Does the help button click.
		/// </summary>
		private void DoHelpButtonClick(EventArgs e) {
			if (_selectedPage != null) {
				if (!this.ValidateSelectedPage(this.HelpButtonCausesValidation)) return;
				if (_selectedPage.InternalOnHelpButtonClick(e)) return;
			}
			this.OnHelpButtonClick(e);
		}

		/// <summary>
		/// Does the next button click.
		/// </summary>
		internal void DoNextButtonClick(WizardPageCancelEventArgs e) {
			if (!this.DesignMode) {
				if (_selectedPage != null) {
					if (!this.ValidateSelectedPage(this.NextButtonCausesValidation)) return;
					if (_selectedPage.InternalOnNextButtonClick(e)) return;
				}

				this.OnNextButtonClick(e);
				if (e.Cancel) return;
			}
			// In design mode Next moves straight to the following page. On the last page the
			// events run but no page change follows.
			if (this.SelectedIndex < _pages.Count - 1) this.SelectPageInternal(_pages[this.SelectedIndex + 1], false, true, WizardPageEventReason.NextButtonClick);
		}

		/// <summary>
		/// Reports a page selection change and refreshes the buttons.
		/// </summary>
		internal void DoSelectionChanged(EventArgs e) {
			// The internal event is raised before the buttons are refreshed, so its handlers see
			// the previous button states.
			var handler = this.PageSelectionChanged;
			if (handler != null) handler(this, e);
			if (_selectedPage != null) this.RefreshButtonEnableState();
			this.LayoutWizardButtons();
			this.Invalidate(InvalidationLevels.Positions, InvalidationTypes.LayoutOnly);
		}

		/// <summary>
		/// Performs the back page activation.
		/// </summary>
		internal void PerformBackCommand() {
			// Design mode always steps back by index, even in BackStack mode, and does not touch
			// the stack.
			if ((!this.DesignMode) && (_pageSequenceType == WizardPageSequenceType.BackStack)) {
				// Remove the current page and activate the previous one, restoring the stack on failure
				if (_pageStack.Count > 1) {
					object currentPage = _pageStack.Pop();
					// The current page is popped first so that Peek returns the page to go back
					// to. If the selection is refused (SelectionChanging cancelled, or
					// initialization in progress), it is pushed back and the history is left as it
					// was. Example: stack [A, B, C] with C selected; Back pops C, selects B, and
					// leaves [A, B].
					if (!this.SelectPageInternal((WizardPage)_pageStack.Peek(), false, true, WizardPageEventReason.BackButtonClick)) _pageStack.Push(currentPage);
				}
			}
			else if (this.SelectedIndex > 0) this.SelectPageInternal(_pages[this.SelectedIndex - 1], false, true, WizardPageEventReason.BackButtonClick);
		}

		/// <summary>
		/// Called when the enabled state of the selected page changed.
		/// </summary>
		private void RefreshButtonEnableState() {
			// In design mode only Back and Next are enabled, based on position. Finish, Cancel and
			// Help stay disabled.
			if (this.DesignMode) {
				_backButton.Enabled = ((_pages.Count > 0) && (this.SelectedIndex > 0));
				_nextButton.Enabled = ((_pages.Count > 0) && (this.SelectedIndex < _pages.Count - 1));
				_finishButton.Enabled = false;
				_cancelButton.Enabled = false;
				_helpButton.Enabled = false;
			}
			else {
				// A page's explicit True or False overrides the Auto rule for that button.
				if ((_selectedPage != null) && (_selectedPage.BackButtonEnabled != WizardButtonEnabledDefault.Auto)) _backButton.Enabled = (_selectedPage.BackButtonEnabled == WizardButtonEnabledDefault.True);
				else {
					// In BackStack mode Auto enables Back only when the history has an earlier
					// page.
					if (_pageSequenceType == WizardPageSequenceType.BackStack) _backButton.Enabled = (_pageStack.Count > 1);
					else _backButton.Enabled = ((_pages.Count > 0) && (this.SelectedIndex > 0));
				}

				if (_selectedPage != null) {
					if (_selectedPage.NextButtonEnabled != WizardButtonEnabledDefault.Auto) _nextButton.Enabled = (_selectedPage.NextButtonEnabled == WizardButtonEnabledDefault.True);
					else _nextButton.Enabled = ((_pages.Count > 0) && (this.SelectedIndex < _pages.Count - 1));
				}
				else _nextButton.Enabled = ((_pages.Count > 0) && (this.SelectedIndex < _pages.Count - 1));

				// Under Auto, Finish is enabled only on the last page. Example: with 3 pages, only
				// SelectedIndex 2.
				if ((_selectedPage != null) && (_selectedPage.FinishButtonEnabled != WizardButtonEnabledDefault.Auto)) _finishButton.Enabled = (_selectedPage.FinishButtonEnabled == WizardButtonEnabledDefault.True);
				else _finishButton.Enabled = ((_pages.Count > 0) && (this.SelectedIndex == _pages.Count - 1));
				
				if ((_selectedPage != null) && (_selectedPage.CancelButtonEnabled != WizardButtonEnabledDefault.Auto)) _cancelButton.Enabled = (_selectedPage.CancelButtonEnabled == WizardButtonEnabledDefault.True);
				else _cancelButton.Enabled = true;

				if ((_selectedPage != null) && (_selectedPage.HelpButtonEnabled != WizardButtonEnabledDefault.Auto)) _helpButton.Enabled = (_selectedPage.HelpButtonEnabled == WizardButtonEnabledDefault.True);
				else _helpButton.Enabled = true;
			}
		}

		/// <summary>
		/// Selects the page internal.
		/// </summary>
		/// <param name="value">The page to select.</param>
		/// <param name="suppressEvents">Whether to ignore cancellation of the SelectionChanging event.</param>
		/// <param name="activateDesignerSelection">Whether to activate the designer.</param>
		/// <param name="reason">The reason for the page change.</param>
		/// <returns><see langword="true" /> on success; otherwise, <see langword="false" />.</returns>
		internal bool SelectPageInternal(WizardPage value, bool suppressEvents, bool activateDesignerSelection, WizardPageEventReason reason) {
			// Prevent selection changes during initialization
			if (this._suppressInitializeComponent) return false;

			// Is there no change?
			if (_selectedPage == value) {
				// A page that is already selected raises no events and reports success. The
				// initialization check above still comes first, so during BeginInit/EndInit even
				// this case returns false.
				if (this.DesignMode) this.RefreshButtonEnableState();
				return true;
			}

			// Validate that the page belongs to the current wizard
			if (value != null)
				if (!_pages.Contains(value))
					throw new ApplicationException(ResourceStrings.GetString(120));

			// Fire SelectionChanging
			if (!this.Disposing) {
				// No SelectionChanging event is raised while the control is disposing, so nothing
				// can cancel the change in that state.
				WizardPageCancelEventArgs e = new WizardPageCancelEventArgs(value, reason);
				this.OnSelectionChanging(e);
				// SelectionChanging is raised on every real change, even when suppressEvents is
				// true. In that case only the handler's Cancel is ignored. A cancelled change
				// returns false before any state is touched.
				if ((!suppressEvents) && (e.Cancel)) return false;
			}

			// If buttons are disabled during a page change, display a fake button
			if (((!this.DesignMode) && (_disableButtonsDuringPageChange))) {
				// Ensure we don't get a Windows flicker of the existing form in the upper left corner
				if (_selectedPage != null) {
					if ((!this.IsDisposed)) {
						if (_fakeButtonToFocus == null) {
							_fakeButtonToFocus = new Button { Text = ResourceStrings.GetString(346), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
							// The location is just past the wizard's bottom-right corner. The
							// button is never made visible: it is hidden here and detached again
							// once the new page is in place.
							_fakeButtonToFocus.Location = new Point(base.Bounds.Right + 1, base.Bounds.Bottom + 1);
							_fakeButtonToFocus.TabIndex = 0;
						}
						_fakeButtonToFocus.Visible = false;
						_fakeButtonToFocus.Parent = this;
						// Focus moves to a hidden child before the buttons are disabled and the
						// old page is hidden. This keeps the wizard's ActiveControl away from
						// controls that are about to become unusable.
						this.ActiveControl = _fakeButtonToFocus;
						_fakeButtonToFocus.Focus();
					}
				}

				// All five buttons are disabled here, whatever the page's own settings are.
				// RefreshButtonEnableState below sets each of them again for the new page.
				this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
				_backButton.Enabled = false;
				_nextButton.Enabled = false;
				_finishButton.Enabled = false;
				_cancelButton.Enabled = false;
				_helpButton.Enabled = false;

				_backButton.Invalidate();
				_nextButton.Invalidate();
				_finishButton.Invalidate();
				_cancelButton.Invalidate();
				_helpButton.Invalidate();

				// Update after Invalidate repaints the buttons at once, so the disabled state is
				// drawn before the rest of the page change and the SelectionChanged handlers run.
				_backButton.Update();
				_nextButton.Update();
				_finishButton.Update();
				_cancelButton.Update();
				_helpButton.Update();
			}

			WizardPage oldSelectedPage = _selectedPage;

			// Update the selected page
			_selectedPage = value;
			_pagePanel.InvalidateMergeCache();

			// Add to page stack if the back command implementation is set to pop pages as they are selected
			if ((_selectedPage != null) && (_pageSequenceType == WizardPageSequenceType.BackStack)) {
				// The top is compared with the new page so that a Back step does not push its
				// target twice. PerformBackCommand has already popped, so the page it selects is
				// already on top. In BackStack mode, after every successful selection the top of
				// the stack is the selected page.
				if ((_pageStack.Count == 0) || (_pageStack.Peek() != _selectedPage))
					_pageStack.Push(_selectedPage);
			}

			// Rebuild a fresh layout of the buttons
			this.RefreshButtonEnableState();
			// Enabled states are computed before layout, and both before ConfigureForm.
			// FinishThenNext reads the Finish button's Visible and Enabled values, and both must
			// already reflect the new page.
			this.LayoutWizardButtons();

			// Ensure the form's accept button follows the enabled state of the wizard buttons
			if (_formAcceptButtonDefault == WizardAcceptButtonDefault.FinishThenNext)
				this.ConfigureForm();

			// The two IsInteriorPage values are compared as nullable values. Two null pages count
			// as equal. A null page against any page with a value counts as different.
			var pageKindsEqual = (oldSelectedPage?.IsInteriorPage == _selectedPage?.IsInteriorPage);
			// When the old and new pages are of different kinds, the old page is hidden before the
			// new one is shown. When they are of the same kind, the order is reversed below.
			if (!pageKindsEqual && oldSelectedPage != null) oldSelectedPage.Visible = false;

			if (_selectedPage != null) {
				// Dock is set again on every selection, so the selected page always fills the page
				// panel whatever it was set to before.
				_selectedPage.Dock = System.Windows.Forms.DockStyle.Fill;
				_selectedPage.Visible = true;
			}

			// Hide a previous page of the same kind only after the new page is shown
			if (pageKindsEqual && oldSelectedPage != null) {
				oldSelectedPage.Visible = false;
			}

			this.Invalidate(InvalidationLevels.Positions, InvalidationTypes.LayoutOnly);

			// Turn off the fake button to focus
			if (!this.DesignMode) {
				if (_disableButtonsDuringPageChange) {
					if (_fakeButtonToFocus != null) {
						_fakeButtonToFocus.Visible = false;
						_fakeButtonToFocus.Parent = null;
					}

					// Undo wait cursor
					this.Cursor = System.Windows.Forms.Cursors.Default;
				}

				// The wizard is painted synchronously before focus moves to the page and before
				// SelectionChanged handlers run.
				this.Update();

				// Restore focus to the wizard page
				if (_selectedPage != null) _selectedPage.Focus();

				// Fire SelectionChanged
				if (!this.Disposing) {
					// SelectionChanged is raised only outside design mode and not while disposing.
					// SelectionChanging is raised in design mode as well.
					this.OnSelectionChanged(EventArgs.Empty);
				}
			}

			// Select the wizard page in the designer
			if ((activateDesignerSelection) && (this.DesignMode) && (_selectedPage != null)) {
				ISelectionService designerSelection = (ISelectionService)this.GetService(typeof(ISelectionService));
				if (designerSelection != null) designerSelection.SetSelectedComponents(new object[] { _selectedPage }, SelectionTypes.Replace);
			}

			// Deselecting (value null) also counts as success. In that case the buttons fall back
			// to their Auto rules.
			return true;
		}

		/// <summary>
		/// Validates the selected page.
		/// </summary>
		/// <param name="validate">Whether to validate.</param>
		/// <returns><see langword="true" /> if no validation is requested, no page is selected or the page validates; otherwise, <see langword="false" />.</returns>
		private bool ValidateSelectedPage(bool validate) {
			// Validate is called only when validation is requested and a page is selected.
			// Otherwise the result is true.
			return ((!validate) || (_selectedPage == null) || (_selectedPage.Validate()));
		}

		/// <summary>
		/// Initializes the internal layout logic.
		/// </summary>
		/// <param name="finalSize">The size that this <see cref="UIElement" /> should use to arrange its child elements.</param>
		protected override Size ArrangeOverride(Size finalSize) {
			// The page panel gets everything above the button container and one separator. The
			// container is anchored to the bottom using its own desired height.
			if (_pagePanel != null) _pagePanel.Arrange(new Rectangle(0, 0, finalSize.Width, finalSize.Height - this.ScaleLogicalValue(_renderer.WizardButtonContainerHeight) - this.ScaleLogicalValue(_renderer.WizardSeparatorHeight)));
			if (_buttonContainerElement != null) _buttonContainerElement.Arrange(new Rectangle(0, finalSize.Height - _buttonContainerElement.DesiredSize.Height, finalSize.Width, _buttonContainerElement.DesiredSize.Height));
			// Button positions depend on the container bounds just arranged, so they are
			// recomputed on every arrange.
			this.LayoutWizardButtons();
			return finalSize;
		}

		/// <summary>
		/// Gets the Back button.
		/// </summary>
		/// <value>The Back button.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Button BackButton {
			get { return _backButton; }
		}

		/// <summary>
		/// Gets or sets the background color for the control's Back button.
		/// </summary>
		/// <value>A <see cref="Color" /> that represents the background color of the button used to navigate to the previous wizard page. The default is the <see cref="SystemColors.Control">Control</see> system color.</value>
		[Category("Appearance")]
		[Description("The background color of the Back button.")]
		public Color BackButtonBackColor {
			get { return _backButton.BackColor; }
			set { _backButton.BackColor = value; }
		}
		
		/// <summary>
		/// Resets the back button back color.
		/// </summary>
		public void ResetBackButtonBackColor() {
			this.BackButtonBackColor = SystemColors.Control;
		}

		/// <summary>
		/// Gets a value indicating whether the back button back color should be serialized.
		/// </summary>
		/// <returns><see langword="true" /> if the back button back color should be serialized; otherwise, <see langword="false" />.</returns>
		public bool ShouldSerializeBackButtonBackColor() {
			// Serialized only when the color differs from SystemColors.Control, matching what the
			// Reset method restores.
			return (this.BackButtonBackColor != SystemColors.Control);
		}

		/// <summary>
		/// Gets or sets a value indicating whether validation is performed when the Back button is clicked.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if the selected page is validated when the Back button is clicked; otherwise, <see langword="false" />.
		/// The default is <see langword="false" />.
		/// </value>
		/// <seealso cref="BackButtonTabStop" />
		[DefaultValue(false)]
		[Description("Whether validation is performed when the Back button is clicked.")]
		[Category("Focus")]
		public bool BackButtonCausesValidation {
			get { return _backButton.CausesValidation; }
			set { _backButton.CausesValidation = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the Back button is enabled.
		/// </summary>
		/// <value><see langword="true" /> if the control is enabled; otherwise, <see langword="false" />.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool BackButtonEnabled {
			get { return _backButton.Enabled; }
			set {
				// A value set here holds only until the next page change or design-time refresh,
				// which recomputes every button's Enabled state.
				if (_backButton.Enabled == value) return;
				_backButton.Enabled = value;
				_backButton.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the position of the Back button in the tab order of the wizard control.
		/// </summary>
		/// <value>The index value of the button within the set of controls within the wizard.</value>
		/// <seealso cref="Wizard.BackButtonTabStop" />
		[DefaultValue(1)]
		[Description("The tab order of the Back button within its container.")]
		[Category("Behavior")]
		public int BackButtonTabIndex {
			get { return _backButton.TabIndex; }
			set { _backButton.TabIndex = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user can give the focus to the Back button using the TAB key.
		/// </summary>
		/// <value><see langword="true" /> if user can give the focus to the Back button using the TAB key; otherwise, <see langword="false" />. The default is <see langword="true" />.</value>
		/// <seealso cref="Wizard.BackButtonTabIndex" />
		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Whether the Back button has a tab stop.")]
		public bool BackButtonTabStop {
			get { return _backButton.TabStop; }
			set { _backButton.TabStop = value; }
		}

		/// <summary>
		/// Gets or sets the caption to display on the Back button.
		/// </summary>
		/// <value>The text to display on the button.</value>
		/// <remarks>
		/// <para>This property gets or sets the string of text that appears on the face
		/// of the wizard's Back button.</para>
		/// </remarks>
		[Category("Appearance")]
		[DefaultValue("< Back")]
		[Description("The text displayed on the Back button.")]
		[Localizable(true)]
		public string BackButtonText {
			get { return _backButton.Text; }
			set {
				if (_backButton.Text == value) return;
				_backButton.Text = value;
				_backButton.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the width of the Back button.
		/// </summary>
		/// <value>The width of the Back button.</value>
		[Localizable(true)]
		[Description("The width of the Back button.")]
		[Category("Layout")]
		[DefaultValue(75)]
		public int BackButtonWidth {
			get { return _buttonWidthBack; }
			set {
				if (_buttonWidthBack == value) return;
				_buttonWidthBack = value;
				// Changing the value lays out the buttons again at once. The value is logical and
				// is scaled during layout.
				LayoutWizardButtons();
			}
		}

		/// <summary>
		/// Gets or sets the flat style appearance of the buttons in the wizard.
		/// </summary>
		/// <value>One of the <see cref="FlatStyle" /> values.</value>
		[Category("Appearance")]
		[Description("The flat style appearance of the buttons in the wizard.")]
		[DefaultValue(FlatStyle.Standard)]
		public FlatStyle ButtonFlatStyle {
			// The getter reads only the Next button. The setter applies the value to all five
			// buttons.
			get { return _nextButton.FlatStyle; }
			set {
				_backButton.FlatStyle = value;
				_nextButton.FlatStyle = value;
				_finishButton.FlatStyle = value;
				_cancelButton.FlatStyle = value;
				_helpButton.FlatStyle = value;
			}
		}

		/// <summary>
		/// Gets or sets the height of the buttons.
		/// </summary>
		/// <value>The height of the buttons.</value>
		[Localizable(true)]
		[Description("The height of the buttons.")]
		[Category("Layout")]
		[DefaultValue(23)]
		public int ButtonHeight {
			get { return _buttonHeight; }
			set {
				if (_buttonHeight == value) return;
				_buttonHeight = value;
				LayoutWizardButtons();
			}
		}

		/// <summary>
		/// Gets the Cancel button.
		/// </summary>
		/// <value>The Cancel button.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Button CancelButton {
			get { return _cancelButton; }
		}

		/// <summary>
		/// Gets or sets the background color for the control's Cancel button.
		/// </summary>
		/// <value>A <see cref="Color" /> that represents the background color of the control's Cancel button. The default is the <see cref="SystemColors.Control" /> system color.</value>
		[Category("Appearance")]
		[Description("The background color of the Cancel button.")]
		public Color CancelButtonBackColor {
			get { return _cancelButton.BackColor; }
			set { _cancelButton.BackColor = value; }
		}
		
		/// <summary>
		/// Resets the cancel button back color.
		/// </summary>
		public void ResetCancelButtonBackColor() {
			this.CancelButtonBackColor = SystemColors.Control;
		}

		/// <summary>
		/// Gets a value indicating whether the cancel button back color should be serialized.
		/// </summary>
		/// <returns><see langword="true" /> if the cancel button back color should be serialized; otherwise, <see langword="false" />.</returns>
		public bool ShouldSerializeCancelButtonBackColor() {
			return (this.CancelButtonBackColor != SystemColors.Control);
		}

		/// <summary>
		/// Gets or sets a value indicating whether validation is performed when the Cancel button is clicked.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if the selected page is validated when the Cancel button is clicked; otherwise, <see langword="false" />.
		/// The default is <see langword="false" />.
		/// </value>
		/// <seealso cref="CancelButtonTabStop" />
		[DefaultValue(false)]
		[Description("Whether validation is performed when the Cancel button is clicked.")]
		[Category("Focus")]
		public bool CancelButtonCausesValidation {
			get { return _cancelButton.CausesValidation; }
			set {
				if (_cancelButton.CausesValidation == value) return;
				_cancelButton.CausesValidation = value;
			}
		}

		/// <summary>
		/// Gets or sets the DialogResult value of the Cancel button.
		/// </summary>
		/// <value>One of the <see cref="DialogResult" /> values. The default is <see langword="DialogResult.Cancel" />.</value>
		[DefaultValue(DialogResult.Cancel)]
		[Description("The DialogResult for the Cancel button..")]
		[Category("Behavior")]
		public DialogResult CancelButtonDialogResult {
			get { return _cancelButton.DialogResult; }
			set { _cancelButton.DialogResult = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the Cancel button is enabled.
		/// </summary>
		/// <value><see langword="true" /> if the control is enabled; otherwise, <see langword="false" />.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool CancelButtonEnabled {
			get { return _cancelButton.Enabled; }
			set {
				if (_cancelButton.Enabled == value) return;
				_cancelButton.Enabled = value;
				_cancelButton.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the position of the Cancel button in the tab order of the wizard control.
		/// </summary>
		/// <value>The index value of the button within the set of controls within the wizard.</value>
		/// <seealso cref="CancelButtonTabStop" />
		[DefaultValue(4)]
		[Description("The tab order of the Cancel button within its container.")]
		[Category("Behavior")]
		public int CancelButtonTabIndex {
			get { return _cancelButton.TabIndex; }
			set { _cancelButton.TabIndex = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user can give the focus to the Cancel button using the TAB key.
		/// </summary>
		/// <value><see langword="true" /> if user can give the focus to the Cancel button using the TAB key; otherwise, <see langword="false" />. The default is <see langword="true" />.</value>
		/// <seealso cref="CancelButtonTabIndex" />
		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Whether the Cancel button has a tab stop.")]
		public bool CancelButtonTabStop {
			get { return _cancelButton.TabStop; }
			set {
				if (_cancelButton.TabStop == value) return;
				_cancelButton.TabStop = value;
			}
		}

		[Category("Appearance")]
		[Description("The text displayed on the Cancel button.")]
		[DefaultValue("Cancel")]
		[Localizable(true)]
		public string CancelButtonText {
			get { return _cancelButton.Text; }
			set {
				if (_cancelButton.Text == value) return;
				_cancelButton.Text = value;
				_cancelButton.Invalidate();
			}
		}

		[Description("The width of the Cancel button.")]
		[Category("Layout")]
		[DefaultValue(75)]
		[Localizable(true)]
		public int CancelButtonWidth {
			get { return _buttonWidthCancel; }
			set {
				if (_buttonWidthCancel == value) return;
				_buttonWidthCancel = value;
				LayoutWizardButtons();
			}
		}

		/// <summary>
		/// Gets the collection of command links for the current command target.
		/// </summary>
		/// <value>The collection of command links for the command target.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CommandLinkCollection CommandLinks {
			get { return _commandLinks; }
		}

		/// <summary>
		/// Gets the collection of controls contained within the control.
		/// </summary>
		/// <returns>The <see cref="Control.ControlCollection" /> assigned to the control.</returns>
#pragma warning disable 109
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Control.ControlCollection Controls {
			get { return base.Controls; }
		}
#pragma warning restore 109

		/// <summary>
		/// Creates the child collection instance.
		/// </summary>
		protected override IList CreateChildren() {
			return new UIElementCollection(this);
		}

		/// <summary>
		/// Creates a new instance of the control collection for the control.
		/// </summary>
		/// <returns>A new <see cref="Control.ControlCollection" /> for the control.</returns>
		protected override Control.ControlCollection CreateControlsInstance() {
			return new WizardControlCollection(this);
		}

		/// <summary>
		/// Gets the default size of the control.
		/// </summary>
		/// <returns>The default <see cref="Size" /> of the control.</returns>
		protected override Size DefaultSize {
			get { return this.ScaleLogicalValue(new Size(300, 300)); }
		}

		/// <summary>
		/// Gets or sets a value indication whether to disable wizard buttons during page changes.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if wizard buttons are disabled during page changes; otherwise, <see langword="false" />.
		/// The default is <see langword="true" />.
		/// </value>
		[Category("Behavior")]
		[DefaultValue(true)]
		[Description("Whether to disable wizard buttons during page changes.")]
		public bool DisableButtonsDuringPageChange {
			get { return _disableButtonsDuringPageChange; }
			set { _disableButtonsDuringPageChange = value; }
		}

		/// <summary>
		/// Ends the initialization.
		/// </summary>
		public void EndInitialization() {
			// Cleared first so that the SelectedIndex assignment below is not refused.
			this._suppressInitializeComponent = false;

			// Replace the shared default renderer with an instance of its own
			if (object.ReferenceEquals(_renderer, _defaultRenderer)) this.ResetRenderer();

			if (_pages.Count > 0) {
				// Reset the selected index
				this.SelectedIndex = 0;
				// All pages are made visible below. The first OnVisibleChanged then calls
				// RefreshPages once, which hides every page except the selected one.
				_suppressLoad = true;

				// Ensure all pages are visible
				foreach (WizardPage page in _pages) page.Visible = true;
			}

			this.Invalidate(InvalidationLevels.Positions, InvalidationTypes.LayoutOnly);
			// Set last. The Renderer setter invalidates layout only after this point.
			_isInitialized = true;
		}

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public Rectangle ExteriorPageBounds {
			get {
				// The value named headerHeight holds the button container height and footerHeight
				// holds the separator height. Both are taken off the bottom, so exterior pages
				// start at the client top.
				int headerHeight = this.ScaleLogicalValue(_renderer.WizardButtonContainerHeight);
				int footerHeight = this.ScaleLogicalValue(_renderer.WizardSeparatorHeight);
				return new Rectangle(this.ClientRectangle.Left, this.ClientRectangle.Top, this.ClientRectangle.Width, this.ClientRectangle.Height - headerHeight - footerHeight);
			}
		}

		/// <summary>
		/// Gets the Finish button.
		/// </summary>
		/// <value>The Finish button.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Button FinishButton {
			get { return _finishButton; }
		}

		/// <summary>
		/// Gets or sets the background color for the control's Finish button.
		/// </summary>
		/// <value>A <see cref="Color" /> that represents the background color of the Finish button. The default is the <see cref="SystemColors.Control">Control</see> system color.</value>
		[Category("Appearance")]
		[Description("The background color of the Finish button.")]
		public Color FinishButtonBackColor {
			get { return _finishButton.BackColor; }
			set { _finishButton.BackColor = value; }
		}
		
		/// <summary>
		/// Resets the finish button back color.
		/// </summary>
		public void ResetFinishButtonBackColor() {
			this.FinishButtonBackColor = SystemColors.Control;
		}

		/// <summary>
		/// Gets a value indicating whether the finish button back color should be serialized.
		/// </summary>
		/// <returns><see langword="true" /> if the finish button back color should be serialized; otherwise, <see langword="false" />.</returns>
		public bool ShouldSerializeFinishButtonBackColor() {
			return (this.FinishButtonBackColor != SystemColors.Control);
		}

		/// <summary>
		/// Gets or sets a value indicating whether validation is performed when the Finish button is clicked.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if the selected page is validated when the Finish button is clicked; otherwise, <see langword="false" />.
		/// The default is <see langword="true" />.
		/// </value>
		/// <seealso cref="FinishButtonTabStop" />
		[DefaultValue(true)]
		[Description("Whether validation is performed when the Finish button is clicked.")]
		[Category("Focus")]
		public bool FinishButtonCausesValidation {
			get { return _finishButton.CausesValidation; }
			set { _finishButton.CausesValidation = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the Finish button is enabled.
		/// </summary>
		/// <value><see langword="true" /> if the control is enabled; otherwise, <see langword="false" />.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FinishButtonEnabled {
			get { return _finishButton.Enabled; }
			set {
				if (_finishButton.Enabled == value) return;
				_finishButton.Enabled = value;
				_finishButton.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the Finish button and Next button are distinct.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if the Finish button is always visible; otherwise, <see langword="false" />.
		/// The default is <see langword="false" />, which results in the Finish button taking the position of the Next button when only a Finish button page is selected.
		/// </value>
		[DefaultValue(false)]
		[Description("Whether the Finish button should always appear or if it should appear in place of the Next button on Finish pages.")]
		[Category("Appearance")]
		public bool FinishButtonDistinct {
			get { return _distinctFinish; }
			set {
				// There is no equality check, so every assignment causes a fresh layout.
				_distinctFinish = value;
				LayoutWizardButtons();
			}
		}

		/// <summary>
		/// Gets or sets the DialogResult value of the Finish button.
		/// </summary>
		/// <value>One of the <see cref="DialogResult" /> values. The default is <see langword="DialogResult.OK" />.</value>
		[DefaultValue(DialogResult.OK)]
		[Description("The DialogResult for the Finish button..")]
		[Category("Behavior")]
		public DialogResult FinishButtonDialogResult {
			get { return _finishButton.DialogResult; }
			set { _finishButton.DialogResult = value; }
		}

		/// <summary>
		/// Gets or sets the position of the Finish button in the tab order of the wizard control.
		/// </summary>
		/// <value>The index value of the button within the set of controls within the wizard.</value>
		/// <seealso cref="FinishButtonTabStop" />
		[DefaultValue(3)]
		[Description("The tab order of the Finish button within its container.")]
		[Category("Behavior")]
		public int FinishButtonTabIndex {
			get { return _finishButton.TabIndex; }
			set { _finishButton.TabIndex = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user can give the focus to the Finish button using the TAB key.
		/// </summary>
		/// <value><see langword="true" /> if user can give the focus to the Finish button using the TAB key; otherwise, <see langword="false" />. The default is <see langword="true" />.</value>
		/// <seealso cref="FinishButtonTabIndex" />
		[DefaultValue(true)]
		[Description("Whether the Finish button has a tab stop.")]
		[Category("Behavior")]
		public bool FinishButtonTabStop {
			get { return _finishButton.TabStop; }
			set { _finishButton.TabStop = value; }
		}

		/// <summary>
		/// Gets or sets the caption to display on the Finish button.
		/// </summary>
		/// <value>The text to display on the button.</value>
		[DefaultValue("Finish")]
		[Localizable(true)]
		[Category("Appearance")]
		[Description("The text displayed on the Finish button.")]
		public string FinishButtonText {
			get { return _finishButton.Text; }
			set {
				if (_finishButton.Text == value) return;
				_finishButton.Text = value;
				_finishButton.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the width of the Finish button.
		/// </summary>
		/// <value>The width of the Finish button.</value>
		[Description("The width of the Finish button.")]
		[Category("Layout")]
		[DefaultValue(75)]
		[Localizable(true)]
		public int FinishButtonWidth {
			get { return _buttonWidthFinish; }
			set {
				if (_buttonWidthFinish == value) return;
				_buttonWidthFinish = value;
				LayoutWizardButtons();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[Localizable(true)]
		public override Font Font {
			get { return base.Font; }
			set { base.Font = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating which wizard button is returned when the user presses the ENTER key.
		/// </summary>
		/// <value>One of the <see cref="WizardAcceptButtonDefault" /> values. The default is <see langword="WizardAcceptButtonDefault.None" />.</value>
		/// <remarks>
		/// <para>The default value of the FormAcceptButtonDefault property specifies that no wizard
		/// button will be clicked when the user presses the ENTER key. You can specify a button to
		/// act as the wizard's accept button by setting this property to a value of the
		/// WizardAcceptButtonDefault enumeration.</para>
		/// <para>If you are displaying the wizard as a modal dialog, keep in mind that the wizard
		/// may be ended when the ENTER key is pressed depending on the actual control on which the wizard is focused
		/// and the DialogResult property.</para>
		/// </remarks>
		[Category("Behavior")]
		[Description("The button in the wizard that is clicked when the user presses the ENTER key.")]
		[DefaultValue(WizardAcceptButtonDefault.None)]
		public WizardAcceptButtonDefault FormAcceptButton {
			get { return _formAcceptButtonDefault; }
			set {
				_formAcceptButtonDefault = value;
				// Applied at once if the wizard is already on a form. Otherwise it is applied when
				// the parent changes.
				this.ConfigureForm();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating which wizard button is clicked when the user presses the ESC key.
		/// </summary>
		/// <value>One of the <see cref="WizardCancelButtonDefault" /> values. The default is <see langword="WizardCancelButtonDefault.None" />.</value>
		/// <remarks>
		/// <para>The default value of the CancelButtonDefault property specifies that no wizard
		/// button will be clicked when the user presses the ESC key. You can specify a button
		/// to act as the wizard's cancel button by setting this property to a value of the
		/// WizardCancelButtonDefault enumeration.</para>
		/// <para>If you are displaying the wizard as a modal dialog, keep in mind that the wizard
		/// will be ended when the ESC key is pressed depending on the actual control on which
		/// the wizard is focused and the DialogResult property.</para>
		/// </remarks>
		[Category("Behavior")]
		[Description("The button in the wizard that is clicked when the user presses the ESCAPE key.")]
		[DefaultValue(WizardCancelButtonDefault.None)]
		public WizardCancelButtonDefault FormCancelButton {
			get { return _formCancelButtonDefault; }
			set {
				_formCancelButtonDefault = value;
				this.ConfigureForm();
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ICommandTarget ForwardCommandsTo {
			get { return _forwardCommandsTo; }
			set { _forwardCommandsTo = value; }
		}

		/// <summary>
		/// Gets the Help button.
		/// </summary>
		/// <value>The Help button.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Button HelpButton {
			get { return _helpButton; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the Help button is aligned to the left side of the wizard.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if the wizard's Help button is aligned to the bottom-left corner; otherwise, <see langword="false" />.
		/// The default is <see langword="false" />.
		/// </value>
		[Description("Whether the Help button is aligned to the left side of the wizard.")]
		[Category("Appearance")]
		[DefaultValue(false)]
		public bool HelpButtonAlignLeft {
			get { return _helpButtonAlignLeft; }
			set {
				if (_helpButtonAlignLeft == value) return;
				_helpButtonAlignLeft = value;
				// Changing the alignment overwrites any HelpButtonTabIndex: 0 when the button is
				// left aligned, 4 otherwise.
				_helpButton.TabIndex = value ? 0 : 4;
				LayoutWizardButtons();
			}
		}

		/// <summary>
		/// Gets or sets the background color for the control's Help button.
		/// </summary>
		/// <value>A <see cref="Color" /> that represents the background color of the Help button. The default is the <see cref="SystemColors.Control">Control</see> system color.</value>
		[Description("The background color of the Help button.")]
		[Category("Appearance")]
		public Color HelpButtonBackColor {
			get { return _helpButton.BackColor; }
			set { _helpButton.BackColor = value; }
		}
		
		/// <summary>
		/// Resets the help button back color.
		/// </summary>
		public void ResetHelpButtonBackColor() {
			this.HelpButtonBackColor = SystemColors.Control;
		}

		/// <summary>
		/// Gets a value indicating whether the help button back color should be serialized.
		/// </summary>
		/// <returns><see langword="true" /> if the help button back color should be serialized; otherwise, <see langword="false" />.</returns>
		public bool ShouldSerializeHelpButtonBackColor() {
			return (this.HelpButtonBackColor != SystemColors.Control);
		}

		/// <summary>
		/// Gets or sets a value indicating whether validation is performed when the Help button is clicked.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if the selected page is validated when the Help button is clicked; otherwise, <see langword="false" />.
		/// The default is <see langword="false" />.
		/// </value>
		[DefaultValue(false)]
		[Description("Whether validation is performed when the Help button is clicked.")]
		[Category("Focus")]
		public bool HelpButtonCausesValidation {
			get { return _helpButton.CausesValidation; }
			set { _helpButton.CausesValidation = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the Help button is enabled.
		/// </summary>
		/// <value><see langword="true" /> if the control is enabled; otherwise, <see langword="false" />.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HelpButtonEnabled {
			get { return _helpButton.Enabled; }
			set {
				if (_helpButton.Enabled == value) return;
				_helpButton.Enabled = value;
				_helpButton.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the position of the Help button in the tab order of the wizard control.
		/// </summary>
		/// <value>The index value of the button within the set of controls within the wizard.</value>
		/// <seealso cref="HelpButtonTabStop" />
		[Category("Behavior")]
		[DefaultValue(5)]
		[Description("The tab order of the Help button within its container.")]
		public int HelpButtonTabIndex {
			get { return _helpButton.TabIndex; }
			set { _helpButton.TabIndex = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user can give the focus to the Help button using the TAB key.
		/// </summary>
		/// <value><see langword="true" /> if user can give the focus to the Help button using the TAB key; otherwise, <see langword="false" />. The default is <see langword="true" />.</value>
		/// <seealso cref="HelpButtonTabIndex" />
		[Description("Whether the Help button has a tab stop.")]
		[DefaultValue(true)]
		[Category("Behavior")]
		public bool HelpButtonTabStop {
			get { return _helpButton.TabStop; }
			set { _helpButton.TabStop = value; }
		}

		/// <summary>
		/// Gets or sets the caption to display on the Help button.
		/// </summary>
		/// <value>The text to display on the button.</value>
		[DefaultValue("Help")]
		[Localizable(true)]
		[Description("The text displayed on the Help button.")]
		[Category("Appearance")]
		public string HelpButtonText {
			get { return _helpButton.Text; }
			set {
				if (_helpButton.Text == value) return;
				_helpButton.Text = value;
				_helpButton.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the width of the Help button.
		/// </summary>
		/// <value>The width of the Help button.</value>
		[Description("The width of the Help button.")]
		[Category("Layout")]
		[DefaultValue(75)]
		[Localizable(true)]
		public int HelpButtonWidth {
			get { return _buttonWidthHelp; }
			set {
				if (_buttonWidthHelp == value) return;
				_buttonWidthHelp = value;
				LayoutWizardButtons();
			}
		}

		/// <summary>
		/// Tests whether a specified <see cref="Point"/> intersects with a <see cref="Control"/>.
		/// Will ignore controls that do not accept mouse input.
		/// </summary>
		/// <param name="hitTestParams">The parameters defining the hit test operation.</param>
		/// <param name="filter">An optional function that should return <c>false</c> to prevent a specific control from being hit tested.  Note that this function does not prevent children from being hit tested; only the control on which the method is called.</param>
		/// <returns>
		/// A <see cref="PointHitTestResult"/> that represents the result of the test.
		/// </returns>
		protected override PointHitTestResult HitTest(PointHitTestParameters hitTestParams, Func<IUIElement, PointHitTestParameters, bool> filter) {
			return base.HitTest(hitTestParams, MakeHitTestFilter(filter));
		}

		/// <summary>
		/// Tests whether a specified <see cref="Point"/> intersects with a <see cref="Control"/> or its children.
		/// Will ignore controls that do not accept mouse input.
		/// </summary>
		/// <param name="hitTestParams">The parameters defining the hit test operation.</param>
		/// <param name="filter">An optional function that should return <c>false</c> to prevent a specific control from being hit tested.  Note that this function does not prevent children from being hit tested; only the control on which the method is called.</param>
		/// <returns>
		/// A <see cref="PointHitTestResult"/> that represents the result of the test.
		/// </returns>
		protected override PointHitTestResult HitTestRecursive(PointHitTestParameters hitTestParams, Func<IUIElement, PointHitTestParameters, bool> filter) {
			return base.HitTestRecursive(hitTestParams, MakeHitTestFilter(filter));
		}

		/// <summary>
		/// Gets the interior page bounds.
		/// </summary>
		/// <value>The <see cref="Rectangle" /> for the interior page.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Rectangle InteriorPageBounds {
			get {
				int margin = this.ScaleLogicalValue(_renderer.WizardInteriorPageMargin);
				Rectangle r = this.InteriorPageBoundsInternal;
				// The margin is removed from all four sides. Example: margin 10 on a 300 by 192
				// area gives 280 by 172, offset by 10 and 10.
				return new Rectangle(r.Left + margin, r.Top + margin, r.Width - 2 * margin, r.Height - 2 * margin);
			}
		}

		[Description("The number of interior page guide lines to display in design-time mode.")]
		[Category("Appearance")]
		[DefaultValue(2)]
		public int InteriorPageGuideLineCount {
			get { return _interiorPageGuideLineCount; }
			set {
				if (_interiorPageGuideLineCount == value) return;
				// The value is clamped to 0 through 10. Example: -3 becomes 0 and 12 becomes 10.
				_interiorPageGuideLineCount = Math.Max(0, Math.Min(10, value));
				this.Invalidate(InvalidationLevels.Positions, InvalidationTypes.LayoutOnly);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Button NextButton {
			get { return _nextButton; }
		}

		/// <summary>
		/// Gets or sets the background color for the control's Next button.
		/// </summary>
		/// <value>A <see cref="Color" /> that represents the background color of the button (<see langword="Button" />) control.</value>
		[Category("Appearance")]
		[Description("The background color of the Next button.")]
		public Color NextButtonBackColor {
			get { return _nextButton.BackColor; }
			set { _nextButton.BackColor = value; }
		}
		
		/// <summary>
		/// Resets the next button back color.
		/// </summary>
		public void ResetNextButtonBackColor() {
			this.NextButtonBackColor = SystemColors.Control;
		}

		/// <summary>
		/// Gets a value indicating whether the next button back color should be serialized.
		/// </summary>
		/// <returns><see langword="true" /> if the next button back color should be serialized; otherwise, <see langword="false" />.</returns>
		public bool ShouldSerializeNextButtonBackColor() {
			return (this.NextButtonBackColor != SystemColors.Control);
		}

		/// <summary>
		/// Gets or sets a value indicating whether validation is performed when the Next button is clicked.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if the selected page is validated when the Next button is clicked; otherwise, <see langword="false" />.
		/// The default is <see langword="true" />.
		/// </value>
		/// <seealso cref="NextButtonTabStop" />
		[Category("Focus")]
		[DefaultValue(true)]
		[Description("Whether validation is performed when the Next button is clicked.")]
		public bool NextButtonCausesValidation {
			get { return _nextButton.CausesValidation; }
			set { _nextButton.CausesValidation = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the Next button is enabled.
		/// </summary>
		/// <value><see langword="true" /> if the control is enabled; otherwise, <see langword="false" />.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool NextButtonEnabled {
			get { return _nextButton.Enabled; }
			set {
				if (_nextButton.Enabled == value) return;
				_nextButton.Enabled = value;
				_nextButton.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the position of the Next button in the tab order of the wizard control.
		/// </summary>
		/// <value>The index value of the button within the set of controls within the wizard.</value>
		/// <seealso cref="NextButtonTabStop" />
		[DefaultValue(2)]
		[Category("Behavior")]
		[Description("The tab order of the Next button within its container.")]
		public int NextButtonTabIndex {
			get { return _nextButton.TabIndex; }
			set { _nextButton.TabIndex = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user can give the focus to the Next button using the TAB key.
		/// </summary>
		/// <value><see langword="true" /> if user can give the focus to the Next button using the TAB key; otherwise, <see langword="false" />. The default is <see langword="true" />.</value>
		/// <seealso cref="NextButtonTabIndex" />
		[Category("Behavior")]
		[DefaultValue(true)]
		[Description("Whether the Next button has a tab stop.")]
		public bool NextButtonTabStop {
			get { return _nextButton.TabStop; }
			set { _nextButton.TabStop = value; }
		}

		/// <summary>
		/// Gets or sets the caption to display on the Next button.
		/// </summary>
		/// <value>The text to display on the button.</value>
		[Localizable(true)]
		[DefaultValue("Next >")]
		[Category("Appearance")]
		[Description("The text displayed on the Next button.")]
		public string NextButtonText {
			get { return _nextButton.Text; }
			set {
				if (_nextButton.Text == value) return;
				_nextButton.Text = value;
				_nextButton.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the width of the Next button.
		/// </summary>
		/// <value>The width of the Next button.</value>
		[Localizable(true)]
		[DefaultValue(75)]
		[Category("Layout")]
		[Description("The width of the Next button.")]
		public int NextButtonWidth {
			get { return _buttonWidthNext; }
			set {
				if (_buttonWidthNext == value) return;
				_buttonWidthNext = value;
				LayoutWizardButtons();
			}
		}

		/// <summary>
		/// Raises the <see cref="BackButtonClick"/> event.
		/// </summary>
		/// <param name="e">A <see cref="WizardPageCancelEventArgs"/> that contains the event data.</param>
		protected virtual void OnBackButtonClick(WizardPageCancelEventArgs e) {
			var handler = this.BackButtonClick;
			if (handler == null) return;
			handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ButtonMouseEnter"/> event.
		/// </summary>
		/// <param name="e">A <see cref="WizardButtonEventArgs"/> that contains the event data.</param>
		protected virtual void OnButtonMouseEnter(WizardButtonEventArgs e) {
			var handler = this.ButtonMouseEnter;
			if (handler == null) return;
			handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ButtonMouseLeave"/> event.
		/// </summary>
		/// <param name="e">A <see cref="WizardButtonEventArgs"/> that contains the event data.</param>
		protected virtual void OnButtonMouseLeave(WizardButtonEventArgs e) {
			var handler = this.ButtonMouseLeave;
			if (handler == null) return;
			handler(this, e);
		}
		/// <summary>
		/// Raises the <see cref="CancelButtonClick"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnCancelButtonClick(EventArgs e) {
			var handler = this.CancelButtonClick;
			if (handler == null) return;
			handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="FinishButtonClick"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnFinishButtonClick(EventArgs e) {
			var handler = this.FinishButtonClick;
			if (handler == null) return;
			handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="HelpButtonClick"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnHelpButtonClick(EventArgs e) {
			if (this.HelpButtonClick == null) return;
			this.HelpButtonClick(this, e);
		}

		/// <summary>
		/// Raises the <see cref="LayoutButtons"/> event.
		/// </summary>
		/// <param name="e">A <see cref="WizardLayoutButtonsEventArgs"/> that contains the event data.</param>
		protected virtual void OnLayoutButtons(WizardLayoutButtonsEventArgs e) {
			if (this.LayoutButtons == null) return;
			this.LayoutButtons(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseDown"/> event.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseDown(MouseEventArgs e) {
			// Focus the wizard if the mouse button is pressed down
			if (!this.ContainsFocus) this.Focus();
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Raises the <see cref="NextButtonClick"/> event.
		/// </summary>
		/// <param name="e">A <see cref="WizardPageCancelEventArgs"/> that contains the event data.</param>
		protected virtual void OnNextButtonClick(WizardPageCancelEventArgs e) {
			var handler = this.NextButtonClick;
			if (handler == null) return;
			handler(this, e);
		}

		/// <summary>
		/// Raises the ParentChanged event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnParentChanged(EventArgs e) {
			base.OnParentChanged(e);
			this.ConfigureForm();
		}

		/// <summary>
		/// Raises the <see cref="Control.Paint"/> event.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		protected override void OnRender(PaintEventArgs e) {
			if (_renderer.WizardSeparatorHeight > 0) {
				int h = this.ScaleLogicalValue(_renderer.WizardSeparatorHeight);
				// The separator is drawn only when the renderer's logical height is positive,
				// directly above the button container.
				_renderer.DrawWizardSeparator(e, new Rectangle(this.ClientRectangle.Left, _buttonContainerElement.Bounds.Top - h, this.ClientRectangle.Width, h), this);
			}
		}

		/// <summary>
		/// Raises the <see cref="SelectionChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnSelectionChanged(EventArgs e) {
			if (this.SelectionChanged == null) return;
			this.SelectionChanged(this, e);
		}

		/// <summary>
		/// Raises the <see cref="SelectionChanging"/> event.
		/// </summary>
		/// <param name="e">A <see cref="WizardPageCancelEventArgs"/> that contains the event data.</param>
		protected virtual void OnSelectionChanging(WizardPageCancelEventArgs e) {
			var handler = this.SelectionChanging;
			if (handler == null) return;
			handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Control.VisibleChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnVisibleChanged(EventArgs e) {
			base.OnVisibleChanged(e);
			if (this.Visible) {
				// Runs only on the first show after EndInitialization with pages present.
				if (_suppressLoad) {
					_suppressLoad = false;
					// Layout the pages
					this.RefreshPages();
				}
			}
		}

		/// <summary>
		/// Gets the wizard pages.
		/// </summary>
		/// <value>The wizard pages.</value>
		[Category("Behavior")]
		[Description("The collection of wizard pages.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public WizardPageCollection Pages {
			get { return _pages; }
		}

		/// <summary>
		/// Returns whether the wizard pages should be serialized.
		/// </summary>
		/// <returns>
		/// Whether the wizard pages should be serialized.
		/// </returns>
		public bool ShouldSerializePages() { return _pages.Count > 0; }

		/// <summary>
		/// Gets or sets the page sequence type.
		/// </summary>
		/// <value>The page sequence type.</value>
		[Category("Behavior")]
		[DefaultValue(WizardPageSequenceType.Normal)]
		[Description("The type of page sequencing to perform.")]
		public WizardPageSequenceType PageSequenceType {
			get { return _pageSequenceType; }
			set {
				if (_pageSequenceType == value) return;
				_pageSequenceType = value;

				// Empty the stack
				_pageStack.Clear();

				// Add the current selected page to the stack
				if ((_pageSequenceType == WizardPageSequenceType.BackStack) && (_selectedPage != null)) {
					// The history restarts with only the current page. Earlier entries are lost on
					// every switch.
					_pageStack.Push(_selectedPage);
				}

				// Refresh the button states
				this.RefreshButtonEnableState();
			}
		}

		/// <summary>
		/// Performs a Back button click.
		/// </summary>
		public void PerformBackButtonClick() {
			// A disabled button throws instead of ignoring the request. The same applies to the
			// other Perform methods.
			if (!_backButton.Enabled) throw new ApplicationException(ResourceStrings.GetString(364));
			_backButton.PerformClick();
		}

		/// <summary>
		/// Performs a Cancel button click.
		/// </summary>
		public void PerformCancelButtonClick() {
			if (!_cancelButton.Enabled) throw new ApplicationException(ResourceStrings.GetString(480));
			_cancelButton.PerformClick();
		}

		/// <summary>
		/// Performs a Finish button click.
		/// </summary>
		public void PerformFinishButtonClick() {
			if (!_finishButton.Enabled) throw new ApplicationException(ResourceStrings.GetString(600));
			_finishButton.PerformClick();
		}

		/// <summary>
		/// Performs a Help button click.
		/// </summary>
		public void PerformHelpButtonClick() {
			if (!_helpButton.Enabled) throw new ApplicationException(ResourceStrings.GetString(720));
			_helpButton.PerformClick();
		}

		/// <summary>
		/// Performs a Next button click.
		/// </summary>
		public void PerformNextButtonClick() {
			if (!_nextButton.Enabled) throw new ApplicationException(ResourceStrings.GetString(836));
			_nextButton.PerformClick();
		}

		/// <summary>
		/// Processes a dialog key.
		/// </summary>
		/// <param name="keyData">One of the <see cref="System.Windows.Forms.Keys"/> values that represents the key to process.</param>
		/// <returns>
		/// True if the key was processed by the control; otherwise, false.
		/// </returns>
		protected override bool ProcessDialogKey(Keys keyData) {
			// Enter clicks a wizard button only when the wizard is the form's active control and
			// its own active child is a Button inside it. Otherwise default processing applies,
			// which may reach the form's AcceptButton.
			if (keyData == Keys.Return) {
				Form form = this.FindForm();
				if (form != null) {
					if (form.ActiveControl == this) {
						// If one of the wizard's buttons has focus, click it
						Button button = this.ActiveControl as Button;
						if ((button != null) && this.Contains(button)) {
							button.PerformClick();
							return true;
						}
					}
				}
			}
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Processes handling the tab key.
		/// </summary>
		/// <param name="forward"><see langword="true" /> to cycle forward through the controls in the ContainerControl; otherwise, <see langword="false" />.</param>
		protected override bool ProcessTabKey(bool forward) {
			// Tab stops only, nested controls included, wrapping at the end. Tab therefore cycles
			// within the wizard.
			return this.SelectNextControl(this.ActiveControl, forward, true, true, true);
		}
	
		/// <summary>
		/// Fires the specified command on this command target.
		/// </summary>
		/// <param name="command">The <see cref="Command"/> to fire.</param>
		/// <returns>
		///   <see langword="true"/> if the command should be routed to other command targets; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool RaiseCommand(Command command) {
			// When a forward target is set, this wizard does not handle the command and returns
			// the target's result.
			if (_forwardCommandsTo !=  null) return _forwardCommandsTo.RaiseCommand(command);
			else this.OnCommandLinkCommandExecute(new CommandEventArgs(command));
			return true;
		}

		/// <summary>
		/// Gets the renderer to use when rendering the control.
		/// </summary>
		/// <value>The renderer to use when rendering the control.</value>
		/// <exception cref="ArgumentNullException">The value being set is null.</exception>
		[Category("Appearance")]
		[Description("The renderer used to render the control.")]
		public IWizardRenderer Renderer {
			get { return _renderer; }
			set {
				// Null is rejected, so after construction _renderer is never null.
				if (value == null) throw new ArgumentNullException(ResourceStrings.GetString(952));
				if (_renderer == value) return;
				if (_renderer != null) this._renderer.PropertyChanged -= this.OnRendererPropertyChanged;
				this._renderer = value;
				if (_renderer != null) this._renderer.PropertyChanged += this.OnRendererPropertyChanged;
				
				// Reconfigure layout if the wizard is initialized
				if (_isInitialized) {
					this.Invalidate(InvalidationLevels.Positions, InvalidationTypes.LayoutOnly);
				}
			}
		}

		/// <summary>
		/// Resets the renderer.
		/// </summary>
		public virtual void ResetRenderer() {
			// A fresh instance, not the shared default, so this wizard's renderer events are its
			// own.
			this.Renderer = new WindowsClassicWizardRenderer();
		}
		
		/// <summary>
		/// Gets a value indicating whether the renderer should be serialized.
		/// </summary>
		/// <returns><see langword="true" /> if the renderer should be serialized; otherwise, <see langword="false" />.</returns>
		public virtual bool ShouldSerializeRenderer() {
			// A renderer that Equals a new classic renderer is not serialized.
			return ((this.Renderer == null) || (!this.Renderer.Equals(new WindowsClassicWizardRenderer())));
		}

		/// <summary>
		/// Gets or sets the zero-based index of the currently selected <see cref="WizardPage"/>.
		/// </summary>
		/// <value>A zero-based index of the currently selected item. A value of negative one (-1) is returned if no item is selected.</value>
		/// <remarks>The selected page is the page that has focus.</remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedIndex {
			// Returns -1 when nothing is selected, or when the selected page is no longer in
			// Pages.
			get { return _selectedPage == null ? -1 : _pages.IndexOf(_selectedPage); }
			set {
				// An out-of-range value clears the selection instead of throwing. Example: setting
				// 5 with 3 pages deselects.
				if ((value >= 0) && (value < _pages.Count)) this.SelectPageInternal(_pages[value], false, true, WizardPageEventReason.Programmatic);
				else this.SelectPageInternal(null, false, true, WizardPageEventReason.Programmatic);
			}
		}

		/// <summary>
		/// Gets or sets the selected page.
		/// </summary>
		/// <value>The selected page.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public WizardPage SelectedPage {
			get { return _selectedPage; }
			// A page not in Pages throws. Null deselects.
			set { this.SelectPageInternal(value, false, true, WizardPageEventReason.Programmatic); }
		}

		/// <summary>
		/// Gets a value indicating whether to use extended double-buffering logic.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if extended double-buffering logic should be used; otherwise, <see langword="false"/>.
		/// </value>
		protected override bool UseExtendedDoubleBuffering {
			get { return false; }
		}

		/// <summary>
		/// Processes Windows messages.
		/// </summary>
		/// <param name="m">The Windows <see cref="Message"/> to process.</param>
		protected override void WndProc(ref Message m) {
			if (m.Msg == (int)WindowsMessageType.WM_SETFOCUS) {
				// When the wizard gets focus with no active child, focus goes to the first tab
				// stop, without wrapping.
				if (this.ActiveControl == null) this.SelectNextControl(null, true, true, true, false);
				base.WndProc(ref m);
			}
			else base.WndProc(ref m);
		}
	}
}
