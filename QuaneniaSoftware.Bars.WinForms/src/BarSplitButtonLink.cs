using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using System.Xml.Serialization;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;


namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	/// <summary>A button link for a toolbar or menu.</summary>
  [TypeConverter(typeof(BarSplitButtonLinkConverter))]
	public class BarSplitButtonLink : BarCommandLink, IBarPopupCommandLink {

    // Fields
    private BarCommandLinkCollection commandLinks = null;
    private DefaultableBoolean useToolBarStyleForPopupMenu = DefaultableBoolean.Default;

    /// <summary>
    /// Initializes a new instance of the <see cref="BarSplitButtonLink"/> class.
    /// </summary>
    public BarSplitButtonLink(BarSplitButtonCommand command) : base(command) {
      commandLinks = new BarCommandLinkCollection(this, false);
      ResetUseToolBarStyleForPopupMenu();
    }

    #region IBarPopupCommandLink Members

    /// <summary>
    /// Gets a value indicating whether the control can show a popup in customize mode.
    /// </summary>
    bool IBarPopupCommandLink.CanPopupInCustomizeMode {
      get { return true; }
    }

    /// <summary>
    /// Gets a value indicating whether the control can tear off.
    /// </summary>
    bool IBarPopupCommandLink.CanTearOff {
      get { return this.Command.CanTearOff; }
    }

    /// <summary>
    /// Shows the popup.
    /// </summary>
    /// <returns></returns>
    bool IBarPopupCommandLink.ShowPopup() {
      // The popup opens only for an enabled link that sits on a bar and has no popup already open.
      // It returns false otherwise, so callers can tell whether anything opened.
      if (this.GetEnabled()) 
				if (this.BarControl != null) 
					if (!this.HasActivePopup) {
						Process(new BarProcessEventArgs(BarProcessFlag.RaiseCommandPopupEvent, this));
						return true;
					}

      return false;
    }

    /// <summary>
    /// Gets the key to use when creating a <see cref="DockableToolBar"/> when the command popup for this link is torn off.
    /// </summary>
    /// <value>The key to use when creating a <see cref="DockableToolBar"/> when the command popup for this link is torn off.</value>
    string IBarPopupCommandLink.TearOffDockableToolBarKey {
      get { return this.Command.TearOffDockableToolBarKey; }
    }

    /// <summary>
    /// Gets a value indicating whether to display the popup menu using a toolbar style.
    /// </summary>
    bool IBarPopupCommandLink.UseToolBarStyleForPopupMenu {
      get {
        // Default defers to the command's setting. True or False on the link overrides it.
        switch (this.UseToolBarStyleForPopupMenu) {
					case DefaultableBoolean.True:
						return true;

					case DefaultableBoolean.False:
						return false;

					default:
						return this.Command.UseToolBarStyleForPopupMenu;
        }
      }
    }
		#endregion

		#region Private Methods
		/// <summary>
		/// Reads the child commands.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		private void ReadChildCommands(BarLayoutXmlSerializer serializer) {
			int offset = 0;

			// A complete layout replaces all child links. A differential layout edits the links
			// already present, which start from the defaults.
			if (serializer.IsComplete)
				CommandLinks.Clear();

			// A self-closing CommandLinks element has no children, and reading past it would
			// consume the next sibling.
			if (serializer.Reader.IsEmptyElement)
				return;

			int depth = serializer.Reader.Depth;
			serializer.Reader.Read();
			// Reads only the descendants of the CommandLinks element. The loop stops when the
			// depth returns to the element's level or the input ends.
			while (!serializer.Reader.EOF && (serializer.Reader.Depth > depth)) {
				if (serializer.Reader.NodeType == XmlNodeType.Element) {
					if (serializer.Reader.Name == "Link") {
						if (serializer.IsComplete) {
							BarCommandLink newLink = serializer.DeserializeCommandLink(null);
							if (newLink != null) CommandLinks.Add(newLink);
						}
						else {
							string commandName = serializer.ReadStringAttribute("Link", "Command", null);
							if (serializer.ValidateCommandName(commandName)) {
								string linkKey = serializer.ReadStringAttribute("Link", "Key", null);
								string action = serializer.Reader.GetAttribute("Action");
								if (action == "Reset") {
									// For a Reset entry, the position comes from the link's place
									// in the current links. Only when it is not found there
									// does the stored Index get used, shifted by the running
									// offset. Each earlier removal moves later links left by one.
									// Example: with stored indexes 2 and 5, after removing index 2
									// the second removal targets 5 + (-1) = 4.
									int index = CommandLinks.IndexOf(commandName, linkKey, 0, false);
									if (index == -1) {
										index = serializer.ReadIntegerAttribute("Link", "Index", 0);
										if (index != -1) index += offset;
									}
									// Out-of-range indexes are skipped rather than thrown, so a
									// layout that no longer matches the defaults still loads. The
									// offset only decreases when a link was actually removed.
									if ((index >= 0) && (index < CommandLinks.Count)) {
										CommandLinks.RemoveAt(index);
										offset--;
									}
								}
								else if (action == "Insert") {
									// An Insert entry updates an existing link in place, which is
									// found by command name and key. The stored Index is used only
									// when no match exists.
									int index = CommandLinks.IndexOf(commandName, linkKey, 0, false);
									if (index == -1)
										index = serializer.ReadIntegerAttribute("Link", "Index", 0);
									if ((index >= 0) && (index < CommandLinks.Count))
										serializer.DeserializeCommandLink(CommandLinks[index]);
								}
								else {
									// Any other action adds a new link. Index may equal Count,
									// which appends at the end; anything larger is ignored.
									int layoutIndex = serializer.ReadIntegerAttribute("Link", "Index", 0);
									if ((layoutIndex >= 0) && (layoutIndex <= CommandLinks.Count)) {
										BarCommandLink newLink = serializer.DeserializeCommandLink(null);
										if (newLink != null) CommandLinks.Insert(layoutIndex, newLink);
									}
								}
							}
						}
					}
					else serializer.ThrowUnrecognizedTagException("CommandLinks");
				}

				// Advances after every node, including elements handled above, so each child is
				// visited once.
				serializer.Reader.Read();
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Gets the area of the split button popup (if any).
		/// </summary>
		/// <returns>A <see cref="Rectangle"/> containing the split button popup area.</returns>
		private Rectangle GetPopupArea() {
			// The returned area is the link bounds minus the drop-down extent, taken off the right
			// edge. Example: bounds 100 wide with an extent of 12 that scales to 18 at 150% gives
			// a width of 82. Without a bar control the full bounds are returned.
			Rectangle result = this.Bounds;
			if (null != BarControl) {
				// Menus and toolbars use different renderer extents. With no renderer the extent
				// is 0, so the whole link counts.
				int popupExtent = (BarControlDisplayStyleResolved.IsPopupMenu() ? RendererResolved?.MenuSplitButtonPopupExtent ?? 0 : RendererResolved?.ToolBarSplitButtonPopupExtent ?? 0);
				if (popupExtent != 0) result.Width -= this.ScaleLogicalValue(popupExtent);
			}

			return result;
		}
		#endregion


		#region Public Methods
		/// <summary>
		/// Returns a copy of this instance.
		/// </summary>
		/// <returns>The copy.</returns>
		public override BarCommandLink Clone() {
			BarSplitButtonLink result = (BarSplitButtonLink)base.Clone();

			// The base clone does not copy these fields. The child links are cloned, not shared,
			// so editing the copy leaves this instance's popup unchanged.
			result.useToolBarStyleForPopupMenu = this.useToolBarStyleForPopupMenu;
			result.commandLinks.AddRange(this.commandLinks.CloneToArray());

			return result;
		}

    /// <summary>
    /// Gets the <see cref="Command"/> that this command link targets.
    /// </summary>
    /// <value>The <see cref="Command"/> that this command link targets.</value>
    [Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public BarSplitButtonCommand Command {
      get { return (BarSplitButtonCommand)base.CommandCore; }
    }

    /// <summary>
    /// Gets a collection of command links that server as the popup links.
    /// </summary>
    /// <value>A collection of command links that server as the popup links.</value>
    [Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BarCommandLinkCollection CommandLinks {
      get { return commandLinks; }
    }

		/// <summary>
		/// Returns the draw state of the button portion of the split button when drawn in a popup menu.
		/// </summary>
		/// <returns>The draw state.</returns>
		public UIElementDrawState GetButtonDrawState() {
			UIElementDrawState result = UIElementDrawState.None;

			IBarControl barControl = this.BarControl;
			bool isSelected = (barControl?.SelectedCommandLink == this);
			// Hover and press are shown only when this bar accepts input: it is a popup, no
			// top-level popup bar exists, or it is that top-level bar. In addition, no other link
			// may be selected.
			bool canInteract = ((barControl != null) && (barControl.IsOnPopup || (BarPopupManager.Instance.GetTopLevelBarControl() == null) || (BarPopupManager.Instance.GetTopLevelBarControl() == barControl)) && ((barControl.SelectedCommandLink == null) || isSelected));

			if (!this.GetEnabled())
				result |= UIElementDrawState.Disabled;

			if (this.Command.Checked)
				result |= UIElementDrawState.Checked;

			// In customize mode only Disabled and Checked are reported, so no hover or press
			// feedback appears.
			if (barControl?.InCustomizeMode ?? false)
				return result;

			if (isSelected)
				result |= UIElementDrawState.Selected;

			if (canInteract)
				if (((IInputElement)this).IsMouseDirectlyOver)
					result |= UIElementDrawState.MouseOver;

			if (canInteract)
				if (((IInputElement)this).IsMouseCaptured)
					result |= UIElementDrawState.Pressed;

			return result;
		}

    /// <summary>
    /// Returns the draw state of the popup portion of the split button when drawn in a popup menu.
    /// </summary>
    /// <returns>The draw state.</returns>
    public UIElementDrawState GetPopupDrawState() {
      UIElementDrawState result = UIElementDrawState.None;

      IBarControl barControl = this.BarControl;
      bool isSelected = ((barControl != null) && (barControl.SelectedCommandLink == this));
			// Uses the same rules as GetButtonDrawState, so both halves of the split button show
			// identical interaction flags.
			bool canInteract = ((barControl != null) && (barControl.IsOnPopup || (BarPopupManager.Instance.GetTopLevelBarControl() == null) || (BarPopupManager.Instance.GetTopLevelBarControl() == barControl)) && ((barControl.SelectedCommandLink == null) || isSelected));

      if (!this.GetEnabled()) result |= UIElementDrawState.Disabled;
      if (this.Command.Checked) result |= UIElementDrawState.Checked;
      if ((barControl != null) && barControl.InCustomizeMode) return result;

      if (isSelected) result |= UIElementDrawState.Selected;
      if (canInteract && ((IInputElement)this).IsMouseDirectlyOver) result |= UIElementDrawState.MouseOver;
      if (canInteract && ((IInputElement)this).IsMouseCaptured) result |= UIElementDrawState.Pressed;
      return result;
    }

		/// <devdoc>
		/// Determines if the command link state is different from its default state.
		/// </devdoc>
		protected internal override bool IsDifferentFromDefault(BarCommandLink defaultCommandLink) {
			// Assumes defaultCommandLink is a BarSplitButtonLink, since the cast throws otherwise.
			// Child links are compared pairwise by position, so any reordering counts as a
			// difference.
			if (base.IsDifferentFromDefault(defaultCommandLink)) return true;
			if (this.useToolBarStyleForPopupMenu != ((BarSplitButtonLink)defaultCommandLink).useToolBarStyleForPopupMenu) return true;
			if (this.commandLinks.Count != ((BarSplitButtonLink)defaultCommandLink).commandLinks.Count) return true;
			for (int i = 0; i < this.commandLinks.Count; i++)
				if (this.commandLinks[i].IsDifferentFromDefault(((BarSplitButtonLink)defaultCommandLink).commandLinks[i])) return true;
			return false;
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseDown"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnMouseDown(MouseEventArgs e) {
			IBarControl barControl = this.BarControl;

			// Close clicked to close a chained popup
			if ((this.HasActivePopup) && (null != barControl) && !barControl.IsOnPopup) {
        BarPopupManager.Instance.CloseChildPopup(barControl, BarPopupCloseReason.ApplicationClicked, false, false);
				return;
			}

			if (this.Bounds.Contains(e.X, e.Y)) {
				// In customize mode, either left or right opens the popup and no click capture
				// happens.
				if (barControl?.InCustomizeMode ?? false) {
					if ((e.Button == MouseButtons.Left) || (e.Button == MouseButtons.Right)) ((IBarPopupCommandLink)this).ShowPopup();
				}
				else {
					if (e.Button == MouseButtons.Left) {
						// A left press on the button portion captures the mouse so the release can
						// raise the click. A press on the remaining part opens the drop-down
						// instead.
						if (this.GetPopupArea().Contains(e.X, e.Y)) this.CaptureMouse();
						else ((IBarPopupCommandLink)this).ShowPopup();
					}
				}
			}

			base.OnMouseDown(e);
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseEnter"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnMouseEnter(MouseEventArgs e) {
			if (this.GetEnabled()) {
        IBarControl barControl = this.BarControl;
        // Gives menu-bar hot tracking: when another item's popup is already open, moving onto this
        // link switches the open popup to this one.
        if ((barControl != null) && (barControl is MenuBar) && !barControl.InCustomizeMode) {
          IBarControl childPopup = BarPopupManager.Instance.GetChildPopup(barControl);
          if ((childPopup != null) && (childPopup.OwnerCommandLink != this))
            ((IBarPopupCommandLink)this).ShowPopup();
        }
      }

			base.OnMouseEnter(e);
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseUp"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnMouseUp(MouseEventArgs e) {
			// The draw state is captured before the base handler runs, so the check below sees the
			// hover and press state the button had while it was held.
			UIElementDrawState drawState = this.GetButtonDrawState();

			base.OnMouseUp(e);

			Rectangle bounds = this.Bounds;
			if (!bounds.Contains(e.X, e.Y)) return;
			if (e.Button != MouseButtons.Left) return;

			IBarControl barControl = this.BarControl;
			if ((barControl == null) || barControl.InCustomizeMode) return;
			if (!this.GetEnabled()) return;
			// A click fires only if the button was both hovered and pressed. The exception is a
			// link on a popup, where hovering alone is enough.
			if (((int) drawState & (int) (UIElementDrawState.MouseOver | UIElementDrawState.Pressed)) != (int) (UIElementDrawState.MouseOver | UIElementDrawState.Pressed)) {
				if (((drawState & UIElementDrawState.MouseOver) != UIElementDrawState.MouseOver) || !barControl.IsOnPopup) return;
			}
			// Only a release inside the button portion raises the click. Releasing over the
			// drop-down part does nothing here.
			bounds = this.GetPopupArea();

			if (bounds.Contains(e.X, e.Y))
				this.Process(new BarProcessEventArgs(BarProcessFlag.RaiseCommandClickEvent, this));
		}

		/// <summary>
		/// Renders the element.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		protected override void OnRender(PaintEventArgs e) {
			IBarRenderer renderer = this.RendererResolved;
			if (renderer != null) {
				renderer.DrawSplitButtonLink(e, this.Bounds, this);
				renderer.DrawCommandLinkSelectionBorder(e, this.Bounds, this);
			}
		}

		/// <summary>
		/// Processes the specified <see cref="BarProcessEventArgs"/>.
		/// </summary>
		/// <param name="e">The <see cref="BarProcessEventArgs"/> that contains the event data.</param>
		protected internal override void Process(BarProcessEventArgs e) {
			base.Process(e);

			switch (e.Flag) {
        case BarProcessFlag.TextChanged:
        case BarProcessFlag.ImageChanged:
        case BarProcessFlag.UpdateCommandLinkMnemonics:
        case BarProcessFlag.UpdateCommandLinkDesignerDefaults:
					// Forwards these notifications to every child link, walking from the last to
					// the first.
					int index = commandLinks.Count - 1;
					while (index >= 0) {
						commandLinks[index].Process(e);
						index--;
					}
          break;

				// Paint and Deselect are deliberately not forwarded to the child links.
				case BarProcessFlag.Paint:
				case BarProcessFlag.Deselect:
					break;

				case BarProcessFlag.RemoveCommandLinksForCommand:
					commandLinks.ProcessRemoveCommandLinksForCommand(e);
	        break;

        case BarProcessFlag.SyncCommands:
					// Param1 and Param2 must hold a BarManager and a BarCommandSyncResult.
					// Otherwise the casts throw.
					BarManager.SyncCommands(this.commandLinks, (BarManager)e.Param1, (BarCommandSyncResult)e.Param2);
					break;
			}
		}

		/// <summary>
		/// Reads the properties from the <see cref="BarItemBaseLayoutXmlSerializer"/>.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		protected internal override void ReadAttributesFromXml(BarLayoutXmlSerializer serializer) {
			// Made internal instead of protected to protected matching on derived class

			base.ReadAttributesFromXml(serializer);
			// The current value serves as the fallback, so a layout without the attribute keeps
			// the existing setting.
			this.useToolBarStyleForPopupMenu = serializer.ReadDefaultableBooleanAttribute("Link", "UseToolBarStyleForPopupMenu", this.useToolBarStyleForPopupMenu);
		}

		/// <summary>
		/// Reads an element from the <see cref="BarLayoutXmlSerializer"/>.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		protected internal override void ReadElementFromXml(BarLayoutXmlSerializer serializer) {
			if (serializer.Reader.Name == "CommandLinks")
				this.ReadChildCommands(serializer);
			else
				base.ReadElementFromXml(serializer);
		}

		/// <summary>
		/// Returns a value indicating if the popup menu should be displayed using a toolbar style.
		/// </summary>
		/// <value>A value indicating if the popup menu should be displayed using a toolbar style.</value>
		[Description("Whether to display the popup menu using a toolbar style.")]
		[Category("Appearance")]
		public DefaultableBoolean UseToolBarStyleForPopupMenu {
			get { return this.useToolBarStyleForPopupMenu; }
			set { this.useToolBarStyleForPopupMenu = value; }
		}

		/// <summary>
		/// Resets the UseToolBarStyleForPopupMenu property to its default value.
		/// </summary>
		public virtual void ResetUseToolBarStyleForPopupMenu() {
			this.UseToolBarStyleForPopupMenu = DefaultableBoolean.Default;
		}

		/// <summary>
		/// Returns a value indicating whether the UseToolBarStyleForPopupMenu property should be persisted.
		/// </summary>
		/// <returns><c>true</c> if the UseToolBarStyleForPopupMenu property should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeUseToolBarStyleForPopupMenu() {
			return (this.UseToolBarStyleForPopupMenu != DefaultableBoolean.Default);
		}

		/// <summary>
		/// Writes the attributes to the <see cref="BarLayoutXmlSerializer"/>.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		/// <param name="defaultCommandLink">An optional default command link instance to compare against.</param>
    protected internal override void WriteAttributesToXml(BarLayoutXmlSerializer serializer, BarCommandLink defaultCommandLink) {
			// Made internal instead of protected to protected matching on derived class

			base.WriteAttributesToXml(serializer, defaultCommandLink);

			// With no default link, the attribute is written only when it is not Default. With a
			// default link, it is written only when it differs from that link.
			if ((defaultCommandLink == null) ? this.ShouldSerializeUseToolBarStyleForPopupMenu() : (this.useToolBarStyleForPopupMenu != ((BarSplitButtonLink)defaultCommandLink).useToolBarStyleForPopupMenu))
				serializer.Writer.WriteAttributeString("UseToolBarStyleForPopupMenu", this.useToolBarStyleForPopupMenu.ToString());
		}

		/// <summary>
		/// Writes the elements to the <see cref="BarLayoutXmlSerializer"/>.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		/// <param name="defaultCommandLink">An optional default command link instance to compare against.</param>
		protected internal override void WriteElementsToXml(BarLayoutXmlSerializer serializer, BarCommandLink defaultCommandLink) {
			base.WriteElementsToXml(serializer, defaultCommandLink);

			if (!serializer.IsComplete) {
				// A differential layout records only the changes against the default links. Those
				// come from the supplied default link, or otherwise from the command's defaults.
				serializer.SerializeDifferentialCommandLinkCollection(this.commandLinks, ((defaultCommandLink != null) ? ((BarSplitButtonLink)defaultCommandLink).CommandLinks : Command.DefaultCommandLinks));
				return;
			}

			// A complete layout omits the CommandLinks element when there are no children, and
			// reading it back then leaves the collection as it was.
			if (this.commandLinks.Count > 0) {
				serializer.Writer.WriteStartElement("CommandLinks");
				foreach (BarCommandLink commandLink in this.commandLinks)
					serializer.SerializeBarCommandLink(commandLink);
				serializer.Writer.WriteEndElement();
			}
		}
		#endregion

	}

	#region BarSplitButtonLinkConverter Class

	/// <summary>
	/// Provides conversion functions for <see cref="BarSplitButtonLink"/> instances.
	/// </summary>
	internal class BarSplitButtonLinkConverter : TypeConverter {

		/// <summary>
		/// Returns whether this converter can convert an object to the given type.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
			if (destType == typeof(InstanceDescriptor)) return true;
			return base.CanConvertTo(context, destType);
		}

		/// <summary>
		/// Converts from the specified value to the given type.
		/// </summary>
		/// <returns>
		/// An <see cref="Object"/> representing the converted value.
		/// </returns>
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType) {
			try {
				if (destType == typeof(InstanceDescriptor)) {
					BarSplitButtonLink link = (BarSplitButtonLink)value;
					// Lets designer code recreate the link through the constructor that takes its
					// command. Other properties are not part of this descriptor.
					if (link != null)
						return new InstanceDescriptor(value.GetType().GetConstructor(new Type[] { typeof(BarSplitButtonCommand) }), new object[] { link.Command }, false);
				}
			}
			catch(Exception e) {
				// The error is shown in a message box and then thrown again, so the designer still
				// sees the failure.
				System.Windows.Forms.MessageBox.Show("Exception:\n" + e.Message + Environment.NewLine + e.StackTrace + Environment.NewLine + "converter", "Error");
				throw e;
			}

			return base.ConvertTo(context, culture, value, destType);
		}

	}

	#endregion

	#region BarSystemButtonLink

	/// <summary>
	/// Represents a item in the system button area of a <see cref="MenuBar"/>.
	/// </summary>
	/// <preliminary/>
	internal class BarSystemButtonLink : BarButtonLink {

		#region Constants

		internal const Int32 Length = 16;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="BarSystemButtonLink"/> class.
		/// </summary>
		public BarSystemButtonLink(BarButtonCommand command) : base(command) {

		}


		#region Protected Methods

		/// <summary>
		/// Gets a value indicating whether the user can click the command link while in customize mode.
		/// </summary>
		/// <value><c>true</c> if the user can click the command link while in customize mode; otherwise, <c>false</c>.</value>
		protected internal override bool IsClickableInCustomizeMode {
			get { return false; }
		}

		/// <summary>
		/// When overridden in a derived class, measures the size of the element.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> to use when calculating the size.</param>
		/// <param name="availableSize">The available size that parent elements can give to the child elements.</param>
		/// <returns>The <see cref="Size"/> the element should be to fit its contents.</returns>
		protected override Size MeasureOverride(Graphics g, Size availableSize) {
			// Takes whatever size the parent offers, so the system area decides the button size.
			return availableSize;
		}

		/// <summary>
		/// Renders the element.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		protected override void OnRender(PaintEventArgs e) {
			IBarRenderer renderer = this.RendererResolved;
			if (renderer != null) {
				renderer.DrawSystemButtonLink(e, this.Bounds, this);
				renderer.DrawCommandLinkSelectionBorder(e, this.Bounds, this);
			}
		}
		#endregion

	}

	#endregion

	#region BarSystemPopupButtonLink

	/// <summary>
	/// Represents a item in the system button area of a <see cref="MenuBar"/>.
	/// </summary>
	/// <preliminary/>
	internal class BarSystemPopupButtonLink : BarPopupButtonLink {

		#region Constants

		internal const Int32 Length = 16;

		#endregion

		#region Fields

		private DateTime clickTime;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="BarSystemPopupButtonLink"/> class.
		/// </summary>
		public BarSystemPopupButtonLink(BarPopupButtonCommand command) : base(command) {
			clickTime = DateTime.MinValue;
		}


		#region Protected Methods

		/// <summary>
		/// Gets a value indicating whether the user can click the command link while in customize mode.
		/// </summary>
		/// <value><c>true</c> if the user can click the command link while in customize mode; otherwise, <c>false</c>.</value>
		protected internal override bool IsClickableInCustomizeMode {
			get { return false; }
		}

		/// <summary>
		/// When overridden in a derived class, measures the size of the element.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> to use when calculating the size.</param>
		/// <param name="availableSize">The available size that parent elements can give to the child elements.</param>
		/// <returns>The <see cref="Size"/> the element should be to fit its contents.</returns>
		protected override Size MeasureOverride(Graphics g, Size availableSize) {
			return availableSize;
		}


		/// <summary>
		/// Raises the <see cref="Control.MouseDown"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnMouseDown(MouseEventArgs e) {
			if (this.CommandCore.Category == "Control") {
				IBarControl barControl = this.BarControl;
				if ((barControl != null) && !barControl.InCustomizeMode) {
					// A second press on a "Control" category button within the system double-click
					// time raises a close command instead of opening the popup. Because clickTime
					// starts at MinValue, the first press never counts as a double click.
					if (DateTime.Now.Subtract(this.clickTime) < new TimeSpan(0, 0, 0, 0, SystemInformation.DoubleClickTime)) {
						BarButtonCommand command = new BarButtonCommand("Control", "cmdClose", null, -1);
						base.Process(new BarProcessEventArgs(BarProcessFlag.RaiseCommandClickEvent, command));
						return;
					}
				}
			}

			// Records every press, including those in customize mode, which are never treated as
			// double clicks.
			this.clickTime = DateTime.Now;
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Renders the element.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		protected override void OnRender(PaintEventArgs e) {
			IBarRenderer renderer = this.RendererResolved;
			if (renderer != null) {
				DockableToolBar toolBar = this.BarControl as DockableToolBar;
				// Only a docked toolbar's options button gets the special drawing. When floating,
				// it draws as an ordinary system popup button.
				if ((toolBar != null) && (toolBar.Position != DockableToolBarPosition.Floating) && (this.CommandCore.Name == "cmdDockableToolBarOptions"))
					renderer.DrawDockableToolBarOptionsButton(e, this.Bounds, toolBar, this);
				else
					renderer.DrawSystemPopupButtonLink(e, this.Bounds, this);
				renderer.DrawCommandLinkSelectionBorder(e, this.Bounds, this);
			}
		}
		#endregion

	}

	#endregion
}
