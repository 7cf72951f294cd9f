/*
 * Builds the filter controls for a completion session. It sorts the session's CompletionFilter
 * objects by display mode into toggle buttons, shown in a bar docked at the top, and tabs, shown
 * in a strip docked at the bottom. It then sizes itself to the sum of the child heights. Clicking
 * a toggle button flips that filter's IsActive, while selecting a tab makes its filter the only
 * active tab filter. Either change then calls session.ApplyFilters, and ActivateFilter drives the
 * same two paths from code. The constructor must run CategorizeFilters before CreateChildControls,
 * because the child controls are built from the lists it fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.Internal;

internal class CompletionFilterBar : DpiAwareControl
{
	/// <summary>
	/// Lays out FilterToggleButton elements in one horizontal row and shows the tooltip of the
	/// button under the mouse.
	/// </summary>
	private class ToggleButtonBar : UIControl
	{
		/// <summary>
		/// When per-monitor scaling is required, this message is swallowed. The owning
		/// CompletionFilterBar.DpiScaleChanged then recomputes this control's height.
		/// </summary>
		private const int WM_DPICHANGED_BEFOREPARENT = 0x02E2;

		private ToolTip toolTip;

		/// <summary>
		/// Last button whose tooltip was applied, so moving within one button does not reset the
		/// tooltip.
		/// </summary>
		private FilterToggleButton hoveredButton;

		private int ButtonSpacing => this.ScaleLogicalValue(1);

		private int BarPadding => this.ScaleLogicalValue(2);

		internal IWindowsColorScheme ColorScheme { get; set; }

		public ToggleButtonBar()
		{
			ColorScheme = WindowsColorScheme.WindowsDefault;
			Dock = DockStyle.Top;
			toolTip = new ToolTip();
			toolTip.ShowAlways = true;
			TabStop = false;
		}

		public void AddButton(FilterToggleButton button)
		{
			((ILogicalTreeNode)this).Children.Add(button);
		}

		/// <summary>
		/// Buttons go left to right with ButtonSpacing between them and 3 extra pixels wherever
		/// GroupName changes. Y starts below the one-pixel top border plus padding. Example at
		/// scale 1 (padding 2, spacing 1) with buttons 22 wide in groups A, A, B: x is 2, then 25,
		/// then 48 + 3 = 51.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize)
		{
			int x = BarPadding;
			int y = 1 + BarPadding;
			int height = finalSize.Height - 1 - 2 * BarPadding;
			IList children = ((ILogicalTreeNode)this).Children;
			string groupName = null;
			for (int i = 0; i < children.Count; i++)
			{
				FilterToggleButton button = (FilterToggleButton)children[i];
				CompletionFilter filter = button.Filter;
				if (i > 0 && filter.GroupName != groupName)
				{
					x += 3;
				}
				groupName = filter.GroupName;
				button.Arrange(new Rectangle(x, y, button.DesiredSize.Width, height));
				x += button.DesiredSize.Width + ButtonSpacing;
			}
			return finalSize;
		}

		protected override IList CreateChildren()
		{
			return new UIElementCollection(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (toolTip != null)
				{
					toolTip.Dispose();
				}
				toolTip = null;
				hoveredButton = null;
			}
			base.Dispose(disposing);
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			// Measuring outside a layout pass needs its own Graphics, disposed in the finally
			// block.
			Graphics graphics = CreateGraphics();
			try
			{
				Measure(graphics, proposedSize);
				return DesiredSize;
			}
			finally
			{
				graphics?.Dispose();
			}
		}

		/// <summary>
		/// Width is the sum of button widths plus padding on both sides, and height is the tallest
		/// button plus the top border line plus padding. Spacing and group gaps are not added.
		/// Example at scale 1 with 22×22 buttons: height is 22 + 1 + 4 = 27.
		/// </summary>
		protected override Size MeasureOverride(Graphics graphics, Size availableSize)
		{
			Size result = default(Size);
			foreach (object child in ((ILogicalTreeNode)this).Children)
			{
				FilterToggleButton button = (FilterToggleButton)child;
				button.Measure(graphics, availableSize);
				result.Width += button.DesiredSize.Width;
				result.Height = Math.Max(result.Height, button.DesiredSize.Height);
			}
			result.Width += 2 * BarPadding;
			result.Height += 1 + 2 * BarPadding;
			return result;
		}

		/// <summary>
		/// A click anywhere on the bar hands keyboard focus back to the session's view, so the bar
		/// does not keep it.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			CompletionFilterBar filterBar = Parent as CompletionFilterBar;
			if (filterBar == null)
			{
				return;
			}
			ICompletionSession session = filterBar.session;
			if (session != null)
			{
				session.View.Focus(FocusState.Programmatic);
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (toolTip != null)
			{
				toolTip.SetToolTip(this, null);
			}
			hoveredButton = null;
		}

		/// <summary>
		/// The tooltip is attached to the whole bar control, so hover changes between buttons are
		/// tracked by hit-testing each mouse move.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (toolTip == null || DesignMode)
			{
				return;
			}
			FilterToggleButton previousButton = hoveredButton;
			IUIElement element = ((QuaneniaSoftware.UI.WinForms.Controls.HitTestResult)((IUIElement)this).HitTestRecursive(new PointHitTestParameters(new Point(e.X, e.Y)))).Element;
			hoveredButton = element as FilterToggleButton;
			if (hoveredButton != null)
			{
				// Returning here keeps the current tooltip instead of setting it again for the
				// same button.
				if (hoveredButton == previousButton)
				{
					return;
				}
				// Only string tooltips are shown. Any other object, or an empty string, clears the
				// tooltip below.
				string text = GetToolTip(hoveredButton.Filter) as string;
				if (!string.IsNullOrEmpty(text))
				{
					toolTip.SetToolTip(this, text);
					return;
				}
			}
			hoveredButton = null;
			toolTip.SetToolTip(this, null);
		}

		protected override void OnRender(PaintEventArgs e)
		{
			// The background is a 50% mix of Window and Control, the same tone FilterTab uses for
			// the selected tab.
			Color color = UIColor.FromMix(ColorScheme.GetKnownColor(KnownColor.Window), ColorScheme.GetKnownColor(KnownColor.Control), 0.5).ToColor();
			SolidColorBackgroundFill.Draw(e.Graphics, DisplayRectangle, color);
			// On dark schemes the lighter control color is used so the top border stays visible.
			Color borderColor = ColorScheme.GetKnownColor(DrawingExtensions.IsDarkColorScheme(ColorScheme.Intent) ? KnownColor.ControlLight : KnownColor.ControlDark);
			SimpleBorder.Draw(e.Graphics, DisplayRectangle, SimpleBorderStyle.Solid, borderColor, Sides.Top);
		}

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_DPICHANGED_BEFOREPARENT && DpiHelper.IsPerMonitorScalingRequired)
			{
				m.Result = IntPtr.Zero;
				return;
			}
			base.WndProc(ref m);
		}
	}

	/// <summary>
	/// Lays out FilterTab elements left to right and keeps a single selected index. The owning bar
	/// listens to SelectedIndexChanged to update the tab filters.
	/// </summary>
	private class FilterTabStrip : UIControl
	{
		private const int WM_DPICHANGED_BEFOREPARENT = 0x02E2;

		/// <summary>
		/// -1 means no tab is selected.
		/// </summary>
		private int selectedIndex;

		private ToolTip toolTip;

		private FilterTab hoveredTab;

		public event EventHandler SelectedIndexChanged;

		public FilterTabStrip()
		{
			selectedIndex = -1;
			ColorScheme = WindowsColorScheme.WindowsDefault;
			Dock = DockStyle.Bottom;
			TabStop = false;
			toolTip = new ToolTip();
			toolTip.ShowAlways = true;
		}

		internal IWindowsColorScheme ColorScheme { get; set; }

		private int TabIndent => this.ScaleLogicalValue(4);

		public void AddTab(FilterTab tab)
		{
			((ILogicalTreeNode)this).Children.Add(tab);
		}

		/// <summary>
		/// Tabs are packed edge to edge from TabIndent and each one takes the full strip height.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize)
		{
			int x = TabIndent;
			int count = TabCount;
			for (int i = 0; i < count; i++)
			{
				FilterTab tab = GetTab(i);
				tab.Arrange(new Rectangle(x, 0, tab.DesiredSize.Width, finalSize.Height));
				x += tab.DesiredSize.Width;
			}
			return finalSize;
		}

		protected override IList CreateChildren()
		{
			return new UIElementCollection(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (toolTip != null)
				{
					toolTip.Dispose();
				}
				toolTip = null;
				hoveredTab = null;
			}
			base.Dispose(disposing);
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			Graphics graphics = CreateGraphics();
			try
			{
				Measure(graphics, proposedSize);
				return DesiredSize;
			}
			finally
			{
				graphics?.Dispose();
			}
		}

		public FilterTab GetTab(int index)
		{
			return ((ILogicalTreeNode)this).Children[index] as FilterTab;
		}

		/// <summary>
		/// Width is 2 × TabIndent plus all tab widths, and height is the tallest tab. Walking from
		/// the last tab does not change the sum. Example at scale 1 with tabs 60 and 45 wide: 8 +
		/// 105 = 113.
		/// </summary>
		protected override Size MeasureOverride(Graphics graphics, Size availableSize)
		{
			int index = TabCount - 1;
			Size result = new Size(2 * TabIndent, 0);
			while (index >= 0)
			{
				FilterTab tab = GetTab(index);
				tab.Measure(graphics, availableSize);
				result.Width += tab.DesiredSize.Width;
				result.Height = Math.Max(result.Height, tab.DesiredSize.Height);
				index--;
			}
			return result;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			CompletionFilterBar filterBar = Parent as CompletionFilterBar;
			if (filterBar == null)
			{
				return;
			}
			ICompletionSession session = filterBar.session;
			if (session != null)
			{
				session.View.Focus(FocusState.Programmatic);
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (toolTip != null)
			{
				toolTip.SetToolTip(this, null);
			}
			hoveredTab = null;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (toolTip == null || DesignMode)
			{
				return;
			}
			FilterTab previousTab = hoveredTab;
			IUIElement element = ((QuaneniaSoftware.UI.WinForms.Controls.HitTestResult)((IUIElement)this).HitTestRecursive(new PointHitTestParameters(new Point(e.X, e.Y)))).Element;
			hoveredTab = element as FilterTab;
			if (hoveredTab != null)
			{
				if (hoveredTab == previousTab)
				{
					return;
				}
				string text = GetToolTip(hoveredTab.Filter) as string;
				if (!string.IsNullOrEmpty(text))
				{
					toolTip.SetToolTip(this, text);
					return;
				}
			}
			hoveredTab = null;
			toolTip.SetToolTip(this, null);
		}

		protected override void OnRender(PaintEventArgs e)
		{
			SolidColorBackgroundFill.Draw(e.Graphics, DisplayRectangle, ColorScheme.GetKnownColor(KnownColor.Control));
			Color borderColor = ColorScheme.GetKnownColor(DrawingExtensions.IsDarkColorScheme(ColorScheme.Intent) ? KnownColor.ControlLight : KnownColor.ControlDark);
			SimpleBorder.Draw(e.Graphics, DisplayRectangle, SimpleBorderStyle.Solid, borderColor, Sides.Top);
		}

		public int SelectedIndex
		{
			get
			{
				return selectedIndex;
			}
			set
			{
				// Assigning the same index does nothing, so SelectedIndexChanged fires only on a
				// real change. No range check is made.
				if (selectedIndex == value)
				{
					return;
				}
				selectedIndex = value;
				// Repaints first so the new selection highlight is drawn, then notifies listeners.
				Invalidate();
				SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public FilterTab SelectedTab
		{
			get
			{
				if (selectedIndex == -1)
				{
					return null;
				}
				return GetTab(selectedIndex);
			}
			// A tab that is not in the strip gives -1 from IndexOf, which clears the selection.
			set
			{
				SelectedIndex = ((ILogicalTreeNode)this).Children.IndexOf(value);
			}
		}

		public int TabCount => ((ILogicalTreeNode)this).Children.Count;

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_DPICHANGED_BEFOREPARENT && DpiHelper.IsPerMonitorScalingRequired)
			{
				m.Result = IntPtr.Zero;
				return;
			}
			base.WndProc(ref m);
		}
	}

	/// <summary>
	/// A single tab for a tab filter. Measuring and rendering read the font and the selection from
	/// the owning FilterTabStrip, so the tab must be added to one first.
	/// </summary>
	private class FilterTab : UIElement
	{
		internal IWindowsColorScheme ColorScheme { get; set; }

		public CompletionFilter Filter { get; private set; }

		public FilterTab(CompletionFilter filter)
		{
			ColorScheme = WindowsColorScheme.WindowsDefault;
			if (filter != null)
			{
				Filter = filter;
				return;
			}
			throw new ArgumentNullException("filter");
		}

		public FilterTabStrip OwnerStrip => ((ILogicalTreeNode)this).Parent as FilterTabStrip;

		/// <summary>
		/// Content that is not a string is shown as empty text.
		/// </summary>
		public string Text => Filter.Content as string ?? string.Empty;

		/// <summary>
		/// The tab is its text size plus 20 logical pixels across and 10 down.
		/// </summary>
		protected override Size MeasureOverride(Graphics graphics, Size availableSize)
		{
			FilterTabStrip strip = OwnerStrip;
			using StringFormat stringFormat = DrawingHelper.GetStringFormat(StringAlignment.Center, StringAlignment.Center, StringTrimming.None, false, false);
			Size textSize = DrawingHelper.MeasureString(graphics, Text, strip.Font, stringFormat);
			return new Size(textSize.Width + this.ScaleLogicalValue(20), textSize.Height + this.ScaleLogicalValue(10));
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Selecting through the strip raises SelectedIndexChanged, which activates this tab's
			// filter and re-applies the filters.
			OwnerStrip.SelectedTab = this;
		}

		protected override void OnRender(PaintEventArgs e)
		{
			FilterTabStrip strip = OwnerStrip;
			bool isSelected = strip.SelectedTab == this;
			Rectangle bounds = Bounds;
			// Shrinks the drawn area by one pixel in height, never below 1.
			bounds.Height = Math.Max(1, bounds.Height - 1);
			if (isSelected)
			{
				Color color = UIColor.FromMix(ColorScheme.GetKnownColor(KnownColor.Window), ColorScheme.GetKnownColor(KnownColor.Control), 0.5).ToColor();
				SolidColorBackgroundFill.Draw(e.Graphics, bounds, color);
				Color borderColor = ColorScheme.GetKnownColor(DrawingExtensions.IsDarkColorScheme(ColorScheme.Intent) ? KnownColor.ControlLight : KnownColor.ControlDark);
				// The selected tab gets a border on the left, right and bottom only.
				SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Solid, borderColor, Sides.Left | Sides.Right | Sides.Bottom);
			}
			using StringFormat stringFormat = DrawingHelper.GetStringFormat(StringAlignment.Center, StringAlignment.Center, StringTrimming.None, false, false);
			DrawingHelper.DrawString(e.Graphics, Text, strip.Font, ColorScheme.GetKnownColor(KnownColor.WindowText), bounds, stringFormat);
		}
	}

	/// <summary>
	/// A single toggle button for a toggle filter. It reads its font from the owning
	/// ToggleButtonBar, so it must be added to one before measuring or rendering.
	/// </summary>
	private class FilterToggleButton : UIElement
	{
		internal IWindowsColorScheme ColorScheme { get; set; }

		public CompletionFilter Filter { get; private set; }

		public FilterToggleButton(CompletionFilter filter)
		{
			ColorScheme = WindowsColorScheme.WindowsDefault;
			if (filter != null)
			{
				Filter = filter;
				return;
			}
			throw new ArgumentNullException("filter");
		}

		/// <summary>
		/// Makes hover and press changes repaint the button, which OnRender needs for its hover
		/// tint.
		/// </summary>
		protected override bool InvalidateOnMouseEvents => true;

		protected override Size MeasureOverride(Graphics graphics, Size availableSize)
		{
			ToggleButtonBar bar = OwnerBar;
			Size result = default(Size);
			// Only 16×16 images are scaled for DPI, and any other image keeps its pixel size. Text
			// is measured in the bar's font.
			if (Filter.Content is Image image)
			{
				Size defaultImageSize = new Size(16, 16);
				result = ((image.Size == defaultImageSize) ? DpiHelper.GetScaledImageSize(image, DpiScaleFactor) : image.Size);
			}
			else if (Filter.Content is string text && !string.IsNullOrEmpty(text))
			{
				using StringFormat stringFormat = DrawingHelper.GetStringFormat(StringAlignment.Center, StringAlignment.Center, StringTrimming.None, false, false);
				result = DrawingHelper.MeasureString(graphics, text, bar.Font, stringFormat);
			}
			// Padding is added even when there is no content, so an empty filter still measures
			// 6×6 at scale 1.
			result.Width += this.ScaleLogicalValue(6);
			result.Height += this.ScaleLogicalValue(6);
			return result;
		}

		protected override void OnRender(PaintEventArgs e)
		{
			Rectangle bounds = Bounds;
			// Active or hovered buttons get a 25% tint toward HotTrack. Only active ones also get
			// the HotTrack border.
			if (Filter.IsActive || ((IInputElement)this).IsMouseDirectlyOver)
			{
				UIColor mixedColor = UIColor.FromMix(ColorScheme.GetKnownColor(KnownColor.Window), ColorScheme.GetKnownColor(KnownColor.HotTrack), 0.25);
				Color color = mixedColor.ToColor();
				SolidColorBackgroundFill.Draw(e.Graphics, Bounds, color);
			}
			if (Filter.IsActive)
			{
				SimpleBorder.Draw(e.Graphics, Bounds, SimpleBorderStyle.Solid, ColorScheme.GetKnownColor(KnownColor.HotTrack));
			}
			if (Filter.Content is Image image)
			{
				// Uses the same size rule as MeasureOverride so the image is centered within the
				// measured bounds.
				Size imageSize = (image.Size == new Size(16, 16)) ? DpiHelper.GetScaledImageSize(image, DpiScaleFactor) : image.Size;
				DrawingHelper.DrawImage(e.Graphics, image, bounds.X + (bounds.Width - imageSize.Width) / 2, bounds.Y + (bounds.Height - imageSize.Height) / 2, imageSize.Width, imageSize.Height, 1f, RotateFlipType.RotateNoneFlipNone);
				return;
			}
			if (!(Filter.Content is string text) || string.IsNullOrEmpty(text))
			{
				return;
			}
			StringFormat stringFormat = DrawingHelper.GetStringFormat(StringAlignment.Center, StringAlignment.Center, StringTrimming.None, false, false);
			try
			{
				DrawingHelper.DrawString(e.Graphics, text, OwnerBar.Font, ColorScheme.GetKnownColor(KnownColor.ControlText), bounds, stringFormat);
			}
			finally
			{
				stringFormat?.Dispose();
			}
		}

		public ToggleButtonBar OwnerBar => ((ILogicalTreeNode)this).Parent as ToggleButtonBar;
	}

	/// <summary>
	/// The single AllTab filter. CreateTabStrip requires it whenever any tab filter exists.
	/// </summary>
	private CompletionFilter allTabFilter;

	private List<CompletionFilter> toggleButtonFilters;

	private IntelliPromptCompletionList completionList;

	private ICompletionSession session;

	/// <summary>
	/// Tab filters in session order, including allTabFilter.
	/// </summary>
	private List<CompletionFilter> tabFilters;

	private readonly IWindowsColorScheme colorScheme;

	private IWindowsColorScheme ColorScheme => colorScheme;

	public CompletionFilterBar(ICompletionSession session, IntelliPromptCompletionList completionList)
	{
		toggleButtonFilters = new List<CompletionFilter>();
		tabFilters = new List<CompletionFilter>();
		if (session == null)
		{
			throw new ArgumentNullException("session");
		}
		if (completionList != null)
		{
			this.session = session;
			this.completionList = completionList;
			// Takes the editor's color scheme when the session exposes a view and editor, and
			// otherwise the global renderer scheme.
			colorScheme = (session as IntelliPromptSessionBase)?.View?.SyntaxEditor?.GetColorScheme() ?? UIRendererManager.ColorScheme;
			CategorizeFilters();
			CreateChildControls();
			return;
		}
		throw new ArgumentNullException("completionList");
	}

	private Control CreateToggleButtonBar()
	{
		// Returns null when there are no toggle filters, so no bar is added. The docked bar gets
		// its width from the parent and its height from its own preferred size.
		if (toggleButtonFilters.Count > 0)
		{
			ToggleButtonBar bar = new ToggleButtonBar();
			bar.ColorScheme = ColorScheme;
			foreach (CompletionFilter item in toggleButtonFilters)
			{
				FilterToggleButton button = new FilterToggleButton(item);
				button.ColorScheme = ColorScheme;
				button.MouseDown += OnToggleButtonMouseDown;
				bar.AddButton(button);
			}
			bar.Height = bar.PreferredSize.Height;
			return bar;
		}
		return null;
	}

	/// <summary>
	/// Returns null when there are no tab filters. Throws when tab filters exist but none of them
	/// is the AllTab filter.
	/// </summary>
	private Control CreateTabStrip()
	{
		if (tabFilters.Count <= 0)
		{
			return null;
		}
		if (allTabFilter == null)
		{
			throw new ArgumentException(SR.GetString(SRName.ExNoAllTabFilter));
		}
		FilterTabStrip strip = new FilterTabStrip();
		strip.ColorScheme = ColorScheme;
		// The handler is attached before tabs are added, so selecting a tab inside the loop
		// already rewrites IsActive on every tab filter and applies the filters. Example with A
		// inactive, B active and C active: selecting B clears C, so C's check fails and the first
		// active filter wins.
		strip.SelectedIndexChanged += OnTabStripSelectedIndexChanged;
		for (int i = 0; i < tabFilters.Count; i++)
		{
			CompletionFilter filter = tabFilters[i];
			FilterTab tab = new FilterTab(filter);
			tab.ColorScheme = ColorScheme;
			strip.AddTab(tab);
			if (filter.IsActive)
			{
				strip.SelectedIndex = strip.TabCount - 1;
			}
		}
		strip.Height = strip.PreferredSize.Height;
		if (strip.SelectedIndex != -1)
		{
			return strip;
		}
		// When no filter was active, the first tab is activated and selected, which again runs the
		// handler and applies the filters.
		if (strip.TabCount > 0)
		{
			strip.GetTab(0).Filter.IsActive = true;
			strip.SelectedIndex = 0;
		}
		return strip;
	}

	/// <summary>
	/// Combines a filter's tooltip with its key gesture. With no gesture the tooltip is returned as
	/// is. With no tooltip only the gesture text followed by ", " is returned. A non-empty string
	/// tooltip gets the gesture text on a new line. Any other tooltip object is returned without
	/// the gesture.
	/// </summary>
	private static object GetToolTip(CompletionFilter filter)
	{
		object toolTip = filter.ToolTip;
		if (filter.KeyGesture == null)
		{
			return toolTip;
		}
		string keyGestureText = $"{filter.KeyGesture}, ";
		if (toolTip == null)
		{
			return keyGestureText;
		}
		if (toolTip is string text && !string.IsNullOrEmpty(text))
		{
			return text + Environment.NewLine + keyGestureText;
		}
		return toolTip;
	}

	private void CreateChildControls()
	{
		// The bar is added before the strip. ActivateFilter relies on this, looking for the bar at
		// index 0 and the strip at the last index.
		Control toggleButtonBar = CreateToggleButtonBar();
		if (toggleButtonBar != null)
		{
			Controls.Add(toggleButtonBar);
		}
		Control tabStrip = CreateTabStrip();
		if (tabStrip != null)
		{
			Controls.Add(tabStrip);
		}
		// Fixes this control's height once the children exist. DpiScaleChanged recomputes it
		// later.
		Height = PreferredSize.Height;
	}

	private void CategorizeFilters()
	{
		// Entries that are not CompletionFilter are skipped, and display modes other than the
		// three handled leave a filter unshown. A second AllTab filter throws.
		foreach (ICompletionFilter item in (IEnumerable<ICompletionFilter>)session.Filters)
		{
			CompletionFilter filter = item as CompletionFilter;
			if (filter == null)
			{
				continue;
			}
			switch (filter.DisplayMode)
			{
			case CompletionFilterDisplayMode.AllTab:
				if (allTabFilter != null)
				{
					throw new ArgumentException(SR.GetString(SRName.ExOneAllTabFilter));
				}
				allTabFilter = filter;
				tabFilters.Add(filter);
				break;
			case CompletionFilterDisplayMode.ToggleButton:
				toggleButtonFilters.Add(filter);
				break;
			case CompletionFilterDisplayMode.Tab:
				tabFilters.Add(filter);
				break;
			}
		}
	}

	private void OnTabStripSelectedIndexChanged(object sender, EventArgs e)
	{
		// Makes the selected tab's filter the only active tab filter and leaves toggle filters
		// untouched. A cleared selection (-1) changes nothing.
		if (!(sender is FilterTabStrip strip))
		{
			return;
		}
		CompletionFilter selectedFilter = strip.SelectedTab?.Filter;
		if (selectedFilter == null)
		{
			return;
		}
		foreach (CompletionFilter item in tabFilters)
		{
			item.IsActive = item == selectedFilter;
		}
		session.ApplyFilters();
	}

	private void OnToggleButtonMouseDown(object sender, MouseEventArgs e)
	{
		if (!(sender is FilterToggleButton))
		{
			return;
		}
		FilterToggleButton button = sender as FilterToggleButton;
		ToggleFilter(button);
	}

	/// <summary>
	/// Flips one toggle filter and re-applies all filters. Toggle buttons work independently of
	/// each other.
	/// </summary>
	private void ToggleFilter(FilterToggleButton button)
	{
		CompletionFilter filter = button.Filter;
		if (filter != null)
		{
			filter.IsActive = !filter.IsActive;
			session.ApplyFilters();
		}
	}

	/// <summary>
	/// Looks for the filter among the toggle buttons first, then among the tabs, and returns false
	/// if it is shown in neither. For a toggle filter each call flips it, so calling twice turns it
	/// off again.
	/// </summary>
	public bool ActivateFilter(ICompletionFilter filter)
	{
		if (Controls.Count <= 0)
		{
			return false;
		}
		if (Controls[0] is ToggleButtonBar toggleButtonBar)
		{
			foreach (object child in ((ILogicalTreeNode)toggleButtonBar).Children)
			{
				if (child is FilterToggleButton button && button.Filter == filter)
				{
					ToggleFilter(button);
					// Explicit repaint, since this change did not come from a mouse event on the
					// button.
					button.Invalidate();
					return true;
				}
			}
		}
		// With only a toggle bar present, the last control is that bar, so the result is false.
		if (!(Controls[Controls.Count - 1] is FilterTabStrip tabStrip))
		{
			return false;
		}
		foreach (object child in ((ILogicalTreeNode)tabStrip).Children)
		{
			if (child is FilterTab tab && tab.Filter == filter)
			{
				// If this tab is already selected the index does not change, so no event fires,
				// but true is still returned.
				tabStrip.SelectedTab = tab;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Child heights were fixed from preferred sizes, so they and this control's height are
	/// recomputed for the new scale.
	/// </summary>
	protected override void DpiScaleChanged(SizeF scale)
	{
		base.DpiScaleChanged(scale);
		foreach (Control control in Controls)
		{
			ToggleButtonBar toggleButtonBar = control as ToggleButtonBar;
			if (toggleButtonBar != null)
			{
				toggleButtonBar.Height = toggleButtonBar.PreferredSize.Height;
			}
			if (control is FilterTabStrip tabStrip)
			{
				tabStrip.Height = tabStrip.PreferredSize.Height;
			}
		}
		Height = PreferredSize.Height;
	}

	/// <summary>
	/// Width is the widest child and height is the sum of child heights, ignoring proposedSize.
	/// With no children the result is 0×0.
	/// </summary>
	public override Size GetPreferredSize(Size proposedSize)
	{
		Size result = default(Size);
		foreach (Control control in Controls)
		{
			result.Width = Math.Max(result.Width, control.PreferredSize.Width);
			result.Height += control.PreferredSize.Height;
		}
		return result;
	}
}
