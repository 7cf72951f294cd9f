using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.UI.WinForms.Input;
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// A helper class with assorted utility methods and assumptions.
	/// </summary>
	internal static class FrameworkHelper
	{
		[System.Runtime.CompilerServices.SpecialName]
		private static int GetDoubleClickTime()
		{
			return SystemInformation.DoubleClickTime;
		}

		/// <summary>
		/// Invokes the specified method on the specified window.
		/// </summary>
		/// <typeparam name="T">The type of the value that will be passed to the method.</typeparam>
		/// <param name="control">The <see cref="Control" /> upon which to invoke the <see cref="Action{T}" />.</param>
		/// <param name="action">The <see cref="Action{T}" /> to invoke on the window's UI thread.</param>
		/// <param name="value">An object value to pass to the <see cref="Action{T}" />.</param>
		public static void BeginInvokeIfHandleCreated<T>(Control control, Action<T> action, T value)
		{
			if (control == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(223554));
			}
			if (action == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(223572));
			}
			// Without a window handle, BeginInvoke cannot post the call, so the action runs at
			// once on the calling thread.
			if (!control.IsHandleCreated)
			{
				action(value);
				return;
			}
			control.BeginInvoke((Delegate)action, new object[1] { value });
		}

		/// <summary>
		/// Invokes the specified method on the specified window.
		/// </summary>
		/// <typeparam name="T">The type of the value that will be passed to the method.</typeparam>
		/// <param name="control">The <see cref="Control" /> upon which to invoke the <see cref="Action{T}" />.</param>
		/// <param name="action">The <see cref="Action{T}" /> to invoke on the window's UI thread.</param>
		/// <param name="value">An object value to pass to the <see cref="Action{T}" />.</param>
		public static void BeginInvokeIfRequired<T>(Control control, Action<T> action, T value)
		{
			if (control == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(223554));
			}
			if (action == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(223572));
			}
			// Already on the UI thread: run synchronously. Otherwise the call is queued and this
			// method returns before it runs.
			if (!control.InvokeRequired)
			{
				action(value);
				return;
			}
			control.BeginInvoke((Delegate)action, new object[1] { value });
		}

		/// <summary>
		/// Gets all process assemblies.
		/// </summary>
		/// <returns>An array of loaded assemblies.</returns>
		public static Assembly[] GetAssemblies()
		{
			return AppDomain.CurrentDomain.GetAssemblies();
		}

		/// <summary>
		/// Returns the <see cref="IUIElement" />'s logical children.
		/// </summary>
		/// <param name="element">The <see cref="IUIElement" />.</param>
		/// <returns>Returns the <see cref="IUIElement" />'s logical children.</returns>
		/// <remarks>When this method returns, the caller must immediately iterate the returned list, as the underlying object might be modified later by calls to other members.</remarks>
		public static IList GetLogicalChildren(this IUIElement element)
		{
			return ((ILogicalTreeNode)element).Children;
		}

		/// <summary>
		/// Returns the DPI setting of the X axis of the specified <see cref="Graphics" /> as a scale factor.
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics" />.</param>
		/// <returns>Returns the DPI setting of the X axis of the <see cref="Graphics" /> as a scale factor.</returns>
		public static float GetDpiScaleX(this Graphics graphics)
		{
			return DpiHelper.GetDpiScale(graphics).Width;
		}

		/// <summary>
		/// Gets a <see cref="Control" /> that can be used by the framework to marshal WinForms actions.
		/// </summary>
		/// <returns>Gets a <see cref="Control" /> that can be used by the framework to marshal WinForms actions.</returns>
		public static Control GetMarshalingControl()
		{
			return Iep.hAN();
		}

		/// <summary>
		/// Returns the <see cref="Rectangle" /> to use for rendering, which is the specified <see cref="Rectangle" /> unchanged.
		/// </summary>
		/// <returns>Returns the <see cref="Rectangle" /> to use for rendering.</returns>
		public static Rectangle GetRenderBounds(this Rectangle rectangle)
		{
			return rectangle;
		}

		/// <summary>
		/// Gets a value indicating whether the element is visible.
		/// </summary>
		public static bool IsVisible(this IUIElement element)
		{
			return element.Visibility == Visibility.Visible;
		}

		/// <summary>
		/// Converts an assembly qualified name into a type.
		/// </summary>
		/// <param name="assemblyQualifiedName">An assembly qualified name.</param>
		/// <returns>Resolves a type from an assembly qualified name.</returns>
		public static Type ResolveType(string assemblyQualifiedName)
		{
			// A name with no comma has no assembly part and resolves to null, not through
			// Type.GetType.
			int commaIndex = assemblyQualifiedName.IndexOf(',');
			if (commaIndex == -1)
			{
				return null;
			}
			string typeName = assemblyQualifiedName.Substring(0, commaIndex).Trim();
			string assemblyName = assemblyQualifiedName.Substring(commaIndex + 1).Trim();
			// With only a simple assembly name, a suffix is appended before the prefix match
			// against loaded assembly full names.
			if (assemblyName.IndexOf(',') == -1)
			{
				assemblyName += EncodedStrings.Get(840);
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				// Only the first loaded assembly whose full name matches is tried; a miss inside
				// it returns null and skips Type.GetType.
				if (assembly.FullName.StartsWith(assemblyName, StringComparison.OrdinalIgnoreCase))
				{
					return assembly.GetType(typeName, throwOnError: false, ignoreCase: true);
				}
			}
			// Reached only when no loaded assembly matches, letting the runtime load or resolve
			// the assembly.
			return Type.GetType(assemblyQualifiedName, throwOnError: false, ignoreCase: true);
		}

		/// <summary>
		/// Returns a value indicating whether the specified screen positions and event timestamps are close enough together to be considered a double-click.
		/// </summary>
		/// <param name="firstPosition">The first mouse button click screen position.</param>
		/// <param name="secondPosition">The second mouse button click screen position.</param>
		/// <param name="firstTime">The first mouse button click time.</param>
		/// <param name="secondTime">The second mouse button click time.</param>
		/// <param name="isLargeArea">A value indicating whether the area representing a double-click is larger than normal.</param>
		/// <returns>Returns a value indicating whether the specified screen positions and event timestamps are close enough together to be considered a double-click.</returns>
		public static bool IsDoubleClick(Point firstPosition, Point secondPosition, DateTime firstTime, DateTime secondTime, bool isLargeArea)
		{
			// Half-width of the tolerance square in pixels. Small is 6x6 and large is 20x20,
			// centred on the first click.
			int size = (isLargeArea ? 10 : 3);
			TimeSpan elapsed = secondTime.Subtract(firstTime);
			// Uses the system double-click time in milliseconds; the check is inclusive, and a
			// negative elapsed time also passes.
			if (!(elapsed.TotalMilliseconds <= (double)GetDoubleClickTime()))
			{
				return false;
			}
			// Rectangle.Contains excludes the right and bottom edges, so the square reaches size-1
			// pixels right and down but size pixels left and up.
			Rectangle rectangle = new Rectangle(firstPosition.X - size, firstPosition.Y - size, 2 * size, 2 * size);
			return rectangle.Contains(secondPosition);
		}

		/// <summary>
		/// Returns a value indicating whether the specified screen positions are far enough apart to be considered a drag.
		/// </summary>
		/// <param name="firstPosition">The first mouse button position.</param>
		/// <param name="secondPosition">The second mouse button position.</param>
		/// <param name="isDragDrop">A value indicating whether this is a drag/drop operation.</param>
		/// <returns>Returns a value indicating whether the specified screen positions are far enough apart to be considered a drag.</returns>
		public static bool IsDrag(Point firstPosition, Point secondPosition, bool isDragDrop)
		{
			double num;
			num = 6.0;
			int num2;
			// Drag-and-drop needs 24 pixels of movement on either axis, and a plain drag needs 6.
			num2 = (isDragDrop ? 4 : 1);
			if (!(Math.Abs(secondPosition.X - firstPosition.X) >= (double)num2 * num))
			{
				return Math.Abs(secondPosition.Y - firstPosition.Y) >= (double)num2 * num;
			}
			return true;
		}

		/// <summary>
		/// Indicates whether the specified Unicode character is categorized as a low surrogate.
		/// </summary>
		/// <param name="c">The Unicode character to evaluate.</param>
		/// <returns>True if <paramref name="c" /> is a low surrogate; otherwise, false.</returns>
		public static bool IsLowSurrogate(char c)
		{
			return char.IsLowSurrogate(c);
		}

		/// <summary>
		/// Gets a value indicating whether the specified control or one if its child controls currently has the focus.
		/// </summary>
		/// <param name="control">The <see cref="Control" />.</param>
		/// <returns>Gets a value indicating whether the specified control or one if its child controls currently has the focus.</returns>
		public static bool ContainsFocus(Control control)
		{
			if (control == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(219766));
			}
			return control.ContainsFocus;
		}

		/// <summary>
		/// Indicates whether the specified view has the focus.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView" />.</param>
		/// <returns>A value indicating whether the specified view has the focus.</returns>
		public static bool HasFocus(IEditorView view)
		{
			if (view == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(456));
			}
			// True only when the editor control itself holds focus and this view is its active
			// view; a focused child control does not count.
			return ((Control)view.SyntaxEditor).Focused && view.IsActive;
		}

		/// <summary>
		/// Returns a value indicating whether the key and modifiers from the event match the key gesture.
		/// </summary>
		/// <param name="e">The <see cref="KeyEventArgs" />.</param>
		/// <param name="gesture">The <see cref="KeyGesture" />.</param>
		/// <returns>Returns a value indicating whether the key and modifiers from the event match the key gesture.</returns>
		public static bool IsKeyGestureMatch(KeyEventArgs e, KeyGesture gesture)
		{
			if (e == null || gesture == null)
			{
				return false;
			}
			// Modifiers are read from the current keyboard state, not from the event, so they must
			// match exactly, extra modifiers included.
			ModifierKeys modifierKeys = GetModifierKeys();
			if (gesture.Modifiers != modifierKeys)
			{
				return false;
			}
			return gesture.Key == e.KeyCode;
		}

		/// <summary>
		/// Gets the currently pressed modifier keys.
		/// </summary>
		/// <returns>Gets the currently pressed modifier keys.</returns>
		[System.Runtime.CompilerServices.SpecialName]
		public static ModifierKeys GetModifierKeys()
		{
			return CommandLinkCollection.GetCurrentModifierKeys();
		}

		/// <summary>
		/// Gets the system specified hover time.
		/// </summary>
		/// <returns>Returns the system specified hover time.</returns>
		[System.Runtime.CompilerServices.SpecialName]
		public static int GetMouseHoverTime()
		{
			// Never returns less than 300 milliseconds, whatever the system setting.
			return Math.Max(300, SystemInformation.MouseHoverTime);
		}

		/// <summary>
		/// Sets a value indicating whether the element is visible or collapsed.
		/// </summary>
		/// <param name="element">The <see cref="IUIElement" />.</param>
		/// <param name="value">A value indicating whether the element is visible or collapsed.</param>
		public static void SetIsVisible(this IUIElement element, bool value)
		{
			element.Visibility = (value ? Visibility.Visible : Visibility.Collapsed);
			// Only showing triggers a new measure; collapsing just changes Visibility.
			if (value)
			{
				element.InvalidateMeasure();
			}
		}

		/// <summary>
		/// Creates a transform from the specified element to an ancestor.
		/// </summary>
		/// <param name="startUIElement">The <see cref="IUIElement" /> to start the transform from.</param>
		/// <param name="ancestorUIElement">The ancestor <see cref="IUIElement" /> to transform into.</param>
		/// <returns>Creates a transform from the specified element to an ancestor.</returns>
		public static GeneralTransform CreateTransformToAncestor(IUIElement startUIElement, IUIElement ancestorUIElement)
		{
			if (startUIElement == null)
			{
				// With no start element, the transform is an identity offset of zero.
				return new GeneralTransform(Point.Empty);
			}
			return startUIElement.TransformToAncestor(ancestorUIElement);
		}

		/// <summary>
		/// Creates a transform from the specified element to an descendant.
		/// </summary>
		/// <param name="startUIElement">The <see cref="IUIElement" /> to start the transform from.</param>
		/// <param name="descendantUIElement">The descendant <see cref="IUIElement" /> to transform into.</param>
		/// <returns>Creates a transform from the specified element to an descendant.</returns>
		public static GeneralTransform CreateTransformToDescendant(IUIElement startUIElement, IUIElement descendantUIElement)
		{
			if (startUIElement == null)
			{
				return new GeneralTransform(Point.Empty);
			}
			return startUIElement.TransformToDescendant(descendantUIElement);
		}
	}
}
