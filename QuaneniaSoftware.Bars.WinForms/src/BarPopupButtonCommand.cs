/*
 * Defines a popup button command that holds a collection of default command links and settings for
 * tear-off and toolbar-style display. CreateCommandLink gives each new link its own clones of the
 * default links, and CloneToType gives a cloned command its own copies too. Each Reset method is
 * paired with a ShouldSerialize method, so only values that differ from the defaults are written
 * to the XML layout as attributes. The default links are saved in a "CommandLinks" child element
 * and read back from it. Process passes some notifications on to each default link.
 */
using System;
using QuaneniaSoftware.UI.WinForms;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	public class BarPopupButtonCommand : BarCommand, IBarPopupCommand, IHasDefaultCommandLinks
	{
		/// <summary>
		/// Starts false. Changing it through CanTearOff raises a Layout processing request.
		/// </summary>
		private bool canTearOff;

		/// <summary>
		/// Created once in the constructor and never replaced. Clones and new links get copies of
		/// its contents and never share the collection itself.
		/// </summary>
		private readonly BarCommandLinkCollection defaultCommandLinks;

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
					// A request is raised only when the value actually changes, so assigning the
					// same value does nothing.
					OnProcessingRequested(new BarProcessEventArgs(BarProcessFlag.Layout, this));
				}
			}
		}

		[Category("Data")]
		[Description("The BarCommandLinkCollection containing the default command links for use in the button's popup.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("QuaneniaSoftware.Products.Bars.Design.Editors.BarCommandLinkCollectionEditor, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763", typeof(UITypeEditor))]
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

		public BarPopupButtonCommand(string category, string name, string text, int imageIndex)
			: base(category, name, text, imageIndex)
		{
			// The field already starts false, so ResetCanTearOff causes no Layout request during
			// construction.
			defaultCommandLinks = new BarCommandLinkCollection(null, false);
			ResetCanTearOff();
			ResetTearOffDockableToolBarKey();
			ResetUseToolBarStyleForPopupMenu();
		}

		public BarPopupButtonCommand(string category, string name, string text, int imageIndex, bool enabled)
			: this(category, name, text, imageIndex)
		{
			// Enabled is applied only after the four-argument constructor has reset everything
			// else.
			Enabled = enabled;
		}

		/// <summary>
		/// Expects the reader to sit on the start tag of "CommandLinks". It saves that depth and
		/// reads forward while the reader is deeper. An empty element returns at once without
		/// moving the reader.
		/// </summary>
		private void ReadCommandLinksFromXml(BarLayoutXmlSerializer serializer)
		{
			if (!serializer.Reader.IsEmptyElement)
			{
				int depth = serializer.Reader.Depth;
				serializer.Reader.Read();
				// The loop ends at the closing tag of "CommandLinks", or at end of file if the
				// document is cut short.
				while (!serializer.Reader.EOF && serializer.Reader.Depth > depth)
				{
					if (serializer.Reader.NodeType == XmlNodeType.Element)
					{
						if (serializer.Reader.Name == "CommandLink")
						{
							// A null result is skipped and nothing is added.
							BarCommandLink barCommandLink = serializer.DeserializeCommandLink(null);
							if (barCommandLink != null)
							{
								DefaultCommandLinks.Add(barCommandLink);
							}
						}
						else
						{
							// Any child element other than "CommandLink" throws. Whitespace and
							// other non-element nodes are passed over by the Read below.
							serializer.ThrowUnrecognizedTagException("CommandLinks");
						}
					}
					serializer.Reader.Read();
				}
			}
		}

		/// <summary>
		/// The cast requires targetType to be this class or a subclass. The fields are copied
		/// directly, so no Layout request is raised.
		/// </summary>
		protected internal override BarCommand CloneToType(Type targetType)
		{
			BarPopupButtonCommand barPopupButtonCommand = (BarPopupButtonCommand)base.CloneToType(targetType);
			barPopupButtonCommand.canTearOff = canTearOff;
			barPopupButtonCommand.tearOffDockableToolBarKey = tearOffDockableToolBarKey;
			barPopupButtonCommand.useToolBarStyleForPopupMenu = useToolBarStyleForPopupMenu;
			// The clone gets copies of the default links, so editing them leaves this command's
			// links unchanged.
			barPopupButtonCommand.defaultCommandLinks.AddRange(defaultCommandLinks.CloneToArray());
			return barPopupButtonCommand;
		}

		/// <summary>
		/// Each link gets its own copies of the default links, so editing one link's popup changes
		/// neither the defaults nor any other link.
		/// </summary>
		public override BarCommandLink CreateCommandLink()
		{
			BarPopupButtonLink barPopupButtonLink = new BarPopupButtonLink(this);
			barPopupButtonLink.CommandLinks.AddRange(defaultCommandLinks.CloneToArray());
			return barPopupButtonLink;
		}

		public virtual void ResetCanTearOff()
		{
			CanTearOff = false;
		}

		public virtual void ResetTearOffDockableToolBarKey()
		{
			TearOffDockableToolBarKey = null;
		}

		/// <summary>
		/// For this command, tooltips default to off. ShouldSerializeToolTipEnabled therefore
		/// returns true only when they are switched on.
		/// </summary>
		public override void ResetToolTipEnabled()
		{
			ToolTipEnabled = false;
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

		public virtual bool ShouldSerializeTearOffDockableToolBarKey()
		{
			return TearOffDockableToolBarKey != null;
		}

		public override bool ShouldSerializeToolTipEnabled()
		{
			return ToolTipEnabled;
		}

		public virtual bool ShouldSerializeUseToolBarStyleForPopupMenu()
		{
			return UseToolBarStyleForPopupMenu;
		}

		/// <summary>
		/// The base class handles the event first. Text, image, mnemonic and designer-default
		/// changes are then passed to each default link, walking the collection from the end.
		/// </summary>
		protected internal override void Process(BarProcessEventArgs e)
		{
			base.Process(e);
			switch (e.Flag)
			{
			case BarProcessFlag.Deselect:
				break;
			case BarProcessFlag.TextChanged:
			case BarProcessFlag.ImageChanged:
			case BarProcessFlag.UpdateCommandLinkMnemonics:
			case BarProcessFlag.UpdateCommandLinkDesignerDefaults:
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

		protected internal override void ReadAttributesFromXml(BarLayoutXmlSerializer serializer)
		{
			base.ReadAttributesFromXml(serializer);
			// The current field value is the fallback, so a missing attribute leaves the setting
			// unchanged. Fields are set directly, so no Layout request is raised.
			canTearOff = serializer.ReadBooleanAttribute("QuaneniaSoftware.Bars", "CanTearOff", canTearOff);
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
			base.WriteAttributesToXml(serializer);
			if (ShouldSerializeCanTearOff())
			{
				// bool.ToString writes "True", because the attribute is only written when the
				// value is true.
				serializer.Writer.WriteAttributeString("CanTearOff", canTearOff.ToString());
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
			// If there are no default links, the "CommandLinks" element is left out entirely. When
			// read back, the collection stays as the constructor left it.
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
