namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using QuaneniaSoftware.UI.WinForms;

/// <summary>Represents a linked user interface (UI) element that contains a custom <see cref="Control"/> instance.</summary>
[TypeConverter(typeof(BarTextBoxLinkConverter))]
public class BarCustomControlLink : BarCommandLink
{

	// Fields
	private Control control = null;

	/// <summary>Initializes a new instance of the <see cref="BarCustomControlLink"/> class.</summary>
	/// <param name="command">The <see cref="BarCustomControlCommand"/> to which this <see cref="BarCustomControlLink"/> is linked.</param>
	/// <param name="control">The hosted custom <see cref="Control"/>.</param>
	public BarCustomControlLink(BarCustomControlCommand command, Control control): base(command) 
	{
		// Set fields
		this.control = control;
		
		// Initialize
		OnEnabledChanged(EventArgs.Empty);
		// Keeps the hosted control's Enabled in step with the command; the constructor already
		// pushed the initial state above, so this only tracks later changes.
		command.EnabledChanged += new EventHandler(Command_EnabledChanged);
		// Focus events from the hosted control are mirrored onto the link so the bar control's
		// selection follows the real keyboard focus.
		control.GotFocus += new EventHandler(Control_GotFocus);
		control.LostFocus += new EventHandler(Control_LostFocus);
	}

	private void Command_EnabledChanged(object sender, EventArgs e) 
	{
		// Routes through the override, which copies the resolved enabled state onto the hosted
		// control.
		OnEnabledChanged(e);
	}

	private void Control_GotFocus(object sender, EventArgs e) 
	{
		OnGotFocus(e);
		// Calling Focus here makes the bar control select this link when the user clicks straight
		// into the hosted control.
		Focus();
	}

	private void Control_LostFocus(object sender, EventArgs e) 
	{
		OnLostFocus(e);
		// Redraws so the selected look is removed once the hosted control loses focus.
		this.Invalidate(InvalidationLevels.Visual, InvalidationTypes.Default);
	}

	
	/// <summary>
	/// Reparents the hosted control to the nearest ancestor Control in the logical tree. It must be
	/// detached first, so a link that moved between bars never stays under its old parent.
	/// </summary>
	internal void UpdateControlParent() 
	{
		// Unload
		if (control.Parent != null) 
		{
			Control oldControlParent = control.Parent;
			// Layout is suspended around the parent change and resumed without a layout pass, so
			// removing the child does not force an immediate relayout of the old parent.
			oldControlParent.SuspendLayout();
			control.Parent = null;
			oldControlParent.ResumeLayout(false);
		}
		
		// Update visible state
		control.Visible = ControlVisible;

		// Update
		Control controlParent = (Control)((ILogicalTreeNode)this).FindAncestor(typeof(Control));
		// With no Control ancestor, for example before the link is placed on a bar, the hosted
		// control is left without a parent.
		if (controlParent != null) 
		{
			controlParent.SuspendLayout();
			control.Parent = controlParent;
			controlParent.ResumeLayout(false);
		}
	}

	/// <summary>Removes focus from the <see cref="BarCustomControlLink"/>.</summary>
	public virtual void Blur() 
	{
		this.Blur(true);
	}

	/// <summary>Removes focus from the <see cref="BarCustomControlLink"/>.</summary>
	/// <param name="moveFocus">Whether to transition focus to the next control on the host form.</param>
	public void Blur(bool moveFocus) 
	{
		// Clears the bar selection only when this link holds it, so another link's selection is
		// kept.
		IBarControl barControl = this.BarControl;
		if (barControl?.SelectedCommandLink == this) barControl.SelectedCommandLink = null;
		if (moveFocus) 
		{
			// A null bar control or manager makes this null, and the fallback at the end is used
			// instead.
			Control hostContainerControl = ((IBarObject)barControl)?.BarManager?.HostContainerControl;
			if (hostContainerControl != null)
			{
				if (hostContainerControl is Form asForm)
				{
					// Redirect focus to the active child if the form is an MDI parent
					if (asForm.ActiveMdiChild != null) 
					{
						// In an MDI parent the focus moves into the active child, since the parent
						// form itself holds no useful focus target.
						asForm.ActiveMdiChild.SelectNextControl(asForm.ActiveMdiChild, true, true, true, false);
						return;
					}
				}

				// If the first control is a user control, use it as the starting container
				if (hostContainerControl.Controls.Count > 0 && hostContainerControl.Controls[0].Name.ToLower().IndexOf("usercontrol") != -1) 
				{
					// Redirect focus to the container
					hostContainerControl.Controls[0].SelectNextControl(hostContainerControl.Controls[0], true, true, true, false);
					return;
				}

				// Redirect focus to the container
				hostContainerControl.SelectNextControl(hostContainerControl, true, true, true, false);
				return;
			}
			// Reached only when no host container is known; gives focus to whatever currently
			// parents the hosted control, if anything.
			this.control?.Parent?.Focus();
		}
	}

	/// <summary>Gets the hosted control.</summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Control Control => 
		this.control;

	
	/// <summary>Gets a value indicating whether the hosted control of a <see cref="BarCustomControlLink"/> is visible.</summary>
    protected virtual bool ControlVisible
	{
		get
		{
			// Hide when visibility is off
			if (!this.VisibleCore)
				return false;

			// In customize mode we might hide
			IBarControl barControl = this.BarControl;
			if (barControl != null) 
			{
				if (barControl.InCustomizeMode) 
				{
					// Check design mode
					BarManager manager = ((IBarObject)barControl).BarManager;
                    // The control is hidden only when customize mode and the manager's design mode
                    // are both on; customize mode alone keeps it visible.
                    if (manager?.DesignModeInternal ?? false)
                        return false;
                }
			}

			// Otherwise visible
			return true;
		}
	}
	/// <summary>Releases the unmanaged resources and optionally disposes of the managed resources used by the <see cref="BarCustomControlLink"/>.</summary>
	/// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
	protected override void Dispose(bool disposing)
	{
		if (disposing) 
		{
			// Unhooks from the command before base disposal while CommandCore is still reachable;
			// the command can outlive this link, and the handler would keep it alive.
			CommandCore.EnabledChanged -= new EventHandler(Command_EnabledChanged);
		}

		// Call base
		base.Dispose (disposing);

		// Check if disposing
		if (disposing && control != null) 
		{
			control.GotFocus -= new EventHandler(Control_GotFocus);
			control.LostFocus -= new EventHandler(Control_LostFocus);
			// Detaching the parent removes the hosted control from the bar's window, but the
			// control itself is not disposed here.
			control.Parent = null;
			control = null;
		}
	}

	
	/// <summary>Gives the <see cref="BarCustomControlLink"/> the input focus.</summary>
	public virtual void Focus() 
	{
		// Check if enabled
		if (this.CommandCore.Enabled) 
		{
			// Focus contained control
			if (control != null) 
			{
				// Skips the call when already focused to avoid re-raising focus events, and when
				// hidden since a hidden control cannot take focus.
				if (!control.Focused && control.Visible)
					control.Focus();
			}

			// Connect to active bar control so that keys are processed
			IBarControl barControl = this.BarControl;
			if (barControl != null) 
			{
				// Registers this bar control as active so keystrokes are routed through the bar
				// while the hosted control has focus.
				BarPopupManager.Instance.SetActiveBarControl(null, barControl);

				// Set bar control focus to self
				barControl.SelectedCommandLink = this;
			}

			// Exit
			base.Invalidate(InvalidationLevels.Visual, InvalidationTypes.Default);
		}
	}
	
	/// <summary>Raises the <see cref="BarCommandLink.EnabledChanged"/> event.</summary>
	/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
	protected override void OnEnabledChanged(EventArgs e) 
	{
		base.OnEnabledChanged(e);

		// Update enabled state
		control.Enabled = this.GetEnabled();
	}

	/// <summary>Occurs after the control acquires focus.</summary>
	/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
	protected virtual void OnGotFocus(EventArgs e)
	{
	}

	/// <summary>Occurs after the control loses focus.</summary>
	/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
	protected virtual void OnLostFocus(EventArgs e)
	{
	}

	/// <summary>Raises the <see cref="BarCommandLink.ParentChanged"/> event.</summary>
	protected override void OnParentChanged() 
	{
		// Call base
		base.OnParentChanged();

		// Update parent
		UpdateControlParent();
	}

	
	/// <summary>Gets or sets a value indicating whether the <see cref="BarCommandLink"/> is visible.</summary>
	/// <value>
	/// <see langword="true"/> if the <see cref="BarCommandLink"/> is visible; otherwise,<see langword="false"/>.
	/// The default is <see langword="true"/>.
	/// </value>
	/// <remarks>
	/// This property is overridden to update the visibility of the contained <see cref="System.Windows.Forms.Control"/>.
	/// </remarks>
	protected internal override bool VisibleCore
	{
		get
		{
			return base.VisibleCore;
		}
		set
		{
			// Check if still the same
			if (base.VisibleCore == value)
				return;

			// Set field
			base.VisibleCore = value;

			// Update control visible
			control.Visible = this.ControlVisible;
		}
	}
	}
}
