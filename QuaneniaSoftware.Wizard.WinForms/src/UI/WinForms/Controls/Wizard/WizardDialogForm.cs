using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard;

/// <summary>
/// Represents a HostedForm that displays the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard" /> control.
/// </summary>
public class WizardDialogForm : DpiAwareForm
{
    /// <summary>
    /// Base title text; never null after the setter, which turns null into an empty string.
    /// </summary>
    private string titleBarText;

    private WizardDialogTitleStyle titleStyle;

    [Category("Design")]
    [Description("The Wizard control that is contained by the WizardDialogForm.")]
    protected global::QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard Wizard;

    private Container components;

    /// <summary>
    /// Gets or sets the text associated with this form.
    /// </summary>
    /// <value>The text associated with this form.</value>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public override string Text
    {
        // Hidden from the designer because the shown title is rebuilt from TitleBarText and
        // TitleStyle by UpdateTitleBarText and would overwrite a stored value.
        get
        {
            return base.Text;
        }
        set
        {
            base.Text = value;
        }
    }

    /// <summary>
    /// Gets or sets the base text to be displayed in the title bar of the Form.
    /// </summary>
    /// <value>The base text to be displayed in the title bar of the Form.</value>
    [Category("Appearance")]
    [DefaultValue("Wizard")]
    [Description("The base text to be displayed in the title bar of the Form.")]
    [Localizable(true)]
    public string TitleBarText
    {
        get
        {
            return titleBarText;
        }
        set
        {
            titleBarText = value ?? string.Empty;
            // Setting either TitleBarText or TitleStyle rebuilds the shown title right away.
            UpdateTitleBarText();
        }
    }

    /// <summary>
    /// Gets or sets the title style of the Form.
    /// </summary>
    /// <value>A value indicating the title style of the Form.</value>
    [Category("Appearance")]
    [DefaultValue(WizardDialogTitleStyle.None)]
    [Description("Specifies how to modify the text in the title bar of the Form.")]
    public WizardDialogTitleStyle TitleStyle
    {
        get
        {
            return titleStyle;
        }
        set
        {
            titleStyle = value;
            UpdateTitleBarText();
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Wizard.WizardDialogForm" /> class.
    /// </summary>
    public WizardDialogForm()
    {
        // Set before InitializeComponent so a title rebuild raised while the wizard is being set
        // up already has a base text to use.
        titleBarText = QuaneniaSoftware.Internal.ResourceStrings.GetString(1454);
        InitializeComponent();
    }

    /// <summary>
    /// Releases the unmanaged resources used by the Form and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
        // Only the designer container is disposed here; the base form disposes its child controls,
        // the wizard included.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void wizard_BackButtonClick(object sender, WizardPageCancelEventArgs e)
    {
        OnBackButtonClick(e);
    }

    private void wizard_CancelButtonClick(object sender, global::System.EventArgs e)
    {
        OnCancelButtonClick(e);
    }

    private void wizard_FinishButtonClick(object sender, global::System.EventArgs e)
    {
        OnFinishButtonClick(e);
    }

    private void wizard_HelpButtonClick(object sender, global::System.EventArgs e)
    {
        OnHelpButtonClick(e);
    }

    private void wizard_LayoutButtons(object sender, WizardLayoutButtonsEventArgs e)
    {
        OnLayoutButtons(e);
    }

    private void wizard_NextButtonClick(object sender, WizardPageCancelEventArgs e)
    {
        OnNextButtonClick(e);
    }

    private void wizard_TitleBarTextSourceChanged(object sender, global::System.EventArgs e)
    {
        UpdateTitleBarText();
    }

    private void wizard_SelectionChanged(object sender, global::System.EventArgs e)
    {
        // The title is rebuilt before the overridable hook runs, so an override already sees the
        // new page's title.
        UpdateTitleBarText();
        OnSelectionChanged(e);
    }

    private void wizard_SelectionChanging(object sender, WizardPageCancelEventArgs e)
    {
        OnSelectionChanging(e);
    }

    /// <summary>
    /// Called when the back button of the wizard is clicked.
    /// </summary>
    /// <param name="e">A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Wizard.WizardPageCancelEventArgs" /> that contains the event data.</param>
    protected virtual void OnBackButtonClick(WizardPageCancelEventArgs e)
    {
    }

    /// <summary>
    /// Called when the cancel button of the wizard is clicked.
    /// </summary>
    /// <param name="e">A <see cref="T:System.EventArgs" /> that contains the event data.</param>
    protected virtual void OnCancelButtonClick(global::System.EventArgs e)
    {
    }

    /// <summary>
    /// Called when the finish button of the wizard is clicked.
    /// </summary>
    /// <param name="e">A <see cref="T:System.EventArgs" /> that contains the event data.</param>
    protected virtual void OnFinishButtonClick(global::System.EventArgs e)
    {
    }

    /// <summary>
    /// Called when the help button of the wizard is clicked.
    /// </summary>
    /// <param name="e">A <see cref="T:System.EventArgs" /> that contains the event data.</param>
    protected virtual void OnHelpButtonClick(global::System.EventArgs e)
    {
    }

    /// <summary>
    /// Called when the wizard lays out its buttons.
    /// </summary>
    /// <param name="e">A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Wizard.WizardLayoutButtonsEventArgs" /> that contains the event data.</param>
    protected virtual void OnLayoutButtons(WizardLayoutButtonsEventArgs e)
    {
    }

    /// <summary>
    /// Called when the next button of the wizard is clicked.
    /// </summary>
    /// <param name="e">A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Wizard.WizardPageCancelEventArgs" /> that contains the event data.</param>
    protected virtual void OnNextButtonClick(WizardPageCancelEventArgs e)
    {
    }

    /// <summary>
    /// Called after the selected page of the wizard has changed.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
    protected virtual void OnSelectionChanged(global::System.EventArgs e)
    {
    }

    /// <summary>
    /// Called before the selected page of the wizard changes.
    /// </summary>
    /// <param name="e">A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Wizard.WizardPageCancelEventArgs" /> that contains the event data.</param>
    protected virtual void OnSelectionChanging(WizardPageCancelEventArgs e)
    {
    }

    /// <summary>
    /// Updates the text displayed in the title bar.
    /// </summary>
    public void UpdateTitleBarText()
    {
        // The rebuilt text always starts from the base text, never from the current title, so
        // repeated calls do not append twice.
        WizardDialogTitleBarTextEventArgs wizardDialogTitleBarTextEventArgs = new WizardDialogTitleBarTextEventArgs(titleBarText);
        // In design mode the style is skipped and the plain base text is shown.
        if (!base.DesignMode)
        {
            OnUpdateTitleBarText(wizardDialogTitleBarTextEventArgs);
        }
        base.Text = wizardDialogTitleBarTextEventArgs.TitleBarText;
    }

    /// <summary>
    /// Builds the text to display in the title bar according to the title style.
    /// </summary>
    /// <param name="e">A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Wizard.WizardDialogTitleBarTextEventArgs" /> that contains the event data.</param>
    protected virtual void OnUpdateTitleBarText(WizardDialogTitleBarTextEventArgs e)
    {
        switch (TitleStyle)
        {
            case WizardDialogTitleStyle.PageCaption:
                {
                    // With no selected page the page-based styles leave the base text unchanged.
                    if (Wizard.SelectedIndex == -1)
                    {
                        break;
                    }
                    // A null page caption counts as empty, so the title is then just the base
                    // text.
                    string pageCaption = ((Wizard.SelectedIndex != -1) ? ((Wizard.SelectedPage.PageCaption != null) ? Wizard.SelectedPage.PageCaption : string.Empty) : string.Empty);
                    // The separator goes in only when both parts are non-empty, so an empty base
                    // or page text never leaves a dangling separator.
                    if (e.TitleBarText.Length > 0 && pageCaption.Length > 0)
                    {
                        e.TitleBarText += QuaneniaSoftware.Internal.ResourceStrings.GetString(1470);
                    }
                    e.TitleBarText += pageCaption;
                    break;
                }
            case WizardDialogTitleStyle.PageDescription:
                {
                    if (Wizard.SelectedIndex == -1)
                    {
                        break;
                    }
                    string text = ((Wizard.SelectedIndex != -1) ? ((Wizard.SelectedPage.PageDescription != null) ? Wizard.SelectedPage.PageDescription : string.Empty) : string.Empty);
                    if (e.TitleBarText.Length > 0 && text.Length > 0)
                    {
                        e.TitleBarText += QuaneniaSoftware.Internal.ResourceStrings.GetString(1470);
                    }
                    e.TitleBarText += text;
                    break;
                }
            case WizardDialogTitleStyle.PageTitleBarText:
                {
                    if (Wizard.SelectedIndex == -1)
                    {
                        break;
                    }
                    string pageTitleBarText = ((Wizard.SelectedIndex != -1) ? ((Wizard.SelectedPage.PageTitleBarText != null) ? Wizard.SelectedPage.PageTitleBarText : string.Empty) : string.Empty);
                    if (e.TitleBarText.Length > 0 && pageTitleBarText.Length > 0)
                    {
                        e.TitleBarText += QuaneniaSoftware.Internal.ResourceStrings.GetString(1470);
                    }
                    e.TitleBarText += pageTitleBarText;
                    break;
                }
            case WizardDialogTitleStyle.Step:
                {
                    // The step is 1-based; the third of five pages gives 3 and 5. Unlike the other
                    // styles, this one runs even with no selection, which shows step 0.
                    string stepText = QuaneniaSoftware.Internal.ResourceStrings.GetString(1480) + (Wizard.SelectedIndex + 1) + QuaneniaSoftware.Internal.ResourceStrings.GetString(1494) + Wizard.Pages.Count;
                    if (e.TitleBarText.Length > 0 && stepText.Length > 0)
                    {
                        e.TitleBarText += QuaneniaSoftware.Internal.ResourceStrings.GetString(1470);
                    }
                    e.TitleBarText += stepText;
                    break;
                }
        }
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        WindowsClassicWizardRenderer renderer = new WindowsClassicWizardRenderer();
        Wizard = new global::QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard(GetType().FullName == QuaneniaSoftware.Internal.ResourceStrings.GetString(1506));
        ((System.ComponentModel.ISupportInitialize)Wizard).BeginInit();
        SuspendLayout();
        Wizard.Dock = DockStyle.Fill;
        Wizard.Location = new Point(0, 0);
        Wizard.Name = QuaneniaSoftware.Internal.ResourceStrings.GetString(1454);
        Wizard.Renderer = renderer;
        Wizard.Size = new Size(534, 361);
        Wizard.TabIndex = 0;
        Wizard.BackButtonClick += wizard_BackButtonClick;
        Wizard.CancelButtonClick += wizard_CancelButtonClick;
        Wizard.FinishButtonClick += wizard_FinishButtonClick;
        Wizard.HelpButtonClick += wizard_HelpButtonClick;
        Wizard.LayoutButtons += wizard_LayoutButtons;
        Wizard.NextButtonClick += wizard_NextButtonClick;
        Wizard.PageSelectionChanged += wizard_TitleBarTextSourceChanged;
        Wizard.SelectionChanged += wizard_SelectionChanged;
        Wizard.SelectionChanging += wizard_SelectionChanging;
        base.ClientSize = new Size(534, 361);
        base.Controls.Add(Wizard);
        base.Name = QuaneniaSoftware.Internal.ResourceStrings.GetString(1614);
        Text = QuaneniaSoftware.Internal.ResourceStrings.GetString(1650);
        ((System.ComponentModel.ISupportInitialize)Wizard).EndInit();
        ResumeLayout(false);
    }
}
