using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars;

/// <summary>
/// Represents a simple <see cref="BarCommand"/> whose associated <see cref="BarCommandLink"/> acts like a standard <see cref="Button"/>.
/// </summary>
public class BarButtonCommand : BarCommand, IBarCheckableCommand
{
	private bool _Checkable;
	private string _CheckGroupName;
	private bool _Checked;
	private BarCommandLinkEventHandler _ClickEventHandler;

	/// <summary>
	/// Initializes a new instance of the <see cref="BarButtonCommand"/> class.
	/// </summary>
	/// <param name="category">The category of the text and image.</param>
	/// <param name="name">The name of the command.</param>
	/// <param name="text">The default text of the command.</param>
	/// <param name="imageIndex">The default image list index of the command.</param>
	public BarButtonCommand(string category, string name, string text, int imageIndex)
		: base(category, name, text, imageIndex)
	{
		// The reset order matters. Checkable is cleared before Checked, so the Checked setter sees
		// an uncheckable button and stores false.
		this.ResetCheckable();
		this.ResetChecked();
		this.ResetCheckGroupName();
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BarButtonCommand"/> class.
	/// </summary>
	/// <param name="category">The category of the text and image.</param>
	/// <param name="name">The name of the command.</param>
	/// <param name="text">The default text of the command.</param>
	/// <param name="imageIndex">The default image list index of the command.</param>
	/// <param name="enabled">Whether the command is enabled.</param>
	/// <param name="checkable">Whether the command is checkable.</param>
	/// <param name="isChecked">Whether the command is checked.</param>
	public BarButtonCommand(string category, string name, string text, int imageIndex, bool enabled, bool checkable, bool isChecked)
		: this(category, name, text, imageIndex)
	{
		// Enabled goes through its property, but the two check flags are stored straight into
		// fields. This bypasses the Checked setter, so no Paint request is raised during
		// construction, and isChecked is kept as given even when checkable is false.
		this.Enabled = enabled;
		this._Checkable = checkable;
		this._Checked = isChecked;
	}

	/// <summary>
	/// Resets the <see cref="BarCommand.CanCustomizeKeyboardShortcuts"/> property to its default value.
	/// </summary>
	public override void ResetCanCustomizeKeyboardShortcuts()
	{
		// Allow customization by default
		this.CanCustomizeKeyboardShortcuts = true;
	}

	/// <summary>
	/// Returns a value indicating whether the <see cref="BarCommand.CanCustomizeKeyboardShortcuts"/> property should be persisted.
	/// </summary>
	public override bool ShouldSerializeCanCustomizeKeyboardShortcuts()
	{
		// Only the non-default value, false, is persisted, matching the reset default of true.
		return !this.CanCustomizeKeyboardShortcuts;
	}

	/// <summary>
	/// Gets or sets whether the button is checkable.
	/// </summary>
	[Category("Behavior")]
	[Description("Whether the button is checkable.")]
	public bool Checkable
	{
		get { return this._Checkable; }
		set
		{
			// An unchanged value returns early, so setting Checkable to the value it already has
			// leaves Checked alone.
			if (this._Checkable == value)
				return;
			this._Checkable = value;

			// Force checked state off when set to uncheckable
			if (this._Checkable == false)
				this.Checked = false;
		}
	}

	/// <summary>
	/// Resets the <see cref="Checkable"/> property to its default value.
	/// </summary>
	public virtual void ResetCheckable()
	{
		// This goes through the setter, so resetting also forces Checked off when the button was
		// checkable.
		this.Checkable = false;
	}

	/// <summary>
	/// Returns a value indicating whether the <see cref="Checkable"/> property should be persisted.
	/// </summary>
	public virtual bool ShouldSerializeCheckable()
	{
		// Only true is persisted, because false is the reset default.
		return this.Checkable;
	}

	/// <summary>
	/// Gets or sets whether the button is checked.
	/// </summary>
	[Category("Appearance")]
	[Description("Whether the button is checked.")]
	public bool Checked
	{
		// Checked can only read true while Checkable is true, unless a field was assigned directly
		// by the constructor, by cloning or by XML reading.
		get { return this._Checked; }
		set
		{
			// Enforce rule of disallowing checked when not checkable
			if (this._Checkable == false)
				value = false;

			// Raise events
			if (this._Checked != value)
			{
				// The field is updated before the Paint request is raised, so handlers of that
				// request see the new state.
				this._Checked = value;

				this.OnProcessingRequested(new BarProcessEventArgs(BarProcessFlag.Paint, this));
			}
		}
	}

	/// <summary>
	/// Resets the <see cref="Checked"/> property to its default value.
	/// </summary>
	public virtual void ResetChecked()
	{
		// The setter never raises a Paint request when the stored value is already false.
		this.Checked = false;
	}

	/// <summary>
	/// Returns a value indicating whether the <see cref="Checked"/> property should be persisted.
	/// </summary>
	public virtual bool ShouldSerializeChecked()
	{
		return this.Checked;
	}

	/// <summary>
	/// Gets or sets the name of the check group.
	/// </summary>
	[Category("Behavior")]
	[Description("The name of the check group.")]
	public string CheckGroupName
	{
		// The check group name is stored as given. Null and empty are distinct values, and only
		// null counts as the default.
		get { return this._CheckGroupName; }
		set { this._CheckGroupName = value; }
	}

	/// <summary>
	/// Resets the <see cref="CheckGroupName"/> property to its default value.
	/// </summary>
	public virtual void ResetCheckGroupName()
	{
		this.CheckGroupName = null;
	}

	/// <summary>
	/// Returns a value indicating whether the <see cref="CheckGroupName"/> property should be persisted.
	/// </summary>
	public virtual bool ShouldSerializeCheckGroupName()
	{
		// An empty string is persisted because it differs from null. Only null is skipped.
		return this.CheckGroupName != null;
	}

	/// <summary>
	/// Clones the item into the specified type.
	/// </summary>
	/// <param name="targetType">The type the new item should be cloned to.</param>
	/// <returns>The <see cref="BarCommand"/> and any children cloned to the specified type.</returns>
	protected internal override BarCommand CloneToType(Type targetType)
	{
		// Clone the base
		BarButtonCommand barButtonCommand = (BarButtonCommand)base.CloneToType(targetType);

		// Copy the properties
		barButtonCommand._Checkable = this._Checkable;
		// Fields are copied directly, so the clone raises no Paint request and keeps the check
		// state exactly as it is, without the setter's rule.
		barButtonCommand._CheckGroupName = this._CheckGroupName;
		barButtonCommand._Checked = this._Checked;

		return barButtonCommand;
	}

	/// <summary>
	/// Creates a new <see cref="BarCommandLink"/> to associate with the <see cref="BarCommand"/> created via the <see cref="BarCommand.CreateCommand"/> factory method.
	/// </summary>
	/// <returns>The newly created <see cref="BarCommandLink"/> instance.</returns>
	public override BarCommandLink CreateCommandLink()
	{
		// Each call returns a new link bound to this command, so several links can share one
		// command's check state.
		return new BarButtonLink(this);
	}

	/// <summary>
	/// Raises the <see cref="Click"/> event.
	/// </summary>
	/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
	protected virtual void OnClick(BarCommandLinkEventArgs e)
	{
		// A null handler means no subscribers, so the event is skipped.
		if (this._ClickEventHandler != null)
			this._ClickEventHandler(this, e);
	}

	/// <summary>
	/// Raises the <see cref="Click"/> event.
	/// </summary>
	/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
	public void RaiseClickEvent(BarCommandLinkEventArgs e)
	{
		this.OnClick(e);
	}

	/// <summary>
	/// Called when the <see cref="BarCommand"/> and its properties should be read from an XML file.
	/// </summary>
	/// <param name="serializer">The <see cref="BarLayoutXmlSerializer"/> responsible for serializing and deserializing.</param>
	protected internal override void ReadAttributesFromXml(BarLayoutXmlSerializer serializer)
	{
		// Allow the base to read it's properties
		base.ReadAttributesFromXml(serializer);

		// Attributes are read into the fields directly. A missing attribute keeps the current
		// value, and the setters' rules and Paint request are not applied here.
		this._Checkable = serializer.ReadBooleanAttribute(serializer.Reader.NamespaceURI, AtNetConsts.DeserializationTextCheckable, this._Checkable);
		this._Checked = serializer.ReadBooleanAttribute(serializer.Reader.NamespaceURI, AtNetConsts.DeserializationTextChecked, this._Checked);
		this._CheckGroupName = serializer.ReadStringAttribute(serializer.Reader.NamespaceURI, AtNetConsts.DeserializationTextCheckGroupName, this._CheckGroupName);
	}

	/// <summary>
	/// Called when the <see cref="BarCommand"/> and its properties should be written to an XML file.
	/// </summary>
	/// <param name="serializer">The <see cref="BarLayoutXmlSerializer"/> responsible for serializing and deserializing.</param>
	protected internal override void WriteAttributesToXml(BarLayoutXmlSerializer serializer)
	{
		base.WriteAttributesToXml(serializer);

		// An attribute is written only when its value differs from the default, so missing
		// attributes on read fall back to the current values.
		if (this.ShouldSerializeCheckable())
			serializer.Writer.WriteAttributeString(AtNetConsts.DeserializationTextCheckable, this._Checkable.ToString()); // No defaults
		// Checked is written only when true. Reading back therefore relies on the command's
		// current default when the attribute is absent.
		if (this.ShouldSerializeChecked())
			serializer.Writer.WriteAttributeString(AtNetConsts.DeserializationTextChecked, this._Checked.ToString()); // No defaults
		if (this.ShouldSerializeCheckGroupName())
		{
			serializer.Writer.WriteAttributeString(AtNetConsts.DeserializationTextCheckGroupName, this._CheckGroupName);
		}
	}

	/// <summary>
	/// Occurs when a <see cref="BarCommand"/> is clicked.
	/// </summary>
	[Category("Action")]
	[Description("Occurs when a BarCommand is clicked.")]
	public event BarCommandLinkEventHandler Click
	{
		// Lock-free add: combine with a snapshot and publish it only if the field still holds that
		// snapshot. Otherwise retry with the newer value, so concurrent subscriptions are not
		// lost.
		add
		{
			BarCommandLinkEventHandler handler;
			var d = this._ClickEventHandler;

			do
			{
				handler = d;
				var handler2 = (BarCommandLinkEventHandler)Delegate.Combine(handler, value);
				d = Interlocked.CompareExchange(ref this._ClickEventHandler, handler2, handler);
			}
			while (d != handler);
		}

		// Lock-free remove, using the same compare-and-retry loop as add. Removing a handler that
		// was never added leaves the list unchanged.
		remove
		{
			BarCommandLinkEventHandler handler;
			var d = this._ClickEventHandler;

			do
			{
				handler = d;
				var handler2 = (BarCommandLinkEventHandler)Delegate.Remove(handler, value);
				d = Interlocked.CompareExchange(ref this._ClickEventHandler, handler2, handler);
			}
			while (d != handler);
		}
	}
}
