using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Padding = QuaneniaSoftware.UI.WinForms.Drawing.Padding;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>Represents a panel in the status bar.</summary>
	[TypeConverter(typeof(StatusBarPanelConverter))]
	public class StatusBarPanel : UIElement
	{
		private StatusBarPanelAutoSize autoSize;

		private BackgroundFill backgroundFill;

		private SimpleBorder border;

		private string key;

		private Point lastMouseUpLocation;

		private DateTime lastMouseUpTime;

		private int minimumWidth;

		private int sequenceMouseUpCount;

		private Padding padding;

		private object tag;

		private string toolTip;

		private int width;

		/// <summary>Gets or sets the auto size style to apply to the panel.</summary>
		/// <value>The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarPanelAutoSize" /> style to apply to the panel.</value>
		[Category("Behavior")]
		[DefaultValue(StatusBarPanelAutoSize.None)]
		[Description("The auto-size style to apply to the panel.")]
		public StatusBarPanelAutoSize AutoSize
		{
			get
			{
				return this.autoSize;
			}
			set
			{
				if (this.autoSize == value)
				{
					return;
				}
				this.autoSize = value;
				StatusBar statusBar = this.StatusBar;
				if (statusBar == null)
				{
					return;
				}
				statusBar.Invalidate(InvalidationLevels.All, InvalidationTypes.RepaintAndMeasure);
			}
		}

		/// <summary>Gets or sets the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarPanel.BackgroundFill" /> to use for the background of the panel.</summary>
		/// <value>A <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarPanel.BackgroundFill" /> that represents the background of the panel.</value>
		[Category("Appearance")]
		[Description("The BackgroundFill to use for the background of the panel.")]
		public BackgroundFill BackgroundFill
		{
			get
			{
				return this.backgroundFill;
			}
			set
			{
				if (this.backgroundFill == value)
				{
					return;
				}
				if (this.backgroundFill != null)
				{
					this.backgroundFill.PropertyChanged -= new EventHandler(this.NotifyPropertyChanged);
				}
				this.backgroundFill = value;
				if (this.backgroundFill != null)
				{
					this.backgroundFill.PropertyChanged += new EventHandler(this.NotifyPropertyChanged);
				}
				base.Invalidate(InvalidationLevels.All, InvalidationTypes.Repaint);
			}
		}

		/// <summary>Returns whether the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarPanel.BackgroundFill" /> property should be persisted.</summary>
		/// <returns>
		///   <c>true</c> if the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarPanel.BackgroundFill" /> property should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeBackgroundFill()
		{
			return this.BackgroundFill != null;
		}

		/// <summary>Resets the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarPanel.BackgroundFill" /> property to its default value.</summary>
		public virtual void ResetBackgroundFill()
		{
			this.BackgroundFill = null;
		}

		/// <summary>Gets or sets a <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarPanel.Border" /> that indicates the border for the panel.</summary>
		/// <value>A <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarPanel.Border" /> that indicates the type of border for the panel.</value>
		[Category("Appearance")]
		[Description("A SimpleBorder that indicates the type of border for the panel.")]
		public SimpleBorder Border
		{
			get
			{
				return this.border;
			}
			set
			{
				if (this.border == value)
				{
					return;
				}
				if (this.border != null)
				{
					this.border.PropertyChanged -= new EventHandler(this.NotifyPropertyChanged);
				}
				this.border = value;
				if (this.border != null)
				{
					this.border.PropertyChanged += new EventHandler(this.NotifyPropertyChanged);
				}
				base.Invalidate(InvalidationLevels.All, InvalidationTypes.Repaint);
			}
		}

		/// <summary>Returns whether the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarPanel.Border" /> property should be persisted.</summary>
		/// <returns>
		///   <c>true</c> if the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarPanel.Border" /> property should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeBorder()
		{
			return this.Border != null;
		}

		/// <summary>Resets the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarPanel.Border" /> property to its default value.</summary>
		public virtual void ResetBorder()
		{
			this.Border = null;
		}

		/// <summary>Gets a value indicating whether pressing down the mouse button captures the mouse.</summary>
		/// <value><c>true</c> if pressing down the mouse button captures the mouse; otherwise, <c>false</c>.</value>
		protected override bool CaptureMouseWhenPressed
		{
			get
			{
				return true;
			}
		}

		/// <summary>Gets or sets the key of the panel.</summary>
		/// <value>A <see cref="T:System.String" /> that represents the key for the panel.</value>
		[Category("Data")]
		[DefaultValue((string)null)]
		[Description("The key of the panel.")]
		public string Key
		{
			get
			{
				return this.key;
			}
			set
			{
				this.key = value;
			}
		}

		/// <summary>Gets or sets the minimum width for the panel.</summary>
		/// <value>The minimum width for the panel.</value>
		[Category("Appearance")]
		[DefaultValue(10)]
		[Description("The minimum width for the panel.")]
		public int MinimumWidth
		{
			get
			{
				// Stored in unscaled units and scaled on read, so the value follows DPI changes of
				// the bar.
				return DpiHelper.ScaleInt32(this.minimumWidth, this.GetScaleFactor());
			}
			set
			{
				// The value is converted back to unscaled units before comparing, so equal-looking
				// values at another DPI may still count as a change.
				int unscaledMinimumWidth = DpiHelper.DescaleInt32(value, this.GetScaleFactor());
				if (this.minimumWidth == unscaledMinimumWidth)
				{
					return;
				}
				this.minimumWidth = unscaledMinimumWidth;
				StatusBar statusBar = this.StatusBar;
				if (statusBar == null)
				{
					return;
				}
				statusBar.Invalidate(InvalidationLevels.All, InvalidationTypes.RepaintAndMeasure);
			}
		}

		/// <summary>Notifies the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarPanel" /> that a mouse button was released.</summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs" /> that contains the event data.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			StatusBar statusBar;
			// The click is decided before base handling, because base.OnMouseUp may release
			// capture; a click needs the release inside the bounds while this panel holds the
			// capture.
			bool isClick = base.Bounds.Contains(e.X, e.Y) ? this.IsMouseCaptured : false;
			base.OnMouseUp(e);
			// Releases closer together than the system double-click time count as one sequence, so
			// the count gives single, double and triple clicks.
			if (DateTime.Now.Subtract(this.lastMouseUpTime) < new TimeSpan(0, 0, 0, 0, SystemInformation.DoubleClickTime))
			{
				this.sequenceMouseUpCount++;
			}
			else
			{
				this.sequenceMouseUpCount = 1;
			}
			if (this.sequenceMouseUpCount > 1)
			{
				// A follow-up release only continues the sequence if it lands within the system
				// double-click rectangle centred on the last release; for example a 4x4 area spans
				// 2 pixels either side.
				Rectangle rectangle = new Rectangle(this.lastMouseUpLocation.X - SystemInformation.DoubleClickSize.Width / 2, this.lastMouseUpLocation.Y - SystemInformation.DoubleClickSize.Height / 2, SystemInformation.DoubleClickSize.Width, SystemInformation.DoubleClickSize.Height);
				if (!rectangle.Contains(e.X, e.Y))
				{
					this.sequenceMouseUpCount = 1;
				}
			}
			// The time and point are recorded on every release, even non-clicks, so the next
			// release is compared with this one.
			this.lastMouseUpTime = DateTime.Now;
			this.lastMouseUpLocation = new Point(e.X, e.Y);
			if (isClick)
			{
				statusBar = this.StatusBar;
				if (statusBar == null)
				{
					return;
				}
				// The click event carries the sequence count, so handlers tell a double click by a
				// count of 2.
				statusBar.RaiseStatusBarPanelClickEvent(new StatusBarPanelMouseEventArgs(this, e.Button, this.sequenceMouseUpCount, e.X, e.Y, e.Delta));
			}
		}

		/// <summary>Gets or sets whether the panel is visible.</summary>
		/// <value><c>true</c> if the panel is visible; otherwise, <c>false</c>.</value>
		[Category("Appearance")]
		[DefaultValue(true)]
		[Description("Whether the panel is visible.")]
		public bool Visible
		{
			get
			{
				// Only Visible counts as visible; any other visibility value reads as false.
				return ((IUIElement)this).Visibility == QuaneniaSoftware.UI.WinForms.Controls.Visibility.Visible;
			}
			set
			{
				// Hiding uses Collapsed, so a hidden panel takes no space and the bar is
				// re-measured.
				QuaneniaSoftware.UI.WinForms.Controls.Visibility visibility = value ? QuaneniaSoftware.UI.WinForms.Controls.Visibility.Visible : QuaneniaSoftware.UI.WinForms.Controls.Visibility.Collapsed;
				if (((IUIElement)this).Visibility == visibility)
				{
					return;
				}
				((IUIElement)this).Visibility = visibility;
				StatusBar statusBar = this.StatusBar;
				if (statusBar == null)
				{
					return;
				}
				statusBar.Invalidate(InvalidationLevels.All, InvalidationTypes.RepaintAndMeasure);
			}
		}

		/// <summary>Gets the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBar" /> that contains the control.</summary>
		/// <value>The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBar" /> that contains the control.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public StatusBar StatusBar
		{
			get
			{
				// A panel's logical parent is a container whose parent is the bar; if either is
				// missing, the result is null.
				return ((ILogicalTreeNode)this).Parent?.Parent as StatusBar;
			}
		}

		/// <summary>Gets or sets the object that contains data about the panel.</summary>
		/// <value>An <see cref="T:System.Object" /> containing data about the panel. The default is <c>null</c>.</value>
		[Category("Data")]
		[DefaultValue((string)null)]
		[Description("The object that contains user-defined data about the object.")]
		[TypeConverter(typeof(StringConverter))]
		public object Tag
		{
			get
			{
				return this.tag;
			}
			set
			{
				this.tag = value;
			}
		}

		/// <summary>Gets or sets the thickness of the padding between the panel borders and its contents.</summary>
		/// <value>A <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Padding" /> structure that represents the thickness of the padding around the panel.</value>
		[Category("Appearance")]
		[Description("A Padding that describes the padding of the panel.")]
		public Padding Padding
		{
			get
			{
				return this.padding;
			}
			set
			{
				if (this.padding == value)
				{
					return;
				}
				this.padding = value;
				StatusBar statusBar = this.StatusBar;
				if (statusBar == null)
				{
					return;
				}
				statusBar.Invalidate(InvalidationLevels.All, InvalidationTypes.RepaintAndMeasure);
			}
		}

		/// <summary>Returns whether the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarPanel.Padding" /> property should be persisted.</summary>
		/// <returns>
		///   <c>true</c> if the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarPanel.Padding" /> property should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializePadding()
		{
			// The default padding is 5 horizontal and 2 vertical; only other values are persisted.
			return !this.Padding.Equals(new Padding(5, 2, 5, 2));
		}

		/// <summary>Resets the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarPanel.Padding" /> property to its default value.</summary>
		public virtual void ResetPadding()
		{
			this.Padding = new Padding(5, 2, 5, 2);
		}

		/// <summary>Gets or sets the text that appears as a ToolTip for the panel.</summary>
		/// <value>A <see cref="T:System.String" /> that represents the ToolTip text for the panel.</value>
		[Category("Appearance")]
		[Description("The tool tip text for the panel.")]
		[DefaultValue((string)null)]
		[Localizable(true)]
		public string ToolTipText
		{
			get
			{
				return this.toolTip;
			}
			set
			{
				this.toolTip = value;
			}
		}

		/// <summary>Gets or sets the width of the panel.</summary>
		/// <value>The width of the panel.</value>
		[Category("Appearance")]
		[DefaultValue(100)]
		[Description("The width of the panel.")]
		public int Width
		{
			get
			{
				return DpiHelper.ScaleInt32(this.width, this.GetScaleFactor());
			}
			set
			{
				// Input is in current DPI pixels and stored unscaled; for example 150 at scale 1.5
				// is stored as 100.
				int unscaledWidth = DpiHelper.DescaleInt32(value, this.GetScaleFactor());
				if (this.width == unscaledWidth)
				{
					return;
				}
				this.width = unscaledWidth;
				StatusBar statusBar = this.StatusBar;
				if (statusBar == null)
				{
					return;
				}
				statusBar.Invalidate(InvalidationLevels.All, InvalidationTypes.RepaintAndMeasure);
			}
		}

		/// <summary>Initializes a new instance of the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarPanel" /> class.</summary>
		public StatusBarPanel()
		{
			this.autoSize = StatusBarPanelAutoSize.None;
			this.lastMouseUpTime = DateTime.Now;
			this.minimumWidth = 10;
			this.width = 100;
			// The reset methods set fields through the property setters, and with no bar attached
			// yet, they cannot invalidate anything.
			this.ResetBackgroundFill();
			this.ResetBorder();
			this.ResetPadding();
		}

		/// <summary>Sets the width without invalidating the status bar.</summary>
		/// <param name="value">The width.</param>
		internal void SetWidth(int value)
		{
			// Sets the stored width without invalidating, so the bar can assign widths during its
			// own layout without starting another layout pass.
			this.width = DpiHelper.DescaleInt32(value, this.GetScaleFactor());
		}

		/// <summary>Handles the event when a property of the status bar panel changes.</summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.EventArgs" /> instance containing the event data.</param>
		internal void NotifyPropertyChanged(object sender, EventArgs e)
		{
			// A border or background change needs only a repaint, since it does not alter the
			// measured size.
			StatusBar statusBar = this.StatusBar;
			if (statusBar == null)
			{
				return;
			}
			statusBar.Invalidate(InvalidationLevels.All, InvalidationTypes.Repaint);
		}

		/// <summary>
		/// A detached panel uses the unscaled factor, so Width and MinimumWidth round-trip
		/// unchanged before the panel joins a bar.
		/// </summary>
		private SizeF GetScaleFactor()
		{
			StatusBar statusBar = this.StatusBar;
			if (statusBar == null)
			{
				return DrawingHelper.UnscaledFactor;
			}
			return base.DpiScaleFactor;
		}
	}
}
