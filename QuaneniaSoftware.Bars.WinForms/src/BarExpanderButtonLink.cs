namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using QuaneniaSoftware.UI.WinForms;
	using System.Diagnostics;
    using Forms = System.Windows.Forms;

/// <summary>Represents a linked user interface (UI) element that can display a pop-up menu you associate with a <see cref="BarExpanderButtonCommand"/>.</summary>
[TypeConverter(typeof(BarExpanderButtonLinkConverter))]
public class BarExpanderButtonLink : BarCommandLink, IBarPopupCommandLink
{
	// Fields
	private bool clickCanceled = false;
	/// <summary>
	/// Undefined means the value comes from the command; True or False override it for this link
	/// only.
	/// </summary>
	private DefaultableBoolean useToolBarStyleForPopupMenu = DefaultableBoolean.Undefined;

	/// <summary>Initializes a new instance of the <see cref="BarExpanderButtonLink"/> class.</summary>
	/// <param name="command">The <see cref="BarExpanderButtonCommand"/> to which this <see cref="BarExpanderButtonLink"/> is linked.</param>
	public BarExpanderButtonLink(BarExpanderButtonCommand command): base(command) 
	{
		// Sets the field to Undefined, which ShouldSerialize treats as the value that is not
		// persisted.
		this.ResetUseToolBarStyleForPopupMenu();
	}

	/// <summary>Gets a value indicating whether the popup item can pop up in customize mode.</summary>
	/// <returns><see langword="true"/> if the popup item can pop up is customize mode; otherwise, <see langword="false" />.</returns>
	bool IBarPopupCommandLink.CanPopupInCustomizeMode => 
		false;

	/// <summary>Gets a value indicating whether this link has the ability to tear-off.</summary>
    /// <returns><see langword="true"/> if the link can tear-off; otherwise, <see langword="false" />.</returns>
    bool IBarPopupCommandLink.CanTearOff => false;

	/// <summary>Gets the <see cref="BarCommandLink"/> instances in the popup.</summary>
	/// <returns>A <see cref="BarCommandLinkCollection"/> instance.</returns>
	BarCommandLinkCollection IBarPopupCommandLink.CommandLinks => 
		this.Command.CommandLinks;

	/// <summary>Shows the drop-down menu.</summary>
	/// <returns><see langword="true"/> if the drop-down menu is shown; otherwise, <see langword="false" />.</returns>
	bool IBarPopupCommandLink.ShowPopup() 
	{
        // Check if disabled
        if (!GetEnabled())
            return false;

		// Show popup
		if (this.HasActivePopup)
			return false;
		// A popup can only open from a link placed on a bar control; a detached link reports
		// failure.
		if (this.BarControl != null)
		{
			// Returns true once the popup event is raised, which OnMouseDown stores to cancel the
			// click that opened the popup.
			this.Process(new BarProcessEventArgs(BarProcessFlag.RaiseCommandPopupEvent, this));
			return true;
		}

        // Could not show popup
        return false;
	}

	/// <summary>Gets the string key of the tool window used to host this command link when it is torn-off from its parent <see cref="IBarControl"/>.</summary>
	/// <value>A <see cref="string"/> that represents a tool window key.</value>
	string IBarPopupCommandLink.TearOffDockableToolBarKey =>
		null;


	/// <summary>Gets a value indicating whether to use toolbar style for popup menu implementation.</summary>
	/// <value>A <see cref="Boolean"/> value.</value>
	bool IBarPopupCommandLink.UseToolBarStyleForPopupMenu
	{
		get
		{
			// Check if not defined
			switch (this.useToolBarStyleForPopupMenu)
			{
				// An explicit link setting wins; Undefined falls back to the command's own
				// setting.
				case DefaultableBoolean.True:
					return true;
				case DefaultableBoolean.False:
					return false;
				default:
					// Return option for this command
					return this.Command.UseToolBarStyleForPopupMenu;
			}
		}
	}
	
	/// <summary>Returns a copy of the <see cref="BarCommandLink"/>.</summary>
	/// <returns>A new <see cref="BarCommandLink"/> that is a copy of this instance.</returns>
	public override BarCommandLink Clone() 
	{
		// Call base
		BarExpanderButtonLink clone = (BarExpanderButtonLink)base.Clone();
		// Base Clone does not know this field, so it is copied here to keep the override on the
		// copy.
		clone.useToolBarStyleForPopupMenu = this.useToolBarStyleForPopupMenu;

		// Return
		return clone;
	}

	/// <summary>Gets the <see cref="BarExpanderButtonCommand"/> to which this <see cref="BarExpanderButtonLink"/> is associated.</summary>
	/// <value>A <see cref="BarExpanderButtonCommand"/> instance.</value>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public BarExpanderButtonCommand Command => 
		(BarExpanderButtonCommand)this.CommandCore;
	
	/// <summary>Gets the element&apos;s current draw state.</summary>
	/// <returns>A <see cref="UIElementDrawState"/> that indicates the element&apos;s current draw state.</returns>
	public UIElementDrawState GetDrawState()
	{
		UIElementDrawState state = UIElementDrawState.Normal;
		IBarControl barControl = this.BarControl;
		bool isSelected = (barControl?.SelectedCommandLink == this);
		// Hover and pressed states show only on a popup bar or on the top-level bar, and only
		// while no other link is selected, so a menu bar does not light up under an open popup.
		bool paintCommandStates = (barControl != null)
			&& (barControl.IsOnPopup 
				|| (BarPopupManager.Instance.GetTopLevelBarControl() == null) 
				|| (BarPopupManager.Instance.GetTopLevelBarControl() == barControl))
			&& (isSelected 
				|| (barControl.SelectedCommandLink == null));

		// Render as disabled
		if (!this.GetEnabled()) 
			state |= UIElementDrawState.Disabled;

		// Skip if we are displaying in customize mode
		if (barControl?.InCustomizeMode ?? false) 
			return state;

		// Render as selected
		if (isSelected)
			state |= UIElementDrawState.Selected;

		// Render hover state
		if (paintCommandStates && ((IInputElement)this).IsMouseDirectlyOver)
			state |= UIElementDrawState.Hover;

		// Render pressed state
		if (paintCommandStates && ((IInputElement)this).IsMouseCaptured)
			state |= UIElementDrawState.Pressed;

		// Return
		return state;
	}

	/// <summary>Returns a value indicating whether an Action bar command link is different from a default configuration.</summary>
	/// <param name="defaultCommandLink">The default <see cref="BarCommandLink"/> instance to compare to.</param>
	/// <returns>
	/// <see langword="true" /> if the Action bar command link is different from the default configuration; otherwise, <see langword="false" />.
	/// </returns>
	protected internal override bool IsDifferentFromDefault(BarCommandLink defaultCommandLink) 
	{
		if (base.IsDifferentFromDefault(defaultCommandLink))
			return true;
		// The cast assumes the default link is of this same type, as the XML writer below also
		// does.
		if (this.useToolBarStyleForPopupMenu != ((BarExpanderButtonLink)defaultCommandLink).useToolBarStyleForPopupMenu)
			return true;
		return false;
	}

	/// <summary>Raises the <see cref="Control.MouseDown"/> event.</summary>
	/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
	protected override void OnMouseDown(Forms.MouseEventArgs e) 
	{
		// Reset
		this.clickCanceled = false;
		// Only left clicks inside the bounds reset the popup logic; other buttons still reach the
		// base handler.
		if (base.Bounds.Contains(e.X, e.Y) && e.Button == Forms.MouseButtons.Left) 
		{
			// Cancel the click in customize mode if the popup can't be shown there
			if ((!this.IsClickableInCustomizeMode || !((IBarPopupCommandLink)this).CanPopupInCustomizeMode)
				&& (this.BarControl?.InCustomizeMode ?? false))
			{
				// This link never pops up in customize mode, so the click is always cancelled
				// there and the base handles the drag.
				this.clickCanceled = true;
			}
			else
			{
				// Attempt to pop up
				this.clickCanceled = ((IBarPopupCommandLink)this).ShowPopup();
			}
		}
		base.OnMouseDown(e);
	}
	
	/// <summary>Raises the <see cref="Control.MouseEnter"/> event.</summary>
	/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
	protected override void OnMouseEnter(Forms.MouseEventArgs e) 
	{
		// Auto-pop-up if needed
		if (this.GetEnabled()) 
		{
			IBarControl barControl = this.BarControl;
			// Menu bar style: while one popup is open, moving over another expander switches the
			// open popup to this one.
			if (barControl != null && barControl is MenuBar && !barControl.InCustomizeMode) 
			{
				IBarControl childPopupBarControl = BarPopupManager.Instance.GetChildPopup(barControl);
				if (childPopupBarControl != null && childPopupBarControl.OwnerCommandLink != this) 
					((IBarPopupCommandLink)this).ShowPopup();
			}
		}

		// Chain
		base.OnMouseEnter(e);
	}
	
	/// <summary>Raises the <see cref="Control.MouseUp"/> event.</summary>
	/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
	protected override void OnMouseUp(Forms.MouseEventArgs e) 
	{
		// Call base
		base.OnMouseUp(e);

		// Disable click if the popup triggered it open to begin with
		if (this.clickCanceled) 
		{
			// Ignores the mouse-up of the press that opened the popup, otherwise it would close
			// the popup at once.
			this.clickCanceled = false;
			return;
		}
				
		// Check if clicking this will close popup
		if (base.Bounds.Contains(e.X, e.Y) && e.Button == Forms.MouseButtons.Left) 
		{
			IBarControl barControl = this.BarControl;
			// A second click on an open popup's owner on the top-level bar closes the popup.
			if (barControl != null && barControl == BarManager.GetTopLevelBarControl(barControl) && !barControl.InCustomizeMode && this.GetEnabled() && this.HasActivePopup)
				BarPopupManager.Instance.CloseChildPopup(barControl, BarPopupCloseReason.ApplicationClicked, true, false);
		}
	}
	
	/// <summary>Paints the <see cref="BarCommandLink"/> using the specified <see cref="PaintEventArgs"/>.</summary>
	/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
	protected override void OnRender(Forms.PaintEventArgs e) 
	{
		IBarRenderer renderer = this.RendererResolved;
		if (renderer != null) 
		{
			// The selection border is drawn after the button so it stays on top.
			renderer.DrawExpanderButtonLink(e, this.Bounds, this);
			renderer.DrawCommandLinkSelectionBorder(e, this.Bounds, this);
		}
	}
	
	/// <summary>Reads the attributes of a <see cref="BarLayoutXmlSerializer" /> which represents this object.</summary>
	/// <param name="serializer">The <see cref="BarLayoutXmlSerializer" /> containing the data.</param>
	protected internal override void ReadAttributesFromXml(BarLayoutXmlSerializer serializer) 
	{
		// Call base
		base.ReadAttributesFromXml(serializer);

		// Read attributes
		this.useToolBarStyleForPopupMenu = serializer.ReadDefaultableBooleanAttribute("defaultUseToolBarStyleForPopupMenu", "useToolBarStyleForPopupMenu", this.useToolBarStyleForPopupMenu);
	}
	
	/// <summary>Whether to display the popup menu using a toolbar style.</summary>
	[Category("Appearance")]
	[Description("Whether to display the popup menu using a toolbar style.")]
	public DefaultableBoolean UseToolBarStyleForPopupMenu
	{
		get
		{
			return this.useToolBarStyleForPopupMenu;
		}
		set
		{
			this.useToolBarStyleForPopupMenu = value;
		}
	}

	/// <summary>Resets the <see cref="UseToolBarStyleForPopupMenu"/> property to its default value.</summary>
	public virtual void ResetUseToolBarStyleForPopupMenu() 
	{
		// Set property
		this.UseToolBarStyleForPopupMenu = DefaultableBoolean.Undefined;
	}
	
	/// <summary>Determines whether the <see cref="UseToolBarStyleForPopupMenu"/> property is persisted.</summary>
	/// <returns><see langword="true"/> if the property is persisted; otherwise, <see langword="false"/>.</returns>
	public virtual bool ShouldSerializeUseToolBarStyleForPopupMenu() 
	{
		// Check value
		return (this.UseToolBarStyleForPopupMenu != DefaultableBoolean.Undefined);
	}
	
	/// <summary>Writes the attributes of this bar object to a <see cref="BarLayoutXmlSerializer" />.</summary>
	/// <param name="serializer">The <see cref="BarLayoutXmlSerializer" /> containing the data.</param>
	/// <param name="defaultCommandLink">The default <see cref="BarCommandLink"/> instance to compare to.</param>
	protected internal override void WriteAttributesToXml(BarLayoutXmlSerializer serializer, BarCommandLink defaultCommandLink) 
	{
		// Call base
		base.WriteAttributesToXml(serializer, defaultCommandLink);

		// Write attributes
		if (defaultCommandLink != null) 
		{
			// With a default link, only a difference from it is written. Without one, any value
			// other than Undefined is written.
			if (this.useToolBarStyleForPopupMenu != ((BarExpanderButtonLink)defaultCommandLink).useToolBarStyleForPopupMenu) 
				serializer.Writer.WriteAttributeString("useToolBarStyleForPopupMenu", this.useToolBarStyleForPopupMenu.ToString());
		}
		else if (this.ShouldSerializeUseToolBarStyleForPopupMenu()) 
			serializer.Writer.WriteAttributeString("useToolBarStyleForPopupMenu", this.useToolBarStyleForPopupMenu.ToString());
	}
	}
}
