using System;
using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard;

/// <summary>
/// Provides data for a wizard layout event.
/// </summary>
public class WizardLayoutButtonsEventArgs : EventArgs
{
    /// <summary>
    /// All locations start at (0, 0) because the constructor leaves them unset; whoever raises the
    /// layout event must fill them in before handlers read them.
    /// </summary>
    private Point backButtonLocation;

    private Point cancelButtonLocation;

    private Point finishButtonLocation;

    private Point helpButtonLocation;

    private Point nextButtonLocation;

    /// <summary>
    /// Gets or sets the back button location.
    /// </summary>
    /// <value>The back button location.</value>
    public Point BackButtonLocation
    {
        get
        {
            return backButtonLocation;
        }
        set
        {
            backButtonLocation = value;
        }
    }

    /// <summary>
    /// Gets or sets the cancel button location.
    /// </summary>
    /// <value>The cancel button location.</value>
    public Point CancelButtonLocation
    {
        get
        {
            return cancelButtonLocation;
        }
        set
        {
            cancelButtonLocation = value;
        }
    }

    /// <summary>
    /// Gets or sets the finish button location.
    /// </summary>
    /// <value>The finish button location.</value>
    public Point FinishButtonLocation
    {
        get
        {
            return finishButtonLocation;
        }
        set
        {
            finishButtonLocation = value;
        }
    }

    /// <summary>
    /// Gets or sets the help button location.
    /// </summary>
    /// <value>The help button location.</value>
    public Point HelpButtonLocation
    {
        get
        {
            return helpButtonLocation;
        }
        set
        {
            helpButtonLocation = value;
        }
    }

    /// <summary>
    /// Gets or sets the next button location.
    /// </summary>
    /// <value>The next button location.</value>
    public Point NextButtonLocation
    {
        get
        {
            return nextButtonLocation;
        }
        set
        {
            nextButtonLocation = value;
        }
    }

    internal WizardLayoutButtonsEventArgs()
    {
    }
}
