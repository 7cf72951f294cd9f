using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard;

/// <summary>
/// Provides data for a wizard event that uses a <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Wizard.WizardButtonType"></see> enumeration.
/// </summary>
public class WizardButtonEventArgs : EventArgs
{
    /// <summary>
    /// Set once by the internal constructor and never changed afterwards, so handlers can only read
    /// the button type.
    /// </summary>
    private WizardButtonType buttonType;

    /// <summary>
    /// Gets the button type associated with the event.
    /// </summary>
    /// <value>The button type associated with the event.</value>
    public WizardButtonType ButtonType => buttonType;

    /// <summary>
    /// Internal, so only the wizard's own code creates these arguments.
    /// </summary>
    internal WizardButtonEventArgs(WizardButtonType buttonType)
    {
        this.buttonType = buttonType;
    }
}
