using System;
using System.ComponentModel;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Wizard;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// A collection of controls.
/// </summary>
internal class WizardControlCollection : Control.ControlCollection
{
    /// <summary>
    /// The owning wizard, also passed to the base collection as its owner control.
    /// </summary>
    private readonly global::QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard wizard;

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public global::QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard Wizard => wizard;

    internal WizardControlCollection(global::QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard control)
        : base(control)
    {
        wizard = control;
    }

    /// <summary>
    /// Adds the specified control to the end of the collection.
    /// </summary>
    /// <param name="value">The <see cref="T:System.Windows.Forms.Control" /> to add to the collection.</param>
    /// <exception cref="T:System.ArgumentException">The new element is a <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Wizard.WizardPage" />.</exception>
    public override void Add(Control value)
    {
        // Pages are rejected here, so they must be added through the wizard's own page handling
        // rather than its Controls collection; any other control is added normally.
        if (value is WizardPage)
        {
            throw new ArgumentException(ResourceStrings.GetString(1048));
        }
        base.Add(value);
    }
}
