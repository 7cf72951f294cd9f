namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;
    using System.Xml;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    
    /// <summary>
    /// Represents a <see cref="BarPopupButtonCommand"/> link to be displayed on an <see cref="QuaneniaSoftware.UI.WinForms.Controls.Bars.IBarControl"/>.
    /// </summary>
    [TypeConverter(typeof(BarPopupButtonLinkConverter))]
    public class BarPopupButtonLink : BarCommandLink, IBarPopupCommandLink {
        
        /// <summary>
        /// Sub-links shown in this button's drop-down. Created once in the constructor and never
        /// replaced, so Clone adds to the clone's own collection rather than sharing this one.
        /// </summary>
        private BarCommandLinkCollection commandLinks;
        /// <summary>
        /// Set on mouse down when the press was already handled (a popup was shown, or the click is
        /// ignored in customize mode), so the matching mouse up returns at once instead of closing
        /// the popup it just opened.
        /// </summary>
        private bool processClickForClosePopupApplication;
        /// <summary>
        /// Three-state override: Default defers to the command's setting, True or False overrides
        /// it for this link only.
        /// </summary>
        private DefaultableBoolean useToolBarStyleForPopupMenu = DefaultableBoolean.Default;
        
        /// <summary>
        /// Initializes a new instance of the BarPopupButtonLink class with a new <see cref="BarPopupButtonCommand"/>.
        /// </summary>
        /// <param name="category">The category of the command.</param>
        /// <param name="name">The name of the command.</param>
        /// <param name="text">The text of the command.</param>
        /// <param name="imageIndex">The image index of the command.</param>
        /// <param name="enabled">Whether the command is enabled.</param>
        /// <param name="beginAGroup">Whether the link begins a group.</param>
        public BarPopupButtonLink(string category, string name, string text, int imageIndex, bool enabled, bool beginAGroup) :
                this(new BarPopupButtonCommand(category, name, text, imageIndex, enabled)) {
            this.BeginAGroup = beginAGroup;
        }

        /// <summary>
        /// Initializes a new instance of the BarPopupButtonLink class.
        /// </summary>
        /// <param name="command">The <see cref="BarCommandBase"/> associated with the <see cref="BarCommandLink"/>.</param>
        public BarPopupButtonLink(BarPopupButtonCommand command) : 
                base(command) {
            // The collection is owned by this link, so its entries are parented here.
            this.commandLinks = new BarCommandLinkCollection(this, false);
            ResetUseToolBarStyleForPopupMenu();
        }
        
        /// <summary>
        /// Gets whether the command link supports the popup being shown when the BarControl is in customize mode.
        /// </summary>
        bool IBarPopupCommandLink.CanPopupInCustomizeMode {
            get {
                return true;
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether the popup may be dragged off and displayed as an independent tool bar.
        /// </summary>
        bool IBarPopupCommandLink.CanTearOff {
            get {
                return this.Command.CanTearOff;
            }
        }
        
        /// <summary>
        /// Shows the popup for the command link.
        /// </summary>
        /// <returns>
        /// <c>True</c> if the popup was activated; otherwise, <c>false</c>.
        /// </returns>
        bool IBarPopupCommandLink.ShowPopup() {
            // A disabled link never opens its popup, even when invoked through the interface
            // rather than by a click.
            if (!this.GetEnabled()) {
                return false;
            }
            // Opening is skipped when a popup is already active, so repeated clicks or hovers do
            // not raise the popup event twice. Without a BarControl there is nothing to anchor the
            // popup to.
            if (!(this.HasActivePopup) 
                        && (this.BarControl != null)) {
                this.Process(new BarProcessEventArgs(BarProcessFlag.RaiseCommandPopupEvent, this));
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Gets the key for the primary tear-off dockable toolbar to display using the link.
        /// </summary>
        string IBarPopupCommandLink.TearOffDockableToolBarKey {
            get {
                return this.Command.TearOffDockableToolBarKey;
            }
        }
        
        /// <summary>
        /// Gets whether the popup menu should be shown using the design and style of a toolbar rather than that of a menu.
        /// </summary>
        bool IBarPopupCommandLink.UseToolBarStyleForPopupMenu {
            get {
                // Only an explicit True or False on the link wins; Default falls through to the
                // command.
                switch (this.useToolBarStyleForPopupMenu) {
                    case DefaultableBoolean.True:
                        return true;
                    case DefaultableBoolean.False:
                        return false;
                }
                return this.Command.UseToolBarStyleForPopupMenu;
            }
        }
        
        /// <summary>
        /// Deserializes the sub-command links.
        /// </summary>
        /// <param name="serializer">A <see cref="BarLayoutXmlSerializer"/> instance.</param>
        private void DeserializeSubCommandLinks(BarLayoutXmlSerializer serializer) {
            // Counts removals already applied in this element. Index attributes in a differential
            // layout refer to positions before any removal, so each removal shifts later indexes
            // down by one. For example, after removing index 1, a later removal recorded as index
            // 3 hits index 2.
            int sequentialOffset = 0;
            
            // A complete layout replaces the sub-links outright. A differential layout edits the
            // links already present.
            if (serializer.IsComplete) {
                this.CommandLinks.Clear();
            }
            
            // An empty element such as <SubCommandLinks/> has no children, and reading past it
            // would consume sibling nodes.
            if (!serializer.Reader.IsEmptyElement) {
                // Children are read until the reader returns to this depth, which also stops at
                // EOF on a truncated document.
                int depth = serializer.Reader.Depth;
                serializer.Reader.Read();
                while ((!(serializer.Reader.EOF) 
                            && (serializer.Reader.Depth > depth))) {
                    if ((serializer.Reader.NodeType == XmlNodeType.Element)) {
                        if ((serializer.Reader.Name == "CommandLink")) {
                            if (serializer.IsComplete) {
                                BarCommandLink commandLink = serializer.DeserializeCommandLink(null);
                                if ((commandLink != null)) {
                                    this.CommandLinks.Add(commandLink);
                                }
                            }
                            else {
                                string commandName = serializer.ReadStringAttribute("CommandLink", "CommandName", null);
                                if (serializer.ValidateCommandName(commandName)) {
                                    string key = serializer.ReadStringAttribute("CommandLink", "Key", null);
                                    string operation = serializer.Reader.GetAttribute("Operation");
                                    if ((operation == "Remove")) {
                                        int index;
                                        // A removed link is located first by command name and key
                                        // in the current links. The stored index is only a
                                        // fallback when no match is found.
                                        index = this.CommandLinks.IndexOf(commandName, key, 0, false);
                                        if ((index == -1)) {
                                            index = serializer.ReadIntegerAttribute("CommandLink", "Index", 0);
                                            if ((index != -1)) {
                                                index = (index + sequentialOffset);
                                            }
                                        }
                                        // Out-of-range indexes are ignored, so a stale layout
                                        // cannot throw here. The offset changes only when
                                        // something was actually removed.
                                        if (((index >= 0) 
                                                    && (index < this.CommandLinks.Count))) {
                                            this.CommandLinks.RemoveAt(index);
                                            sequentialOffset = (sequentialOffset - 1);
                                        }
                                    }
                                    else {
                                        if ((operation == "Modify")) {
                                            int displayIndex;
                                            // Modify searches the current links, not the defaults,
                                            // because earlier operations in this element may
                                            // already have moved them.
                                            displayIndex = this.CommandLinks.IndexOf(commandName, key, 0, false);
                                            if ((displayIndex == -1)) {
                                                displayIndex = serializer.ReadIntegerAttribute("CommandLink", "Index", 0);
                                            }
                                            if (((displayIndex >= 0) 
                                                        && (displayIndex < this.CommandLinks.Count))) {
                                                serializer.DeserializeCommandLink(this.CommandLinks[displayIndex]);
                                            }
                                        }
                                        else {
                                            int displayIndex = serializer.ReadIntegerAttribute("CommandLink", "Index", 0);
                                            // Insert allows index equal to Count, which appends at
                                            // the end.
                                            if (((displayIndex >= 0) 
                                                        && (displayIndex <= this.CommandLinks.Count))) {
                                                BarCommandLink commandLink = serializer.DeserializeCommandLink(null);
                                                if ((commandLink != null)) {
                                                    this.CommandLinks.Insert(displayIndex, commandLink);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else {
                            // Any element other than CommandLink inside SubCommandLinks is
                            // rejected rather than skipped.
                            serializer.ThrowUnrecognizedTagException("SubCommandLinks");
                        }
                    }
                    // This advances past every node, including text, whitespace and end tags, so
                    // the loop always makes progress.
                    serializer.Reader.Read();
                }
            }
        }

        /// <summary>
        /// Creates a copy of this command link.
        /// </summary>
        /// <returns>A new <see cref="BarCommandLink"/> that is a copy of this instance.</returns>
        public override BarCommandLink Clone() {
            // Perform a base clone
            BarPopupButtonLink baseClone = ((BarPopupButtonLink)(base.Clone()));
            
            // Set local properties
            baseClone.useToolBarStyleForPopupMenu = this.useToolBarStyleForPopupMenu;
            
            // Clone collection
            baseClone.commandLinks.AddRange(this.commandLinks.CloneToArray());
            
            // Return the clone
            return baseClone;
        }
        
        /// <summary>
        /// Gets the <see cref="BarPopupButtonCommand"/> associated with the link.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BarPopupButtonCommand Command {
            get {
                return ((BarPopupButtonCommand)(base.CommandCore));
            }
        }

        /// <summary>
        /// Gets the command links.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BarCommandLinkCollection CommandLinks {
            get {
                return this.commandLinks;
            }
        }
        
        /// <summary>
        /// Returns a <see cref="UIElementDrawState"/> that represents the draw state of this UI element.
        /// </summary>
        /// <returns>A <see cref="UIElementDrawState"/> that represents the draw state of this UI element.</returns>
        public UIElementDrawState GetDrawState() {
            UIElementDrawState result = UIElementDrawState.Normal;
            IBarControl barControl = this.BarControl;
            // The null-conditional gives false when the link is not on a bar.
            bool isSelectedCommandLink = object.ReferenceEquals(barControl?.SelectedCommandLink, this);
            // Hover and capture states are drawn only when this bar owns the mouse: it is a popup,
            // no top-level bar is active, or it is the active one. They are also drawn only when
            // no other link on the bar is selected, so two links never look hot at once.
            bool cmdLinkWantsMouseOver = ((barControl != null) 
                        && (barControl.IsOnPopup 
                        || (BarPopupManager.Instance.GetTopLevelBarControl() == null) 
                        || object.ReferenceEquals(BarPopupManager.Instance.GetTopLevelBarControl(), barControl))) 
                        && (isSelectedCommandLink || (barControl.SelectedCommandLink == null));
            if (!this.GetEnabled()) {
                result |= UIElementDrawState.Disabled;
            }
            // In customize mode only the Disabled flag is kept, so links do not show selection or
            // hover while being arranged.
            if (((barControl != null) 
                        && barControl.InCustomizeMode)) {
                return result;
            }
            if (isSelectedCommandLink) {
                result |= UIElementDrawState.Selected;
            }
            if ((cmdLinkWantsMouseOver && ((IInputElement)(this)).IsMouseDirectlyOver)) {
                result |= UIElementDrawState.MouseOver;
            }
            if ((cmdLinkWantsMouseOver && ((IInputElement)(this)).IsMouseCaptured)) {
                result |= UIElementDrawState.MouseCaptured;
            }
            return result;
        }

        /// <summary>
        /// Gets the tool tip text to display when the mouse hovers over the common command link.
        /// </summary>
        /// <returns>A string.</returns>
        /// <remarks>
        /// If null or <see cref="String.Empty"/> is returned, no tool tip will be shown.
        /// </remarks>
        public override string GetToolTipText() {
            // The tooltip is suppressed while the drop-down is open so it does not cover the
            // popup.
            if (this.HasActivePopup) {
                return null;
            }
            return base.GetToolTipText();
        }
        
        /// <summary>
        /// Returns a value indicating whether the state of this command link is different from its default state.
        /// </summary>
        /// <param name="defaultCommandLink">The default <see cref="BarCommandLink"/> to compare against.</param>
        /// <returns><c>True</c> if this <see cref="BarCommandLink"/> has changed from its default state; otherwise, <c>false</c>.</returns>
        /// <exclude/>
        protected internal override bool IsDifferentFromDefault(BarCommandLink defaultCommandLink) {
            if (base.IsDifferentFromDefault(defaultCommandLink)) {
                return true;
            }
            // The casts assume the default link is the same type. A different link type throws
            // InvalidCastException.
            if ((this.useToolBarStyleForPopupMenu != ((BarPopupButtonLink)(defaultCommandLink)).useToolBarStyleForPopupMenu)) {
                return true;
            }
            // The sub-links are compared by position, so a reorder counts as a difference even
            // when the set is the same.
            if ((this.commandLinks.Count != ((BarPopupButtonLink)(defaultCommandLink)).commandLinks.Count)) {
                return true;
            }
            for (int index = 0; (index < this.commandLinks.Count); index = (index + 1)) {
                if (this.commandLinks[index].IsDifferentFromDefault(((BarPopupButtonLink)(defaultCommandLink)).commandLinks[index])) {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Resets a value indicating how the linked command should be merged with other command links that point to the same command.
        /// </summary>
		/// <remarks>
		/// MergeAction defines the behavior of the item when the command for the item is merging with another
		/// command. The merge action defines whether or not the item may merge with other items of the same
		/// type, and whether or not items from the merging command are excluded from the target command.
		/// </remarks>
        public override void ResetMergeAction() {
            // The default merge action for this link is MatchOnly. ShouldSerializeMergeAction must
            // use the same value, or the designer would write or drop it wrongly.
            this.MergeAction = BarMergeAction.MatchOnly;
        }
        
        /// <summary>
        /// Returns a value indicating whether the MergeAction property should be serialized.
        /// </summary>
        /// <returns><c>True</c> to serialize; otherwise, <c>false</c>.</returns>
        public override bool ShouldSerializeMergeAction() {
            return (this.MergeAction != BarMergeAction.MatchOnly);
        }

        /// <summary>
        /// Raises the MouseDown event.
        /// </summary>
        /// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseDown(MouseEventArgs e) {
            // The flag is cleared on every press so that a state left from an earlier press cannot
            // suppress this one's mouse up.
            this.processClickForClosePopupApplication = false;
            if (this.Bounds.Contains(e.X, e.Y) 
                        && (e.Button == MouseButtons.Left)) {
                // In customize mode a press on a link that cannot be clicked there is swallowed,
                // and it also marks the mouse up as already handled.
                if (!(this.IsClickableInCustomizeMode 
                            && ((IBarPopupCommandLink)(this)).CanPopupInCustomizeMode) 
                            && (this.BarControl?.InCustomizeMode ?? false)) {
                    this.processClickForClosePopupApplication = true;
                }
                else {
                    // The flag is set only when a popup was actually opened, so a mouse up after a
                    // failed open still reaches the close logic.
                    this.processClickForClosePopupApplication = ((IBarPopupCommandLink)(this)).ShowPopup();
                }
            }
            // The base handler runs after the popup decision, so it sees the link with its popup
            // already open.
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Raises the MouseEnter event.
        /// </summary>
        /// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseEnter(MouseEventArgs e) {
            if (this.GetEnabled()) {
                IBarControl barControl = this.BarControl;
                // Hover switches popups only on a menu bar that already has another item's popup
                // open. This gives menu-style sliding between items without opening anything on a
                // plain hover.
                if (((barControl is MenuBar) 
                            && (barControl.InCustomizeMode == false))) {
                    IBarControl childPopup;
                    childPopup = BarPopupManager.Instance.GetChildPopup(barControl);
                    if ((childPopup != null)) {
                        if ((object.ReferenceEquals(childPopup.OwnerCommandLink, this) == false)) {
                            ((IBarPopupCommandLink)(this)).ShowPopup();
                        }
                    }
                }
            }
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Raises the MouseUp event.
        /// </summary>
        /// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseUp(MouseEventArgs e) {
            // The base handler always runs, even when this press was already handled.
            base.OnMouseUp(e);
            if ((this.processClickForClosePopupApplication != false)) {
                this.processClickForClosePopupApplication = false;
                return;
            }
            if (this.Bounds.Contains(e.X, e.Y) 
                        && (e.Button == MouseButtons.Left)) {
                IBarControl barControl = this.BarControl;
                // A second click on the open button of a top-level bar closes its drop-down. Links
                // on popups do not close their parent this way.
                if (((barControl != null) 
                            && ((barControl.IsOnPopup == false) && object.ReferenceEquals(barControl, BarManager.GetTopLevelBarControl(barControl))))) {
                    if ((barControl.InCustomizeMode == false)) {
                        if (this.GetEnabled()) {
                            if (this.HasActivePopup) {
                                BarPopupManager.Instance.CloseChildPopup(barControl, BarPopupCloseReason.ApplicationClicked, true, false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises the Render event.
        /// </summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        protected override void OnRender(PaintEventArgs e) {
            IBarRenderer renderer = this.RendererResolved;
            if ((renderer != null)) {
                // The selection border is drawn after the button so it stays on top.
                renderer.DrawPopupButtonLink(e, this.Bounds, this);
                renderer.DrawCommandLinkSelectionBorder(e, this.Bounds, this);
            }
        }
        
        /// <summary>
        /// Specifies a process to execute.
        /// </summary>
        /// <param name="e">A <see cref="BarProcessEventArgs"/> describing the event arguments passed to the event handler.</param>
        /// <exclude/>
        protected internal override void Process(BarProcessEventArgs e) {
            // The base handles the event first. This override then decides whether it cascades to
            // the sub-links.
            base.Process(e);
			BarProcessFlag flag = e.Flag;
            switch (flag) {
                case BarProcessFlag.RemoveCommandLinksForCommand:
					// Removal is delegated to the collection, which handles its own recursion, so
					// there is no loop below.
					this.commandLinks.ProcessRemoveCommandLinksForCommand(e);
					return;
                case BarProcessFlag.TextChanged:
                    // The cases that break fall through to the loop below, which forwards the
                    // event to every sub-link. Cases that return are not forwarded.
                    break;
                case BarProcessFlag.ImageChanged:
                    break;
                case BarProcessFlag.Paint:
                    return;
                case BarProcessFlag.UpdateCommandLinkMnemonics:
                    break;
                case BarProcessFlag.UpdateCommandLinkDesignerDefaults:
                    break;
                case BarProcessFlag.Deselect:
                    return;
                case BarProcessFlag.SyncCommands:
					// Param1 and Param2 must be a BarManager and a BarCommandSyncResult, or the
					// casts throw.
					BarManager.SyncCommands(this.commandLinks, (BarManager)e.Param1, (BarCommandSyncResult)e.Param2);
					return;
                default:
                    return;
            }
            // Sub-links are visited from last to first, so a handler that removes its own entry
            // does not skip the next one.
            for (int index = (this.commandLinks.Count - 1);(index >= 0); index--) {
                this.commandLinks[index].Process(e);
            }
        }
        
        /// <summary>
        /// Reads attributes from an XML serializer.
        /// </summary>
        /// <param name="serializer">A <see cref="BarLayoutXmlSerializer"/> instance.</param>
        /// <exclude/>
        protected internal override void ReadAttributesFromXml(BarLayoutXmlSerializer serializer) {
            // Attributes
            base.ReadAttributesFromXml(serializer);
            // The current value is passed as the fallback, so a missing attribute leaves the
            // setting unchanged.
            this.useToolBarStyleForPopupMenu = serializer.ReadDefaultableBooleanAttribute("CommandLink", "UseToolBarStyleForPopupMenu", this.useToolBarStyleForPopupMenu);
        }
        
        /// <summary>
        /// Reads XML elements from an XML serializer.
        /// </summary>
        /// <param name="serializer">A <see cref="BarLayoutXmlSerializer"/> instance.</param>
        /// <exclude/>
        protected internal override void ReadElementFromXml(BarLayoutXmlSerializer serializer) {
            if ((serializer.Reader.Name == "SubCommandLinks")) {
                this.DeserializeSubCommandLinks(serializer);
                return;
            }
            base.ReadElementFromXml(serializer);
        }

        /// <summary>
        /// Gets or sets whether to display the popup menu using a toolbar style.
        /// </summary>
        [Description("Whether to display the popup menu using a toolbar style.")]
        [Category("Appearance")]
        public DefaultableBoolean UseToolBarStyleForPopupMenu {
            get {
                return this.useToolBarStyleForPopupMenu;
            }
            set {
                this.useToolBarStyleForPopupMenu = value;
            }
        }
        
        /// <summary>
        /// Resets the <see cref="UseToolBarStyleForPopupMenu"/> property.
        /// </summary>
        public virtual void ResetUseToolBarStyleForPopupMenu() {
            this.UseToolBarStyleForPopupMenu = DefaultableBoolean.Default;
        }
        
        /// <summary>
        /// Returns a value indicating whether the <see cref="UseToolBarStyleForPopupMenu"/> property should be serialized.
        /// </summary>
        /// <returns><c>True</c> to serialize the property; otherwise, <c>false</c>.</returns>
        public virtual bool ShouldSerializeUseToolBarStyleForPopupMenu() {
            return (this.UseToolBarStyleForPopupMenu != DefaultableBoolean.Default);
        }

        /// <summary>
        /// Writes attributes to an XML serializer.
        /// </summary>
        /// <param name="serializer">A <see cref="BarLayoutXmlSerializer"/> instance.</param>
        /// <param name="defaultCommandLink">The default <see cref="BarCommandLink"/> to compare against.</param>
        /// <exclude/>
        protected internal override void WriteAttributesToXml(BarLayoutXmlSerializer serializer, BarCommandLink defaultCommandLink) {
            base.WriteAttributesToXml(serializer, defaultCommandLink);
            // Without a default to compare against, the value is written only when it is not
            // Default. With a default, it is written whenever it differs, including a change back
            // to Default.
            if ((defaultCommandLink == null)) {
                if ((this.ShouldSerializeUseToolBarStyleForPopupMenu() != false)) {
                    serializer.Writer.WriteAttributeString("UseToolBarStyleForPopupMenu", this.useToolBarStyleForPopupMenu.ToString());
                }
            }
            else {
                if ((this.useToolBarStyleForPopupMenu != ((BarPopupButtonLink)(defaultCommandLink)).useToolBarStyleForPopupMenu)) {
                    serializer.Writer.WriteAttributeString("UseToolBarStyleForPopupMenu", this.useToolBarStyleForPopupMenu.ToString());
                }
            }
        }

        /// <summary>
        /// Writes XML elements to an XML serializer.
        /// </summary>
        /// <param name="serializer">A <see cref="BarLayoutXmlSerializer"/> instance.</param>
        /// <param name="defaultCommandLink">The default <see cref="BarCommandLink"/> to compare against.</param>
        /// <exclude/>
        protected internal override void WriteElementsToXml(BarLayoutXmlSerializer serializer, BarCommandLink defaultCommandLink) {
            base.WriteElementsToXml(serializer, defaultCommandLink);
            // A differential layout records only changes against the default link's sub-links, or
            // against the command's defaults when there is no default link. This matches
            // DeserializeSubCommandLinks.
            if ((serializer.IsComplete == false)) {
                serializer.SerializeDifferentialCommandLinkCollection(this.commandLinks, ((defaultCommandLink != null) 
                                ? ((BarPopupButtonLink)(defaultCommandLink)).CommandLinks : this.Command.DefaultCommandLinks));
            }
            else {
                // An empty collection writes no element, and on load in a complete layout a
                // missing element leaves the sub-links that were already there.
                if ((this.commandLinks.Count > 0)) {
                    serializer.Writer.WriteStartElement("SubCommandLinks");
                    foreach (BarCommandLink commandLink in this.commandLinks) {
                        serializer.SerializeBarCommandLink(commandLink);
                    }
                    serializer.Writer.WriteEndElement();
                }
            }
        }
    }
}
