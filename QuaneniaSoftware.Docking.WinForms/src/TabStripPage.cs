namespace QuaneniaSoftware.UI.WinForms.Controls.Docking;

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>Represents a page in the <see cref="TabStrip" /> control.</summary>
[ToolboxItem(false)]
[DefaultEvent("Click")]
[DefaultProperty("Text")]
[Designer("QuaneniaSoftware.Products.Docking.Design.Designers.TabStripPageDesigner, QuaneniaSoftware.Docking.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763")]
public class TabStripPage : UIContainerControl, IImageListProvider
{
	private BackgroundFill backgroundFill;
	private System.Drawing.Image contextImage;
	private System.Drawing.Image image;
	private int imageIndex = -1;
	private string key;
	private TabStripTab tab;
	private System.Drawing.Color tabDisabledForeColor;
	private BackgroundFill tabSelectedBackgroundFill;
	private System.Drawing.Font tabSelectedFont;
	private System.Drawing.Color tabSelectedForeColor;
	private BackgroundFill tabUnselectedBackgroundFill;
	private System.Drawing.Font tabUnselectedFont;
	private System.Drawing.Color tabUnselectedForeColor;
	private string text;
	private string tooltipText;
	private WeakReference lastActiveControl = null;

	/// <summary>Initializes the <see cref="TabStripPage" /> class.</summary>
	static TabStripPage()
	{
		// Runs once per type, before any instance is created, so that the fallback parent-designer
		// registration is in place whenever a page is first sited.
		FallbackParentControlDesignerProvider.Register(typeof(TabStripPage));
	}

	/// <summary>Initializes a new instance of the <see cref="TabStripPage" /> class.</summary>
	/// <param name="key">The string key of this instance.</param>
	/// <param name="text">The text this instance will display.</param>
	/// <param name="imageIndex">The index of the image this instance will use.</param>
	public TabStripPage(string key, string text, int imageIndex)
		: this(key, text, imageIndex, (System.Drawing.Image)null)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="TabStripPage" /> class.
	/// </summary>
	/// <param name="key">The string key of this instance.</param>
	/// <param name="text">The text this instance will display.</param>
	/// <param name="image">The image this instance will display.</param>
	public TabStripPage(string key, string text, System.Drawing.Image image)
		: this(key, text, -1, image)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="TabStripPage" /> class.
	/// </summary>
	/// <param name="key">The string key of this instance.</param>
	/// <param name="text">The text this instance will display.</param>
	/// <param name="imageIndex">The index of the image this instance will use.</param>
	/// <param name="image">The image this instance will display.</param>
	private TabStripPage(string key, string text, int imageIndex, System.Drawing.Image image)
	{
		// Fields are assigned directly rather than through the properties, because the page has no
		// parent yet and the property setters would only try to invalidate a TabStrip.
		this.key = key;
		this.text = text;
		this.imageIndex = imageIndex;
		this.image = image;

		this.SetStyle(ControlStyles.Selectable, true);
		this.SetStyle(ControlStyles.ContainerControl, true);

		// The tab is created before the Reset calls and before the page can be parented, since
		// Active and painting read it and expect it never to be null.
		this.tab = new TabStripTab(this);

		// Reset private fields
		this.ResetBackgroundFill();
		this.ResetTabDisabledForeColor();
		this.ResetTabSelectedBackgroundFill();
		this.ResetTabSelectedFont();
		this.ResetTabSelectedForeColor();
		this.ResetTabUnselectedBackgroundFill();
		this.ResetTabUnselectedFont();
		this.ResetTabUnselectedForeColor();
	}

	/// <summary>Gets an <see cref="ImageList" />.</summary>
	/// <param name="requestor">The object that is requesting the image list.</param>
	/// <param name="context">The context of the request.  Can be null.</param>
	/// <returns>The <see cref="ImageList" /> requested.  Can be null.</returns>
	ImageList IImageListProvider.GetImageList(object requestor, object context)
	{
		// Pages have no image list of their own; they borrow the owning TabStrip's, so a detached
		// page yields null and ImageIndex alone shows no image.
		if (this.TabStrip != null)
			return this.TabStrip.ImageList;

		return null;
	}

	/// <summary>
	/// Shared handler for changes inside any of the three background fills; a change within a fill
	/// object repaints the tabs just as replacing the whole fill does.
	/// </summary>
	private void OnPropertyChanged(object c, EventArgs e)
	{
		if (this.TabStrip != null)
			this.TabStrip.Invalidate(InvalidationLevels.Border | InvalidationLevels.Tabs, InvalidationTypes.Render);
	}

	/// <summary>Gets or sets the last focused control in this instance.</summary>
	/// <returns>The last focused control in this instance.</returns>
	internal WeakReference LastActiveControl
	{
		get
		{
			return this.lastActiveControl;
		}

		set
		{
			this.lastActiveControl = value;
		}
	}

	/// <summary>Gets the tab for the page.</summary>
	/// <returns>The tab for the page.</returns>
	internal TabStripTab Tab
	{
		get
		{
			return this.tab;
		}
	}

	/// <summary>Gets or sets whether the page is active.</summary>
	/// <returns>
	/// True if the page is active; otherwise, false.  The default is true.
	/// </returns>
	[Category("Appearance")]
	[Description("Whether the page is visible.")]
	[DefaultValue(true)]
	public bool Active
	{
		get
		{
			return this.tab.Visibility == Visibility.Visible;
		}

		set
		{
			// Toggling only flips the tab between Visible and Collapsed, and the equality check
			// makes a repeated assignment a no-op with no invalidation or reselection.
			if ((this.tab.Visibility == Visibility.Visible) == value)
				return;

			if (value)
				this.tab.Visibility = Visibility.Visible;
			else
				this.tab.Visibility = Visibility.Collapsed;

			// A page with no TabStrip parent has nothing to reselect or redraw, so only the tab's
			// visibility is recorded; it takes effect once the page is parented.
			if (this.TabStrip == null)
				return;

			// Hiding the selected page moves the selection to a neighbour, preferring the nearest
			// active page to its left, then the nearest to its right, and selecting nothing when
			// no other page is active. For example, hiding the selected page at index 3 searches
			// from index 2 downward first, then from index 4 upward.
			if (this.TabStrip.SelectedPage == this)
			{
				// The index is read while this page is still the selected one; the searches start
				// one step away from it so that this page, now collapsed, is never picked again.
				var index = this.TabStrip.SelectedIndex;

				var nextPage = this.TabStrip.FindPreviousActivePage(index - 1);

				if (nextPage != null)
					this.TabStrip.SetSelectedPage(nextPage, true, false);
				else
				{
					nextPage = this.TabStrip.FindNextActivePage(index + 1);

					if (nextPage != null)
						this.TabStrip.SetSelectedPage(nextPage, true, false);
					else
						this.TabStrip.SetSelectedPage(null, true, false);
				}
			}
			else
				this.TabStrip.Invalidate(InvalidationLevels.Border | InvalidationLevels.Tabs, InvalidationTypes.RenderAndAccessibility);
		}
	}

	/// <summary>Gets or sets the edges of the container to which a control is bound and determines how a control is resized with its parent.</summary>
	/// <returns>
	/// A bitwise combination of the <see cref="AnchorStyles" /> values. The default is Top and Left.
	/// </returns>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public override AnchorStyles Anchor
	{
		get
		{
			return base.Anchor;
		}

		set
		{
			base.Anchor = value;
		}
	}

	/// <summary>Gets or sets the BackgroundFill for the page.</summary>
	/// <returns>The BackgroundFill for the page.  This is a <c>null</c> reference by default.</returns>
	/// <remarks>
	///   <para>
	///     If this is <c>null</c>, the page uses the BackgroundFill from the associated
	///     <see cref="TabStrip" /> object.
	///   </para>
	/// </remarks>
	[Category("Appearance")]
	[Description("The page-specific BackgroundFill for the page.")]
	public BackgroundFill BackgroundFill
	{
		get
		{
			return this.backgroundFill;
		}

		set
		{
			// Reference comparison; assigning the same fill again keeps its single subscription
			// and avoids a redundant repaint.
			if (this.backgroundFill == value)
				return;

			// The handler is detached from the outgoing fill before it is replaced, so a fill
			// object that is shared or reused elsewhere no longer repaints this strip and does not
			// keep this page reachable through its event.
			if (this.backgroundFill != null)
				this.backgroundFill.PropertyChanged -= new EventHandler(this.OnPropertyChanged);

			this.backgroundFill = value;

			if (this.backgroundFill != null)
				this.backgroundFill.PropertyChanged += new EventHandler(this.OnPropertyChanged);

			if (this.TabStrip != null)
				this.TabStrip.Invalidate(InvalidationLevels.Border | InvalidationLevels.Tabs, InvalidationTypes.Render);
		}
	}

	/// <summary>Resets the <see cref="BackgroundFill" /> property to its default value.</summary>
	public virtual void ResetBackgroundFill()
	{
		this.BackgroundFill = null;
	}

	/// <summary>Determines whether the <see cref="BackgroundFill" /> property should be serialized.</summary>
	/// <returns>True if the <see cref="BackgroundFill" /> should be serialized; otherwise, false.</returns>
	public virtual bool ShouldSerializeBackgroundFill()
	{
		// Null means "inherit from the TabStrip", so only an explicit page-level fill is written
		// by the designer.
		return this.BackgroundFill != null;
	}

	/// <summary>Gets or sets the image that can be used as a context cue and typically displayed in close proximity to the page.</summary>
	/// <returns>
	/// The image that can be used as a context cue and typically displayed in close proximity to the page.  The default is a <c>null</c> reference.
	/// </returns>
	[Category("Appearance")]
	[Description("The context image that is displayed for the page on the opposite side of the tab.")]
	[DefaultValue(null)]
	public System.Drawing.Image ContextImage
	{
		get
		{
			return this.contextImage;
		}

		set
		{
			if (this.contextImage == value)
				return;

			this.contextImage = value;

			if (this.TabStrip != null)
				this.TabStrip.Invalidate(InvalidationLevels.Border | InvalidationLevels.Tabs, InvalidationTypes.RenderAndAccessibility);
		}
	}

	/// <summary>Creates a new instance of the control collection for the control.</summary>
	/// <returns>A new instance of <see cref="Control.ControlCollection" /> assigned to the control.</returns>
	protected override Control.ControlCollection CreateControlsInstance()
	{
		// Supplies the page's own control collection type so that child controls added to the page
		// pass through TabStripPageControlCollection.
		return new TabStripPageControlCollection(this);
	}

	/// <summary>Gets or sets which edge of the parent container a control is docked to.</summary>
	/// <returns>
	/// One of the <see cref="DockStyle" /> values. The default is <see cref="DockStyle.None" />.
	/// </returns>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public override DockStyle Dock
	{
		get
		{
			return base.Dock;
		}

		set
		{
			base.Dock = value;
		}
	}

	/// <summary>Gets or sets a value indicating whether the page can respond to user interaction.</summary>
	/// <returns>
	/// True if the page can respond to user interaction; otherwise, false.  The default value is true.
	/// </returns>
	[DefaultValue(true)]
	public bool Enabled
	{
		get
		{
			return base.Enabled;
		}

		set
		{
			if (base.Enabled == value)
				return;

			base.Enabled = value;

			if (this.TabStrip != null)
				this.TabStrip.Invalidate(InvalidationLevels.Border | InvalidationLevels.Tabs, InvalidationTypes.Render);
		}
	}

	/// <summary>Ensures that the page's tab is visible.</summary>
	public void EnsureTabVisible()
	{
		this.TabStrip?.EnsureTabVisible(this, true);
	}

	/// <summary>
	/// Returns the image corresponding to the <see cref="ImageIndex" /> property.
	/// </summary>
	/// <returns>An <see cref="System.Drawing.Image" />.</returns>
	public System.Drawing.Image GetImage()
	{
		// An explicit Image takes priority over ImageIndex; the index is consulted only when Image
		// is null.
		if (this.Image != null)
			return this.Image;

		// Indexes of -1 or lower mean no list image, and an index at or beyond the list's count is
		// ignored rather than thrown on, so a stale index after the image list shrinks simply
		// shows nothing. For example, ImageIndex 5 against a list of 3 images returns null.
		if (this.ImageIndex > -1)
		{
			var imageList = ((IImageListProvider)this).GetImageList(this, null);

			if (imageList != null)
				if (this.ImageIndex < imageList.Images.Count)
					return imageList.Images[this.ImageIndex];
		}

		return null;
	}

	/// <summary>Gets or sets the image of the page.</summary>
	/// <returns>The image of the page.  The default value is a null reference.</returns>
	[Category("Appearance")]
	[Description("The image of the page.")]
	[DefaultValue(null)]
	public System.Drawing.Image Image
	{
		get
		{
			return this.image;
		}

		set
		{
			if (this.image == value)
				return;

			this.image = value;

			if (this.TabStrip != null)
				this.TabStrip.Invalidate(InvalidationLevels.Border | InvalidationLevels.Tabs, InvalidationTypes.RenderAndAccessibility);
		}
	}

	/// <summary>Gets or sets the index of the image list part of the effective image for the page.</summary>
	/// <returns>The index of the image list part of the effective image for the page.  The default is -1.</returns>
	/// <remarks>
	///   <para>
	///     The <see cref="ImageIndex" /> property together with <see cref="ImageList" /> create a single effective image.
	///     The index of the image to use within the image list.
	///   </para>
	/// </remarks>
	[Category("Appearance")]
	[Description("The index of an image within an ImageList to be displayed.")]
	[DefaultValue(-1)]
	[TypeConverter(typeof(ImageIndexConverter))]
	[Editor("QuaneniaSoftware.Products.Shared.Design.Editors.ImageIndexEditor, QuaneniaSoftware.Shared.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763", typeof(UITypeEditor))]
	[ImageIndex]
	public int ImageIndex
	{
		get
		{
			return this.imageIndex;
		}

		set
		{
			if (this.imageIndex == value)
				return;

			this.imageIndex = value;

			if (this.TabStrip != null)
				this.TabStrip.Invalidate(InvalidationLevels.Border | InvalidationLevels.Tabs, InvalidationTypes.RenderAndAccessibility);
		}
	}

	/// <summary>Gets a value indicating whether the instance is the selected page.</summary>
	/// <returns>
	/// A value indicating whether the instance is the selected page.
	/// </returns>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool IsSelected
	{
		get
		{
			// A page that is not parented to a TabStrip is never reported as selected.
			if (this.TabStrip != null)
				return this.TabStrip.SelectedPage == this;

			return false;
		}
	}

	/// <summary>Gets or sets a string associated with this instance.</summary>
	/// <returns>A string associated with this instance.  The default is null.</returns>
	[Category("Data")]
	[DefaultValue(null)]
	[Description("A string-based key that identifies an object within its parent collection.")]
	public string Key
	{
		get
		{
			return this.key;
		}

		set
		{
			// Unlike other properties this setter does not invalidate, and key uniqueness is not
			// enforced here; lookups by key in the collection return the first match.
			this.key = value;
		}
	}

	/// <summary>Raises the <c>Render</c> event.</summary>
	/// <param name="e">The event arguments.</param>
	protected override void OnRender(PaintEventArgs e)
	{
		// Painting assumes the page is parented to a TabStrip; TabStrip is dereferenced without a
		// null check.
		this.TabStrip.RendererResolved.DrawTabStripPageBackground(e, this.ClientRectangle, this);
	}

	/// <summary>Gets or sets the page-specific foreground color of the page's tab when it is disabled.</summary>
	/// <returns>The page-specific foreground color of the page's tab when it is disabled.  This is <see cref="Color.Empty" /> by default.</returns>
	/// <remarks>
	///   <para>
	///     The default value <see cref="Color.Empty" /> means the fallback color for the associated
	///     <see cref="TabStrip" /> is used.
	///   </para>
	/// </remarks>
	[Category("Appearance")]
	[Description("The page-specific foreground color of the page's tab when it is disabled.")]
	public Color TabDisabledForeColor
	{
		get
		{
			return this.tabDisabledForeColor;
		}

		set
		{
			if (this.tabDisabledForeColor == value)
				return;

			this.tabDisabledForeColor = value;

			this.TabStrip?.Invalidate(InvalidationLevels.Border | InvalidationLevels.Tabs, InvalidationTypes.Render);
		}
	}

	/// <summary>Resets the <see cref="TabDisabledForeColor" /> property to its default value.</summary>
	public virtual void ResetTabDisabledForeColor()
	{
		// Color.Empty is the sentinel for "use the TabStrip's colour"; the ShouldSerialize method
		// below treats anything else as an explicit page-level override.
		this.TabDisabledForeColor = Color.Empty;
	}

	/// <summary>Determines whether the <see cref="TabDisabledForeColor" /> property should be serialized.</summary>
	/// <returns>True if the <see cref="TabDisabledForeColor" /> should be serialized; otherwise, false.</returns>
	public virtual bool ShouldSerializeTabDisabledForeColor()
	{
		return this.TabDisabledForeColor != Color.Empty;
	}

	/// <summary>Gets or sets the tab order of the control within its container.</summary>
	/// <returns>The index value of the control within the set of controls within its container. The controls in the container are included in the tab order.</returns>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public new int TabIndex
	{
		get
		{
			return base.TabIndex;
		}

		set
		{
			base.TabIndex = value;
		}
	}

	/// <summary>
	/// Gets or sets the <see cref="BackgroundFill" /> for the page that is displayed when the page is selected.
	/// </summary>
	/// <returns>
	/// The <see cref="BackgroundFill" /> for the page that is displayed when the page is selected.  This is a <c>null</c> reference by default.
	/// </returns>
	[Category("Appearance")]
	[Description("The page-specific BackgroundFill for the page's tab when it is selected.")]
	public BackgroundFill TabSelectedBackgroundFill
	{
		get
		{
			return this.tabSelectedBackgroundFill;
		}

		set
		{
			if (this.tabSelectedBackgroundFill == value)
				return;

			if (this.tabSelectedBackgroundFill != null)
				this.tabSelectedBackgroundFill.PropertyChanged -= new EventHandler(this.OnPropertyChanged);

			this.tabSelectedBackgroundFill = value;

			if (this.tabSelectedBackgroundFill != null)
				this.tabSelectedBackgroundFill.PropertyChanged += new EventHandler(this.OnPropertyChanged);

			if (this.TabStrip != null)
				this.TabStrip.Invalidate(InvalidationLevels.Border | InvalidationLevels.Tabs, InvalidationTypes.Render);
		}
	}

	/// <summary>Resets the <see cref="TabSelectedBackgroundFill" /> property to its default value.</summary>
	public virtual void ResetTabSelectedBackgroundFill()
	{
		this.TabSelectedBackgroundFill = null;
	}

	/// <summary>Determines whether the <see cref="TabSelectedBackgroundFill" /> property should be serialized.</summary>
	/// <returns>True if the <see cref="TabSelectedBackgroundFill" /> should be serialized; otherwise, false.</returns>
	public virtual bool ShouldSerializeTabSelectedBackgroundFill()
	{
		return this.TabSelectedBackgroundFill != null;
	}

	/// <summary>Gets or sets the Font to use for drawing the page's text when it is selected.</summary>
	/// <returns>The Font to use for drawing the strip's page tabs when it is selected.</returns>
	[Category("Appearance")]
	[Description("The page-specific Font to use for drawing the page's tab when it is selected.")]
	public virtual System.Drawing.Font TabSelectedFont
	{
		get
		{
			return this.tabSelectedFont;
		}

		set
		{
			// A null current font always falls through, so assigning null when it is already null
			// still invalidates; a non-null font is compared by value with Equals, so an equal but
			// distinct Font instance does not trigger a repaint.
			if (this.tabSelectedFont != null)
				if (this.tabSelectedFont.Equals(value))
					return;

			this.tabSelectedFont = value;

			if (this.TabStrip != null)
				this.TabStrip.Invalidate(InvalidationLevels.Border | InvalidationLevels.Tabs, InvalidationTypes.Render);
		}
	}

	/// <summary>Resets the <see cref="TabSelectedFont" /> property to its default value.</summary>
	public virtual void ResetTabSelectedFont()
	{
		this.TabSelectedFont = null;
	}

	/// <summary>Determines whether the <see cref="TabSelectedFont" /> property should be serialized.</summary>
	/// <returns>True if the <see cref="TabSelectedFont" /> should be serialized; otherwise, false.</returns>
	public virtual bool ShouldSerializeTabSelectedFont()
	{
		return this.TabSelectedFont != null;
	}

	/// <summary>Gets or sets the page-specific foreground color of the page's tab when it is selected.</summary>
	/// <returns>The page-specific foreground color of the page's tab when it is selected.  This is <see cref="Color.Empty" /> by default.</returns>
	/// <remarks>
	///   <para>
	///     The default value <see cref="Color.Empty" /> means the fallback color for the associated
	///     <see cref="TabStrip" /> is used.
	///   </para>
	/// </remarks>
	[Category("Appearance")]
	[Description("The page-specific foreground color of the page's tab when it is selected.")]
	public Color TabSelectedForeColor
	{
		get
		{
			return this.tabSelectedForeColor;
		}

		set
		{
			if (this.tabSelectedForeColor == value)
				return;

			this.tabSelectedForeColor = value;

			this.TabStrip?.Invalidate(InvalidationLevels.Border | InvalidationLevels.Tabs, InvalidationTypes.Render);
		}
	}

	/// <summary>Resets the <see cref="TabSelectedForeColor" /> property to its default value.</summary>
	public virtual void ResetTabSelectedForeColor()
	{
		this.TabSelectedForeColor = Color.Empty;
	}

	/// <summary>Determines whether the <see cref="TabSelectedForeColor" /> property should be serialized.</summary>
	/// <returns>True if the <see cref="TabSelectedForeColor" /> should be serialized; otherwise, false.</returns>
	public virtual bool ShouldSerializeTabSelectedForeColor()
	{
		return this.TabSelectedForeColor != Color.Empty;
	}

	/// <summary>Gets or sets a value indicating whether the user can give the focus to this page using the TAB key.</summary>
	/// <returns>
	/// True if the user can give the focus to the control using the TAB key; otherwise, false. The default is True.
	/// </returns>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public new bool TabStop
	{
		get
		{
			return base.TabStop;
		}

		set
		{
			base.TabStop = value;
		}
	}

	/// <summary>Gets the <see cref="TabStrip" /> that contains the page.</summary>
	/// <returns>
	/// The <see cref="TabStrip" /> that contains the page.
	/// </returns>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public TabStrip TabStrip
	{
		get
		{
			// Ownership is derived from the control parent, not stored: moving the page into any
			// other container makes TabStrip null, and every member that uses it must tolerate
			// that.
			return this.Parent as TabStrip;
		}
	}

	/// <summary>Gets or sets the <see cref="BackgroundFill" /> for the page that is displayed when the page is not selected.</summary>
	/// <returns>The <see cref="BackgroundFill" /> for the page that is displayed when the page is not selected.  This is a <c>null</c> reference by default.</returns>
	/// <remarks>
	///   <para>
	///     If this is <c>null</c>, the page uses the <see cref="BackgroundFill" /> from the associated
	///     <see cref="TabStrip" /> object.
	///   </para>
	/// </remarks>
	[Category("Appearance")]
	[Description("The page-specific BackgroundFill for the page's tab when it is unselected.")]
	public BackgroundFill TabUnselectedBackgroundFill
	{
		get
		{
			return this.tabUnselectedBackgroundFill;
		}

		set
		{
			if (this.tabUnselectedBackgroundFill == value)
				return;

			if (this.tabUnselectedBackgroundFill != null)
				this.tabUnselectedBackgroundFill.PropertyChanged -= new EventHandler(this.OnPropertyChanged);

			this.tabUnselectedBackgroundFill = value;

			if (this.tabUnselectedBackgroundFill != null)
				this.tabUnselectedBackgroundFill.PropertyChanged += new EventHandler(this.OnPropertyChanged);

			if (this.TabStrip != null)
				this.TabStrip.Invalidate(InvalidationLevels.Border | InvalidationLevels.Tabs, InvalidationTypes.Render);
		}
	}

	/// <summary>Resets the <see cref="TabUnselectedBackgroundFill" /> property to its default value.</summary>
	public virtual void ResetTabUnselectedBackgroundFill()
	{
		this.TabUnselectedBackgroundFill = null;
	}

	/// <summary>Determines whether the <see cref="TabUnselectedBackgroundFill" /> property should be serialized.</summary>
	/// <returns>True if the <see cref="TabUnselectedBackgroundFill" /> should be serialized; otherwise, false.</returns>
	public virtual bool ShouldSerializeTabUnselectedBackgroundFill()
	{
		return this.TabUnselectedBackgroundFill != null;
	}

	/// <summary>
	/// Gets or sets the <see cref="System.Drawing.Font" /> to use for drawing the page's text when it is unselected.
	/// </summary>
	/// <returns>
	/// The <see cref="System.Drawing.Font" /> to use for drawing the strip's page tabs when it is unselected.
	/// </returns>
	[Category("Appearance")]
	[Description("The page-specific Font to use for drawing the page's tab when it is unselected.")]
	public virtual System.Drawing.Font TabUnselectedFont
	{
		get
		{
			return this.tabUnselectedFont;
		}

		set
		{
			// Same rule as TabSelectedFont: value equality on a non-null current font, otherwise
			// the assignment always proceeds.
			if ((this.tabUnselectedFont != null) && this.tabUnselectedFont.Equals(value))
				return;

			this.tabUnselectedFont = value;

			if (this.TabStrip != null)
				this.TabStrip.Invalidate(InvalidationLevels.Border | InvalidationLevels.Tabs, InvalidationTypes.Render);
		}
	}

	/// <summary>Resets the <see cref="TabUnselectedFont" /> property to its default value.</summary>
	public virtual void ResetTabUnselectedFont()
	{
		this.TabUnselectedFont = null;
	}

	/// <summary>Determines whether the <see cref="TabUnselectedFont" /> property should be serialized.</summary>
	/// <returns>True if the <see cref="TabUnselectedFont" /> should be serialized; otherwise, false.</returns>
	public virtual bool ShouldSerializeTabUnselectedFont()
	{
		return this.TabUnselectedFont != null;
	}

	/// <summary>Gets or sets the page-specific foreground color of the page's tab when it is unselected.</summary>
	/// <returns>The page-specific foreground color of the page's tab when it is unselected.  This is <see cref="Color.Empty" /> by default.</returns>
	/// <remarks>
	///   <para>
	///     The default value <see cref="Color.Empty" /> means the fallback color for the associated
	///     <see cref="TabStrip" /> is used.
	///   </para>
	/// </remarks>
	[Category("Appearance")]
	[Description("The page-specific foreground color of the page's tab when it is unselected.")]
	public Color TabUnselectedForeColor
	{
		get
		{
			return this.tabUnselectedForeColor;
		}

		set
		{
			if (this.tabUnselectedForeColor == value)
				return;

			this.tabUnselectedForeColor = value;

			this.TabStrip?.Invalidate(InvalidationLevels.Border | InvalidationLevels.Tabs, InvalidationTypes.Render);
		}
	}

	/// <summary>Resets the <see cref="TabUnselectedForeColor" /> property to its default value.</summary>
	public virtual void ResetTabUnselectedForeColor()
	{
		this.TabUnselectedForeColor = Color.Empty;
	}

	/// <summary>Determines whether the <see cref="TabUnselectedForeColor" /> property should be serialized.</summary>
	/// <returns>True if the <see cref="TabUnselectedForeColor" /> should be serialized; otherwise, false.</returns>
	public virtual bool ShouldSerializeTabUnselectedForeColor()
	{
		return this.TabUnselectedForeColor != Color.Empty;
	}

	/// <summary>Gets or sets the text associated with this control.</summary>
	/// <returns>The text associated with this control.</returns>
	[Category("Appearance")]
	[Description("The text of the page.")]
	[Localizable(true)]
	[DefaultValue(null)]
	public override string Text
	{
		get
		{
			// Text is held in a private field and does not go through base.Text, so the strip is
			// invalidated here itself to redraw the tab caption and refresh accessibility.
			return this.text;
		}

		set
		{
			if (this.text == value)
				return;

			this.text = value;

			if (this.TabStrip != null)
				this.TabStrip.Invalidate(InvalidationLevels.Border | InvalidationLevels.Tabs, InvalidationTypes.RenderAndAccessibility);
		}
	}

	/// <summary>Gets or sets the text to use for a ToolTip.</summary>
	/// <returns>The text to use for a ToolTip.  The default value is a <c>null</c> reference.</returns>
	[Category("Appearance")]
	[Description("The tool tip text for the page.")]
	[Localizable(true)]
	[DefaultValue(null)]
	public string ToolTipText
	{
		get
		{
			return this.tooltipText;
		}

		set
		{
			// The tooltip is stored only; no invalidation is needed because it is read when the
			// tooltip is shown.
			this.tooltipText = value;
		}
	}

	/// <summary>
	/// Gets a value that indicates whether the associated <see cref="UIElement" />
	/// tree should use the graphics object from drawing Windows Forms controls when
	/// measuring itself.
	/// </summary>
	/// <value>
	/// True if the associated <see cref="UIElement" /> tree should use the graphics
	/// object from drawing Windows Forms controls when measuring itself; otherwise,
	/// false.  The default is false.
	/// </value>
	protected override bool UseControlGraphicsForMeasure
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Gets a value that indicates whether the associated <see cref="UIElement" />
	/// tree should use extended double buffering when rendering onscreen.
	/// </summary>
	/// <value>
	/// True to use extended double buffering; otherwise, false.  The default is false.
	/// </value>
	protected override bool UseExtendedDoubleBuffering
	{
		get
		{
			return false;
		}
	}

	/// <summary>Gets a value indicating whether the control and all its parent controls are displayed.</summary>
	/// <returns>
	/// True if the control and all its parent controls are displayed; otherwise, false.
	/// </returns>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public new bool Visible
	{
		get 
		{
			return base.Visible;
		}
		
		set
		{
			base.Visible = value;
		}
	}
}
