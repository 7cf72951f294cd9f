namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.UI.WinForms.Input;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows.Forms;

/// <summary>
/// Provides internal helper methods.
/// </summary>
internal static class H2C
{
	/// <summary>
	/// Gets the maximum number of milliseconds allowed between clicks for a double-click.
	/// </summary>
	private static int DoubleClickTime => SystemInformation.DoubleClickTime;

	/// <summary>
	/// Invokes the specified action immediately if the control's handle has not been created; otherwise, queues the
	/// action asynchronously on the control's UI thread.
	/// </summary>
	/// <typeparam name="T">The type of argument supported by the action.</typeparam>
	/// <param name="c">The associated control.</param>
	/// <param name="action">The action to invoke.</param>
	/// <param name="arg">The argument to the action being invoked.</param>
	public static void BeginInvokeIfHandleCreated<T>(Control c, Action<T> action, T arg)
	{
		// Arguments are checked before the handle test so a null action fails here rather than
		// inside a deferred BeginInvoke.
		if (c == null)
			throw new ArgumentNullException(nameof(c));
		if (action == null)
			throw new ArgumentNullException(nameof(action));

		// Without a handle BeginInvoke would throw, so the action runs synchronously on the
		// calling thread instead.
		if (!c.IsHandleCreated)
		{
			action(arg);
		}
		else
		{
			// Once the handle exists the call always returns before the action runs, even on the
			// UI thread; exceptions from the action surface on the UI thread, not to this caller.
			c.BeginInvoke(action, new object[] { arg });
		}
	}

	/// <summary>
	/// Invokes the specified action immediately if no invoke is required; otherwise, queues the action asynchronously
	/// on the control's UI thread.
	/// </summary>
	/// <typeparam name="T">The type of argument supported by the action.</typeparam>
	/// <param name="c">The associated control.</param>
	/// <param name="action">The action to invoke.</param>
	/// <param name="arg">The argument to the action being invoked.</param>
	public static void InvokeIfRequired<T>(Control c, Action<T> action, T arg)
	{
		if (c == null)
			throw new ArgumentNullException(nameof(c));
		if (action == null)
			throw new ArgumentNullException(nameof(action));

		// On the owning thread the action runs inline, so callers see its effects immediately.
		if (!c.InvokeRequired)
		{
			action(arg);
		}
		else
		{
			// This queues rather than blocks: the caller continues before the action has run on
			// the UI thread.
			c.BeginInvoke(action, new object[] { arg });
		}
	}

	/// <summary>
	/// Gets a collection of assemblies loaded into the current domain.
	/// </summary>
	/// <returns>A collection of assemblies.</returns>
	public static Assembly[] GetAssemblies() 
	{
		return AppDomain.CurrentDomain.GetAssemblies();
	}

	/// <summary>
	/// Gets an enumerable collection of an element's children.
	/// </summary>
	/// <param name="node">The node being queried.</param>
	/// <returns>An enumerable collection of an element's children.</returns>
	public static IList GetLogicalChildren(this IUIElement node) => ((ILogicalTreeNode)node).Children;

	/// <summary>
	/// Gets a horizontal scaling factor based on the current DPI.
	/// </summary>
	/// <param name="graphics">The graphics on which the current DPI will be obtained.</param>
	/// <returns>A horizontal scaling factor based on the current DPI.</returns>
	public static float GetDpiScaleFactor(this Graphics graphics) => DpiHelper.GetDpiScale(graphics).Width;

	/// <summary>
	/// Gets the active control.
	/// </summary>
	/// <returns>The active control.</returns>
	public static Control GetActiveControl() => l2U.xnb();

	/// <summary>
	/// Returns the specified rectangle.
	/// </summary>
	/// <param name="rectangle">The rectangle.</param>
	/// <returns>The same rectangle.</returns>
	public static Rectangle ToRectangle(this Rectangle rectangle) => rectangle;

	/// <summary>
	/// Determines if a <see cref="IUIElement"/> is visible.
	/// </summary>
	/// <param name="element">The element to test.</param>
	/// <returns>If <c>true</c>, the <see cref="IUIElement"/> is visible; otherwise, <c>false</c>.</returns>
	public static bool IsVisible(this IUIElement element) => element.Visibility == Visibility.Visible;

	/// <summary>
	/// Returns an equivalent <see cref="Type"/> instance for the specified name.
	/// </summary>
	/// <remarks>
	/// The name must contain a comma separating the type name from the assembly name, such as
	/// "System.Drawing.Point, System.Drawing, 5.0.0.0, Culture=neutral, PublicKeyToken=x1x1x1x1x1".  The loaded
	/// assemblies are searched for one whose full name starts with the assembly part.  The full string name is
	/// checked if that fails.
	/// </remarks>
	/// <param name="name">The name of the type to resolve.</param>
	/// <returns>
	/// An equivalent <see cref="Type"/> instance for the specified name; otherwise, <see langword="null"/> if the
	/// type cannot be resolved.
	/// </returns>
	public static Type GetTypeByName(string name)
	{
		// A null name throws here; a name without a comma is treated as unresolvable rather than
		// searched.
		int commaIndex = name.IndexOf(',');
		if (commaIndex == -1)
			return null;

		// Parse version-specific assembly-qualified name
		string typeName = name.Substring(0, commaIndex).Trim();
		string assemblyName = name.Substring(commaIndex + 1).Trim();
		// The trailing comma stops a prefix match on a longer assembly name, e.g. "System.Drawing"
		// becomes "System.Drawing," and so does not match "System.Drawing.Common, Version=...".
		if (assemblyName.IndexOf(',') == -1)
			assemblyName += ",";

		// Look through assemblies
		foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
		{
			// Check if assembly matches
			if (assembly.FullName.StartsWith(assemblyName, StringComparison.OrdinalIgnoreCase))
				return assembly.GetType(typeName, false, true);
		}

		// Fall back to the original full name attempt
		return Type.GetType(name, false, true);
	}

	/// <summary>
	/// Determines whether the user has double-clicked the specified point.
	/// </summary>
	/// <param name="referencePoint">The reference point.</param>
	/// <param name="nextEventPoint">The point of the next event.</param>
	/// <param name="referenceTimestamp">The timestamp of the first event.</param>
	/// <param name="nextEventTimestamp">The timestamp of the second event.</param>
	/// <param name="touch">Whether the input is from touch.</param>
	/// <returns><see langword="true"/> if the point is double clicked; otherwise, <see langword="false"/>.</returns>
	public static bool IsDoubleClick(Point referencePoint, Point nextEventPoint, DateTime referenceTimestamp, DateTime nextEventTimestamp, bool touch)
	{
		//  Use a box around the first point, sized with the double click tolerances.
		int xTolerance = touch ? 10 : 3;
		// The time check compares this span directly against the system double-click time.
		TimeSpan time = nextEventTimestamp.Subtract(referenceTimestamp);

		// Rectangle.Contains includes the left and top edges but excludes the right and bottom, so
		// with tolerance 3 and a first click at (10,10) the second must land at X and Y in 7..12.
		if ((time.TotalMilliseconds <= DoubleClickTime) &&
			new Rectangle(referencePoint.X - xTolerance, referencePoint.Y - xTolerance, 2 * xTolerance, 2 * xTolerance).Contains(nextEventPoint))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Returns a value indicating whether or not drag should be started at the current mouse position.
	/// </summary>
	/// <param name="referencePoint">The reference point.</param>
	/// <param name="nextEventPoint">The next point the mouse will travel to.</param>
	/// <param name="touch">Whether the input is from touch.</param>
	/// <returns>
	/// <c>true</c> if drag should be started at the current position; otherwise, <see langword="false"/>.
	/// </returns>
	public static bool IsDragGesture(Point referencePoint, Point nextEventPoint, bool touch)
	{
		// The threshold applies per axis, and movement on either axis alone is enough; with touch
		// it is 4 * 6 = 24 pixels, and reaching the threshold exactly (e.g. 6 pixels with a mouse)
		// counts as a drag.
		const double DPI96XDragTolerance = 6;
		int scale = touch ? 4 : 1;
		return Math.Abs(nextEventPoint.X - referencePoint.X) >= scale * DPI96XDragTolerance || Math.Abs(nextEventPoint.Y - referencePoint.Y) >= scale * DPI96XDragTolerance;
	}

	/// <summary>
	/// Returns a value indicating whether or not the specified character is a low surrogate, between DC00 and DFFF.
	/// </summary>
	/// <param name="surrogate">The <see cref="char"/> to test.</param>
	/// <returns>
	/// <c>true</c> if the specified character is between DC00 and DFFF; otherwise, <c>false</c>.
	/// </returns>
	public static bool IsLowSurrogate(char surrogate) => char.IsLowSurrogate(surrogate);

	/// <summary>
	/// Gets whether the control is currently focused, or one of its descendants are currently focused.
	/// </summary>
	/// <param name="control">The control.</param>
	/// <returns>
	/// Whether the control is currently focused, or one of its descendants are currently focused.
	/// </returns>
	public static bool IsFocused(Control control)
	{
		// Null is rejected explicitly so the failure names the parameter.
		if (control == null)
			throw new ArgumentNullException(nameof(control));

		// ContainsFocus is true when a child control holds focus too, unlike Focused.
		return control.ContainsFocus;
	}

	/// <summary>
	/// Gets whether the editor is focused and the editor view is active.
	/// </summary>
	/// <param name="view">The editor view.</param>
	/// <returns>
	/// Whether the editor is focused and the editor view is active.
	/// </returns>
	public static bool IsFocused(IEditorView view)
	{
		if (view == null)
			throw new ArgumentNullException(nameof(view));

		// Focused is used here, not ContainsFocus, so focus held by a child control of the editor
		// yields false even if the view is active.
		return view.SyntaxEditor.Focused ? view.IsActive : false;
	}

	/// <summary>
	/// Returns a value indicating whether the specified <see cref="KeyEventArgs"/> matches the specified
	/// <see cref="KeyGesture"/> instance.
	/// </summary>
	/// <param name="keyArgs">The keyboard arguments.</param>
	/// <param name="gesture">The gesture.</param>
	/// <returns>
	/// <c>true</c> if the <see cref="KeyEventArgs"/> matches the gesture; otherwise, <c>false</c>.
	/// </returns>
	public static bool Equals(KeyEventArgs keyArgs, KeyGesture? gesture)
	{
		// The modifiers come from the current keyboard state via ModifierKeys, not from keyArgs,
		// so only the key code is taken from the event; a null event or gesture never matches.
		return
			(keyArgs != null) &&
			(gesture != null) &&
			(gesture.Modifiers == ModifierKeys) &&
			(gesture.Key == keyArgs.KeyCode);
	}

	/// <summary>
	/// Gets the current modifier keys.
	/// </summary>
	/// <returns>The current modifier keys.</returns>
	public static ModifierKeys ModifierKeys => CommandLinkCollection.GetCurrentModifierKeys();

	/// <summary>
	/// Gets the mouse hover delay in milliseconds.
	/// </summary>
	/// <returns>
	/// The number of milliseconds that must elapse before a mouse hover event is generated.
	/// </returns>
	public static int MouseHoverDelay => Math.Max(300, SystemInformation.MouseHoverTime);

	/// <summary>
	/// Sets the visibility state to either <see cref="Visibility.Visible"/> or <see cref="Visibility.Collapsed"/>.
	/// </summary>
	/// <param name="element">The element.</param>
	/// <param name="isVisible">If <c>true</c>, the element's visibility state is set to <see cref="Visibility.Visible"/> and its measurement is invalidated; otherwise, it is set to <see cref="Visibility.Collapsed"/>.</param>
	public static void SetVisibleCollapsed(this IUIElement element, bool isVisible)
	{
		// Collapsed is used instead of any hidden state, so a hidden element gives up its layout
		// space.
		element.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
		// Measurement is invalidated only when showing, since a collapsed element does not take
		// part in layout.
		if (isVisible)
			element.InvalidateMeasure();
	}

	/// <summary>
	/// Returns a <see cref="GeneralTransform"/> that can be used to transform points from the coordinate space of
	/// this UI element to the coordinate space of an ancestor.
	/// </summary>
	/// <param name="element">The element.</param>
	/// <param name="other">The target element.</param>
	/// <returns>
	/// A <see cref="GeneralTransform"/> that can be used to transform points from the coordinate space of this UI
	/// element to the coordinate space of an ancestor.  If the specified <paramref name="element"/> parameter is
	/// <see langword="null"/> a transform with a zero offset is returned.
	/// </returns>
	public static GeneralTransform TransformToAncestorExtended(IUIElement? element, IUIElement? other)
	{
		// A null element yields an identity offset rather than an exception; a null other is
		// passed through to TransformToAncestor.
		return (element == null) ? new GeneralTransform(new Point()) : element.TransformToAncestor(other);
	}

	/// <summary>
	/// Returns a <see cref="GeneralTransform"/> object that can be used to transform coordinates from the specified
	/// element to a descendant element.
	/// </summary>
	/// <param name="element">The element.</param>
	/// <param name="descendant">The descendant element.</param>
	/// <returns>
	/// A <see cref="GeneralTransform"/> object that can be used to transform coordinates from the element
	/// to the specified descendant element.  If the specified <paramref name="element"/> parameter is
	/// <see langword="null"/> a transform with a zero offset is returned.
	/// </returns>
	public static GeneralTransform TransformToDescendantExtended(IUIElement? element, IUIElement? descendant)
	{
		// Same null handling as the ancestor variant: only a null element is short-circuited.
		return (element == null)
			? new GeneralTransform(new Point())
			: element.TransformToDescendant(descendant);
	}
}
