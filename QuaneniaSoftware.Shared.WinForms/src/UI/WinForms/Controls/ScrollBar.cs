using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Products.Shared;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls
{
	/// <summary>
	/// Represents a scroll bar control whose arrow buttons and thumb are elements drawn by an <see cref="IScrollBarRenderer"/>.
	/// </summary>
	/// <remarks>
	/// <see cref="Value"/> runs from <see cref="Minimum"/> to <see cref="Maximum"/>. An arrow button moves it by
	/// <see cref="SmallChange"/>, a press on the track beside the thumb by <see cref="LargeChange"/>, and both repeat
	/// while the button is held; dragging the thumb tracks the value. Every change raises <see cref="Scrolled"/>.
	/// </remarks>
	[DefaultEvent("Scrolled")]
	[DefaultProperty("Value")]
	public class ScrollBar : UIControl, IOrientedElement
	{
		#region Fields

		/// <summary>The delay before a held button starts to repeat, in milliseconds.</summary>
		private const int RepeatDelay = 400;

		/// <summary>The interval of the repeat, in milliseconds.</summary>
		private const int RepeatInterval = 50;

		private readonly Command decreaseLargeCommand = new Command(Resources.ScrollBar_Command_DecreaseLarge_Text);
		private readonly Command decreaseSmallCommand = new Command(Resources.ScrollBar_Command_DecreaseSmall_Text);
		private readonly Command increaseLargeCommand = new Command(Resources.ScrollBar_Command_IncreaseLarge_Text);
		private readonly Command increaseSmallCommand = new Command(Resources.ScrollBar_Command_IncreaseSmall_Text);

		private readonly ScrollBarButton decreaseButton;
		private readonly ScrollBarButton increaseButton;
		private readonly ScrollBarThumb thumb;

		private int largeChange = 10;
		private int maximum = 100;
		private int minimum;
		private Orientation orientation = Orientation.Vertical;
		private IScrollBarRenderer renderer;
		private Command repeatCommand;
		private Timer repeatTimer;
		private int smallChange = 1;
		private int value;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="ScrollBar"/> class.
		/// </summary>
		public ScrollBar()
		{
			UIRendererManager.IncrementUsageCount(typeof(ScrollBar), new ScrollBarRendererFactory());
			// Scrolling leaves the focus where it was
			SetStyle(ControlStyles.Selectable, false);

			decreaseButton = new ScrollBarButton(new CommandLink(decreaseSmallCommand));
			increaseButton = new ScrollBarButton(new CommandLink(increaseSmallCommand));
			thumb = new ScrollBarThumb();
			Children.Add(decreaseButton);
			Children.Add(increaseButton);
			Children.Add(thumb);
		}

		/// <summary>Occurs when the value changed through the scroll bar or the <see cref="Value"/> property.</summary>
		[Category("Action")]
		[Description("Occurs when the value changed.")]
		public event ScrollEventHandler Scrolled;

		#region Properties

		/// <summary>Gets the command that increases the value by <see cref="SmallChange"/>.</summary>
		[Browsable(false)]
		public Command IncreaseSmallCommand => increaseSmallCommand;

		/// <summary>Gets or sets the amount a press on the track moves the value, which is also the visible part.</summary>
		[Category("Behavior")]
		[DefaultValue(10)]
		public int LargeChange
		{
			get { return largeChange; }
			set
			{
				value = Math.Max(0, value);
				if (largeChange != value)
				{
					largeChange = value;
					InvalidateLayout();
				}
			}
		}

		/// <summary>Gets or sets the largest value.</summary>
		[Category("Behavior")]
		[DefaultValue(100)]
		public int Maximum
		{
			get { return maximum; }
			set
			{
				if (maximum != value)
				{
					maximum = value;
					if (minimum > maximum)
						minimum = maximum;
					if (this.value > maximum)
						this.value = maximum;
					InvalidateLayout();
				}
			}
		}

		/// <summary>Gets or sets the smallest value.</summary>
		[Category("Behavior")]
		[DefaultValue(0)]
		public int Minimum
		{
			get { return minimum; }
			set
			{
				if (minimum != value)
				{
					minimum = value;
					if (maximum < minimum)
						maximum = minimum;
					if (this.value < minimum)
						this.value = minimum;
					InvalidateLayout();
				}
			}
		}

		/// <summary>Gets or sets whether the scroll bar is horizontal or vertical.</summary>
		[Category("Appearance")]
		[DefaultValue(Orientation.Vertical)]
		public Orientation Orientation
		{
			get { return orientation; }
			set
			{
				if (orientation != value)
				{
					orientation = value;
					InvalidateLayout();
				}
			}
		}

		/// <summary>Gets or sets the renderer; <c>null</c> uses the shared scroll bar renderer of the current color scheme.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IScrollBarRenderer Renderer
		{
			get { return renderer; }
			set
			{
				if (renderer != value)
				{
					renderer = value;
					Invalidate();
				}
			}
		}

		/// <summary>Gets the renderer that draws: <see cref="Renderer"/>, or the shared one.</summary>
		[Browsable(false)]
		public IScrollBarRenderer RendererResolved
			=> renderer ?? (UIRendererManager.GetRendererData(typeof(ScrollBar))?.Renderer as IScrollBarRenderer);

		/// <summary>Gets or sets the amount an arrow button moves the value.</summary>
		[Category("Behavior")]
		[DefaultValue(1)]
		public int SmallChange
		{
			get { return smallChange; }
			set { smallChange = Math.Max(0, value); }
		}

		/// <summary>Gets or sets the value, kept between <see cref="Minimum"/> and <see cref="Maximum"/>.</summary>
		[Category("Behavior")]
		[DefaultValue(0)]
		public int Value
		{
			get { return value; }
			set { SetValue(value, ScrollEventType.ThumbPosition); }
		}

		/// <summary>Gets the thickness of the scroll bar across its axis.</summary>
		private int Thickness => (int)Math.Round((orientation == Orientation.Horizontal)
			? SystemInformation.HorizontalScrollBarHeight * DpiScaleFactor.Height
			: SystemInformation.VerticalScrollBarWidth * DpiScaleFactor.Width);

		#endregion

		#region Layout

		/// <summary>Places the buttons at the ends and the thumb in the track between them.</summary>
		/// <param name="finalSize">The size of the scroll bar.</param>
		/// <returns>The size used.</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			bool horizontal = (orientation == Orientation.Horizontal);
			int extent = horizontal ? finalSize.Width : finalSize.Height;
			int ascent = horizontal ? finalSize.Height : finalSize.Width;
			int buttonLength = Math.Min(ascent, extent / 2);

			decreaseButton.Arrange(CreateRect(0, buttonLength, ascent));
			increaseButton.Arrange(CreateRect(extent - buttonLength, buttonLength, ascent));

			var track = GetTrack(extent, buttonLength);
			int range = maximum - minimum;
			if (!Enabled || (range <= 0) || (track.Length <= 0))
			{
				thumb.Visibility = Visibility.Collapsed;
				return finalSize;
			}

			thumb.Visibility = Visibility.Visible;
			int thumbLength = GetThumbLength(track.Length, ascent);
			int thumbStart = track.Start + (int)((long)(track.Length - thumbLength) * (value - minimum) / range);
			thumb.Arrange(CreateRect(thumbStart, thumbLength, ascent));
			return finalSize;
		}

		/// <summary>Returns a rectangle from a position and length along the axis.</summary>
		private Rectangle CreateRect(int start, int length, int ascent)
			=> (orientation == Orientation.Horizontal) ? new Rectangle(start, 0, length, ascent) : new Rectangle(0, start, ascent, length);

		/// <summary>Returns the position along the axis of a client location.</summary>
		private int GetExtentPosition(Point location) => (orientation == Orientation.Horizontal) ? location.X : location.Y;

		/// <summary>Returns the track between the buttons.</summary>
		private (int Start, int Length) GetTrack(int extent, int buttonLength) => (buttonLength, Math.Max(0, extent - 2 * buttonLength));

		/// <summary>Returns the length of the thumb: the visible part of the whole, but no shorter than half the thickness.</summary>
		private int GetThumbLength(int trackLength, int ascent)
		{
			long total = (long)(maximum - minimum) + Math.Max(1, largeChange);
			int length = (int)(trackLength * (long)Math.Max(1, largeChange) / total);
			return Math.Min(trackLength, Math.Max(length, Math.Max(1, ascent / 2)));
		}

		/// <summary>Measures the scroll bar: the system thickness across, the available length along.</summary>
		/// <param name="g">The <see cref="Graphics"/> used to measure.</param>
		/// <param name="availableSize">The size available.</param>
		/// <returns>The desired size.</returns>
		protected override Size MeasureOverride(Graphics g, Size availableSize)
		{
			base.MeasureOverride(g, availableSize);
			return (orientation == Orientation.Horizontal)
				? new Size(availableSize.Width, Thickness)
				: new Size(Thickness, availableSize.Height);
		}

		#endregion

		#region Scrolling

		/// <summary>Carries out one of the scroll commands.</summary>
		/// <param name="command">The command.</param>
		/// <returns><c>true</c> if the command is a scroll command of this scroll bar; otherwise, <c>false</c>.</returns>
		public bool RaiseCommand(Command command)
		{
			if (command == decreaseSmallCommand)
				SetValue(value - smallChange, ScrollEventType.SmallDecrement);
			else if (command == increaseSmallCommand)
				SetValue(value + smallChange, ScrollEventType.SmallIncrement);
			else if (command == decreaseLargeCommand)
				SetValue(value - largeChange, ScrollEventType.LargeDecrement);
			else if (command == increaseLargeCommand)
				SetValue(value + largeChange, ScrollEventType.LargeIncrement);
			else
				return false;
			return true;
		}

		/// <summary>Raises the <see cref="Scrolled"/> event.</summary>
		/// <param name="e">The event data.</param>
		protected virtual void OnScrolled(ScrollEventArgs e) => Scrolled?.Invoke(this, e);

		/// <summary>Sets the value, kept in range, and raises <see cref="Scrolled"/> when it changed.</summary>
		/// <param name="newValue">The new value.</param>
		/// <param name="type">How the value changed.</param>
		internal void SetValue(int newValue, ScrollEventType type)
		{
			newValue = Math.Max(minimum, Math.Min(maximum, newValue));
			if (newValue == value)
				return;

			int oldValue = value;
			value = newValue;
			InvalidateLayout();
			OnScrolled(new ScrollEventArgs(type, oldValue, newValue, (orientation == Orientation.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll));
		}

		/// <summary>Sets the value from a position of the thumb's leading edge along the axis.</summary>
		/// <param name="thumbStart">The position, in client coordinates.</param>
		/// <param name="type">How the value changed.</param>
		internal void SetValueFromThumb(int thumbStart, ScrollEventType type)
		{
			int extent = (orientation == Orientation.Horizontal) ? ClientSize.Width : ClientSize.Height;
			int ascent = (orientation == Orientation.Horizontal) ? ClientSize.Height : ClientSize.Width;
			var track = GetTrack(extent, Math.Min(ascent, extent / 2));
			int free = track.Length - GetThumbLength(track.Length, ascent);
			if (free <= 0)
				return;

			int offset = Math.Max(0, Math.Min(free, thumbStart - track.Start));
			SetValue(minimum + (int)Math.Round((double)offset * (maximum - minimum) / free), type);
		}

		/// <summary>Starts a command and repeats it while the mouse button is held.</summary>
		/// <param name="command">The command.</param>
		internal void StartRepeat(Command command)
		{
			RaiseCommand(command);
			repeatCommand = command;
			if (repeatTimer == null)
			{
				repeatTimer = new Timer();
				repeatTimer.Tick += OnRepeatTimerTick;
			}
			repeatTimer.Interval = RepeatDelay;
			repeatTimer.Start();
		}

		/// <summary>Stops the repeat of a held command.</summary>
		internal void StopRepeat()
		{
			repeatCommand = null;
			repeatTimer?.Stop();
		}

		private void OnRepeatTimerTick(object sender, EventArgs e)
		{
			repeatTimer.Interval = RepeatInterval;
			if ((repeatCommand == null) || !Enabled)
			{
				StopRepeat();
				return;
			}

			// A held press on the track stops once the thumb reaches the mouse.
			if ((repeatCommand == decreaseLargeCommand) || (repeatCommand == increaseLargeCommand))
			{
				int position = GetExtentPosition(PointToClient(MousePosition));
				var thumbBounds = thumb.Bounds;
				int thumbStart = GetExtentPosition(thumbBounds.Location);
				int thumbEnd = thumbStart + ((orientation == Orientation.Horizontal) ? thumbBounds.Width : thumbBounds.Height);
				if ((repeatCommand == decreaseLargeCommand) ? (position >= thumbStart) : (position < thumbEnd))
				{
					StopRepeat();
					return;
				}
			}
			RaiseCommand(repeatCommand);
		}

		#endregion

		#region Events

		/// <summary>Cleans up the renderer usage and the repeat timer.</summary>
		/// <param name="disposing">Whether managed resources are released.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				UIRendererManager.DecrementUsageCount(typeof(ScrollBar));
				repeatTimer?.Dispose();
				repeatTimer = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>Creates the collection that holds the buttons and the thumb.</summary>
		/// <returns>The collection.</returns>
		protected override IList CreateChildren() => new UIElementCollection(this);

		/// <inheritdoc/>
		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			StopRepeat();
			InvalidateLayout();
		}

		/// <summary>Starts a large change when the track beside the thumb is pressed.</summary>
		/// <param name="e">The event data.</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if ((e.Button != MouseButtons.Left) || !Enabled || (thumb.Visibility != Visibility.Visible))
				return;

			// Presses on the buttons and the thumb go to those elements.
			if (((IUIElement)this).HitTestRecursive(new PointHitTestParameters(e.Location), null).Element != null)
				return;

			int position = GetExtentPosition(e.Location);
			StartRepeat((position < GetExtentPosition(thumb.Bounds.Location)) ? decreaseLargeCommand : increaseLargeCommand);
			Capture = true;
		}

		/// <summary>Stops a held press.</summary>
		/// <param name="e">The event data.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button == MouseButtons.Left)
				StopRepeat();
		}

		/// <summary>Draws the track.</summary>
		/// <param name="e">The paint data.</param>
		protected override void OnRender(PaintEventArgs e)
		{
			RendererResolved?.DrawScrollBarBackground(e, ClientRectangle, this);
		}

		#endregion
	}

	/// <summary>
	/// Represents an arrow button of a <see cref="ScrollBar"/>, which carries out its command while pressed.
	/// </summary>
	public class ScrollBarButton : UIElement
	{
		/// <summary>The link to the command that the button carries out.</summary>
		private readonly CommandLink commandLink;

		/// <summary>
		/// Initializes a new instance of the <see cref="ScrollBarButton"/> class.
		/// </summary>
		/// <param name="commandLink">The link to the command that the button carries out.</param>
		public ScrollBarButton(CommandLink commandLink)
		{
			this.commandLink = commandLink;
		}

		/// <summary>Gets whether the button captures the mouse while pressed.</summary>
		protected override bool CaptureMouseWhenPressed => true;

		/// <summary>Gets the link to the command that the button carries out.</summary>
		public CommandLink CommandLink => commandLink;

		/// <summary>Gets whether the button repaints on mouse events.</summary>
		protected override bool InvalidateOnMouseEvents => true;

		/// <summary>Gets the scroll bar of the button.</summary>
		public ScrollBar ScrollBar => (ScrollBar)Parent;

		/// <summary>Returns the draw state of the button.</summary>
		/// <returns>The draw state; disabled with the scroll bar, pressed only while the mouse is on it.</returns>
		public UIElementDrawState GetDrawState()
		{
			var scrollBar = ScrollBar;
			if ((scrollBar == null) || !scrollBar.Enabled)
				return UIElementDrawState.Disabled;

			var state = UIElementDrawState.Normal;
			if (IsMouseOver)
				state |= UIElementDrawState.Hot;
			if (IsPressed && IsMouseOver)
				state |= UIElementDrawState.Pressed;
			return state;
		}

		/// <summary>Starts the command and its repeat.</summary>
		/// <param name="e">The event data.</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if ((e.Button == MouseButtons.Left) && ScrollBar.Enabled)
				ScrollBar.StartRepeat(commandLink.Command);
		}

		/// <summary>Stops the repeat.</summary>
		/// <param name="e">The event data.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			ScrollBar.StopRepeat();
		}

		/// <summary>Draws the button through the scroll bar's renderer.</summary>
		/// <param name="e">The paint data.</param>
		protected override void OnRender(PaintEventArgs e)
		{
			ScrollBar.RendererResolved?.DrawScrollBarButton(e, Bounds, this);
		}
	}

	/// <summary>
	/// Represents the thumb of a <see cref="ScrollBar"/>, which tracks the value while dragged.
	/// </summary>
	public class ScrollBarThumb : UIElement
	{
		/// <summary>The distance from the thumb's leading edge to the press position.</summary>
		private int dragOffset;

		/// <summary>Gets whether the thumb captures the mouse while pressed.</summary>
		protected override bool CaptureMouseWhenPressed => true;

		/// <summary>Gets whether the thumb repaints on mouse events.</summary>
		protected override bool InvalidateOnMouseEvents => true;

		/// <summary>Gets the scroll bar of the thumb.</summary>
		public ScrollBar ScrollBar => (ScrollBar)Parent;

		private int GetPosition(Point location) => (ScrollBar.Orientation == Orientation.Horizontal) ? location.X : location.Y;

		/// <summary>Returns the draw state of the thumb.</summary>
		/// <returns>The draw state.</returns>
		public UIElementDrawState GetDrawState()
		{
			var scrollBar = ScrollBar;
			if ((scrollBar == null) || !scrollBar.Enabled)
				return UIElementDrawState.Disabled;

			var state = UIElementDrawState.Normal;
			if (IsMouseOver)
				state |= UIElementDrawState.Hot;
			if (IsPressed)
				state |= UIElementDrawState.Pressed;
			return state;
		}

		/// <summary>Starts a drag.</summary>
		/// <param name="e">The event data.</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			dragOffset = GetPosition(e.Location) - GetPosition(Bounds.Location);
		}

		/// <summary>Tracks the value while dragged.</summary>
		/// <param name="e">The event data.</param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (IsPressed && IsMouseCaptured)
				ScrollBar.SetValueFromThumb(GetPosition(e.Location) - dragOffset, ScrollEventType.ThumbTrack);
		}

		/// <summary>Draws the thumb through the scroll bar's renderer.</summary>
		/// <param name="e">The paint data.</param>
		protected override void OnRender(PaintEventArgs e)
		{
			ScrollBar.RendererResolved?.DrawScrollBarThumb(e, Bounds, this);
		}
	}
}
