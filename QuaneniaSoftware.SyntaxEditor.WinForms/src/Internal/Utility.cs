/*
 * Provides static helpers for WinForms code: running actions on a control's UI thread, showing
 * elements and getting their transforms, and resolving types from assembly-qualified names. It
 * also holds the timing and distance thresholds that decide whether a press is a second click or a
 * drag, and matches key gestures against the current modifiers.
 */
namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System.Reflection;
using System;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Input;

internal static partial class Utility
{

	private static int DoubleClickTime
	{
		get
		{
			return SystemInformation.DoubleClickTime;
		}
	}

	/// <summary>
	/// With no handle yet, the action runs at once on the caller's thread. Once a handle exists,
	/// the action is always queued asynchronously, even when the caller is already on the UI
	/// thread.
	/// </summary>
	public static void ApplicationInvoke<TState>(Control dispatcher, Action<TState> action, TState state)
	{
		if ((dispatcher == null))
		{
			throw new ArgumentNullException("dispatcher");
		}
		if ((action == null))
		{
			throw new ArgumentNullException("action");
		}

		if (!dispatcher.IsHandleCreated)
		{
			action(state);
		}
		else
		{
			dispatcher.BeginInvoke(action, new object[] { state });
		}
	}

	/// <summary>
	/// Unlike ApplicationInvoke, this runs the action inline when the caller already owns the
	/// control's thread, and posts it asynchronously only from other threads. The caller never
	/// waits for a posted action.
	/// </summary>
	public static void DispatcherInvoke<TState>(Control dispatcher, Action<TState> action, TState state)
	{
		if ((dispatcher == null))
		{
			throw new ArgumentNullException("dispatcher");
		}
		if ((action == null))
		{
			throw new ArgumentNullException("action");
		}

		if (!dispatcher.InvokeRequired)
		{
			action(state);
		}
		else
		{
			dispatcher.BeginInvoke(action, new object[] { state });
		}
	}

	public static Assembly[] GetAppDomainAssemblies()
	{
		return AppDomain.CurrentDomain.GetAssemblies();
	}

	/// <summary>
	/// The cast throws InvalidCastException if the element does not implement ILogicalTreeNode.
	/// </summary>
	public static System.Collections.IList GetChildren(this QuaneniaSoftware.UI.WinForms.Controls.IUIElement element)
	{
		return ((QuaneniaSoftware.UI.WinForms.ILogicalTreeNode)element).Children;
	}

	/// <summary>
	/// This returns the horizontal DPI scale factor from DpiHelper, not a raw DPI count.
	/// </summary>
	public static float GetDpiX(this Graphics graphics)
	{
		return QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.GetDpiScale(graphics).Width;
	}
	
	public static Control? GetFocusedControl()
	{
		return FocusHelper.GetFocusedControl();
	}

	public static Rectangle ToInt32(this Rectangle pos)
	{
		return pos;
	}
	
	public static bool GetIsVisible(this QuaneniaSoftware.UI.WinForms.Controls.IUIElement element)
	{
		return element.Visibility == QuaneniaSoftware.UI.WinForms.Controls.Visibility.Visible;
	}

	/// <summary>
	/// A name without a comma returns null. The name is split at its first comma, so "A.B, Asm,
	/// Version=1" gives type "A.B" and assembly "Asm, Version=1".
	/// </summary>
	public static System.Type resolveTypeName(string typeName)
	{
		string assemblyName;
		int endOfQualifiedTypeName = typeName.IndexOf(',');
		if (endOfQualifiedTypeName == -1)
		{
			return null;
		}

		string qualifiedTypeName = typeName.Substring(0, endOfQualifiedTypeName).Trim();
		assemblyName = typeName.Substring(endOfQualifiedTypeName + 1).Trim();
		if (assemblyName.IndexOf(',') == -1)
		{
			assemblyName += "";
		}

		// Check if the assembly/namespace are in the currently loaded assemblies
		foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
		{
			// The first loaded assembly whose full name starts with the assembly part, compared
			// case-insensitively, decides the result. Its lookup result is returned even when
			// null, so later assemblies and the Type.GetType path are not tried.
			if (assembly.FullName.StartsWith(assemblyName, StringComparison.OrdinalIgnoreCase))
			{
				return assembly.GetType(qualifiedTypeName, false, true);
			}
		}

		// By default
		return Type.GetType(typeName, false, true);
	}

	/// <summary>
	/// A second press counts when it comes within the system double-click time and lands inside a
	/// square around the first point. For example, increment 3 around (100,100) gives the rectangle
	/// (97,97,6,6). Contains excludes the right and bottom edges, so x from 97 to 102 passes and
	/// (103,100) fails.
	/// </summary>
	public static bool HasMouseDown(Point e, Point newPosition, DateTime firstClickTime, DateTime newClickTime, bool isLargeDragCue)
	{
		int increment = isLargeDragCue ? 10 : 3;

		if (newClickTime.Subtract(firstClickTime).TotalMilliseconds <= DoubleClickTime)
		{
			System.Drawing.Rectangle rectangle = new Rectangle(e.X - increment,
				e.Y - increment,
				2 * increment,
				2 * increment);
			return rectangle.Contains(newPosition);
		}

		return false;
	}

	/// <summary>
	/// A drag begins once either axis moves at least 6 px, or 24 px with the large cue. For
	/// example, a move of (5,5) does not qualify, but (6,0) does.
	/// </summary>
	public static bool HasMouseMove(Point e, Point newPosition, bool isLargeDragCue)
	{
		const double movementThreshold = 6;
		int lengthIncrement = (isLargeDragCue ? 4 : 1);
		return (Math.Abs(newPosition.X - e.X) >= lengthIncrement * movementThreshold) ||
			(Math.Abs(newPosition.Y - e.Y) >= lengthIncrement * movementThreshold);
	}

	public static bool IsLowSurrogate(char character)
	{
		return char.IsLowSurrogate(character);
	}

	// Whether the specified element contains keyboard focus.
	public static bool ContainsFocus(Control element)
	{
		if (element == null) {
			throw new System.ArgumentNullException("element");
		}

		return element.ContainsFocus;
	}

	public static bool IsActive(IEditorView view)
	{
		if (view is null)
		{
			throw new System.ArgumentNullException("view");
		}

		// A view is treated as active only while its editor has focus and the view reports
		// IsActive.
		if (view.SyntaxEditor.Focused)
		{
			return view.IsActive;
		}

		return false;
	}

	public static bool IsKeyGestureMatch(KeyEventArgs e, KeyGesture keyGesture)
	{
		// Either argument being null gives false. The modifiers are read live rather than from e,
		// and they must match exactly before the key code is compared.
		if ((null != keyGesture) && (null != e))
		{
			ModifierKeys modifierKeys = CurrentModifierKeys;
			if (keyGesture.Modifiers == modifierKeys)
			{
				return keyGesture.Key == e.KeyCode;
			}
		}
		return false;
	}

	public static ModifierKeys CurrentModifierKeys
	{
		get
		{
			return CommandLinkCollection.GetCurrentModifierKeys();
		}
	}

	public static int MouseHoverTime
	{
		get
		{
			// The hover delay never drops below 300 ms, whatever the system setting.
			return Math.Max(300, SystemInformation.MouseHoverTime);
		}
	}

	public static void SetIsVisible(this QuaneniaSoftware.UI.WinForms.Controls.IUIElement element, bool isVisible)
	{
		// Hiding sets Collapsed, not Hidden. Measure is invalidated only when the element becomes
		// visible.
		element.Visibility = (isVisible ? QuaneniaSoftware.UI.WinForms.Controls.Visibility.Visible : QuaneniaSoftware.UI.WinForms.Controls.Visibility.Collapsed);
		if (!isVisible)
		{
			return;
		}

		element.InvalidateMeasure();
	}

	public static QuaneniaSoftware.UI.WinForms.Controls.GeneralTransform TransformToAncestor(QuaneniaSoftware.UI.WinForms.Controls.IUIElement? element, QuaneniaSoftware.UI.WinForms.Controls.IUIElement? ancestor)
	{
		// A null element yields a transform built from the zero point instead of throwing.
		if (element is null)
		{
			return new QuaneniaSoftware.UI.WinForms.Controls.GeneralTransform(new Point());
		}

		return element.TransformToAncestor(ancestor);
	}

	public static QuaneniaSoftware.UI.WinForms.Controls.GeneralTransform TransformToDescendant(QuaneniaSoftware.UI.WinForms.Controls.IUIElement? element, QuaneniaSoftware.UI.WinForms.Controls.IUIElement? descendant)
	{
		if (element is null)
		{
			return new QuaneniaSoftware.UI.WinForms.Controls.GeneralTransform(new Point());
		}

		return element.TransformToDescendant(descendant);
	}

	internal static bool IsInstanceNull()
	{
		return fInstance == null;
	}
}
