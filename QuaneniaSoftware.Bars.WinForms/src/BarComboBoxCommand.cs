using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Threading;
using System.Xml;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars;

/// <summary>
/// Represents a <see cref="BarCommand"/> whose associated <see cref="BarCommandLink"/> acts as a combo box.
/// </summary>
public class BarComboBoxCommand : BarCustomControlCommand
{
	/// <summary>
	/// Represents the items collection in a combo box.
	/// </summary>
	public class ObjectCollection : ArrayList
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectCollection"/> class.
		/// </summary>
		public ObjectCollection()
		{
		}

		/// <summary>
		/// Returns true when every item is a string, and also when the collection is empty. A null
		/// item is not a string, so one null makes this false.
		/// </summary>
		internal bool ItemsAreStrings
		{
			get
			{
				foreach (var objItem in this)
					if (!(objItem is string))
						return false;
				return true;
			}
		}
	}

	/// <summary>
	/// A value of -1 means no explicit drop-down width. The setter clamps anything lower up to -1.
	/// </summary>
	private int _DropDownWidth = -1;
	private ObjectCollection _Items;
	/// <summary>
	/// A value of -1 means no selection. Any other value is an index into Items.
	/// </summary>
	private int _SelectedIndex = -1;
	private BarComboBoxCommandStyle _Style;

	private BarCommandLinkEventHandler _ClickEventHandler;
	private EventHandler _SelectedIndexChangedEventHandler;
	private EventHandler _StyleChangedEventHandler;

	/// <summary>
	/// Initializes a new instance of the <see cref="BarComboBoxCommand"/> class.
	/// </summary>
	/// <param name="category">The category of the text and image.</param>
	/// <param name="name">The name of the command.</param>
	/// <param name="text">The default text of the command.</param>
	/// <param name="imageIndex">The default image list index of the command.</param>
	public BarComboBoxCommand(string category, string name, string text, int imageIndex)
		: base(category, name, text, imageIndex)
	{
		// The selected index is not reset here. It starts at -1 from its field initializer.
		this.ResetDropDownWidth();
		this.ResetStyle();
	}

	/// <summary>
	/// Reads a single item of the command from the XML and adds it to the items collection.
	/// </summary>
	/// <param name="serializer">The <see cref="BarLayoutXmlSerializer"/> responsible for serializing and deserializing.</param>
	private void ReadItemsFromXml(BarLayoutXmlSerializer serializer)
	{
		// Each Item element adds one entry. A missing text attribute adds an empty string, so the
		// item count still matches the number of elements.
		string sItem = null;

		// Read attributes
		sItem = serializer.ReadStringAttribute(AtNetConsts.DeserializationTextItem, AtNetConsts.DeserializationTextText, string.Empty);
		this.Items.Add(sItem);

		// A self-closing Item element has no children to skip, so reading stops here.
		if (serializer.Reader.IsEmptyElement)
			return;

		// Read children
		int initialDepth = serializer.Reader.Depth;
		// The loop leaves the reader on the last node inside the item. The caller's own Read then
		// moves past it.
		serializer.Reader.Read();
		while ((!serializer.Reader.EOF) && (serializer.Reader.Depth > initialDepth))
		{
			// Read child item
			if (serializer.Reader.NodeType == XmlNodeType.Element)
			{
				// Item elements accept no child elements. Any nested element throws through the
				// serializer.
				switch (serializer.Reader.Name)
				{
					default:
						serializer.ThrowUnrecognizedTagException(AtNetConsts.DeserializationTextItem);
						break;
				}
			}
			serializer.Reader.Read();
		}
	}

	/// <summary>
	/// Reads the items collection of the command from the XML.
	/// </summary>
	/// <param name="serializer">The <see cref="BarLayoutXmlSerializer"/> responsible for serializing and deserializing.</param>
	private void ReadItemsCollectionFromXml(BarLayoutXmlSerializer serializer)
	{
		// A self-closing Items element yields an empty collection.
		if (!serializer.Reader.IsEmptyElement)
		{
			// Read children
			int initialDepth = serializer.Reader.Depth;
			// This steps off the start tag. The loop then runs while nodes are deeper than Items,
			// stopping at its end tag or at end of file.
			serializer.Reader.Read();
			while ((!serializer.Reader.EOF) && (serializer.Reader.Depth > initialDepth))
			{
				if (serializer.Reader.NodeType == XmlNodeType.Element)
				{
					switch (serializer.Reader.Name)
					{
						case AtNetConsts.DeserializationTextItem:
							// Items are appended in document order, so their indices on read match
							// the write order.
							this.ReadItemsFromXml(serializer);
							break;
						default:
							serializer.ThrowUnrecognizedTagException(AtNetConsts.DeserializationTextItems);
							break;
					}
				}

				// Always read
				serializer.Reader.Read();
			}
		}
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
	/// Clones the item into the specified type.
	/// </summary>
	/// <param name="targetType">The type the new item should be cloned to.</param>
	/// <returns>The <see cref="BarCommand"/> and any children cloned to the specified type.</returns>
	protected internal override BarCommand CloneToType(Type targetType)
	{
		// Clone the base
		BarComboBoxCommand barComboBoxCommand = (BarComboBoxCommand)base.CloneToType(targetType);

		// Copy the properties
		barComboBoxCommand._DropDownWidth = this._DropDownWidth;
		// Items, selected index, width and style are copied field by field, so the clone raises no
		// change events, and the selected index points into the copied items.
		barComboBoxCommand.Items.AddRange(this.Items);
		barComboBoxCommand._SelectedIndex = this._SelectedIndex;
		barComboBoxCommand._Style = this._Style;

		return barComboBoxCommand;
	}

	/// <summary>
	/// Creates a new <see cref="BarCommandLink"/> to associate with the <see cref="BarCommand"/> created via the <see cref="BarCommand.CreateCommand"/> factory method.
	/// </summary>
	/// <returns>The newly created <see cref="BarCommandLink"/> instance.</returns>
	public override BarCommandLink CreateCommandLink()
	{
		// Each call creates a new combo box link bound to this command.
		return new BarComboBoxLink(this);
	}

	/// <summary>
	/// Gets or sets the width of the drop-down portion of the combo box.
	/// </summary>
	/// <value>The width, in pixels, of the drop-down portion of the combo box.</value>
	[Category("Appearance")]
	[Description("The width of the ComboBox drop-down.")]
	public int DropDownWidth
	{
		get { return this._DropDownWidth; }
		set
		{
			// Clamped so -1 is the lowest value. For example, -5 is stored as -1 and 200 is kept
			// as 200.
			this._DropDownWidth = Math.Max(-1, value);
		}
	}

	/// <summary>
	/// Resets the <see cref="DropDownWidth"/> property to its default value.
	/// </summary>
	public virtual void ResetDropDownWidth()
	{
		this.DropDownWidth = -1;
	}

	/// <summary>
	/// Returns a value indicating whether the <see cref="DropDownWidth"/> property should be persisted.
	/// </summary>
	public virtual bool ShouldSerializeDropDownWidth()
	{
		return (this.DropDownWidth != -1);
	}

	/// <summary>
	/// Gets the collection of items contained in the combo box.
	/// </summary>
	/// <remarks>The <b>Items</b> property returns an object of type <see cref="ObjectCollection"/>, which represents a collection of items that stores each item as its own object.</remarks>
	[Category("Data")]
	[Description("The collection of items for the combobox.")]
	[Editor("System.Windows.Forms.Design.ListControlStringCollectionEditor, System.Design", typeof(UITypeEditor))]
	[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
	public ObjectCollection Items
	{
		get
		{
			// The collection is created on first access. Code that must not allocate checks the
			// field for null instead.
			if (this._Items == null)
				this._Items = new ObjectCollection();
			return this._Items;
		}
	}

	/// <summary>
	/// Raises the <see cref="Click"/> event.
	/// </summary>
	/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
	protected virtual void OnClick(BarCommandLinkEventArgs e)
	{
		if (this._ClickEventHandler != null)
			this._ClickEventHandler(this, e);
	}

	/// <summary>
	/// Raises the <see cref="SelectedIndexChanged"/> event.
	/// </summary>
	/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
	protected virtual void OnSelectedIndexChanged(EventArgs e)
	{
		// A null handler means no subscribers, so the event is skipped.
		if (this._SelectedIndexChangedEventHandler != null)
			this._SelectedIndexChangedEventHandler(this, e);
	}

	/// <summary>
	/// Raises the <see cref="StyleChanged"/> event.
	/// </summary>
	/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
	protected virtual void OnStyleChanged(EventArgs e)
	{
		if (this._StyleChangedEventHandler != null)
			this._StyleChangedEventHandler(this, e);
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

		// Read values go straight into the fields. A missing attribute keeps the current value,
		// and the width is not clamped here.
		this._DropDownWidth = serializer.ReadIntegerAttribute(serializer.Reader.NamespaceURI, AtNetConsts.DeserializationTextDropDownWidth, this._DropDownWidth);
		// A missing style attribute falls back to the current style's name. Enum.Parse throws on a
		// name that is not a member of the style enum, and it matches case-sensitively.
		this._Style = (BarComboBoxCommandStyle)Enum.Parse(typeof(BarComboBoxCommandStyle), serializer.ReadStringAttribute(serializer.Reader.NamespaceURI, AtNetConsts.DeserializationTextStyle, this._Style.ToString()));
	}

	/// <summary>
	/// Called when the <see cref="BarCommand"/> and its child elements should be read from an XML file.
	/// </summary>
	/// <param name="serializer">The <see cref="BarLayoutXmlSerializer"/> responsible for serializing and deserializing.</param>
	protected internal override void ReadElementFromXml(BarLayoutXmlSerializer serializer)
	{
		// Clear any existing items
		if (this._Items != null)
			this._Items.Clear();

		// Read Command element
		if (serializer.Reader.Name == AtNetConsts.DeserializationTextItems)
			this.ReadItemsCollectionFromXml(serializer);
		else
			base.ReadElementFromXml(serializer);
	}

	/// <summary>
	/// Called when the <see cref="BarCommand"/> and its properties should be written to an XML file.
	/// </summary>
	/// <param name="serializer">The <see cref="BarLayoutXmlSerializer"/> responsible for serializing and deserializing.</param>
	protected internal override void WriteAttributesToXml(BarLayoutXmlSerializer serializer)
	{
		base.WriteAttributesToXml(serializer);

		// Width is written only when it is not -1, and style only when it is not Normal. These are
		// the defaults restored by the constructor's resets.
		if (this.ShouldSerializeDropDownWidth())
			serializer.Writer.WriteAttributeString(AtNetConsts.DeserializationTextDropDownWidth, this._DropDownWidth.ToString());
		if (this.ShouldSerializeStyle())
			serializer.Writer.WriteAttributeString(AtNetConsts.DeserializationTextStyle, this._Style.ToString());
	}

	/// <summary>
	/// Writes any child elements to the serialized file.
	/// </summary>
	/// <param name="serializer">The <see cref="BarLayoutXmlSerializer"/> responsible for serializing and deserializing.</param>
	/// <remarks>This method is useful for writing custom child elements to the serialized file.  The method is called while writing the parent element (such as WriteTo a bar layout), but before it has been closed.  This method should specifically write to the serialized file between parent start and end tag.</remarks>
	protected internal override void WriteElementsToXml(BarLayoutXmlSerializer serializer)
	{
		// Allow the base to write elements
		base.WriteElementsToXml(serializer);

		// Iterate the members of the collection and render the nodes
		if ((this._Items != null) && (this._Items.Count > 0))
		{
			// Render the items collection only if string objects were provided and not custom objects
			if (this._Items.ItemsAreStrings)
			{
				// Items are written only when every entry is a string. Collections holding any
				// other object write no Items element at all, so those items are absent after a
				// reload.
				serializer.Writer.WriteStartElement(AtNetConsts.DeserializationTextItems);

				foreach (string objItem in this._Items)
				{
					// Write the element
					serializer.Writer.WriteStartElement(AtNetConsts.DeserializationTextItem);
					// Each string becomes the text attribute of an Item element, which is the same
					// attribute that ReadItemsFromXml reads back.
					serializer.Writer.WriteAttributeString(AtNetConsts.DeserializationTextText, objItem);
					serializer.Writer.WriteEndElement();
				}

				serializer.Writer.WriteEndElement();
			}
		}
	}

	/// <summary>
	/// Gets the text associated with the control.
	/// </summary>
	/// <value>The string associated with the control.</value>
	public override string ControlValue
	{
		get
		{
			// Returns the text held by the base control, which can differ from the selected item's
			// text after prefix matching.
			return base.ControlValue;
		}

		set
		{
			// Take no action if the value is the same
			if (base.ControlValue == value)
				return;

			base.ControlValue = value;

			// Iterate through all of the items to find a match
			int newSelectedIndex = -1;
			if (this._Items != null)
			{
				// Store the lowercase value for performance reasons
				string lowerIncrementalSearchText = value.ToLower();

				for (int index = 0; index < this._Items.Count; index++)
				{
					if (this._Items[index].ToString().ToLower().StartsWith(lowerIncrementalSearchText))
					{
						// An empty value matches the first item, because every string starts with
						// the empty string.
						newSelectedIndex = index;
						break;
					}
				}
			}

			// The change event fires only when the matched index actually changes.
			if (this._SelectedIndex == newSelectedIndex)
				return;

			// Make sure the BarCommand knows the SelectedIndex changed
			this._SelectedIndex = newSelectedIndex;
			this.OnSelectedIndexChanged(EventArgs.Empty);
		}
	}

	/// <summary>
	/// Returns/sets the index specifying the currently selected item.
	/// </summary>
	/// <value>A zero-based index of the currently selected item. A value of negative one (-1) is returned if no item is selected.</value>
	/// <remarks>Setting this property to negative one (-1) will clear the current selection, if any.</remarks>
	[Category("Appearance")]
	[Description("The selected index of the ComboBox drop-down.")]
	public int SelectedIndex
	{
		get { return this._SelectedIndex; }
		set
		{
			int oldSelectedIndex = this._SelectedIndex;

			// Update the selected index
			this._SelectedIndex = Math.Max(-1, Math.Min(this.Items.Count - 1, value));
			// When the index is unchanged, the update goes ahead only if the shown text no longer
			// equals the selected item's text.
			if (this._SelectedIndex == oldSelectedIndex)
			{
				// Check whether the control value matches or not
				if (this.ControlValue == ((this._SelectedIndex != -1) ? this.Items[this._SelectedIndex].ToString() : string.Empty))
					return;
			}

			// This goes through ControlValue, whose prefix match may raise SelectedIndexChanged
			// itself before the event raised on the next line.
			this.ControlValue = (this._SelectedIndex != -1) ? this.Items[this._SelectedIndex].ToString() : string.Empty;
			this.OnSelectedIndexChanged(EventArgs.Empty);
		}
	}

	/// <summary>
	/// Resets the <see cref="SelectedIndex"/> property to its default value.
	/// </summary>
	public virtual void ResetSelectedIndex()
	{
		// Clearing the selection also sets the control text to empty, through the setter.
		this.SelectedIndex = -1;
	}

	/// <summary>
	/// Returns a value indicating whether the <see cref="SelectedIndex"/> property should be persisted.
	/// </summary>
	public virtual bool ShouldSerializeSelectedIndex()
	{
		return (this.SelectedIndex != -1);
	}

	/// <summary>
	/// Gets the currently selected item.
	/// </summary>
	/// <value>An object representing the current selection if there is one; otherwise, null.</value>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public object SelectedItem
	{
		get
		{
			// This bounds check covers an index left behind after items were removed, returning
			// null instead of throwing.
			if ((this._SelectedIndex >= 0) && (this._SelectedIndex < this.Items.Count))
				return this.Items[this._SelectedIndex];
			return null;
		}
	}

	/// <summary>
	/// Returns/sets the style type of control to draw
	/// </summary>
	/// <value>One of the <see cref="BarComboBoxCommandStyle"/> values. The default is <b>BarComboBoxCommandStyle.Normal</b>.</value>
	[Category("Appearance")]
	[Description("The style of the combobox.")]
	public BarComboBoxCommandStyle Style
	{
		get { return this._Style; }
		set
		{
			// StyleChanged fires only on an actual change, so the constructor's reset to Normal
			// raises nothing when the style is already Normal.
			if (this._Style == value)
				return;
			this._Style = value;

			this.OnStyleChanged(EventArgs.Empty);
		}
	}

	/// <summary>
	/// Resets the <see cref="Style"/> property to its default value.
	/// </summary>
	public virtual void ResetStyle()
	{
		// Normal is the default. The serializer writes the style attribute only when it differs
		// from Normal.
		this.Style = BarComboBoxCommandStyle.Normal;
	}

	/// <summary>
	/// Returns a value indicating whether the <see cref="Style"/> property should be persisted.
	/// </summary>
	public virtual bool ShouldSerializeStyle()
	{
		return (this.Style != BarComboBoxCommandStyle.Normal);
	}

	/// <summary>
	/// Occurs when a <see cref="BarCommand"/> is clicked.
	/// </summary>
	[Category("Action")]
	[Description("Occurs when a BarCommand is clicked.")]
	public event BarCommandLinkEventHandler Click
	{
		// Lock-free add: combine with a snapshot and publish it only if the field still holds that
		// snapshot. Otherwise retry, so concurrent subscriptions are not lost.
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

	/// <summary>
	/// Occurs when the <see cref="SelectedIndex"/> property has been changed.
	/// </summary>
	[Category("Action")]
	[Description("Occurs when the SelectedIndex property is changed.")]
	public event EventHandler SelectedIndexChanged
	{
		// The add and remove accessors use the same compare-and-retry pattern as Click.
		add
		{
			EventHandler handler;
			var eventHandler = this._SelectedIndexChangedEventHandler;

			do
			{
				handler = eventHandler;
				var eventHandler2 = (EventHandler)Delegate.Combine(handler, value);
				eventHandler = Interlocked.CompareExchange(ref this._SelectedIndexChangedEventHandler, eventHandler2, handler);
			}
			while (eventHandler != handler);
		}

		remove
		{
			EventHandler handler;
			var eventHandler = this._SelectedIndexChangedEventHandler;

			do
			{
				handler = eventHandler;
				var eventHandler2 = (EventHandler)Delegate.Remove(handler, value);
				eventHandler = Interlocked.CompareExchange(ref this._SelectedIndexChangedEventHandler, eventHandler2, handler);
			}
			while (eventHandler != handler);
		}
	}

	/// <summary>
	/// Occurs when the <see cref="Style"/> property has been changed.
	/// </summary>
	[Category("Action")]
	[Description("Occurs when the Style property is changed.")]
	public event EventHandler StyleChanged
	{
		// This is the same lock-free pattern, with the snapshot variable declared before the loop.
		add
		{
			var eventHandler2 = this._StyleChangedEventHandler;
			EventHandler eventHandler;
			do
			{
				eventHandler = eventHandler2;
				var eventHandler3 = (EventHandler)Delegate.Combine(eventHandler, value);
				eventHandler2 = Interlocked.CompareExchange(ref this._StyleChangedEventHandler, eventHandler3, eventHandler);
			}
			while (eventHandler2 != eventHandler);
		}

		remove
		{
			EventHandler eventHandler2 = this._StyleChangedEventHandler;
			EventHandler eventHandler;
			do
			{
				eventHandler = eventHandler2;
				var eventHandler3 = (EventHandler)Delegate.Remove(eventHandler, value);
				eventHandler2 = Interlocked.CompareExchange(ref this._StyleChangedEventHandler, eventHandler3, eventHandler);
			}
			while (eventHandler2 != eventHandler);
		}
	}
}
