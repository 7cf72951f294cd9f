/*
 * Gathers static helpers for WinForms platform details. They cover running a delegate on a
 * control's UI thread, reading system mouse and double-click settings, resolving a type from an
 * assembly-qualified name, and matching key gestures. There are also extension methods on UI
 * elements for visibility, children and transforms. The class has no fields, so each method works
 * only from its arguments, system settings or the current app domain at call time.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.UI.WinForms.Input;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;

namespace QuaneniaSoftware.Internal;

internal static class PlatformHelper
{
	[System.Runtime.CompilerServices.SpecialName]
	private static int GetDoubleClickTime()
	{
		return SystemInformation.DoubleClickTime;
	}

	public static void BeginInvokeIfHandleCreated<T>(Control control, Action<T> action, T argument)
	{
		if (control == null)
		{
			throw new ArgumentNullException(EncodedStrings.Get(223660));
		}
		if (action == null)
		{
			throw new ArgumentNullException(EncodedStrings.Get(223678));
		}
		// BeginInvoke needs a window handle, so without one the action runs immediately on the
		// calling thread. Once a handle exists, the action is queued even when the caller is
		// already on the UI thread.
		if (!control.IsHandleCreated)
		{
			action(argument);
		}
		else
		{
			control.BeginInvoke(action, new object[1] { argument });
		}
	}

	public static void BeginInvokeIfRequired<T>(Control control, Action<T> action, T argument)
	{
		if (control == null)
		{
			throw new ArgumentNullException(EncodedStrings.Get(223660));
		}
		if (action == null)
		{
			throw new ArgumentNullException(EncodedStrings.Get(223678));
		}
		// Unlike the method above, this runs the action inline on the control's own thread and
		// queues it only from another thread.
		if (!control.InvokeRequired)
		{
			action(argument);
		}
		else
		{
			control.BeginInvoke(action, new object[1] { argument });
		}
	}

	public static Assembly[] GetLoadedAssemblies()
	{
		return AppDomain.CurrentDomain.GetAssemblies();
	}

	public static IList GetChildren(this IUIElement element)
	{
		return ((ILogicalTreeNode)element).Children;
	}

	public static float GetDpiScaleX(this Graphics graphics)
	{
		return DpiHelper.GetDpiScale(graphics).Width;
	}

	public static Control GetFocusedControl()
	{
		return NDT.KMY();
	}

	public static Rectangle AsRectangle(this Rectangle rectangle)
	{
		return rectangle;
	}

	public static bool IsVisible(this IUIElement element)
	{
		return element.Visibility == QuaneniaSoftware.UI.WinForms.Controls.Visibility.Visible;
	}

	public static Type ResolveType(string typeName)
	{
		// Expects a "TypeName, AssemblyName" string split at its first comma; with no comma, null
		// is returned and Type.GetType is not tried.
		int num = typeName.IndexOf(',');
		if (num == -1)
		{
			return null;
		}
		string text = typeName.Substring(0, num).Trim();
		string text2 = typeName.Substring(num + 1).Trim();
		// An assembly part with no further comma gets a fixed suffix appended before the prefix
		// match below.
		if (text2.IndexOf(',') == -1)
		{
			text2 += EncodedStrings.Get(918);
		}
		Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
		for (int i = 0; i < assemblies.Length; i++)
		{
			Assembly assembly = assemblies[i];
			// The first loaded assembly whose full name starts with that text, ignoring case,
			// decides the result; if it lacks the type, null comes back without falling back to
			// Type.GetType.
			if (assembly.FullName.StartsWith(text2, StringComparison.OrdinalIgnoreCase))
			{
				return assembly.GetType(text, throwOnError: false, ignoreCase: true);
			}
		}
		return Type.GetType(typeName, throwOnError: false, ignoreCase: true);
	}

	public static bool IsDoubleClick(Point firstLocation, Point secondLocation, DateTime firstTime, DateTime secondTime, bool isTouch)
	{
		// Pixel tolerance around the first click: 3 for mouse, 10 for touch.
		int num = (isTouch ? 10 : 3);
		TimeSpan timeSpan = secondTime.Subtract(firstTime);
		if (timeSpan.TotalMilliseconds <= (double)GetDoubleClickTime())
		{
			// Rectangle.Contains excludes the right and bottom edges, so each axis accepts offsets
			// from -num to num-1; a mouse first click at (100,100) accepts x from 97 to 102.
			return new Rectangle(firstLocation.X - num, firstLocation.Y - num, 2 * num, 2 * num).Contains(secondLocation);
		}
		return false;
	}

	public static bool IsDragThresholdExceeded(Point startLocation, Point currentLocation, bool isTouch)
	{
		double num = 6.0;
		int num2 = (isTouch ? 4 : 1);
		// Either axis alone can trip the threshold of 6 pixels for mouse or 24 for touch; a mouse
		// move of (6, 0) counts, but (5, 5) does not.
		return Math.Abs(currentLocation.X - startLocation.X) >= (double)num2 * num || Math.Abs(currentLocation.Y - startLocation.Y) >= (double)num2 * num;
	}

	public static bool IsLowSurrogate(char character)
	{
		return char.IsLowSurrogate(character);
	}

	public static bool ContainsFocus(Control control)
	{
		if (control != null)
		{
			return control.ContainsFocus;
		}
		throw new ArgumentNullException(EncodedStrings.Get(219856));
	}

	public static bool IsViewFocused(IEditorView view)
	{
		if (view == null)
		{
			throw new ArgumentNullException(EncodedStrings.Get(534));
		}
		if (!view.SyntaxEditor.Focused)
		{
			return false;
		}
		return view.IsActive;
	}

	public static bool MatchesKeyGesture(KeyEventArgs keyEventArgs, KeyGesture gesture)
	{
		if (keyEventArgs == null || gesture == null)
		{
			return false;
		}
		// Modifiers are read from the current keyboard state, not from keyEventArgs, and must
		// equal the gesture's exactly, so an extra held modifier prevents a match.
		QuaneniaSoftware.UI.WinForms.Input.ModifierKeys currentModifierKeys = GetCurrentModifierKeys();
		if (gesture.Modifiers != currentModifierKeys)
		{
			return false;
		}
		return gesture.Key == keyEventArgs.KeyCode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static QuaneniaSoftware.UI.WinForms.Input.ModifierKeys GetCurrentModifierKeys()
	{
		return CommandLinkCollection.GetCurrentModifierKeys();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static int GetMouseHoverTime()
	{
		// The system hover time is raised to at least 300 ms.
		return Math.Max(300, SystemInformation.MouseHoverTime);
	}

	public static void SetVisible(this IUIElement element, bool visible)
	{
		// A hidden element becomes Collapsed; measure is invalidated only when showing, so the
		// element is measured again before it reappears.
		element.Visibility = (visible ? QuaneniaSoftware.UI.WinForms.Controls.Visibility.Visible : QuaneniaSoftware.UI.WinForms.Controls.Visibility.Collapsed);
		if (visible)
		{
			element.InvalidateMeasure();
		}
	}

	public static GeneralTransform TransformToAncestorOrDefault(IUIElement element, IUIElement ancestor)
	{
		if (element != null)
		{
			return element.TransformToAncestor(ancestor);
		}
		// A null element yields a transform built from the origin point instead of an exception;
		// the descendant variant below does the same.
		return new GeneralTransform(new Point(0, 0));
	}

	public static GeneralTransform TransformToDescendantOrDefault(IUIElement element, IUIElement descendant)
	{
		if (element == null)
		{
			return new GeneralTransform(new Point(0, 0));
		}
		return element.TransformToDescendant(descendant);
	}
}
