using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.UI.WinForms.Input;

namespace QuaneniaSoftware.Internal;

internal static class LibraryExtensions
{
    /// <summary>
    /// Gets the system double-click time.
    /// </summary>
    /// <returns>The double-click time in milliseconds.</returns>
    private static int GetDoubleClickTime() => SystemInformation.DoubleClickTime;

    /// <summary>
    /// Invokes the specified delegate on the thread of the specified control asynchronously, or directly when the control has no handle yet.
    /// </summary>
    /// <typeparam name="T">The type of parameter the method call accepts.</typeparam>
    /// <param name="control">The <see cref="Control"/>.</param>
    /// <param name="method">A <see cref="Action{T}"/> method to call, possibly bound to a control.</param>
    /// <param name="arg1">The first argument.</param>
    public static void InvokeAsync<T>(Control control, Action<T> method, T arg1)
    {
        // Validate
        if (control == null)
        {
            throw new ArgumentNullException(nameof(control));
        }

        if (method == null)
        {
            throw new ArgumentNullException(nameof(method));
        }

        // Check if we need to invoke
        if (!control.IsHandleCreated)
        {
            // Without a handle BeginInvoke would throw, so the delegate runs synchronously on the
            // calling thread instead.
            method(arg1);
        }
        else
        {
            // BeginInvoke queues the call on the control's thread and returns at once, so the call
            // may run after this method returns even when already on that thread.
            control.BeginInvoke(method, arg1);
        }
    }

    /// <summary>
    /// Invokes the specified delegate directly when no invoke is required, otherwise asynchronously on the thread of the specified control.
    /// </summary>
    /// <typeparam name="T">The type of parameter the method call accepts.</typeparam>
    /// <param name="control">The <see cref="Control"/>.</param>
    /// <param name="method">A <see cref="Action{T}"/> method to call, possibly bound to a control.</param>
    /// <param name="arg1">The first argument.</param>
    public static void InvokeSync<T>(Control control, Action<T> method, T arg1)
    {
        // Validate
        if (control == null)
        {
            throw new ArgumentNullException(nameof(control));
        }

        if (method == null)
        {
            throw new ArgumentNullException(nameof(method));
        }

        // Check if we need to invoke
        if (!control.InvokeRequired)
        {
            // On the owning thread the delegate runs inline, before this method returns.
            method(arg1);
        }
        else
        {
            // Despite the method name, a cross-thread call is still queued with BeginInvoke; the
            // caller does not wait for it to finish.
            control.BeginInvoke(method, arg1);
        }
    }

    /// <summary>
    /// Returns an <see cref="Assembly"/> array of the referenced assemblies in this environment.
    /// </summary>
    /// <returns>An <see cref="Assembly"/> array.</returns>
    public static Assembly[] GetReferencedAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

    /// <summary>
    /// Gets the children as a <see cref="IList"/>.
    /// </summary>
    /// <param name="this">This instance.</param>
    public static IList GetChildrenList(this IUIElement @this) => ((ILogicalTreeNode)@this).Children;

    /// <summary>
    /// Gets the horizontal scale factor.
    /// </summary>
    /// <returns>The horizontal DPI scale factor.</returns>
    public static float GetHorizontalScale(this Graphics @this) => DpiHelper.GetDpiScale(@this).Width;

    /// <summary>
    /// Gets the active control.
    /// </summary>
    /// <returns>A <see cref="Control"/> instance.</returns>
    public static Control GetActiveControl() => WindowHelper.GetActiveWindow();

    /// <summary>
    /// Normalizes the rectangle.
    /// </summary>
    /// <param name="this">This instance.</param>
    /// <returns>The normalized rectangle.</returns>
    public static Rectangle Normalized(this Rectangle @this) => @this;

    /// <summary>
    /// Gets a value indicating if the element is visible.
    /// </summary>
    /// <param name="this">This instance.</param>
    public static bool IsVisible(this IUIElement @this) => @this.Visibility == Visibility.Visible;

    /// <summary>
    /// Sets a value indicating if the element is visible.
    /// </summary>
    /// <param name="this">This instance.</param>
    /// <param name="value">A value indicating if the element is visible.</param>
    public static void SetIsVisible(this IUIElement @this, bool value)
    {
        // Hiding uses Collapsed rather than Hidden, so a hidden element takes up no layout space.
        @this.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        if (value)
        {
            // Layout is refreshed only when showing; a collapsed element has no size to measure.
            @this.InvalidateMeasure();
        }
    }

    /// <summary>
    /// Gets the type from a string, searching through all assemblies.
    /// </summary>
    /// <param name="typeName">The name of the type.</param>
    /// <returns>A <see cref="Type"/> instance.</returns>
    public static Type GetType(string typeName)
    {
        // The name must carry an assembly part after the first comma; a bare type name yields null
        // without any search.
        int index = typeName.IndexOf(',');
        if (index == -1)
        {
            return null; // No assembly info
        }

        var originalTypeName = typeName.Substring(0, index).Trim();
        var checkAssemblyName = typeName.Substring(index + 1).Trim();
        // With no version or culture part, a trailing ", " is added so that "Foo" matches "Foo,
        // Version=..." but not "FooBar, Version=...".
        if (checkAssemblyName.IndexOf(',') == -1)
        {
            checkAssemblyName += ", ";
        }

        // Try the loaded assemblies whose name matches
        var assemblies = AppDomain.CurrentDomain.GetAssemblies();
        for (var i = 0; i < assemblies.Length; i++)
        {
            var assembly = assemblies[i];
            // Prefix match on the full display name, ignoring case, so extra version, culture or
            // key parts in the loaded assembly still match.
            if (!assembly.FullName.StartsWith(checkAssemblyName, StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }

            // The first matching assembly decides the result, even when it lacks the type and a
            // later match would have it.
            return assembly.GetType(originalTypeName, false, true);
        }

        // Couldn't find assembly match, try complete string name lookup
        return Type.GetType(typeName, false, true);
    }

    /// <summary>
    /// Returns a value indicating if the mouse has moved within hover intervals.
    /// </summary>
    /// <param name="this">This instance.</param>
    /// <param name="point">The point to compare.</param>
    /// <param name="downTime">The time the mouse was pressed down.</param>
    /// <param name="currentTime">The current time to compare.</param>
    /// <param name="isKinetic">A value indicating if operating on a kinetic (finger) device.</param>
    /// <returns><see langword="true"/> for movement within hover interval; otherwise, <see langword="false"/>.</returns>
    public static bool HasMovedWithinHoverInterval(Point @this, Point point, DateTime downTime, DateTime currentTime, bool isKinetic)
    {
        var radius = 3;
        if (isKinetic)
        {
            radius = 10;
        }

        // Movement only counts as a hover while the elapsed time is within the system double-click
        // time; after that the result is always false.
        if (currentTime.Subtract(downTime).TotalMilliseconds <= GetDoubleClickTime())
        {
            // The box is 2 * radius wide starting at X - radius, and Rectangle.Contains excludes
            // the right and bottom edges, so with radius 3 a point at X + 3 counts as outside.
            var rectangle = new Rectangle(@this.X - radius, @this.Y - radius, 2 * radius, 2 * radius);
            return rectangle.Contains(point);
        }

        return false;
    }

    /// <summary>
    /// Returns a value indicating if the mouse has moved far enough to start a drag.
    /// </summary>
    /// <param name="this">This instance.</param>
    /// <param name="point">The point to compare.</param>
    /// <param name="isKinetic">A value indicating if operating on a kinetic (finger) device.</param>
    /// <returns><see langword="true"/> when the movement reaches the drag threshold; otherwise, <see langword="false"/>.</returns>
    public static bool HasMovedWithinDragInterval(Point @this, Point point, bool isKinetic)
    {
        var radius = 6d;
        var interval = isKinetic ? 4 : 1;
        // Either axis alone may reach the threshold: 6 pixels for a mouse, 6 * 4 = 24 for touch.
        // The test is inclusive, so exactly 6 pixels starts a drag.
        return Math.Abs(point.X - @this.X) >= (radius * interval) || Math.Abs(point.Y - @this.Y) >= (radius * interval);
    }

    /// <summary>
    /// Gets the maximum hover time.
    /// </summary>
    /// <returns>The hover time in milliseconds to use.</returns>
    public static int GetMaxHoverTime() => Math.Max(300, SystemInformation.MouseHoverTime);

    /// <summary>
    /// Returns a value indicating if the character is a low surrogate.
    /// </summary>
    /// <param name="value">The character to check.</param>
    public static bool IsLowSurrogate(char value) => char.IsLowSurrogate(value);

    /// <summary>
    /// Gets a value indicating whether this control or one of its children has focus.
    /// </summary>
    /// <param name="this">This instance.</param>
    /// <returns><see langword="true"/> if this control or one of its children has focus; otherwise, <see langword="false"/>.</returns>
    public static bool ContainsFocus(Control @this)
    {
        if (@this == null)
        {
            // Throws instead of returning false, unlike CompareTo, which treats null as no match.
            throw new ArgumentNullException(nameof(@this));
        }

        return @this.ContainsFocus;
    }

    /// <summary>
    /// Returns a value indicating whether the view's host window contains focus.
    /// </summary>
    /// <param name="this">This instance.</param>
    /// <returns><see langword="true"/> when the logical host window is active; otherwise, it's <see langword="false"/>.</returns>
    public static bool WindowContainsFocus(IEditorView @this)
    {
        if (@this == null)
        {
            throw new ArgumentNullException(nameof(@this));
        }

        // The editor must have focus and the view must be active; focus elsewhere yields false
        // whatever the view's state.
        return @this.SyntaxEditor.Focused switch
        {
            true => @this.IsActive,
            _ => false
        };
    }

    /// <summary>
    /// Gets the transform.
    /// </summary>
    /// <param name="this">This instance.</param>
    /// <param name="some">Some other instance.</param>
    /// <returns>A <see cref="GeneralTransform"/> instance.</returns>
    public static GeneralTransform GetTransform(IUIElement @this, IUIElement some)
    {
        if (@this != null)
        {
            return @this.TransformToAncestor(some);
        }

        // With no source element an identity-style transform at the origin is returned rather than
        // null.
        return new GeneralTransform(default(Point));
    }

    /// <summary>
    /// Gets the transform to child.
    /// </summary>
    /// <param name="this">This instance.</param>
    /// <param name="some">Some other instance.</param>
    /// <returns>A <see cref="GeneralTransform"/> instance.</returns>
    public static GeneralTransform GetTransformToChild(IUIElement @this, IUIElement some)
    {
        if (@this != null)
        {
            return @this.TransformToDescendant(some);
        }

        // With no source element an identity-style transform at the origin is returned rather than
        // null.
        return new GeneralTransform(default(Point));
    }

    /// <summary>
    /// Gets the current modifier keys.
    /// </summary>
    /// <returns>A <see cref="ModifierKeys"/> value.</returns>
    public static ModifierKeys GetCurrentModifierKeys() => CommandLinkCollection.GetCurrentModifierKeys();

    /// <summary>
    /// Returns a value indicating if the key-combination represented by a <see cref="KeyEventArgs" /> instance is equal to a specific <see cref="KeyGesture" />.
    /// </summary>
    /// <param name="keyArgs">A <see cref="KeyEventArgs" /> instance against which to compare.</param>
    /// <param name="keyGesture">A <see cref="KeyGesture" /> instance against which to compare.</param>
    /// <returns>
    /// <see langword="true" /> when the keys match; otherwise, <see langword="false" />.
    /// </returns>
    public static bool CompareTo(KeyEventArgs keyArgs, KeyGesture keyGesture)
    {
        if (keyArgs == null)
        {
            return false;
        }

        if (keyGesture == null)
        {
            return false;
        }

        // Modifiers are read from the current keyboard state, not from keyArgs, so they reflect
        // the moment of this call.
        var modifierKeys = GetCurrentModifierKeys();
        // Modifiers must match exactly; an extra held modifier makes the gesture fail.
        if (keyGesture.Modifiers != modifierKeys)
        {
            return false;
        }

        return keyGesture.Key == keyArgs.KeyCode;
    }
}
