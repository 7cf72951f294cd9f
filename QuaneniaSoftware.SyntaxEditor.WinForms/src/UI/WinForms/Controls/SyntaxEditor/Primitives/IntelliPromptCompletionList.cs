/*
 * Hosts an owner-drawn list box of completion items for an IntelliPrompt completion session, with
 * a filter bar docked at the bottom and a one-pixel border. The session's filtered items are
 * copied into the list box whenever they change, and the session selection is mirrored into the
 * list box selection. RenderItem draws items and also measures them, so GetPreferredSize and
 * drawing share one layout. The shown code never raises SelectedItemChanged while the item list is
 * being rebuilt. The same preferred-width memory and width cache are reset when the DPI scale
 * changes.
 */
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using QuaneniaSoftware.UI.WinForms.Drawing;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives {
	/// <summary>
	/// Represents a completion list for IntelliPrompt member lists.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
	[ToolboxItem(false)]
	public class IntelliPromptCompletionList : UIControl {

		/// <summary>
		/// Backing delegate for SelectedItemChanged, read once into a local before invoking so a
		/// concurrent removal cannot null it mid-call.
		/// </summary>
		private	EventHandler						selectedItemChangedHandler;
		private	ICompletionSession					session;
		/// <summary>
		/// Widest size returned so far; GetPreferredSize never returns less, so the popup does not
		/// shrink while filtering. Zero means reseed from a scaled 100.
		/// </summary>
		private	int									lastPreferredWidth;
		/// <summary>
		/// Measured widths per item, valid only for the current DPI scale; DpiScaleChanged clears
		/// it.
		/// </summary>
		private	Dictionary<ICompletionItem, int>	itemWidthCache;
		private	CompletionFilterBar					footerControl;
		/// <summary>
		/// True while RefreshItems rebuilds the list, so selection changes made by the rebuild are
		/// not reported as user changes.
		/// </summary>
		private	bool								isUpdatingItems;
		/// <summary>
		/// Whether the list box selection shows the session's partial state (focus rectangle)
		/// rather than a full highlight.
		/// </summary>
		private	bool								isPartialSelection;
		private	CompletionListBox					listBox;
		private	DateTime							lastMouseDownTime;
		private	Point								lastMouseDownLocation;
		private	readonly IWindowsColorScheme		colorScheme;

		/// <summary>
		/// Occurs when the selected item of the list changes outside of an item refresh.
		/// </summary>
		internal event EventHandler SelectedItemChanged {
			// Lock-free add: if another thread replaced the delegate between the read and the
			// exchange, CompareExchange returns the newer value and the combine is retried on it.
			add {
				EventHandler current = selectedItemChangedHandler;
				EventHandler previous;
				do {
					previous = current;
					EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange(ref selectedItemChangedHandler, combined, previous);
				}
				while (current != previous);
			}
			// Same retry loop as add, using Delegate.Remove; removing a handler that is not
			// present leaves the delegate unchanged.
			remove {
				EventHandler current = selectedItemChangedHandler;
				EventHandler previous;
				do {
					previous = current;
					EventHandler removed = (EventHandler)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange(ref selectedItemChangedHandler, removed, previous);
				}
				while (current != previous);
			}
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="IntelliPromptCompletionList"/> class.
		/// </summary>
		/// <param name="session">The owning session for this control.</param>
		public IntelliPromptCompletionList(ICompletionSession session) {
			lastPreferredWidth = 100;
			itemWidthCache = new Dictionary<ICompletionItem, int>();
			// Seeds the double-click tracker with a time far enough back that the first mouse down
			// is not treated as a double click.
			lastMouseDownTime = DateTime.Today;
			if (session == null)
				throw new ArgumentNullException(EncodedStrings.Get(29966));

			// The session must be stored and its events hooked before InitializeChildControls,
			// because RefreshItems there reads Session.FilteredItems and Session.Selection.
			Session = session;
			AttachSessionEvents(Session as CompletionSession, true);

			// Uses the owning editor's color scheme when the session leads to one, otherwise the
			// global renderer scheme.
			colorScheme = (session as IntelliPromptSessionBase)?.View?.SyntaxEditor?.GetColorScheme() ?? UIRendererManager.ColorScheme;
			ForeColor = CurrentColorScheme.GetKnownColor(KnownColor.WindowText);
			BackColor = CurrentColorScheme.GetKnownColor(KnownColor.Window);

			InitializeChildControls();
		}

		/// <summary>
		/// Events are hooked only when the session is a CompletionSession; other ICompletionSession
		/// implementations get no live updates.
		/// </summary>
		private void AttachSessionEvents(CompletionSession session, bool attach) {
			if (session == null)
				return;

			if (attach) {
				session.Closed += OnSessionClosed;
				session.FilteredItems.CollectionChanged += OnFilteredItemsCollectionChanged;
				session.Invalidated += OnSessionInvalidated;
				return;
			}
			session.Closed -= OnSessionClosed;
			session.FilteredItems.CollectionChanged -= OnFilteredItemsCollectionChanged;
			session.Invalidated -= OnSessionInvalidated;
		}

		/// <summary>
		/// Unhooks all three session events once the session closes.
		/// </summary>
		private void OnSessionClosed(object sender, System.ComponentModel.CancelEventArgs e) {
			var completionSession = (CompletionSession)sender;
			AttachSessionEvents(completionSession, false);
		}

		internal ICompletionItem SelectedItem {
			get {
				if (listBox == null)
					return null;
				return listBox.SelectedItem as ICompletionItem;
			}
		}

		/// <summary>
		/// Gets the owning session.
		/// </summary>
		public ICompletionSession Session {
			get {
				return session;
			}
			private set {
				session = value;
			}
		}

		private int BorderThickness {
			get {
				return this.ScaleLogicalValue(1);
			}
		}

		/// <inheritdoc />
		public override System.Drawing.Rectangle DisplayRectangle {
			get {
				// Shrinks the client area by the scaled border on every side, clamped at zero; for
				// a 100x50 client at scale 1 this gives (1, 1, 98, 48).
				var rect = base.ClientRectangle;

				rect.X += BorderThickness;
				rect.Y += BorderThickness;

				rect.Width = System.Math.Max(0, rect.Width - 2 * BorderThickness);
				rect.Height = System.Math.Max(0, rect.Height - 2 * BorderThickness);

				return rect;
			}
		}

		internal IWindowsColorScheme CurrentColorScheme {
			get {
				return colorScheme;
			}
		}

		/// <inheritdoc />
		public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize) {
			// Width is the widest of up to 100 items with the longest text, measured with
			// RenderItem in measure-only mode and cached per item.
			var itemWidth = 0;

			// Check the maximum width of the longest items
			using (var graphics = listBox.CreateGraphics())
			using (var format = DrawingHelper.GetStringFormat(StringAlignment.Near, StringAlignment.Center, StringTrimming.Character, false, false))
				foreach (var item in listBox.Items.OfType<ICompletionItem>().OrderByDescending(i => i.Text?.Length ?? 0).Take(100)) {
					// Use an empty Rectangle that is only used to calculate the size, not to draw the item
					if (!itemWidthCache.TryGetValue(item, out var width)) {
						width = RenderItem(graphics, item, new System.Drawing.Rectangle(), null, false, format, format);
						itemWidthCache[item] = width;
					}

					itemWidth = Math.Max(itemWidth, width);
				}

			// Height shows between one and nine rows: with 25 items and an item height of 18 this
			// is 9 * 18 = 162, and with no items it is one row, 18.
			var size = new System.Drawing.Size(itemWidth + DpiHelper.GetScaledSystemVerticalScrollBarWidth(base.DpiScaleFactor),
				Math.Max(1, Math.Min(9, listBox.Items.Count)) * listBox.ItemHeight);

			#region Add space for the footer control

			// The footer can widen the result and always adds its own height.
			size.Width = Math.Max(size.Width, footerControl != null ? footerControl.PreferredSize.Width : 0);
			size.Height = size.Height + (footerControl != null ? footerControl.Height : 0);

			#endregion

			// Never become narrower than the last preferred width
			if (lastPreferredWidth == 0)
				lastPreferredWidth = this.ScaleLogicalValue(100);

			// Adds the border on both sides, then applies the never-narrower rule and remembers
			// the result for the next call.
			size.Width = Math.Max(BorderThickness + size.Width + BorderThickness, lastPreferredWidth);
			size.Height = BorderThickness + Math.Max(size.Height, FontHeight) + BorderThickness;
			lastPreferredWidth = size.Width;

			return size;
		}
		
		/// <summary>Renders the item.</summary>
		private int RenderItem(Graphics graphicsDevice, ICompletionItem item, System.Drawing.Rectangle bounds, CompletionSelectionState? state, bool render, StringFormat leadingFormat, StringFormat trailingFormat) {
			// Check for null
			if (item != null) {
				// Draw leading area
				var itemLeft = bounds.Left + this.ScaleLogicalValue(1);
				// Measure-only calls skip the image entirely but still reserve its column through
				// the fixed offset below.
				if (render) {
					var imageProvider = item.ImageSourceProvider;
					if (imageProvider != null) {
						var image = imageProvider.GetImageSource();
						if (image != null) {
							var defaultSize = new System.Drawing.Size(16, 16);
							// Only images at the default 16x16 size are DPI-scaled; other sizes
							// are drawn as given. The image is centered vertically in the bounds.
							var imageSize = image.Size == defaultSize ? DpiHelper.GetScaledImageSize(image, DpiScaleFactor) : image.Size;
							DrawingHelper.DrawImage(
								graphicsDevice,
								image,
								itemLeft,
								bounds.Top + (int)((bounds.Height - imageSize.Height) / 2d),
								imageSize.Width,
								imageSize.Height,
								1f,
								RotateFlipType.RotateNoneFlipNone);
						}
					}
				}

				// Calculate text area
				itemLeft += this.ScaleLogicalValue(20);
				// In measure mode the returned width is 1 + 20 + text width + (10 + description
				// width when present) + 5, all scaled.
				var text = item.Text;
				if (!string.IsNullOrEmpty(text)) {
					if (render) {
						// Try to draw composite text
						var completionSession = Session as CompletionSession;
						// Highlight ranges come only from a CompletionSession; the text is split
						// around them into alternating plain and highlighted pieces, starting with
						// a plain one.
						var highlightedRanges = completionSession != null ? completionSession.GetHighlightedTextRanges(item).ToArray() : null;
						List<string> list = null;
						if (highlightedRanges != null) {
							int pieceStart = 0;
							list = new List<string>();
							// Ranges that start before the previous range ended or run past the
							// text end are skipped. For text "ToString" with one range (2, 3), the
							// pieces are "To", "Str", "ing".
							foreach (var drawDescription in highlightedRanges)
								if (drawDescription.StartOffset >= pieceStart && drawDescription.StartOffset + drawDescription.Length <= text.Length) {
									list.Add(text.Substring(pieceStart, drawDescription.StartOffset - pieceStart));
									list.Add(text.Substring(drawDescription.StartOffset, drawDescription.Length));
									pieceStart = drawDescription.StartOffset + drawDescription.Length;
								}
							if (pieceStart <= text.Length) {
								list.Add(text.Substring(pieceStart));
							}
						}

						// Set normal brush
						var textColor = (!state.HasValue || state.Value != CompletionSelectionState.Full) ?
							CurrentColorScheme.GetKnownColor(KnownColor.ControlText) :
							CurrentColorScheme.GetKnownColor(KnownColor.HighlightText);

						// Check for multiple segments
						if ((list != null) && (list.Count > 0)) {
							// Set highlight brush
							var hlColor = CurrentColorScheme.GetKnownColor(KnownColor.HotTrack);
							// On a light text color (the full-selection case) the highlight uses
							// the text color scaled to 90%: white (255,255,255) becomes
							// (229,229,229) after the byte cast truncates.
							var colorInfo = UIColor.FromColor(textColor);
							if (colorInfo.IsLight) {
								const double multiplier = 0.90; // Make 10% darker for contrast
								hlColor = Color.FromArgb(255, (int)(byte)(colorInfo.R * multiplier), (int)(byte)(colorInfo.G * multiplier), (int)(byte)(colorInfo.B * multiplier));
							}

							var isHighlighted = false;
							// isHighlighted flips for every piece, even an empty one, so a range
							// at offset 0 (first piece "") still leaves the highlighted piece in
							// the highlighted color.
							foreach (var str in list) {
								// Check if the string is valid
								if (!string.IsNullOrEmpty(str)) {
									if (isHighlighted)
                                    {
                                        DrawingHelper.DrawString(
                                            graphicsDevice,
                                            str,
                                            listBox.Font,
                                            hlColor,
                                            new RectangleF(
                                                itemLeft,
                                                bounds.Top,
                                                Math.Max(1, bounds.Right - itemLeft),
                                                bounds.Height),
                                            leadingFormat);
									}
									else {
										DrawingHelper.DrawString(
											graphicsDevice,
											str,
											listBox.Font,
											textColor,
											new RectangleF(
												itemLeft,
												bounds.Top,
												Math.Max(1, bounds.Right - itemLeft),
												bounds.Height),
											leadingFormat);
									}
									// Advances the drawing position by the measured width of the
									// piece just drawn so the next piece follows it.
									itemLeft += DrawingHelper.MeasureString(graphicsDevice, str, listBox.Font, leadingFormat).Width;
								}
								isHighlighted = !isHighlighted;
							}
						}
						else
							// Draw it normally
							DrawingHelper.DrawString(
								graphicsDevice,
								text,
								listBox.Font,
								textColor,
								new RectangleF(
									itemLeft,
									bounds.Top,
									Math.Max(1, bounds.Right - itemLeft),
									bounds.Height),
								leadingFormat);
					}
					else
						itemLeft += DrawingHelper.MeasureString(graphicsDevice, text, listBox.Font, leadingFormat).Width;
				}

				// Check if there is an inline description
				var inlineDescription = item.InlineDescription;
				// The description sits after a 10-pixel gap; when drawn it is right-aligned with
				// the trailing format and ends 5 pixels before the right edge.
				if (!string.IsNullOrEmpty(inlineDescription)) {
					itemLeft += this.ScaleLogicalValue(10);

					if (render) {
						// Set brush
						var textColor = (!state.HasValue || state.Value != CompletionSelectionState.Full) ?
							CurrentColorScheme.GetKnownColor(KnownColor.GrayText) :
							CurrentColorScheme.GetKnownColor(KnownColor.HighlightText);

						// Draw it
						DrawingHelper.DrawString(
							graphicsDevice,
							inlineDescription,
							listBox.Font,
							textColor,
							new RectangleF(
								itemLeft,
								bounds.Top,
								Math.Max(1, bounds.Right - itemLeft - this.ScaleLogicalValue(5)),
								bounds.Height),
							trailingFormat);
					}
					else {
						// Measurement uses the leading format even here; GetPreferredSize passes
						// the same format for both, so the values agree with its cache.
						itemLeft += DrawingHelper.MeasureString(graphicsDevice, inlineDescription, listBox.Font, leadingFormat).Width;
					}
				}

				// Return width
				return itemLeft + this.ScaleLogicalValue(5);
			}
			return 0;
		}

		private int SelectionPadding {
			get {
				return this.ScaleLogicalValue(5);
			}
		}

		internal CompletionFilterBar FooterControl {
			get {
				return footerControl;
			}
		}

		/// <summary>
		/// Returns the item a page-up or page-down key should move to, or null when nothing is
		/// selected or TopIndex is out of range; pageSize is the whole number of rows that fit.
		/// </summary>
		internal ICompletionItem GetPageScrollItem(bool pageDown) {
			int selectedIndex = listBox.SelectedIndex;
			if (selectedIndex == -1)
				return null;

			int topIndex = listBox.TopIndex;
			if (topIndex < 0 || topIndex >= listBox.Items.Count)
				return null;

			int pageSize = listBox.Height / listBox.ItemHeight;
			if (!pageDown) {
				// Page up first jumps to the top visible row; only from the top row does it move
				// up a full page, clamped at 0.
				if (selectedIndex > topIndex)
					return listBox.Items[topIndex] as ICompletionItem;
				return listBox.Items[System.Math.Max(0, selectedIndex - pageSize)] as ICompletionItem;
			}

			// Page down first jumps to the last visible row: with top 10 and 9 rows that is index
			// 18; from 18 it moves to min(last, 27).
			int maxIndex = System.Math.Min(listBox.Items.Count - 1, topIndex + pageSize - 1);
			if (selectedIndex >= maxIndex)
				return listBox.Items[System.Math.Min(listBox.Items.Count - 1, selectedIndex + pageSize)] as ICompletionItem;
			return listBox.Items[maxIndex] as ICompletionItem;
		}

		internal int ItemTextOffset {
			get {
				return this.ScaleLogicalValue(-22);
			}
		}

		/// <summary>
		/// Builds the fill-docked list box and the bottom-docked filter bar, then loads the items;
		/// the list box colors copy this control's, set in the constructor.
		/// </summary>
		private void InitializeChildControls() {
			// Create list box
			listBox = new CompletionListBox(CurrentColorScheme.Intent) {
				BackColor = BackColor,
				ForeColor = ForeColor
			};
			listBox.DrawItem += OnListBoxDrawItem;
			listBox.MouseDown += OnListBoxMouseDown;
			listBox.UserScroll += OnListBoxUserScroll;

			// Process list box
			listBox.SelectedIndexChanged += OnListBoxSelectedIndexChanged;
			Controls.Add(listBox);

			// Process footer control
			footerControl = new CompletionFilterBar(Session, this);
			if (footerControl != null) {
				footerControl.Dock = DockStyle.Bottom;
				Controls.Add(footerControl);
			}

			// Finish up
			RefreshItems();
		}

		/// <summary>
		/// After reloading items the parent popup is asked to refit, and the list box is hidden
		/// when empty so OnRender's no-items text shows through.
		/// </summary>
		private void OnFilteredItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			RefreshItems();

			var parent = Parent as IntelliPromptPopup;
			parent?.AutoFit();

			InvalidateList();
			listBox.Visible = listBox.Items.Count > 0;
		}

		/// <summary>
		/// Draws one row: a background starting 18 scaled pixels in, leaving the image column
		/// unhighlighted, then the item content via RenderItem.
		/// </summary>
		private void OnListBoxDrawItem(object sender, DrawItemEventArgs e) {
			ICompletionItem completionItem = null;
			if (e.Index != -1)
				completionItem = listBox.Items[e.Index] as ICompletionItem;

			CompletionSelectionState? selectionState = null;
			if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
				selectionState = isPartialSelection ? CompletionSelectionState.Partial : CompletionSelectionState.Full;

			var width = this.ScaleLogicalValue(18);
			var backgroundBounds = new System.Drawing.Rectangle(e.Bounds.Left + width, e.Bounds.Top, e.Bounds.Width - width, e.Bounds.Height);
			// A partial selection keeps the window color and adds a focus rectangle; a full
			// selection fills with the highlight color.
			if (selectionState == CompletionSelectionState.Partial) {
				SolidColorBackgroundFill.Draw(e.Graphics, backgroundBounds, CurrentColorScheme.GetKnownColor(KnownColor.Window));
				System.Windows.Forms.ControlPaint.DrawFocusRectangle(e.Graphics, backgroundBounds);
			}
			else if (selectionState == CompletionSelectionState.Full)
				SolidColorBackgroundFill.Draw(e.Graphics, backgroundBounds, CurrentColorScheme.GetKnownColor(KnownColor.Highlight));
			else
				SolidColorBackgroundFill.Draw(e.Graphics, backgroundBounds, CurrentColorScheme.GetKnownColor(KnownColor.Window));

			if (completionItem == null)
				return;

			using (var leadingFormat = DrawingHelper.GetStringFormat(StringAlignment.Near, StringAlignment.Center, StringTrimming.Character, false, false))
			using (var trailingFormat = DrawingHelper.GetStringFormat(StringAlignment.Far, StringAlignment.Center, StringTrimming.EllipsisCharacter, false, false))
				RenderItem(e.Graphics, completionItem, e.Bounds, selectionState, true, leadingFormat, trailingFormat);
		}

		private void OnListBoxUserScroll(object sender, EventArgs e) {
			Session.RestartDescriptionTipTimer();
		}

		/// <summary>
		/// Double clicks are detected by comparing this mouse down with the previous one's place
		/// and time; the tracker is updated before any early return.
		/// </summary>
		private void OnListBoxMouseDown(object sender, MouseEventArgs e) {
			var location = e.Location;
			var isDoubleClick = PlatformHelper.WithinSystemDoubleClickTime(lastMouseDownLocation, location, lastMouseDownTime, DateTime.Now, false);
			lastMouseDownTime = DateTime.Now;
			lastMouseDownLocation = location;

			var session = Session as CompletionSession;
			if (session == null)
				return;
			if (session.Selection == null)
				return;

			// A double click commits the session, but only when the session has a selection.
			if (isDoubleClick) {
				session.Commit();
				return;
			}

			// A single click only acts when the selection is partial, upgrading the clicked row to
			// a full selection.
			if (!isPartialSelection)
				return;

			var itemIndex = listBox.IndexFromPoint(location);
			if (itemIndex == -1)
				return;
			SetSelection(new CompletionSelection((ICompletionItem)listBox.Items[itemIndex], CompletionSelectionState.Full), false);
		}

		/// <summary>
		/// Returns keyboard focus to the editor view if the list box took it, then reports the
		/// change unless RefreshItems is running.
		/// </summary>
		private void OnListBoxSelectedIndexChanged(object sender, EventArgs e) {
			if (listBox.ContainsFocus && Session.View != null)
				Session.View.Focus(FocusState.Programmatic);

			if (isUpdatingItems)
				return;
			var eventHandler = selectedItemChangedHandler;
			if (eventHandler == null)
				return;
			eventHandler(this, EventArgs.Empty);
		}
		
		private void OnSessionInvalidated(object sender, EventArgs e) {
			listBox.Invalidate();
		}

		/// <summary>
		/// Rebuilds the list from Session.FilteredItems inside BeginUpdate/EndUpdate, then restores
		/// the session selection if its item survived filtering.
		/// </summary>
		private void RefreshItems() {
			var isEmpty = false;
			isUpdatingItems = true;
			try {
				listBox.BeginUpdate();
				listBox.Items.Clear();

				foreach (var completionItem in Session.FilteredItems)
					listBox.Items.Add(completionItem);

				var selection = Session.Selection;
				if (selection != null) {
					var item = selection.Item;
					if (Session.FilteredItems.Contains(item)) {
						SetSelection(selection, true);
					}
					else
						isEmpty = true;
				}
			}
			finally {
				// In finally so the list box resumes drawing and the suppression flag resets even
				// if loading throws.
				listBox.EndUpdate();
				isUpdatingItems = false;
			}
			// A selection whose item was filtered out is cleared on the session only after the
			// rebuild ends and the flag is reset.
			if (isEmpty)
				Session.Selection = null;
		}

		/// <summary>
		/// Only scrolls when center is true; it then puts the item in the middle row: index 20 with
		/// 9 visible rows gives TopIndex 20 - 4 = 16.
		/// </summary>
		private void ScrollToItem(ICompletionItem item, bool center) {
			if (item == null)
				return;
			if (!center)
				return;

			var index = listBox.Items.IndexOf(item);
			if (index == -1)
				return;

			var topIndex = listBox.TopIndex;
			if (topIndex < 0 || topIndex >= listBox.Items.Count)
				return;

			var visibleItemCount = listBox.Height / listBox.ItemHeight;
			if (visibleItemCount <= 1)
				return;

			listBox.TopIndex = System.Math.Max(0, index - System.Math.Max(0, (visibleItemCount - 1) / 2));
		}

		internal void ScrollToSelectedItem(bool center) {
			if (listBox == null)
				return;

			var selectedItem = listBox.SelectedItem as ICompletionItem;
			if (selectedItem == null)
				return;
			ScrollToItem(selectedItem, center);
		}

		/// <summary>
		/// A null selection clears the list box selection and the partial flag; otherwise the item
		/// is selected, redrawn and optionally centered.
		/// </summary>
		internal void SetSelection(CompletionSelection selection, bool center) {
			if (this.listBox == null)
				return;

			if (selection == null) {
				this.isPartialSelection = false;
				this.listBox.SelectedItem = null;
				this.listBox.Invalidate();
			}
			else {
				this.isPartialSelection = selection.State == CompletionSelectionState.Partial;
				this.listBox.SelectedItem = selection.Item;
				this.listBox.Invalidate();
				ScrollToItem(selection.Item, center);
			}
		}

		/// <summary>
		/// Gives the selected row's bounds in this control's coordinates, or false when nothing is
		/// selected or the row lies entirely above or below the visible area.
		/// </summary>
		internal bool TryGetSelectedItemBounds(out IUIElement element, out System.Drawing.Rectangle bounds) {
			element = null;
			bounds = new System.Drawing.Rectangle();

			if (this.listBox == null)
				return false;

			int selectedIndex = this.listBox.SelectedIndex;
			if (selectedIndex == -1)
				return false;

			var itemRectangle = this.listBox.GetItemRectangle(selectedIndex);
			if ((itemRectangle.Bottom) <= 0)
				return false;
			if (itemRectangle.Y >= this.listBox.Height)
				return false;
			element = this;
			// The bounds extend SelectionPadding past both sides of the list box and are shifted
			// by the border because the list box sits inside it.
			bounds = new System.Drawing.Rectangle(-SelectionPadding, itemRectangle.Top, this.listBox.Width + 2 * SelectionPadding, itemRectangle.Height);
			bounds.Offset(BorderThickness, BorderThickness);
			return true;
		}

		private void InvalidateList() {
			Invalidate();
		}

		/// <inheritdoc />
		public override void DpiScaleChanged(SizeF scaleFactor) {
			base.DpiScaleChanged(scaleFactor);

			// Cached widths and the remembered width were measured at the old scale, so both are
			// reset before the session repositions the popup.
			lastPreferredWidth = 0;

			itemWidthCache?.Clear();

			this.Session.Reposition();
		}

		/// <summary>
		/// Raises the ControlAdded event.
		/// </summary>
		protected override void OnControlAdded(ControlEventArgs e) {
			base.OnControlAdded(e);
			InvalidateList();
		}

		/// <summary>
		/// Raises the FontChanged event.
		/// </summary>
		protected override void OnFontChanged(EventArgs e) {
			base.OnFontChanged(e);
			InvalidateList();
		}

		/// <inheritdoc />
		protected override void OnRender(PaintEventArgs e) {
			// Paints the border in a light control color on dark schemes and a dark one otherwise,
			// then fills the inner area.
			var displayRectangle = DisplayRectangle;
			var color = DrawingExtensions.IsDarkColorScheme(CurrentColorScheme.Intent) ?
				this.CurrentColorScheme.GetKnownColor(KnownColor.ControlLight)
				: this.CurrentColorScheme.GetKnownColor(KnownColor.ControlDark);

			SimpleBorder.Draw(e.Graphics, base.ClientRectangle, SimpleBorderStyle.Solid, color);

			// Fill background
			SolidColorBackgroundFill.Draw(e.Graphics, displayRectangle, CurrentColorScheme.GetKnownColor(KnownColor.Window));

			// With no filtered items, draws the localized no-items text in gray italics above the
			// footer, inset 4 scaled pixels on the left and right.
			if (Session.FilteredItems.Count == 0) {
				var text = SR.GetString(SRName.UIIntelliPromptCompletionListNoItemsText);
				using (var format = DrawingHelper.GetStringFormat(StringAlignment.Near, StringAlignment.Center, StringTrimming.Character, false, false)) {
					displayRectangle.Height = System.Math.Max(1, displayRectangle.Height - (footerControl != null ? footerControl.Height : 0));
					displayRectangle.Inflate(
						width: this.ScaleLogicalValue(-4),
						height: 0);

					using (var font = new Font(Font, FontStyle.Italic))
						DrawingHelper.DrawString(
							e.Graphics,
							text,
							font,
							CurrentColorScheme.GetKnownColor(KnownColor.GrayText),
							displayRectangle,
							format);
				}
			}
		}

		/// <summary>
		/// The list box that displays the completion items.
		/// </summary>
		private class CompletionListBox : ListBox, IDpiAwareElement {
			/// <summary>
			/// Read only when the window handle is created, to apply the dark theme then.
			/// </summary>
			private readonly bool isDarkColorScheme;
			private EventHandler userScrollHandler;
			private SizeF dpiScaleFactor;

			/// <summary>
			/// Raised after the window handles one of the two message numbers checked in WndProc;
			/// uses the same retry loop as SelectedItemChanged.
			/// </summary>
			internal event EventHandler UserScroll {
				add {
					EventHandler current = userScrollHandler;
					EventHandler previous;
					do {
						previous = current;
						EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
						current = Interlocked.CompareExchange(ref userScrollHandler, combined, previous);
					}
					while (current != previous);
				}
				remove {
					EventHandler current = userScrollHandler;
					EventHandler previous;
					do {
						previous = current;
						EventHandler removed = (EventHandler)Delegate.Remove(previous, value);
						current = Interlocked.CompareExchange(ref userScrollHandler, removed, previous);
					}
					while (current != previous);
				}
			}

			public CompletionListBox(WindowsColorSchemeIntent colorSchemeIntent) {
				isDarkColorScheme = DrawingExtensions.IsDarkColorScheme(colorSchemeIntent);
				CurrentDpiScaleFactor = DpiHelper.GetDpiScale(this);

				// Configure
				BorderStyle = BorderStyle.None;
				Dock = DockStyle.Fill;
				DrawMode = DrawMode.OwnerDrawFixed;
				// Rows are at least 18 scaled pixels and otherwise font height plus 4: a 15-pixel
				// font at scale 1 gives max(18, 19) = 19.
				ItemHeight = Math.Max(this.ScaleLogicalValue(18), base.FontHeight + this.ScaleLogicalValue(4));
				this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			}

			void IDpiAwareElement.DpiScaleChanged(SizeF dpiScaleFactor) {
				// Ignores repeated notifications with an unchanged scale; otherwise may reload the
				// menu font scaled for per-monitor DPI and recomputes the row height from the new
				// font.
				if (CurrentDpiScaleFactor == dpiScaleFactor)
					return;

				CurrentDpiScaleFactor = dpiScaleFactor;
				if (DpiHelper.IsPerMonitorScalingRequired) {
					Font = this.AutoScaleFont(SystemFonts.MenuFont);
				}
				ItemHeight = Math.Max(this.ScaleLogicalValue(18), base.FontHeight + this.ScaleLogicalValue(4));
				base.Invalidate();
			}

			SizeF IDpiAwareElement.DpiScaleFactor => CurrentDpiScaleFactor;

			private SizeF CurrentDpiScaleFactor {
				get {
					return dpiScaleFactor;
				}
				set {
					dpiScaleFactor = value;
				}
			}

			protected override void OnHandleCreated(EventArgs e) {
				base.OnHandleCreated(e);
				// The theme is applied here because it needs a window handle, which does not exist
				// yet in the constructor.
				if (isDarkColorScheme)
					QuaneniaSoftware.Internal.NativeMethods.ApplyTheme(this, true, true);
			}

			/// <summary>
			/// With UserPaint set the control paints itself: it fills the clip area, then raises
			/// DrawItem only for rows intersecting it, marking the SelectedIndex row as selected.
			/// </summary>
			protected override void OnPaint(PaintEventArgs e) {
				SolidColorBackgroundFill.Draw(e.Graphics, e.ClipRectangle, this.BackColor);
				if (Items.Count > 0) {
					for (var i = 0; i < Items.Count; i++) {
						var itemRectangle = GetItemRectangle(i);
						// Skip if not visible
						if (e.ClipRectangle.IntersectsWith(itemRectangle)) {
							var state = this.SelectedIndex == i ? DrawItemState.Selected : DrawItemState.Default;
							this.OnDrawItem(new DrawItemEventArgs(e.Graphics, this.Font, itemRectangle, i, state));
						}
					}
				}
				base.OnPaint(e);
			}

			protected override void WndProc(ref Message m) {
				switch (m.Msg) {
					// These two messages are answered here without base processing: the first with
					// zero, the second with one and a redraw.
					case 738:
						m.Result = new IntPtr(0);
						return;
					case 791:
						m.Result = new IntPtr(1);
						Invalidate();
						return;
				}
				base.WndProc(ref m);
				// The scroll notification is raised after base processing, so the new scroll
				// position is already in effect for handlers.
				if (m.Msg == 277 || m.Msg == 407) {
					var eventHandler = userScrollHandler;
					if (eventHandler == null)
						return;
					eventHandler(this, EventArgs.Empty);
				}
			}
		}
	}
}
