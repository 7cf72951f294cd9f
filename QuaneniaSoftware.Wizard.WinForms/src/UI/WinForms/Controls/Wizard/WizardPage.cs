namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using QuaneniaSoftware.Internal;
	using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
	using QuaneniaSoftware.UI.WinForms.Drawing;

	/// <summary>An individual page of a <see cref="QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard"/> control.</summary>
	[DefaultEvent(nameof(WizardPage.NextButtonClick)), Designer("System.Windows.Forms.Design.DocumentDesigner, System.Design", typeof(IRootDesigner))]
	[Designer("QuaneniaSoftware.Products.Wizard.Design.Designers.WizardPageDesigner, QuaneniaSoftware.Wizard.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763"), DefaultProperty(nameof(WizardPage.PageCaption)), ToolboxItem(false)]
	public class WizardPage : UIContainerControl
	{

		// Fields
		private static WizardPage defaultPage;

		private WizardButtonEnabledDefault backButtonEnabled = WizardButtonEnabledDefault.Auto;
		private bool backButtonVisible = true;
		private BackgroundFill backgroundFill = null;
		private BackgroundFill buttonContainerBackgroundFill = null;
		private WizardButtonEnabledDefault cancelButtonEnabled = WizardButtonEnabledDefault.Auto;
		private bool cancelButtonVisible = true;
		private WizardButtonEnabledDefault finishButtonEnabled = WizardButtonEnabledDefault.Auto;
		private bool finishButtonVisible = true;
		private WizardButtonEnabledDefault helpButtonEnabled = WizardButtonEnabledDefault.Auto;
		private bool helpButtonVisible = true;
		private BackgroundFill interiorPageHeaderBackgroundFill = null;
		private Image interiorPageHeaderImage = null;
		private bool isInteriorPage = true;
		private WizardButtonEnabledDefault nextButtonEnabled = WizardButtonEnabledDefault.Auto;
		private bool nextButtonVisible = true;
		private string pageCaption = "New Wizard Page";
		private string pageDescription = "Description for the new page.";
		private string pageTitleBarText = "New Wizard Page";

		// Events
		[Category("Action")]
		[Description("Occurs when this page is selected and the Back button is pressed.")]
		public event WizardPageCancelEventHandler BackButtonClick;

		[Category("Action")]
		[Description("Occurs when this page is selected and the Cancel button is pressed.")]
		public event EventHandler CancelButtonClick;

		[Description("Occurs when this page is selected and the Finish button is pressed.")]
		[Category("Action")]
		public event EventHandler FinishButtonClick;

		[Category("Action")]
		[Description("Occurs when this page is selected and the Help button is pressed.")]
		public event EventHandler HelpButtonClick;

		[Description("Occurs before the control becomes visible for the first time.")]
		[Category("Action")]
		public event EventHandler Load;

		[Description("Occurs when this page is selected and the Next button is pressed.")]
		[Category("Action")]
		public event WizardPageCancelEventHandler NextButtonClick;


		static WizardPage()
		{
			// Registered once per type in the static constructor, before any instance exists.
			FallbackParentControlDesignerProvider.Register(typeof(WizardPage));
		}

		/// <summary>Initializes a new instance of the <see cref="QuaneniaSoftware.UI.WinForms.Controls.Wizard.WizardPage"/> class.</summary>
		public WizardPage() : base()
		{
			// Preinitialize
			this.SetStyle(ControlStyles.Selectable, true);
			// The page is both selectable and a container, so it can take focus itself and also
			// hand focus to its children, which ProcessTabKey and OnMouseDown rely on.
			this.SetStyle(ControlStyles.ContainerControl, true);
			
			this.Name = "Page";

			// Goes through the property setters with null. Because the fields already start null,
			// the setters see no change and do nothing; no handler is attached at construction.
			this.ResetBackgroundFill();
			this.ResetButtonContainerBackgroundFill();
			this.ResetInteriorPageHeaderBackgroundFill();
		}

		/// <summary>Disposes of the resources used by this instance.</summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// The base is disposed before the fills are unhooked. The handlers are removed only on
			// the managed path, and the fields are nulled so a later Dispose call skips them.
			base.Dispose(disposing);

			if (disposing)
			{
				if (backgroundFill != null)
				{
					// A fill object can outlive this page. Leaving the handler attached would keep
					// the page reachable through the fill's event.
					backgroundFill.PropertyChanged -= new EventHandler(this.OnForeBackgroundStyleChanged);
					backgroundFill = null;
				}
				
				if (buttonContainerBackgroundFill != null)
				{
					buttonContainerBackgroundFill.PropertyChanged -= new EventHandler(this.OnForeBackgroundStyleChanged);
					buttonContainerBackgroundFill = null;
				}
				
				if (interiorPageHeaderBackgroundFill != null)
				{
					interiorPageHeaderBackgroundFill.PropertyChanged -= new EventHandler(this.OnForeBackgroundStyleChanged);
					interiorPageHeaderBackgroundFill = null;
				}
			}
		}

		/// <summary>
		/// Every fill the page holds routes its PropertyChanged here, so editing a fill in place
		/// repaints just as replacing it does.
		/// </summary>
		private void OnForeBackgroundStyleChanged(object sender, EventArgs e)
		{
			this.RefreshWizardHeader();
		}

		/// <summary>
		/// Used when a change can alter the header's layout, not only its paint. The header is laid
		/// out again only when this page is visible and currently selected, since other pages do
		/// not drive the header.
		/// </summary>
		private void PerformLayoutWizardHeader()
		{
			var wizard = this.Wizard;
			if (wizard != null)
			{
				wizard.Invalidate(InvalidationLevels.VisualStyle, InvalidationTypes.All);
				if (this.Visible && (wizard.SelectedPage == this))
				{
					Control wizardHeader = wizard.SynchronizablePanel;
					if (wizardHeader != null)
						wizardHeader.PerformLayout();
				}
			}
			else
				this.Invalidate(InvalidationLevels.VisualStyle, InvalidationTypes.All);
		}

		/// <summary>
		/// Repaint-only counterpart of PerformLayoutWizardHeader. Fill and image changes alter
		/// appearance but not layout.
		/// </summary>
		private void RefreshWizardHeader()
		{
			var wizard = this.Wizard;
			if (wizard != null)
				wizard.Invalidate(InvalidationLevels.VisualStyle, InvalidationTypes.Refresh);
			else
				this.Invalidate(InvalidationLevels.VisualStyle, InvalidationTypes.Refresh);
		}

		/// <summary>
		/// Returns true when a BackButtonClick handler is attached, so the caller knows the page
		/// handled the click. Returns false when none is attached, and the caller then applies its
		/// own behavior. A cancel from a handler still returns true, because the click counts as
		/// handled.
		/// </summary>
		internal bool InternalOnBackButtonClick(WizardPageCancelEventArgs e)
		{
			if (this.BackButtonClick != null)
			{
				this.OnBackButtonClick(e);
				// Cancel is honored only at run time. In the designer the wizard still gets its
				// back step even if a handler sets Cancel.
				if (!this.DesignMode && e.Cancel)
					return true;

				var wizard = this.Wizard;
				// The page may not sit inside a wizard, for example while it is detached. In that
				// case the click is handled without navigating.
				wizard?.PerformBackCommand();

				return true;
			}
			return false;
		}

		/// <summary>
		/// Unlike Back and Next, Cancel, Finish and Help have no cancel argument and no built-in
		/// navigation here. Attaching a handler only changes the return value to true.
		/// </summary>
		internal bool InternalOnCancelButtonClick(EventArgs e)
		{
			if (this.CancelButtonClick != null)
			{
				this.OnCancelButtonClick(e);
				return true;
			}
			return false;
		}

		internal bool InternalOnFinishButtonClick(EventArgs e)
		{
			if (this.FinishButtonClick != null)
			{
				this.OnFinishButtonClick(e);
				return true;
			}
			return false;
		}

		internal bool InternalOnHelpButtonClick(EventArgs e)
		{
			if (this.HelpButtonClick != null)
			{
				this.OnHelpButtonClick(e);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same contract as the Back path: true means a handler exists and the click is handled,
		/// even when it is cancelled or no page follows.
		/// </summary>
		internal bool InternalOnNextButtonClick(WizardPageCancelEventArgs e)
		{
			if (this.NextButtonClick != null)
			{
				this.OnNextButtonClick(e);
				
				if (!this.DesignMode && e.Cancel)
					return true;

				Wizard wizard = this.Wizard;
				// Moves forward only while a later page exists. With 3 pages and SelectedIndex 2,
				// 2 < 2 is false, so the last page stays selected, but the click still counts as
				// handled.
				if ((wizard != null) && (wizard.SelectedIndex < wizard.Pages.Count - 1))
					wizard.SelectPageInternal(wizard.Pages[wizard.SelectedIndex + 1], false, true, WizardPageEventReason.NextButtonClick);
				
				return true;
			}
			return false;
		}

		/// <summary>
		/// Button states and page texts are read by the wizard, so changes are passed up to it.
		/// With no wizard the change is only stored.
		/// </summary>
		private void OnPagePropertyChanged(EventArgs e)
		{
			Wizard wizard = this.Wizard;
			if (wizard != null)
				wizard.DoSelectionChanged(e);
		}

		/// <summary>Determines the anchoring behavior of the control.</summary>
		/// <value>
		/// A combination of the <see cref="T:System.Windows.Forms.AnchorStyles" /> values. The default value is Top | Left. This designer property is
		/// always hidden.
		/// </value>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override AnchorStyles Anchor
		{
			// Kept only to hide Anchor from the designer and IntelliSense. Behavior is the base
			// control's.
			get => base.Anchor;
			set => base.Anchor = value;
		}
		
		/// <summary>Gets or sets a value indicating how the state of the back button should be set when this page is selected.</summary>
		/// <value>A <see cref="WizardButtonEnabledDefault"/> value indicating how the state of the back button should be set when this page is selected.</value>
		[DefaultValue(WizardButtonEnabledDefault.Auto)]
		[Category("Behavior")]
		[Description("Determines the enabled state of the Back button when this page is selected.")]
		public WizardButtonEnabledDefault BackButtonEnabled
		{
			get => this.backButtonEnabled;

			set
			{
				// Raises a change only when the value really differs, so assigning the same value
				// does not make the wizard refresh.
				if (this.backButtonEnabled != value)
				{
					this.backButtonEnabled = value;
					this.OnPagePropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>Gets or sets a value indicating whether the back button is displayed when this page is selected.</summary>
		/// <value>
		/// <c>true</c> if the back button is displayed when this page is selected; otherwise, <c>false</c>.
		/// </value>
		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Determines the visibility of the Back button when this page is selected.")]
		public bool BackButtonVisible
		{
			get => this.backButtonVisible;

			set
			{
				if (this.backButtonVisible != value)
				{
					this.backButtonVisible = value;
					this.OnPagePropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>Gets or sets the <see cref="BackgroundFill"/> to use for painting the page content.</summary>
		/// <value>The <see cref="BackgroundFill"/> to use for painting the page content.</value>
		/// <remarks>
		/// No background fill is painted if the value is <c>null</c>.
		/// </remarks>
		[Category("Appearance")]
		[Description("The page-specific BackgroundFill for the page.")]
		public BackgroundFill BackgroundFill
		{
			get => this.backgroundFill;

			set
			{
				// Reference comparison: assigning the same fill again does nothing, so its handler
				// is never attached twice.
				if (this.backgroundFill != value)
				{
					// Unhooks the old fill before replacing the reference, so only the current
					// fill can trigger repaints.
					if (this.backgroundFill != null)
						this.backgroundFill.PropertyChanged -= new EventHandler(this.OnForeBackgroundStyleChanged);
					this.backgroundFill = value;
					if (this.backgroundFill != null)
						this.backgroundFill.PropertyChanged += new EventHandler(this.OnForeBackgroundStyleChanged);
					this.RefreshWizardHeader();
				}
			}
		}
		
		/// <summary>Resets the <see cref="BackgroundFill"/> property to its default value.</summary>
		public virtual void ResetBackgroundFill()
		{
			this.BackgroundFill = null;
		}

		/// <summary>Determines if the <see cref="BackgroundFill"/> property has changed from its default value.</summary>
		/// <returns>True if the property has changed; otherwise, false.</returns>
		public virtual bool ShouldSerializeBackgroundFill()
		{
			// Serialized only when a fill is set, matching the null default that
			// ResetBackgroundFill restores.
			return (this.BackgroundFill != null);
		}

		/// <summary>
		/// Gets or sets the <see cref="BackgroundFill"/> to use for painting the page button container.
		/// </summary>
		/// <value>The <see cref="BackgroundFill"/> to use for painting the page button container.</value>
		/// <remarks>
		/// No background fill is painted if the value is <c>null</c>.
		/// </remarks>
		[Category("Appearance")]
		[Description("The page-specific BackgroundFill for the button container.")]
		public BackgroundFill ButtonContainerBackgroundFill
		{
			get => this.buttonContainerBackgroundFill;

			set
			{
				if (this.buttonContainerBackgroundFill != value)
				{
					if (this.buttonContainerBackgroundFill != null)
						this.buttonContainerBackgroundFill.PropertyChanged -= new EventHandler(this.OnForeBackgroundStyleChanged);
					this.buttonContainerBackgroundFill = value;
					if (this.buttonContainerBackgroundFill != null)
						this.buttonContainerBackgroundFill.PropertyChanged += new EventHandler(this.OnForeBackgroundStyleChanged);
					this.RefreshWizardHeader();
				}
			}
		}

		/// <summary>Resets the <see cref="ButtonContainerBackgroundFill"/> property to its default value.</summary>
		public virtual void ResetButtonContainerBackgroundFill()
		{
			this.ButtonContainerBackgroundFill = null;
		}

		/// <summary>Determines if the <see cref="ButtonContainerBackgroundFill"/> property has changed from its default value.</summary>
		/// <returns>True if the property has changed; otherwise, false.</returns>
		public virtual bool ShouldSerializeButtonContainerBackgroundFill()
		{
			return (this.ButtonContainerBackgroundFill != null);
		}
		
		/// <summary>Gets or sets a value indicating how the state of the cancel button should be set when this page is selected.</summary>
		/// <value>A <see cref="WizardButtonEnabledDefault"/> value indicating how the state of the cancel button should be set when this page is selected.</value>
		[DefaultValue(WizardButtonEnabledDefault.Auto)]
		[Description("Determines the enabled state of the Cancel button when this page is selected.")]
		[Category("Behavior")]
		public WizardButtonEnabledDefault CancelButtonEnabled
		{
			get => this.cancelButtonEnabled;

			set
			{
				if (this.cancelButtonEnabled != value)
				{
					this.cancelButtonEnabled = value;
					this.OnPagePropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Gets or sets a value indicating whether the cancel button is displayed when this page is selected.</summary>
		/// <value>
		/// <c>true</c> if the cancel button is displayed when this page is selected; otherwise, <c>false</c>.
		/// </value>
		[Category("Behavior")]
		[Description("Determines the visibility of the Cancel button when this page is selected.")]
		[DefaultValue(true)]
		public bool CancelButtonVisible
		{
			get => this.cancelButtonVisible;
			set
			{
				if (this.cancelButtonVisible != value)
				{
					this.cancelButtonVisible = value;
					this.OnPagePropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>Gets or sets a value indicating whether the control causes validation to be performed on controls that require validation when it receives focus.</summary>
		/// <value>
		/// <c>true</c> if the control causes validation; otherwise, <c>false</c>.
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue(false)]
		public new bool CausesValidation
		{
			// Hidden and not serialized. DefaultValue(false) only informs the designer; this
			// override does not change the base value.
			get { return base.CausesValidation; }
			set
			{
				base.CausesValidation = value;
			}
		}
		
		/// <summary>Creates the collection for controls contained by this control.</summary>
		/// <returns>The collection for controls contained by this control.</returns>
		protected override Control.ControlCollection CreateControlsInstance()
		{
			// Child controls are held in PageControlCollection rather than the default collection.
			return new PageControlCollection(this);
		}
		
		/// <summary>Determines which edges of the parent container a control is bound to and determines how a control is resized with its parent.</summary>
		/// <value>
		/// One of the <see cref="T:System.Windows.Forms.DockStyle" /> values. The default is DockStyle.None. This designer property is always hidden.
		/// </value>
		/// <exception cref="T:System.ArgumentOutOfRangeException">The assigned value is not one of the <see cref="T:System.Windows.Forms.DockStyle" /> values.</exception>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override DockStyle Dock
		{
			get => base.Dock;
			set => base.Dock = value;
		}
		
		/// <summary>Gets or sets a value indicating how the state of the finish button should be set when this page is selected.</summary>
		/// <value>A <see cref="WizardButtonEnabledDefault"/> value indicating how the state of the finish button should be set when this page is selected.</value>
		[DefaultValue(WizardButtonEnabledDefault.Auto)]
		[Category("Behavior")]
		[Description("Determines the enabled state of the Finish button when this page is selected.")]
		public WizardButtonEnabledDefault FinishButtonEnabled
		{
			get => this.finishButtonEnabled;

			set
			{
				if (this.finishButtonEnabled != value)
				{
					this.finishButtonEnabled = value;
					this.OnPagePropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>Gets or sets a value indicating whether the finish button is displayed when this page is selected.</summary>
		/// <value>
		/// <c>true</c> if the finish button is displayed when this page is selected; otherwise, <c>false</c>.
		/// </value>
		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Determines the visibility of the Finish button when this page is selected.")]
		public bool FinishButtonVisible
		{
			get => this.finishButtonVisible;

			set
			{
				if (this.finishButtonVisible != value)
				{
					this.finishButtonVisible = value;
					this.OnPagePropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>Gets or sets a value indicating how the state of the help button should be set when this page is selected.</summary>
		/// <value>A <see cref="WizardButtonEnabledDefault"/> value indicating how the state of the help button should be set when this page is selected.</value>
		[DefaultValue(WizardButtonEnabledDefault.Auto)]
		[Category("Behavior")]
		[Description("Determines the enabled state of the Help button when this page is selected.")]
		public WizardButtonEnabledDefault HelpButtonEnabled
		{
			get => this.helpButtonEnabled;

			set
			{
				if (this.helpButtonEnabled != value)
				{
					this.helpButtonEnabled = value;
					this.OnPagePropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>Gets or sets a value indicating whether the help button is displayed when this page is selected.</summary>
		/// <value>
		/// <c>true</c> if the help button is displayed when this page is selected; otherwise, <c>false</c>.
		/// </value>
		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Determines the visibility of the Help button when this page is selected.")]
		public bool HelpButtonVisible
		{
			get => this.helpButtonVisible;

			set
			{
				if (this.helpButtonVisible != value)
				{
					this.helpButtonVisible = value;
					this.OnPagePropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>Gets or sets the <see cref="BackgroundFill"/> to use for painting the header of the page if it is an interior page.</summary>
		/// <value>The <see cref="BackgroundFill"/> to use for painting the header of the page if it is an interior page.</value>
		[Category("Appearance")]
		[Description("The page-specific BackgroundFill for the header of the page if it is an interior page.")]
		public BackgroundFill InteriorPageHeaderBackgroundFill
		{
			get => this.interiorPageHeaderBackgroundFill;

			set
			{
				if (this.interiorPageHeaderBackgroundFill != value)
				{
					if (this.interiorPageHeaderBackgroundFill != null)
						this.interiorPageHeaderBackgroundFill.PropertyChanged -= new EventHandler(this.OnForeBackgroundStyleChanged);
					this.interiorPageHeaderBackgroundFill = value;
					if (this.interiorPageHeaderBackgroundFill != null)
						this.interiorPageHeaderBackgroundFill.PropertyChanged += new EventHandler(this.OnForeBackgroundStyleChanged);
					this.RefreshWizardHeader();
				}
			}
		}
		
		/// <summary>Resets the <see cref="InteriorPageHeaderBackgroundFill"/> property to its default value.</summary>
		public virtual void ResetInteriorPageHeaderBackgroundFill()
		{
			this.InteriorPageHeaderBackgroundFill = null;
		}

		/// <summary>Determines if the <see cref="InteriorPageHeaderBackgroundFill"/> property has changed from its default value.</summary>
		/// <returns>True if the property has changed; otherwise, false.</returns>
		public virtual bool ShouldSerializeInteriorPageHeaderBackgroundFill()
		{
			return (this.InteriorPageHeaderBackgroundFill != null);
		}

		/// <summary>Gets or sets the <see cref="Image"/> to use for participating in painting the header of the page if it is an interior page.</summary>
		/// <value>The <see cref="Image"/> to use for participating in painting the header of the page if it is an interior page.</value>
		[Description("The page-specific Image for the header of the page if it is an interior page.")]
		[Category("Appearance")]
		public Image InteriorPageHeaderImage
		{
			get => this.interiorPageHeaderImage;

			set
			{
				if (this.interiorPageHeaderImage != value)
				{
					this.interiorPageHeaderImage = value;
					// Images are not watched for changes. Only assigning a different reference
					// triggers a repaint.
					this.RefreshWizardHeader();
				}
			}
		}
		
		/// <summary>Resets the <see cref="InteriorPageHeaderImage"/> property to its default value.</summary>
		public virtual void ResetInteriorPageHeaderImage()
		{
			this.InteriorPageHeaderImage = null;
		}

		/// <summary>Determines if the <see cref="InteriorPageHeaderImage"/> property has changed from its default value.</summary>
		/// <returns>True if the property has changed; otherwise, false.</returns>
		public virtual bool ShouldSerializeInteriorPageHeaderImage()
		{
			return (this.InteriorPageHeaderImage != null);
		}
		
		/// <summary>Gets or sets a value indicating whether the page is an interior page.</summary>
		/// <value>
		/// <c>true</c> if the page is an interior page; otherwise, <c>false</c>. The default value is <c>true</c>.
		/// </value>
		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Determines if the page is an interior page.")]
		public bool IsInteriorPage
		{
			get => this.isInteriorPage;

			set
			{
				if (this.isInteriorPage != value)
				{
					this.isInteriorPage = value;
					// IsInteriorPage changes which header and background are used, so it needs a
					// full header layout rather than just a repaint.
					this.PerformLayoutWizardHeader();
				}
			}
		}
		
		/// <summary>Gets or sets the coordinates of the upper-left corner of the control relative to the upper-left corner of its container.</summary>
		/// <value>
		/// A <see cref="T:System.Drawing.Point" /> that represents the upper-left corner of the control relative to the upper-left corner of its container.
		/// This designer property is always hidden.
		/// </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new Point Location
		{
			get => base.Location;
			set => base.Location = value;
		}
		
		/// <summary>Gets or sets a value indicating how the state of the next button should be set when this page is selected.</summary>
		/// <value>A <see cref="WizardButtonEnabledDefault"/> value indicating how the state of the next button should be set when this page is selected.</value>
		[DefaultValue(WizardButtonEnabledDefault.Auto)]
		[Category("Behavior")]
		[Description("Determines the enabled state of the Next button when this page is selected.")]
		public WizardButtonEnabledDefault NextButtonEnabled
		{
			get => this.nextButtonEnabled;

			set
			{
				if (this.nextButtonEnabled != value)
				{
					this.nextButtonEnabled = value;
					this.OnPagePropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>Gets or sets a value indicating whether the next button is displayed when this page is selected.</summary>
		/// <value>
		/// <c>true</c> if the next button is displayed when this page is selected; otherwise, <c>false</c>.
		/// </value>
		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Determines the visibility of the Next button when this page is selected.")]
		public bool NextButtonVisible
		{
			get => this.nextButtonVisible;

			set
			{
				if (this.nextButtonVisible != value)
				{
					this.nextButtonVisible = value;
					this.OnPagePropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>Raises the <see cref="WizardPage.BackButtonClick"/> event.</summary>
		/// <param name="e">A <see cref="WizardPageCancelEventArgs"/> that contains the event data.</param>
		protected virtual void OnBackButtonClick(WizardPageCancelEventArgs e)
		{
			var eventHandler = this.BackButtonClick;
			// Copies the delegate first, so a handler removed on another thread between the check
			// and the call does not cause a null invocation.
			eventHandler?.Invoke(this, e);
		}
		
		/// <summary>Raises the <see cref="WizardPage.CancelButtonClick"/> event.</summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnCancelButtonClick(EventArgs e)
		{
			var eventHandler = this.CancelButtonClick;
			eventHandler?.Invoke(this, e);
		}
		
		/// <summary>Raises the <see cref="T:System.Windows.Forms.Control.CreateControl" /> method.</summary>
		protected override void OnCreateControl()
		{
			// Base creation runs first, so Load handlers see a created control. Load is raised
			// from OnCreateControl, which runs once per control creation.
			base.OnCreateControl();

			this.OnLoad(EventArgs.Empty);
		}
		
		/// <summary>Raises the <see cref="WizardPage.FinishButtonClick"/> event.</summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnFinishButtonClick(EventArgs e)
		{
			var eventHandler = this.FinishButtonClick;
			eventHandler?.Invoke(this, e);
		}
		
		/// <summary>Raises the <see cref="WizardPage.HelpButtonClick"/> event.</summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnHelpButtonClick(EventArgs e)
		{
			var eventHandler = this.HelpButtonClick;
			eventHandler?.Invoke(this, e);
		}
		
		/// <summary>Raises the <see cref="WizardPage.Load"/> event.</summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnLoad(EventArgs e)
		{
			var eventHandler = this.Load;
			eventHandler?.Invoke(this, e);
		}
		
		/// <summary>Raises the <see cref="WizardPage.NextButtonClick"/> event.</summary>
		/// <param name="e">A <see cref="WizardPageCancelEventArgs"/> that contains the event data.</param>
		protected virtual void OnNextButtonClick(WizardPageCancelEventArgs e)
		{
			var eventHandler = this.NextButtonClick;
			eventHandler?.Invoke(this, e);
		}

		/// <summary>Raises the <see cref="E:System.Windows.Forms.Control.MouseDown" /> event.</summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs" /> that contains the event data.</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Clicking empty page area takes focus only when focus is not already inside the page,
			// so a focused child is not robbed of focus by a click on the page background.
			if (!this.ContainsFocus)
				this.Focus();

			base.OnMouseDown(e);
		}

		/// <summary>Renders the page background using the renderer of the containing wizard.</summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		protected override void OnRender(PaintEventArgs e)
		{
			// With no wizard or no renderer, nothing is drawn: the null-conditional calls skip
			// drawing.
			var wizard = this.Wizard;
			var renderer = wizard?.Renderer;
			// The isInteriorPage flag alone picks between the interior and exterior background
			// renderers.
			if (this.isInteriorPage)
				renderer?.DrawWizardInteriorPageBackground(e, this.ClientRectangle, this);
			else
				renderer?.DrawWizardExteriorPageBackground(e, this.ClientRectangle, this);
		}
		
		/// <summary>Gets or sets a string that is displayed in the caption of the <see cref="QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard"/> control.</summary>
		/// <value>A string that is displayed in that caption of the <see cref="QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard"/> control.</value>
		[DefaultValue("New Wizard Page")]
		[Category("Appearance")]
		[Localizable(true)]
		[Description("The caption of the page.")]
		public virtual string PageCaption
		{
			get => this.pageCaption;

			set
			{
				// Ordinary string equality: setting null or an empty string is stored like any
				// other value and still raises the change.
				if (this.pageCaption != value)
				{
					this.pageCaption = value;
					this.OnPagePropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>Gets or sets a string that is displayed in the descriptive area of the <see cref="QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard"/> control.</summary>
		/// <value>A string that is displayed in the descriptive area of the wizard.</value>
		[DefaultValue("Description for the new page.")]
		[Description("The description of the page.")]
		[Category("Appearance")]
		[Localizable(true)]
		public virtual string PageDescription
		{
			get => this.pageDescription;

			set
			{
				if (this.pageDescription != value)
				{
					this.pageDescription = value;
					this.OnPagePropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>Gets or sets the title bar text displayed on a wizard dialog form for this page.</summary>
		/// <value>The title bar text displayed on a wizard dialog form for this page.</value>
		[DefaultValue("New Wizard Page")]
		[Description("The title bar text displayed on a WizardDialogForm for the page.")]
		[Category("Appearance")]
		[Localizable(true)]
		public virtual string PageTitleBarText
		{
			get => this.pageTitleBarText;

			set
			{
				if (this.pageTitleBarText != value)
				{
					this.pageTitleBarText = value;
					this.OnPagePropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>Moves focus to the next control that is capable of receiving focus.</summary>
		/// <param name="forward">true to cycle forward through the tabs; otherwise, false.</param>
		/// <returns>true if the next control will be selected; otherwise, false.</returns>
		protected override bool ProcessTabKey(bool forward)
		{
			// First tries to move within this page only, with wrap set to false, so focus does not
			// cycle back to the page's first control before the wizard's own buttons get a turn.
			var retVal = this.SelectNextControl(this.ActiveControl, forward, true, true, false);
			if (!retVal)
			{
				// Wrap around
				var wizard = this.Wizard;
				// At the end of the page's controls, the wizard itself is searched with wrap on.
				// Focus can then go to controls outside the page, such as the navigation buttons.
				if (wizard != null)
					retVal = wizard.SelectNextControl(wizard.ActiveControl, forward, true, true, true);
			}

			// Last resort when there is no wizard or it found nothing: wrap within the page so Tab
			// keeps cycling inside it.
			if (!retVal)
				retVal = this.SelectNextControl(this.ActiveControl, forward, true, true, true);

			return retVal;
		}
		
		/// <summary>Gets or sets the size of the control.</summary>
		/// <value>The <see cref="T:System.Drawing.Size" /> of the control. This designer property is always hidden.</value>
		/// <exception cref="T:System.ArgumentException">The <see cref="P:System.Drawing.Size.Height" /> or <see cref="P:System.Drawing.Size.Width" /> value is less than zero.</exception>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new Size Size
		{
			get => base.Size;
			set => base.Size = value;
		}
		
		/// <summary>Returns a string that represents the current object.</summary>
		/// <returns>A <see cref="T:System.String" /> that represents the current object.</returns>
		public override string ToString()
		{
			// Uses the caption as stored, so a null caption gives just "Page: ".
			return "Page: " + this.pageCaption;
		}

		/// <summary>
		/// Gets a value indicating whether the extended double buffering optimization should be used.
		/// </summary>
		/// <value><c>true</c> if the extended double buffering optimization should be used; otherwise, <c>false</c>.</value>
		protected override bool UseExtendedDoubleBuffering { get { return false; } }
		
		/// <summary>Gets or sets a value indicating whether the control and all its child controls are displayed.</summary>
		/// <value>
		/// 	<c>true</c> if the control is displayed; otherwise, <c>false</c>. This designer property is always hidden.
		/// 	</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new bool Visible
		{
			get => base.Visible;
			set => base.Visible = value;
		}
		
		/// <summary>Gets the <see cref="QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard"/> that contains this page.</summary>
		/// <value>
		/// The <see cref="QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard"/> that contains this <see cref="WizardPage"/>.
		/// </value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public Wizard Wizard
		{
			// Expects the parent chain page, then WizardPageContainer, then Wizard. Any other
			// parent, or none, yields null, and every caller here handles null by acting on the
			// page alone.
			get { return (this.Parent is WizardPageContainer pageContainer ? pageContainer.Parent as Wizard : null); }
		}

		/// <summary>Processes Windows messages.</summary>
		/// <param name="m">The Windows <see cref="T:System.Windows.Forms.Message" /> to process.</param>
		protected override void WndProc(ref Message m)
		{
			// When this message arrives and no child is active yet, the first tab-stop child is
			// selected before base handling. Focus then lands on a real input rather than on the
			// page container.
			if ((m.Msg == (int)WindowsMessageType.WM_SETFOCUS) && (this.ActiveControl == null))
				this.SelectNextControl(null, true, true, true, false);

			base.WndProc(ref m);
		}


		// Properties
		internal static bool IsDefaultPageActive => (WizardPage.defaultPage == null);

		internal static WizardPage DefaultPage => WizardPage.defaultPage;

	}
}
