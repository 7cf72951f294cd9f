using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Input;
using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives
{
	/// <summary>
	/// Represents an element that is used to split an <see cref="EditorView"/> into multiple scrollable areas.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)]
	public class EditorViewSplitter : UIElement
	{
		
		private InputAdapter _inputAdapter;
		
		private DateTime _lastPointerClickTime;
		
		private Point _lastPointerClickPoint;
		
		private bool _isDragging;

		/// <summary>
		/// Occurs when the drag operation has completed.
		/// </summary>
		public event EventHandler<InputPointerEventArgs> DragCompleted;

		/// <summary>
		/// Occurs when the drag operation has made a positional change.
		/// </summary>
		public event EventHandler<InputPointerEventArgs> DragDelta;

		/// <summary>
		/// Occurs when the drag operation has started.
		/// </summary>
		public event EventHandler<InputPointerEventArgs> DragStarted;

		/// <summary>
		/// Occurs when the <see cref="EditorView"/> has been toggled between being split and unsplit.
		/// </summary>
		public event EventHandler Toggled;

		/// <summary>
		/// Initializes a new instance of the <see cref="EditorViewSplitter"/> class.
		/// </summary>
		public EditorViewSplitter()
		{
			// Today's midnight serves as a baseline old enough that the first press is never taken
			// for a double-click.
			_lastPointerClickTime = DateTime.Today;
			this.InitializeInputAdapter();
		}

		/// <summary>
		/// Initializes the input adapter used to manage position drag operations.
		/// </summary>
		private void InitializeInputAdapter()
		{
			if (_inputAdapter == null)
			{
				// Initialize adapter for hit-testing purposes
				_inputAdapter = new InputAdapter(this);

				// Attach to events
				_inputAdapter.PointerPressed += this.OnInputAdapterPointerPressed;
				// Move, release and capture-lost events are needed as well, because the drag runs
				// on pointer capture taken in StartDrag.
				_inputAdapter.PointerMoved += this.OnInputAdapterPointerMoved;
				_inputAdapter.PointerReleased += this.OnInputAdapterPointerReleased;
				_inputAdapter.PointerCaptureLost += this.OnInputAdapterPointerCaptureLost;

				// Indicate which event types we're interested in handling
				_inputAdapter.AttachedEventKinds = InputAdapterEventKinds.PointerCaptureLost | InputAdapterEventKinds.PointerMoved
					| InputAdapterEventKinds.PointerPressed | InputAdapterEventKinds.PointerReleased;
			}
		}

		/// <summary>
		/// Called when dragging has completed.
		/// </summary>
		/// <param name="e">The pointer event data associated with the drag operation.</param>
		private void CompleteDrag(InputPointerEventArgs e)
		{
			// Both release and capture loss arrive here. The guard makes sure DragCompleted is
			// raised only once per drag.
			if (!this.IsDragging)
				return;

			this.IsDragging = false;
			this.OnDragCompleted(e);
		}

		/// <summary>
		/// Gets a point from the specified pointer event, relative to the view host when one is available.
		/// </summary>
		private Point GetPointFromPointerEvent(InputPointerEventArgs e)
		{
			EditorViewHost viewHost = ((ILogicalTreeNode)this).FindAncestor(typeof(EditorViewHost)) as EditorViewHost;
			if (viewHost != null)
				return e.GetPosition(viewHost);
			return e.GetPosition(this);
		}

		/// <summary>
		/// Handles the hit-test override's <see cref="InputAdapter.PointerCaptureLost"/> event. 
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">An <see cref="InputPointerEventArgs"/> instance containing the event data.</param>
		private void OnInputAdapterPointerCaptureLost(object sender, InputPointerEventArgs e)
		{
			this.CompleteDrag(e);
		}

		/// <summary>
		/// Handles the <see cref="InputAdapter"/>'s <see cref="InputAdapter.PointerMoved"/> event. 
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">An <see cref="InputPointerEventArgs"/> instance containing the event data.</param>
		private void OnInputAdapterPointerMoved(object sender, InputPointerEventArgs e)
		{
			if (!this.IsDragging)
				return;

			this.OnDragDelta(e);
		}

		/// <summary>
		/// Handles the <see cref="InputAdapter"/>'s <see cref="InputAdapter.PointerPressed"/> event. 
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">An <see cref="InputPointerButtonEventArgs"/> instance containing the event data.</param>
		private void OnInputAdapterPointerPressed(object sender, InputPointerButtonEventArgs e)
		{
			// Save pointer time and position
			DateTime lastPointerDownTime = _lastPointerClickTime;
			// The previous click is read before the fields are overwritten, and the double-click
			// test compares it with the current press. Every press is recorded, including presses
			// that are not primary and ones that turn out to be double-clicks.
			Point lastPointerDownPoint = _lastPointerClickPoint;
			_lastPointerClickTime = DateTime.Now;
			_lastPointerClickPoint = e.GetPosition(this);

			// The null check comes after e.GetPosition has already been called above, so it cannot
			// protect that earlier call.
			if (e == null)
				return;

			// Set focus to the view
			if ((e.ButtonKind == InputPointerButtonKind.Left) || (e.ButtonKind == InputPointerButtonKind.Right))
			{
				// Left and right presses move focus to the editor's active view. This happens even
				// for a right press, which then returns below without being handled.
				SyntaxEditor editor = ((ILogicalTreeNode)this).FindAncestor(typeof(SyntaxEditor)) as SyntaxEditor;
				if (editor != null)
					editor.ActiveView.Focus(FocusState.Programmatic);
			}

			// Only the primary button marks the event handled and goes on to start a drag or
			// toggle the split.
			if (!e.IsPrimaryButton)
				return;

			e.Handled = true;

			// Determine if this is a double-click
			if (PlatformHelper.WithinSystemDoubleClickTime(lastPointerDownPoint, _lastPointerClickPoint, lastPointerDownTime, _lastPointerClickTime, e.DeviceKind == InputDeviceKind.Mouse))
			{
				// Unsplit
				this.OnToggled();
			}
			else
			{
				// Initiate the drag operation
				this.StartDrag(e);
			}
		}

		/// <summary>
		/// Initiates the drag operation.
		/// </summary>
		/// <param name="sourceEventArgs">The event args associated with the drag operation.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		public void StartDrag(InputPointerButtonEventArgs sourceEventArgs)
		{
			if (sourceEventArgs != null)
			{
				sourceEventArgs.Handled = true;
				// Capture keeps move and release events reaching this splitter while the pointer
				// is outside it. IsDragging is set after capture, and DragStarted is raised after
				// that.
				_inputAdapter.CapturePointer(sourceEventArgs, this);

				this.IsDragging = true;
				this.OnDragStarted(sourceEventArgs);
			}
		}

		/// <summary>
		/// Handles the <see cref="EditorViewSplitter"/>'s <see cref="InputAdapter.PointerReleased"/> event. 
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">An <see cref="InputPointerButtonEventArgs"/> instance containing the event data.</param>
		private void OnInputAdapterPointerReleased(object sender, InputPointerButtonEventArgs e)
		{
			// Complete the drag operation
			this.CompleteDrag(e);
			// Captures are released on every release event, whether or not a drag was in progress.
			_inputAdapter.ReleasePointerCaptures();
		}

		/// <summary>
		/// Gets or sets a value indicating if the splitter is presently being dragged.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if the splitter is presently being dragged; otherwise, <see langword="false"/>.
		/// The default value is <see langword="false"/>.
		/// </value>
		public bool IsDragging
		{
			get
			{
				return _isDragging;
			}
			private set
			{
				_isDragging = value;
			}
		}

		/// <summary>
		/// Raises the <see cref="DragCompleted"/> event.
		/// </summary>
		/// <param name="e">The pointer event data associated with the drag operation.</param>
		private void OnDragCompleted(InputPointerEventArgs e)
		{
			EventHandler<InputPointerEventArgs> handler = this.DragCompleted;
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="DragDelta"/> event.
		/// </summary>
		/// <param name="e">The pointer event data associated with the drag operation.</param>
		private void OnDragDelta(InputPointerEventArgs e)
		{
			EventHandler<InputPointerEventArgs> handler = this.DragDelta;
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="DragStarted"/> event.
		/// </summary>
		/// <param name="e">The pointer event data associated with the drag operation.</param>
		private void OnDragStarted(InputPointerEventArgs e)
		{
			EventHandler<InputPointerEventArgs> handler = this.DragStarted;
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Toggled"/> event.
		/// </summary>
		private void OnToggled()
		{
			EventHandler handler = this.Toggled;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Gets the splitter thickness.
		/// </summary>
		/// <value>
		/// The splitter thickness. The default is 6.
		/// </value>
		/// <remarks>
		/// This value is specified in device-independent units (1/96 inch per unit).
		/// </remarks>
		internal int Thickness
		{
			get
			{
				// The 6-unit logical thickness is scaled to the current DPI, so at 150% it becomes
				// about 9 pixels.
				return this.ScaleLogicalValue(6);
			}
		}

		/// <summary>
		/// Gets or sets a value representing the visibility of the control.
		/// </summary>
		/// <value>The visibility of the control.</value>
		internal Visibility Visibility
		{
			get
			{
				return ((IUIElement)this).Visibility;
			}
			set
			{
				((IUIElement)this).Visibility = value;
			}
		}

		/// <summary>
		/// Gets the cursor that should be displayed for a specific point.
		/// </summary>
		/// <param name="point">The point for which to get a cursor, relative to this element.</param>
		/// <returns>The <see cref="Cursor"/> instance.</returns>
		public override Cursor GetCursor(Point point)
		{
			return Cursors.SizeNS;
		}

		/// <summary>
		/// Provides the behavior for the measure pass of layout.
		/// </summary>
		/// <param name="g">A <see cref="Graphics"/> object.</param>
		/// <param name="availableSize">The available size that the parent element can give to the child element. </param>
		/// <returns>The size that the element determines it needs during layout, based on its calculations of child element sizes.</returns>
		protected override Size MeasureOverride(Graphics g, Size availableSize)
		{
			// Calculate against base
			Size size = base.MeasureOverride(g, availableSize);

			// Set height to at least thickness
			size.Height = Math.Max(this.Thickness, size.Height);
			// The height is never less than Thickness, but any larger height from the base measure
			// is kept.
			return size;
		}

	}
}
