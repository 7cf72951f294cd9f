namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Xml;
	using QuaneniaSoftware.UI.WinForms.Controls.Commands;

	/// <summary>
	/// Represents a bar command.
	/// </summary>
	[System.ComponentModel.Design.Serialization.DesignerSerializer("QuaneniaSoftware.Products.Bars.Design.Serialization.BarCommandCodeDomSerializer, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	[TypeConverter(typeof(BarCommandConverter))]
	public abstract class BarCommand : Command, IImageListProvider
	{
		private string category;
		private bool canCustomizeCreate = true;
		private bool canCustomizeKeyboardShortcuts;
		private string customizeListText;
		private BarKeyboardShortcutCollection designerDefaultKeyboardShortcuts;
		private bool enabled = true;
		private Image commandImage;
		private int imageIndex = -1;
		private BarKeyboardShortcutCollection keyboardShortcuts;
		private bool staysOpenOnClick;
		private object tag;
		private string text;
		private bool toolTipEnabled = true;
		private string toolTipText;
		private EventHandler eventEnabledChanged;
		private BarProcessEventHandler eventProcessingRequested;
	
		/// <summary>
		/// Creates a command link for the bar command.
		/// </summary>
		/// <returns>The created <see cref="BarCommandLink"/>.</returns>
		public abstract BarCommandLink CreateCommandLink();

		/// <summary>
		/// Occurs when the <see cref="Enabled"/> property value has changed.
		/// </summary>
		[Category("Action")]
		[Description("Occurs when the Enabled property value has changed.")]
		public event EventHandler EnabledChanged
		{
			add
			{
				EventHandler localEvent;
				EventHandler compareEvent;
				EventHandler newEvent;
				do
				{
					// Comparing with null and storing null when the field is null is just an
					// atomic read of the delegate field. The value itself is never changed by this
					// call.
					localEvent = System.Threading.Interlocked.CompareExchange(ref this.eventEnabledChanged, null, null);
					compareEvent = localEvent;
					newEvent = (EventHandler)Delegate.Combine(compareEvent, value);
					// The combined delegate is stored only if no other thread replaced the field
					// since it was read. Otherwise the loop runs again with the newer list, so
					// concurrent subscriptions are not lost.
					localEvent = System.Threading.Interlocked.CompareExchange(ref this.eventEnabledChanged, newEvent, compareEvent);
				}
				while (localEvent != compareEvent);
			}
			remove
			{
				EventHandler localEvent;
				EventHandler compareEvent;
				EventHandler newEvent;
				do
				{
					// The remove accessor uses the same compare-and-swap retry as add, so an
					// unsubscribe racing with a subscribe cannot overwrite it.
					localEvent = System.Threading.Interlocked.CompareExchange(ref this.eventEnabledChanged, null, null);
					compareEvent = localEvent;
					newEvent = (EventHandler)Delegate.Remove(compareEvent, value);
					localEvent = System.Threading.Interlocked.CompareExchange(ref this.eventEnabledChanged, newEvent, compareEvent);
				}
				while (localEvent !=compareEvent);
			}
		}
	
		/// <summary>
		/// Occurs when BarCommand processing is required.
		/// </summary>
		[Category("Action")]
		[Description("Occurs when BarCommand processing is required.")]
		public event BarProcessEventHandler ProcessingRequested
		{
			add
			{
				BarProcessEventHandler localEvent;
				BarProcessEventHandler compareEvent;
				BarProcessEventHandler newEvent;
				do
				{
					// This is the same lock-free subscription pattern as EnabledChanged.
					localEvent = System.Threading.Interlocked.CompareExchange(ref this.eventProcessingRequested, null, null);
					compareEvent = localEvent;
					newEvent = (BarProcessEventHandler)Delegate.Combine(compareEvent, value);
					localEvent = System.Threading.Interlocked.CompareExchange(ref this.eventProcessingRequested, newEvent, compareEvent);
				}
				while (localEvent != compareEvent);
			}
			remove
			{
				BarProcessEventHandler localEvent;
				BarProcessEventHandler compareEvent;
				BarProcessEventHandler newEvent;
				do
				{
					// This is the same lock-free retry as the other accessors. Delegate.Remove
					// leaves the list unchanged when the handler is not subscribed.
					localEvent = System.Threading.Interlocked.CompareExchange(ref this.eventProcessingRequested, null, null);
					compareEvent = localEvent;
					newEvent = (BarProcessEventHandler)Delegate.Remove(compareEvent, value);
					localEvent = System.Threading.Interlocked.CompareExchange(ref this.eventProcessingRequested, newEvent, compareEvent);
				}
				while (localEvent != compareEvent);
			}
		}
	
		/// <summary>
		/// Initializes a new instance of the <see cref="BarCommand"/> class.
		/// </summary>
		/// <param name="category">The category of the bar command.</param>
		/// <param name="name">The name of the bar command.</param>
		/// <param name="text">The text of the bar command.</param>
		/// <param name="imageIndex">The index of an image within an <see cref="ImageList"/> to be displayed.</param>
		public BarCommand(string category, string name, string text, int imageIndex)
			: base(name)
		{
			this.category = category;
			this.text = text;
			this.imageIndex = imageIndex;
			// The live collection is given this command as its owner. The designer-default
			// collection is created with a null owner, as are the collections built in
			// GetDifferentialKeyboardShortcuts.
			this.keyboardShortcuts = new BarKeyboardShortcutCollection(this);
			this.designerDefaultKeyboardShortcuts = new BarKeyboardShortcutCollection(null);
			// The resets run through the property setters, but no handler can be attached during
			// construction. The notifications they raise therefore reach no one, and only the
			// fields take their defaults.
			this.ResetCanCustomizeCreate();
			this.ResetCanCustomizeKeyboardShortcuts();
			this.ResetCustomizeListText();
			this.ResetEnabled();
			this.ResetImage();
			this.ResetToolTipEnabled();
			this.ResetToolTipText();
		}
	
		/// <summary>
		/// Returns the <see cref="ImageList"/> to use.
		/// </summary>
		/// <param name="requestor">The requestor.</param>
		/// <param name="context">An optional context.</param>
		/// <returns>An <see cref="ImageList"/> or <see langword="null"/>.</returns>
		ImageList IImageListProvider.GetImageList(object requestor, object context)
		{
			// This returns null when no BarManager answers the request, so image lists are
			// unavailable until the command is attached.
			BarManager barManager = this.BarManager;
			return (barManager != null ? barManager.ImageList : null);
		}
	
		/// <summary>
		/// Converts the given instance to another type.
		/// </summary>
		/// <param name="targetType">The target <see cref="Type"/>.</param>
		/// <returns>A cloned <see cref="BarCommand"/> instance.</returns>
		protected internal virtual BarCommand CloneToType(Type targetType)
		{
			BarCommand targetItem;
	
			// Each source kind passes its own ImageIndex to the constructor of targetType, so
			// targetType must have a constructor taking category, name, text and image index.
			// Kinds not listed here cannot be cloned and throw.
			if (this is BarLabelCommand)
				targetItem = (BarCommand)Activator.CreateInstance(targetType,
					new object[] { this.category, base.Name, this.text, ((BarLabelCommand)this).ImageIndex });
			
			else if (this is BarButtonCommand)
				targetItem = (BarCommand)Activator.CreateInstance(targetType,
					new object[] { this.category, base.Name, this.text, ((BarButtonCommand)this).ImageIndex });
			
			else if (this is BarExpanderButtonCommand)
				targetItem = (BarCommand)Activator.CreateInstance(targetType,
					new object[] { this.category, base.Name, this.text, ((BarExpanderButtonCommand)this).ImageIndex });
			
			else if (this is BarPopupButtonCommand)
				targetItem = (BarCommand)Activator.CreateInstance(targetType,
					new object[] { this.category, base.Name, this.text, ((BarPopupButtonCommand)this).ImageIndex });
			
			else if (this is BarSplitButtonCommand)
				targetItem = (BarCommand)Activator.CreateInstance(targetType,
					new object[] { this.category, base.Name, this.text, ((BarSplitButtonCommand)this).ImageIndex });
			
			else
				throw new NotImplementedException("Cloning " + this.GetType().FullName + " is not currently supported.");
				
			if (targetItem == null) throw new ApplicationException("Could not create cloned instance.");

			// Fields are copied directly rather than through the setters, so the clone raises no
			// change notifications while it is being built.
			targetItem.canCustomizeCreate = this.canCustomizeCreate;
			targetItem.commandImage = this.commandImage;
			targetItem.canCustomizeKeyboardShortcuts = this.canCustomizeKeyboardShortcuts;
			targetItem.customizeListText = this.customizeListText;
			targetItem.enabled = this.enabled;
			targetItem.imageIndex = this.imageIndex;
			targetItem.Tag = this.tag;
			targetItem.toolTipEnabled = this.toolTipEnabled;
			targetItem.toolTipText = this.toolTipText;
			// Each shortcut is rebuilt as a new instance from its mode, keys and enabled flag, so
			// the clone and the source never share shortcut objects.
			for (int index = this.keyboardShortcuts.Count - 1; index >= 0; index--)
			{
				BarKeyboardShortcut keyboardShortcut = this.keyboardShortcuts[index];
				targetItem.keyboardShortcuts.Add(new BarKeyboardShortcut(keyboardShortcut.Mode, (int)keyboardShortcut.ChordKey, (int)keyboardShortcut.Key, keyboardShortcut.Enabled));
			}
			return targetItem;
		}
		
		/// <summary>
		/// Reads keyboard shortcuts from the XML.
		/// </summary>
		/// <param name="serializer">The <see cref="BarLayoutXmlSerializer"/> for the operation.</param>
		private void DeserializeKeyboardShortcuts(BarLayoutXmlSerializer serializer)
		{
			// A self-closing Shortcuts element has no children. Reading past it here would consume
			// the nodes that follow it.
			if (serializer.Reader.IsEmptyElement)
				return;
			// The starting depth marks where the element ends. Every node read at a greater depth
			// belongs to the Shortcuts content.
			int startDepth = serializer.Reader.Depth;
			serializer.Reader.Read();
			while ((!serializer.Reader.EOF) && (serializer.Reader.Depth > startDepth)) {
				if (serializer.Reader.NodeType == XmlNodeType.Element) {
					// Only BarKeyboardShortcut children are accepted. Any other element name is
					// reported as an unrecognized tag inside Shortcuts.
					if (serializer.Reader.Name != "BarKeyboardShortcut")
						serializer.ThrowUnrecognizedTagException("Shortcuts");
					else {
						BarKeyboardShortcut shortcut = serializer.DeserializeKeyboardShortcut();
						// A shortcut the serializer returns as null is skipped rather than added
						// to the collection.
						if (shortcut != null)
							this.keyboardShortcuts.Add(shortcut);
					}
				}
				serializer.Reader.Read();
			}
		}

		/// <summary>
		/// Returns the root type (or <see langword="null"/>) for the <see cref="BarCommand"/>-derived type.
		/// </summary>
		/// <returns>The root <see cref="Type"/>.</returns>
		internal Type GetRootType()
		{
			// Subtypes are tested in this order, so a type deriving from more than one listed type
			// reports the first match. Any other command kind yields null.
			if (this is BarButtonCommand)
				return typeof(BarButtonCommand);
			else if (this is BarComboBoxCommand)
				return typeof(BarComboBoxCommand);
			else if (this is BarExpanderButtonCommand)
				return typeof(BarExpanderButtonCommand);
			else if (this is BarPopupButtonCommand)
				return typeof(BarPopupButtonCommand);
			else if (this is BarSplitButtonCommand)
				return typeof(BarSplitButtonCommand);
			else if (this is BarLabelCommand)
				return typeof(BarLabelCommand);
			else if (this is BarTextBoxCommand)
				return typeof(BarTextBoxCommand);
			else
				return null;
		}
	
		/// <summary>
		/// Gets the collection of keyboard shortcuts for the bar command that differs from the designer-defined defaults.
		/// </summary>
		internal void GetDifferentialKeyboardShortcuts(out BarKeyboardShortcutCollection shortcutsToAdd, out BarKeyboardShortcutCollection shortcutsToRemove)
		{
			// Both lists are sorted first so the loop below can walk them as a merge. Without the
			// sort, a shortcut found later in the defaults would mark every default before it as
			// removed.
			this.KeyboardShortcuts.Sort();
			this.designerDefaultKeyboardShortcuts.Sort();
	
			shortcutsToAdd = new BarKeyboardShortcutCollection(null);
			shortcutsToRemove = new BarKeyboardShortcutCollection(null);
	
			// designerDefaultIndex is the next default not yet matched, and it only moves forward.
			// For example, current {A,C,D} and defaults {A,B,C}: A matches at 0, which moves the
			// index to 1. C is found at 2, so B is marked removed and C is tried again and
			// matches. D is past the end of the defaults, so it is added. The result is add {D},
			// remove {B}.
			int designerDefaultIndex = 0;
			for (int index = 0; index < this.KeyboardShortcuts.Count; index++) {
				if (designerDefaultIndex < this.designerDefaultKeyboardShortcuts.Count) {
					// The search starts at designerDefaultIndex so that defaults already matched
					// are not matched again. A result below it means the shortcut was not found,
					// normally -1, and the shortcut falls through to the add branch.
					int indexOf = this.designerDefaultKeyboardShortcuts.IndexOf(this.KeyboardShortcuts[index], designerDefaultIndex);
					if (indexOf == designerDefaultIndex)
						designerDefaultIndex++;
					else if (indexOf > designerDefaultIndex) {
						while (designerDefaultIndex < indexOf) {
							shortcutsToRemove.Add(this.designerDefaultKeyboardShortcuts[designerDefaultIndex]);
							designerDefaultIndex++;
						}
						// The same current shortcut is tried again now that the skipped defaults
						// have been consumed. The next pass then sees it exactly at
						// designerDefaultIndex and counts it as a match.
						index--;
					}
					else shortcutsToAdd.Add(this.KeyboardShortcuts[index]);
				}
				else shortcutsToAdd.Add(this.KeyboardShortcuts[index]);
			}
			// Defaults left after every current shortcut has been examined are no longer present,
			// so they are reported as removed.
			while (designerDefaultIndex < this.designerDefaultKeyboardShortcuts.Count) {
				shortcutsToRemove.Add(this.designerDefaultKeyboardShortcuts[designerDefaultIndex]);
				designerDefaultIndex++;
			}
		}
	
		/// <summary>
		/// Gets the <see cref="QuaneniaSoftware.UI.WinForms.Controls.Bars.BarManager"/> associated with the command.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BarManager BarManager {
			get {
				// The command does not hold its manager. It asks its listeners through a
				// processing request, and it gets null when nobody is subscribed or nobody sets
				// ReturnValue to a BarManager.
				BarProcessEventArgs e = new BarProcessEventArgs(BarProcessFlag.GetBarManager, this);
				this.OnProcessingRequested(e);
				return (e.ReturnValue as BarManager);
			}
		}
	
		/// <summary>
		/// Gets or sets a value indicating whether the bar command should be displayed in the Customize command list at run-time.
		/// </summary>
		[Category("Behavior")]
		[Description("Whether the bar command should be displayed in the Customize command list at run-time.")]
		public bool CanCustomizeCreate {
			get { return this.canCustomizeCreate; }
			set {
				if (this.canCustomizeCreate != value) {
					this.canCustomizeCreate = value;
					// The flag is stored first, then the command is removed and re-added under its
					// unchanged category. This lets listeners rebuild the Customize list with the
					// new visibility.
					this.OnProcessingRequested(new BarProcessEventArgs(BarProcessFlag.NotifyCategoryItemRemoved, this));
					this.OnProcessingRequested(new BarProcessEventArgs(BarProcessFlag.NotifyCategoryItemAdded, this));
				}
			}
		}
	
		/// <summary>
		/// Resets the <see cref="CanCustomizeCreate"/> property to its default value.
		/// </summary>
		public virtual void ResetCanCustomizeCreate()
		{
			this.CanCustomizeCreate = true;
		}
	
		/// <summary>
		/// Gets a value that can be examined by property grids to determine if the <see cref="CanCustomizeCreate"/> property should be serialized.
		/// </summary>
		/// <returns><see langword="true"/> if the <see cref="CanCustomizeCreate"/> property value should be serialized; otherwise, <see langword="false"/>.</returns>
		public virtual bool ShouldSerializeCanCustomizeCreate()
		{
			// The default is true, so only false is written out. This must stay in step with
			// ResetCanCustomizeCreate.
			return !this.CanCustomizeCreate;
		}
	
		/// <summary>
		/// Gets or sets a value indicating whether the bar command's keyboard shortcuts can be customized at run-time.
		/// </summary>
		[Category("Behavior")]
		[Description("Whether the bar command's keyboard shortcuts can be customized at run-time.")]
		public bool CanCustomizeKeyboardShortcuts {
			get { return this.canCustomizeKeyboardShortcuts; }
			set { this.canCustomizeKeyboardShortcuts = value; }
		}
	
		/// <summary>
		/// Resets the <see cref="CanCustomizeKeyboardShortcuts"/> property to its default value.
		/// </summary>
		public virtual void ResetCanCustomizeKeyboardShortcuts()
		{
			this.CanCustomizeKeyboardShortcuts = false;
		}
	
		/// <summary>
		/// Gets a value that can be examined by property grids to determine if the <see cref="CanCustomizeKeyboardShortcuts"/> property should be serialized.
		/// </summary>
		/// <returns><see langword="true"/> if the <see cref="CanCustomizeKeyboardShortcuts"/> property value should be serialized; otherwise, <see langword="false"/>.</returns>
		public virtual bool ShouldSerializeCanCustomizeKeyboardShortcuts()
		{
			// The default is false, so only true is written out, matching
			// ResetCanCustomizeKeyboardShortcuts.
			return this.CanCustomizeKeyboardShortcuts;
		}
	
		/// <summary>
		/// Gets or sets the category of the bar command.
		/// </summary>
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("The category of the bar command.")]
		public string Category {
			get { return this.category; }
			set {
				// Null and whitespace-only names are rejected, because FullName and the category
				// notifications depend on a real category name.
				if (value == null) throw new ArgumentNullException();
				if (value.Trim().Length == 0) throw new ArgumentException("The value cannot be empty.");
				if (this.category != value) {
					// The owner is told the command has left its category before the field
					// changes, then that it was added after. Listeners can then find it under the
					// old category and file it under the new one. Swapping the order would look it
					// up under the wrong name.
					this.OnProcessingRequested(new BarProcessEventArgs(BarProcessFlag.NotifyCategoryItemRemoved, this));
					this.category = value;
					this.OnProcessingRequested(new BarProcessEventArgs(BarProcessFlag.NotifyCategoryItemAdded, this));
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="Category"/> property to its default value.
		/// </summary>
		public virtual void ResetCategory()
		{
			this.Category = null;
		}
	
		/// <summary>
		/// Gets a value that can be examined by property grids to determine if the <see cref="Category"/> property should be serialized.
		/// </summary>
		/// <returns><see langword="true"/> if the <see cref="Category"/> property value should be serialized; otherwise, <see langword="false"/>.</returns>
		public virtual bool ShouldSerializeCategory()
		{
			return (this.Category != null);
		}
	
		/// <summary>
		/// Gets or sets the text to display in a Customize dialog command list (overrides the <see cref="Text"/> property).
		/// </summary>
		[Category("Appearance")]
		[Description("The text to display in a Customize dialog command list (overrides the Text property).")]
		[Localizable(true)]
		public string CustomizeListText {
			get { return this.customizeListText; }
			set { this.customizeListText = value; }
		}
	
		/// <summary>
		/// Resets the <see cref="CustomizeListText"/> property to its default value.
		/// </summary>
		public virtual void ResetCustomizeListText()
		{
			this.CustomizeListText = null;
		}
	
		/// <summary>
		/// Gets a value that can be examined by property grids to determine if the <see cref="CustomizeListText"/> property should be serialized.
		/// </summary>
		/// <returns><see langword="true"/> if the <see cref="CustomizeListText"/> property value should be serialized; otherwise, <see langword="false"/>.</returns>
		public virtual bool ShouldSerializeCustomizeListText()
		{
			return (this.CustomizeListText != null);
		}
	
		/// <summary>
		/// Gets or sets a value indicating whether the bar command is enabled.
		/// </summary>
		[Category("Appearance")]
		[Description("Whether the bar command is enabled.")]
		public bool Enabled {
			get { return this.enabled; }
			set {
				if (this.enabled != value) {
					this.enabled = value;
					this.OnEnabledChanged(EventArgs.Empty);
					// Links are repainted after EnabledChanged handlers have run, so any state
					// those handlers change is shown in the same repaint.
					this.OnProcessingRequested(new BarProcessEventArgs(BarProcessFlag.Paint, this));
				}
			}
		}
	
		/// <summary>
		/// Resets the <see cref="Enabled"/> property to its default value.
		/// </summary>
		public virtual void ResetEnabled()
		{
			this.Enabled = true;
		}
	
		/// <summary>
		/// Gets a value that can be examined by property grids to determine if the <see cref="Enabled"/> property should be serialized.
		/// </summary>
		/// <returns><see langword="true"/> if the <see cref="Enabled"/> property value should be serialized; otherwise, <see langword="false"/>.</returns>
		public virtual bool ShouldSerializeEnabled()
		{
			// Only a disabled command is written, because true is the reset default.
			return !this.Enabled;
		}
	
		/// <summary>
		/// Gets the full name of the command, which is [<see cref="Category"/>].[<see cref="Name"/>].
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("Data")]
		[Description("The full name of the command, which is [Category].[Name].")]
		public string FullName {
			get { return this.category + "." + base.Name; }
		}

		/// <summary>
		/// Gets or sets the image for the bar command.
		/// </summary>
		[Category("Appearance")]
		[Description("The image for the bar command.")]
		[Editor("QuaneniaSoftware.Products.Shared.Design.Editors.ImageEditor, QuaneniaSoftware.Shared.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763",
			typeof(UITypeEditor))]
		public Image Image {
			get { return this.commandImage; }
			set {
				if (this.commandImage != value) {
					this.commandImage = value;
					// Both Image and ImageIndex raise ImageChanged, and Process does not forward
					// that flag, so only listeners on the command itself see it.
					this.OnProcessingRequested(new BarProcessEventArgs(BarProcessFlag.ImageChanged, this));
				}
			}
		}
	
		/// <summary>
		/// Resets the <see cref="Image"/> property to its default value.
		/// </summary>
		public virtual void ResetImage()
		{
			this.Image = null;
		}
	
		/// <summary>
		/// Gets a value that can be examined by property grids to determine if the <see cref="Image"/> property should be serialized.
		/// </summary>
		/// <returns><see langword="true"/> if the <see cref="Image"/> property value should be serialized; otherwise, <see langword="false"/>.</returns>
		public virtual bool ShouldSerializeImage()
		{
			return (this.Image != null);
		}
	
		/// <summary>
		/// Gets or sets the index of an image within an <see cref="ImageList"/> to be displayed.
		/// </summary>
		[Category("Appearance")]
		[Description("The index of an image within an ImageList to be displayed.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[TypeConverter(typeof(ImageIndexConverter))]
		[ImageIndex]
		[Editor("QuaneniaSoftware.Products.Shared.Design.Editors.ImageIndexEditor, QuaneniaSoftware.Shared.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763", typeof(UITypeEditor))]
		public int ImageIndex {
			get { return this.imageIndex; }
			set {
				if (this.imageIndex != value) {
					this.imageIndex = value;
					this.OnProcessingRequested(new BarProcessEventArgs(BarProcessFlag.ImageChanged, this));
				}
			}
		}
	
		/// <summary>
		/// Resets the <see cref="ImageIndex"/> property to its default value.
		/// </summary>
		public virtual void ResetImageIndex()
		{
			this.ImageIndex = -1;
		}
	
		/// <summary>
		/// Gets a value that can be examined by property grids to determine if the <see cref="ImageIndex"/> property should be serialized.
		/// </summary>
		/// <returns><see langword="true"/> if the <see cref="ImageIndex"/> property value should be serialized; otherwise, <see langword="false"/>.</returns>
		public virtual bool ShouldSerializeImageIndex()
		{
			// -1 means no image list entry and is the reset default, so it is not written.
			return (this.ImageIndex != -1);
		}
	
		/// <summary>
		/// Gets the collection of keyboard shortcuts for the bar command.
		/// </summary>
		[Category("Behavior")]
		[Description("The collection of keyboard shortcuts for the bar command.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BarKeyboardShortcutCollection KeyboardShortcuts {
			get { return this.keyboardShortcuts; }
		}
	
		/// <summary>
		/// Resets the keyboard shortcuts.
		/// </summary>
		internal void ResetKeyboardShortcuts()
		{
			// Shortcuts go back to the snapshot taken when the designer defaults were last
			// recorded. Before any snapshot this leaves the collection empty.
			this.keyboardShortcuts.Clear();
			this.keyboardShortcuts.AddRange(this.designerDefaultKeyboardShortcuts.ToArray());
		}
	
		/// <summary>
		/// Provides an opportunity for derived classes to process when the <see cref="EnabledChanged"/> event occurs.
		/// </summary>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		protected virtual void OnEnabledChanged(EventArgs e)
		{
			// With no subscribers the event is not raised, and nothing else happens here.
			if (this.eventEnabledChanged != null) this.eventEnabledChanged(this, e);
		}
	
		/// <summary>
		/// Provides an opportunity for derived classes to process when the <see cref="ProcessingRequested"/> event occurs.
		/// </summary>
		/// <param name="e">The <see cref="BarProcessEventArgs"/> instance containing the event data.</param>
		protected virtual void OnProcessingRequested(BarProcessEventArgs e)
		{
			if (this.eventProcessingRequested == null) return;
			this.eventProcessingRequested(this, e);
		}
	
		/// <summary>
		/// Processes a request, either directly or by passing it on to the listeners of <see cref="ProcessingRequested"/>.
		/// </summary>
		/// <param name="e">The <see cref="BarProcessEventArgs"/> instance containing the event data.</param>
		protected internal virtual void Process(BarProcessEventArgs e)
		{
			switch (e.Flag) {
				case BarProcessFlag.UpdateCommandLinkDesignerDefaults:
					// The current shortcuts become the baseline that
					// GetDifferentialKeyboardShortcuts compares against. The array copy keeps the
					// two collections as separate lists.
					this.designerDefaultKeyboardShortcuts.Clear();
					this.designerDefaultKeyboardShortcuts.AddRange(this.KeyboardShortcuts.ToArray());
					break;
				// These flags are handled without being forwarded to listeners. Every other flag
				// is passed on through ProcessingRequested.
				case BarProcessFlag.TextChanged:
				case BarProcessFlag.ImageChanged:
				case BarProcessFlag.RemoveCommandLinksForCommand:
				case BarProcessFlag.UpdateCommandLinkMnemonics:
				case BarProcessFlag.SyncCommands:
					break;
				default:
					this.OnProcessingRequested(e);
					break;
			}
		}		

		/// <summary>
		/// Reads command attributes from XML.
		/// </summary>
		/// <param name="serializer">The <see cref="BarLayoutXmlSerializer"/> for the operation.</param>
		protected internal virtual void ReadAttributesFromXml(BarLayoutXmlSerializer serializer)
		{
			// Each attribute falls back to the current field value when it is missing, so a layout
			// only overrides what it names. Fields are set directly, so loading raises no
			// notifications and no repaint.
			this.text = serializer.ReadStringAttribute("Command", "Text", this.text);
			this.imageIndex = serializer.ReadIntegerAttribute("Command", "ImageIndex", this.imageIndex);
			this.canCustomizeCreate = serializer.ReadBooleanAttribute("Command", "CanCustomizeCreate", this.canCustomizeCreate);
			this.canCustomizeKeyboardShortcuts = serializer.ReadBooleanAttribute("Command", "CanCustomizeKeyboardShortcuts", this.canCustomizeKeyboardShortcuts);
			this.customizeListText = serializer.ReadStringAttribute("Command", "CustomizeListText", this.customizeListText);
			this.enabled = serializer.ReadBooleanAttribute("Command", "Enabled", this.enabled);
			this.staysOpenOnClick = serializer.ReadBooleanAttribute("Command", "StaysOpenOnClick", this.staysOpenOnClick);
			this.toolTipEnabled = serializer.ReadBooleanAttribute("Command", "ToolTipEnabled", this.toolTipEnabled);
			this.toolTipText = serializer.ReadStringAttribute("Command", "ToolTipText", this.toolTipText);
			// A missing Image attribute leaves the existing image in place rather than clearing
			// it.
			string imageString = serializer.ReadStringAttribute("Command", "Image", null);
			if (imageString != null) this.commandImage = serializer.GetImageFromString(imageString);
		}
	
		/// <summary>
		/// Reads command elements from XML.
		/// </summary>
		/// <param name="serializer">The <see cref="BarLayoutXmlSerializer"/> for the operation.</param>
		protected internal virtual void ReadElementFromXml(BarLayoutXmlSerializer serializer)
		{
			// Shortcuts is the only child element a command accepts. Anything else is reported as
			// unrecognized.
			switch (serializer.Reader.Name) {
				case "Shortcuts":
					this.DeserializeKeyboardShortcuts(serializer);
					break;
				default:
					serializer.ThrowUnrecognizedTagException("Command");
					break;
			}
		}
	
		/// <summary>
		/// Gets or sets a value indicating whether any links for the bar command should keep a parent menu (if any) open when the link is clicked.
		/// </summary>
		[Category("Behavior")]
		[Description("Whether any links for the bar command should keep a parent menu (if any) open when the link is clicked.")]
		public bool StaysOpenOnClick {
			get { return this.staysOpenOnClick; }
			set { this.staysOpenOnClick = value; }
		}
	
		/// <summary>
		/// Resets the <see cref="StaysOpenOnClick"/> property to its default value.
		/// </summary>
		public virtual void ResetStaysOpenOnClick()
		{
			this.StaysOpenOnClick = false;
		}
	
		/// <summary>
		/// Gets a value that can be examined by property grids to determine if the <see cref="StaysOpenOnClick"/> property should be serialized.
		/// </summary>
		/// <returns><see langword="true"/> if the <see cref="StaysOpenOnClick"/> property value should be serialized; otherwise, <see langword="false"/>.</returns>
		public virtual bool ShouldSerializeStaysOpenOnClick()
		{
			return this.StaysOpenOnClick;
		}
	
		/// <summary>
		/// Gets whether the bar command supports vertical display.
		/// </summary>
		protected internal virtual bool SupportsVerticalDisplay
		{
			get { return true; }
		}
		
		/// <summary>
		/// Gets or sets an <see cref="Object"/> that contains user-defined data about the object.
		/// </summary>
		[Category("Data")]
		[Description("The object that contains user-defined data about the object.")]
		[DefaultValue(null)]
		[TypeConverter(typeof(StringConverter))]
		public object Tag {
			get { return this.tag; }
			set { this.tag = value; }
		}
		

		/// <summary>
		/// Gets or sets the text of the bar command.
		/// </summary>
		[Category("Appearance")]
		[Description("The text of the bar command.")]
		[Localizable(true)]
		public string Text {
			get { return this.text; }
			set {
				if (this.text != value) {
					// An empty string is stored as null. ShouldSerializeText and
					// ShouldSerializeText-driven XML writing then treat empty and unset text the
					// same. A value that differs only by being empty versus null still raises both
					// notifications.
					this.text = ((value == string.Empty) ? null : value);
					// Mnemonics of links are updated before TextChanged is raised, so listeners
					// reacting to TextChanged see links already in step with the new text.
					this.OnProcessingRequested(new BarProcessEventArgs(BarProcessFlag.UpdateCommandLinkMnemonics, this));
					this.OnProcessingRequested(new BarProcessEventArgs(BarProcessFlag.TextChanged, this));
				}
			}
		}
	
		/// <summary>
		/// Resets the <see cref="Text"/> property to its default value.
		/// </summary>
		public virtual void ResetText()
		{
			this.Text = null;
		}
	
		/// <summary>
		/// Gets a value that can be examined by property grids to determine if the <see cref="Text"/> property should be serialized.
		/// </summary>
		/// <returns><see langword="true"/> if the <see cref="Text"/> property value should be serialized; otherwise, <see langword="false"/>.</returns>
		public virtual bool ShouldSerializeText()
		{
			return (this.Text != null);
		}
	
		/// <summary>
		/// Gets or sets a value indicating whether tooltips should display for command links associated with the command.
		/// </summary>
		[Category("Behavior")]
		[Description("Whether tooltips should display for command links associated with the command.")]
		public bool ToolTipEnabled {
			get { return this.toolTipEnabled; }
			set { this.toolTipEnabled = value; }
		}
	
		/// <summary>
		/// Resets the <see cref="ToolTipEnabled"/> property to its default value.
		/// </summary>
		public virtual void ResetToolTipEnabled()
		{
			this.ToolTipEnabled = true;
		}
	
		/// <summary>
		/// Gets a value that can be examined by property grids to determine if the <see cref="ToolTipEnabled"/> property should be serialized.
		/// </summary>
		/// <returns><see langword="true"/> if the <see cref="ToolTipEnabled"/> property value should be serialized; otherwise, <see langword="false"/>.</returns>
		public virtual bool ShouldSerializeToolTipEnabled()
		{
			return !this.ToolTipEnabled;
		}
	
		/// <summary>
		/// Gets or sets the tool tip text for the bar command.
		/// </summary>
		[Category("Appearance")]
		[Description("The tool tip text for the bar command.")]
		[Localizable(true)]
		public virtual string ToolTipText {
			get { return this.toolTipText; }
			set {
				this.toolTipText = value;
			}
		}
	
		/// <summary>
		/// Resets the <see cref="ToolTipText"/> property to its default value.
		/// </summary>
		public virtual void ResetToolTipText()
		{
			this.ToolTipText = null;
		}
	
		/// <summary>
		/// Gets a value that can be examined by property grids to determine if the <see cref="ToolTipText"/> property should be serialized.
		/// </summary>
		/// <returns><see langword="true"/> if the <see cref="ToolTipText"/> property value should be serialized; otherwise, <see langword="false"/>.</returns>
		public virtual bool ShouldSerializeToolTipText()
		{
			return (this.ToolTipText != null);
		}
	
		/// <summary>
		/// Performs any updates on the command object for the given <see cref="BarCommandLinkEventArgs"/>.
		/// </summary>
		public virtual void UpdateState(BarCommandLinkEventArgs e)
		{
		}

		/// <summary>
		/// Writes attributes for the bar command to XML.
		/// </summary>
		/// <param name="serializer">The <see cref="BarLayoutXmlSerializer"/> for the operation.</param>
		protected internal virtual void WriteAttributesToXml(BarLayoutXmlSerializer serializer)
		{
			// Each attribute is written only when its ShouldSerialize method says it differs from
			// the default. The reader falls back to current values, so omitted attributes keep the
			// reset defaults.
			if (this.ShouldSerializeText()) serializer.Writer.WriteAttributeString("Text", this.text);
			if (this.ShouldSerializeImageIndex()) serializer.Writer.WriteAttributeString("ImageIndex", this.imageIndex.ToString());
			// bool.ToString writes True or False. ReadBooleanAttribute has to accept that form for
			// a layout to round-trip.
			if (this.ShouldSerializeCanCustomizeCreate()) serializer.Writer.WriteAttributeString("CanCustomizeCreate", this.canCustomizeCreate.ToString());
			if (this.ShouldSerializeCanCustomizeKeyboardShortcuts()) serializer.Writer.WriteAttributeString("CanCustomizeKeyboardShortcuts", this.canCustomizeKeyboardShortcuts.ToString());
			if (this.ShouldSerializeCustomizeListText()) serializer.Writer.WriteAttributeString("CustomizeListText", this.customizeListText);
			if (this.ShouldSerializeEnabled()) serializer.Writer.WriteAttributeString("Enabled", this.enabled.ToString());
			if (this.ShouldSerializeStaysOpenOnClick()) serializer.Writer.WriteAttributeString("StaysOpenOnClick", this.staysOpenOnClick.ToString());
			if (this.ShouldSerializeToolTipEnabled()) serializer.Writer.WriteAttributeString("ToolTipEnabled", this.toolTipEnabled.ToString());
			if (this.ShouldSerializeToolTipText()) serializer.Writer.WriteAttributeString("ToolTipText", this.toolTipText);
			if (this.ShouldSerializeImage()) serializer.Writer.WriteAttributeString("Image", serializer.GetStringFromImage(this.commandImage));
		}
	
		/// <summary>
		/// Writes elements for the command.
		/// </summary>
		/// <param name="serializer">The <see cref="BarLayoutXmlSerializer"/> for the operation.</param>
		protected internal virtual void WriteElementsToXml(BarLayoutXmlSerializer serializer)
		{
			// An empty collection writes no Shortcuts element at all. On reading, the shortcuts
			// that already exist are then left as they are.
			if (this.keyboardShortcuts.Count > 0) {
				serializer.Writer.WriteStartElement("Shortcuts");
				foreach (BarKeyboardShortcut keyboardShortcut in this.keyboardShortcuts)
					serializer.SerializeKeyboardShortcut(keyboardShortcut, false, false);
				serializer.Writer.WriteEndElement();
			}
		}
	}
}
