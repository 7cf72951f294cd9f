using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Controls.Wizard;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// A wizard button.
/// </summary>
internal class WizardCommandButton : Button
{
    /// <summary>
    /// The type is kept so mouse enter and leave notifications can tell the wizard which button the
    /// pointer is over.
    /// </summary>
    private readonly WizardButtonType buttonType;

    private readonly CommandLink commandLink;

    /// <summary>
    /// Initializes a new instance of the <see cref="T:QuaneniaSoftware.Internal.WizardCommandButton" /> class.
    /// </summary>
    public WizardCommandButton(WizardButtonType wizardButtonType, CommandLink commandLink, bool causesValidation, int tabIndex, string text)
    {
        buttonType = wizardButtonType;
        this.commandLink = commandLink;
        CausesValidation = causesValidation;
        TabIndex = tabIndex;
        Text = text;
        // Fixed size in pixels, 75 by 23; the wizard's button layout may later move the button but
        // this sets its starting size.
        Size = new Size(75, 23);
        // Only Cancel and Finish get a DialogResult, so clicking them closes a modal host form;
        // Back, Next and Help leave it at None and return early.
        if (wizardButtonType == WizardButtonType.Cancel)
        {
            DialogResult = DialogResult.Cancel;
        }
        else
        {
            if (wizardButtonType != WizardButtonType.Finish)
            {
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }

    /// <summary>
    /// Gets the command link object.
    /// </summary>
    public CommandLink GetCommandLink()
    {
        return commandLink;
    }

    /// <summary>
    /// Handles the <see cref="E:System.Windows.Forms.Control.Click" /> event.
    /// </summary>
    protected override void OnClick(EventArgs e)
    {
        base.OnClick(e);
        // Runs after the base click so Click handlers fire first. Wizard is null when the button
        // is not parented directly to a wizard, and this call would then throw.
        Wizard.RaiseCommand(commandLink.Command);
    }

    /// <summary>
    /// Handles the <see cref="E:System.Windows.Forms.Control.MouseEnter" /> event.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
    protected override void OnMouseEnter(EventArgs e)
    {
        base.OnMouseEnter(e);
        // Enter and leave both build a fresh args object carrying this button's type; the same
        // null-parent rule as the click applies.
        Wizard.DoButtonMouseEnter(new WizardButtonEventArgs(buttonType));
    }

    /// <summary>
    /// Handles the <see cref="E:System.Windows.Forms.Control.MouseLeave" /> event.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        Wizard.DoButtonMouseLeave(new WizardButtonEventArgs(buttonType));
    }

    /// <summary>
    /// Gets a reference to the wizard.
    /// </summary>
    /// <value>A reference to the wizard.</value>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public global::QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard Wizard => Parent as global::QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard;
}
