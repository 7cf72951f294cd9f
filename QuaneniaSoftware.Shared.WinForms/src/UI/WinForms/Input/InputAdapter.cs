using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls;

namespace QuaneniaSoftware.UI.WinForms.Input;

/// <summary>Provides functionality for an adapter that notifies of input events that occur on a particular element.</summary>
public class InputAdapter
{
    /// <summary>
    /// Holds the subscribed kinds as flags; None means nothing is subscribed on the target element.
    /// </summary>
    private InputAdapterEventKinds attachedEventKinds = InputAdapterEventKinds.None;
    /// <summary>
    /// The element is held weakly, so the adapter does not keep it alive; TargetElement returns
    /// null once it has been collected.
    /// </summary>
    private WeakReference targetElementWeakRef;

    // Events
    public event EventHandler<InputPointerEventArgs> PointerCaptureLost;

    public event EventHandler<InputPointerEventArgs> PointerEntered;

    public event EventHandler<InputPointerEventArgs> PointerExited;

    public event EventHandler<InputPointerEventArgs> PointerMoved;

    public event EventHandler<InputPointerButtonEventArgs> PointerPressed;

    public event EventHandler<InputPointerButtonEventArgs> PointerReleased;

    public event EventHandler<InputPointerWheelEventArgs> PointerWheelChanged;

    // Constructors and destructor
    /// <summary>Initializes a new instance of the <see cref="InputAdapter"/> class.</summary>
    /// <param name="element">The <see cref="IInputElement"/> that contains the input.</param>
    /// <exception cref="ArgumentNullException">An argument is null.</exception>
    public InputAdapter(IInputElement element)
    {
        if (element == null)
            throw new ArgumentNullException(nameof(element));

        // Only the weak reference is stored, so nothing is subscribed until AttachedEventKinds is
        // set to something other than None.
        targetElementWeakRef = new WeakReference(element);
    }

    /// <summary>Converts a <see cref="MouseButtons"/> value to an <see cref="InputPointerButtonKind"/> value.</summary>
    /// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
    /// <returns>The <see cref="InputPointerButtonKind"/> value equivalent to the <see cref="MouseButtons"/> value.</returns>
    private static InputPointerButtonKind ConvertMouseButtons(MouseEventArgs e)
    {
        var buttons = e.Button;

        // Only a single exact button maps to a named kind; combined flags such as Left|Right, and
        // None, fall to Other.
        return buttons switch
        {
            MouseButtons.Left => InputPointerButtonKind.Primary,
            MouseButtons.Middle => InputPointerButtonKind.Middle,
            MouseButtons.Right => InputPointerButtonKind.Secondary,
            MouseButtons.XButton1 => InputPointerButtonKind.Extended1,
            MouseButtons.XButton2 => InputPointerButtonKind.Extended2,
            _ => InputPointerButtonKind.Other,
        };
    }

    /// <summary>Handles the MouseCaptureChanged event of a target element.</summary>
    /// <param name="sender">The object that raised the event.</param>
    /// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
    private void TargetElement_MouseCaptureChanged(object sender, EventArgs e)
    {
        // A capture change is reported as lost only when the control no longer holds capture;
        // gaining capture raises nothing. The sender must be both a Control and an IInputElement.
        if (sender is Control control &&
            sender is IInputElement inputElement &&
            !control.Capture)
        {
            var eventHandler = PointerCaptureLost;
            // The capture change carries no pointer data, so a placeholder Left-button event at
            // 0,0 with zero clicks is passed on.
            eventHandler?.Invoke(sender, new InputPointerEventArgs(inputElement, new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0)));
        }
    }

    /// <summary>Handles the MouseCaptureLost event of a target element.</summary>
    /// <param name="sender">The object that raised the event.</param>
    /// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
    private void TargetElement_MouseCaptureLost(object sender, EventArgs e)
    {
        // Fires only if the element reports it no longer holds mouse capture.
        if (sender is IInputElement inputElement &&
            !inputElement.IsMouseCaptured)
        {
            var eventHandler = PointerCaptureLost;
            eventHandler?.Invoke(sender, new InputPointerEventArgs(inputElement, new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0)));
        }
    }

    /// <summary>Handles the MouseEnter event of a target element.</summary>
    /// <param name="sender">The object that raised the event.</param>
    /// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
    private void TargetElement_MouseEnter(object sender, EventArgs e)
    {
        var eventHandler = PointerEntered;
        // Enter supplies no position, so a no-button event at 0,0 is built for subscribers.
        eventHandler?.Invoke(sender, new InputPointerEventArgs(TargetElement, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0)));
    }

    /// <summary>Handles the MouseEnter event of a target element.</summary>
    /// <param name="sender">The object that raised the event.</param>
    /// <param name="e">A <see cref="MouseEventArgs">MouseEventArgs</see> that contains the event data.</param>
    private void TargetElement_MouseEnter(object sender, MouseEventArgs e)
    {
        // This overload takes MouseEventArgs, so it can be attached to sources whose MouseEnter
        // carries pointer data.
        if (PointerEntered == null)
            return;

        PointerEntered(sender, new InputPointerEventArgs(TargetElement, e));
    }

    /// <summary>Handles the MouseLeave event of a target element.</summary>
    /// <param name="sender">The object that raised the event.</param>
    /// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
    private void TargetElement_MouseLeave(object sender, EventArgs e)
    {
        var eventHandler = PointerExited;
        // Leave has no position either, so a no-button event at 0,0 is built.
        eventHandler?.Invoke(sender, new InputPointerEventArgs(TargetElement, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0)));
    }

    /// <summary>Handles the MouseLeave event of a target element.</summary>
    /// <param name="sender">The object that raised the event.</param>
    /// <param name="e">A <see cref="MouseEventArgs">MouseEventArgs</see> that contains the event data.</param>
    private void TargetElement_MouseLeave(object sender, MouseEventArgs e)
    {
        var eventHandler = PointerExited;

        eventHandler?.Invoke(sender, new InputPointerEventArgs(TargetElement, e));
    }

    /// <summary>Handles the MouseMove event of a target element.</summary>
    /// <param name="sender">The object that raised the event.</param>
    /// <param name="e">A <see cref="MouseEventArgs">MouseEventArgs</see> that contains the event data.</param>
    private void TargetElement_MouseMove(object sender, MouseEventArgs e)
    {
        var eventHandler = PointerMoved;

        eventHandler?.Invoke(sender, new InputPointerEventArgs(TargetElement, e));
    }

    /// <summary>Handles the MouseDown event of a target element.</summary>
    /// <param name="sender">The object that raised the event.</param>
    /// <param name="e">A <see cref="MouseEventArgs">MouseEventArgs</see> that contains the event data.</param>
    private void TargetElement_MousePressed(object sender, MouseEventArgs e)
    {
        var eventHandler = PointerPressed;

        if (eventHandler is null)
            return;

        // Button mapping is done only when someone listens, to avoid wasted work on every press.
        var pointerButtonKind = ConvertMouseButtons(e);

        eventHandler(sender, new InputPointerButtonEventArgs(TargetElement, e, pointerButtonKind));
    }

    /// <summary>Handles the MouseUp event of a target element.</summary>
    /// <param name="sender">The object that raised the event.</param>
    /// <param name="e">A <see cref="MouseEventArgs">MouseEventArgs</see> that contains the event data.</param>
    private void TargetElement_MouseReleased(object sender, MouseEventArgs e)
    {
        var pointerButtonKind = ConvertMouseButtons(e);

        PointerReleased?.Invoke(sender, new InputPointerButtonEventArgs(TargetElement, e, pointerButtonKind));
    }

    /// <summary>Handles the MouseWheel event of a target element.</summary>
    /// <param name="sender">The object that raised the event.</param>
    /// <param name="e">A <see cref="MouseEventArgs">MouseEventArgs</see> that contains the event data.</param>
    private void TargetElement_MouseWheelChanged(object sender, MouseEventArgs e)
    {
        var eventHandler = PointerWheelChanged;

        eventHandler?.Invoke(sender, new InputPointerWheelEventArgs(TargetElement, e));
    }

    // Properties
    /// <summary>Gets or sets which event kinds are attached on the current target element.</summary>
    /// <value>
    /// A <see cref="InputAdapterEventKinds"/> value that specifies which kinds of events are attached on the current
    /// target element.
    /// </value>
    /// <example>
    /// The following example attaches a specific set of event kinds onto the current target element.  Also, if the
    /// instance is already attached, the attached events are immediately detached and reattached.
    /// <code>
    /// InputAdapter.AttachedEventKinds = InputAdapterEventKinds.All;
    /// </code>
    /// </example>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    public InputAdapterEventKinds AttachedEventKinds
    {
        get { return attachedEventKinds; }

        set
        {
            // Reassigning the same value is a no-op, so it never unsubscribes and resubscribes.
            if (attachedEventKinds != value)
            {
                var control = TargetElement as Control;
                var uiElement = TargetElement as Controls.Primitives.UIElement;

                // A target that is neither a Control nor a UIElement, including a collected one,
                // forces None, so no subscriptions are made. The old handlers are still removed
                // below, but only through the casts made here.
                if (control == null && uiElement == null)
                    value = InputAdapterEventKinds.None;

                // Only deal with attaching/detaching when already attached
                if (IsAttached)
                {
                    if (IsAttachedTo(InputAdapterEventKinds.PointerCaptureLost))
                    {
                        if (uiElement != null)
                        {
                            uiElement.MouseCaptureLost -= TargetElement_MouseCaptureLost;
                        }
                        if (control != null)
                        {
                            control.MouseCaptureChanged -= TargetElement_MouseCaptureChanged;
                        }
                    }

                    if (IsAttachedTo(InputAdapterEventKinds.PointerEntered))
                    {
                        if (uiElement != null)
                        {
                            uiElement.MouseEnter -= TargetElement_MouseEnter;
                        }
                        if (control != null)
                        {
                            control.MouseEnter -= TargetElement_MouseEnter;
                        }
                    }

                    if (IsAttachedTo(InputAdapterEventKinds.PointerExited))
                    {
                        if (uiElement != null)
                        {
                            uiElement.MouseLeave -= TargetElement_MouseLeave;
                        }
                        if (control != null)
                        {
                            control.MouseLeave -= TargetElement_MouseLeave;
                        }
                    }

                    if (IsAttachedTo(InputAdapterEventKinds.PointerMoved))
                    {
                        if (uiElement != null)
                        {
                            uiElement.MouseMove -= TargetElement_MouseMove;
                        }
                        if (control != null)
                        {
                            control.MouseMove -= TargetElement_MouseMove;
                        }
                    }

                    if (IsAttachedTo(InputAdapterEventKinds.PointerPressed))
                    {
                        if (uiElement != null)
                        {
                            uiElement.MouseDown -= TargetElement_MousePressed;
                        }
                        if (control != null)
                        {
                            control.MouseDown -= TargetElement_MousePressed;
                        }
                    }

                    if (IsAttachedTo(InputAdapterEventKinds.PointerReleased))
                    {
                        if (uiElement != null)
                        {
                            uiElement.MouseUp -= TargetElement_MouseReleased;
                        }
                        if (control != null)
                        {
                            control.MouseUp -= TargetElement_MouseReleased;
                        }
                    }

                    if (IsAttachedTo(InputAdapterEventKinds.PointerWheelChanged))
                    {
                        if (uiElement != null)
                        {
                            uiElement.MouseWheel -= TargetElement_MouseWheelChanged;
                        }
                        if (control != null)
                        {
                            control.MouseWheel -= TargetElement_MouseWheelChanged;
                        }
                    }
                }

                // The field must change between the two passes, because IsAttached and
                // IsAttachedTo read it. The first pass works on the old set and the second on the
                // new one.
                attachedEventKinds = value;

                // A target that is both a UIElement and a Control is subscribed through both paths
                // and can raise each event twice.
                if (IsAttached)
                {
                    if (IsAttachedTo(InputAdapterEventKinds.PointerCaptureLost))
                    {
                        if (uiElement != null)
                        {
                            uiElement.MouseCaptureLost += TargetElement_MouseCaptureLost;
                        }
                        if (control != null)
                        {
                            control.MouseCaptureChanged += TargetElement_MouseCaptureChanged;
                        }
                    }

                    if (IsAttachedTo(InputAdapterEventKinds.PointerEntered))
                    {
                        if (uiElement != null)
                        {
                            uiElement.MouseEnter += TargetElement_MouseEnter;
                        }
                        if (control != null)
                        {
                            control.MouseEnter += TargetElement_MouseEnter;
                        }
                    }

                    if (IsAttachedTo(InputAdapterEventKinds.PointerExited))
                    {
                        if (uiElement != null)
                        {
                            uiElement.MouseLeave += TargetElement_MouseLeave;
                        }
                        if (control != null)
                        {
                            control.MouseLeave += TargetElement_MouseLeave;
                        }
                    }

                    if (IsAttachedTo(InputAdapterEventKinds.PointerMoved))
                    {
                        if (uiElement != null)
                        {
                            uiElement.MouseMove += TargetElement_MouseMove;
                        }
                        if (control != null)
                        {
                            control.MouseMove += TargetElement_MouseMove;
                        }
                    }

                    if (IsAttachedTo(InputAdapterEventKinds.PointerPressed))
                    {
                        if (uiElement != null)
                        {
                            uiElement.MouseDown += TargetElement_MousePressed;
                        }
                        if (control != null)
                        {
                            control.MouseDown += TargetElement_MousePressed;
                        }
                    }

                    if (IsAttachedTo(InputAdapterEventKinds.PointerReleased))
                    {
                        if (uiElement != null)
                        {
                            uiElement.MouseUp += TargetElement_MouseReleased;
                        }
                        if (control != null)
                        {
                            control.MouseUp += TargetElement_MouseReleased;
                        }
                    }

                    if (IsAttachedTo(InputAdapterEventKinds.PointerWheelChanged))
                    {
                        if (uiElement != null)
                        {
                            uiElement.MouseWheel += TargetElement_MouseWheelChanged;
                        }
                        if (control != null)
                        {
                            control.MouseWheel += TargetElement_MouseWheelChanged;
                        }
                    }
                }
            }
        }
    }

    /// <summary>Determines whether the specified adapter has any of its event kinds attached.</summary>
    /// <value>
    /// <c>true</c> if the instance has any event kinds attached; otherwise, <c>false</c>.
    /// </value>
    public bool IsAttached => attachedEventKinds != InputAdapterEventKinds.None;

    /// <summary>Determines whether the specified adapter is attached to the given event kind.</summary>
    /// <param name="kind">The <see cref="InputAdapterEventKinds"/> to check.</param>
    /// <returns><c>true</c> if the given event kind is currently attached; otherwise, <c>false</c>.</returns>
    public bool IsAttachedTo(InputAdapterEventKinds kind) => (attachedEventKinds & kind) == kind;

    /// <summary>Gets the <see cref="IInputElement"/> for the adapter.</summary>
    /// <value>An <see cref="IInputElement"/> that contains the pointer.</value>
    public IInputElement TargetElement => targetElementWeakRef != null && targetElementWeakRef.IsAlive ? targetElementWeakRef.Target as IInputElement : null;

    // Methods
    /// <summary>Sets an element as the destination for pointer events and returns a value that indicates whether the operation was successful.</summary>
    /// <param name="e">An <see cref="InputPointerEventArgs"/> with the pointer details to capture.</param>
    /// <returns><c>true</c> if the element successfully captured the pointer events; otherwise, <c>false</c>.</returns>
    public bool CapturePointer(InputPointerEventArgs e) => CapturePointer(e, TargetElement);

    /// <summary>Sets a specified element as the destination for pointer events and returns a value that indicates whether the operation was successful.</summary>
    /// <param name="e">An <see cref="InputPointerEventArgs"/> with the pointer details to capture.</param>
    /// <param name="targetElement">The <see cref="IInputElement"/> to capture pointer events on.</param>
    /// <returns>A <see cref="Boolean"/> that is <c>true</c> if the element could capture the pointer; otherwise, <c>false</c>.</returns>
    public bool CapturePointer(InputPointerEventArgs e, IInputElement targetElement)
    {
        if (e == null)
            return false;

        if (targetElement == null)
            return false;

        // Only mouse pointers can be captured; other device kinds return false without touching
        // capture.
        if (e.DeviceKind != InputDeviceKind.Mouse)
            return false;

        // The result of CaptureMouse is not checked, so true means only that capture was
        // requested.
        targetElement.CaptureMouse();

        return true;
    }

    /// <summary>Releases all pointer captures regardless of the pointer device or <see cref="IInputElement"/>.  Capture is typically released in response to a pointer up input or when capture is lost.</summary>
    public void ReleasePointerCaptures()
    {
        var target = TargetElement;

        // A collected target has nothing to release, so nothing is done.
        if (target is null)
            return;

        // Capture is released only when the target holds it, so calling this repeatedly is
        // harmless.
        if (target.IsMouseCaptured)
        {
            target.ReleaseMouseCapture();
        }
    }
}

/// <summary>Specifies event kinds to listen for with an <see cref="InputAdapter"/>.</summary>
[

    //IMPORTANT: Do not add any new values without also increasing the Any value to the largest desired
    Flags]
public enum InputAdapterEventKinds
{
    /// <summary>No events.</summary>
    None = 0x0000,

    /// <summary>Notifies when the pointer capture is lost.</summary>
    PointerCaptureLost = 0x0001,

    /// <summary>Notifies when the pointer enters an element's bounds.</summary>
    PointerEntered = 0x0002,

    /// <summary>Notifies when the pointer leaves an element's bounds.</summary>
    PointerExited = 0x0004,

    /// <summary>Notifies when the pointer's location changes.</summary>
    PointerMoved = 0x0008,

    /// <summary>Notifies when a pointer button has been pressed.</summary>
    PointerPressed = 0x0010,

    /// <summary>Notifies when a pointer button has been released.</summary>
    PointerReleased = 0x0020,

    /// <summary>Notifies when the pointer's wheel's value changes.</summary>
    PointerWheelChanged = 0x0040,

    /// <summary>All events.</summary>
    All = InputAdapterEventKinds.PointerCaptureLost
            | InputAdapterEventKinds.PointerEntered
            | InputAdapterEventKinds.PointerExited
            | InputAdapterEventKinds.PointerMoved
            | InputAdapterEventKinds.PointerPressed
            | InputAdapterEventKinds.PointerReleased
            | InputAdapterEventKinds.PointerWheelChanged,

    /// <summary>Any event.</summary>
    Any = 0x007f
}
