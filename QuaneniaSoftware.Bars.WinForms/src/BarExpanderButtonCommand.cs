using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>
	/// Represents a <see cref="BarCommand"/> that can host other <see cref="BarCommandLink"/> instances as child links.
	/// </summary>
	public class BarExpanderButtonCommand : BarCommand
	{
		// Internal Fields
		private BarCommandLinkCollection commandLinks;
		private BarExpanderButtonCommandPopulationStyle populationStyle;
		private Boolean useToolBarStyleForPopupMenu;

		/// <summary>
		/// Initializes a new instance of the <see cref="BarExpanderButtonCommand"/> class.
		/// </summary>
		/// <param name="category">The command category.</param>
		/// <param name="name">The command name.</param>
		/// <param name="text">The command text.</param>
		/// <param name="imageIndex">The index of the command image.</param>
		public BarExpanderButtonCommand(string category, string name, string text, Int32 imageIndex) : base(category, name, text, imageIndex)
		{
			// The child links collection is created once and exposed only through a getter, so it
			// is never replaced, only filled or cleared.
			this.commandLinks = new BarCommandLinkCollection(null, false);
			this.ResetPopulationStyle();
			this.ResetUseToolBarStyleForPopupMenu();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BarExpanderButtonCommand"/> class.
		/// </summary>
		/// <param name="category">The command category.</param>
		/// <param name="name">The command name.</param>
		/// <param name="text">The command text.</param>
		/// <param name="imageIndex">The index of the command image.</param>
		/// <param name="enabled">Whether the command is enabled.</param>
		public BarExpanderButtonCommand(string category, string name, string text, Int32 imageIndex, Boolean enabled) : this(category, name, text, imageIndex)
		{
			this.Enabled = enabled;
		}
		
		/// <summary>
		/// Deserializes the command links.
		/// </summary>
		/// <param name="serializer">The <see cref="BarLayoutXmlSerializer"/> that is performing the deserialization operation.</param>
		private void DeserializeCommandLinks(BarLayoutXmlSerializer serializer)
		{
			// If the command is an empty element, then quit
			if (serializer.Reader.IsEmptyElement) return;

			// Store the depth
			Int32 depth = serializer.Reader.Depth;

			// Position the reader on the first command link node
			serializer.Reader.Read();

			// Loop while the reader is valid
			while (!serializer.Reader.EOF)
			{
				// If down to the previous depth, return
				if (serializer.Reader.Depth <= depth)
					return;

				// Only element nodes are dispatched; text, whitespace and end nodes are skipped by
				// the Read below.
				if (serializer.Reader.NodeType == XmlNodeType.Element)
				{
					switch (serializer.Reader.Name)
					{
						// The serializer is expected to leave the reader on the last node of the
						// link, so the Read below moves on to the next sibling.
						case BarLayoutXmlSerializer.Tag_CommandLink:
							BarCommandLink commandLink = serializer.DeserializeCommandLink(null);
							if (commandLink != null)
								this.CommandLinks.Add(commandLink);
							break;
						default:
							// Any child other than a command link aborts loading, so new child
							// element types must be added to this switch.
							serializer.ThrowUnrecognizedTagException(BarLayoutXmlSerializer.Tag_CommandLinks);
							break;
					}
				}

				// Read past the end element if needed
				if (!serializer.Reader.EOF)
					serializer.Reader.Read();
			}
		}

		/// <summary>
		/// When overridden in a derived class, copies certain values from this command
		/// to the target type while cloning the command.
		/// </summary>
		/// <param name="targetType">The target type.</param>
		/// <returns>
		/// An instance of <paramref name="targetType"/> that has been populated with values from this command.
		/// </returns>
		protected internal override BarCommand CloneToType(Type targetType)
		{
			BarExpanderButtonCommand target = (BarExpanderButtonCommand)base.CloneToType(targetType);
			target.populationStyle = this.populationStyle;
			target.useToolBarStyleForPopupMenu = this.useToolBarStyleForPopupMenu;
			// The child links are cloned rather than shared, so editing the clone's links leaves
			// this command's links untouched.
			target.commandLinks.AddRange(this.commandLinks.CloneToArray());
			return target;
		}

		/// <summary>
		/// Gets the collection of <see cref="BarCommandLink"/> objects that this commands supports.
		/// </summary>
		/// <value>The <see cref="BarCommandLinkCollection"/> object.</value>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BarCommandLinkCollection CommandLinks
		{
			get
			{
				return this.commandLinks;
			}
		}

		/// <summary>
		/// Creates a command link specifically for this command type.
		/// </summary>
		/// <returns>A new <see cref="BarCommandLink"/> instance.</returns>
		public override BarCommandLink CreateCommandLink()
		{
			return new BarExpanderButtonLink(this);
		}

		/// <summary>
		/// Gets or sets the child command link population style.
		/// </summary>
		/// <value>
		/// The <see cref="BarExpanderButtonCommandPopulationStyle"/> enumeration value.  The default is <b>Custom</b>.
		/// </value>
		[Category("Behavior"), Description("The child command link population style.")]
		public BarExpanderButtonCommandPopulationStyle PopulationStyle
		{
			get
			{
				return this.populationStyle;
			}
			set
			{
				// Unlike Width, this setter requests no layout pass when the value changes.
				this.populationStyle = value;
			}
		}

		/// <summary>
		/// Resets the <see cref="PopulationStyle"/> property to its default value.
		/// </summary>
		public virtual void ResetPopulationStyle()
		{
			this.PopulationStyle = BarExpanderButtonCommandPopulationStyle.Custom;
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="PopulationStyle"/> property should be serialized.
		/// </summary>
		/// <returns>
		/// <b>True</b> if the property should be serialized; otherwise <b>false</b>.
		/// </returns>
		public virtual Boolean ShouldSerializePopulationStyle()
		{
			return (this.PopulationStyle != BarExpanderButtonCommandPopulationStyle.Custom);
		}

		/// <summary>
		/// Processes a bar event.
		/// </summary>
		/// <param name="e">A <see cref="BarProcessEventArgs"/> that contains the event data.</param>
		protected internal override void Process(BarProcessEventArgs e)
		{
			// Process the event at the base class level
			base.Process(e);

			// Process command link events
			switch (e.Flag)
			{
				// These notifications are forwarded to every child link so nested links refresh
				// their text, image, mnemonics and designer defaults along with this command.
				case BarProcessFlag.TextChanged:
				case BarProcessFlag.ImageChanged:
				case BarProcessFlag.UpdateCommandLinkMnemonics:
				case BarProcessFlag.UpdateCommandLinkDesignerDefaults:
					// The loop runs from the end, so a link that removes itself from the
					// collection while processing does not cause the next one to be skipped.
					for (Int32 index = this.commandLinks.Count - 1; index >= 0; index--)
						this.commandLinks[index].Process(e);
					break;
				// Paint and Deselect are not passed to child links.
				case BarProcessFlag.Paint:
				case BarProcessFlag.Deselect:
					break;
				case BarProcessFlag.RemoveCommandLinksForCommand:
					this.commandLinks.ProcessRemoveCommandLinksForCommand(e);
					break;
				case BarProcessFlag.SyncCommands:
					// Param1 must be the BarManager and Param2 the sync result, or these casts
					// throw.
					BarManager.SyncCommands(this.commandLinks, (BarManager)e.Param1, (BarCommandSyncResult)e.Param2);
					break;
			}
		}

		/// <summary>
		/// Reads the attributes from XML.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		protected internal override void ReadAttributesFromXml(BarLayoutXmlSerializer serializer)
		{
			base.ReadAttributesFromXml(serializer);
			// Enum.Parse is case-sensitive here and throws for a name that is not a member of the
			// enumeration.
			if (serializer.Reader.GetAttribute(BarLayoutXmlSerializer.Tag_PopulationStyle) != null)
				this.PopulationStyle = (BarExpanderButtonCommandPopulationStyle)Enum.Parse(typeof(BarExpanderButtonCommandPopulationStyle), serializer.Reader.GetAttribute(BarLayoutXmlSerializer.Tag_PopulationStyle));
			this.UseToolBarStyleForPopupMenu = serializer.ReadBooleanAttribute(BarLayoutXmlSerializer.MainSchemaPrefix, BarLayoutXmlSerializer.Tag_UseToolBarStyleForPopupMenu, this.useToolBarStyleForPopupMenu);
		}

		/// <summary>
		/// Reads the element from XML.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		protected internal override void ReadElementFromXml(BarLayoutXmlSerializer serializer)
		{
			// Only the command links element is handled here; every other element goes to the base
			// class.
			if (serializer.Reader.Name == BarLayoutXmlSerializer.Tag_CommandLinks)
				// Read command links
				this.DeserializeCommandLinks(serializer);
			else
				base.ReadElementFromXml(serializer);
		}

		/// <summary>
		/// Gets or sets whether to display the popup menu using a toolbar style.
		/// </summary>
		/// <value><b>True</b> to display the menu using a toolbar style; otherwise <b>false</b>.</value>
		[Description("Whether to display the popup menu using a toolbar style."), Category("Appearance")]
		public Boolean UseToolBarStyleForPopupMenu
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

		/// <summary>
		/// Resets the <see cref="UseToolBarStyleForPopupMenu"/> property to its default value.
		/// </summary>
		public virtual void ResetUseToolBarStyleForPopupMenu()
		{
			this.UseToolBarStyleForPopupMenu = false;
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="UseToolBarStyleForPopupMenu"/> property should be serialized.
		/// </summary>
		/// <returns>
		/// <b>True</b> if the property should be serialized; otherwise <b>false</b>.
		/// </returns>
		public virtual Boolean ShouldSerializeUseToolBarStyleForPopupMenu()
		{
			return this.UseToolBarStyleForPopupMenu;
		}

		/// <summary>
		/// Writes the attributes to XML.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		protected internal override void WriteAttributesToXml(BarLayoutXmlSerializer serializer)
		{
			base.WriteAttributesToXml(serializer);
			if (this.ShouldSerializePopulationStyle())
				serializer.Writer.WriteAttributeString(BarLayoutXmlSerializer.Tag_PopulationStyle, this.populationStyle.ToString());
			if (this.ShouldSerializeUseToolBarStyleForPopupMenu())
				serializer.Writer.WriteAttributeString(BarLayoutXmlSerializer.Tag_UseToolBarStyleForPopupMenu, this.useToolBarStyleForPopupMenu.ToString());
		}

		/// <summary>
		/// Writes the elements to XML.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		protected internal override void WriteElementsToXml(BarLayoutXmlSerializer serializer)
		{
			base.WriteElementsToXml(serializer);

			// Write command links
			if (this.commandLinks.Count > 0)
			{
				serializer.Writer.WriteStartElement(BarLayoutXmlSerializer.Tag_CommandLinks);
				foreach (BarCommandLink commandLink in this.commandLinks)
					serializer.SerializeBarCommandLink(commandLink);
				serializer.Writer.WriteEndElement();
			}
		}
	}
}
