using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {

	/// <summary>
	/// Represents a popup command menu.
	/// </summary>
	[DesignerSerializer("QuaneniaSoftware.Products.Bars.Design.Serialization.PopupMenuCodeDomSerializer, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
[TypeConverter(typeof(PopupMenuConverter))]
	public class PopupMenu : DisposableObject {
		
		private BarManager barManager;
		private bool closeCustomizePopups = true;
		private BarCommandLinkCollection commandLinks;
		private bool inCustomizeMode = false;
		private string key;
		private BarCommandLink ownerCommandLink = null;
		private BarPopupForm popupForm;
		private object tag;
		private int toolBarStyledMenuWrapWidth = 200;
		private bool useToolBarStyle = false;

		/// <summary>
		/// Occurs when the popup has closed.
		/// </summary>
		public event EventHandler Closed;

		/// <summary>
		/// Initializes a new instance of the <see cref="PopupMenu"/> class.
		/// </summary>
		/// <param name="key">The key.</param>
		public PopupMenu(string key) {
			this.key = key;
			// The link collection is created with no owner and the second flag false; the menu
			// itself is not handed to it.
			this.commandLinks = new BarCommandLinkCollection(null, false);			
			// The resets run through the property setters, so the wrap width passes the 50-pixel
			// floor and the fields start at the same defaults the ShouldSerialize methods compare
			// against.
			this.ResetUseToolBarStyle();
			this.ResetToolBarStyledMenuWrapWidth();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PopupMenu"/> class.
		/// </summary>
		/// <param name="barManager">A <see cref="BarManager"/>.</param>
		/// <param name="key">The key.</param>
		public PopupMenu(BarManager barManager, string key) : this(key) {
			this.barManager = barManager;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the object and, optionally, releases the managed resources.
		/// </summary>
		/// <param name="disposing">Whether the object is being explicitly disposed.</param>
		protected override void Dispose(bool disposing) {
			// The base dispose runs before the popup form is released; setting PopupForm to null
			// also detaches the PopupClosed handler so a closing form cannot call back into a
			// disposed menu.
			base.Dispose(disposing);

			if (disposing) 
				this.PopupForm = null;
		}

		/// <summary>
		/// Closed is raised while the popup form is still attached, so handlers run before the
		/// reference is dropped; clearing it afterwards detaches the handler and lets the form go.
		/// </summary>
		private void popupForm_Closed(object sender, EventArgs e) {
			this.OnClosed(e);

			// Release the popup form
			this.PopupForm = null;
		}

		/// <summary>
		/// Gets or sets the owner <see cref="BarManager"/> for this popup menu.
		/// </summary>
		internal BarManager BarManagerInternal {
			get { return this.barManager; }
			set { this.barManager = value; }
		}

		/// <summary>
		/// Gets or sets whether popups appearing above this one should be closed when this one is activated.
		/// </summary>
		internal bool CloseCustomizePopups {
			get { return this.closeCustomizePopups; }
			set { this.closeCustomizePopups = value; }
		}

		/// <summary>
		/// Reads the children of the elements tag: each button element becomes a command link, null
		/// results are skipped, and any other element name throws. An empty tag adds nothing.
		/// </summary>
		private void ReadElementFromXml_Popup(BarLayoutXmlSerializer serializer) {
			if (!serializer.Reader.IsEmptyElement) {
				// Depth marks the parent level; the loop stops on reaching a sibling or end tag at
				// that depth or at end of file, so only direct and nested children are consumed.
				int depth = serializer.Reader.Depth;
				serializer.Reader.Read();
				while ((!serializer.Reader.EOF) && (serializer.Reader.Depth > depth)) {
					if (serializer.Reader.NodeType == XmlNodeType.Element) {
						if (serializer.Reader.Name == BarLayoutXmlSerializer.ButtonNameUTF16) {
							BarCommandLink command = serializer.DeserializeCommandLink(null);
							if (command != null)
								this.CommandLinks.Add(command);
						}						
						else {
							serializer.ThrowUnrecognizedTagException(BarLayoutXmlSerializer.ElementsNameUTF16);
						}
					}
					// Advances one node per pass, including text, whitespace and end tags, which
					// are passed over without action.
					serializer.Reader.Read();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the popup menu is in customization mode.
		/// </summary>
		internal bool InCustomizeMode {
			get { return this.inCustomizeMode; }
			set { this.inCustomizeMode = value; }
		}

		/// <summary>
		/// Gets or sets the <see cref="BarCommandLink"/> that owns the popup menu.
		/// </summary>
		internal BarCommandLink OwnerCommandLink {
			get { return this.ownerCommandLink; }
			set { this.ownerCommandLink = value; }
		}

		private BarPopupForm PopupForm {
			get { return this.popupForm; }
			// Swapping the form always removes the handler from the old form before hooking the
			// new one, so no form keeps a handler after it is replaced, and at most one form is
			// subscribed at a time.
			set {
				// Detach event handlers
				if (this.popupForm != null)
					this.popupForm.PopupClosed -= new EventHandler(popupForm_Closed);

				this.popupForm = value;

				// Attach event handlers
				if (this.popupForm != null)
					this.popupForm.PopupClosed += new EventHandler(popupForm_Closed);
			}
		}

		/// <summary>
		/// Processes a request that is passed down through the bar hierarchy.
		/// </summary>
		/// <param name="e">A <see cref="BarProcessEventArgs"/> that contains the event data.</param>
		internal void Process(BarProcessEventArgs e) {
			// Flags other than these two are ignored and leave ReturnValue untouched.
			switch (e.Flag) {
				case BarProcessFlag.RemoveCommandLinksForCommand:
					this.commandLinks.ProcessRemoveCommandLinksForCommand(e);
					break;
				case BarProcessFlag.GetBarManager:
					e.ReturnValue = this.BarManager;
					break;
			}
		}

		/// <summary>
		/// Creates the popup form, fills it with the command links and displays it at the negotiated location.
		/// </summary>
		/// <param name="ownerControl">The control that will be restored when the popup menu is deactivated.</param>
		/// <param name="exclusionBounds">The rectangular bounds, in screen coordinates, not to cover when negotiating the location.</param>
		/// <param name="exclusionCorner">The corner to which to consider the exclusion bounds.</param>
		/// <param name="orientation">A <see cref="Orientation"/> determining whether the menu should pop out vertically or horizontally.</param>
		/// <param name="offset">The amount of pixels (+/-) from the corner that the menu should appear.</param>
		private void ShowCore(Control ownerControl, Rectangle exclusionBounds, Corner exclusionCorner, Orientation orientation, int offset) {
			// Any open popups are closed first, so only one menu tree is shown at a time; whether
			// customize popups close too follows closeCustomizePopups.
			BarPopupManager.Instance.CloseAllPopups(BarPopupCloseReason.CloseCalled, this.closeCustomizePopups);

			// A wrap width of 0 is passed when the toolbar style is off; otherwise the stored
			// width, which the setter keeps at 50 or more.
			this.PopupForm = BarPopupManager.Instance.CreatePopup(this.ownerCommandLink, this.inCustomizeMode, (this.useToolBarStyle ? this.toolBarStyledMenuWrapWidth : 0));
			this.popupForm.MenuControl.BarManager = this.barManager;

			// Add the command links, expanding the contents of expander buttons
			BarCommandLink[] links = this.commandLinks.CloneToArray();
			for (int index = 0; index < links.Length; index++) {
				BarCommandLink commandLink = links[index];
				BarExpanderButtonLink expanderLink = commandLink as BarExpanderButtonLink;
				if (expanderLink != null) {
					// The popup event is raised before the child links are read, giving handlers a
					// chance to fill the expander's command links first.
					if (this.barManager != null)
						this.barManager.RaiseCommandPopupEvent(new BarCommandLinkEventArgs(this.barManager, commandLink), false, true);

					BarCommandLink[] childLinks = expanderLink.Command.CommandLinks.CloneToArray();
					// A group separator on the expander moves to its first child, since the
					// expander itself is not added. With no children nothing is added and the
					// separator is lost.
					if ((commandLink.BeginAGroup) && (childLinks.Length > 0))
						childLinks[0].BeginAGroup = true;
					this.popupForm.MenuControl.CommandLinks.AddRange(childLinks);
				}
				else
					this.popupForm.MenuControl.CommandLinks.Add(commandLink);
			}

			// Update the command links
			if (this.barManager != null) {
				// Update events run after every link, including expanded children, is in the form,
				// so each one is refreshed before the menu is placed.
				foreach (BarCommandLink commandLink in this.popupForm.MenuControl.CommandLinks)
					this.barManager.RaiseCommandUpdateEvent(new BarCommandLinkEventArgs(this.barManager, commandLink));
			}

			// Placement comes after filling so the form's size reflects its final contents; then
			// the menu control is made active with the owner control to restore.
			this.popupForm.NegotiateLocation(exclusionBounds, exclusionCorner, orientation, offset);
			BarPopupManager.Instance.SetActiveBarControl(ownerControl, this.popupForm.MenuControl);
		}

		/// <summary>
		/// Gets the owner <see cref="BarManager"/>.
		/// </summary>
		/// <value>The owner <see cref="BarManager"/>.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BarManager BarManager {
			get { return this.barManager; }
		}

		/// <summary>
		/// Gets the collection of <see cref="BarCommandLink"/> objects in this popup menu.
		/// </summary>
		/// <value>The collection of <see cref="BarCommandLink"/> objects in this popup menu.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		public BarCommandLinkCollection CommandLinks {
			get { return this.commandLinks; }
		}

		/// <summary>
		/// Gets the key.
		/// </summary>
		/// <value>The key.</value>
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("A string-based key that uniquely identifies the popup menu.")]
		public string Key {
			get { return this.key; }
			set { this.key = value; }
		}

		/// <summary>
		/// Raises the <see cref="Closed"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnClosed(EventArgs e) {
			EventHandler eventHandler = this.Closed;
			if (eventHandler != null)
				eventHandler(this, e); 
		}

		/// <summary>
		/// Reads the attributes of the serializer (which is a node attribute) into an instance.
		/// </summary>
		/// <param name="serializer">The <see cref="BarLayoutXmlSerializer"/> instance to read from.</param>
		protected internal virtual void ReadAttributesFromXml(BarLayoutXmlSerializer serializer) {			
			// Missing attributes keep the current values as defaults. The width is written to the
			// field directly, so the 50-pixel floor in the setter is not applied to loaded values.
			this.toolBarStyledMenuWrapWidth = serializer.ReadIntegerAttribute(BarLayoutXmlSerializer.AttributesName, BarLayoutXmlSerializer.ToolBarStyledMenuWrapWidthName, this.toolBarStyledMenuWrapWidth);
			this.useToolBarStyle = serializer.ReadBooleanAttribute(BarLayoutXmlSerializer.AttributesName, BarLayoutXmlSerializer.UseToolBarStyleName, this.useToolBarStyle);
		}

		/// <summary>
		/// Reads the element of the serializer (which is a node element) into an instance.
		/// </summary>
		/// <param name="serializer">The <see cref="BarLayoutXmlSerializer"/> instance to read from.</param>
		protected internal virtual void ReadElementFromXml(BarLayoutXmlSerializer serializer) {
			// Only the elements tag is accepted here; anything else throws.
			if (serializer.Reader.Name == BarLayoutXmlSerializer.ElementsNameUTF16) {
				this.ReadElementFromXml_Popup(serializer);
				return;
			}
			serializer.ThrowUnrecognizedTagException(BarLayoutXmlSerializer.AttributesName);
		}

		/// <summary>
		/// Displays the popup menu at a specific point.
		/// </summary>
		/// <param name="point">The <see cref="Point"/> at which to show the menu.</param>
		/// <remarks>The point is in screen coordinates.</remarks>
		public void Show(Point point) {
			this.Show(null, point, false);
		}

		/// <summary>
		/// Displays the popup menu at a specific point.
		/// </summary>
		/// <param name="ownerControl">The control that will be restored when the popup menu is deactivated.</param>
		/// <param name="point">The <see cref="Point"/> at which to show the menu.</param>
		/// <remarks>The <paramref name="point "/> is in client coordinates.</remarks>
		public void Show(Control ownerControl, Point point) {
			this.Show(ownerControl, point, true);
		}

		/// <summary>
		/// Displays the popup menu at a specific point.
		/// </summary>
		/// <param name="point">The <see cref="Point"/> at which to show the menu.</param>
		/// <param name="isClientLocation">Whether the specified point is relative to the client area of the <see cref="Control"/>.</param>
		/// <param name="ownerControl">The control that will be restored when the popup menu is deactivated.</param>
		/// <remarks>If the <paramref name="ownerControl "/> is null, the point should be in screen coordinates. Otherwise, the point should be in client coordinates relative to the specified control.</remarks>
		public void Show(Control ownerControl, Point point, bool isClientLocation) {
			// With no owner the point is taken as screen coordinates and isClientLocation is
			// ignored. A zero-size rectangle at the point serves as the exclusion bounds, so the
			// menu opens below-left of the point.
			if (ownerControl == null) 
				this.ShowCore(null, new Rectangle(point, new Size(0, 0)), Corner.BottomLeft, Orientation.Vertical, 0);
			else {
				if (isClientLocation) 
					this.ShowCore(ownerControl, ownerControl.RectangleToScreen(new Rectangle(point, new Size(0, 0))), Corner.BottomLeft, Orientation.Vertical, 0);
				else 
					this.ShowCore(ownerControl, new Rectangle(point, new Size(0, 0)), Corner.BottomLeft, Orientation.Vertical, 0);
			}
		}

		/// <summary>
		/// Displays the pop-up menu at a specific location.
		/// </summary>
		/// <param name="exclusionBounds">The rectangular bounds not to cover when negotiating the location.</param>
		/// <param name="exclusionCorner">The corner to which to consider the exclusion bounds.</param>
		/// <param name="orientation">A <see cref="Orientation"/> determining whether the menu should pop out vertically or horizontally.</param>
		/// <param name="offset">The amount of pixels (+/-) from the corner that the menu should appear.</param>
		/// <remarks>This member closes other popups and does not specify an owner control to restore focus on.  The <paramref name="offset"/> is added depending on the exclusion corner and the orientation.</remarks>
		public void Show(Rectangle exclusionBounds, Corner exclusionCorner, Orientation orientation, int offset) {
			this.Show(null, exclusionBounds, exclusionCorner, orientation, offset, false);
		}

		/// <summary>
		/// Displays the pop-up menu at a specific location.
		/// </summary>
		/// <param name="ownerControl">The control that will be restored when the popup menu is deactivated.</param>
		/// <param name="exclusionBounds">The rectangular bounds not to cover when negotiating the location.</param>
		/// <param name="exclusionCorner">The corner to which to consider the exclusion bounds.</param>
		/// <param name="orientation">A <see cref="Orientation"/> determining whether the menu should pop out vertically or horizontally.</param>
		/// <param name="offset">The amount of pixels (+/-) from the corner that the menu should appear.</param>
		/// <remarks>The <paramref name="exclusionBounds"/> is in client coordinates relative to the <paramref name="ownerControl"/>.  The <paramref name="offset"/> is added depending on the exclusion corner and the orientation.</remarks>
		public void Show(Control ownerControl, Rectangle exclusionBounds, Corner exclusionCorner, Orientation orientation, int offset) {
			this.Show(ownerControl, exclusionBounds, exclusionCorner, orientation, offset, true);
		}

		/// <summary>
		/// Displays the pop-up menu at a specific location.
		/// </summary>
		/// <param name="ownerControl">The control that will be restored when the popup menu is deactivated.</param>
		/// <param name="exclusionBounds">The rectangular bounds not to cover when negotiating the location.</param>
		/// <param name="exclusionCorner">The corner to which to consider the exclusion bounds.</param>
		/// <param name="orientation">A <see cref="Orientation"/> determining whether the menu should pop out vertically or horizontally.</param>
		/// <param name="offset">The amount of pixels (+/-) from the corner that the menu should appear.</param>
		/// <param name="isClientBounds">A value indicating if <paramref name="exclusionBounds"/> is based on client coordinates instead of screen coordinates.</param>
		/// <remarks>If the <paramref name="ownerControl"/> is specified, the <paramref name="exclusionBounds"/> is in client coordinates relative to the <paramref name="ownerControl "/> otherwise; it is in screen coordinates.  The <paramref name="offset"/> is added depending on the exclusion corner and the orientation.</remarks>
		public void Show(Control ownerControl, Rectangle exclusionBounds, Corner exclusionCorner, Orientation orientation, int offset, bool isClientBounds) {
			// Bounds are converted to screen coordinates only when both an owner is given and
			// isClientBounds is true; without an owner they are always taken as screen
			// coordinates.
			if (ownerControl != null) {
				if (isClientBounds)
					this.ShowCore(ownerControl, ownerControl.RectangleToScreen(exclusionBounds), exclusionCorner, orientation, offset);
				else
					this.ShowCore(ownerControl, exclusionBounds, exclusionCorner, orientation, offset);
			}
			else
				this.ShowCore(null, exclusionBounds, exclusionCorner, orientation, offset);
		}

		/// <summary>
		/// Gets or sets the object that contains user-defined data about the object.
		/// </summary>
		/// <value>An object of any kind that contains additional data about the object.</value>
		[TypeConverter(typeof(System.ComponentModel.StringConverter))]
		[Category("Data")]
		[Description("The object that contains user-defined data about the object.")]
		[DefaultValue((string)null)]
		public object Tag {
			get { return this.tag; }
			set { this.tag = value; }
		}

		/// <summary>
		/// Gets or sets the menu wrap width, in pixels.
		/// </summary>
		/// <value>The menu wrap width, in pixels.</value>
		[Category("Appearance")]
		[Description("The menu wrap width, in pixels.")]
		public int ToolBarStyledMenuWrapWidth {
			get { return this.toolBarStyledMenuWrapWidth; }
			// Values below 50 are raised to 50; for example setting 10 stores 50.
			set { this.toolBarStyledMenuWrapWidth = Math.Max(50, value); }
		}

		/// <summary>
		/// Resets the <see cref="ToolBarStyledMenuWrapWidth"/> property to its default value.
		/// </summary>
		public virtual void ResetToolBarStyledMenuWrapWidth() {
			this.ToolBarStyledMenuWrapWidth = 200;
		}

		/// <summary>
		/// Determines whether the <see cref="ToolBarStyledMenuWrapWidth"/> property should be persisted.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the <see cref="ToolBarStyledMenuWrapWidth"/> property should be persisted; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeToolBarStyledMenuWrapWidth() {
			// 200 is the default set by ResetToolBarStyledMenuWrapWidth; only other values are
			// persisted.
			return (this.ToolBarStyledMenuWrapWidth != 200);
		}

		/// <summary>
		/// Gets or sets whether to display the popup menu using a toolbar style.
		/// </summary>
		/// <value>Whether to display the popup menu using a toolbar style.</value>
		[Category("Appearance")]
		[Description("Whether to display the popup menu using a toolbar style.")]
		public bool UseToolBarStyle {
			get { return this.useToolBarStyle; }
			set { this.useToolBarStyle = value; }
		}

		/// <summary>
		/// Resets the <see cref="UseToolBarStyle"/> property to its default value.
		/// </summary>
		public virtual void ResetUseToolBarStyle() {
			this.UseToolBarStyle = false;
		}

		/// <summary>
		/// Determines whether the <see cref="UseToolBarStyle"/> property should be persisted.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the <see cref="UseToolBarStyle"/> property should be persisted; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeUseToolBarStyle() {
			return this.UseToolBarStyle;
		}

		/// <summary>
		/// Writes the attributes of the serializer (which is a node attribute).
		/// </summary>
		/// <param name="serializer">The <see cref="BarLayoutXmlSerializer"/> instance to write to.</param>
		protected internal virtual void WriteAttributesToXml(BarLayoutXmlSerializer serializer) {
			// ToolBarStyledMenuWrapWidth
			if (this.ShouldSerializeToolBarStyledMenuWrapWidth()) 
				serializer.Writer.WriteAttributeString(BarLayoutXmlSerializer.ToolBarStyledMenuWrapWidthName, this.toolBarStyledMenuWrapWidth.ToString());
			
			// UseToolBarStyle
			if (this.ShouldSerializeUseToolBarStyle()) 
				serializer.Writer.WriteAttributeString(BarLayoutXmlSerializer.UseToolBarStyleName, this.useToolBarStyle.ToString());

		}

		/// <summary>
		/// Writes the elements of the serializer (which are child node elements).
		/// </summary>
		/// <param name="serializer">The <see cref="BarLayoutXmlSerializer"/> instance to write to.</param>
		protected internal virtual void WriteElementsToXml(BarLayoutXmlSerializer serializer) {
			// No elements tag is written for an empty menu; ReadElementFromXml_Popup handles that
			// by adding nothing. Links with CanSaveToLayoutXml false are left out, so a tag can be
			// written with no children.
			if (this.CommandLinks.Count > 0) {
				serializer.Writer.WriteStartElement(BarLayoutXmlSerializer.ElementsNameUTF16);
				foreach (BarCommandLink commandLink in this.CommandLinks) {
					if (commandLink.CanSaveToLayoutXml)
						serializer.SerializeBarCommandLink(commandLink);
				}
				serializer.Writer.WriteEndElement();
			}
		}

	}

}
