using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.UI.WinForms.Input;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

/// <summary>
/// Represents the <see cref="UIElement "/> that is included as content in the bottom right corner of a <see cref="DockedEditorViewHost "/> control.
/// </summary>
[ToolboxItem(false)]
public class ScrollBarSplitter : UIElement {

	// Members
	private InputAdapter inputAdapter;
	private bool          isPointerOver;
	/// <summary>
	/// Starting the last click at midnight today keeps the first press from being taken as the
	/// second half of a double click.
	/// </summary>
	private DateTime lastClickTime = DateTime.Today;
	private Point    lastClickPoint;

	/// <summary>
	/// Initializes a new instance of the <see cref="ScrollBarSplitter"/> class.
	/// </summary>
	public ScrollBarSplitter() : base() {
		this.InitializeObject();
	}

	/// <summary>
	/// Initializes the object.
	/// </summary>
	private void InitializeObject() {
		
		// Setup the input adapter
		this.inputAdapter = new InputAdapter(this);
		this.inputAdapter.PointerEntered += new EventHandler<InputPointerEventArgs>(this.OnInputAdapterPointerEntered);
		this.inputAdapter.PointerExited += new EventHandler<InputPointerEventArgs>(this.OnInputAdapterPointerExited);
		this.inputAdapter.PointerMoved += new EventHandler<InputPointerEventArgs>(this.OnInputAdapterPointerMoved);
		this.inputAdapter.PointerPressed += new EventHandler<InputPointerButtonEventArgs>(this.OnInputAdapterPointerPressed);
		this.inputAdapter.AttachedEventKinds = InputAdapterEventKinds.PointerPressed |
				InputAdapterEventKinds.PointerEntered |
				InputAdapterEventKinds.PointerMoved |
				InputAdapterEventKinds.PointerExited;
	}

	/// <summary>
	/// Gets a value indicating whether the pointer is over the control.
	/// </summary>
	/// <value><see langword="true"/> if the pointer is over the button; otherwise, <see langword="false"/>.</value>
	private bool IsPointerOver {
		get { return this.isPointerOver; }
		set {
			if (this.isPointerOver != value) {
				this.isPointerOver = value;
				// Only a real change repaints, so repeated move events do not cause redundant
				// invalidation.
				this.Invalidate();
			}
		}
	}

	/// <summary>
	/// Occurs when the pointer enters the element.
	/// </summary>
	/// <param name="sender">The sender object.</param>
	/// <param name="e">An <see cref="InputPointerEventArgs"/> object describing the event data.</param>
	private void OnInputAdapterPointerEntered(object sender, InputPointerEventArgs e) {
		this.IsPointerOver = true;
	}
	
	/// <summary>
	/// Occurs when the pointer exits the element.
	/// </summary>
	/// <param name="sender">The sender object.</param>
	/// <param name="e">An <see cref="InputPointerEventArgs"/> object describing the event data.</param>
	private void OnInputAdapterPointerExited(object sender, InputPointerEventArgs e) {
		this.IsPointerOver = false;
	}

	/// <summary>
	/// Occurs when the pointer moves within the bounds of the element.
	/// </summary>
	/// <param name="sender">The sender object.</param>
	/// <param name="e">An <see cref="InputPointerEventArgs"/> object describing the event data.</param>
	private void OnInputAdapterPointerMoved(object sender, InputPointerEventArgs e) {
		this.IsPointerOver = true;
	}

	/// <summary>
	/// Occurs when the element should handle a mouse button click.
	/// </summary>
	/// <param name="sender">The sender object.</param>
	/// <param name="e">An <see cref="InputPointerButtonEventArgs"/> object describing the event data.</param>
	private void OnInputAdapterPointerPressed(object sender, InputPointerButtonEventArgs e) {
		// The previous click is captured before the fields are overwritten, since the double-click
		// test compares the old click against the new one.
		DateTime lastClickTime = this.lastClickTime;
		Point lastClickPoint = this.lastClickPoint;
		this.lastClickTime = DateTime.Now;
		this.lastClickPoint = e.GetPosition(this);

		// Focus the view when a primary or secondary button is pressed
		InputPointerButtonKind buttonKind = e.ButtonKind;
		// Focus is moved for a secondary press as well, but only the primary button goes on to the
		// split logic below.
		if ((buttonKind == InputPointerButtonKind.Primary) || (buttonKind == InputPointerButtonKind.Secondary)) {
			EditorView view = ((ILogicalTreeNode)this).FindAncestor(typeof(EditorView)) as EditorView;
			if (view != null)
				view.Focus(FocusState.Programmatic);
		}

		if (!e.IsPrimaryButton)
			return;

		// Marked handled only for the primary button; other buttons pass through.
		e.Handled = true;

		// Touch input is passed on so the double-click test can treat it as a touch press.
		if (PlatformHelper.WithinSystemDoubleClickTime(lastClickPoint, (this).lastClickPoint, lastClickTime, (this).lastClickTime, e.DeviceKind == InputDeviceKind.Touch)) {
			// A double click splits the editor horizontally
			SyntaxEditor syntaxEditor = ((ILogicalTreeNode)this).FindAncestor(typeof(SyntaxEditor)) as SyntaxEditor;
			if (syntaxEditor != null)
				syntaxEditor.HasHorizontalSplit = true;
		}
		else {
			EditorViewHost host = ((ILogicalTreeNode)this).FindAncestor(typeof(EditorViewHost)) as EditorViewHost;
			// A single press is handed to the host, which takes over from there.
			if (host != null)
				host.OnSplitterDragStarted(e);
		}
	}

	/// <summary>
	/// Gets the <see cref="Cursor"/> that should be used when the pointer exists the specified point.
	/// </summary>
	/// <param name="point">The <see cref="Point"/> (in logical coordinates) to test.</param>
	/// <returns>The <see cref="Cursor"/>.</returns>
	public override Cursor GetCursor(Point point) {
		// The cursor is the same at every point.
		return Cursors.SizeNS;
	}

	/// <summary>
	/// Measures the element.
	/// </summary>
	/// <param name="availableSize">The available size.</param>
	/// <returns>The measured size, if known; otherwise, <see cref="Size.Empty"/>.</returns>
	protected override Size MeasureOverride(Graphics g, Size availableSize) {
		SizeF dpiScaleFactor = base.DpiScaleFactor;
		return new Size(DpiHelper.GetScaledSystemVerticalScrollBarWidth(dpiScaleFactor), DpiHelper.GetScaledSystemHorizontalScrollBarHeight(dpiScaleFactor));
	}
	
	/// <summary>
	/// Occurs when a Microsoft Windows message is sent to the control to cause it to paint itself.
	/// </summary>
	/// <param name="e">A <see cref="PaintEventArgs"/> object that contains the event data.</param>
	protected override void OnRender(PaintEventArgs e) {
		Rectangle bounds = this.Bounds;
		
		EditorView view = ((ILogicalTreeNode)this).FindAncestor(typeof(EditorView)) as EditorView;
		if (view != null) {
			view.SyntaxEditor.RendererResolved.DrawEditorViewSplitButton(e, bounds, view, Orientation.Horizontal);
		}
		else {
			e.Graphics.FillRectangle(SystemBrushes.Control, bounds);
		}
	}
}
