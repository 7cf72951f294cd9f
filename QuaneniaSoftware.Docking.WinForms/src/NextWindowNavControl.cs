/*
 * Shows a window switcher that lists recently accessed tool windows and document windows in
 * columns of up to 15 items and paints a detail panel for the selected one. Both groups share one
 * flat index space: the first toolCountResolved entries of tabbedMdiWindows are tool windows and
 * the rest are documents, and selectedIndex points into it. The first SelectWindow call fills that
 * array, the counts and the column counts, then sizes and places the form. Later keyboard, mouse
 * and SelectWindow calls only move selectedIndex and repaint. OnRender draws the columns and
 * raises the selection-changed event so handlers can fill in the description lines.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Docking;
using QuaneniaSoftware.Products.Docking;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using System;
using System.Windows.Forms;
using System.Drawing;

internal class NextWindowNavControl : UIControl {

	/// <summary>
	/// Bounds of the detail panel at the bottom of the form, set by ResetClientSize; OnRender uses
	/// it for the panel border, the header and the description lines.
	/// </summary>
	private Rectangle window;
	private readonly DockManager dockManager;
	/// <summary>
	/// Stays null until the first SelectWindow call fills it; no shown code rebuilds it after that.
	/// </summary>
	private TabbedMdiWindow[] tabbedMdiWindows;
	/// <summary>
	/// GetToolWindowBounds, GetDocumentWindowBounds and ResetClientSize use the literal 15 rather
	/// than this constant, so changing the column height means changing those places as well.
	/// </summary>
	private const int itemsPerColumnCount = 15;
	private const int widthPerItem = 175;
	/// <summary>
	/// Set in SelectWindow to (count - 1) / 15 + 1 when the group is shown, else 0; for example 0
	/// or 15 items give 1 column and 16 give 2.
	/// </summary>
	private int toolWindowColumnCount;
	private int documentWindowColumnCount;
	/// <summary>
	/// -1 means nothing is selected, and SelectTabbedMdiWindow then returns null.
	/// </summary>
	private int selectedIndex = -1;
	private int toolCountResolved;
	private int docCountResolved;

	/// <summary>
	/// Initializes a new instance of the <see cref="NextWindowNavControl"/> class.
	/// </summary>
	/// <param name="dockManager">The <see cref="DockManager"/> owner.</param>
	public NextWindowNavControl(DockManager dockManager) {
		this.dockManager = dockManager;
	}

	private int WidthPerItem {
		get { return DpiHelper.ScaleInt32(widthPerItem, this.DpiScaleFactor); }
	}

	/// <summary>
	/// Takes a flat index and subtracts toolCountResolved to get the position inside the document
	/// group; index -1 gives the group header. Document columns start right after the tool columns.
	/// At 100% scale with one tool column, toolWindowsWidth = 4 + (8 + 175) = 187, so local index
	/// 16 (column 1, row 1) lands at x = left + 187 + 183 + 8 = 378.
	/// </summary>
	private Rectangle GetDocumentWindowBounds(int index) {
		int toolWindowsWidth = this.MarginSmall + (this.MarginLarge + this.WidthPerItem) * this.toolWindowColumnCount;

		if (index == -1) {
			// Recent document windows header
			return new Rectangle(
				this.ClientRectangle.Left + toolWindowsWidth + this.MarginLarge,
				this.ClientRectangle.Top + this.MarginLarge,
				this.WidthPerItem,
				this.ItemHeight
			);
		}

		index -= this.toolCountResolved;
		// Row 0 is taken by the header, which is why the y offset below uses rowIndex + 1.
		int columnIndex = index / 15;
		int rowIndex = index % 15;

		return new Rectangle(
			this.ClientRectangle.Left + toolWindowsWidth + (this.MarginLarge + this.WidthPerItem) * columnIndex + this.MarginLarge,
			this.ClientRectangle.Top + this.MarginLarge + this.MarginSmall + this.ItemHeight * (rowIndex + 1),
			this.WidthPerItem,
			this.ItemHeight
		);
	}

	private Size GetImageSize() {
		// Falls back to 16x16 when the dock manager has no image list; the result is DPI-scaled.
		return DpiHelper.ScaleSize(this.dockManager.ImageList?.ImageSize ?? new Size(16, 16), this.DpiScaleFactor);
	}

	/// <summary>
	/// The argument is a column number across both groups: tool columns come first, then document
	/// columns. Only the last column of a group can be short: with 16 items, ((16 - 1) % 15) + 1 =
	/// 1. For an empty group this gives ((-1) % 15) + 1 = 0, because C# keeps the sign of the
	/// dividend, and the Left/Right loops skip columns reporting 0.
	/// </summary>
	private int GetItemsPerColumn(int index) {
		if (index >= this.toolWindowColumnCount) {
			index -= this.toolWindowColumnCount;
			if (index >= (this.documentWindowColumnCount - 1)) {
				return ((this.docCountResolved - 1) % itemsPerColumnCount) + 1; // The last column will likely have fewer
			}
			return itemsPerColumnCount;
		}
		else {
			if (index >= (this.toolWindowColumnCount - 1)) {
				return ((this.toolCountResolved - 1) % itemsPerColumnCount) + 1; // The last column will likely have fewer
			}
			return itemsPerColumnCount;
		}
	}

	/// <summary>
	/// Converts a column number to the flat index of its first item. With 20 tool windows (2 tool
	/// columns), column 2 starts at 20 and column 3 at 35.
	/// </summary>
	private int GetColumnStartIndex(int column) {
		if (column < this.toolWindowColumnCount)
			return column * itemsPerColumnCount;
		if (column == this.toolWindowColumnCount)
			return this.toolCountResolved;
		return this.toolCountResolved + (column - this.toolWindowColumnCount) * itemsPerColumnCount;
	}

	private int ItemHeight {
		// At 100% scale with 16-pixel images this is 16 + 2 * 2 = 20.
		get { return this.GetImageSize().Height + (2 * this.ItemPadding); }
	}

	private Rectangle GetToolWindowBounds(int index) {
		if (index == -1) {
			// Recent tool windows header
			return new Rectangle(
				this.ClientRectangle.Left + this.MarginSmall + this.MarginLarge,
				this.ClientRectangle.Top + this.MarginLarge,
				this.WidthPerItem,
				this.ItemHeight
			);
		}

		int columnIndex = index / 15;
		int rowIndex = index % 15;

		return new Rectangle(
			this.ClientRectangle.Left + this.MarginSmall + (this.MarginLarge + this.WidthPerItem) * columnIndex + this.MarginLarge,
			this.ClientRectangle.Top + this.MarginLarge + this.MarginSmall + this.ItemHeight * (rowIndex + 1),
			this.WidthPerItem,
			this.ItemHeight
		);
	}

	/// <summary>
	/// Tests every item in the same order they are painted and returns the first flat index whose
	/// bounds contain the point. Group headers are never matched.
	/// </summary>
	private int GetWindowIndexAt(Point point) {
		for (int index = 0; index < (this.toolCountResolved); index++) {
			Rectangle bounds = this.GetToolWindowBounds(index);
			if (bounds.Contains(point))
				return index;
		}
		for (int index = this.toolCountResolved; index < this.toolCountResolved + this.docCountResolved; index++) {
			Rectangle bounds = this.GetDocumentWindowBounds(index);
			if (bounds.Contains(point))
				return index;
		}
		return -1;
	}

	private int MarginLarge {
		get { return DpiHelper.ScaleInt32(8, this.DpiScaleFactor); }
	}

	/// <summary>
	/// With an owner, the form is centered over it and then pulled into the working area of its
	/// screen. Right and bottom are clamped before left and top, so a form larger than the screen
	/// ends up aligned to the left and top edges. Without an owner it only sets StartPosition,
	/// which affects placement only when the form is shown, and no clamping happens.
	/// </summary>
	private void KeepInScreen() {
		Form form = this.FindForm();
		if (form == null)
			return;
		if (form.Owner != null) {
			form.Location = new Point(
				form.Owner.Location.X + (form.Owner.Width - form.Width) / 2,
				form.Owner.Location.Y + (form.Owner.Height - form.Height) / 2
			);
		}
		else {
			form.StartPosition = FormStartPosition.CenterScreen;
			return;
		}
		Rectangle screen = Screen.FromControl(form).WorkingArea;
		Rectangle bounds = form.Bounds;
		if (bounds.Right > screen.Right)
			form.Location = new Point(screen.Right - form.Width, form.Location.Y);
		if (form.Location.X < screen.Left)
			form.Location = new Point(screen.Left, form.Location.Y);
		// Re-read because the horizontal correction may have moved the form.
		bounds = form.Bounds;
		if (bounds.Bottom > screen.Bottom)
			form.Location = new Point(form.Location.X, screen.Bottom - form.Height);
		if (form.Location.Y < screen.Top)
			form.Location = new Point(form.Location.X, screen.Top);
	}

	/// <summary>
	/// Sizes the form from the column counts and the taller group (capped at 15 rows). At least two
	/// columns of width are kept. At 100% scale with 3 tool windows and 5 documents: width = 4 + 2
	/// * 183 + 4 + 8 = 382 and height = 16 + 32 + (5 + 4) * 20 = 228. The extra four rows make room
	/// for the headers and the detail panel.
	/// </summary>
	private void ResetClientSize() {
		Form form = this.FindForm();
		if (form == null)
			return;
		int columnCount = Math.Max(2, toolWindowColumnCount + documentWindowColumnCount);
		int height = this.ItemHeight;
		int width = this.MarginSmall + columnCount * (this.MarginLarge + this.WidthPerItem) + this.MarginSmall + this.MarginLarge;
		int maxYValue = 4 * this.MarginSmall + 4 * this.MarginLarge + (Math.Min(15, Math.Max(this.toolCountResolved, this.docCountResolved)) + 4) * height;
		form.Size = new Size(width, maxYValue);
		// The panel is anchored to the client bottom with height 2 * pad + 2 * large + 3 rows: one
		// header and two description lines. It leaves one large margin below it.
		this.window = new Rectangle(form.ClientRectangle.Left + this.MarginLarge, form.ClientRectangle.Bottom - (2 * this.ItemPadding + 3 * this.MarginLarge + 3 * height), form.ClientRectangle.Width - 2 * this.MarginLarge, 2 * this.ItemPadding + 2 * this.MarginLarge + (3 * height));
	}

	/// <summary>
	/// Gets the selected <see cref="TabbedMdiWindow"/>.
	/// </summary>
	internal TabbedMdiWindow SelectTabbedMdiWindow {
		get { return (selectedIndex == -1 ? null : this.tabbedMdiWindows[selectedIndex]); }
	}

	/// <summary>
	/// Forces the mode to the only non-empty group and does nothing when both groups are empty.
	/// Tool mode wraps within 0 .. toolCount - 1, and document mode wraps within toolCount .. total
	/// - 1. For example, with 3 tool windows and 4 documents, index 6 in document mode wraps to 3.
	/// </summary>
	private void SelectNext(bool toolWindowMode) {
		if (this.toolCountResolved == 0 && this.docCountResolved > 0)
			toolWindowMode = false;
		else if (this.toolCountResolved > 0 && this.docCountResolved == 0)
			toolWindowMode = true;
		else if (this.toolCountResolved == 0 && this.docCountResolved == 0)
			return;
		if (toolWindowMode) {
			if (selectedIndex >= (this.toolCountResolved - 1))
				selectedIndex = 0;
			else
				selectedIndex++;
		}
		else {
			if (selectedIndex < (this.toolCountResolved + this.docCountResolved - 1))
				selectedIndex++;
			else
				selectedIndex = this.toolCountResolved;
		}
		this.Invalidate();
	}

	/// <summary>
	/// Mirrors SelectNext. In document mode, any index at or below toolCountResolved wraps to the
	/// last document.
	/// </summary>
	private void SelectPrevious(bool toolWindowMode) {
		if (this.toolCountResolved == 0 && this.docCountResolved > 0)
			toolWindowMode = false;
		else if (this.toolCountResolved > 0 && this.docCountResolved == 0)
			toolWindowMode = true;
		else if (this.toolCountResolved == 0 && this.docCountResolved == 0)
			return;
		if (toolWindowMode) {
			if (selectedIndex <= 0)
				selectedIndex = (this.toolCountResolved - 1);
			else
				selectedIndex--;
		}
		else {
			if (selectedIndex <= this.toolCountResolved)
				selectedIndex = (this.toolCountResolved + this.docCountResolved - 1);
			else
				selectedIndex--;
		}
		this.Invalidate();
	}

	/// <summary>
	/// Selects the next window to be activated in the switch.
	/// </summary>
	/// <param name="toolWindowMode"><b>true</b> to select between tool windows; otherwise <b>false</b> to select between document windows.</param>
	/// <param name="selectNext">true to select the next window; otherwise, false to select the previous window.</param>
	internal void SelectWindow(bool toolWindowMode, bool selectNext) {
		// Populate the list of windows
		if (this.tabbedMdiWindows == null) {
			// Set hosting form.
			var form = this.FindForm();
			form.Owner = this.dockManager.HostContainerControl?.FindForm();
			// Collect windows.
			var visibleWindows = new TabbedMdiWindowCollection();
			// Documents are also hidden when the document MDI style is ToolWindowInnerFill, which
			// leaves documentWindowColumnCount at 0.
			bool shouldShowToolWindows = (this.dockManager.NextWindowNavigationType != NextWindowNavigationType.DocumentWindow);
			bool shouldShowDocuments = (this.dockManager.NextWindowNavigationType != NextWindowNavigationType.ToolWindow) && (this.dockManager.DocumentMdiStyle != DocumentMdiStyle.ToolWindowInnerFill);
			this.toolCountResolved = 0;
			this.docCountResolved = 0;
			// - Tool windows
			if (shouldShowToolWindows) {
				TabbedMdiWindow focusedToolWindow = this.dockManager.FocusedTabbedMdiWindow;
				TabbedMdiWindowCollection lastAccessedToolWindows = new TabbedMdiWindowCollection();
				foreach (ToolWindow toolWindow in this.dockManager.ToolWindows) {
					// Active tool windows docked as tabbed documents are left out of the tool
					// list.
					if (toolWindow.Active && toolWindow.State != ToolWindowState.TabbedDocument)
						lastAccessedToolWindows.AddInternal(toolWindow);
				}
				var lastAccessedArray = lastAccessedToolWindows.GetLastAccessedArray();
				foreach (TabbedMdiWindow tabbedMdiWindow in lastAccessedArray) {
					if (toolWindowMode) {
						// The focused window of the group that matches the mode becomes the
						// starting point. The SelectNext or SelectPrevious call at the end then
						// moves one step away from it. If it is not found, selectedIndex keeps its
						// previous value.
						if (tabbedMdiWindow == focusedToolWindow)
							this.selectedIndex = visibleWindows.Count;
					}
					visibleWindows.AddInternal(tabbedMdiWindow);
					this.toolCountResolved++;
				}
			}
			// - Document windows
			if (shouldShowDocuments) {
				TabbedMdiWindow focusedDocumentWindow = this.dockManager.SelectedDocument;
				var lastAccessedArray = this.dockManager.ActiveDocuments.GetLastAccessedArray();
				foreach (TabbedMdiWindow tabbedMdiWindow in lastAccessedArray) {
					if (!toolWindowMode) {
						if (tabbedMdiWindow == focusedDocumentWindow)
							this.selectedIndex = visibleWindows.Count;
					}
					visibleWindows.AddInternal(tabbedMdiWindow);
					this.docCountResolved++;
				}
			}
			this.toolWindowColumnCount = Math.Max(0, this.toolCountResolved - 1) / itemsPerColumnCount + (shouldShowToolWindows ? 1 : 0);
			this.documentWindowColumnCount = Math.Max(0, this.docCountResolved - 1) / itemsPerColumnCount + (shouldShowDocuments ? 1 : 0);
			this.ResetClientSize();
			// The typed overload of ToArray is needed to get a TabbedMdiWindow[] that can be
			// indexed and cast directly.
			this.tabbedMdiWindows = (TabbedMdiWindow[])visibleWindows.ToArray(typeof(TabbedMdiWindow));
			this.KeepInScreen();
		}
		if (selectNext)
			this.SelectNext(toolWindowMode);
		else
			this.SelectPrevious(toolWindowMode);
	}

	private int ItemPadding {
		get { return DpiHelper.ScaleInt32(2, this.DpiScaleFactor); }
	}

	/// <summary>
	/// Selects the next or previous window when the specified key is pressed.
	/// </summary>
	/// <param name="key">The <see cref="Keys"/> value used to select the next or previous window.</param>
	internal void SelectWindowByKey(Keys key) {
		if ((this.toolCountResolved + this.docCountResolved) <= 0)
			return;
		switch (key) {
			case Keys.Left: {
					int column;
					int rowSelectedInColumn;
					if (selectedIndex >= toolCountResolved) {
						// Document columns are numbered after all tool columns, which matches the
						// numbering used by GetItemsPerColumn and GetColumnStartIndex.
						column = toolWindowColumnCount + (selectedIndex - toolCountResolved) / itemsPerColumnCount;
						rowSelectedInColumn = (selectedIndex - toolCountResolved) % itemsPerColumnCount;
					}
					else {
						column = selectedIndex / itemsPerColumnCount;
						rowSelectedInColumn = selectedIndex % itemsPerColumnCount;
					}
					bool found = false;
					for (int i = column - 1; i >= 0; i--) {
						if (GetItemsPerColumn(i) > 0) {
							selectedIndex = GetColumnStartIndex(i) + Math.Min(rowSelectedInColumn, GetItemsPerColumn(i) - 1);
							found = true;
							break;
						}
					}
					if (!found) {
						// Wraps around by scanning from the rightmost column down to the one just
						// after the current column.
						for (int i = toolWindowColumnCount + documentWindowColumnCount - 1; i > column; i--) {
							if (GetItemsPerColumn(i) > 0) {
								selectedIndex = GetColumnStartIndex(i) + Math.Min(rowSelectedInColumn, GetItemsPerColumn(i) - 1);
								break;
							}
						}
					}
					break;
				}
			case Keys.Right: {
					int column;
					int rowSelectedInColumn;
					if (selectedIndex >= toolCountResolved) {
						column = toolWindowColumnCount + (selectedIndex - toolCountResolved) / itemsPerColumnCount;
						rowSelectedInColumn = (selectedIndex - toolCountResolved) % itemsPerColumnCount;
					}
					else {
						column = selectedIndex / itemsPerColumnCount;
						rowSelectedInColumn = selectedIndex % itemsPerColumnCount;
					}
					bool found = false;
					for (int i = column + 1; i < toolWindowColumnCount + documentWindowColumnCount; i++) {
						if (GetItemsPerColumn(i) > 0) {
							selectedIndex = GetColumnStartIndex(i) + Math.Min(rowSelectedInColumn, GetItemsPerColumn(i) - 1);
							found = true;
							break;
						}
					}
					if (!found) {
						// Wraps around by scanning from the first column up to the one just before
						// the current column.
						for (int i = 0; i < column; i++) {
							if (GetItemsPerColumn(i) > 0) {
								selectedIndex = GetColumnStartIndex(i) + Math.Min(rowSelectedInColumn, GetItemsPerColumn(i) - 1);
								break;
							}
						}
					}
					break;
				}
			case Keys.Up: {
					if (selectedIndex > 0)
						selectedIndex--;
					else
						selectedIndex = this.toolCountResolved + this.docCountResolved - 1;
					break;
				}
			case Keys.Down: {
					if (selectedIndex < (this.toolCountResolved + this.docCountResolved - 1))
						selectedIndex++;
					else
						selectedIndex = 0;
					break;
				}
			default:
				return;
		}
		this.Invalidate();
	}

	/// <summary>
	/// Handles when the DPI scale factor changes.
	/// </summary>
	/// <param name="scaleFactor">The value of the new scale factor.</param>
	public override void DpiScaleChanged(SizeF scaleFactor) {
		base.DpiScaleChanged(scaleFactor);
		// Every size here comes from DPI-scaled margins, item width and image size, so the form is
		// resized and placed again.
		this.ResetClientSize();
		this.KeepInScreen();
	}

	/// <summary>
	/// Resolves the <see cref="Cursor"/> that should be displayed for a specific point.
	/// </summary>
	/// <param name="point">A <see cref="Point"/> indicating the mouse cursor position.</param>
	/// <returns>The <see cref="Cursor"/> that should be displayed.</returns>
	public override Cursor GetCursor(Point point) {
		if (this.GetWindowIndexAt(point) != -1)
			return Cursors.Hand;
		return base.GetCursor(point);
	}

	/// <summary>
	/// Raises the <see cref="Control.MouseDown"/> event.
	/// </summary>
	/// <param name="e">An <see cref="MouseEventArgs"/> that contains the event data.</param>
	protected override void OnMouseDown(MouseEventArgs e) {
		// Only a left press on an item changes the selection; presses on headers or empty space
		// are ignored.
		base.OnMouseDown(e);
		if (e.Button == MouseButtons.Left) {
			int index = this.GetWindowIndexAt(new Point(e.X, e.Y));
			if (index != -1) {
				this.selectedIndex = index;
				this.Invalidate();
			}
		}
	}

	/// <summary>
	/// Raises the <see cref="Control.MouseUp"/> event.
	/// </summary>
	/// <param name="e">An <see cref="MouseEventArgs"/> that contains the event data.</param>
	protected override void OnMouseUp(MouseEventArgs e) {
		base.OnMouseUp(e);
		if (e.Button == MouseButtons.Left) {
			// The navigation form closes only when the left button is released over the item that
			// is currently selected. Releasing on a different item, or outside any item, leaves
			// the form open.
			if (this.GetWindowIndexAt(new Point(e.X, e.Y)) == this.selectedIndex)
				this.dockManager.CloseNextWindowNavForm(false);
		}
	}

	/// <summary>
	/// Handles the OnRender event.
	/// </summary>
	/// <param name="e">A <see cref="PaintEventArgs"/> that contains event data.</param>
	protected sealed override void OnRender(PaintEventArgs e) {
		// Paints in this order: background, outer and panel borders, group headers, tool items,
		// document items, then the detail panel for whichever item matched selectedIndex.
		IWindowsColorScheme colorScheme = this.dockManager.DockRendererResolved.ColorScheme;
		Rectangle clientRectangle = this.ClientRectangle;

		// Draw client background
		SolidColorBackgroundFill.Draw(
			e.Graphics,
			clientRectangle,
			colorScheme.GetKnownColor(KnownColor.Control)
		);

		// Draw borders
		SimpleBorder.Draw(
			e.Graphics,
			clientRectangle,
			SimpleBorderStyle.Thin3DRaised,
			colorScheme.BarButtonHotBorder
		);
		SimpleBorder.Draw(
			e.Graphics,
			this.window,
			SimpleBorderStyle.Thin3DRaised,
			colorScheme.BarButtonHotBorder
		);

		// Setup string formats
		using var stringFormat = DrawingHelper.GetStringFormat(StringAlignment.Near, StringAlignment.Center, StringTrimming.EllipsisCharacter, false, false);
		using var categoryFont = DpiHelper.AutoScaleFont(new Font(this.Font, FontStyle.Bold), this.DpiScaleFactor);
		using var itemFont = DpiHelper.AutoScaleFont(this.Font, this.DpiScaleFactor);

		TabbedMdiWindow selectedWin = null;

		// Draw recent tool windows label
		if (this.toolWindowColumnCount > 0) {
			DrawingHelper.DrawString(
				e.Graphics,
				Products.Docking.SR.GetString("NextWindowNavForm_ActiveToolWindows"),
				categoryFont,
				colorScheme.GetKnownColor(KnownColor.ControlText),
				this.GetToolWindowBounds(-1),
				stringFormat
			);
		}

		// Draw recent document windows label
		if (this.documentWindowColumnCount > 0) {
			DrawingHelper.DrawString(
				e.Graphics,
				Products.Docking.SR.GetString("NextWindowNavForm_ActiveFiles"),
				categoryFont,
				colorScheme.GetKnownColor(KnownColor.ControlText),
				this.GetDocumentWindowBounds(-1),
				stringFormat
			);
		}

		// Precalc the size of the image for a window (this is same size for all windows)
		Size size = this.GetImageSize();

		// Draw tool windows
		for (int i = 0; i < this.toolCountResolved; i++) {
			// This cast holds because the first toolCountResolved entries were all added from the
			// dock manager's ToolWindows.
			ToolWindow window = (ToolWindow)this.tabbedMdiWindows[i];

			bool selected = (i == this.selectedIndex);
			Rectangle itemBounds = this.GetToolWindowBounds(i);

			if (selected) {
				selectedWin = window;
				SolidColorBackgroundFill.Draw(
					e.Graphics,
					itemBounds,
					colorScheme.BarButtonHotBack
				);
				SimpleBorder.Draw(
					e.Graphics,
					itemBounds,
					SimpleBorderStyle.Thin3DRaised,
					colorScheme.BarButtonHotBorder
				);
			}
			// The image is inset by the scaled 2-pixel padding. The text then starts 4 scaled
			// pixels past the image and is 6 scaled pixels narrower than the space the image
			// leaves.
			Image img = window.GetImage();
			if (img != null) {
				DrawingHelper.DrawImage(
					e.Graphics,
					img,
					itemBounds.Left + DpiHelper.ScaleInt32(2, this.DpiScaleFactor),
					itemBounds.Top + DpiHelper.ScaleInt32(2, this.DpiScaleFactor),
					size.Width,
					size.Height,
					1f,
					RotateFlipType.RotateNoneFlipNone
				);
			}

			Rectangle textBounds = new Rectangle(
				itemBounds.Left + size.Width + DpiHelper.ScaleInt32(4, this.DpiScaleFactor),
				itemBounds.Top,
				itemBounds.Width - size.Width - DpiHelper.ScaleInt32(6, this.DpiScaleFactor),
				itemBounds.Height
			);
			// The title bar text is preferred, and Text is used when it is null.
			string controlTextToDraw = window.TitleBarText ?? window.Text;
			if (!string.IsNullOrEmpty(controlTextToDraw)) {
				DrawingHelper.DrawString(
					e.Graphics,
					controlTextToDraw,
					itemFont,
					colorScheme.GetKnownColor(KnownColor.ControlText),
					textBounds,
					stringFormat
				);
			}
		}

		// Draw document windows
		for (int i = this.toolCountResolved; i < this.toolCountResolved + this.docCountResolved; i++) {
			TabbedMdiWindow window = this.tabbedMdiWindows[i];

			bool selected = (i == this.selectedIndex);
			Rectangle itemBounds = this.GetDocumentWindowBounds(i);

			if (selected) {
				selectedWin = window;
				SolidColorBackgroundFill.Draw(
					e.Graphics,
					itemBounds,
					colorScheme.BarButtonHotBack
				);
				SimpleBorder.Draw(
					e.Graphics,
					itemBounds,
					SimpleBorderStyle.Thin3DRaised,
					colorScheme.BarButtonHotBorder
				);
			}
			Image img = window.GetImage();
			if (img != null) {
				DrawingHelper.DrawImage(
					e.Graphics,
					img,
					itemBounds.Left + DpiHelper.ScaleInt32(2, this.DpiScaleFactor),
					itemBounds.Top + DpiHelper.ScaleInt32(2, this.DpiScaleFactor),
					size.Width,
					size.Height,
					1f,
					RotateFlipType.RotateNoneFlipNone
				);
			}

			Rectangle textBounds = new Rectangle(
				itemBounds.Left + size.Width + DpiHelper.ScaleInt32(4, this.DpiScaleFactor),
				itemBounds.Top,
				itemBounds.Width - size.Width - DpiHelper.ScaleInt32(6, this.DpiScaleFactor),
				itemBounds.Height
			);
			string controlTextToDraw = window.TitleBarText ?? window.Text;
			if (string.IsNullOrEmpty(controlTextToDraw))
				continue;

			DrawingHelper.DrawString(
				e.Graphics,
				controlTextToDraw,
				itemFont,
				colorScheme.GetKnownColor(KnownColor.ControlText),
				textBounds,
				stringFormat
			);
		}

		// The selection-changed event is raised on every paint that has a selection, not only when
		// the selection changes.
		if (selectedWin != null) {
			// Calculate header bounds
			Rectangle headerBounds = new Rectangle(
				this.window.Left + this.MarginLarge + this.MarginSmall,
				this.window.Top + this.MarginLarge,
				this.window.Width - 2 * (this.MarginLarge + this.MarginSmall),
				this.ItemHeight
			);

			// Draw selected item header
			string toolWindowTextToDraw = selectedWin.TitleBarText ?? selectedWin.Text;
			if (!string.IsNullOrEmpty(toolWindowTextToDraw)) {
				DrawingHelper.DrawString(
					e.Graphics,
					toolWindowTextToDraw,
					categoryFont,
					colorScheme.GetKnownColor(KnownColor.ControlText),
					headerBounds,
					stringFormat
				);
			}

			// Get description
			var args = new NextWindowNavigationEventArgs(selectedWin);
			// Documents come with the file type and file name pre-filled, and the name is trimmed
			// with a path ellipsis. Event handlers can replace these values or supply lines for
			// tool windows.
			if (selectedWin.DockObjectType == DockObjectType.DocumentWindow) {
				var documentWIndow = (DocumentWindow)selectedWin;
				args.DescriptionLine1Text = documentWIndow.FileType;
				args.DescriptionLine2Text = documentWIndow.FileName;
				args.DescriptionLine2StringTrimming = StringTrimming.EllipsisPath;
			}
			this.dockManager.RaiseNextWindowNavigationSelectionChangedEvent(args);

			// Calculate line bounds
			Rectangle lineBounds = headerBounds;

			// Each description line sits one item height plus padding below the one above it.
			lineBounds.Y += this.ItemHeight + this.ItemPadding;

			// Draw line 1
			if (!string.IsNullOrEmpty(args.DescriptionLine1Text)) {
				// A separate format is built for each line so that the trimming chosen in the
				// event args is applied to that line.
				using var stringFormat2 = DrawingHelper.GetStringFormat(StringAlignment.Near, StringAlignment.Center, args.DescriptionLine1StringTrimming, false, false);
				DrawingHelper.DrawString(
					e.Graphics,
					args.DescriptionLine1Text,
					itemFont,
					colorScheme.GetKnownColor(KnownColor.ControlText),
					lineBounds,
					stringFormat2
				);
			}

			lineBounds.Y += this.ItemHeight + this.ItemPadding;

			// Draw line 2
			if (!string.IsNullOrEmpty(args.DescriptionLine2Text)) {
				using var stringFormat3 = DrawingHelper.GetStringFormat(StringAlignment.Near, StringAlignment.Center, args.DescriptionLine2StringTrimming, false, false);
				DrawingHelper.DrawString(
					e.Graphics,
					args.DescriptionLine2Text,
					itemFont,
					colorScheme.GetKnownColor(KnownColor.ControlText),
					lineBounds,
					stringFormat3
				);
			}
		}
	}

	private int MarginSmall {
		get { return DpiHelper.ScaleInt32(4, this.DpiScaleFactor); }
	}

}
