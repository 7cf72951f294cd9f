/*
 * Defines a split button command that combines popup default links with check state and a Click
 * event. The default-link handling works as in the popup button command: new links and clones get
 * copies, Process passes some notifications on to the links, and the links are saved in a
 * "CommandLinks" element. Through the properties, Checked is forced to false whenever Checkable is
 * false, and a change in check state raises a Paint request. Keyboard shortcut customization
 * defaults to on here. All six settings are copied when cloning and written as XML attributes only
 * when they differ from their defaults.
 */
using System;
using QuaneniaSoftware.UI.WinForms;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	public class BarSplitButtonCommand : BarCommand, IBarCheckableCommand, IBarPopupCommand, IHasDefaultCommandLinks
	{
		private bool canTearOff;

		/// <summary>
		/// Together with isChecked, this keeps the rule that the properties never let Checked be
		/// true while Checkable is false.
		/// </summary>
		private bool checkable;

		/// <summary>
		/// Only stored, cloned and serialized in this class. No grouping is done here.
		/// </summary>
		private string checkGroupName;

		private readonly BarCommandLinkCollection defaultCommandLinks;

		private bool isChecked;

		private string tearOffDockableToolBarKey;

		private bool useToolBarStyleForPopupMenu;

		[Category("Behavior")]
		[Description("Whether the popup menu can be torn-off onto a toolbar.")]
		public bool CanTearOff
		{
			get
			{
				return canTearOff;
			}
			set
			{
				if (canTearOff != value)
				{
					canTearOff = value;
					// Layout is requested only when the value actually changes.
					OnProcessingRequested(new BarProcessEventArgs(BarProcessFlag.Layout, this));
				}
			}
		}

		[Category("Behavior")]
		[Description("Whether the button is checkable.")]
		public bool Checkable
		{
			get
			{
				return checkable;
			}
			set
			{
				if (checkable != value)
				{
					checkable = value;
					// Turning off Checkable also clears Checked through its setter, which can
					// raise a Paint request.
					if (!checkable)
					{
						Checked = false;
					}
				}
			}
		}

		[Description("Whether the button is checked.")]
		[Category("Appearance")]
		public bool Checked
		{
			get
			{
				return isChecked;
			}
			set
			{
				// Example: while Checkable is false, setting Checked to true becomes false. If
				// isChecked was already false, nothing happens.
				if (!checkable)
				{
					value = false;
				}
				if (isChecked != value)
				{
					isChecked = value;
					// Only a real change in check state raises a Paint request.
					OnProcessingRequested(new BarProcessEventArgs(BarProcessFlag.Paint, this));
				}
			}
		}

		[Category("Behavior")]
		[Description("The name of the check group.")]
		public string CheckGroupName
		{
			get
			{
				return checkGroupName;
			}
			set
			{
				checkGroupName = value;
			}
		}

		[Description("The BarCommandLinkCollection containing the default command links for use in the button's popup.")]
		[Category("Data")]
		[Editor("QuaneniaSoftware.Products.Bars.Design.Editors.BarCommandLinkCollectionEditor, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763", typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BarCommandLinkCollection DefaultCommandLinks => defaultCommandLinks;

		[Category("Behavior")]
		[Description("The key of the toolbar that is created if a tear-off occurs.")]
		public string TearOffDockableToolBarKey
		{
			get
			{
				return tearOffDockableToolBarKey;
			}
			set
			{
				tearOffDockableToolBarKey = value;
			}
		}

		[Category("Appearance")]
		[Description("Whether to display the popup menu using a toolbar style.")]
		public bool UseToolBarStyleForPopupMenu
		{
			get
			{
				return useToolBarStyleForPopupMenu;
			}
			set
			{
				useToolBarStyleForPopupMenu = value;
			}
		}

		[Category("Action")]
		[Description("Occurs when a BarCommand is clicked.")]
		public event BarCommandLinkEventHandler Click;

		public BarSplitButtonCommand(string category, string name, string text, int imageIndex)
			: base(category, name, text, imageIndex)
		{
			// Checkable is reset before Checked. All fields already hold their default values, so
			// none of these Reset calls raises a Paint or Layout request.
			defaultCommandLinks = new BarCommandLinkCollection(null, false);
			ResetCanTearOff();
			ResetCheckable();
			ResetChecked();
			ResetCheckGroupName();
			ResetTearOffDockableToolBarKey();
			ResetUseToolBarStyleForPopupMenu();
		}

		public BarSplitButtonCommand(string category, string name, string text, int imageIndex, bool enabled, bool checkable, bool isChecked)
			: this(category, name, text, imageIndex)
		{
			Enabled = enabled;
			// These assign the fields directly and skip the setters. No Paint request is raised,
			// and checkable is not checked against isChecked: passing false and true leaves
			// Checked reading true.
			this.checkable = checkable;
			this.isChecked = isChecked;
		}

		private void ReadCommandLinksFromXml(BarLayoutXmlSerializer serializer)
		{
			if (!serializer.Reader.IsEmptyElement)
			{
				int depth = serializer.Reader.Depth;
				serializer.Reader.Read();
				while (!serializer.Reader.EOF && serializer.Reader.Depth > depth)
				{
					if (serializer.Reader.NodeType == XmlNodeType.Element)
					{
						if (serializer.Reader.Name == "CommandLink")
						{
							BarCommandLink barCommandLink = serializer.DeserializeCommandLink(null);
							if (barCommandLink != null)
							{
								DefaultCommandLinks.Add(barCommandLink);
							}
						}
						else
						{
							serializer.ThrowUnrecognizedTagException("CommandLinks");
						}
					}
					serializer.Reader.Read();
				}
			}
		}

		/// <summary>
		/// Shortcut customization defaults to on for this command.
		/// ShouldSerializeCanCustomizeKeyboardShortcuts returns true only when it has been turned
		/// off.
		/// </summary>
		public override void ResetCanCustomizeKeyboardShortcuts()
		{
			CanCustomizeKeyboardShortcuts = true;
		}

		public override bool ShouldSerializeCanCustomizeKeyboardShortcuts()
		{
			return !CanCustomizeKeyboardShortcuts;
		}

		public virtual void ResetCanTearOff()
		{
			CanTearOff = false;
		}

		public virtual void ResetCheckable()
		{
			Checkable = false;
		}

		public virtual void ResetChecked()
		{
			Checked = false;
		}

		public virtual void ResetCheckGroupName()
		{
			CheckGroupName = null;
		}

		public virtual void ResetTearOffDockableToolBarKey()
		{
			TearOffDockableToolBarKey = null;
		}

		public virtual void ResetUseToolBarStyleForPopupMenu()
		{
			UseToolBarStyleForPopupMenu = false;
		}

		/// <summary>
		/// Each ShouldSerialize method returns true only when the value differs from what its Reset
		/// method sets. WriteAttributesToXml uses these to leave out default values.
		/// </summary>
		public virtual bool ShouldSerializeCanTearOff()
		{
			return CanTearOff;
		}

		public virtual bool ShouldSerializeCheckable()
		{
			return Checkable;
		}

		public virtual bool ShouldSerializeChecked()
		{
			return Checked;
		}

		public virtual bool ShouldSerializeCheckGroupName()
		{
			return CheckGroupName != null;
		}

		public virtual bool ShouldSerializeTearOffDockableToolBarKey()
		{
			return TearOffDockableToolBarKey != null;
		}

		public virtual bool ShouldSerializeUseToolBarStyleForPopupMenu()
		{
			return UseToolBarStyleForPopupMenu;
		}

		/// <summary>
		/// The cast requires targetType to be this class or a subclass. All six fields are copied
		/// directly, without going through the setters.
		/// </summary>
		protected internal override BarCommand CloneToType(Type targetType)
		{
			BarSplitButtonCommand barSplitButtonCommand = (BarSplitButtonCommand)base.CloneToType(targetType);
			barSplitButtonCommand.canTearOff = canTearOff;
			barSplitButtonCommand.checkable = checkable;
			barSplitButtonCommand.checkGroupName = checkGroupName;
			barSplitButtonCommand.isChecked = isChecked;
			barSplitButtonCommand.tearOffDockableToolBarKey = tearOffDockableToolBarKey;
			barSplitButtonCommand.useToolBarStyleForPopupMenu = useToolBarStyleForPopupMenu;
			// The clone gets copies of the default links and does not share them.
			barSplitButtonCommand.defaultCommandLinks.AddRange(defaultCommandLinks.CloneToArray());
			return barSplitButtonCommand;
		}

		/// <summary>
		/// Each new link gets its own copies of the default links.
		/// </summary>
		public override BarCommandLink CreateCommandLink()
		{
			BarSplitButtonLink barSplitButtonLink = new BarSplitButtonLink(this);
			barSplitButtonLink.CommandLinks.AddRange(defaultCommandLinks.CloneToArray());
			return barSplitButtonLink;
		}

		protected virtual void OnClick(BarCommandLinkEventArgs e)
		{
			// If no handler is attached, nothing happens.
			this.Click?.Invoke(this, e);
		}

		protected internal override void Process(BarProcessEventArgs e)
		{
			base.Process(e);
			// Paint and Deselect need no extra work here. The Paint raised by Checked is not
			// passed on to the default links.
			switch (e.Flag)
			{
			case BarProcessFlag.Paint:
			case BarProcessFlag.Deselect:
				break;
			case BarProcessFlag.TextChanged:
			case BarProcessFlag.ImageChanged:
			case BarProcessFlag.UpdateCommandLinkMnemonics:
			case BarProcessFlag.UpdateCommandLinkDesignerDefaults:
				// Text, image, mnemonic and designer-default changes reach each default link,
				// walking the collection from the end.
				for (int num = ((LogicalTreeNodeCollection)defaultCommandLinks).Count - 1; num >= 0; num--)
				{
					defaultCommandLinks[num].Process(e);
				}
				break;
			case BarProcessFlag.RemoveCommandLinksForCommand:
				defaultCommandLinks.ProcessRemoveCommandLinksForCommand(e);
				break;
			case BarProcessFlag.SyncCommands:
				// Param1 must be a BarManager and Param2 a BarCommandSyncResult, or these casts
				// throw.
				BarManager.SyncCommands(defaultCommandLinks, (BarManager)e.Param1, (BarCommandSyncResult)e.Param2);
				break;
			}
		}

		/// <summary>
		/// The public way to raise Click. It goes through the virtual OnClick, so subclasses can
		/// step in.
		/// </summary>
		public void RaiseClickEvent(BarCommandLinkEventArgs e)
		{
			OnClick(e);
		}

		protected internal override void ReadAttributesFromXml(BarLayoutXmlSerializer serializer)
		{
			base.ReadAttributesFromXml(serializer);
			// The current field values are the fallbacks, so missing attributes keep their
			// settings. Fields are set directly, so no request is raised and Checked is not
			// checked against Checkable.
			canTearOff = serializer.ReadBooleanAttribute("QuaneniaSoftware.Bars", "CanTearOff", canTearOff);
			checkable = serializer.ReadBooleanAttribute("QuaneniaSoftware.Bars", "Checkable", checkable);
			isChecked = serializer.ReadBooleanAttribute("QuaneniaSoftware.Bars", "Checked", isChecked);
			checkGroupName = serializer.ReadStringAttribute("QuaneniaSoftware.Bars", "CheckGroupName", checkGroupName);
			tearOffDockableToolBarKey = serializer.ReadStringAttribute("QuaneniaSoftware.Bars", "TearOffDockableToolBarKey", tearOffDockableToolBarKey);
			useToolBarStyleForPopupMenu = serializer.ReadBooleanAttribute("QuaneniaSoftware.Bars", "UseToolBarStyleForPopupMenu", useToolBarStyleForPopupMenu);
		}

		/// <summary>
		/// Only the "CommandLinks" element is handled here. Every other element goes to the base
		/// class.
		/// </summary>
		protected internal override void ReadElementFromXml(BarLayoutXmlSerializer serializer)
		{
			if (serializer.Reader.Name == "CommandLinks")
			{
				ReadCommandLinksFromXml(serializer);
			}
			else
			{
				base.ReadElementFromXml(serializer);
			}
		}

		protected internal override void WriteAttributesToXml(BarLayoutXmlSerializer serializer)
		{
			// Only attributes that differ from their defaults are written. The booleans come out
			// as "True".
			base.WriteAttributesToXml(serializer);
			if (ShouldSerializeCanTearOff())
			{
				serializer.Writer.WriteAttributeString("CanTearOff", canTearOff.ToString());
			}
			if (ShouldSerializeCheckable())
			{
				serializer.Writer.WriteAttributeString("Checkable", checkable.ToString());
			}
			if (ShouldSerializeChecked())
			{
				serializer.Writer.WriteAttributeString("Checked", isChecked.ToString());
			}
			if (ShouldSerializeCheckGroupName())
			{
				serializer.Writer.WriteAttributeString("CheckGroupName", checkGroupName);
			}
			if (ShouldSerializeTearOffDockableToolBarKey())
			{
				serializer.Writer.WriteAttributeString("TearOffDockableToolBarKey", tearOffDockableToolBarKey);
			}
			if (ShouldSerializeUseToolBarStyleForPopupMenu())
			{
				serializer.Writer.WriteAttributeString("UseToolBarStyleForPopupMenu", useToolBarStyleForPopupMenu.ToString());
			}
		}

		protected internal override void WriteElementsToXml(BarLayoutXmlSerializer serializer)
		{
			base.WriteElementsToXml(serializer);
			// If there are no default links, the "CommandLinks" element is left out entirely.
			if (((LogicalTreeNodeCollection)defaultCommandLinks).Count > 0)
			{
				serializer.Writer.WriteStartElement("CommandLinks");
				IEnumerator enumerator = ((LogicalTreeNodeCollection)defaultCommandLinks).GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						BarCommandLink commandLink = (BarCommandLink)enumerator.Current;
						serializer.SerializeBarCommandLink(commandLink);
					}
				}
				finally
				{
					// The enumerator is disposed in a finally block, as foreach would do.
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				serializer.Writer.WriteEndElement();
			}
		}
	}
}
