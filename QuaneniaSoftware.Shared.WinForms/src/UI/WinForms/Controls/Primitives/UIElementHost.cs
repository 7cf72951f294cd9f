using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Primitives
{
	/// <summary>
	/// Carries the element-hosting work of <see cref="UIControl"/> and <see cref="UIContainerControl"/>, which derive
	/// from different WinForms bases and hand their members on to it: it holds the child elements, lays them out and
	/// paints them, routes the control's mouse input to the element under the pointer (or to the element holding the
	/// capture), keeps the mouse-over state of the elements and applies their cursors.
	/// </summary>
	internal sealed class UIElementHost
	{
		/// <summary>The host control, which is also the root <see cref="IUIElement"/>.</summary>
		private readonly Control control;

		/// <summary>The control's <c>CreateChildren</c>, <c>MeasureOverride</c>, <c>ArrangeOverride</c> and <c>UpdateLayout</c>.</summary>
		private readonly Func<IList> createChildren;
		private readonly Func<Graphics, Size, Size> measureOverride;
		private readonly Func<Size, Size> arrangeOverride;
		private readonly Action updateLayout;

		/// <summary>The child elements, once <see cref="createChildren"/> made them.</summary>
		private IList children;
		private bool childrenCreated;

		/// <summary>The element that holds the mouse capture.</summary>
		private IUIElement captureElement;

		/// <summary>The cursor of the control before an element changed it.</summary>
		private Cursor defaultCursor;

		/// <summary>The elements under the mouse, from the outermost to the innermost.</summary>
		private List<UIElement> mouseOverElements = new List<UIElement>();

		/// <summary>The rectangles, in client coordinates, that elements asked to invert during the current paint.</summary>
		private readonly List<Rectangle> pendingInversions = new List<Rectangle>();

		/// <summary>Whether the control is painting its elements.</summary>
		private bool isPainting;

		/// <summary>The nesting depth of <see cref="Suspend"/>.</summary>
		private int paintSuspendCount;

		/// <summary>
		/// Initializes a new instance of the <see cref="UIElementHost"/> class.
		/// </summary>
		/// <param name="control">The host control; it must implement <see cref="IUIElement"/>.</param>
		/// <param name="createChildren">Creates the child elements.</param>
		/// <param name="measureOverride">Measures the child elements and returns the size the control wants.</param>
		/// <param name="arrangeOverride">Positions the child elements.</param>
		/// <param name="updateLayout">Measures and arranges the child elements now.</param>
		internal UIElementHost(Control control, Func<IList> createChildren, Func<Graphics, Size, Size> measureOverride, Func<Size, Size> arrangeOverride, Action updateLayout)
		{
			this.control = control;
			this.createChildren = createChildren;
			this.measureOverride = measureOverride;
			this.arrangeOverride = arrangeOverride;
			this.updateLayout = updateLayout;
		}

		/// <summary>Gets the child elements, created on first use.</summary>
		internal IList Children
		{
			get
			{
				if (!childrenCreated)
				{
					childrenCreated = true;
					children = createChildren();
				}
				return children;
			}
		}

		/// <summary>Gets the size that the control computed during the last measure.</summary>
		internal Size DesiredSize { get; private set; }

		/// <summary>Gets or sets the DPI scale factor of the control.</summary>
		internal SizeF DpiScaleFactor { get; set; } = new SizeF(1f, 1f);

		/// <summary>Gets whether the control itself holds the mouse capture, not one of its elements.</summary>
		internal bool IsMouseCaptured => control.Capture && (captureElement == null);

		/// <summary>Gets or sets whether the element layout is up to date.</summary>
		internal bool IsLayoutValid { get; set; }

		/// <summary>Gets whether painting is suspended.</summary>
		internal bool IsPaintingSuspended => paintSuspendCount > 0;

		/// <summary>Gets whether the mouse is over the control and over none of its elements.</summary>
		internal bool IsMouseDirectlyOver { get; private set; }

		/// <summary>Gets or sets the element that holds the mouse capture.</summary>
		internal IUIElement MouseCaptureElement
		{
			get { return captureElement; }
			set
			{
				if (captureElement == value)
					return;

				var oldElement = captureElement;
				captureElement = value;
				control.Capture = (value != null);
				if (oldElement is UIElement oldUIElement)
					oldUIElement.RaiseMouseCaptureLost();
			}
		}

		private IUIElement Root => (IUIElement)control;

		/// <summary>Returns the element that receives a mouse event at a location.</summary>
		/// <param name="location">The location, in client coordinates.</param>
		/// <returns>The element, or <c>null</c> when the control itself is under the mouse.</returns>
		private UIElement GetTarget(Point location)
		{
			if (captureElement != null)
				return captureElement as UIElement;

			return UIElementTree.HitTestChildren(Children, new PointHitTestParameters(location), true, null) as UIElement;
		}

		/// <summary>Returns the chain of elements at a location, from the outermost to the innermost.</summary>
		/// <param name="location">The location, in client coordinates.</param>
		/// <returns>The chain.</returns>
		private List<UIElement> GetElementsAt(Point location)
		{
			var chain = new List<UIElement>();
			var parameters = new PointHitTestParameters(location);
			var children = Children;
			while (UIElementTree.HitTestChildren(children, parameters, false, null) is UIElement element)
			{
				chain.Add(element);
				children = element.Children;
			}
			return chain;
		}

		/// <summary>Sends enter and leave notices for the elements that the mouse entered or left.</summary>
		/// <param name="e">The mouse data.</param>
		/// <param name="newElements">The elements now under the mouse.</param>
		private void UpdateMouseOver(MouseEventArgs e, List<UIElement> newElements)
		{
			var oldElements = mouseOverElements;
			mouseOverElements = newElements;

			for (int index = oldElements.Count - 1; index >= 0; index--)
			{
				if (!newElements.Contains(oldElements[index]))
					oldElements[index].RaiseMouseLeave(e);
			}

			for (int index = 0; index < newElements.Count; index++)
			{
				bool directlyOver = (index == newElements.Count - 1);
				if (!oldElements.Contains(newElements[index]))
					newElements[index].RaiseMouseEnter(e, directlyOver);
				else
					newElements[index].SetMouseDirectlyOver(directlyOver);
			}

			IsMouseDirectlyOver = (newElements.Count == 0);
		}

		/// <summary>Applies the cursor of the element under the mouse.</summary>
		/// <param name="target">The element under the mouse.</param>
		/// <param name="location">The location, in client coordinates.</param>
		/// <param name="controlCursor">The cursor that the control asks for at the location, or <c>null</c>.</param>
		private void UpdateCursor(UIElement target, Point location, Cursor controlCursor)
		{
			var cursor = target?.GetCursor(location) ?? controlCursor;
			if (cursor != null)
			{
				if (defaultCursor == null)
					defaultCursor = control.Cursor;
				if (control.Cursor != cursor)
					control.Cursor = cursor;
			}
			else if (defaultCursor != null)
			{
				control.Cursor = defaultCursor;
				defaultCursor = null;
			}
		}

		internal void OnMouseCaptureChanged()
		{
			// The window lost the capture, for example to another window, so the element loses it too, once the message
			// is handled: a control that gives the capture up before it hands on a release lets the element take it.
			if (!control.Capture && (captureElement != null))
				control.BeginInvoke((Action)(() => { if (!control.Capture) MouseCaptureElement = null; }));
		}

		internal void OnMouseDoubleClick(MouseEventArgs e) => GetTarget(e.Location)?.RaiseDoubleClick(e);

		internal void OnMouseDown(MouseEventArgs e) => GetTarget(e.Location)?.RaiseMouseDown(e);

		internal void OnMouseHover()
		{
			if (mouseOverElements.Count == 0)
				return;

			var location = control.PointToClient(Control.MousePosition);
			mouseOverElements[mouseOverElements.Count - 1].RaiseMouseHover(new MouseEventArgs(MouseButtons.None, 0, location.X, location.Y, 0));
		}

		internal void OnMouseLeave()
		{
			var location = control.PointToClient(Control.MousePosition);
			UpdateMouseOver(new MouseEventArgs(MouseButtons.None, 0, location.X, location.Y, 0), new List<UIElement>());
			IsMouseDirectlyOver = false;
			UpdateCursor(null, location, null);
		}

		internal void OnMouseMove(MouseEventArgs e, Cursor controlCursor)
		{
			UpdateMouseOver(e, GetElementsAt(e.Location));
			var target = GetTarget(e.Location);
			UpdateCursor(target, e.Location, controlCursor);
			target?.RaiseMouseMove(e);
		}

		internal void OnMouseUp(MouseEventArgs e) => GetTarget(e.Location)?.RaiseMouseUp(e);

		internal void OnMouseWheel(MouseEventArgs e) => GetTarget(e.Location)?.RaiseMouseWheel(e);

		/// <summary>Takes the capture for the control itself, away from any element.</summary>
		/// <returns>Whether the control has the capture.</returns>
		internal bool CaptureMouse()
		{
			MouseCaptureElement = null;
			control.Capture = true;
			return control.Capture;
		}

		/// <summary>Places the control at bounds within its parent and arranges its child elements.</summary>
		/// <param name="finalBounds">The bounds, in the parent's client coordinates.</param>
		internal void Arrange(Rectangle finalBounds)
		{
			if (control.Bounds != finalBounds)
				control.Bounds = finalBounds;
			IsLayoutValid = true;
			arrangeOverride(control.ClientSize);
		}

		/// <summary>Measures the control and its child elements.</summary>
		/// <param name="g">The <see cref="Graphics"/> used to measure.</param>
		/// <param name="availableSize">The size available.</param>
		internal void Measure(Graphics g, Size availableSize)
		{
			DesiredSize = measureOverride(g, availableSize);
		}

		/// <summary>Measures and arranges the child elements for the client area now.</summary>
		/// <param name="useControlGraphics">Whether the control's own graphics measure once it has a window.</param>
		internal void UpdateLayout(bool useControlGraphics)
		{
			IsLayoutValid = true;
			// Before the window exists the elements are measured on a 96 DPI bitmap, so that measuring creates no window.
			if (useControlGraphics && control.IsHandleCreated)
			{
				using (var g = control.CreateGraphics())
					Measure(g, control.ClientSize);
			}
			else
			{
				using (var bitmap = new Bitmap(1, 1))
				using (var g = Graphics.FromImage(bitmap))
					Measure(g, control.ClientSize);
			}
			arrangeOverride(control.ClientSize);
		}

		/// <summary>Redoes the layout if an invalidation asked for it.</summary>
		private void EnsureLayout()
		{
			if (!IsLayoutValid && !control.IsDisposed)
				updateLayout();
		}

		/// <summary>Returns the element-hosting work of a <see cref="UIControl"/> or <see cref="UIContainerControl"/>.</summary>
		/// <param name="node">The node.</param>
		/// <returns>The host, or <c>null</c> when the node is no such control.</returns>
		internal static UIElementHost Of(object node) => (node as UIControl)?.Host ?? (node as UIContainerControl)?.Host;

		/// <summary>Marks the layout as invalid and repaints the control.</summary>
		internal void InvalidateLayout()
		{
			IsLayoutValid = false;
			control.Invalidate();
		}

		/// <summary>Lays the control out again, after WinForms did its own layout.</summary>
		internal void OnLayout()
		{
			IsLayoutValid = false;
			EnsureLayout();
		}

		/// <summary>Releases the child elements that were created.</summary>
		internal void DisposeChildren()
		{
			if (children == null)
				return;

			MouseCaptureElement = null;
			// A child control leaves the collection when it is disposed, so a copy is walked.
			foreach (object child in new ArrayList(children))
			{
				if (child is IDisposable disposable)
					disposable.Dispose();
			}
		}

		/// <summary>Returns the scale of the control's screen from its graphics.</summary>
		/// <returns>The DPI scale factor, 1 at 96 DPI.</returns>
		internal SizeF GetScreenScale()
		{
			using (var g = control.CreateGraphics())
				return new SizeF(g.DpiX / 96f, g.DpiY / 96f);
		}

		/// <summary>Paints the control, then its elements, then the inversions they queued, unless painting is suspended.</summary>
		/// <param name="e">The paint data, in client coordinates.</param>
		/// <param name="render">The control's <c>OnRender</c>.</param>
		/// <param name="renderChildElements">The control's <c>OnRenderChildElements</c>.</param>
		internal void Paint(PaintEventArgs e, Action<PaintEventArgs> render, Action<PaintEventArgs> renderChildElements)
		{
			if (IsPaintingSuspended)
				return;

			EnsureLayout();
			BeginPaint();
			try
			{
				render(e);
				renderChildElements(e);
			}
			finally
			{
				EndPaint(e.Graphics, control.BackColor);
			}
		}

		/// <summary>Queues a rectangle to invert once the elements are painted; outside a paint the area is repainted.</summary>
		/// <param name="bounds">The rectangle, in client coordinates.</param>
		internal void AddInversion(Rectangle bounds)
		{
			if (isPainting)
				pendingInversions.Add(bounds);
			else
				control.Invalidate(bounds);
		}

		/// <summary>Starts the paint of the elements.</summary>
		private void BeginPaint()
		{
			isPainting = true;
			pendingInversions.Clear();
		}

		/// <summary>Ends the paint of the elements and draws the queued inversions over them.</summary>
		/// <param name="g">The graphics of the paint, in client coordinates.</param>
		/// <param name="backColor">The background color of the control, whose inverse the inverted areas show.</param>
		private void EndPaint(Graphics g, Color backColor)
		{
			isPainting = false;
			if (pendingInversions.Count == 0)
				return;

			// GDI+ cannot invert the pixels it drew, so an inverted area takes the inverse of the background color,
			// which is what inverting the background gives.
			using (var brush = new SolidBrush(Color.FromArgb(255 - backColor.R, 255 - backColor.G, 255 - backColor.B)))
			{
				foreach (var bounds in pendingInversions)
					g.FillRectangle(brush, bounds);
			}
			pendingInversions.Clear();
		}

		internal void Resume()
		{
			if (paintSuspendCount > 0)
				paintSuspendCount--;
			if (paintSuspendCount == 0)
				control.Invalidate();
		}

		internal void Suspend() => paintSuspendCount++;

		/// <summary>Carries out an invalidation of the control.</summary>
		/// <param name="levels">The parts that are invalid.</param>
		/// <param name="types">How the invalidation is performed.</param>
		internal void Invalidate(InvalidationLevels levels, InvalidationTypes types)
		{
			if ((levels & InvalidationLevels.Children) != 0)
				UIElementTree.InvalidateChildren(Root, levels, types & ~InvalidationTypes.Parent);
			control.Invalidate();
			if (UIElementTree.RequiresLayout(levels, types))
			{
				// The layout is redone now (or when a suspended layout resumes), so that sizes read next are current.
				IsLayoutValid = false;
				control.PerformLayout();
			}
		}

		/// <summary>Returns the result of a hit test at a point in client coordinates.</summary>
		internal PointHitTestResult HitTest(PointHitTestParameters hitTestParameters, bool recursive, Func<IUIElement, PointHitTestParameters, bool> filter)
		{
			if (hitTestParameters == null)
				throw new ArgumentNullException(nameof(hitTestParameters));

			IUIElement element = null;
			if (control.ClientRectangle.Contains(hitTestParameters.Point))
				element = UIElementTree.HitTestChildren(Children, hitTestParameters, recursive, filter);
			return new PointHitTestResult(element, hitTestParameters.Point);
		}
	}
}
