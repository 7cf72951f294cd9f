using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Diagnostics.Tracing;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml.Serialization;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>
	/// Represents a command link that invokes an <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommand" />.
	/// </summary>
	[DesignerSerializer("QuaneniaSoftware.Products.Bars.Design.Serialization.BarCommandLinkCodeDomSerializer, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	public abstract class BarCommandLink : UIElement, IImageListProvider
	{
		private bool beginAGroup;
		private BarCommand command;
		private Image defaultImage;
		private string defaultText;
		private BarCommandLinkDisplayStyle displayStyle;
		private DefaultableBoolean enabled;
		private bool hasActivePopup;
		private Image image;
		private int imageIndex = -1;
		private DateTime lastExecuted = DateTime.MinValue;
		private int layoutRowIndex;
		private BarMergeAction mergeAction;
		private string mergeGuid;
		private string mergeKey;
		private bool mergeVisible = true;
		private char mnemonic;
		private BarCommandLink ownerCommandLink;
		private object tag;
		private string text;
		private bool useCachedMeasurement;
		private bool visible = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommandLink" /> class.
		/// </summary>
		/// <param name="command">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommand" /> to link to.</param>
		public BarCommandLink(BarCommand command)
		{
			// Every member reads the command without a null check, so a link is never built
			// without one.
			if (command == null)
			{
				throw new NullReferenceException();
			}
			this.command = command;
			// These Reset calls go through the property setters, so they run with the command
			// already assigned.
			ResetBeginAGroup();
			ResetDefaultImage();
			ResetDefaultText();
			ResetDisplayStyle();
			ResetEnabled();
			ResetImage();
			ResetImageIndex();
			ResetMergeAction();
			ResetMergeKey();
			ResetText();
			ResetVisible();
			// The mnemonic is cached and must be refreshed whenever the text or the command text
			// changes.
			UpdateMnemonic();
		}

		/// <summary>
		/// The bar manager's image list, when there is one, wins over the command's own, so the
		/// link indexes into the list its bar uses.
		/// </summary>
		ImageList IImageListProvider.GetImageList(object requestor, object context)
		{
			IBarControl barControl = BarControl;
			if (barControl != null && ((IBarObject)barControl).BarManager != null)
			{
				return ((IBarObject)barControl).BarManager.ImageList;
			}
			return ((IImageListProvider)command).GetImageList(requestor, context);
		}

		internal BarControlDisplayStyle BarControlDisplayStyleResolved => BarControl?.DisplayStyle ?? BarControlDisplayStyle.PopupMenu;

		/// <summary>
		/// Links changed by a merge cannot be dragged during customization.
		/// </summary>
		internal bool CanCustomizeDragResolved => !IsMergeModified;

		/// <summary>
		/// Links added by a merge are left out of saved layouts. A merged link that is hidden by
		/// the merge is still saved, so that state survives a reload.
		/// </summary>
		internal bool CanSaveToLayoutXml
		{
			get
			{
				if (IsMergeModified)
				{
					return !MergeVisible;
				}
				return true;
			}
		}

		/// <summary>
		/// A merge copy carries the merge guid that marks it as merge-modified. Popup children are
		/// cleared so the merge can fill them again rather than keep copied links.
		/// </summary>
		internal BarCommandLink CloneForMerge(string mergeGuid)
		{
			BarCommandLink barCommandLink = Clone();
			barCommandLink.mergeGuid = mergeGuid;
			IBarPopupCommandLink barPopupCommandLink = barCommandLink as IBarPopupCommandLink;
			if (barPopupCommandLink != null)
			{
				barPopupCommandLink.CommandLinks.Clear();
			}
			return barCommandLink;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the command link begins a group.
		/// </summary>
		/// <value>
		/// <c>true</c> if the command link begins a group; otherwise, <c>false</c>.
		/// </value>
		[Category("Appearance")]
		[Description("Whether the command link begins a group.")]
		public bool BeginAGroup
		{
			get
			{
				return beginAGroup;
			}
			set
			{
				if (beginAGroup != value)
				{
					beginAGroup = value;
					Process(new BarProcessEventArgs(BarProcessFlag.Layout, this));
				}
			}
		}

		internal BarCommand CommandInternal
		{
			get
			{
				return command;
			}
			set
			{
				command = value;
			}
		}

		/// <summary>
		/// Customization reset restores the designer defaults recorded by UpdateDesignerDefaults.
		/// </summary>
		internal void CustomizeReset()
		{
			Image = DefaultImage;
			Text = DefaultText;
		}

		internal bool Delete(bool adjustBeginAGroup)
		{
			IBarControl barControl = BarControl;
			if (barControl == null)
			{
				return false;
			}
			int index = barControl.CommandLinks.IndexOf(this);
			if (index == -1)
			{
				return false;
			}
			IBarPopupCommandLink barPopupCommandLink;
			BarCommandLink barCommandLink;
			// The peer is looked up before the removal below, because the lookup depends on this
			// link's current index.
			ProcessOwnerCommandLink(barControl, out barPopupCommandLink, out barCommandLink);
			// Before removal, group start passes to the next visible link so the separator stays.
			// For example, deleting a group starter at index 2 with visible links after it gives
			// the next one BeginAGroup.
			if (adjustBeginAGroup && BeginAGroup)
			{
				int nextVisibleIndex = barControl.CommandLinks.FindNextVisibleCommandLink(index);
				if (nextVisibleIndex != -1)
				{
					barControl.CommandLinks[nextVisibleIndex].BeginAGroup = true;
				}
			}
			barControl.CommandLinks.RemoveAt(index);
			barControl.Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
			if (barCommandLink != null)
			{
				// The peer is removed by reference, not by index, because the indexes in the owner
				// popup may differ after the local removal.
				barPopupCommandLink.CommandLinks.Remove(barCommandLink);
			}
			return true;
		}

		/// <summary>
		/// The score is the number of seconds since the last run, so a smaller score means more
		/// recent. A link never run scores from DateTime.MinValue, which gives a very large value.
		/// </summary>
		internal double GetFrequencyScore(DateTime comparisonDateTime)
		{
			TimeSpan timeSpan = comparisonDateTime - LastExecuted;
			return timeSpan.TotalSeconds;
		}

		internal bool HasActivePopup
		{
			get
			{
				return hasActivePopup;
			}
			// The bar control is updated at once so the popup highlight paints without waiting for
			// the next paint cycle.
			set
			{
				if (hasActivePopup != value)
				{
					hasActivePopup = value;
					Invalidate(InvalidationLevels.Appearance, InvalidationTypes.Visual);
					IBarControl barControl = BarControl;
					if (barControl != null)
					{
						barControl.Update();
					}
				}
			}
		}

		internal DateTime LastExecuted
		{
			get
			{
				return lastExecuted;
			}
			set
			{
				lastExecuted = value;
			}
		}

		internal int LayoutRowIndex
		{
			get
			{
				return layoutRowIndex;
			}
			set
			{
				layoutRowIndex = value;
			}
		}

		internal string MergeGuid
		{
			get
			{
				return mergeGuid;
			}
			set
			{
				mergeGuid = value;
			}
		}

		internal string MergeKeyResolved
		{
			get
			{
				if (mergeKey != null)
				{
					return mergeKey;
				}
				return command.FullName;
			}
		}

		internal bool MergeVisible
		{
			get
			{
				return mergeVisible;
			}
			set
			{
				if (mergeVisible != value)
				{
					mergeVisible = value;
					// Visibility is recomputed from every input, not just copied from value, so
					// that a Visible of false still wins.
					VisibleCore = VisibleResolved;
				}
			}
		}

		internal bool MoveDown()
		{
			IBarControl barControl = BarControl;
			if (barControl != null)
			{
				int index = barControl.CommandLinks.IndexOf(this);
				// The last link cannot move down; a link that is not found gives -1 and fails the
				// test.
				if (0 <= index && index < barControl.CommandLinks.Count - 1)
				{
					IBarPopupCommandLink barPopupCommandLink;
					BarCommandLink item;
					ProcessOwnerCommandLink(barControl, out barPopupCommandLink, out item);
					barControl.CommandLinks.RemoveAt(index);
					barControl.CommandLinks.Insert(index + 1, this);
					barControl.Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
					// The peer is moved only while index + 1 exists in the owner popup too, so
					// the mirror never inserts past its end.
					if (item != null && index < barPopupCommandLink.CommandLinks.Count - 1)
					{
						barPopupCommandLink.CommandLinks.RemoveAt(index);
						barPopupCommandLink.CommandLinks.Insert(index + 1, item);
					}
					return true;
				}
			}
			return false;
		}

		internal bool MoveUp()
		{
			IBarControl barControl = BarControl;
			if (barControl != null)
			{
				int index = barControl.CommandLinks.IndexOf(this);
				// The first link cannot move up; the test also rules out -1 for a link that is not
				// found.
				if (0 < index && index < barControl.CommandLinks.Count)
				{
					IBarPopupCommandLink barPopupCommandLink = null;
					BarCommandLink item = null;
					ProcessOwnerCommandLink(barControl, out barPopupCommandLink, out item);
					barControl.CommandLinks.RemoveAt(index);
					barControl.CommandLinks.Insert(index - 1, this);
					barControl.Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
					if (item != null && index < barPopupCommandLink.CommandLinks.Count)
					{
						barPopupCommandLink.CommandLinks.RemoveAt(index);
						barPopupCommandLink.CommandLinks.Insert(index - 1, item);
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The cache is honoured only if the current measure is still valid; any Process that
		/// reaches the bar control clears it.
		/// </summary>
		internal void NotifyUseCachedMeasurement()
		{
			if (base.IsMeasureValid)
			{
				useCachedMeasurement = true;
			}
		}

		internal BarCommandLink OwnerCommandLink
		{
			get
			{
				return ownerCommandLink;
			}
			set
			{
				ownerCommandLink = value;
			}
		}

		internal IBarRenderer RendererResolved => BarControl?.RendererResolved;

		/// <summary>
		/// Finds the matching link in the popup that owns this bar control, used to mirror moves
		/// and deletes there. A peer must sit at the same index and link to a command with the same
		/// full name. Otherwise both outputs are null and the result is false, so the callers do
		/// nothing to the owner.
		/// </summary>
		private bool ProcessOwnerCommandLink(IBarControl barControl, out IBarPopupCommandLink parentPopup, out BarCommandLink peerCommandLink)
		{
			parentPopup = ((barControl != null ? barControl.OwnerCommandLink : null) as IBarPopupCommandLink);
			if (parentPopup != null)
			{
				int index = barControl.CommandLinks.IndexOf(this);
				if (0 <= index && index < parentPopup.CommandLinks.Count && parentPopup.CommandLinks[index].CommandCore.FullName == CommandCore.FullName)
				{
					peerCommandLink = parentPopup.CommandLinks[index];
					return true;
				}
			}
			parentPopup = null;
			peerCommandLink = null;
			return false;
		}

		internal void UpdateDesignerDefaults()
		{
			DefaultImage = image;
			DefaultText = text;
		}

		internal void UpdateMnemonic()
		{
			mnemonic = GetMnemonic();
		}

		/// <summary>
		/// Effective visibility is Visible and MergeVisible together, further limited by vertical
		/// support. In design mode a link shows even when hidden, unless its command cannot show
		/// vertically on a vertical bar.
		/// </summary>
		internal bool VisibleResolved
		{
			get
			{
				bool fitsOrientation = true;
				IBarControl barControl = BarControl;
				if (barControl != null)
				{
					if (!command.SupportsVerticalDisplay && barControl.DisplayOrientation == Orientation.Vertical)
					{
						fitsOrientation = false;
					}
					else if (barControl.InDesignMode)
					{
						return true;
					}
				}
				return visible && mergeVisible && fitsOrientation;
			}
		}

		/// <summary>
		/// Links may be parented by an inner toolbar or menu body, or by a floating title bar. Each
		/// of these maps back to its owning bar control, and any other parent gives null.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IBarControl BarControl
		{
			get
			{
				IUIElement uIElement = ((ILogicalTreeNode)this).Parent as IUIElement;
				if (uIElement == null)
				{
					return null;
				}
				if (uIElement is IBarControl)
				{
					return (IBarControl)uIElement;
				}
				if (uIElement is DockableToolBar.ToolBarBody || uIElement is ToolBar.ToolBarBody || uIElement is BarMenuControl.MenuBody)
				{
					return ((ILogicalTreeNode)uIElement).Parent as IBarControl;
				}
				DockableToolBarFloatingContainerForm.DockableToolBarFloatingContainer.TitleBar titleBar = uIElement as DockableToolBarFloatingContainerForm.DockableToolBarFloatingContainer.TitleBar;
				if (titleBar != null)
				{
					return titleBar.ToolBar;
				}
				return null;
			}
		}

		/// <summary>
		/// Resets the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommandLink.BeginAGroup" /> property to its default value.
		/// </summary>
		public virtual void ResetBeginAGroup()
		{
			BeginAGroup = false;
		}

		public virtual bool ShouldSerializeBeginAGroup()
		{
			return BeginAGroup;
		}

		/// <summary>
		/// Needs a constructor taking a BarCommand on the runtime type, because Activator calls it
		/// with this link's command. The clone copies settings and visibility but not the merge
		/// guid, owner link or layout row.
		/// </summary>
		public virtual BarCommandLink Clone()
		{
			BarCommandLink barCommandLink = (BarCommandLink)Activator.CreateInstance(GetType(), command);
			if (barCommandLink == null)
			{
				throw new ApplicationException("Object type is not a command link type.");
			}
			barCommandLink.beginAGroup = beginAGroup;
			barCommandLink.defaultImage = defaultImage;
			barCommandLink.defaultText = defaultText;
			barCommandLink.displayStyle = displayStyle;
			barCommandLink.enabled = enabled;
			barCommandLink.image = image;
			barCommandLink.imageIndex = imageIndex;
			barCommandLink.lastExecuted = lastExecuted;
			barCommandLink.mergeAction = mergeAction;
			barCommandLink.mergeKey = mergeKey;
			barCommandLink.mnemonic = mnemonic;
			barCommandLink.tag = tag;
			barCommandLink.text = text;
			barCommandLink.visible = visible;
			// This is set after visible so that a merge-hidden state carries over, since the
			// constructor computed it without mergeVisible.
			barCommandLink.VisibleCore = VisibleCore;
			return barCommandLink;
		}

		/// <summary>
		/// Gets the bar command being linked to.
		/// </summary>
		/// <value>A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommand" /> instance.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BarCommand CommandCore => command;

		/// <summary>
		/// Gets or sets the default image for the bar command that overrides the default bar command image.
		/// </summary>
		/// <value>An <see cref="T:System.Drawing.Image" />.</value>
		[Editor("QuaneniaSoftware.Products.Shared.Design.Editors.ImageEditor, QuaneniaSoftware.Shared.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763", typeof(UITypeEditor))]
		[Category("Appearance")]
		[Description("The default image for the bar command that overrides the default bar command image.")]
		[Browsable(false)]
		public Image DefaultImage
		{
			get
			{
				return defaultImage;
			}
			set
			{
				defaultImage = value;
			}
		}

		public virtual void ResetDefaultImage()
		{
			DefaultImage = null;
		}

		public virtual bool ShouldSerializeDefaultImage()
		{
			return defaultImage != null;
		}

		/// <summary>
		/// Gets or sets the text of the bar command link that overrides the default bar command text.
		/// </summary>
		/// <value>
		/// The text associated with this object.
		/// The default value is an empty string ("").
		/// </value>
		[Category("Appearance")]
		[Description("The text of the bar command link that overrides the default bar command text.")]
		[Localizable(true)]
		[Browsable(false)]
		public string DefaultText
		{
			get
			{
				return defaultText;
			}
			set
			{
				defaultText = value;
			}
		}

		public virtual void ResetDefaultText()
		{
			DefaultText = null;
		}

		/// <summary>
		/// Determines whether the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommandLink.DefaultText" /> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property should be persisted; otherwise, <b>false</b>.</returns>
		public virtual bool ShouldSerializeDefaultText()
		{
			return DefaultText != null;
		}

		/// <summary>
		/// Gets or sets the display style of the command link.
		/// </summary>
		/// <value>A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommandLinkDisplayStyle" /> value. The default is <see cref="F:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommandLinkDisplayStyle.DefaultForCommand" />.</value>
		[Category("Appearance")]
		[Description("The display style of the command link.")]
		public BarCommandLinkDisplayStyle DisplayStyle
		{
			get
			{
				return displayStyle;
			}
			set
			{
				if (displayStyle != value)
				{
					displayStyle = value;
					Process(new BarProcessEventArgs(BarProcessFlag.Layout, this));
				}
			}
		}

		public virtual void ResetDisplayStyle()
		{
			DisplayStyle = BarCommandLinkDisplayStyle.DefaultForCommand;
		}

		public virtual bool ShouldSerializeDisplayStyle()
		{
			return DisplayStyle != BarCommandLinkDisplayStyle.DefaultForCommand;
		}

		/// <summary>
		/// Gets or sets whether the command link is enabled.
		/// </summary>
		/// <value>A <see cref="T:QuaneniaSoftware.UI.WinForms.DefaultableBoolean" /> value. The default is <see cref="F:QuaneniaSoftware.UI.WinForms.DefaultableBoolean.Default" />.</value>
		[Category("Appearance")]
		[Description("Whether the command link is enabled.")]
		public DefaultableBoolean Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				if (enabled != value)
				{
					enabled = value;
					OnEnabledChanged(EventArgs.Empty);
					if (VisibleCore)
					{
						Invalidate();
					}
				}
			}
		}

		public virtual void ResetEnabled()
		{
			Enabled = DefaultableBoolean.Default;
		}

		/// <summary>
		/// Determines whether the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommandLink.Enabled" /> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property should be persisted; otherwise, <b>false</b>.</returns>
		public virtual bool ShouldSerializeEnabled()
		{
			return Enabled != DefaultableBoolean.Default;
		}

		/// <summary>
		/// In customize mode every link acts as enabled so it can be picked. Otherwise True or
		/// False overrides the command, and Default defers to the command.
		/// </summary>
		public virtual bool GetEnabled()
		{
			if (BarControl?.InCustomizeMode == true)
			{
				return true;
			}
			if (enabled == DefaultableBoolean.True)
			{
				return true;
			}
			if (enabled == DefaultableBoolean.False)
			{
				return false;
			}
			return command.Enabled;
		}

		/// <summary>
		/// The lookup goes own image, then command image, then own index, then command index into
		/// the resolved list. Out-of-range indexes fall through to the next step rather than throw.
		/// </summary>
		public virtual Image GetImage()
		{
			if (image != null)
			{
				return image;
			}
			if (command.Image != null)
			{
				return command.Image;
			}
			ImageList imageList = ((IImageListProvider)this).GetImageList(this, null);
			if (imageList != null && imageIndex >= 0 && imageIndex < imageList.Images.Count)
			{
				return imageList.Images[imageIndex];
			}
			if (imageList != null && command.ImageIndex >= 0 && command.ImageIndex < imageList.Images.Count)
			{
				return imageList.Images[command.ImageIndex];
			}
			return null;
		}

		/// <summary>
		/// Gets the size of the image that currently applies to this command link.
		/// </summary>
		/// <returns>A <see cref="T:System.Drawing.Size" />.</returns>
		public virtual Size GetImageSize()
		{
			if (image != null)
			{
				return image.Size;
			}
			if (command.Image != null)
			{
				return command.Image.Size;
			}
			ImageList imageList = ((IImageListProvider)this).GetImageList(this, null);
			if (imageList != null && imageIndex >= 0 && imageIndex < imageList.Images.Count)
			{
				return imageList.ImageSize;
			}
			if (imageList != null && command.ImageIndex >= 0 && command.ImageIndex < imageList.Images.Count)
			{
				return imageList.ImageSize;
			}
			return new Size(0, 0);
		}

		protected virtual char GetMnemonic()
		{
			return MnemonicHelper.GetMnemonic(GetText());
		}

		/// <summary>
		/// An empty override counts as unset, so "" falls back to the command text.
		/// </summary>
		public virtual string GetText()
		{
			if (!string.IsNullOrEmpty(text))
			{
				return text;
			}
			return command.Text;
		}

		/// <summary>
		/// Gets the displayed tooltip text.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String" />. If <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommand.ToolTipText" /> is defined then that value is returned,
		/// otherwise the value of <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommandLink.Text" /> is returned.
		/// </returns>
		public virtual string GetToolTipText()
		{
			// A command tooltip of null falls back to the text with its mnemonics removed and
			// newlines dropped. Text that ends up blank returns null, so no empty tooltip is
			// shown.
			if (command.ToolTipText != null)
			{
				return command.ToolTipText;
			}
			string text = MnemonicHelper.RemoveMnemonics(GetText());
			if (!string.IsNullOrEmpty(text))
			{
				text = text.Replace(Environment.NewLine, string.Empty).Trim();
				if (text.Length > 0)
				{
					return text;
				}
				return null;
			}
			return text;
		}

		/// <summary>
		/// Gets a value indicating whether the command link has an image.
		/// </summary>
		/// <value>
		/// <c>true</c> if the command link has an image; otherwise, <c>false</c>.
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool HasImage
		{
			get
			{
				if (image != null)
				{
					return true;
				}
				if (command.Image != null)
				{
					return true;
				}
				ImageList imageList = ((IImageListProvider)this).GetImageList(this, null);
				if (imageList != null)
				{
					if (imageIndex >= 0 && imageIndex < imageList.Images.Count)
					{
						return true;
					}
					if (command.ImageIndex >= 0 && command.ImageIndex < imageList.Images.Count)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Gets or sets the image for the bar command that overrides the default bar command image.
		/// </summary>
		/// <value>An <see cref="T:System.Drawing.Image" />.</value>
		[Editor("QuaneniaSoftware.Products.Shared.Design.Editors.ImageEditor, QuaneniaSoftware.Shared.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763", typeof(UITypeEditor))]
		[Category("Appearance")]
		[Description("The image for the bar command that overrides the default bar command image.")]
		public Image Image
		{
			get
			{
				return image;
			}
			set
			{
				if (image != value)
				{
					image = value;
					Process(new BarProcessEventArgs(BarProcessFlag.Layout, this));
				}
			}
		}

		public virtual void ResetImage()
		{
			Image = null;
		}

		public virtual bool ShouldSerializeImage()
		{
			return image != null;
		}

		/// <summary>
		/// Gets or sets the index of an image within an <see cref="T:System.Windows.Forms.ImageList" /> that overrides the default bar command image.
		/// </summary>
		/// <value>The index of the image to display. The default is -1.</value>
		[Editor("QuaneniaSoftware.Products.Shared.Design.Editors.ImageIndexEditor, QuaneniaSoftware.Shared.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763", typeof(UITypeEditor))]
		[ImageIndexAttribute]
		[TypeConverter(typeof(ImageIndexConverter))]
		[Category("Appearance")]
		[Description("The index of an image within an ImageList that overrides the default bar command image.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ImageIndex
		{
			get
			{
				return imageIndex;
			}
			set
			{
				if (imageIndex != value)
				{
					imageIndex = value;
					Process(new BarProcessEventArgs(BarProcessFlag.Layout, this));
				}
			}
		}

		public virtual void ResetImageIndex()
		{
			ImageIndex = -1;
		}

		public virtual bool ShouldSerializeImageIndex()
		{
			return ImageIndex != -1;
		}

		/// <summary>
		/// Gets a value indicating whether the element requires mouse events.
		/// </summary>
		/// <value>A <see cref="T:System.Boolean" /> value indicating whether to receive mouse events.</value>
		protected override bool InvalidateOnMouseEvents => true;

		protected internal virtual bool IsClickableInCustomizeMode => true;

		/// <summary>
		/// This compares the same fields the layout writer compares, except lastExecuted and tag.
		/// Images are compared by reference.
		/// </summary>
		protected internal virtual bool IsDifferentFromDefault(BarCommandLink defaultCommandLink)
		{
			if (GetType() != defaultCommandLink.GetType())
			{
				return true;
			}
			if (image != defaultCommandLink.image)
			{
				return true;
			}
			if (defaultImage != defaultCommandLink.defaultImage)
			{
				return true;
			}
			if (defaultText != defaultCommandLink.defaultText)
			{
				return true;
			}
			if (displayStyle != defaultCommandLink.displayStyle)
			{
				return true;
			}
			if (enabled != defaultCommandLink.enabled)
			{
				return true;
			}
			if (mergeAction != defaultCommandLink.mergeAction)
			{
				return true;
			}
			if (imageIndex != defaultCommandLink.imageIndex)
			{
				return true;
			}
			if (mergeKey != defaultCommandLink.mergeKey)
			{
				return true;
			}
			if (text != defaultCommandLink.text)
			{
				return true;
			}
			if (beginAGroup != defaultCommandLink.beginAGroup)
			{
				return true;
			}
			return visible != defaultCommandLink.visible;
		}

		/// <summary>
		/// Gets a value indicating whether the command link has been modified due to a merge.
		/// </summary>
		/// <value>
		/// <c>true</c> if the command link has been modified due to a merge; otherwise, <c>false</c>.
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsMergeModified => mergeGuid != null;

		/// <summary>
		/// Gets whether the command link is selected.
		/// </summary>
		/// <value>
		/// <c>true</c> if the command link is selected; otherwise, <c>false</c>.
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsSelected => BarControl?.SelectedCommandLink == this;

		/// <summary>
		/// Measures this element's size during layout.
		/// </summary>
		/// <param name="g">The <see cref="T:System.Drawing.Graphics" /> object to use for drawing and measurement.</param>
		/// <param name="availableSize">The available size that the element should not exceed.</param>
		/// <returns>The size of the element.</returns>
		protected override Size MeasureOverride(Graphics g, Size availableSize)
		{
			// A cached size is used once and only when both sides are positive. The flag is
			// cleared so the next measure goes to the renderer again.
			if (useCachedMeasurement)
			{
				Size desiredSize = base.DesiredSize;
				if (desiredSize.Width > 0)
				{
					desiredSize = base.DesiredSize;
					if (desiredSize.Height > 0)
					{
						useCachedMeasurement = false;
						return base.DesiredSize;
					}
				}
			}
			// With no renderer, for example when the link is not yet on a bar, it measures as
			// empty.
			return RendererResolved?.MeasureCommandLink(g, this) ?? Size.Empty;
		}

		/// <summary>
		/// Gets or sets the type of merge action to perform on the link when it is merged onto another <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.IBarControl" />.
		/// </summary>
		/// <value>A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarMergeAction" /> value. The default is <see cref="F:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarMergeAction.Append" />.</value>
		[Description("The type of merge action to perform on the link when it is merged onto another IBarControl.")]
		[Category("Behavior")]
		public BarMergeAction MergeAction
		{
			get
			{
				return mergeAction;
			}
			set
			{
				mergeAction = value;
			}
		}

		public virtual void ResetMergeAction()
		{
			MergeAction = BarMergeAction.Append;
		}

		public virtual bool ShouldSerializeMergeAction()
		{
			return MergeAction != BarMergeAction.Append;
		}

		/// <summary>
		/// Gets or sets the key to use when merging links, if the command's full name should not be used.
		/// </summary>
		/// <value>A <see cref="T:System.String" /> value, or <b>null</b> to use the command's full name.</value>
		[Description("The key to use when merging links, if the command's full name should not be used.")]
		[Category("Behavior")]
		public string MergeKey
		{
			get
			{
				return mergeKey;
			}
			set
			{
				mergeKey = value;
			}
		}

		public virtual void ResetMergeKey()
		{
			MergeKey = null;
		}

		/// <summary>
		/// Determines whether the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommandLink.MergeKey" /> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property should be persisted; otherwise, <b>false</b>.</returns>
		public virtual bool ShouldSerializeMergeKey()
		{
			return MergeKey != null;
		}

		/// <summary>
		/// Gets the mnemonic.
		/// </summary>
		/// <value>A character indicating the current mnemonic, or the null character if none exists.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public char Mnemonic => mnemonic;

		protected virtual void OnEnabledChanged(EventArgs e)
		{
		}

		/// <summary>
		/// Popup hover tracking is told on both enter and leave so it can open or close popups as
		/// the pointer moves between links.
		/// </summary>
		protected override void OnMouseEnter(MouseEventArgs e)
		{
			base.OnMouseEnter(e);
			BarPopupManager.Instance.ProcessMouseMove();
		}

		protected override void OnMouseLeave(MouseEventArgs e)
		{
			base.OnMouseLeave(e);
			BarPopupManager.Instance.ProcessMouseMove();
		}

		/// <summary>
		/// Raises the <see cref="E:QuaneniaSoftware.UI.WinForms.Controls.Primitives.UIElement.ParentChanged" /> event.
		/// </summary>
		protected override void OnParentChanged()
		{
			// A new parent may have another renderer or orientation, so an old cached size must
			// not be reused.
			useCachedMeasurement = false;
			base.OnParentChanged();
		}

		/// <summary>
		/// Raises the <see cref="M:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommandLink.OnIsSelectedChanged(System.EventArgs)" /> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
		protected internal virtual void OnIsSelectedChanged(EventArgs e)
		{
		}

		protected internal virtual void Process(BarProcessEventArgs e)
		{
			switch (e.Flag)
			{
			// These flags are handled by the bar control and must not bounce back up from a link,
			// so they are swallowed here.
			case BarProcessFlag.RemoveCommandLinksForCommand:
			case BarProcessFlag.SyncCommands:
				return;
			case BarProcessFlag.UpdateCommandLinkMnemonics:
			{
				BarCommand mnemonicCommand = e.Param1 as BarCommand;
				// A null Param1 means every link refreshes its mnemonic; otherwise only links to
				// the named command do.
				if (mnemonicCommand == null || command == mnemonicCommand)
				{
					UpdateMnemonic();
				}
				return;
			}
			case BarProcessFlag.UpdateCommandLinkDesignerDefaults:
				UpdateDesignerDefaults();
				return;
			case BarProcessFlag.Layout:
			case BarProcessFlag.TextChanged:
			case BarProcessFlag.ImageChanged:
			case BarProcessFlag.Paint:
				break;
			default:
			{
				IBarControl parentBarControl = BarControl;
				if (parentBarControl != null)
				{
					parentBarControl.Process(e);
				}
				return;
			}
			}
			// Text and image changes reach here from any command. They are dropped when this link
			// does not show that part or when Param1 names another command, and otherwise are
			// turned into Layout so the bar control sees a single flag.
			BarProcessFlag flag = e.Flag;
			if (flag == BarProcessFlag.TextChanged)
			{
				if (!ShouldDisplayText())
				{
					return;
				}
				BarCommand barCommand = e.Param1 as BarCommand;
				if (barCommand != null && command != barCommand)
				{
					return;
				}
				e = new BarProcessEventArgs(BarProcessFlag.Layout, e.Param1, e.Param2);
			}
			else if (flag == BarProcessFlag.ImageChanged)
			{
				if (!ShouldDisplayImage())
				{
					return;
				}
				BarCommand barCommand = e.Param1 as BarCommand;
				if (barCommand != null && command != barCommand)
				{
					return;
				}
				e = new BarProcessEventArgs(BarProcessFlag.Layout, e.Param1, e.Param2);
			}
			IBarControl barControl = BarControl;
			if (barControl == null)
			{
				return;
			}
			// Layout is forwarded only while the link is shown, unless Param2 is boxed true; the
			// Visible setter passes true so that hiding a link, which collapses it first, still
			// makes the bar control relayout.
			if (VisibleCore || true.Equals(e.Param2))
			{
				useCachedMeasurement = false;
				barControl.Process(e);
			}
		}

		protected internal virtual DefaultableBoolean ProcessKeyDown(Keys key)
		{
			return DefaultableBoolean.False;
		}

		/// <summary>
		/// Reads the feature's attributes from the specified XML reader.
		/// </summary>
		/// <param name="serializer">A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarLayoutXmlSerializer" /> instance used to read parameter information to maintain proper XML persistence.</param>
		protected internal virtual void ReadAttributesFromXml(BarLayoutXmlSerializer serializer)
		{
			// Order matters here. Text is read before the complete-mode copy into defaultText, and
			// an explicit DefaultText attribute read later overrides that copy. Image and
			// DefaultImage follow the same order.
			imageIndex = serializer.ReadIntegerAttribute("Attributes", "ImageIndex", imageIndex);
			text = serializer.ReadStringAttribute("Attributes", "Text", text);
			if (serializer.IsComplete)
			{
				defaultText = text;
			}
			beginAGroup = serializer.ReadBooleanAttribute("Attributes", "BeginAGroup", beginAGroup);
			defaultText = serializer.ReadStringAttribute("Attributes", "DefaultText", defaultText);
			// Enum.Parse throws on a name the enum lacks, so a bad DisplayStyle or MergeAction
			// value fails the load.
			displayStyle = (BarCommandLinkDisplayStyle)Enum.Parse(typeof(BarCommandLinkDisplayStyle), serializer.ReadStringAttribute("Attributes", "DisplayStyle", displayStyle.ToString()));
			enabled = serializer.ReadDefaultableBooleanAttribute("Attributes", "Enabled", enabled);
			mergeAction = (BarMergeAction)Enum.Parse(typeof(BarMergeAction), serializer.ReadStringAttribute("Attributes", "MergeAction", mergeAction.ToString()));
			mergeKey = serializer.ReadStringAttribute("Attributes", "MergeKey", mergeKey);
			// This goes through the property so that visibility and layout are updated, unlike the
			// plain field writes around it.
			Visible = serializer.ReadBooleanAttribute("Attributes", "Visible", visible);
			string imageString = serializer.ReadStringAttribute("Attributes", "Image", null);
			if (imageString != null)
			{
				image = serializer.GetImageFromString(imageString);
				if (serializer.IsComplete)
				{
					defaultImage = image;
				}
			}
			imageString = serializer.ReadStringAttribute("Attributes", "DefaultImage", null);
			if (imageString != null)
			{
				defaultImage = serializer.GetImageFromString(imageString);
			}
		}

		/// <summary>
		/// Reads a feature element from the specified XML reader.
		/// </summary>
		/// <param name="serializer">A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarLayoutXmlSerializer" /> instance used to read parameter information to maintain proper XML persistence.</param>
		protected internal virtual void ReadElementFromXml(BarLayoutXmlSerializer serializer)
		{
			// A link has no child elements, so any element here is rejected.
			serializer.ThrowUnrecognizedTagException("Attributes");
		}

		/// <summary>
		/// Returns the screen-coordinates bounds of the element.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Rectangle ScreenBounds
		{
			get
			{
				// With no owning control, the bounds stay at the origin in local size rather than
				// screen coordinates.
				Control control = (Control)((ILogicalTreeNode)this).FindAncestor(typeof(Control));
				if (control != null)
				{
					return new Rectangle(control.PointToScreen(base.Bounds.Location), base.Bounds.Size);
				}
				return new Rectangle(0, 0, base.Bounds.Width, base.Bounds.Height);
			}
		}

		/// <summary>
		/// TextOnlyInMenus drops the image only in popup menus; TextOnly drops it everywhere.
		/// </summary>
		public bool ShouldDisplayImage()
		{
			BarCommandLinkDisplayStyle barCommandLinkDisplayStyle = displayStyle;
			if (barCommandLinkDisplayStyle == BarCommandLinkDisplayStyle.TextOnlyInMenus)
			{
				if (BarControlDisplayStyleResolved.IsPopupMenu())
				{
					return false;
				}
			}
			else if (barCommandLinkDisplayStyle == BarCommandLinkDisplayStyle.TextOnly)
			{
				return false;
			}
			return true;
		}

		public bool ShouldDisplayText()
		{
			BarControlDisplayStyle barControlDisplayStyleResolved = BarControlDisplayStyleResolved;
			// The default enum value counts as a bar style along with ToolBar. By default, then,
			// text is hidden on bars whenever an image exists.
			bool isBarStyle = barControlDisplayStyleResolved == BarControlDisplayStyle.ToolBar || barControlDisplayStyleResolved == default(BarControlDisplayStyle);
			switch (displayStyle)
			{
			case BarCommandLinkDisplayStyle.DefaultForCommand:
				if (isBarStyle && HasImage)
				{
					return false;
				}
				break;
			case BarCommandLinkDisplayStyle.TextOnlyInMenus:
				if (isBarStyle)
				{
					return false;
				}
				break;
			}
			return true;
		}

		/// <summary>
		/// Gets or sets the object that contains user-defined data about the object.
		/// </summary>
		/// <value>An <see cref="T:System.Object" /> that represents data to associate with the object. The default value is <b>null</b>.</value>
		[TypeConverter(typeof(StringConverter))]
		[Description("The object that contains user-defined data about the object.")]
		[DefaultValue(null)]
		[Category("Data")]
		public object Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag = value;
			}
		}

		/// <summary>
		/// Gets or sets the text of the bar command link that overrides the default bar command text.
		/// </summary>
		/// <value>
		/// The text associated with this object.
		/// The default value is an empty string ("").
		/// </value>
		[Localizable(true)]
		[Description("The text of the bar command link that overrides the default bar command text.")]
		[Category("Appearance")]
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				if (text != value)
				{
					text = value;
					UpdateMnemonic();
					Process(new BarProcessEventArgs(BarProcessFlag.Layout, this));
				}
			}
		}

		public virtual void ResetText()
		{
			Text = null;
		}

		/// <summary>
		/// Determines whether the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommandLink.Text" /> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property should be persisted; otherwise, <b>false</b>.</returns>
		public virtual bool ShouldSerializeText()
		{
			return Text != null;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the command link should be visible if space permits.
		/// </summary>
		/// <value>
		/// <c>true</c> if visible; otherwise, <c>false</c>.
		/// </value>
		/// <remarks>
		/// When set to <b>false</b>, the command link will not be visible at all, including in menus.
		/// </remarks>
		[Category("Appearance")]
		[Description("Whether the command link should be visible if space permits.")]
		public bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				if (visible != value)
				{
					visible = value;
					VisibleCore = VisibleResolved;
					Process(new BarProcessEventArgs(BarProcessFlag.Layout, this, true));
				}
			}
		}

		public virtual void ResetVisible()
		{
			Visible = true;
		}

		public virtual bool ShouldSerializeVisible()
		{
			return !Visible;
		}

		protected internal virtual bool VisibleCore
		{
			get
			{
				return ((IUIElement)this).Visibility == Visibility.Visible;
			}
			set
			{
				((IUIElement)this).Visibility = (value ? Visibility.Visible : Visibility.Collapsed);
			}
		}

		/// <summary>
		/// Writes the feature's attributes to the specified XML writer.
		/// </summary>
		/// <param name="serializer">A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarLayoutXmlSerializer" /> instance used to write parameter information to maintain proper XML persistence.</param>
		/// <param name="defaultCommandLink">The default <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommandLink" /> used for comparison purposes when writing only what is different.</param>
		protected internal virtual void WriteAttributesToXml(BarLayoutXmlSerializer serializer, BarCommandLink defaultCommandLink)
		{
			// With a default link, only fields that differ from it are written. The exception is
			// DefaultText, which is always written outside complete mode so it can be restored.
			if (defaultCommandLink != null)
			{
				if (imageIndex != defaultCommandLink.imageIndex)
				{
					serializer.Writer.WriteAttributeString("ImageIndex", imageIndex.ToString());
				}
				if (text != defaultCommandLink.text)
				{
					serializer.Writer.WriteAttributeString("Text", text);
				}
				if (beginAGroup != defaultCommandLink.beginAGroup)
				{
					serializer.Writer.WriteAttributeString("BeginAGroup", beginAGroup.ToString());
				}
				if (defaultImage != defaultCommandLink.defaultImage)
				{
					serializer.Writer.WriteAttributeString("DefaultImage", serializer.GetStringFromImage(defaultImage));
				}
				if (defaultText != defaultCommandLink.defaultText || (defaultText != null && !serializer.IsComplete))
				{
					serializer.Writer.WriteAttributeString("DefaultText", defaultText);
				}
				if (displayStyle != defaultCommandLink.displayStyle)
				{
					serializer.Writer.WriteAttributeString("DisplayStyle", displayStyle.ToString());
				}
				if (enabled != defaultCommandLink.enabled)
				{
					serializer.Writer.WriteAttributeString("Enabled", enabled.ToString());
				}
				if (mergeAction != defaultCommandLink.mergeAction)
				{
					serializer.Writer.WriteAttributeString("MergeAction", mergeAction.ToString());
				}
				if (mergeKey != defaultCommandLink.mergeKey)
				{
					serializer.Writer.WriteAttributeString("MergeKey", mergeKey);
				}
				if (visible != defaultCommandLink.visible)
				{
					serializer.Writer.WriteAttributeString("Visible", visible.ToString());
				}
				if (image != defaultCommandLink.image)
				{
					serializer.Writer.WriteAttributeString("Image", serializer.GetStringFromImage(image));
				}
				return;
			}
			// With no default link, the ShouldSerialize rules choose what is written. DefaultImage
			// and DefaultText are never written on this path.
			if (ShouldSerializeImageIndex())
			{
				serializer.Writer.WriteAttributeString("ImageIndex", imageIndex.ToString());
			}
			if (ShouldSerializeText())
			{
				serializer.Writer.WriteAttributeString("Text", text);
			}
			if (ShouldSerializeBeginAGroup())
			{
				serializer.Writer.WriteAttributeString("BeginAGroup", beginAGroup.ToString());
			}
			if (ShouldSerializeDisplayStyle())
			{
				serializer.Writer.WriteAttributeString("DisplayStyle", displayStyle.ToString());
			}
			if (ShouldSerializeEnabled())
			{
				serializer.Writer.WriteAttributeString("Enabled", enabled.ToString());
			}
			if (ShouldSerializeMergeAction())
			{
				serializer.Writer.WriteAttributeString("MergeAction", mergeAction.ToString());
			}
			if (ShouldSerializeMergeKey())
			{
				serializer.Writer.WriteAttributeString("MergeKey", mergeKey);
			}
			if (ShouldSerializeVisible())
			{
				serializer.Writer.WriteAttributeString("Visible", visible.ToString());
			}
			if (ShouldSerializeImage())
			{
				serializer.Writer.WriteAttributeString("Image", serializer.GetStringFromImage(image));
			}
		}

		/// <summary>
		/// Writes the feature's element and sub-elements to the specified XML writer.
		/// </summary>
		/// <param name="serializer">A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarLayoutXmlSerializer" /> instance used to write parameter information to maintain proper XML persistence.</param>
		/// <param name="defaultCommandLink">The default <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommandLink" /> used for comparison purposes when writing only what is different.</param>
		protected internal virtual void WriteElementsToXml(BarLayoutXmlSerializer serializer, BarCommandLink defaultCommandLink)
		{
		}
	}
}
