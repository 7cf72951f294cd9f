using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard;

/// <summary>
/// Provides data for updating the title bar text of a <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Wizard.WizardDialogForm" />.
/// </summary>
public class WizardDialogTitleBarTextEventArgs : EventArgs
{
    /// <summary>
    /// Handlers may replace or extend this; the form shows whatever value is left after the hook
    /// returns.
    /// </summary>
    private string titleBarText;

    /// <summary>
    /// Gets or sets the new text to display in the title bar.
    /// </summary>
    /// <value>A <see cref="T:System.String" /> that represents the new text to display in the title bar.</value>
    public string TitleBarText
    {
        get
        {
            return titleBarText;
        }
        set
        {
            titleBarText = value;
        }
    }

    /// <summary>
    /// Seeded with the form's base title text, so an override that does nothing leaves the base
    /// text unchanged.
    /// </summary>
    internal WizardDialogTitleBarTextEventArgs(string titleBarText)
    {
        this.titleBarText = titleBarText;
    }
}
